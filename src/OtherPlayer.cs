/*
 * Holds another player's profile, arena, grand arena and tower records, guild data, relationship
 * state, parties and options, filled either from a SimpleJSON node or from a plain dictionary.
 * Both public constructors chain to the private one first, so the NotifyHandler already exists
 * when they call SetFollow, SetFollower and SetBlock. Those setters write into the nested State
 * and then tell every IChangeStateListener the resulting flag. GetCharacter registers this object
 * as a packet handler and sends request 301. ReceiveCharacter, bound to packet 301, unregisters
 * that handler, deserializes the character and equipment payloads and passes both to the callback
 * stored by GetCharacter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using MiniJSON;

namespace Saga {
    public class OtherPlayer {

        /// <summary>
        /// Handler obtained from Network for this object in GetCharacter and kept so
        /// ReceiveCharacter can unregister the same instance; each GetCharacter call overwrites it.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;
        /// <summary>
        /// Callback from the most recent GetCharacter call; a second call made before the reply
        /// arrives replaces the first callback.
        /// </summary>
        private Action<Dictionary<string, object>, Dictionary<string, object>> getCharacterCallback;

        /// <summary>
        /// Each method receives the flag as stored in state after the matching setter ran, and it
        /// is called even when the value did not change.
        /// </summary>
        public interface IChangeStateListener : NotifyHandler.INotifyListener {
            void ChangeFollow(bool _follow);
            void ChangeFollower(bool _follower);
            void ChangeBlock(bool _block);
        }
        public readonly State state = new State();
        public readonly Dictionary<string, object> options = new Dictionary<string, object>();
        /// <summary>
        /// Keyed by party number; the JSON constructor stores a Dictionary&lt;string, object&gt;
        /// per party, while the dictionary constructor stores whatever values it is given.
        /// </summary>
        public readonly Dictionary<int, object> parties = new Dictionary<int, object>();

        /// <summary>
        /// ノーティファイハンドラ
        /// </summary>
        public NotifyHandler notify { get; private set; }

        /// <summary>
        /// シーケンスID
        /// </summary>
        public long sequenceId { get; private set; }
        /// <summary>
        /// プレイヤーID
        /// </summary>
        public int playerId { get; private set; }
        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string name { get; private set; }
        /// <summary>
        /// プレイヤーレベル
        /// </summary>
        public int level { get; private set; }
        /// <summary>
        /// アイコンID
        /// </summary>
        public int iconId { get; private set; }
        /// <summary>
        /// フレームID
        /// </summary>
        public int iconFrameId { get; private set; }
        /// <summary>
        /// ソート
        /// </summary>
        public int sort { get; private set; }
        /// <summary>
        /// もしあればギルドID
        /// </summary>
        public int guildId { get; private set; }
        /// <summary>
        /// ギルド名
        /// </summary>
        public string guildName { get; private set; }
        /// <summary>
        /// ギルドレベル
        /// </summary>
        public int guildLevel { get; private set; }
        /// <summary>
        /// ギルドエンブレムID
        /// </summary>
        public int guildEmblemEquipmentId { get; private set; }
        /// <summary>
        /// ギルドスキルID
        /// </summary>
        public int guildEmblemSkillId { get; private set; }
        /// <summary>
        /// 総戦力
        /// </summary>
        public int totalPower { get; private set; }
        
        /// <summary>
        /// 最終ログイン時間
        /// </summary>
        public int lastLoginTime { get; private set; }
        /// <summary>
        /// 最終ログイン時間
        /// </summary>
        public string lastPlayTime { get; private set; }
        /// <summary>
        /// コメント
        /// </summary>
        public string comment { get; private set; }
        /// <summary>
        /// NPCフラグ
        /// </summary>
        public bool isNpcPlayer { get; private set; }

        /// <summary>
        /// These arena records stay 0 when the source has no value, so 0 doubles as "no record".
        /// </summary>
        public int latestArenaBestGroupNo { get; private set; }
        public int latestArenaBestRanking { get; private set; }
        public int totalArenaWinningCount { get; private set; }
        /// <summary>
        /// True only when all three grand arena history keys are present, even if their values are
        /// 0; the current grand arena group, ranking and power fields below are read regardless of
        /// this flag.
        /// </summary>
        public bool hasGrandArenaInformation { get; private set; }
        public int latestGrandArenaBestGroupNo { get; private set; }
        public int latestGrandArenaBestRanking { get; private set; }
        public int totalGrandArenaWinningCount { get; private set; }
        public int grandArenaGroupNo { get; private set; }
        public int grandArenaRanking { get; private set; }
        public int grandArenaTotalPower { get; private set; }
        public int towerMaxProgress { get; private set; }  // 到達階数

        /// <summary>
        /// Creates the NotifyHandler before any constructor body runs, so the state setters called
        /// during construction have a handler to notify.
        /// </summary>
        private OtherPlayer() {
            this.notify = new NotifyHandler();
        }
        
        /// <summary>
        /// JSONデータからコンストラクト
        /// </summary>
        /// <param name="_otherPlayerNode">JSONデータ</param>
        public OtherPlayer(JSONNode _otherPlayerNode) : this()
        {
            playerId = _otherPlayerNode["player_id"].AsInt;
            name = _otherPlayerNode["name"].Value;
            level = _otherPlayerNode["level"].AsInt;
            iconId = _otherPlayerNode["icon_id"].AsInt;
            iconFrameId = _otherPlayerNode["icon_frame_id"].AsInt;
            // A comment whose text is the literal string "null" is stored as string.Empty, so
            // callers never show the word itself.
            comment = (_otherPlayerNode["comment"].Value != "null") ? _otherPlayerNode["comment"].Value : string.Empty;
            isNpcPlayer = _otherPlayerNode["is_npc_player"].AsInt == 1;

            // 総戦力
            if (_otherPlayerNode["total_parameter"].AsInt != 0)
            {
                totalPower = _otherPlayerNode["total_parameter"].AsInt;
            }
            else if (_otherPlayerNode["total_power"].AsInt != 0)
            {
                totalPower = _otherPlayerNode["total_power"].AsInt;
            }

            // 過去の闘技場情報
            latestArenaBestGroupNo = 0;
            latestArenaBestRanking = 0;
            totalArenaWinningCount = 0;
            if (_otherPlayerNode["arena_highest_ranking_group_no"].AsInt != 0)
            {
                latestArenaBestGroupNo = _otherPlayerNode["arena_highest_ranking_group_no"].AsInt;
            }
            if (_otherPlayerNode["arena_highest_ranking"].AsInt != 0)
            {
                latestArenaBestRanking = _otherPlayerNode["arena_highest_ranking"].AsInt;
            }
            if (_otherPlayerNode["arena_win_count"].AsInt != 0)
            {
                totalArenaWinningCount = _otherPlayerNode["arena_win_count"].AsInt;
            }

            // 過去のグランド闘技場情報
            hasGrandArenaInformation = false;
            latestGrandArenaBestGroupNo = 0;
            latestGrandArenaBestRanking = 0;
            totalGrandArenaWinningCount = 0;
            grandArenaGroupNo = 0;
            grandArenaRanking = 0;
            grandArenaTotalPower = 0;
            if (_otherPlayerNode.ContainsKey ("grand_arena_highest_ranking_group_no") && _otherPlayerNode.ContainsKey ("grand_arena_highest_ranking") && _otherPlayerNode.ContainsKey ("grand_arena_win_count")) {  // GrandArenaの情報は、これら全てが_otherPlayerNodeの中に値が入っている時だけ扱う。いずれか（もしくは、いくつか）が欠けている場合は、個別に対応しない

                // Set before the value checks, so a player whose three history values are all 0
                // still counts as having grand arena information.
                hasGrandArenaInformation = true;
                if (_otherPlayerNode["grand_arena_highest_ranking_group_no"].AsInt != 0) {
                    latestGrandArenaBestGroupNo = _otherPlayerNode["grand_arena_highest_ranking_group_no"].AsInt;
                }
                if (_otherPlayerNode["grand_arena_highest_ranking"].AsInt != 0) {
                    latestGrandArenaBestRanking = _otherPlayerNode["grand_arena_highest_ranking"].AsInt;
                }
                if (_otherPlayerNode["grand_arena_win_count"].AsInt != 0) {
                    totalGrandArenaWinningCount = _otherPlayerNode["grand_arena_win_count"].AsInt;
                }
            }
            // These current grand arena values are read outside the three-key check above, so they
            // can be non-zero while hasGrandArenaInformation is false.
            if (_otherPlayerNode["grand_arena_group_no"].AsInt != 0) {
                grandArenaGroupNo = _otherPlayerNode["grand_arena_group_no"].AsInt;
            }
            if (_otherPlayerNode["grand_arena_ranking"].AsInt != 0) {
                grandArenaRanking = _otherPlayerNode["grand_arena_ranking"].AsInt;
            }
            if (_otherPlayerNode["grand_arena_total_power"].AsInt != 0) {
                grandArenaTotalPower = _otherPlayerNode["grand_arena_total_power"].AsInt;
            }

            if (_otherPlayerNode["tower_max_progress"].AsInt != 0) {
                towerMaxProgress = _otherPlayerNode["tower_max_progress"].AsInt;
            }

            guildId = _otherPlayerNode["guild_id"].AsInt;
            guildName = _otherPlayerNode["guild_name"].Value;
            guildLevel = _otherPlayerNode["guild_level"].AsInt;
            // Both emblem ids are read only when the equipment node is non-null; the skill id has
            // no check of its own.
            if (_otherPlayerNode["guild_emblem_equipment_id"] != null) {
                guildEmblemEquipmentId = _otherPlayerNode["guild_emblem_equipment_id"].AsInt;
                guildEmblemSkillId = _otherPlayerNode["guild_emblem_skill_id"].AsInt;
            }
            sort = _otherPlayerNode["sort"].AsInt;
            sequenceId = _otherPlayerNode["sequence_id"].AsLong;

            //最終ログイン時間設定
            //options[last_login_time]は旧
            if (_otherPlayerNode.ContainsKey("last_login_at"))
            {
                // last_login_at takes precedence over options.last_login_time. A positive value
                // becomes relative text through TimeUtil with true as the second argument, while 0
                // or a negative value gives the localized "play_time_now" text. If neither key
                // exists, lastLoginTime stays 0 and lastPlayTime stays null.
                lastLoginTime = _otherPlayerNode["last_login_at"].AsInt;
                lastPlayTime = (lastLoginTime > 0) ? TimeUtil.SecondsToStringTimeAgo(_otherPlayerNode["last_login_at"].AsLong, true) : I18n.Instance.t("play_time_now", string.Empty);
            }
            else if (_otherPlayerNode["options"].ContainsKey("last_login_time"))
            {
                lastLoginTime = _otherPlayerNode["options"]["last_login_time"].AsInt;
                lastPlayTime = (lastLoginTime > 0) ? TimeUtil.SecondsToStringTimeAgo(_otherPlayerNode["options"]["last_login_time"].AsLong, true) : I18n.Instance.t("play_time_now", string.Empty);
            }

            // ステート
            SetFollow(_otherPlayerNode["state"]["follow"].AsInt == 1);
            SetFollower(_otherPlayerNode["state"]["follower"].AsInt == 1);
            if (_otherPlayerNode["state"].ContainsKey("block"))
            {
                SetBlock(_otherPlayerNode["state"]["block"].AsInt == 1);
            } else if (_otherPlayerNode["state"].ContainsKey("is_block"))
            {
                SetBlock(_otherPlayerNode["state"]["is_block"].AsInt == 1);
            }
            state.SetFollowCount(_otherPlayerNode["state"]["follow_count"].AsInt);
            state.SetFollowerCount(_otherPlayerNode["state"]["follower_count"].AsInt);

            // 編成情報
            JSONClass partyJsonClass = _otherPlayerNode["party"].AsObject;
            // Each party key is converted with ToInt. Under "characters", every parameter of every
            // character is stored as an int from AsInt. total_power, arena_win_count,
            // arena_ranking and arena_group_no are stored as int, and every other key keeps its
            // string Value. Example: party {"1": {"total_power": "3000", "characters":
            // [{"character_id": 10}]}} gives parties[1] = {total_power: 3000, characters:
            // [{character_id: 10}]}.
            foreach (string key in partyJsonClass.GetKeys()) {
                Dictionary<string, object> data = new Dictionary<string, object>();
                JSONClass dataJsonClass = partyJsonClass[key].AsObject;
                foreach (string dataKey in dataJsonClass.GetKeys()) {
                    if (dataKey.Equals("characters")) {
                        List<Dictionary<string, object>> charactersList = new List<Dictionary<string, object>>();
                        JSONArray charactersJsonArray = dataJsonClass[dataKey].AsArray;
                        for (int cnt = 0; cnt < charactersJsonArray.Count; cnt ++) {
                            Dictionary<string, object> paramiters = new Dictionary<string, object>();
                            JSONClass charPramiterJsonClass = charactersJsonArray[cnt].AsObject;
                            foreach (string paramiterKey in charPramiterJsonClass.GetKeys()) {
                                paramiters.Add(paramiterKey.ToString(), charPramiterJsonClass[paramiterKey].AsInt);
                            }
                            charactersList.Add(paramiters);
                        }
                        data.Add(dataKey, charactersList);
                    } else {
                        switch (dataKey) {
                            case "total_power":
                                data.Add(dataKey, dataJsonClass[dataKey].AsInt);
                                break;
                            case "arena_win_count":
                                data.Add(dataKey, dataJsonClass[dataKey].AsInt);
                                break;
                            case "arena_ranking":
                                data.Add(dataKey, dataJsonClass[dataKey].AsInt);
                                break;
                            case "arena_group_no":
                                data.Add(dataKey, dataJsonClass[dataKey].AsInt);
                                break;
                            default:
                                data.Add(dataKey, dataJsonClass[dataKey].Value);
                                break;
                        }
                    }
                }
                parties.Add(key.ToInt(), data);
            }

            // オプション
            JSONClass optionsJsonClass = _otherPlayerNode["options"].AsObject;
            foreach (string key in optionsJsonClass.GetKeys()) {
                options.Add(key, optionsJsonClass[key]);
            }
        }

        /// <summary>
        /// Dictionaryデータからコンストラクト
        /// </summary>
        /// <param name="_params">Dictionaryデータ</param>
        public OtherPlayer(Dictionary<string, object> _params) : this()
        {
            // Each field is set only when its key is present. Unlike the JSON constructor,
            // totalPower comes only from total_parameter, and the arena and tower values are
            // copied even when they are 0.
            if (_params.ContainsKey("player_id")) playerId = _params["player_id"].ToInt();
            if (_params.ContainsKey("name")) name = _params["name"].ToString();
            if (_params.ContainsKey("level")) level = _params["level"].ToInt();
            if (_params.ContainsKey("icon_id")) iconId = _params["icon_id"].ToInt();
            if (_params.ContainsKey("icon_frame_id")) iconFrameId = _params["icon_frame_id"].ToInt();
            if (_params.ContainsKey("total_parameter")) totalPower = _params["total_parameter"].ToInt();
            if (_params.ContainsKey("is_npc_player")) isNpcPlayer = _params["is_npc_player"].ToInt() == 1;

            // 過去の闘技場情報
            latestArenaBestGroupNo = 0;
            latestArenaBestRanking = 0;
            totalArenaWinningCount = 0;
            if (_params.ContainsKey("arena_highest_ranking_group_no"))
            {
                latestArenaBestGroupNo = _params["arena_highest_ranking_group_no"].ToInt();
            }
            if (_params.ContainsKey("arena_highest_ranking"))
            {
                latestArenaBestRanking = _params["arena_highest_ranking"].ToInt();
            }
            if (_params.ContainsKey("arena_win_count"))
            {
                totalArenaWinningCount = _params["arena_win_count"].ToInt();
            }

            // 過去のグランド闘技場情報
            hasGrandArenaInformation = false;
            latestGrandArenaBestGroupNo = 0;
            latestGrandArenaBestRanking = 0;
            totalGrandArenaWinningCount = 0;
            grandArenaGroupNo = 0;
            grandArenaRanking = 0;
            grandArenaTotalPower = 0;
            if (_params.ContainsKey("grand_arena_highest_ranking_group_no") && _params.ContainsKey("grand_arena_highest_ranking") && _params.ContainsKey("grand_arena_win_count")) {  // GrandArenaの情報は、これら全てが_paramsの中に値が入っている時だけ扱う。いずれか（もしくは、いくつか）が欠けている場合は、個別に対応しない
                hasGrandArenaInformation = true;
                if (_params["grand_arena_highest_ranking_group_no"].ToInt() != 0) {
                    latestGrandArenaBestGroupNo = _params["grand_arena_highest_ranking_group_no"].ToInt();
                }
                if (_params["grand_arena_highest_ranking"].ToInt() != 0) {
                    latestGrandArenaBestRanking = _params["grand_arena_highest_ranking"].ToInt();
                }
                if (_params["grand_arena_win_count"].ToInt() != 0) {
                    totalGrandArenaWinningCount = _params["grand_arena_win_count"].ToInt();
                }
            }
            if (_params.ContainsKey("grand_arena_group_no") && _params["grand_arena_group_no"].ToInt() != 0) {
                grandArenaGroupNo = _params["grand_arena_group_no"].ToInt();
            }
            if (_params.ContainsKey("grand_arena_ranking") && _params["grand_arena_ranking"].ToInt() != 0) {
                grandArenaRanking = _params["grand_arena_ranking"].ToInt();
            }
            if (_params.ContainsKey("grand_arena_total_power") && _params["grand_arena_total_power"].ToInt() != 0) {
                grandArenaTotalPower = _params["grand_arena_total_power"].ToInt();
            }

            if (_params.ContainsKey ("tower_max_progress")) {
                towerMaxProgress = _params ["tower_max_progress"].ToInt ();
            }
            if (_params.ContainsKey("guild_id")) guildId = _params["guild_id"].ToInt();
            if (_params.ContainsKey("guild_name")) guildName = _params["guild_name"].ToString();
            if (_params.ContainsKey("guild_level")) guildLevel = _params["guild_level"].ToInt();
            if (_params.ContainsKey("guild_emblem_equipment_id")) guildEmblemEquipmentId = _params["guild_emblem_equipment_id"].ToInt();
            if (_params.ContainsKey("guild_emblem_skill_id")) guildEmblemSkillId = _params["guild_emblem_skill_id"].ToInt();
            if (_params.ContainsKey("sort")) sort = _params["sort"].ToInt();
            if (_params.ContainsKey("sequence_id")) sequenceId = _params["sequence_id"].ToLong();
            if (_params.ContainsKey("last_login_at")) lastLoginTime = _params["last_login_at"].ToInt();
            // Unlike the JSON constructor, this passes false to TimeUtil and has no
            // "play_time_now" branch for values of 0 or below.
            if (_params.ContainsKey("last_login_at")) lastPlayTime = TimeUtil.SecondsToStringTimeAgo(_params["last_login_at"].ToLong(), false);

            // ステート
            if (_params.ContainsKey("state"))
            {
                // The state value must be a Dictionary<string, object>; any other type yields null
                // through the as cast, and the whole state block is skipped.
                Dictionary<string, object> stateDictionary = _params["state"] as Dictionary<string, object>;
                if (stateDictionary != null)
                {
                    if (stateDictionary.ContainsKey("follow")) SetFollow(stateDictionary["follow"].ToInt() == 1);
                    if (stateDictionary.ContainsKey("follower")) SetFollower(stateDictionary["follower"].ToInt() == 1);
                    if (stateDictionary.ContainsKey("block")) SetBlock(stateDictionary["block"].ToInt() == 1);
                    // When both keys exist, is_block is applied second and wins, and listeners are
                    // notified twice; the JSON constructor prefers block instead.
                    if (stateDictionary.ContainsKey("is_block")) SetBlock(stateDictionary["is_block"].ToInt() == 1);
                    if (stateDictionary.ContainsKey("follow_count")) state.SetFollowCount(stateDictionary["follow_count"].ToInt());
                    if (stateDictionary.ContainsKey("follower_count")) state.SetFollowerCount(stateDictionary["follower_count"].ToInt());
                }
            }

            // 編成情報
            if (_params.ContainsKey("party"))
            {
                // Only a Dictionary<int, object> is accepted. Its values go into parties as they
                // are, without the per-key conversion the JSON constructor does.
                Dictionary<int, object> partyDictionary = _params["party"] as Dictionary<int, object>;
                if (partyDictionary != null)
                {
                    foreach (KeyValuePair<int, object> kv in partyDictionary)
                    {
                        parties.Add(kv.Key, kv.Value);
                    }
                }
            }

            // オプション
            if (_params.ContainsKey("options"))
            {
                // Only a Dictionary<string, object> is accepted; any other type leaves options
                // empty.
                Dictionary<string, object> optionDictionary = _params["options"] as Dictionary<string, object>;
                if (optionDictionary != null)
                {
                    foreach (KeyValuePair<string, object> kv in optionDictionary)
                    {
                        options.Add(kv.Key, kv.Value);
                    }
                }
            }
        }

        /// <summary>
        /// フォロー状態を設定
        /// </summary>
        public void SetFollow(bool _follow) {
            // The state is written first so that listeners read the new value through
            // state.follow. Notification is skipped while notify is null after
            // DisposeNotifyListener.
            state.SetFollow(this, _follow);
            if (notify != null)
            notify.Notify<IChangeStateListener>(delegate(IChangeStateListener _listener) {
                _listener.ChangeFollow(state.follow);
            });
        }

        /// <summary>
        /// フォロワー状態を設定
        /// </summary>
        public void SetFollower(bool _follower) {
            // Same order as SetFollow: the state is written first, then listeners receive
            // state.follower.
            state.SetFollower(this, _follower);
            if (notify != null)
            notify.Notify<IChangeStateListener>(delegate(IChangeStateListener _listener) {
                _listener.ChangeFollower(state.follower);
            });
        }

        /// <summary>
        /// ブロック状態を設定
        /// </summary>
        public void SetBlock(bool _block) {
            // Same order as SetFollow: the state is written first, then listeners receive
            // state.block.
            state.SetBlock(this, _block);
            if (notify != null)
            notify.Notify<IChangeStateListener>(delegate(IChangeStateListener _listener) {
                _listener.ChangeBlock(state.block);
            });
        }

        /// <summary>
        /// Notifyハンドラにリスナーを追加する
        /// </summary>
        public void AddNotifyListener(object _listener) {
            // After DisposeNotifyListener sets notify to null, a new handler is created here so
            // listeners can be added again. SetFollow, SetFollower and SetBlock skip notifying
            // while notify is null.
            if (notify == null) {
                notify = new NotifyHandler();
            }
            notify.AddListener(_listener);
        }
        
        /// <summary>
        /// 後始末
        /// </summary>
        public void DisposeNotifyListener() {
            // The null check makes repeated calls harmless; once notify is null, the state setters
            // stop notifying until AddNotifyListener creates a new handler.
            if (notify != null) {
                notify.Dispose();
                notify = null;
            }
        }

        public void GetCharacter(int _characterId, Action<Dictionary<string, object>, Dictionary<string, object>> _callback, int _party_id = 0) {
            // The handler is registered and the callback stored before the request is sent, so the
            // reply to packet 301 can reach ReceiveCharacter.
            packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            getCharacterCallback = _callback;
            Dictionary<string, object> paramDictionary = new Dictionary<string, object>() {
                {"player_id", playerId},
                {"character_id", _characterId}
            };
            // A _party_id of 0 means no party, so the key is left out of the request.
            if (_party_id != 0) {
                paramDictionary.Add("party_id", _party_id);
            }
            Network.Instance.GameServer.Send(PacketMessage.Create(301, paramDictionary, 30));
        }

        [PacketDispatch(301)]
        public PacketResult ReceiveCharacter(IMessage _msg) {
            // The handler is unregistered first, so each GetCharacter call gets at most one
            // dispatch here.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
            if (getCharacterCallback != null) {
                // Each payload field is stringified and parsed with MiniJSON; the cast needs each
                // one to hold a JSON object. SUCCESS is returned whether or not a callback was
                // set.
                Dictionary<string, object> otherCharacters = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["other_characters"].ToString());
                Dictionary<string, object> otherEquipments = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["other_equipments"].ToString());
                getCharacterCallback.Invoke(otherCharacters, otherEquipments);
            }
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Stores the relationship flags and counts. The flag setters accept a write only from the
        /// OtherPlayer that owns this instance, and the count setters can be called directly.
        /// </summary>
        public class State {

            public bool follow { get; private set; }
            public bool follower { get; private set; }
            public bool block { get; private set; }
            public int followCount { get; private set; }
            public int followerCount { get; private set; }

            public State() {
            }

            public void SetFollow(OtherPlayer _op, bool _follow) {
                // Rejects the write unless _op's state is this same instance, so one player's
                // setter cannot change another player's State.
                if (_op.state.Equals(this) == false) {
                    return;
                }
                follow = _follow;
            }
            public void SetFollower(OtherPlayer _op, bool _follower) {
                if (_op.state.Equals(this) == false) {
                    return;
                }
                follower = _follower;
            }
            public void SetBlock(OtherPlayer _op, bool _block) {
                if (_op.state.Equals(this) == false) {
                    return;
                }
                block = _block;
            }

            /// <summary>
            /// Returning early on an equal value leaves the result the same as assigning it; no
            /// listener is notified about count changes.
            /// </summary>
            public void SetFollowCount(int _count) {
                if (followCount == _count) {
                    return;
                }
                followCount = _count;
            }
            public void SetFollowerCount(int _count) {
                if (followerCount == _count) {
                    return;
                }
                followerCount = _count;
            }
        }
    }
}
