/*
 * Drives the grand arena's attack formation as three PartyFormation2 screens, one per party.
 * Screens hand their state to the next one through SceneManager's stored party scene data: the
 * constructor reads back the screen index, the shared party dictionary, the grand arena's close
 * action and the countdown start. UnitUpdated writes the current screen's characters into that
 * dictionary, and IconUpdate and IsActiveIcon read it to mark or grey out characters held by the
 * other parties. StorePartyData on the first two screens opens the next screen; on the last it
 * checks the parties, saves them and loads the battle. Reset undoes this screen's button text,
 * party marks and timer before another screen opens.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

#endregion using

namespace Saga
{
    /// <summary>
    /// グランドアリーナ 攻撃編成
    /// The three attack parties (11, 12, 13) are edited one screen each, like the defense
    /// formation, within the time the rival was offered for. The last screen saves all three and
    /// starts the battle against the rival.
    /// </summary>
    public class GrandArenaPartyFormation : IPartyFormationStrategy
    {
        #region Constants

        /// <summary>
        /// 先攻パーティのID
        /// </summary>
        private const int FIRST_ATTACK_PARTY_ID = CommonConst.PARTY_ID_GRAND_ARENA_1;

        /// <summary>
        /// 中堅パーティのID
        /// </summary>
        private const int CENTER_PARTY_ID = CommonConst.PARTY_ID_GRAND_ARENA_2;

        /// <summary>
        /// 大将パーティのID
        /// </summary>
        private const int LAST_ATTACK_PARTY_ID = CommonConst.PARTY_ID_GRAND_ARENA_3;

        #endregion Constants

        #region Variables

        /// <summary>
        /// 先攻 / 中堅 / 大将の編成キャラ
        /// </summary>
        private Dictionary<int, List<int>> playerParties = new Dictionary<int, List<int>>();

        /// <summary>
        /// The party scene data the grand arena gave (rival and quest), passed on to each screen.
        /// </summary>
        private Dictionary<string, object> sceneData;

        /// <summary>
        /// The formation screen this strategy drives; every screen switch reopens this same object
        /// with new stored data.
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// 先攻/中堅/大将のパーティ編成のどこを編集しているのか
        /// </summary>
        private int partyIndex;

        /// <summary>
        /// The grand arena's close action, held from the first screen.
        /// </summary>
        private UnityAction originCallback;

        /// <summary>
        /// Icons whose party-number mark IconUpdate has set, so Reset can hide those marks before
        /// the next screen draws its own.
        /// </summary>
        private List<CharacterIcon> updatedCharacterIcon = new List<CharacterIcon>();

        /// <summary>
        /// Length of the countdown in seconds, read from the required "interval" key.
        /// </summary>
        private int intervalTimeSecond;

        /// <summary>
        /// Set when the first screen opens and handed on, so the three screens share one countdown.
        /// </summary>
        private System.DateTime intervalStartTime;
        /// <summary>
        /// Keeps the time-over message box to a single showing, because OnUpdate keeps running
        /// after the time runs out.
        /// </summary>
        private bool isTimeOver;
        /// <summary>
        /// Localized format with one placeholder, filled with the formatted remaining time.
        /// </summary>
        private string formatText;
        private GameObject intervalTimer;
        private Text timeText;

        #endregion Variables

        #region Constructor

        public GrandArenaPartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
        {
            if (_data == null)
            {
                return;
            }

            this.partyFormation = _partyFormation;
            this.sceneData = _data;
            // Without "partyIndex" this is the first screen (index 0).
            this.partyIndex = _data.ContainsKey("partyIndex") ? _data["partyIndex"].ToInt() : 0;

            if (_data.ContainsKey("playerParties"))
            {
                // This is the dictionary instance StoreNextPartyFormationData stored, not a copy,
                // so edits on any screen are seen by the others.
                playerParties = (Dictionary<int, List<int>>)_data["playerParties"];
            }
            else
            {
                PartyHolder partyHolder = GameManager.Instance.partyHolder;
                // The first screen seeds each party from the holder's saved units; UnitUpdated
                // later replaces whole entries rather than changing these lists.
                playerParties.Add(FIRST_ATTACK_PARTY_ID, partyHolder.Get(FIRST_ATTACK_PARTY_ID).units);
                playerParties.Add(CENTER_PARTY_ID, partyHolder.Get(CENTER_PARTY_ID).units);
                playerParties.Add(LAST_ATTACK_PARTY_ID, partyHolder.Get(LAST_ATTACK_PARTY_ID).units);
            }

            if (_data.ContainsKey("originalCloseAction"))
            {
                originCallback = (UnityAction)_data["originalCloseAction"];
            }

            // 制限時間
            this.intervalTimeSecond = _data["interval"].ToInt();
            // Example: with an interval of 300 and 120 seconds spent on the first two screens, the
            // third screen starts with 180 seconds left, because it receives the first screen's
            // start time.
            this.intervalStartTime = _data.ContainsKey("intervalStartTime") ? (System.DateTime)_data["intervalStartTime"] : TimeUtil.UtcNow;
            this.formatText = I18n.Instance.t("deadline_arena");
            // With the equipment preset feature open, the screen uses another layout that has its
            // own timer object.
            if (GameManager.GetFeature().IsOpened("equipment_preset"))
            {
                this.intervalTimer = _partyFormation.transform.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject;
            }
            else
            {
                this.intervalTimer = _partyFormation.transform.Find("PartyUnitArea/ReserveTime").gameObject;
            }
            // The timer's child "Text" receives the countdown each frame in OnUpdate.
            this.timeText = intervalTimer.transform.FindChild("Text").GetComponent<Text>();
            this.intervalTimer.SetActive(true);
            this.isTimeOver = false;

            // The first two screens go on to the next party; only the last one starts the battle.
            if (this.partyIndex < 2)
            {
                // Japanese replaces the start button's text key with "ok"; other languages swap
                // the button's image for its "Next" object. Reset reverts both.
                if (I18n.Instance.isJapanese)
                {
                    I18nText replaceText = partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                    if (GameManager.GetFeature().IsOpened("equipment_preset"))
                    {
                        var replaceTextTemp = partyFormation.transform.Find("PartyUnitArea/PresetLayoutStartButton/Text");
                        if (replaceTextTemp != null)
                        {
                            replaceText = replaceTextTemp.GetComponent<I18nText>();
                        }
                    }
                    replaceText.StopAllCoroutines();
                    replaceText.key = "ok";
                    replaceText.text = I18n.Instance.t("ok");
                }
                else
                {
                    partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(false);
                    partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(true);
                }
            }

            // Screens are numbered 1 to 3 here; Reset sets 0.
            partyFormation.SetPartyNumber(this.partyIndex + 1);

            // 先攻/中堅/大将の切り替わりボタン
            List<GameObject> allButtons = new List<GameObject>()
            {
                this.partyFormation.party1Off,
                this.partyFormation.party2Off,
                this.partyFormation.party3Off
            };

            // Each of the three party buttons jumps straight to its screen, forwards or backwards.
            for (int i = 0; i < 3; i++)
            {
                GameObject charcterButton = allButtons[i];
                // The loop variable is shared by all iterations, so each listener needs its own
                // copy of the index.
                var index = i;

                if (charcterButton.GetComponent<Button>() == null)
                {
                    return;
                }

                charcterButton.GetComponent<Button>().onClick.RemoveAllListeners();
                charcterButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Leaving the first screen keeps the grand arena's close action as
                    // originCallback, so the later screens can still reach it.
                    if (this.partyIndex == 0)
                    {
                        this.originCallback = this.partyFormation.CloseAction;
                    }

                    this.StoreNextPartyFormationData(index);
                    ((IPartyFormationStrategy)this).Reset();
                    this.partyFormation.SetSaveSlot();
                    // Opening screen 0 restores the grand arena's close action; any other screen
                    // closes back to the screen before it. Moving forward plays the OK sound,
                    // staying or going back plays cancel.
                    this.partyFormation.Open(index == 0 ? this.originCallback : () => { this.CloseAction(index - 1); }, null, true);
                    if (this.partyIndex < index)
                    {
                        SoundPlayer.Instance.PlayButtonOK();
                    }
                    else
                    {
                        SoundPlayer.Instance.PlayButtonCancel();
                    }
                });
            }

            // 他のパーティで選択しているキャラは選択できなくする
            foreach (var id in playerParties)
            {
                // Only characters in the other two parties are disabled; the current party's own
                // units stay selectable.
                if (id.Key == this.PartyIndexToPartyId(this.partyIndex))
                {
                    continue;
                }

                for (int j = 0; j < id.Value.Count; j++)
                {
                    this.partyFormation.AddDisableCharacter(id.Value[j]);
                }
            }
        }

        #endregion Constructor

        #region Functions

        /// <summary>
        /// Called when the start button is pressed; the parties are saved only on the last screen,
        /// as IsBulkSave declares.
        /// </summary>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
        {
            if (this.partyIndex < 2)
            {
                if (this.partyIndex == 0)
                {
                    this.originCallback = this.partyFormation.CloseAction;
                }

                this.StoreNextPartyFormationData(this.partyIndex + 1);
                ((IPartyFormationStrategy)this).Reset();
                this.partyFormation.SetSaveSlot();
                // The next screen's close reopens this screen, because this.partyIndex is still
                // the current index when the lambda runs.
                this.partyFormation.Open(() => { this.CloseAction(this.partyIndex); }, null, true);
                yield break;
            }

            // 先攻 / 中堅 / 大将ともに必須
            foreach (var party in playerParties.Values)
            {
                // If any of the three parties is empty, nothing is saved and the player stays on
                // the last screen.
                if (party.Count <= 0)
                {
                    MessageBox.Show(I18n.Instance.t("must_select_character"));

                    LoadingManager.Instance.HideLoading();
                    yield break;
                }
            }

            // The battle server reads the three saved parties, so they are saved before the battle.
            var partyHolder = GameManager.Instance.partyHolder;
            // Waits for the holder to be ready both before and after SaveParties, so the scene
            // change waits until the save has finished.
            while (!partyHolder.ready)
            {
                yield return null;
            }

            partyHolder.SaveParties(playerParties, _slot);
            while (!partyHolder.ready)
            {
                yield return null;
            }

            // The battle's data comes from the grand arena's scene data by indexer, so each of
            // these keys must be present or the lookup throws.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, new Dictionary<string, object>() {
                { "battleId", sceneData["battleId"] },
                { "ranking", sceneData["ranking"] },
                { "playerId", sceneData["playerId"] },
                { "playerName", sceneData["playerName"] },
                { "iconId", sceneData["iconId"] },
                { "frameId", sceneData["frameId"] },
                { "own_ranking", sceneData["own_ranking"] },
                { "questId", sceneData["questId"] },
                { "rivalParties", sceneData["rivalParties"] },
                { "slot", _slot }
            });
        }

        /// <summary>
        /// 残り時間表示。時間切れでグランドアリーナへ戻る
        /// </summary>
        void IPartyFormationStrategy.OnUpdate()
        {
            // The elapsed seconds are truncated before subtracting. Example: interval 300, elapsed
            // 299.6 gives 1 second left; at 300.2 it gives 0 and time is over.
            var elapsedTimeSecond = (TimeUtil.UtcNow - this.intervalStartTime).TotalSeconds;
            var restSecond = Mathf.Max(this.intervalTimeSecond - (int)elapsedTimeSecond, 0);
            if (restSecond > 0)
            {
                var span = new System.TimeSpan(0, 0, restSecond);
                this.timeText.text = string.Format(this.formatText, StringCommon.FormatTimeSpan(span));
                // Moved to the last sibling every frame so the timer is drawn above its siblings.
                this.intervalTimer.transform.SetAsLastSibling();
            }
            else if (!this.isTimeOver)
            {
                this.isTimeOver = true;
                this.intervalTimer.SetActive(false);
                MessageBox.Show(I18n.Instance.t("arena_over_time_limit"), (sender, result) => {
                    // Later screens close back to the previous one; time over goes to the grand arena.
                    this.partyFormation.SetCloseAction(this.partyIndex == 0 ? this.partyFormation.CloseAction : this.originCallback);
                    this.partyFormation.Close();
                }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
            }
        }

        void IPartyFormationStrategy.ReceivePacket(IMessage _msg) { }

        void IPartyFormationStrategy.OnOpen() { }

        /// <summary>
        /// The three parties are saved together from the last screen.
        /// </summary>
        bool IPartyFormationStrategy.IsBulkSave() { return true; }

        /// <summary>
        /// Replaces the current party's entry with the ids of the units in their order on the
        /// screen.
        /// </summary>
        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters)
        {
            List<int> serverSideData = new List<int>();
            for (int i = 0; i < _characters.Count; i++)
            {
                serverSideData.Add(_characters[i].icon.character.characterId);
            }
            playerParties[PartyIndexToPartyId(this.partyIndex)] = serverSideData;
        }

        /// <summary>
        /// Characters in any of the three parties show that party's number.
        /// </summary>
        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
        {
            // index follows the party order 0 to 2, so the mark shows 1 to 3; a character found in
            // an earlier party stops the search there.
            bool isUsingCharacter = false;
            int index = 0;
            foreach (var partyId in new int[] { FIRST_ATTACK_PARTY_ID, CENTER_PARTY_ID, LAST_ATTACK_PARTY_ID })
            {
                if (playerParties.ContainsKey(partyId) && playerParties[partyId].Contains(_icon.character.characterId))
                {
                    _icon.characterParty = index + 1;
                    isUsingCharacter = true;
                    break;
                }
                index++;
            }

            CharacterRawIcon.DefineParts parts = CharacterRawIcon.DefineParts.PARTY_NUMBER;
            if (isUsingCharacter)
            {
                _icon.SetImages(parts);
                _icon.SetActives(true, parts);
            }
            else
            {
                _icon.SetActives(false, parts);
            }

            // Recorded whether or not a mark is shown, so Reset can hide the marks on every icon
            // this screen touched.
            updatedCharacterIcon.Add(_icon);
        }

        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) { }

        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        bool IPartyFormationStrategy.IsPossibleToRental() { return true; }

        void IPartyFormationStrategy.InitializeMercenary(int _eventId) { }

        void IPartyFormationStrategy.UpdateMercenaryText() { }

        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) { }

        /// <summary>
        /// A character held by another of the three parties is greyed out.
        /// </summary>
        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon)
        {
            int characterId = _icon.GetCharacterData().characterId;
            foreach (var id in playerParties)
            {
                if (id.Key != this.PartyIndexToPartyId(this.partyIndex) && id.Value.Contains(characterId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The slot is chosen on the first screen only, so the three parties share it.
        /// </summary>
        bool IPartyFormationStrategy.IsChangeSlotButtonEnable()
        {
            // Later screens reuse the slot chosen on the first screen.
            return this.partyIndex == 0;
        }

        void IPartyFormationStrategy.OnSelected(bool _isRestricted) { }

        /// <summary>
        /// Runs before every switch to another screen. It puts back the "battle" button and its
        /// image, hides the party marks and the timer, and sets the party number to 0.
        /// </summary>
        void IPartyFormationStrategy.Reset()
        {
            if (I18n.Instance.isJapanese)
            {
                I18nText replaceText = partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                replaceText.key = "battle";
                replaceText.text = I18n.Instance.t("battle");
            }
            else
            {
                partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(true);
                partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(false);
            }

            for (int i = 0; i < this.updatedCharacterIcon.Count; i++)
            {
                this.updatedCharacterIcon[i].SetActives(false, CharacterRawIcon.DefineParts.PARTY_NUMBER);
            }

            this.intervalTimer.SetActive(false);
            this.partyFormation.SetPartyNumber(0);
        }

        /// <summary>
        /// Any index outside 0 to 2 gives 0.
        /// </summary>
        private int PartyIndexToPartyId(int _partyIndex)
        {
            switch (_partyIndex)
            {
            case 0:
                return FIRST_ATTACK_PARTY_ID;
            case 1:
                return CENTER_PARTY_ID;
            case 2:
                return LAST_ATTACK_PARTY_ID;
            default:
                return 0;
            }
        }

        /// <summary>
        /// The next screen gets the grand arena's data with the edited parties and the countdown's
        /// start.
        /// </summary>
        private void StoreNextPartyFormationData(int _nextPartyIndex)
        {
            // The next screen's party id, stored as its "type".
            int type = this.PartyIndexToPartyId(_nextPartyIndex);

            Party party = null;
            if (playerParties.ContainsKey(type))
            {
                // The next screen starts from the edited units held in playerParties, not from the
                // holder's saved party.
                party = Party.Create(Party.ConvertData(type, playerParties[type]));
            }

            // A new dictionary holds the added keys, so this screen's sceneData keeps its own
            // values; playerParties is still passed by reference.
            var data = new Dictionary<string, object>(this.sceneData);
            data["type"] = type;
            data["partyIndex"] = _nextPartyIndex;
            data["playerParties"] = this.playerParties;
            data["party"] = party;
            data["originalCloseAction"] = originCallback;
            data["intervalStartTime"] = this.intervalStartTime;
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, data);
        }

        /// <summary>
        /// 指定したパーティ編成画面を開く
        /// </summary>
        private void CloseAction(int _nextPartyIndex)
        {
            // Reopens screen n. Example: closing screen 2 calls this with 1; screen 1 then closes
            // through this method with 0, and screen 0 closes with originCallback back to the
            // grand arena.
            this.StoreNextPartyFormationData(_nextPartyIndex);

            if (_nextPartyIndex >= 0)
            {
                this.partyFormation.SetSaveSlot();
            }

            this.partyFormation.Open(_nextPartyIndex == 0 ? this.originCallback :
                () => { this.CloseAction(_nextPartyIndex - 1); }, null, true);
        }

        #endregion Functions
    }
}
