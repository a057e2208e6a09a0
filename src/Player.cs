/*
 * Holds the logged-in player's profile, currency, stamina and ranking values as read-only
 * properties, set from server dictionaries through UpdateParameters or through the individual
 * setters. Most setters store a value and then push a value to every listener registered on notify
 * for one of the nested interfaces; a few only store. Experience and level figures are derived on
 * demand from the master data's PlayerMaster level table, which is indexed by level and holds
 * cumulative experience and stamina capacity. prevLevel keeps a baseline so that isLevelup can
 * report a rise until ResetPrevLevel is called. Dispose must be the last call, because it nulls
 * notify, which the notifying setters use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Saga {
    public class Player: System.IDisposable {
        public NotifyHandler notify { get; private set; }

        private Dictionary<string, MethodInfo> methodInfoCache;
        private bool isDebugPurchaseFirst;

        public Player() {
            this.notify                 = new NotifyHandler();
            this.methodInfoCache = new Dictionary<string, MethodInfo>();
            // At construction level is still 0, so prevLevel starts at 0; SetLevel treats that 0
            // as "no baseline yet".
            this.ResetPrevLevel();
        }
        public int playerId { get; private set; }
        public string name { get; private set; }
        public string openfirePassword { get; private set; }
        public string comment { get; private set; }
        public int level { get; private set; }
        public int localeId { get; private set; }
        public int exp { get; private set; }
        public int guildId { get; private set; }

        /// <summary>
        /// Converts the cumulative exp into progress within the current level by subtracting the
        /// accumulated total stored at index level-1. For example, with levels[2].expAccumulated =
        /// 500, level 3 and exp 620 give 120. Level 1 returns exp unchanged. Level 0, or a level at
        /// or beyond the table's count, gives 0.
        /// </summary>
        public int currentExp
        {
            get
            {
                if (level>=1
                    && GameManager.Instance.master.PlayerMaster.Data.levels.Count > level)
                {
                    if (level == 1)
                        return exp;

                    return exp - GameManager.Instance.master.PlayerMaster.Data.levels[level-1].expAccumulated;
                }

                return 0;
            }
        }

        /// <summary>
        /// A _level of 0 means the current level. The result is the gap between the accumulated
        /// totals at _level and _level-1; for example, 900 at index 3 and 500 at index 2 give 400
        /// for level 3. Level 1 returns levels[1].expAccumulated as it is, and out-of-range levels
        /// give 0.
        /// </summary>
        public int toNextExp(int _level=0)
        {
            if (_level == 0) _level = level;

            if (_level >= 1
                && GameManager.Instance.master.PlayerMaster.Data.levels.Count > _level)
            {
                if (_level == 1)
                    return GameManager.Instance.master.PlayerMaster.Data.levels[_level].expAccumulated;

                return GameManager.Instance.master.PlayerMaster.Data.levels.Count > _level
                    ? GameManager.Instance.master.PlayerMaster.Data.levels[_level].expAccumulated
                    - GameManager.Instance.master.PlayerMaster.Data.levels[_level-1].expAccumulated
                    : 0;
            }

            return 0;
        }

        public int maxLevel
        { get {
            // The table's last index counts as the highest level, so a table of 51 entries gives
            // 50.
            return GameManager.Instance.master.PlayerMaster.Data.levels.Count - 1;
            }
        }

        /// <summary>
        /// A negative argument means the current level. This differs from toNextExp, where 0 is the
        /// value that means the current level.
        /// </summary>
        public bool isMaxLevel(int _level = -1)
        {
            if (_level < 0) _level = level;
            return (_level >= maxLevel);
        }

        public int maxExp
        {
            get {
                var levels = GameManager.Instance.master.PlayerMaster.Data.levels;
                // One below the last entry's accumulated total; for example, 100000 gives 99999,
                // and isMaxExp is true from 99999 upward. An empty table makes the index -1, and
                // the list indexer throws.
                return (levels[levels.Count - 1].expAccumulated - 1) ;
            }
        }

        public bool isMaxExp(int _exp=-1)
        {
            if (_exp < 0)
                _exp = exp;
            return (_exp >= maxExp);
        }

        /// <summary>
        /// Sums staminaCapacity over table indices from _levelBefore up to, but not including,
        /// _levelAfter. For example, 3 to 5 adds levels[3] and levels[4]. Equal or reversed
        /// arguments return 0.
        /// </summary>
        public int getAddStaminaBothLevel(int _levelBefore, int _levelAfter)
        {
            int addStamina = 0;
            for (int i = _levelBefore; i < _levelAfter; i++)
            {
                addStamina += GameManager.Instance.master.PlayerMaster.Data.levels[i].staminaCapacity;
            }
            return addStamina;
        }

        public int GetStaminaMax()
        {
            // Reads the entry at level-1, and clamps to the last entry once level reaches the
            // table count; for example, level 10 reads index 9. A level of 0 gives index -1, which
            // throws.
            var index = this.level - 1;
            if (GameManager.Instance.master.PlayerMaster.Data.levels.Count <= level)
            {
                index = GameManager.Instance.master.PlayerMaster.Data.levels.Count - 1;
            }
            return GameManager.Instance.master.PlayerMaster.Data.levels[index].staminaCapacity;
        }
        /// <summary>
        /// The total is computed on each read, so updating either the free or the paid part changes
        /// it.
        /// </summary>
        public int crystal { get { return crystalFree + crystalPaid; } }
        public int crystalFree { get; private set; }
        public int crystalPaid { get; private set; }
        public int mana { get; private set; }
        public int gem { get { return gemFree + gemPaid; } }
        public int gemFree { get; private set; }
        public int gemPaid { get; private set; }
        public int stamina { get; private set; }
        public int staminaMax { get; private set; }
        public int staminaMaxTime { get; private set; }
        public DateTime staminaRecoverEndTime { get; private set; }
        public int staminaRecoverInterval { get; private set; }
        public int maxStar { get; private set; }
        public int iconId { get; private set; }
        public int iconFrameId { get; private set; }
        public int prevLevel { get; private set; }
        /// <summary>
        /// Stays true after a level rise until ResetPrevLevel copies the current level into
        /// prevLevel.
        /// </summary>
        public bool isLevelup { get { return prevLevel < level; } }
        public int followNum { get; private set; }
        public int followLimit { get; private set; }
        public int equipmentMax { get; private set; }
        public int arenaHighestRanking { get; private set; }
        public int arenaWinCount { get; private set; }
        public int arenaRanking { get; private set; }
        public int arenaGroupNo { get; private set; }
        public int grandArenaHighestRanking { get; private set; }
        public int towerMaxProgress { get; private set; }

        /// <summary>
        /// Snapshot taken by SetPlayerParameterBeforeLevelUp; it stays null until that is first
        /// called.
        /// </summary>
        public PlayerParameterBeforeLevelUp beforeParameter {
            get; private set;
        }

        public void Dispose() {
            notify.Dispose();
            notify = null;
            methodInfoCache.Clear();
            methodInfoCache = null;
        }

        /// <summary>
        /// Only keys present in the dictionary are applied, and each value goes through its setter,
        /// so listeners fire once per key. Level is applied before exp, so the exp listeners
        /// receive currentExp computed with the new level. gem_free and gem_paid notify separately,
        /// so gem listeners first see a total that mixes the new free value with the old paid
        /// value. Follow counts and the grand arena ranking are not read here; they are set only
        /// through their setters.
        /// </summary>
        public void UpdateParameters(Dictionary<string, object> _parameters) {
            if(_parameters.ContainsKey("openfire_password")) {
                this.openfirePassword = _parameters["openfire_password"].ToString();
            }
            if(_parameters.ContainsKey("player_id")) {
                this.SetPlayerId(_parameters["player_id"].ToInt());
            }
            if(_parameters.ContainsKey("name")) {
                this.SetName(_parameters["name"].ToString());
            }
            if(_parameters.ContainsKey("comment")) {
                this.SetComment(_parameters["comment"].ToString());
            }
            if(_parameters.ContainsKey("level")) {
                this.SetLevel(_parameters["level"].ToInt());
            }
            if(_parameters.ContainsKey("locale_id")) {
                this.SetLocaleId(_parameters["locale_id"].ToInt());
            }
            if(_parameters.ContainsKey("exp")) {
                this.SetExp(_parameters["exp"].ToInt());
            }
            if(_parameters.ContainsKey("mana")) {
                this.SetMana(_parameters["mana"].ToInt());
            }
            if(_parameters.ContainsKey("gem_free")) {
                this.SetGemFree(_parameters["gem_free"].ToInt());
            }
            if(_parameters.ContainsKey("gem_paid")) {
                this.SetGemPaid(_parameters["gem_paid"].ToInt());
            }
            if(_parameters.ContainsKey("stamina")) {
                this.SetStamina(_parameters["stamina"].ToInt());
            }
            if(_parameters.ContainsKey("stamina_max")) {
                this.SetStaminaMax(_parameters["stamina_max"].ToInt());
            }
            if(_parameters.ContainsKey("stamina_max_time")) {
                this.SetStaminaMaxTime(_parameters["stamina_max_time"].ToInt());
            }
            if(_parameters.ContainsKey("stamina_recover_interval")) {
                this.SetStaminaRecoverInterval(_parameters["stamina_recover_interval"].ToInt());
            }
            if(_parameters.ContainsKey("icon_id")) {
                this.SetIconId(_parameters["icon_id"].ToInt());
            }
            if(_parameters.ContainsKey("icon_frame_id")) {
                this.SetIconFrameId(_parameters["icon_frame_id"].ToInt());
            }
            if(_parameters.ContainsKey("equipment_max")) {
                this.SetEquipmentMax(_parameters["equipment_max"].ToInt());
            }
            if(_parameters.ContainsKey("guild_id")) {
                this.SetGuildId(_parameters["guild_id"].ToInt());
            }
            if(_parameters.ContainsKey("max_star")) {
                this.SetMaxStar(_parameters["max_star"].ToInt());
            }
            if(_parameters.ContainsKey("arena_highest_ranking")) {
                this.SetArenaHighestRanking(_parameters["arena_highest_ranking"].ToInt());
            }
            if(_parameters.ContainsKey("arena_win_count")) {
                this.SetArenaWinCount(_parameters["arena_win_count"].ToInt());
            }
            if(_parameters.ContainsKey("arena_ranking")) {
                this.SetArenaRanking(_parameters["arena_ranking"].ToInt());
            }
            if(_parameters.ContainsKey("arena_group_no")) {
                this.SetArenaGroupNo(_parameters["arena_group_no"].ToInt());
            }
            if(_parameters.ContainsKey("tower_max_progress")) {
                this.SetTowerMaxProgress(_parameters["tower_max_progress"].ToInt());
            }
            if(_parameters.ContainsKey("crystal_free")) {
                this.SetCrystalFree(_parameters["crystal_free"].ToInt());
            }
            if(_parameters.ContainsKey("crystal_paid")) {
                this.SetCrystalPaid(_parameters["crystal_paid"].ToInt());
            }
        }

        public void SetPlayerParameterBeforeLevelUp(int _offsetStamina = 0)
        {
            // Builds the snapshot from the current state of this player, passing the stamina
            // offset through unchanged.
            this.beforeParameter = new PlayerParameterBeforeLevelUp(this, _offsetStamina);
        }

        public void SetPlayerId(int _param) {
            this.playerId = _param;
        }

        public void SetName(string _param) {
            this.name = _param;
            this.notify.Notify<IChangeSymbolListener>((IChangeSymbolListener _listener) => {
                    _listener.ChangePlayerName(_param);
                }
                );
        }

        public void SetComment(string _param) {
            this.comment = _param;
            this.notify.Notify<IChangeCommentListener>((IChangeCommentListener _listener) => {
                    _listener.ChangeCommentText(_param);
                }
                );
        }

        public void SetLevel(int _param) {
            this.level = _param;
            // The first level received after construction becomes the baseline, so loading the
            // player does not count as a level-up. A later change in level leaves prevLevel
            // behind, which makes isLevelup true.
            if(prevLevel==0) {
                this.ResetPrevLevel();
            }
            this.notify.Notify<IChangeExpListener>((IChangeExpListener _listener) => {
                    _listener.ChangeLevel(_param);
                }
                );
        }

        public void SetLocaleId(int _param) {
            this.localeId = _param;
        }

        public void SetExp(int _param) {
            this.exp = _param;
            this.notify.Notify<IChangeExpListener>((IChangeExpListener _listener) => {
                    // Listeners receive the in-level progress (currentExp), not the raw cumulative
                    // exp that was just stored.
                    _listener.ChangeCurrentExp(currentExp);
                }
                );
        }

        public void SetMana(int _param) {
            this.mana = _param;
            this.notify.Notify<IChangeManaListener>((IChangeManaListener _listener) => {
                    _listener.ChangeMana(_param);
                }
                );
        }

        public void SetGemFree(int _param) {
            this.gemFree = _param;
            this.notify.Notify<IChangeGemListener>((IChangeGemListener _listener) => {
                    // Listeners receive the combined free-plus-paid total, not the part that
                    // changed; SetGemPaid and the crystal setters do the same.
                    _listener.ChangeGem(gem);
                }
                );
        }

        public void SetGemPaid(int _param) {
            this.gemPaid = _param;
            this.notify.Notify<IChangeGemListener>((IChangeGemListener _listener) => {
                    _listener.ChangeGem(gem);
                }
                );
        }

        public void SetCrystalFree(int _param) {
            this.crystalFree = _param;
            this.notify.Notify<IChangeCrystalListener>((IChangeCrystalListener _listener) => {
                    _listener.ChangeCrystal(crystal);
                }
                );
        }

        public void SetCrystalPaid(int _param) {
            this.crystalPaid = _param;
            this.notify.Notify<IChangeCrystalListener>((IChangeCrystalListener _listener) => {
                    _listener.ChangeCrystal(crystal);
                }
                );
        }

        public void SetStamina(int _param) {
            this.stamina = _param;
            this.notify.Notify<IChangeStaminaListener>((IChangeStaminaListener _listener) => {
                    _listener.ChangeStamina(_param);
                }
                );
        }

        public void SetStaminaMax(int _param) {
            this.staminaMax = _param;
            this.notify.Notify<IChangeStaminaListener>((IChangeStaminaListener _listener) => {
                    _listener.ChangeStaminaMax(_param);
                }
                );
        }

        public void SetStaminaMaxTime(int _param) {
            this.staminaMaxTime        = _param;
            // The argument is a count of seconds added to the current UTC time. For example, 600
            // sets the end time ten minutes after this call, so the end time depends on when the
            // value is applied.
            this.staminaRecoverEndTime = TimeUtil.UtcNow.AddSeconds(_param);
            this.notify.Notify<IChangeStaminaMaxTimeListener>((IChangeStaminaMaxTimeListener _listener) => {
                    _listener.ChangeStaminaMaxTime(_param);
                }
                );
        }

        public void SetStaminaRecoverInterval(int _param) {
            // Stored without notifying any listener, like the locale, equipment, guild, arena and
            // tower setters.
            this.staminaRecoverInterval = _param;
        }

        public void SetMaxStar(int _param) {
            this.maxStar = _param;
            this.notify.Notify<IChangeMaxStarListener>((IChangeMaxStarListener _listener) => {
                    _listener.ChangeMaxStar(_param);
                }
                );
        }

        public void SetIconId(int _param) {
            this.iconId = _param;
            this.notify.Notify<IChangeSymbolListener>((IChangeSymbolListener _listener) => {
                    _listener.ChangeIconId(_param);
                }
                );
        }

        public void SetIconFrameId(int _param) {
            this.iconFrameId = _param;
            this.notify.Notify<IChangeSymbolListener>((IChangeSymbolListener _listener) => {
                    _listener.ChangeIconFrameId(_param);
                }
                );
        }

        public void SetFollowNum(int _param) {
            this.followNum = _param;
            this.notify.Notify<IChangeFollowListener>((IChangeFollowListener _listener) => {
                    _listener.ChangeFollowNum(_param);
                }
                );
        }

        public void SetFollowLimit(int _param) {
            this.followLimit = _param;
            this.notify.Notify<IChangeFollowListener>((IChangeFollowListener _listener) => {
                    _listener.ChangeFollowLimit(_param);
                }
                );
        }

        /// <summary>
        /// Carries no value; it only tells follow listeners to refresh their block list.
        /// </summary>
        public void ChangeBlockList() {
            this.notify.Notify<IChangeFollowListener>((IChangeFollowListener _listener) => {
                    _listener.ChangeBlockList();
                }
                );
        }

        public void SetEquipmentMax(int _param) {
            this.equipmentMax = _param;
        }

        public void SetGuildId(int _param) {
            this.guildId = _param;
        }

        /// <summary>
        /// Nothing is stored; the room string is only passed on to the guild listeners.
        /// </summary>
        public void ChangeGuildChatRoom(string _param) {
            this.notify.Notify<IChangeGuildListener>((IChangeGuildListener _listener) => {
                    _listener.ChangeGuildChatRoom(_param);
                }
                );
        }

        public void SetArenaHighestRanking(int _param) {
            this.arenaHighestRanking = _param;
        }

        public void SetArenaWinCount(int _param) {
            this.arenaWinCount = _param;
        }

        public void SetArenaRanking(int _param) {
            this.arenaRanking = _param;
        }

        public void SetArenaGroupNo(int _param) {
            this.arenaGroupNo = _param;
        }

        public void SetGrandArenaHighestRanking(int _param) {
            this.grandArenaHighestRanking = _param;
        }

        public void SetTowerMaxProgress(int _param) {
            this.towerMaxProgress = _param;
        }

        public void ResetPrevLevel() {
            // Call this after a level-up has been shown, so that isLevelup returns to false.
            this.prevLevel = this.level;
        }

        public void NotifyAll() {
            //SceneHome以外で使うので、PlayerIdはすでに通知されているとして放置

            this.SetLevel(this.level);
            // Because prevLevel is already set by now, the SetLevel call above only notifies and
            // does not move the baseline. Comment, exp, max star and stamina max time are not
            // re-sent here.
            this.SetName(this.name);
            this.SetIconId(this.iconId);
            this.SetIconFrameId(this.iconFrameId);
            this.SetMana(this.mana);
            this.SetGemFree(this.gemFree);
            this.SetGemPaid(this.gemPaid);
            this.SetStamina(this.stamina);
            this.SetStaminaMax(this.staminaMax);
            this.SetCrystalFree(this.crystalFree);
            this.SetCrystalPaid(this.crystalPaid);
        }

        /// <summary>
        /// Listener contracts that notify.Notify dispatches to; a setter reaches only the listeners
        /// registered for the interface it names.
        /// </summary>
        public interface IChangeCommentListener: NotifyHandler.INotifyListener {
            void ChangeCommentText(string _param);
        }

        public interface IChangeExpListener: NotifyHandler.INotifyListener {
            void ChangeCurrentExp(int _param);
            void ChangeToNextExp(int _param);
            void ChangeLevel(int _param);
        }

        public interface IChangeCrystalListener: NotifyHandler.INotifyListener {
            void ChangeCrystal(int _param);
        }

        public interface IChangeManaListener: NotifyHandler.INotifyListener {
            void ChangeMana(int _param);
        }

        public interface IChangeGemListener: NotifyHandler.INotifyListener {
            void ChangeGem(int _param);
        }

        public interface IChangeStaminaListener: NotifyHandler.INotifyListener {
            void ChangeStamina(int _param);
            void ChangeStaminaMax(int _param);
        }

        public interface IChangeStaminaMaxTimeListener: NotifyHandler.INotifyListener {
            void ChangeStaminaMaxTime(int _param);
        }

        public interface IChangeSymbolListener: NotifyHandler.INotifyListener {
            void ChangePlayerName(string _param);
            void ChangeIconId(int _param);
            void ChangeIconFrameId(int _param);
        }

        public interface IChangeMaxStarListener: NotifyHandler.INotifyListener {
            void ChangeMaxStar(int _param);
        }

        public interface IChangeFollowListener: NotifyHandler.INotifyListener {
            void ChangeFollowNum(int _param);
            void ChangeFollowLimit(int _param);
            void AddBlockNum(int _param);
            void ChangeBlockList();
        }

        public interface IChangeGuildListener: NotifyHandler.INotifyListener {
            void ChangeGuildChatRoom(string _param);
        }

    }
}
