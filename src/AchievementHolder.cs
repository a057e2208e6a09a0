/*
 * Keeps the player's achievement lists for each category, the achieved counts and the rewards from
 * the last claim, all filled from server replies. The request methods send packets 2601, 2603 and
 * 2606 and clear the matching state first. The methods tagged with the same ids in PacketDispatch
 * read the replies, so the handler registered in the constructor has to stay registered until
 * Kill. The claim requests raise waiting, and every reply clears it and stores its state code in
 * state. AddAchievementDataInstance keeps each category list in order as entries arrive, and
 * readers get the live lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class AchievementHolder : IDataHolder<AchievementData, long>, GameManager.IStateChange
    {

        /// <summary>
        /// Forwards to the holder that GameManager owns, so it returns whatever instance that field
        /// holds at the time of the call.
        /// </summary>
        [System.Obsolete("Please Use GameManager.Inatance.XXXXX")] public static AchievementHolder Instance
        {
            get
            {
                return GameManager.Instance.achievementHolder;
            }
        }


        /// <summary>
        /// The handler is obtained for this object in the constructor. Kill passes this same
        /// instance to UnregisterPacketHandler, so it must not be replaced in between.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;
        /// <summary>
        /// The claim requests set this to true, and every reply handler and Reset set it back to
        /// false.
        /// </summary>
        public bool waiting;
        /// <summary>
        /// Reset to 1 before a request and overwritten with the reply's StateCode, so read it once
        /// waiting has turned false.
        /// </summary>
        public int state = 1;


        /// <summary>
        /// Stays false until a 2601 reply carries enable_type. While it is false, IsEnabledCategory
        /// uses the numeric fallback instead of categoryList.
        /// </summary>
        bool IsCheckedCategory { get; set; }
        /// <summary>
        /// An absolute UTC time computed from daily_rest_time. Reset does not clear it, so it keeps
        /// the last value received.
        /// </summary>
        public DateTime remainTimeDaily { get; protected set; }
        /// <summary>
        /// The four category lists each keep achieved entries first. GetAchievementDataList hands
        /// out these very objects, so they are cleared in place and never replaced, which keeps
        /// callers' references valid.
        /// </summary>
        private List<AchievementData> dataDailyAchievement = new List<AchievementData>();
        private List<AchievementData> dataTotalAchievement = new List<AchievementData>();
        private List<AchievementData> dataLimitedAchievement = new List<AchievementData>();
        private List<AchievementData> dataUpgradeAchievement = new List<AchievementData>();
        /// <summary>
        /// Reward entries from the last claim reply. Each is a dictionary holding whichever of
        /// content_type, content_id, content_amount, content_star and equipment_type were present.
        /// The claim requests clear it; Reset does not.
        /// </summary>
        private List<Dictionary<string, int>> dataGetRewards = new List<Dictionary<string, int>>();
        /// <summary>
        /// Categories listed in the last enable_type. The list is rebuilt on each reply that
        /// carries one.
        /// </summary>
        private List<AchievementConst.AchievementCategory> categoryList = new List<AchievementConst.AchievementCategory>();

        // アクションタイプごとのシーン遷移先のリストを保持
        private class ChallengeSceneData
        {
            /// <summary>
            /// The scene link that GetUrlScheme returns for any of the action types in actionTypes.
            /// </summary>
            public string urlScheme { get; private set; }
            public List<int> actionTypes { get; private set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="_urlScheme"></param>
            /// <param name="_actionTypes"></param>
            public ChallengeSceneData(string _urlScheme, List<int> _actionTypes)
            {
                this.urlScheme = _urlScheme;
                this.actionTypes = _actionTypes;
            }
        }

        /// <summary>
        /// GetUrlScheme scans this list in order, so the earliest entry holding an action type
        /// wins. The last entry maps action type 1 to an empty string rather than to null.
        /// </summary>
        private List<ChallengeSceneData> challengeSceneList = new List<ChallengeSceneData>()
        {
            new ChallengeSceneData("scene/?to=questmap", new List<int>{501,2001,2002} ) ,
            new ChallengeSceneData("scene/?to=questmap&questType=5", new List<int>{2003,4004}),
            new ChallengeSceneData("scene/?to=friendlist", new List<int>{503,504}),
            new ChallengeSceneData("scene/?to=event", new List<int>{3001,3002,3003,3004,9001,9002}),
            new ChallengeSceneData("scene/?to=arena", new List<int>{1001,1002,1003,1004}),
            new ChallengeSceneData("scene/?to=guild", new List<int>{5001,5002}),
            new ChallengeSceneData("scene/?to=characters", new List<int>{4001,4002}),
            new ChallengeSceneData("scene/?to=gacha", new List<int>{4003,6001,6002}),
            new ChallengeSceneData("scene/?to=blacksmith", new List<int>{7001}),
            new ChallengeSceneData("scene/?to=shop", new List<int>{7002,8001,8002}),
            new ChallengeSceneData(string.Empty, new List<int>{1})
        };


        public AchievementHolder()
        {
            // Registration happens at construction, so each instance receives dispatched packets
            // until Kill unregisters it.
            this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
        }

        public int GetCountAchievedMission()
        {
            // Sum of the four counters that AddAchievementDataInstance increments. It reads 0
            // after Reset until a 2601 reply has been processed.
            return this.countAchievedDailyMission + this.countAchievedTotalMission
            + this.countAchievedLimitedMission + this.countAchievedUpgradeMission;
        }

        /// <summary>
        /// アチーブメントを受信しているかどうかを取得
        /// </summary>
        /// <returns></returns>
        public bool IsInitializedAchievement()
        {
            return this.isInitializedAchievement;
        }

        /// <summary>
        /// アチーブメントの報酬を受信 しているかどうかを取得
        /// </summary>
        /// <returns></returns>
        public bool IsInitializedGetReward()
        {
            return this.isInitializedGetReward;
        }

        /// <summary>
        /// 一括受け取り許可が有効かどうかを取得
        /// </summary>
        /// <returns></returns>
        public bool IsReceiveAllFlag()
        {
            return this.isReceiveAllFlag;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            this.Reset();
        }

        public bool IsInitialized()
        {
            // True only once both an achievement list reply and a reward reply have arrived since
            // the last Reset or claim request.
            return this.isInitializedAchievement && this.isInitializedGetReward;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Clears the counters, flags and four lists but leaves dataGetRewards, categoryList
            // and remainTimeDaily as they are. The lists are cleared in place, so references
            // handed out earlier now see them empty.
            this.waiting = false;
            this.state = 1;
            this.IsCheckedCategory = false;
            this.countAchievedDailyMission = 0;
            this.countAchievedTotalMission = 0;
            this.countAchievedLimitedMission = 0;
            this.countAchievedUpgradeMission = 0;
            this.isInitializedAchievement = false;
            this.isInitializedGetReward = false;
            this.isReceiveAllFlag = false;
            this.dataDailyAchievement.Clear();
            this.dataTotalAchievement.Clear();
            this.dataLimitedAchievement.Clear();
            this.dataUpgradeAchievement.Clear();
        }

        public void Kill()
        {
            // Stops packet delivery to this instance, then clears its state.
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
            Reset();
        }

        /// <summary>
        /// 対応するアクションタイプごとの移動先シーン情報を取得
        /// </summary>
        /// <param name="_actionType"></param>
        /// <returns></returns>
        public string GetUrlScheme(int _actionType) {
            // The first entry whose list contains the action type wins. For example, 4004 returns
            // scene/?to=questmap&questType=5, 1 returns an empty string, and an unlisted type such
            // as 9999 falls through to null.
            foreach(ChallengeSceneData data in this.challengeSceneList){
                if (data.actionTypes.Contains(_actionType)){
                    return data.urlScheme;
                }
            }
            return null;
        }

        private int countAchievedDailyMission;
        private int countAchievedTotalMission;
        private int countAchievedLimitedMission;
        private int countAchievedUpgradeMission;

        private bool isInitializedAchievement;
        private bool isInitializedGetReward;
        private bool isReceiveAllFlag;

        /// <summary>
        /// 指定したタブのデータを取得する
        /// </summary>
        /// <param name="_category"></param>
        /// <returns></returns>
        public List<AchievementData> GetAchievementDataList(AchievementConst.AchievementCategory _category)
        {
            // Returns null until a 2601 reply has set the flag. ReceivedAchievement sets the flag
            // before filling the lists, which is what lets its own lookups here succeed.
            if (!isInitializedAchievement)
            {
                return null;
            }

            // Returns the stored list itself, so changes made by the caller alter the holder's
            // data. Any category other than the four gives null.
            switch (_category)
            {
                case AchievementConst.AchievementCategory.DAILY: return this.dataDailyAchievement;
                case AchievementConst.AchievementCategory.TOTAL: return this.dataTotalAchievement;
                case AchievementConst.AchievementCategory.LIMITED: return this.dataLimitedAchievement;
                case AchievementConst.AchievementCategory.UPGRADE: return this.dataUpgradeAchievement;
                default: return null;
            }
        }

        public List<Dictionary<string, int>> GetRecievedAwardDataList()
        {
            // Null from a claim request until its 2603 or 2606 reply arrives, because the request
            // clears the flag.
            if( !isInitializedGetReward )
            {
                return null;
            }

            return this.dataGetRewards;
        }

        public bool IsEnabledCategory(AchievementConst.AchievementCategory _category)
        {
            // Once enable_type has been received, only the listed categories are enabled, even
            // those whose value is 3 or less.
            if ( IsCheckedCategory && this.categoryList != null )
                return this.categoryList.Contains(_category);

            // Fallback used before any enable_type arrives: categories whose numeric value is 3 or
            // less count as enabled, and higher ones do not.
            if ((int)_category <= 3)
            {
                return true;
            }

            return false;
        }













        // ===================== アチーブメント受信/報酬受領処理 =====================

        /// <summary>
        /// サーバーにアチーブメント要求
        /// </summary>
        public void GetAchievementFromServer()
        {
            // Reset empties the lists and counters so the reply rebuilds them from scratch. It
            // also leaves waiting false, so unlike the claims this request does not raise waiting.
            this.Reset();

            // Packet 2601 carries no body. ReceivedAchievement handles its reply.
            Network.Instance.GameServer.Send(
                 PacketMessage.Create(2601, null, 30));
        }

        /// <summary>
        /// サーバーにアチーブメント報酬要求
        /// </summary>
        public void GetRewardFromServer(int _id)
        {
            // Raises waiting, resets state and drops the previous rewards, so
            // GetRecievedAwardDataList returns null until the 2603 reply is read by
            // RecievedGetReward.
            this.waiting = true;
            this.state = 1;
            this.isInitializedGetReward = false;
            this.dataGetRewards.Clear();

            var body = new Dictionary<string, object>()
            {
                {"achievement_id", _id}
            };
            Network.Instance.GameServer.Send(
                    PacketMessage.Create(2603, body, 30));
        }

        /// <summary>
        /// アチーブメントパケット受信
        /// </summary>
        [PacketDispatch(2601)]
        public PacketResult ReceivedAchievement(IMessage _msg)
        {
            // This must come before the loop. GetAchievementDataList returns null while the flag
            // is false, and every entry would then be skipped.
            this.isInitializedAchievement = true;

            if (_msg.MessageData.ContainsKey("achievements"))
            {
                // Each entry is a dictionary. It is copied key by key into a new dictionary before
                // AchievementData.Create receives it.
                var _findCategory = (List<System.Object>)_msg.MessageData["achievements"];

                foreach (var achievementEntry in _findCategory)
                {
                    var _findData = new Dictionary<string, object>();

                    foreach (var pair in (Dictionary<string, object>)achievementEntry)
                    {
                        _findData[pair.Key] = pair.Value;
                    }

                    // achievement_type picks the target list. A value that matches none of the
                    // four categories gives a null list, and the entry is dropped.
                    var category = (AchievementConst.AchievementCategory)((Dictionary<string, object>)_findData)["achievement_type"].ToInt();
                    List<AchievementData> _holder = this.GetAchievementDataList(category);
                    if (_holder == null) { continue; }

                    // Inserts the entry at its sorted position and increments the achieved counter
                    // when the entry is achieved.
                    this.AddAchievementDataInstance(_holder, _findData);
                }
            }

            if (_msg.MessageData.ContainsKey("daily_rest_time"))
            {
                // Turns the remaining seconds into an absolute time. For example, 3600 received at
                // 12:00 UTC gives 13:00 UTC.
                this.remainTimeDaily = TimeUtil.UtcNow.AddSeconds(_msg.MessageData["daily_rest_time"].ToInt());
            }

            if (_msg.MessageData.ContainsKey("enable_type"))
            {
                // The flag is set even when enable_type is not a list. In that case categoryList
                // stays empty and IsEnabledCategory rejects every category.
                IsCheckedCategory = true;
                if (this.categoryList != null)
                {
                    this.categoryList.Clear();
                    List<object> enableCategory = _msg.MessageData["enable_type"] as List<object>;
                    if (enableCategory != null)
                    {
                        for (int i = 0; i < enableCategory.Count; i++)
                        {
                            // Each element is converted to int and cast to the category enum
                            // without any range check.
                            AchievementConst.AchievementCategory tabData = (AchievementConst.AchievementCategory)enableCategory[i].ToInt();
                            this.categoryList.Add(tabData);
                        }
                    }
                }
            }

            if (_msg.MessageData.ContainsKey("receive_all_switch"))
            {
                // If the key is absent, the flag stays false, as Reset left it.
                this.isReceiveAllFlag = _msg.MessageData["receive_all_switch"].ToBool();
            }

            // Publishes the total achieved count only after the loop above, since that loop is
            // what builds the counters.
            GameManager.GetGameAnnounce().MissionCount = GetCountAchievedMission();

            // state and waiting are updated last, so a caller polling waiting finds the lists and
            // flags already filled.
            this.state = _msg.StateCode;
            this.waiting = false;

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// アチーブメント報酬取得パケット受信
        /// </summary>
        [PacketDispatch(2603)]
        public PacketResult RecievedGetReward(IMessage _msg)
        {
            // The flag is set even when the reply holds none of the reward keys.
            this.isInitializedGetReward = true;

            // 受け取られた進捗対象コードがある場合は、受け取り済みリストに加える
            Dictionary<string, int> data = new Dictionary<string, int>();
            // The server keys carry a reward_ prefix, and reward_init_star becomes content_star.
            // This gives the same key set that ReceivedGetAchievementRewardsByCategory produces.
            if (_msg.MessageData.ContainsKey("reward_content_type"))
            {
                data.Add("content_type", _msg.MessageData["reward_content_type"].ToInt());
            }
            if (_msg.MessageData.ContainsKey("reward_content_id"))
            {
                data.Add("content_id", _msg.MessageData["reward_content_id"].ToInt());
            }
            if (_msg.MessageData.ContainsKey("reward_content_amount"))
            {
                data.Add("content_amount", _msg.MessageData["reward_content_amount"].ToInt());
            }
            if (_msg.MessageData.ContainsKey("reward_init_star"))
            {
                data.Add("content_star", _msg.MessageData["reward_init_star"].ToInt());
            }
            if (_msg.MessageData.ContainsKey("reward_equipment_type"))
            {
                data.Add("equipment_type", _msg.MessageData["reward_equipment_type"].ToInt());
            }

            // An entry with none of the keys is not added, so the list can stay empty after a
            // reply.
            if (data.Count > 0)
            {
                this.dataGetRewards.Add(data);
            }

            this.state = _msg.StateCode;
            this.waiting = false;
            return PacketResult.SUCCESS;
        }

        // 処理したアチーブメントを該当のリストに加える
        public void AddAchievementDataInstance(List<AchievementData> _holder, Dictionary<string, object> _data)
        {
            // The entry's position depends on its achieved flag. The counter uses the entry's own
            // category, not the list it is added to.
            AchievementData data = AchievementData.Create(_data);

            if (data.isAchieved)
            {
                // 達成済み
                switch (data.achievementCategory)
                {
                    case AchievementConst.AchievementCategory.DAILY: countAchievedDailyMission++; break;
                    case AchievementConst.AchievementCategory.TOTAL: countAchievedTotalMission++; break;
                    case AchievementConst.AchievementCategory.LIMITED: countAchievedLimitedMission++; break;
                    case AchievementConst.AchievementCategory.UPGRADE: countAchievedUpgradeMission++; break;
                    default: break;
                }

                // Achieved entries form a block at the front, sorted by ascending sortParam. A new
                // entry goes before the first achieved entry with an equal or higher sortParam, or
                // else at the first unachieved entry, which is the end of the block.
                if (_holder.Count > 0)
                {
                    for (int i = 0; i < _holder.Count; i++)
                    {
                        if (_holder[i].isAchieved)
                        {
                            // For example, with achieved [2, 5] followed by unachieved [1], a new
                            // achieved entry with sortParam 4 passes 2, stops at 5 and lands at
                            // index 1. With sortParam 7 it stops at the unachieved entry and lands
                            // at index 2.
                            if (data.sortParam <= _holder[i].sortParam) // 低い方が先に表示される
                            {
                                _holder.Insert(i, data);
                                return;
                            }
                        }
                        else
                        {
                            _holder.Insert(i, data);
                            return;
                        }
                    }
                }
                else
                {
                    _holder.Insert(0, data);
                    return;
                }
                // Reached only when every entry is achieved and has a lower sortParam, so the new
                // entry goes last.
                _holder.Add(data);
            }
            else
            {
                // 未達成

                switch (data.achievementCategory)
                {
                    case AchievementConst.AchievementCategory.LIMITED:

                        // 開催期間タブは以下の条件で挿入
                        // 1. 達成済みでない
                        // 2. 期限が該当ミッションと比較して短い(期限切れているものはこないので、ここでは条件をつけない)
                        // 3. 期限が該当ミッションと比較して同等である ＆ 該当ミッションよりも並び順が小さい場合 

                        for (int i = 0; i < _holder.Count; i++)
                        {
                            // 達成済みはスルー
                            if (_holder[i].isAchieved)
                            {
                                continue;
                            }

                            // Unachieved limited entries are ordered by ascending expiredAt, and
                            // ties by ascending sortParam. For example, with entries expiring at
                            // 10 and 20, a new one expiring at 15 takes the position of the 20
                            // entry.
                            if (data.expiredAt < _holder[i].expiredAt)
                            {
                                // 期限が近い場合は挿入
                                _holder.Insert(i, data);
                                return;
                            }

                            if (data.expiredAt == _holder[i].expiredAt)
                            {
                                // 期限が同等で ＆ 並び順が近い場合は挿入
                                if (data.sortParam <= _holder[i].sortParam) // 低い方が先に表示される
                                {
                                    _holder.Insert(i, data);
                                    return;
                                }
                            }
                        }

                        // No entry expires later, or at the same time with an equal or higher
                        // sortParam, so the new entry goes last.
                        _holder.Add(data);
                        break;

                    default:
                        // 未達成のデータを挿入
                        for (int i = 0; i < _holder.Count; i++)
                        {
                            // 達成済みはスルー
                            if (_holder[i].isAchieved)
                            {
                                continue;
                            }

                            // 並び順が近い場合は挿入
                            if (data.sortParam <= _holder[i].sortParam) // 低い方が先に表示される
                            {
                                _holder.Insert(i, data);
                                return;
                            }
                        }
                        _holder.Add(data);
                        break;
                }
            }

        }

        /// <summary>
        /// タブの達成ミッション数を取得
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public int GetCountAchievedMissionWithCategory(AchievementConst.AchievementCategory category)
        {
            // Gives 0 until a 2601 reply has been processed, and 0 for any category other than the
            // four.
            if (!this.isInitializedAchievement)
            {
                return 0;
            }

            switch (category)
            {
                case AchievementConst.AchievementCategory.DAILY: return this.countAchievedDailyMission;
                case AchievementConst.AchievementCategory.TOTAL: return this.countAchievedTotalMission;
                case AchievementConst.AchievementCategory.LIMITED: return this.countAchievedLimitedMission;
                case AchievementConst.AchievementCategory.UPGRADE: return this.countAchievedUpgradeMission;
                default: return 0;
            }
        }

        #region NotSupported

        /// <summary>
        /// These members belong to the data-holder interface, but lookup by id is not offered: both
        /// throw NotSupportedException, and readers use GetAchievementDataList instead.
        /// </summary>
        public AchievementData Get(long _id)
        {
            throw new NotSupportedException();
        }

        public Dictionary<long, AchievementData> Gets()
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// アチーブメント達成受信パケット受信
        /// </summary>
        [PacketDispatch(2604)]
        public PacketResult ReceivedAchievementJustClear(IMessage _msg)
        {
            // A notice of freshly cleared achievements that arrives without a request. The stored
            // lists and counters are not changed here.
            if (_msg.MessageData.ContainsKey("clear_achievement_ids"))
            {
                var _findMissionIds = new List<int>();
                var _clearMissionIds = (List<object>)_msg.MessageData["clear_achievement_ids"];
                foreach (var clearedId in _clearMissionIds)
                {
                    _findMissionIds.Add(clearedId.ToInt());
                }

                if (_findMissionIds.Count > 0)
                {
                    // Replaces MissionCount with the number of ids in this notice rather than
                    // adding to it.
                    GameManager.GetGameAnnounce().MissionCount = _findMissionIds.Count;

                    // Only ids 1002 or 1003 trigger a list refresh, and only while the achievement
                    // scene is the current scene.
                    if ( _findMissionIds.Contains( 1002 ) || _findMissionIds.Contains( 1003 ) ) 
                    {
                        if( Saga.SceneManager.Instance.CurrentScene == Saga.SceneManager.SceneId.ACHIEVEMENT )
                        {
                             Singleton< NotificationCenter >.Instance.PostNotification( "GlobalNotifyUpdateAchievementList", null );
                        }
                    }
    
                }
            }

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// 各カテゴリにおいて達成済かつ、報酬未受領のアチーブメントの報酬をすべて受け取る　リクエスト作成
        /// </summary>
        /// <param name="_tabType"></param>
        public void GetAllAchievementRewardsByCategoryFromServer(int _tabType)
        {
            // Same preparation as GetRewardFromServer, but it sends tab_type to claim every
            // achieved, unclaimed reward of that tab at once.
            this.waiting = true;
            this.state = 1;
            this.isInitializedGetReward = false;
            this.dataGetRewards.Clear();

            var body = new Dictionary<string, object>()
            {
                {"tab_type", _tabType}
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(2606, body, 30));
        }

        [PacketDispatch(2606)]
        public PacketResult ReceivedGetAchievementRewardsByCategory(IMessage _msg)
        {
            this.isInitializedGetReward = true;
            // Entries are read only when the reply's state is OK. On failure the flag is still set
            // and the reward list stays empty, so callers need to check state.
            if (_msg.IsStateOK && _msg.MessageData.ContainsKey("receive_content")) {
                List<object> receive_content_list = _msg.MessageData["receive_content"] as List<object>;

                if (receive_content_list != null){
                    for (int i = 0; i < receive_content_list.Count; i++) {
                        // 受信データ型にキャスト
                        Dictionary<string, object> receive_content = receive_content_list[i] as Dictionary<string, object>;
                        // Entries that are not dictionaries are skipped.
                        if (receive_content == null) { continue; }

                        // 報酬獲得情報をキャッシュ
                        Dictionary<string, int> data = new Dictionary<string, int>();
                        if (receive_content.ContainsKey("content_type")) {
                            data.Add("content_type", receive_content["content_type"].ToInt());
                        }
                        if (receive_content.ContainsKey("content_id")) {
                            data.Add("content_id", receive_content["content_id"].ToInt());
                        }
                        if (receive_content.ContainsKey("content_amount")) {
                            data.Add("content_amount", receive_content["content_amount"].ToInt());
                        }
                        if (receive_content.ContainsKey("star")) {
                            // star is stored as content_star so that both reward handlers produce
                            // the same keys.
                            data.Add("content_star", receive_content["star"].ToInt());
                        }
                        if (receive_content.ContainsKey("equipment_type")) {
                            data.Add("equipment_type", receive_content["equipment_type"].ToInt());
                        }

                        if (data.Count > 0) {
                            this.dataGetRewards.Add(data);
                        }
                    }
                }
            }

            this.state = _msg.StateCode;
            this.waiting = false;

            return PacketResult.SUCCESS;
        }

    }
}
