/*
 * Edits and saves the test-battle settings. LoadData reads a JSON dictionary from tb.cnf under
 * persistentDataPath and fills any missing keys with defaults; Open pushes the stored values into
 * the widgets through UpdateView; Hide writes the dictionary back to the file. Every widget
 * handler passes its value to an Update* method, which clamps it, stores it in configDatas under
 * the ConfigType name and writes it back to the widget, so the dictionary and the UI stay in step.
 * Level and grade limits are also sent to the TestBattle instance. LoadData has to run before
 * Open, because UpdateView reads the stage, wave, level and grade keys without checking that they
 * exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

namespace Saga
{
    public class TestBattleConfigPopup : MonoBehaviour
    {
        /// <summary>
        /// GetConfigFilePath joins this name onto Application.persistentDataPath, and the same path
        /// is used both to read and to write.
        /// </summary>
        private const string CONFIG_FILE_NAME = "tb.cnf";

        // 設定種別
        public enum ConfigType
        {
            /// <summary>
            /// Member names are also the string keys in configDatas and in the saved JSON, so
            /// renaming a member leaves its saved value unread. WAVE_TIME_1 to 3 are also looked up
            /// by building the name from a wave index.
            /// </summary>
            STAGE,          // ステージ
            WAVE_TIME_1,    // ウェーブ時間1
            WAVE_TIME_2,    // ウェーブ時間2
            WAVE_TIME_3,    // ウェーブ時間3
            LEVEL_LIMIT,    // レベル制限
            GRADE_LIMIT,    // グレード制限
            PLAYER_BURST,   // プレイヤーバースト
            ENEMY_BURST,    // 敵バースト
            GAME_SPEED,     // ゲームスピード
        }

        /// <summary>
        /// Receives level and grade limit changes, and the requests to initialize or randomize
        /// characters.
        /// </summary>
        [SerializeField] private TestBattle testBattle;

        [SerializeField] private Dropdown stageDropdown;
        /// <summary>
        /// Indexed by wave 0 to 2 and parallel to waveTimeInputFields; each slider's min and max
        /// also bound the wave time that gets stored.
        /// </summary>
        [SerializeField] private List<Slider> waveTimeSliders;
        [SerializeField] private List<InputField> waveTimeInputFields;
        /// <summary>
        /// Its min and max bound the stored level limit, whether the value came from the slider or
        /// the input field.
        /// </summary>
        [SerializeField] private Slider levelLimitSlider;
        [SerializeField] private InputField levelLimitInputField;
        /// <summary>
        /// Option index equals grade minus one; its options come from TestBattle.gradeList.
        /// </summary>
        [SerializeField] private Dropdown gradeLimitDropdown;
        [SerializeField] private Toggle playerBurst;
        [SerializeField] private Toggle enemyBurst;
        /// <summary>
        /// Its range bounds the stored game speed; gameSpeedText shows the clamped integer.
        /// </summary>
        [SerializeField] private Slider gameSpeed;
        [SerializeField] private Text gameSpeedText;

        // 初期化データ
        private Dictionary<ConfigType, object> initializeData = new Dictionary<ConfigType, object>{
            { ConfigType.STAGE,         1100 },
            { ConfigType.WAVE_TIME_1,   90 },
            { ConfigType.WAVE_TIME_2,   90 },
            { ConfigType.WAVE_TIME_3,   90 },
            { ConfigType.LEVEL_LIMIT,   50 },
            { ConfigType.GRADE_LIMIT,   12 },
        };
        /// <summary>
        /// Maps stage id to dropdown label. Dropdown index n matches the n-th key, because Awake
        /// builds the options from Values and UpdateStage reads Keys.ToArray(), and a Dictionary
        /// enumerates Keys and Values in the same order. For example, index 0 gives 1100 and index
        /// 2 gives 1500.
        /// </summary>
        private Dictionary<int, Dropdown.OptionData> stageList = new Dictionary<int, Dropdown.OptionData>()
        {
            {1100, new Dropdown.OptionData("アースガルド")},
            {1300, new Dropdown.OptionData("森")},
            {1500, new Dropdown.OptionData("歯車ヘイム")},
            {1600, new Dropdown.OptionData("砂漠ヘイム")},
            {1700, new Dropdown.OptionData("溶岩")},
            {1800, new Dropdown.OptionData("氷")},
            {1900, new Dropdown.OptionData("ヘルヘイム")},
            {2100, new Dropdown.OptionData("旧草原")},
            {2110, new Dropdown.OptionData("湿原")},
            {2120, new Dropdown.OptionData("新草原")},
            {2200, new Dropdown.OptionData("山岳")},
            {2300, new Dropdown.OptionData("ビーチ")},
            {2400, new Dropdown.OptionData("街")},
            {2410, new Dropdown.OptionData("街(炎)")},
            {2420, new Dropdown.OptionData("???")},
            {2500, new Dropdown.OptionData("遺跡")},
            {2600, new Dropdown.OptionData("天界宮殿")},
            {2700, new Dropdown.OptionData("天界草原")},
            {2800, new Dropdown.OptionData("原初の世界")},
            {2900, new Dropdown.OptionData("???")},
            {3000, new Dropdown.OptionData("???")},
            {6000, new Dropdown.OptionData("???")},
            {6100, new Dropdown.OptionData("???")},
            {7000, new Dropdown.OptionData("遠征1")},
            {7010, new Dropdown.OptionData("遠征2")},
            {7020, new Dropdown.OptionData("遠征3")},
            {7030, new Dropdown.OptionData("遠征4")},
            {7040, new Dropdown.OptionData("遠征5")},
            {7100, new Dropdown.OptionData("???")},
            {8000, new Dropdown.OptionData("???")},
            {8100, new Dropdown.OptionData("???")},
            {9000, new Dropdown.OptionData("???")},
            {9100, new Dropdown.OptionData("???")},
            {9200, new Dropdown.OptionData("???")},
            {9210, new Dropdown.OptionData("???")},
            {9300, new Dropdown.OptionData("???")},
            {9310, new Dropdown.OptionData("???")},
            {9400, new Dropdown.OptionData("???")},
            {9500, new Dropdown.OptionData("???")},
            {9600, new Dropdown.OptionData("???")},
            {10110, new Dropdown.OptionData("心象風景")},
            {10910, new Dropdown.OptionData("廃墟")},
        };
        /// <summary>
        /// Live settings keyed by ConfigType name. LoadData replaces the whole dictionary when the
        /// file exists, the Update* methods change it, and SaveConfig serializes all of it. Values
        /// may be ints, bools or whatever the JSON parser produced, so they are read back through
        /// ToInt and Convert.ToBoolean.
        /// </summary>
        public Dictionary<string, object> configDatas = new Dictionary<string, object>();

        // =========================================================================
        // public
        // =========================================================================
        /**
         * 開く
         */
        public void Open()
        {
            // The object is activated before the refresh, so the widgets show configDatas rather
            // than whatever they held when the popup was last hidden.
            gameObject.SetActive(true);
            UpdateView();
        }

        /**
         * 隠す
         */
        public void Hide()
        {
            gameObject.SetActive(false);
            // Every close saves the current settings, including a close through OnCloneButton.
            SaveConfig();
        }

        // 初期化
        void Awake()
        {
            // Option order follows stageList's enumeration order; see stageList for how an index
            // maps to a stage id.
            stageDropdown.options = stageList.Values.ToList();
            gradeLimitDropdown.options = TestBattle.gradeList;
        }

        // ボタン(クローン)
        public void OnCloneButton()
        {
            // Hide also writes the config file before the cancel sound plays.
            Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }

        // ボタン(キャラクター初期化)
        public void OnCharacterInitializeButton()
        {
            MessageBox.Show("全キャラクターを初期化します。\nよろしいですか？", (sender, result) =>
            {
                // Only a YES answer resets the characters; any other result does nothing.
                if(result == MessageBoxConst.MsgBoxResult.YES)
                {
                    testBattle.InitializeCharacterData();
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        // ボタン(キャラクターランダム)
        public void OnCharacterRandomButton(int _unitType)
        {
            // The int is cast to TestBattle.UnitType, so the prompt shows the enum member name,
            // and the same value chooses which side is randomized on YES.
            MessageBox.Show(string.Format("{0}をランダムで設定します。\nよろしいですか？", (TestBattle.UnitType)_unitType), (sender, result) =>
            {
                if(result == MessageBoxConst.MsgBoxResult.YES)
                {
                    testBattle.RandomCharacterData((TestBattle.UnitType)_unitType);
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        // ドロップダウン(ステージ)
        public void OnStageDropdown()
        {
            // UpdateStage turns this dropdown index into a stage id.
            UpdateStage(stageDropdown.value);
        }

        // スライダー(ウェーブ時間)
        public void OnWaveTimeSlider(int _wave)
        {
            // The slider value is a float; rounding gives the int that is stored, for example 89.6
            // becomes 90.
            UpdateWaveTime(_wave, Mathf.RoundToInt(waveTimeSliders[_wave].value));
        }

        // 入力フィールド(ウェーブ時間)
        public void OnWaveTimeInputField(int _wave)
        {
            // The parsed text is clamped to the slider range inside UpdateWaveTime.
            UpdateWaveTime(_wave, waveTimeInputFields[_wave].text.ToInt());
        }

        // ウェーブ時間リセット
        public void OnResetWaveTimeButton()
        {
            // Waves 0 to 2 match WAVE_TIME_1 to 3; the value 90 still goes through each slider's
            // clamp.
            for(var i = 0; i < 3; i++)
            {
                UpdateWaveTime(i, 90);
            }
            SoundPlayer.Instance.PlayButtonOK();
        }

        // スライダー(レベル制限)
        public void OnLevelLimitSlider()
        {
            UpdateLevelLimit(Mathf.RoundToInt(levelLimitSlider.value));
        }

        // 入力フィールド(レベル制限)
        public void OnLevelLimitInputField()
        {
            UpdateLevelLimit(levelLimitInputField.text.ToInt());
        }

        // ドロップダウン(グレード制限)
        public void OnGradeLimitDropdown()
        {
            // Adding one turns the zero-based index into a grade, for example index 11 gives grade
            // 12.
            UpdateGradeLimit(gradeLimitDropdown.value + 1);
        }

        // トグル(プレイヤーバースト)
        public void OnPlayerBurst()
        {
            // Only stores the flag; it is not sent to TestBattle here.
            UpdatePlayerBurst(playerBurst.isOn);
            SoundPlayer.Instance.PlayButtonOK();
        }

        // トグル(敵バースト)
        public void OnEnemyBurst()
        {
            UpdateEnemyBurst(enemyBurst.isOn);
            SoundPlayer.Instance.PlayButtonOK();
        }

        // スライダー(ゲームスピード)
        public void OnGameSpeed()
        {
            UpdateGameSpeed(gameSpeed.value.ToInt());
        }

        // データ読込
        public void LoadData()
        {
            // When the file is missing, the current dictionary is kept and only the defaults below
            // are added to it.
            if(File.Exists(GetConfigFilePath()))
            {
                // Replaces configDatas completely; the cast expects the top level of the file to
                // be a JSON object.
                configDatas = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(GetConfigFilePath()));
            }

            // Only missing keys are added, so saved values win. Keys that are not in
            // initializeData (the bursts and game speed) get their defaults in UpdateView.
            foreach(var data in initializeData)
            {
                if(!configDatas.ContainsKey(data.Key.ToString()))
                {
                    configDatas.Add(data.Key.ToString(), data.Value);
                }
            }
        }

        // データ保存
        void SaveConfig()
        {
            // Writes the whole dictionary and overwrites the previous file.
            File.WriteAllText(GetConfigFilePath(), Json.Serialize(configDatas));
        }

        // ファイルパス取得
        public string GetConfigFilePath()
        {
            return Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME);
        }

        /**
         * 表示更新
         */
        void UpdateView()
        {
            // ステージ
            UpdateStage(stageList.Keys.ToList().IndexOf(configDatas[ConfigType.STAGE.ToString()].ToInt()));

            // ウェーブ時間
            for(int i = 0; i < 3; i++)
            {
                // Builds the enum name from the zero-based index, for example i = 1 gives
                // WAVE_TIME_2.
                ConfigType type = (ConfigType)Enum.Parse(typeof(ConfigType), string.Format("WAVE_TIME_{0}", i + 1));
                UpdateWaveTime(i, configDatas[type.ToString()].ToInt());
            }

            // レベル制限
            UpdateLevelLimit(configDatas[ConfigType.LEVEL_LIMIT.ToString()].ToInt());

            // グレード制限
            UpdateGradeLimit(configDatas[ConfigType.GRADE_LIMIT.ToString()].ToInt());

            // 設定値存在チェック。
            if(!configDatas.ContainsKey(ConfigType.PLAYER_BURST.ToString()))
            {
                // The burst flags have no entry in initializeData, so a first run, or a file
                // without them, gets true here before the toggles read them.
                configDatas.Add(ConfigType.PLAYER_BURST.ToString(), true);
            }

            if(!configDatas.ContainsKey(ConfigType.ENEMY_BURST.ToString()))
            {
                configDatas.Add(ConfigType.ENEMY_BURST.ToString(), true);
            }

            // プレイヤーバースト
            playerBurst.isOn = Convert.ToBoolean(configDatas[ConfigType.PLAYER_BURST.ToString()]);

            // 敵バースト
            enemyBurst.isOn = Convert.ToBoolean(configDatas[ConfigType.ENEMY_BURST.ToString()]);

            // Stores the toggle states again, so configDatas holds plain bools even when the
            // values came from the parsed file.
            UpdatePlayerBurst(playerBurst.isOn);
            UpdateEnemyBurst(enemyBurst.isOn);

            // 設定値存在チェック。
            if(!configDatas.ContainsKey(ConfigType.GAME_SPEED.ToString()))
            {
                // Default speed 1 is still clamped to the slider range below.
                configDatas.Add(ConfigType.GAME_SPEED.ToString(), 1);
            }
            UpdateGameSpeed(configDatas[ConfigType.GAME_SPEED.ToString()].ToInt());
        }

        /**
         * ステージ更新
         * @param _stage ステージ
         */
        void UpdateStage(int _stage)
        {
            // _stage is a dropdown index. UpdateView passes the IndexOf position of the saved id,
            // so a saved stage id must be one of stageList's keys.
            var stage = stageList.Keys.ToArray()[_stage];
            if(!configDatas.ContainsKey(ConfigType.STAGE.ToString()))
            {
                configDatas.Add(ConfigType.STAGE.ToString(), stage);
            }
            // After this line the key holds the stage id, whether or not it existed before.
            configDatas[ConfigType.STAGE.ToString()] = stage;


            // Keeps the dropdown in step when the call comes from UpdateView rather than from the
            // dropdown itself.
            stageDropdown.value = _stage;
        }

        /**
         * ウェーブ時間更新
         * @param _wave ウェーブ
         * @param _time 時間
         */
        void UpdateWaveTime(int _wave, int _time)
        {
            // Clamps to this wave's slider range. For example, with a range of 30 to 180, a typed
            // 500 becomes 180.
            if(_time < waveTimeSliders[_wave].minValue.ToInt())
            {
                _time = waveTimeSliders[_wave].minValue.ToInt();
            }
            else if(_time > waveTimeSliders[_wave].maxValue.ToInt())
            {
                _time = waveTimeSliders[_wave].maxValue.ToInt();
            }
            // Maps the wave index to its key, for example 0 gives WAVE_TIME_1.
            ConfigType type = (ConfigType)Enum.Parse(typeof(ConfigType), string.Format("WAVE_TIME_{0}", _wave + 1));

            if(!configDatas.ContainsKey(type.ToString()))
            {
                configDatas.Add(type.ToString(), _time);
            }
            configDatas[type.ToString()] = _time;

            // Both widgets are written, so the slider and the text field agree whichever one the
            // user edited.
            waveTimeSliders[_wave].value = _time;
            waveTimeInputFields[_wave].text = _time.ToString();
        }

        /**
         * レベル制限更新
         * @param _levelLimit レベル制限
         */
        void UpdateLevelLimit(int _levelLimit)
        {
            // The level limit is clamped to the slider range, the same way wave times are.
            if(_levelLimit < levelLimitSlider.minValue.ToInt())
            {
                _levelLimit = levelLimitSlider.minValue.ToInt();
            }
            else if(_levelLimit > levelLimitSlider.maxValue.ToInt())
            {
                _levelLimit = levelLimitSlider.maxValue.ToInt();
            }
            if(!configDatas.ContainsKey(ConfigType.LEVEL_LIMIT.ToString()))
            {
                configDatas.Add(ConfigType.LEVEL_LIMIT.ToString(), _levelLimit);
            }
            configDatas[ConfigType.LEVEL_LIMIT.ToString()] = _levelLimit;

            levelLimitSlider.value = _levelLimit;
            levelLimitInputField.text = _levelLimit.ToString();
            // Sent to TestBattle on every update, including the refresh in UpdateView when the
            // popup opens.
            testBattle.ChangeLevelLimit(_levelLimit);
        }

        /**
         * グレード制限更新
         * @param _gradeLimit グレード制限
         */
        void UpdateGradeLimit(int _gradeLimit)
        {
            // A grade is kept between 1 and the last key of CharacterConst.GRADE_TO_BORDER_COLOR.
            if(_gradeLimit < 1)
            {
                _gradeLimit = 1;
            }
            else if(_gradeLimit > CharacterConst.GRADE_TO_BORDER_COLOR.Last().Key)
            {
                _gradeLimit = CharacterConst.GRADE_TO_BORDER_COLOR.Last().Key;
            }

            if(!configDatas.ContainsKey(ConfigType.GRADE_LIMIT.ToString()))
            {
                configDatas.Add(ConfigType.GRADE_LIMIT.ToString(), _gradeLimit);
            }
            configDatas[ConfigType.GRADE_LIMIT.ToString()] = _gradeLimit;

            // The reverse of OnGradeLimitDropdown: grade 12 gives index 11.
            gradeLimitDropdown.value = _gradeLimit - 1;
            testBattle.ChangeGradeLimit(_gradeLimit);
        }

        /**
         * プレイヤーバースト更新
         * @param _isOn プレイヤーバーストフラグ
         */
        void UpdatePlayerBurst(bool _isOn)
        {
            // The burst flags are only stored and saved; nothing here sends them to TestBattle.
            if(!configDatas.ContainsKey(ConfigType.PLAYER_BURST.ToString()))
            {
                configDatas.Add(ConfigType.PLAYER_BURST.ToString(), _isOn);
            }
            configDatas[ConfigType.PLAYER_BURST.ToString()] = _isOn;
        }

        /**
         * 敵バースト更新
         * @param _isOn 敵バーストフラグ
         */
        void UpdateEnemyBurst(bool _isOn)
        {
            if(!configDatas.ContainsKey(ConfigType.ENEMY_BURST.ToString()))
            {
                configDatas.Add(ConfigType.ENEMY_BURST.ToString(), _isOn);
            }
            configDatas[ConfigType.ENEMY_BURST.ToString()] = _isOn;
        }

        /**
         * ゲームスピード更新
         * @param _speed スピード
         */
        void UpdateGameSpeed(int _speed)
        {
            // Clamped to the slider range, then written to both the slider and its label.
            if(_speed < gameSpeed.minValue.ToInt())
            {
                _speed = gameSpeed.minValue.ToInt();
            }
            else if(_speed > gameSpeed.maxValue.ToInt())
            {
                _speed = gameSpeed.maxValue.ToInt();
            }

            if(!configDatas.ContainsKey(ConfigType.GAME_SPEED.ToString()))
            {
                configDatas.Add(ConfigType.GAME_SPEED.ToString(), _speed);
            }
            configDatas[ConfigType.GAME_SPEED.ToString()] = _speed;

            gameSpeed.value = _speed;
            gameSpeedText.text = _speed.ToString();
        }
    }
}
