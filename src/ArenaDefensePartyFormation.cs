/*
 * Sets up the party formation screen for editing an arena defence party. The constructor relabels
 * the start button to "ok" for Japanese, or swaps its image for a Next marker otherwise, and Reset
 * puts the "battle" look back. StorePartyData compares the chosen characters with the defence ids
 * passed in at construction, in order. Only when they differ does it hand the new list to the
 * ARENA scene's stored data, and it closes the screen either way. Most other strategy hooks are
 * empty or return fixed values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {
    public class ArenaDefensePartyFormation : IPartyFormationStrategy {

        /// <summary>
        /// パーティ編成画面本体
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// 守備キャラリスト
        /// </summary>
        private List<int> defenceCharacterIds;

        /// <summary>
        /// 初期化
        /// </summary>
        public ArenaDefensePartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation) {
            // With null data both fields stay null, and StorePartyData and Reset read them without
            // a check, so callers must pass data.
            if(_data == null) {
                return;
            }

            this.partyFormation = _partyFormation;
            // The "characterIds" key must exist, because the Dictionary indexer throws
            // KeyNotFoundException otherwise. `as` gives null instead of throwing when the stored
            // value is not a List<int>.
            this.defenceCharacterIds = _data["characterIds"] as List<int>;

            // Japanese clients get a new label on the button text; other languages keep the text
            // and instead hide the button's Image child and show its Next child.
            if(I18n.Instance.isJapanese) {
                I18nText txtStart = null;
                txtStart = this.partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                // The plain start button's text is the default target. When the equipment_preset
                // feature is open and the preset layout's button text exists, that label is
                // changed instead.
                if(GameManager.GetFeature().IsOpened("equipment_preset")) {
                    Transform _textPreset = this.partyFormation.transform.Find("PartyUnitArea/PresetLayoutStartButton/Text");
                    if(_textPreset!= null) {
                        txtStart = _textPreset.GetComponent<I18nText>();
                    }
                }
                // Key and text are both written so the component's key matches what it shows;
                // Reset writes "battle" back to StartButton/Text the same way.
                txtStart.key = "ok";
                txtStart.text = I18n.Instance.t("ok");
            }
            else {
                // button
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(false);
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// パーティデータのキャッシュ
        /// </summary>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot) {
            // 編成キャラとデフォルト編成キャラが一致するかどうか
            bool isChange = true;
            // Ids are compared position by position, so the same characters in another order count
            // as a change. Example: defence ids [3,7] against chosen ids [7,3] give isChange =
            // true. A different count skips the loop and also counts as a change.
            if (_characters.Count == this.defenceCharacterIds.Count) {
                isChange = false;
                int i = 0;
                foreach (Character c in _characters) {
                    if (c.characterId != this.defenceCharacterIds[i++]) {
                        isChange = true;
                        break;
                    }
                }
            }

            // 変更がなかったら通信せず終了
            if (!isChange) {
                // Unchanged party: the screen closes without writing any scene data.
                this.partyFormation.Close();
                yield break;
            }

            // The full Character list, not the ids, is stored under "characters" for the ARENA
            // scene to read. This method itself makes no network request in either branch.
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.ARENA, new Dictionary<string, object>() { { "characters", _characters } });
            this.partyFormation.Close();
            yield break;
        }

        void IPartyFormationStrategy.OnUpdate() {
        }
        
        void IPartyFormationStrategy.ReceivePacket(IMessage _msg) { }
        void IPartyFormationStrategy.OnOpen() { }

        /// <summary>
        /// Fixed answers for this screen: no bulk save, icons always active, and the slot button
        /// always enabled.
        /// </summary>
        bool IPartyFormationStrategy.IsBulkSave() { return false; }

        void IPartyFormationStrategy.UnitUpdated(List<PartyFormation2.PartyUnit> _characters) {
        }

        void IPartyFormationStrategy.IconUpdate(CharacterIcon _icon) { }

        // ある一定の条件を満たすと助っ人を編成できる
        bool IPartyFormationStrategy.IsMercenaryEnable() { return false; }

        // 助っ人系タブ切り替え処理
        void IPartyFormationStrategy.SwitchMercenary(bool _isMercenaryTab) {}

        void IPartyFormationStrategy.MercenaryIconUpdate(CharacterIcon _icon) { }

        bool IPartyFormationStrategy.IsPossibleToRental() {
            return true;
        }

        /// <summary>
        /// _eventId is ignored; the shared party holder's mercenary state is reset every time.
        /// </summary>
        void IPartyFormationStrategy.InitializeMercenary(int _eventId) {
            GameManager.Instance.partyHolder.InitializeMercenary();
        }

        // 助っ人のテキスト更新
        void IPartyFormationStrategy.UpdateMercenaryText() {}

        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) {
        }

        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon) { return true; }

        /// <summary>
        /// 編成画面の左下のボタンを使えるかどうか
        /// </summary>
        bool IPartyFormationStrategy.IsChangeSlotButtonEnable() { return true; }

        void IPartyFormationStrategy.OnSelected(bool _isRestricted){}

        /// <summary>
        /// Undoes the constructor's changes: the "battle" label goes back on StartButton/Text for
        /// Japanese, or Image is shown and Next hidden for other languages.
        /// </summary>
        void IPartyFormationStrategy.Reset() {
            if(I18n.Instance.isJapanese) {
                I18nText txtStart = null;
                txtStart = this.partyFormation.transform.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>();
                txtStart.key = "battle";
                txtStart.text = I18n.Instance.t("battle");
            }
            else {
                // button
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Image").gameObject.SetActive(true);
                this.partyFormation.transform.Find("PartyUnitArea/StartButton/Next").gameObject.SetActive(false);
            }
        }
    }
}
