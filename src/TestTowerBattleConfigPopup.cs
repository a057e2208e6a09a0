/*
 * Edits and stores the test tower battle settings: stage, three wave times, a level limit and a
 * grade limit. Every value lives in configDatas, keyed by the ConfigType member name as a string.
 * LoadData fills that dictionary from a JSON file and adds defaults. Open pushes the dictionary
 * into the widgets. Each widget handler sends its value through an Update method, which stores it
 * and syncs the matching slider, field or dropdown. Hide writes the dictionary back to the file.
 * LoadData must run before Open, because UpdateView indexes configDatas directly and an empty
 * dictionary throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{

    /// <summary>
    /// バトル設定を行うクラス
    /// </summary>
    public class TestTowerBattleConfigPopup : MonoBehaviour
    {
        /// <summary>
        /// GetConfigFilePath joins this name to Application.persistentDataPath, so LoadData and
        /// SaveConfig read and write the same file.
        /// </summary>
        private const string CONFIG_FILE_NAME = "tb.cnf";

        #region 変数
        [SerializeField]
        private TestTowerBattle testBattle;

        [SerializeField]
        private Dropdown stageDropdown;

        [SerializeField]
        private List<Slider> waveTimeSliders;

        [SerializeField]
        private List<InputField> waveTimeInputFields;

        [SerializeField]
        private Slider levelLimitSlider;
        [SerializeField]
        private InputField levelLimitInputField;

        [SerializeField]
        private Dropdown gradeLimitDropdown;

        /// <summary>
        /// LoadData adds these defaults for any key the file lacks, and OnResetWaveTimeButton
        /// reuses the WAVE_TIME_1 entry for every wave. The STAGE default must be one of
        /// stageList's keys, or UpdateView cannot find a dropdown index for it.
        /// </summary>
        private Dictionary<ConfigType, object> initializeData = new Dictionary<ConfigType, object>() {
            { ConfigType.STAGE, 1100 },
            { ConfigType.WAVE_TIME_1, 90 },
            { ConfigType.WAVE_TIME_2, 90 },
            { ConfigType.WAVE_TIME_3, 90 },
            { ConfigType.LEVEL_LIMIT, 50 },
            { ConfigType.GRADE_LIMIT, 12 },
        };

        /// <summary>
        /// ステージ一覧
        /// </summary>
        private Dictionary<int, Dropdown.OptionData> stageList = new Dictionary<int, Dropdown.OptionData>() {
            { 1100, new Dropdown.OptionData("アースガルド") },
            { 1300, new Dropdown.OptionData("森") },
            { 1500, new Dropdown.OptionData("歯車ヘイム") },
            { 1600, new Dropdown.OptionData("砂漠ヘイム") },
            { 1700, new Dropdown.OptionData("溶岩") },
            { 1800, new Dropdown.OptionData("氷") },
            { 1900, new Dropdown.OptionData("ヘルヘイム") },
            { 2100, new Dropdown.OptionData("旧草原") },
            { 2110, new Dropdown.OptionData("湿原") },
            { 2120, new Dropdown.OptionData("新草原") },
            { 2200, new Dropdown.OptionData("山岳") },
            { 2300, new Dropdown.OptionData("ビーチ") },
            { 2400, new Dropdown.OptionData("街") },
            { 2410, new Dropdown.OptionData("街(炎)") },
            { 2500, new Dropdown.OptionData("遺跡") },
            { 2600, new Dropdown.OptionData("天界宮殿") },
            { 2700, new Dropdown.OptionData("天界草原") },
        };

        /// <summary>
        /// バトル設定用のデータ
        /// </summary>
        public Dictionary<string, object> configDatas = new Dictionary<string, object>();
        #endregion

        // パブリック関数

        public enum ConfigType {
            /// <summary>
            /// WAVE_TIME_1 to WAVE_TIME_3 must stay contiguous and directly before LEVEL_LIMIT,
            /// because the wave loops run LEVEL_LIMIT - WAVE_TIME_1 = 4 - 1 = 3 times. The member
            /// names are also the keys in the saved file, so renaming one makes a stored value
            /// under the old name be ignored in favour of the default.
            /// </summary>
            STAGE,
            WAVE_TIME_1,
            WAVE_TIME_2,
            WAVE_TIME_3,
            LEVEL_LIMIT,
            GRADE_LIMIT,
        }

        /// <summary>
        /// ポップアップ画面を開く
        /// </summary>
        public void Open() {
            // UpdateView reads every ConfigType key from configDatas. LoadData ensures all six are
            // present, since initializeData covers each member.
            gameObject.SetActive(true);
            UpdateView();
        }

        /// <summary>
        /// ポップアップ画面を閉じる
        /// </summary>
        public void Hide() {
            gameObject.SetActive(false);
            // Every close writes the current configDatas to disk, so widget edits persist without
            // a separate save step.
            SaveConfig();
        }

        /// <summary>
        /// Stage options are stageList.Values in enumeration order, and UpdateStage and UpdateView
        /// convert between dropdown index and stage id through stageList.Keys in that same order,
        /// so option i pairs with key i. Grade options come from TestTowerBattle.gradeList, where
        /// index i stands for grade i + 1.
        /// </summary>
        private void Awake() {
            // プルダウンオブジェクトにオプションを追加
            stageDropdown.options = stageList.Values.ToList();

            // 階級上限値プルダウンオブジェクトにオプションを追加
            gradeLimitDropdown.options = TestTowerBattle.gradeList;
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnCloneButton() {
            // Hide saves the config file before the cancel sound plays.
            Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }

        /// <summary>
        /// キャラクターの初期化ボタン
        /// </summary>
        public void OnCharacterInitializeButton() {
            // Character data is reset only on YES; any other answer leaves it unchanged.
            MessageBox.Show("全キャラクターを初期化します。\nよろしいですか？", (sender, result) => {
                if (result == MessageBoxConst.MsgBoxResult.YES) {
                    testBattle.InitializeCharacterData();
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO, MessageBox.WindowSize.DEFAULT);
        }

        /// <summary>
        /// キャラクターのランダム設定ボタン
        /// </summary>
        public void OnCharacterRandomButton(int _unitType) {
            // The button's int is cast to TestTowerBattle.UnitType, and its enum name is shown in
            // the prompt. The same cast selects the units that RandomCharacterData randomizes on
            // YES.
            MessageBox.Show(string.Format("{0}をランダムで設定します。\nよろしいですか？", (TestTowerBattle.UnitType)_unitType), (sender, result) => {
                if (result == MessageBoxConst.MsgBoxResult.YES) {
					testBattle.RandomCharacterData((TestTowerBattle.UnitType)_unitType);
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO, MessageBox.WindowSize.DEFAULT);
        }

        /// <summary>
        /// ステージプルダウンの変更を保存
        /// </summary>
        public void OnStageDropdown() {
            // Dropdown.value is an option index, not a stage id; UpdateStage converts it, so index
            // 2 becomes 1500.
            UpdateStage(stageDropdown.value);
        }

        /// <summary>
        /// 各Waveのスライダー値変更
        /// </summary>
        public void OnWaveTimeSlider(int _wave) {
            // _wave is 0-based (0 is WAVE_TIME_1). The slider's float is rounded to the nearest
            // int before clamping and storing.
            UpdateWaveTime(_wave, Mathf.RoundToInt(waveTimeSliders[_wave].value));
        }

        /// <summary>
        /// 各Waveのインプットフィールド値変更
        /// </summary>
        public void OnWaveTimeInputField(int _wave) {
            // Typed text goes through the same clamp as the slider. UpdateWaveTime then rewrites
            // this field with the clamped value, so out-of-range input is corrected on screen.
            UpdateWaveTime(_wave, waveTimeInputFields[_wave].text.ToInt());
        }

        /// <summary>
        /// Wave時間リセットボタン
        /// </summary>
        public void OnResetWaveTimeButton() {
            // Resets waves 0, 1 and 2 to the WAVE_TIME_1 default of 90 and refreshes their
            // widgets. The file itself is written only on Hide.
            for (int i = 0; i < (int)ConfigType.LEVEL_LIMIT - (int)ConfigType.WAVE_TIME_1; i++) {
                UpdateWaveTime(i, (int)initializeData[ConfigType.WAVE_TIME_1]);
            }
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// レベル上限値スライダー
        /// </summary>
        public void OnLevelLimitSlider() {
            UpdateLevelLimit(Mathf.RoundToInt(levelLimitSlider.value));
        }

        /// <summary>
        /// レベル上限値インプットフィールド
        /// </summary>
        public void OnLevelLimitInputField() {
            // Uses the same clamping and sync as the slider path, and the clamped value also
            // reaches testBattle.ChangeLevelLimit.
            UpdateLevelLimit(levelLimitInputField.text.ToInt());
        }

        /// <summary>
        /// 階級上限値プルダウン
        /// </summary>
        public void OnGradeLimitDropdown() {
            // Grades start at 1 and dropdown indexes at 0, so index 0 means grade 1;
            // UpdateGradeLimit subtracts the 1 again when it sets the dropdown.
            UpdateGradeLimit(gradeLimitDropdown.value + 1);
        }

        /// <summary>
        /// ファイルからコンフィグデータを読み込む
        /// </summary>
        public void LoadData() {
            // If the file exists, its parsed contents replace configDatas entirely. If it does
            // not, whatever configDatas already holds is kept.
            if (File.Exists(GetConfigFilePath()) == true) {
                configDatas = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(GetConfigFilePath()));
            }
            // Defaults fill only the missing keys, so values from the file win, and a file lacking
            // some keys still yields all six settings.
            foreach (KeyValuePair<ConfigType, object> pair in initializeData) {
                if (configDatas.ContainsKey(pair.Key.ToString()) == false) {
                    configDatas.Add(pair.Key.ToString(), pair.Value);
                }
            }
        }

        /// <summary>
        /// ファイルにコンフィグデータを保存する
        /// </summary>
        private void SaveConfig() {
            // Overwrites the whole file with configDatas serialized as JSON.
            File.WriteAllText(GetConfigFilePath(), Json.Serialize(configDatas));
        }

        /// <summary>
        /// コンフィグ設定ファイルのパスを取得
        /// </summary>
        public string GetConfigFilePath() {
            return Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME);
        }

        /// <summary>
        /// 画面を更新する
        /// </summary>
        private void UpdateView() {
            // ステージ選択
            UpdateStage(stageList.Keys.ToList().IndexOf(configDatas[ConfigType.STAGE.ToString()].ToInt()));

            // Wave時間
            for (int i = 0; i < (int)ConfigType.LEVEL_LIMIT - (int)ConfigType.WAVE_TIME_1; i++) {
                // Builds the enum member from its name: i = 1 gives WAVE_TIME_2, whose stored
                // value is clamped and shown on the second slider and field.
                ConfigType waveTime = (ConfigType)System.Enum.Parse(typeof(ConfigType), string.Format("WAVE_TIME_{0}", i + 1));
                UpdateWaveTime(i, configDatas[waveTime.ToString()].ToInt());
            }

            // レベル上限値
            UpdateLevelLimit(configDatas[ConfigType.LEVEL_LIMIT.ToString()].ToInt());

            // 階級上限値
            UpdateGradeLimit(configDatas[ConfigType.GRADE_LIMIT.ToString()].ToInt());
        }

        /// <summary>
        /// ステージを更新
        /// </summary>
        private void UpdateStage(int _stage) {
            // _stage is a dropdown index, and the stageList key at that position is the stage id,
            // so 3 gives 1600. UpdateView passes IndexOf of the stored id, so an id missing from
            // stageList gives -1 and this array lookup throws.
            int stage = stageList.Keys.ToArray()[_stage];

            // Configデータの保存
            if (configDatas.ContainsKey(ConfigType.STAGE.ToString()) == false) {
                configDatas.Add(ConfigType.STAGE.ToString(), stage);
            }
            // The saved value is the stage id, not the dropdown index.
            configDatas[ConfigType.STAGE.ToString()] = stage;

            // プルダウン
            stageDropdown.value = _stage;
        }

        /// <summary>
        /// Waveタイムを計算
        /// </summary>
        private void UpdateWaveTime(int _wave, int _time) {
            // 時間の計算
            if (_time < waveTimeSliders[_wave].minValue.ToInt()) {
                // The limits are the slider's own minValue and maxValue, so they also bound typed
                // input. For example, with a maxValue of 180, typing 500 stores and shows 180.
                _time = waveTimeSliders[_wave].minValue.ToInt();
            } else if (_time > waveTimeSliders[_wave].maxValue.ToInt()) {
                _time = waveTimeSliders[_wave].maxValue.ToInt();
            }

            // Configデータの保存
            ConfigType waveTime = (ConfigType)System.Enum.Parse(typeof(ConfigType), string.Format("WAVE_TIME_{0}", _wave + 1));
            if (configDatas.ContainsKey(waveTime.ToString()) == false) {
                configDatas.Add(waveTime.ToString(), _time);
            }
            configDatas[waveTime.ToString()] = _time;

            // スライダー
            waveTimeSliders[_wave].value = _time;

            // インプットフィールド
            waveTimeInputFields[_wave].text = _time.ToString();
        }

        /// <summary>
        /// レベル上限値を計算
        /// </summary>
        private void UpdateLevelLimit(int _levelLimit) {
            // 上限値の計算
            if (_levelLimit < levelLimitSlider.minValue.ToInt()) {
                // Level limits are bounded by levelLimitSlider's range, so changing that range in
                // the scene also changes what the input field accepts.
                _levelLimit = levelLimitSlider.minValue.ToInt();
            } else if (_levelLimit > levelLimitSlider.maxValue.ToInt()) {
                _levelLimit = levelLimitSlider.maxValue.ToInt();
            }

            // Configデータの保存
            if (configDatas.ContainsKey(ConfigType.LEVEL_LIMIT.ToString()) == false) {
                configDatas.Add(ConfigType.LEVEL_LIMIT.ToString(), _levelLimit);
            }
            configDatas[ConfigType.LEVEL_LIMIT.ToString()] = _levelLimit;

            // スライダー
            levelLimitSlider.value = _levelLimit;

            // インプットフィールド
            levelLimitInputField.text = _levelLimit.ToString();

            // TowerBattleに変更を伝える
            testBattle.ChangeLevelLimit(_levelLimit);
        }

        /// <summary>
        /// 階級上限値を計算
        /// </summary>
        private void UpdateGradeLimit(int _gradeLimit) {
            // 上限値の計算
            if (_gradeLimit < 1) {
                // Grades are kept between 1 and the last key of
                // CharacterConst.GRADE_TO_BORDER_COLOR in its enumeration order; a stored 0
                // becomes 1.
                _gradeLimit = 1;
            } else if (_gradeLimit > CharacterConst.GRADE_TO_BORDER_COLOR.Last().Key) {
                _gradeLimit = CharacterConst.GRADE_TO_BORDER_COLOR.Last().Key;
            }

            // Configデータの保存
            if (configDatas.ContainsKey(ConfigType.GRADE_LIMIT.ToString()) == false) {
                configDatas.Add(ConfigType.GRADE_LIMIT.ToString(), _gradeLimit);
            }
            configDatas[ConfigType.GRADE_LIMIT.ToString()] = _gradeLimit;

            // プルダウン
            gradeLimitDropdown.value = _gradeLimit - 1;

            // TowerBattleに変更を伝える
            testBattle.ChangeGradeLimit(_gradeLimit);
        }
    }
}
