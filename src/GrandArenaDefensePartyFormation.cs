/*
 * Runs the three-step grand arena defense formation: the same screen is reopened for the first,
 * middle and last party (indexes 0 to 2, party IDs 16 to 18). A single playerParties dictionary,
 * keyed by party ID and holding character IDs, is handed from step to step through party scene
 * data, so edits made on every step accumulate in it. Characters used by another party are
 * disabled, hidden and badged with a party number. Confirming on steps 0 and 1 opens the next
 * step. On step 2 all parties must be non-empty; they are then saved in one bulk call and the
 * screen closes with the close action captured on step 0. Closing a later step reopens the
 * previous one.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

#endregion using

namespace Saga
{
    /// <summary>
    /// グランドアリーナ 防衛編成
    /// </summary>
    public class GrandArenaDefensePartyFormation : IPartyFormationStrategy
    {
        #region Constants

        /// <summary>
        /// 先攻パーティのID
        /// </summary>
        private const int FIRST_ATTACK_PARTY_ID = 16;

        /// <summary>
        /// 中堅パーティのID
        /// </summary>
        private const int CENTER_PARTY_ID = 17;

        /// <summary>
        /// 大将パーティのID
        /// </summary>
        private const int LAST_ATTACK_PARTY_ID = 18;

        #endregion Constants

        #region Variables

        /// <summary>
        /// 先攻 / 中堅 / 大将の区別
        /// 0番目が先攻
        /// </summary>
        private Dictionary<int, List<int>> playerParties = new Dictionary<int, List<int>>();

        /// <summary>
        /// パーティ編成からのデータ格納
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// 先攻/中堅/大将のパーティ編成のどこを編集しているのか
        /// </summary>
        private  int partyIndex;

        /// <summary>
        /// パーティが見えなくなるボタンの切り替え
        /// </summary>
        private UnityAction originCallback;

        /// <summary>
        /// Every icon badged by IconUpdate, kept so that Reset can hide the party-number badges
        /// before the screen is reused.
        /// </summary>
        private List<CharacterIcon> updatedCharacterIcon = new List<CharacterIcon>();

        #endregion Variables

        #region Constructor
      
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_partyFormation">PartyFormation2</param>
        public GrandArenaDefensePartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation)
        {
            // バトル情報がなければ return
            if (_data == null)
            {
                // Without data nothing is configured, including the step buttons and the disabled
                // characters.
                return;
            }

            this.partyFormation = _partyFormation;
            if (_data.ContainsKey("partyIndex"))
            {
                // Step this screen edits: 0, 1 or 2.
                this.partyIndex = _data["partyIndex"].ToInt();
            }
            else
            {
                this.partyIndex = 0;
            }

            if (_data.ContainsKey("playerParties"))
            {
                // Reuses the dictionary passed on by the previous step, so changes made here are
                // seen by the other steps.
                playerParties = (Dictionary<int, List<int>>)_data["playerParties"];
            }
            else
            {
                // First entry into the flow: all three parties are seeded from the party holder's
                // current units.
                PartyHolder partyHolder = GameManager.Instance.partyHolder;
                playerParties.Add(FIRST_ATTACK_PARTY_ID, partyHolder.Get(FIRST_ATTACK_PARTY_ID).units);
                playerParties.Add(CENTER_PARTY_ID, partyHolder.Get(CENTER_PARTY_ID).units);
                playerParties.Add(LAST_ATTACK_PARTY_ID, partyHolder.Get(LAST_ATTACK_PARTY_ID).units);
            }

            if (_data.ContainsKey("originalCloseAction"))
            {
                // Close action from step 0, carried forward so that returning to step 0 or
                // finishing the flow can restore it.
                originCallback = (UnityAction)_data["originalCloseAction"];
            }

            // Ensures the edited party has an entry, which UnitUpdated and IsActiveIcon rely on.
            int curPartyID = this.PartyIndexToPartyId(this.partyIndex);
            if (!playerParties.ContainsKey(curPartyID))
            {
                playerParties.Add(curPartyID, new List<int>());
            }

            // リプレイスが必要か
            if (I18n.Instance.isJapanese)
            {
                // On the non-final steps the start button is relabelled ok; Reset puts back
                // battle.
                I18nText replaceText = null;
                replaceText = partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                // In the equipment_preset layout, the preset start button's label is used instead
                // when that object exists.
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
                // Outside Japanese, the start button swaps its image for a Next marker instead;
                // Reset reverses this.
                partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(false);
                partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(true);
            }

            // The displayed party number is 1-based, so index 0 shows 1.
            partyFormation.SetPartyNumber(this.partyIndex + 1);

            // 先攻/中堅/大将の切り替わりボタンの作成
            List<GameObject> allButtons = new List<GameObject>()
            {
                this.partyFormation.party1Off,
                this.partyFormation.party2Off,
                this.partyFormation.party3Off
            };

            for (int i = 0; i < 3; i++)
            {
                // ptID:partyID を渡す
                GameObject charcterButton = allButtons[i];
                // Each listener needs its own copy of the loop counter. Capturing i directly would
                // make all three listeners see 3 after the loop.
                var index = i;

                if (charcterButton.GetComponent<Button>() == null)
                {
                    return;
                }

                // 先攻から中堅と大将設定画面へ
                charcterButton.GetComponent<Button>().onClick.RemoveAllListeners();
                charcterButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Leaving step 0 captures the screen's current close action so it can be
                    // restored later.
                    if (this.partyIndex == 0)
                    {
                        this.originCallback = this.partyFormation.CloseAction;
                    }

                    // 先攻/中堅/大将の変更があった時は共通の処理
                    this.StoreNextPartyFormationData(index);
                    ((IPartyFormationStrategy)this).Reset();
                    this.partyFormation.SetSaveSlot();
                    // Closing the target step goes back one step through CloseAction, except step
                    // 0, which uses the saved original close action. Example: jumping to index 2
                    // closes into index 1, which closes into index 0.
                    this.partyFormation.Open(index == 0 ? this.originCallback : () => { this.CloseAction(index -1 ); }, null, true);
                    // Moving forward plays the OK sound; moving to the same or an earlier step
                    // plays the cancel sound.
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

            // 先攻 / 中堅 の防衛に他のパーティで選択しているキャラを選択できなくする
            foreach(var id in playerParties)
            {
                // Members of the edited party stay selectable. Members of every other party are
                // disabled.
                if(id.Key == this.PartyIndexToPartyId(this.partyIndex))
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
        /// 編成データの保存
        /// </summary>
        /// <param name="_characters">編成キャラ一覧</param>
        /// <param name="_otherPlayer">協力者（使わない）</param>
        /// <param name="_sort">並び順（使わない）</param>
        /// <param name="_slot">最終的に保存するパネル</param>
        /// <returns></returns>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot)
        {
            // Steps 0 and 1 only advance to the next step; nothing is saved until step 2.
            if (this.partyIndex < 2)
            {
                if (this.partyIndex == 0)
                {
                    this.originCallback = this.partyFormation.CloseAction;
                }

                // NextをSelectした時の処理もCloseAction内処理
                this.StoreNextPartyFormationData(this.partyIndex + 1);
                ((IPartyFormationStrategy)this).Reset();
                this.partyFormation.SetSaveSlot();
                // Closing the next step comes back through CloseAction to the step being left.
                // partyIndex is read when the callback runs.
                this.partyFormation.Open(() => { this.CloseAction(this.partyIndex); }, null, true);

            }
            else
            {
                // 先攻 / 中悤 / 大将ともに必須にする
                foreach (var party in playerParties.Values)
                {
                    // Each party must hold at least one character. Otherwise the message is shown,
                    // the loading indicator is hidden and nothing is saved.
                    if (party.Count <= 0)
                    {
                        MessageBox.Show(I18n.Instance.t("must_select_character"));

                        LoadingManager.Instance.HideLoading();
                        yield break;
                    }
                }

                // 編成情報の保存
                var partyHolder = GameManager.Instance.partyHolder;
                // Waits for any earlier party holder request to finish, and again after
                // SaveParties, polling once per frame.
                while (!partyHolder.ready)
                {
                    yield return null;
                }

                // All three parties go out in one call, in line with IsBulkSave returning true.
                partyHolder.SaveParties(playerParties, _slot);
                while (!partyHolder.ready)
                {
                    yield return null;
                }

                // 保存が終わったのでパーティ編成を閉じる
                partyFormation.SetCloseAction(originCallback);
                // The close action is first set back to the one captured on step 0, so this close
                // leaves the whole flow.
                partyFormation.Close();
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        void IPartyFormationStrategy.OnUpdate() { }

        /// <summary>
        /// packet受け取り処理
        /// </summary>
        /// <param name="_msg"></param>
        void IPartyFormationStrategy.ReceivePacket(IMessage _msg)
        {
            // なにもない
        }

        /// <summary>
        /// オープン時の処理
        /// </summary>
        void IPartyFormationStrategy.OnOpen()
        {
        }

        /// <summary>
        /// 一括保存フラグ
        /// </summary>
        /// <returns>一括保存を行うか</returns>
        bool IPartyFormationStrategy.IsBulkSave()
        {
            // Edits are only kept in playerParties and are saved together at the last step.
            return true;
        }

        /// <summary>
        /// BattleNumberが更新されたときに呼ばれる
        /// </summary>
        /// <param name="_characters">キャラクター情報</param>
        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters)
        {
            // Replaces the edited party's list with the character IDs in the order of _characters;
            // for example, units with IDs 5 and 9 give [5, 9].
            List<int> serverSideData = new List<int>();
            for (int i = 0; i < _characters.Count ; i++)
            {
                serverSideData.Add(_characters[i].icon.character.characterId);
            }

            playerParties[PartyIndexToPartyId(this.partyIndex)] = serverSideData;
        }

        /// <summary>
        /// アイコンの更新処理
        /// </summary>
        /// <param name="_icon">アイコンのクラス</param>
        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon)
        {
            bool isUsingCharacter = false;
            // Counts entries in playerParties enumeration order, and the badge shows that position
            // plus one. With entries enumerated as 16, 17, 18, a member of party 17 shows 2.
            int debugIndex = 0;
            foreach (var player in playerParties)
            {
                // 別のパーティにいた
                if (player.Value.Contains(_icon.character.characterId))
                {
                    // If a character appears in more than one party, the first party found decides
                    // the badge.
                    _icon.characterParty = debugIndex +  1;
                    isUsingCharacter = true;
                    break;
                }
                debugIndex++;
            }

            CharacterRawIcon.DefineParts parts = CharacterRawIcon.DefineParts.PARTY_NUMBER;
            if (isUsingCharacter)
            {
                _icon.SetImages(parts);
                _icon.SetActives(true, parts);
            }
            else
            {
                // Characters in no party have the badge hidden.
                _icon.SetActives(false, parts);
            }

            // 保存
            updatedCharacterIcon.Add(_icon);
        }

        /// <summary>
        /// 助っ人のアイコンの表示
        /// </summary>
        /// <param name="_icon">アイコンのクラス</param>
        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        /// <summary>
        /// タブの切り替え
        /// </summary>
        /// <param name="_isMercenaryTab">助っ人タブか</param>
        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) { }

        /// <summary>
        /// 助っ人タブの切り替えを受け付けるか
        /// </summary>
        /// <returns>助っ人タブの切り替えを受け付けるか</returns>
        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        /// <summary>
        /// 所持キャラの貸し出し依頼できるか
        /// </summary>
        /// <returns>所持キャラの貸し出し依頼できるか</returns>
        bool IPartyFormationStrategy.IsPossibleToRental() { return true; }

        /// <summary>
        /// 助っ人依頼の初期化
        /// </summary>
        void IPartyFormationStrategy.InitializeMercenary(int _eventId)
        { }

        /// <summary>
        /// 助っ人テキストの更新
        /// </summary>
        void IPartyFormationStrategy.UpdateMercenaryText() { }

        /// <summary>
        /// 所持キャラアイコンの並び順の設定
        /// </summary>
        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) { }

        /// <summary>
        /// グレーアウトキャラクター且つ見えなくするキャラクター
        /// </summary>
        /// <param name="_icon">判定するアイコン</param>
        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon)
        {
            // 現在編集中 ( this.partyIndex ) のユニーク対象キャラまできたらスルー
            foreach (var id in playerParties)
            {
                // そのキャラが現在のアイコンにいたら
                if (id.Value.Contains(_icon.GetCharacterData().characterId))
                {
                    // A character found first in another party is inactive. If the edited party is
                    // reached first, the loop stops and the icon stays active; characters in no
                    // party are also active.
                    if (id.Key != this.PartyIndexToPartyId(this.partyIndex))
                    {
                        return false;
                    }
                    else
                    {
                        // 現在編集中のパーティだったら何もしない
                        break;
                    }
                }
            }

            // 上記で判定しなかった場合
            return true;
        }

        /// <summary>
        /// 変更ボタンの有効化
        /// </summary>
        /// <returns>有効か</returns>
        bool IPartyFormationStrategy.IsChangeSlotButtonEnable()
        {
            // Slot changing is offered only on the first step.
            if (this.partyIndex > 0)
            {
                return false;
            }

            return true;
        }
      
        /// <summary>
        /// パーティ編成画面切り替え後に呼び出し
        /// </summary>
        void IPartyFormationStrategy.OnSelected(bool _isRestricted) { }

        /// <summary>
        /// 編成情報のリセット
        /// </summary>
        void IPartyFormationStrategy.Reset()
        {

            // Undoes the constructor's button changes: in Japanese the label goes back to battle;
            // otherwise the image is shown again and Next is hidden.
            if (I18n.Instance.isJapanese)
            {
                I18nText replaceText = null;
                replaceText = partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                replaceText.key = "battle";
                replaceText.text = I18n.Instance.t("battle");
            }
            else
            {
                partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(true);
                partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(false);
            }


            // Hides every party-number badge set so far.
            for (int i = 0; i < this.updatedCharacterIcon.Count; i++)
            {
                this.updatedCharacterIcon[i].SetActives(false, CharacterRawIcon.DefineParts.PARTY_NUMBER);
            }

            // 0 clears the shown party number.
            this.partyFormation.SetPartyNumber(0);
        }

        /// <summary>
        /// PartyIndex から PartyIDへ変換
        /// </summary>
        /// <returns>Partyを表すID</returns>
        private int PartyIndexToPartyId(int _partyIndex)
        {
            // Maps 0, 1 and 2 to 16, 17 and 18. Any other index gives 0, which the constructor's
            // seeding does not use.
            switch(_partyIndex)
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
        /// 次のパーティ編成へ
        /// </summary>
        private void StoreNextPartyFormationData(int _nextPartyIndex)
        {
            int type = this.PartyIndexToPartyId(_nextPartyIndex);

            Party party = null;
            // 編集したパーティの情報があったら送る
            if(playerParties.ContainsKey(type))
            {
                // The next step's party is rebuilt from the edited IDs, so that step opens with
                // them.
                party = Party.Create(Party.ConvertData(type, playerParties[type]));
            }

            // The constructor of the next screen reads partyIndex, playerParties and
            // originalCloseAction back from this data.
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY,
                new Dictionary<string, object>
                {
                { "type", type},
                { "partyIndex", _nextPartyIndex},
                { "playerParties", this.playerParties},
                { "party", party},
                { "originalCloseAction", originCallback }
                });
        }

        /// <summary>
        /// 指定したパーティ編成画面を開く
        /// </summary>
        /// <param name="_nextPartyIndex">開くパーティのindex</param>
        private void CloseAction(int _nextPartyIndex)
        {
            // Runs as the close action of a later step: it stores the target step's data and
            // reopens the screen on that step.
            this.StoreNextPartyFormationData(_nextPartyIndex);

            // SetSaveSlot is skipped when the index is negative.
            if (_nextPartyIndex >= 0)
            {
                this.partyFormation.SetSaveSlot();
            }

            // Chain: closing step 2 reopens step 1, closing step 1 reopens step 0, and step 0
            // closes with the original callback.
            this.partyFormation.Open(_nextPartyIndex == 0 ? this.originCallback :
                () => { this.CloseAction(_nextPartyIndex - 1); }, null, true);
        }

        #endregion Functions
    }
}
