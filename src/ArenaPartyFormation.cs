/*
 * Runs the party formation screen for an arena attack on one rival under a countdown. The
 * constructor copies the rival's data and the player's own ranking from the scene dictionary,
 * picks the timer panel for the current layout, shows it and records the start time. OnUpdate, run
 * every frame, redraws the remaining time. Once that reaches zero it hides the timer and shows a
 * message whose OK closes the screen, and a flag makes this happen once. StorePartyData forwards
 * the chosen characters, the rival data and the slot straight into the QUEST_BATTLE scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
    public class ArenaPartyFormation : IPartyFormationStrategy {

        /// <summary>
        /// パーティ編成画面本体
        /// </summary>
        private PartyFormation2 partyFormation;

        private int questId;
        private int ranking;
        private int rivalRanking;
        private int rivalPlayerId;
        private string rivalPlayerName = string.Empty;
        private int rivalIconId;
        private int rivalIconFrameId;
        /// <summary>
        /// Countdown length in whole seconds, read from the "interval" entry.
        /// </summary>
        private int intervalTimeSecond;
        /// <summary>
        /// Seconds since intervalStartTime, recomputed at the start of every OnUpdate.
        /// </summary>
        private double elapsedTimeSecond;
        private System.DateTime intervalStartTime;
        /// <summary>
        /// Set when the time-limit message opens so later frames, still at zero, do not open it
        /// again.
        /// </summary>
        private bool isTimeOver;
        /// <summary>
        /// Localized "deadline_arena" pattern; OnUpdate passes the formatted remaining time as its
        /// single format argument.
        /// </summary>
        private string formatText;
        private GameObject intervalTimer;
        private Text timeText;

        /// <summary>
        /// 初期化
        /// </summary>
        public ArenaPartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation) {
            // With null data every field keeps its default and intervalTimer stays null, while
            // OnUpdate and Reset use it without a check.
            if(_data == null) {
                return;
            }
            
            this.partyFormation = _partyFormation;
            // Every key read here must be present, since the Dictionary indexer throws
            // KeyNotFoundException for a missing one.
            this.rivalPlayerId = _data["playerId"].ToInt(); 
            this.rivalPlayerName = _data["playerName"].ToString();
            this.rivalRanking = _data["ranking"].ToInt();
            this.rivalIconId = _data["iconId"].ToInt();
            this.rivalIconFrameId = _data["frameId"].ToInt();
            this.intervalTimeSecond = _data["interval"].ToInt();
            this.ranking = _data["own_ranking"].ToInt();
            this.questId = _data["questId"].ToInt();
            this.formatText = I18n.Instance.t("deadline_arena");

            // The timer panel sits at a different path in the equipment_preset layout, so the path
            // must match whichever layout is active.
            if (GameManager.GetFeature().IsOpened("equipment_preset")) {
                this.intervalTimer = _partyFormation.transform.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject;
            }
            else {
                this.intervalTimer = _partyFormation.transform.Find("PartyUnitArea/ReserveTime").gameObject;
            }
            // The countdown string is written to the UI Text on this child each frame.
            this.timeText = intervalTimer.transform.FindChild("Text").GetComponent<Text>();
            this.intervalTimer.SetActive(true);
            this.isTimeOver = false;
            // The start time is taken at the end of construction, so the countdown runs from here,
            // not from OnOpen, which is empty.
            this.intervalStartTime = TimeUtil.UtcNow;
        }

        /// <summary>
        /// パーティデータのキャッシュ
        /// </summary>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot) {
            // The rival data read in the constructor is passed on under the same keys. The chosen
            // characters go under "characterIds" and the slot is added. Nothing is checked or sent
            // to a server here.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, new Dictionary<string, object>() {
                { "battleId", 5 },
                { "characterIds", _characters },
                { "ranking", rivalRanking },
                { "playerId", rivalPlayerId },
                { "playerName", rivalPlayerName },
                { "iconId", rivalIconId },
                { "frameId", rivalIconFrameId },
                { "own_ranking", ranking },
                { "questId", questId },
                { "slot", _slot }
            });

            yield break;
        }

        /// <summary>
        /// 毎フレーム実行される処理
        /// </summary>
        void IPartyFormationStrategy.OnUpdate() {
            // 残り時間表示
            this.elapsedTimeSecond = (TimeUtil.UtcNow - this.intervalStartTime).TotalSeconds;
            // Elapsed seconds are truncated before subtracting, and the result is clamped at 0.
            // Example: interval 300 with 12.7 s elapsed gives 300 - 12 = 288 seconds left. At 300
            // s elapsed restSecond becomes 0 and the else branch runs.
            var restSecond = Mathf.Max(this.intervalTimeSecond - (int)this.elapsedTimeSecond, 0);
            if (restSecond > 0) {
                var span = new System.TimeSpan(0, 0, restSecond);
                this.timeText.text = string.Format(this.formatText, StringCommon.FormatTimeSpan(span));
                // Unity draws later siblings over earlier ones, so moving the timer last every
                // frame keeps it above children added or reordered after construction.
                this.intervalTimer.transform.SetAsLastSibling();        // 一番前に表示
            }
            else if (!this.isTimeOver) {
                // The flag is set before the dialog opens, and the screen closes only when the
                // player presses OK.
                this.isTimeOver = true;
                this.intervalTimer.SetActive (false);
                MessageBox.Show(I18n.Instance.t("arena_over_time_limit"), (sender, result) => {
                    this.partyFormation.Close();
                }, MessageBoxConst.MsgBoxButton.OK ,MessageBox.WindowSize.DEFAULT);
            }
        }

        /// <summary>
        /// リクエストを受信した時に実行される処理
        /// </summary>
        void IPartyFormationStrategy.ReceivePacket(IMessage _msg) {}

        /// <summary>
        /// パーティ編成画面を開く時に実行される処理
        /// </summary>
        void IPartyFormationStrategy.OnOpen() {
        }

        bool IPartyFormationStrategy.IsBulkSave() { return false; }

        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters) {
        }

        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon) { }

        /// <summary>
        /// ある一定の条件を満たすと助っ人を編成できる
        /// </summary>
        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        /// <summary>
        /// 助っ人系タブ切り替え処理
        /// </summary>
        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) {}

        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        /// <summary>
        /// 編成画面上、助っ人を編成できるかどうか
        /// </summary>
        bool IPartyFormationStrategy.IsPossibleToRental() {
            return true;
        }

        /// <summary>
        /// 助っ人を初期化する
        /// </summary>
        void IPartyFormationStrategy.InitializeMercenary(int _eventId) {
            // _eventId is ignored; the shared party holder's mercenary state is reset every time.
            GameManager.Instance.partyHolder.InitializeMercenary();
        }

        /// <summary>
        /// 助っ人のテキスト更新
        /// </summary>
        void IPartyFormationStrategy.UpdateMercenaryText() {}

        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) {
        }

        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon) { return true; }

        /// <summary>
        /// 編成画面の左下のボタンを使えるかどうか
        /// </summary>
        bool IPartyFormationStrategy.IsChangeSlotButtonEnable() { return true; }

        void IPartyFormationStrategy.OnSelected(bool _isRestricted){}

        void IPartyFormationStrategy.Reset() {
            // Only hides the countdown panel; isTimeOver and the start time are left as they are.
            this.intervalTimer.SetActive(false);
        }
    }
}
