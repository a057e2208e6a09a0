/*
 * Builds a 450 by 400 popup where the player picks a scenario quest difficulty. Show creates the
 * popup root through Popup.Create, attaches this component and then calls SetContents. SetContents
 * requests the prefab bundle and, in the load callback, parents a copy under contents and wires
 * the normal, hard and hell buttons. Each entry in the quest map holder's difficulty list sets its
 * button's lock icon, closed label and click behaviour. The change callback is invoked only when
 * the chosen entry is open, cleared and different from the current difficulty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Saga
{
    public class ScenarioChangeDifficulty : Popup
    {
        //------------------------------
        // フィールド
        //------------------------------
        private const string PREFAB_PATH = "Additional/ScenarioQuest/ScenarioChangeDifficulty";

        private UnityAction onActionClose;
        /// <summary>
        /// Button, closed label and lock image for each difficulty, found by child path in the
        /// copied prefab; they stay null until the bundle callback has run.
        /// </summary>
        private Button normalBtn;
        private Button hardBtn;
        private Button hellBtn;
        private Text normalClosed;
        private Image normalLock;
        private Text hardClosed;
        private Image hardLock;
        private Text hellClosed;
        private Image hellLock;

        //------------------------------
        // メソッド
        //------------------------------

        /// <summary>
        /// ポップアップを表示
        /// </summary>
        /// <param name="_difficulty">現在の難易度</param>
        /// <param name="_changeDifficulty">難易度変更時のコールバック</param>
        /// <returns>表示したポップアップ</returns>
        public static ScenarioChangeDifficulty Show(int _difficulty, Action<int> _changeDifficulty)
        {
            // ポップアップのルートを作る
            ScenarioChangeDifficulty _popup = Popup.Create(450f, 400f, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<ScenarioChangeDifficulty>();
            }) as ScenarioChangeDifficulty;

            // SetContents does its work inside the bundle load callback, so the buttons exist only
            // once that callback has run.
            _popup.SetContents(_difficulty, _changeDifficulty);

            return _popup;
        }

        /// <summary>
        /// ポップアップの内容を設定
        /// </summary>
        /// <param name="_difficulty">現在の難易度</param>
        /// <param name="_changeDifficulty">難易度変更時のコールバック</param>
        public void SetContents(int _difficulty, Action<int>_changeDifficulty)
        {
            // An unknown prefab path leaves the popup shown with empty contents and no way to
            // change difficulty.
            if (!ResourceManager.Instance.IsExist(PREFAB_PATH))
            {
                return;
            }

            ResourceManager.Instance.GetAssetBundle(PREFAB_PATH, AssetType.COMMON, false, (_ab) =>
            {
                // The popup can be destroyed before the bundle callback fires; Unity's overloaded
                // == makes a destroyed component compare equal to null, so this stops work on it.
                if(this == null)
                {
                    return;
                }
                if(contents == null)
                {
                    return;
                }

                // 複製して配置
                GameObject _go = GameObject.Instantiate<GameObject>(ResourceManager.Instance.Fetch(PREFAB_PATH)as GameObject);
                if(_go != null)
                {
                    // Passing false keeps the prefab's local position, rotation and scale relative
                    // to contents instead of preserving its world placement.
                    _go.transform.SetParent(contents.transform, false);

                    // ボタンの取得
                    normalBtn = _go.transform.Find("btnNormal").GetComponent<Button>();
                    normalClosed = _go.transform.Find("btnNormal/TextClosed").GetComponent<Text>();
                    normalLock = _go.transform.Find("btnNormal/Lock").GetComponent<Image>();
                    hardBtn = _go.transform.Find("btnHard").GetComponent<Button>();
                    hardClosed = _go.transform.Find("btnHard/TextClosed").GetComponent<Text>();
                    hardLock = _go.transform.Find("btnHard/Lock").GetComponent<Image>();
                    hellBtn = _go.transform.Find("btnHell").GetComponent<Button>();
                    hellClosed = _go.transform.Find("btnHell/TextClosed").GetComponent<Text>();
                    hellLock = _go.transform.Find("btnHell/Lock").GetComponent<Image>();

                    //ボタン押下時の処理を設定
                    {
                        // Name of the entry handled just before the current one, starting with the
                        // normal name; the message for an open but uncleared difficulty names this
                        // previous entry, so it depends on the list order.
                        string _beforeDifficultyName = I18n.Instance.t(string.Format("scenario_difficulty_{0:D2}", ( int )( QuestConst.SCENARIO_QUEST_NORMAL )), string.Empty);
                        foreach(ScenarioDifficultyInfo _difficultyInfo in GameManager.Instance.questMapHolder.ScenarioDiffucultyInfos)
                        {
                            // Any difficulty value other than hard or hell uses the normal button
                            // widgets.
                            Button _clickButton = normalBtn;
                            Image _clickButtonLock = normalLock;
                            Text _textClosed = normalClosed;
                            switch(_difficultyInfo.difficulty)
                            {
                                case ( int )QuestConst.SCENARIO_QUEST_HARD:
                                    _clickButton = hardBtn;
                                    _clickButtonLock = hardLock;
                                    _textClosed = hardClosed;
                                    break;

                                case ( int )QuestConst.SCENARIO_QUEST_HELL:
                                    _clickButton = hellBtn;
                                    _clickButtonLock = hellLock;
                                    _textClosed = hellClosed;
                                    break;
                            }
                            ToggleDisableButton _toggleDisableButton = _clickButton.GetComponent<ToggleDisableButton>();

                            // 表示をクリア状況で切り替える
                            _clickButtonLock.gameObject.SetActive(!_difficultyInfo.isCleard);
                            // 表示を開放状態で切り替える
                            _textClosed.gameObject.SetActive(!_difficultyInfo.isOpen);

                            // Not open: the button's ToggleDisableButton gets SetActive(false) and
                            // no listener is added. Open but not cleared: the same call, plus a
                            // listener that shows a message. Open and cleared: a listener that
                            // selects this difficulty.
                            if (!_difficultyInfo.isOpen)
                            {
                                _toggleDisableButton.SetActive(false);
                            }
                            else if (!_difficultyInfo.isCleard)
                            {
                                _toggleDisableButton.SetActive(false);
                                // The {0} placeholder in the localized text is replaced once here,
                                // so the listener captures a fixed string naming the previous
                                // entry.
                                string _closedMessage = I18n.Instance.t("scenario_difficulty_closed", string.Empty).Replace("{0}", _beforeDifficultyName);
                                _clickButton.onClick.AddListener(() =>
                                {
                                    // セリフポップアップを表示する
                                    MessagePopup.Show(transform, _closedMessage, null, null,
                                        MessageBoxConst.MsgBoxButton.OK);
                                    SoundPlayer.Instance.PlayButtonOK();
                                });
                            }
                            else
                            {
                                // The lambda captures this local, which holds this entry's
                                // difficulty rather than the popup's current one.
                                int difficulty = _difficultyInfo.difficulty;
                                _clickButton.onClick.AddListener(() =>
                                {
                                    SoundPlayer.Instance.PlayButtonOK();
                                    // Picking the current difficulty only closes the popup. For
                                    // example, with _difficulty 1, pressing a cleared entry whose
                                    // difficulty is 2 calls _changeDifficulty(2) and then Hide.
                                    if(_difficulty != difficulty)
                                    {
                                        _changeDifficulty(difficulty);
                                    }
                                    Hide();
                                });
                            }

                            //前のクリアしている難易度表記を保持
                            _beforeDifficultyName = I18n.Instance.t(string.Format("scenario_difficulty_{0:D2}", _difficultyInfo.difficulty), string.Empty);
                        }
                    }
                }
            });
        }
    }
}
