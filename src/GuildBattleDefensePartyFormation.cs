/*
 * Adapts the shared party formation screen for editing the guild battle defense party. The
 * constructor relabels the confirm button for this use, and Reset restores the battle wording.
 * Both branch the same way on whether the language is Japanese. Most other strategy hooks are
 * empty or return fixed values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {
    /// <summary>
    /// This strategy edits the guild battle defense party. The formation saves the party itself
    /// (IsBulkSave is false), so confirming only closes the formation; no battle starts.
    /// </summary>
    public class GuildBattleDefensePartyFormation : IPartyFormationStrategy {

        /// <summary>
        /// パーティ編成画面本体
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// 初期化
        /// </summary>
        public GuildBattleDefensePartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation) {
            // With null data the constructor stores nothing and leaves the buttons as they are.
            if(_data == null) {
                return;
            }

            this.partyFormation = _partyFormation;

            if(I18n.Instance.isJapanese) {
                I18nText txtStart = this.partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                // When the equipment_preset feature is open, the label change moves to the
                // preset-layout start button, falling back to the plain start button if that
                // object is missing.
                if(GameManager.GetFeature().IsOpened("equipment_preset")) {
                    Transform _textPreset = this.partyFormation.transform.Find("PartyUnitArea/PresetLayoutStartButton/Text");
                    if(_textPreset != null) {
                        txtStart = _textPreset.GetComponent<I18nText>();
                    }
                }
                // Both the key and the current text are set, so the label reads OK now and stays
                // OK if the I18nText refreshes from its key.
                txtStart.key = "ok";
                txtStart.text = I18n.Instance.t("ok");
            }
            else {
                // Non-Japanese layouts use an image rather than text, so the image is hidden and
                // the Next object is shown instead.
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(false);
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 保存済みなので閉じる
        /// </summary>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot) {
            this.partyFormation.Close();
            yield break;
        }

        void IPartyFormationStrategy.OnUpdate() { }

        void IPartyFormationStrategy.ReceivePacket(IMessage _msg) { }

        void IPartyFormationStrategy.OnOpen() { }

        bool IPartyFormationStrategy.IsBulkSave() { return false; }

        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters) { }

        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon) { }

        // 助っ人は編成できない
        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) { }

        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        /// <summary>
        /// Rental is allowed, and IsActiveIcon and IsChangeSlotButtonEnable also return true in
        /// every case.
        /// </summary>
        bool IPartyFormationStrategy.IsPossibleToRental() { return true; }

        void IPartyFormationStrategy.InitializeMercenary(int _eventId) { }

        void IPartyFormationStrategy.UpdateMercenaryText() { }

        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) { }

        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon) { return true; }

        bool IPartyFormationStrategy.IsChangeSlotButtonEnable() { return true; }

        void IPartyFormationStrategy.OnSelected(bool _isRestricted) { }

        void IPartyFormationStrategy.Reset() {
            if(I18n.Instance.isJapanese) {
                // This reverses the constructor: in Japanese the start button goes back to the
                // battle key and text, and otherwise the image returns and Next is hidden.
                I18nText txtStart = this.partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                txtStart.key = "battle";
                txtStart.text = I18n.Instance.t("battle");
            }
            else {
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(true);
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(false);
            }
        }
    }
}
