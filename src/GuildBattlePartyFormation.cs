using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {
    /// <summary>
    /// This strategy sets up the party that attacks a guild battle cell. Characters already used in
    /// this guild battle are disabled by the formation (used_character_ids); the party is saved by
    /// the formation and then the battle on the target cell starts.
    /// </summary>
    public class GuildBattlePartyFormation : IPartyFormationStrategy {

        /// <summary>
        /// パーティ編成画面本体
        /// </summary>
        private PartyFormation2 partyFormation;

        /// <summary>
        /// 攻撃するマス
        /// </summary>
        private GuildBattleMapCellData targetCell;

        /// <summary>
        /// 攻撃するマスの対戦詳細
        /// </summary>
        private GuildBattleBattleDetailData battleDetailData;

        /// <summary>
        /// 初期化
        /// </summary>
        public GuildBattlePartyFormation(Dictionary<string, object> _data, PartyFormation2 _partyFormation) {
            if(_data == null) {
                return;
            }

            this.partyFormation = _partyFormation;
            this.targetCell = _data["targetCell"] as GuildBattleMapCellData;
            this.battleDetailData = _data["battleDetailData"] as GuildBattleBattleDetailData;
        }

        /// <summary>
        /// バトル開始
        /// </summary>
        IEnumerator IPartyFormationStrategy.StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot) {
            // A king cell (kingId set) is the boss battle; a player's cell is the normal one.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, new Dictionary<string, object>() {
                { "battleId", this.battleDetailData != null && this.battleDetailData.kingId != 0 ? BattleConst.BATTLE_ID_GUILD_BATTLE_BOSS : BattleConst.BATTLE_ID_GUILD_BATTLE },
                { "targetCellId", this.targetCell.master.cellId },
                { "characterIds", _characters },
                { "slot", _slot }
            });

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

        bool IPartyFormationStrategy.IsPossibleToRental() { return true; }

        void IPartyFormationStrategy.InitializeMercenary(int _eventId) { }

        void IPartyFormationStrategy.UpdateMercenaryText() { }

        void IPartyFormationStrategy.SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams) { }

        bool IPartyFormationStrategy.IsActiveIcon(PartyListUIView.SelectableIcon _icon) { return true; }

        bool IPartyFormationStrategy.IsChangeSlotButtonEnable() { return true; }

        void IPartyFormationStrategy.OnSelected(bool _isRestricted) { }

        void IPartyFormationStrategy.Reset() { }
    }
}
