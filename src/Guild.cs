/*
 * Keeps the player's guild state on the client and wraps each guild request to the game server as
 * a send method paired with a [PacketDispatch] receive method for the same packet number.
 * Initialize registers the packet handler once and calls UpdateData. The home reply fills
 * playerGuild, playerRole and the player's guild id and chat room; for a master or sub-master it
 * chains an enroll-list request before marking the class initialized. Send methods set waiting and
 * store a callback in a shared field, and receive methods copy the reply's state code into state,
 * clear waiting and invoke that callback. Kill unregisters the handler, and the Request* methods
 * relay scene-change requests to listeners added through AddListener.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// ギルド情報を持つクラス
	/// </summary>
	public class Guild : GameManager.IStateChange
	{
		/// <summary>
		/// Receives the scene-change requests relayed by RequestEnrollGuild, RequestGuildScene and
		/// RequestOtherGuildScene.
		/// </summary>
		public interface IGuildListener : NotifyHandler.INotifyListener
		{
			void NotifyRequestEnrollGuild(int _inviteGuildId);
			void NotifyRequestGuildScene();
			void NotifyRequestOtherGuildScene(int _guildId);
		}

		public interface IChangeGuildListener : NotifyHandler.INotifyListener
		{
			void ChangeGuildId(int _param);
		}

		/// <summary>ギルドの活動ログ</summary>
		public class ActivityLog
		{
			public static string COLOR_PLAYER = "#cc0000";

			public int logType { get; private set; }
			public int playerId { get; private set; }
			public int roleId { get; private set; }
			public int guildId { get; private set; }
			public int guildLevel { get; private set; }
			public long elapseTime { get; private set; }
			public string guildName { get; private set; }
			public string playerName { get; private set; }
			public string elapseTimeString { get; private set; }
			/// <summary>
			/// Looks up the localized template "activity_" plus logType in the guild table and
			/// fills the four placeholders, so a log type of 3 uses key "activity_3". The role id
			/// is turned into text through GetRoleName before substitution.
			/// </summary>
			public string message
			{
				get
				{
					var param = new Dictionary<string, string>();
					param["{role_name}"] = GetRoleName((GuildConst.ROLE)roleId);
					param["{guild_level}"] = guildLevel.ToString();
					param["{player_name}"] = playerName;
					param["{guild_name}"] = guildName;

					return I18n.Instance.t("activity_" + logType, param, "guild");
				}
			}

			/// <summary>
			/// Each property is read only when its key is present, so an absent key leaves it at 0
			/// or null, and message then substitutes that value as it is.
			/// </summary>
			public ActivityLog(Dictionary<string, object> _params)
			{
				if (_params.ContainsKey("type"))
				{
					logType = _params["type"].ToInt();
				}
				if (_params.ContainsKey("guild_id"))
				{
					guildId = _params["guild_id"].ToInt();
				}
				if (_params.ContainsKey("guild_name"))
				{
					guildName = _params["guild_name"].ToString();
				}
				if (_params.ContainsKey("player_id"))
				{
					playerId = _params["player_id"].ToInt();
				}
				if (_params.ContainsKey("player_name"))
				{
					playerName = _params["player_name"].ToString();
				}
				if (_params.ContainsKey("guild_level"))
				{
					guildLevel = _params["guild_level"].ToInt();
				}
				if (_params.ContainsKey("role"))
				{
					roleId = _params["role"].ToInt();
				}
				if (_params.ContainsKey("elapse_time"))
				{
					elapseTime = _params["elapse_time"].ToLong();
				}
				// Integer division of the long value, so 90500 gives 90 and is passed on as
				// seconds. This runs even when elapse_time was absent, which formats as 0.
				elapseTimeString = TimeUtil.SecondsToStringTimeAgo(elapseTime / 1000, false);
			}
		}

		/// <summary>権限情報</summary>
		public class RoleData
		{
			public GuildConst.ROLE role { get; private set; }
			public int roleId { get; private set; }
			public int sort { get; private set; }
			public int num { get; private set; }
			public int max { get; private set; }
			public string detail
			{
				get { return I18n.Instance.t("role_detail_" + roleId, "guild"); }
			}

			/// <summary>
			/// role is a direct cast of roleId, so an id with no matching enum member still yields
			/// a ROLE value. num and max stay 0 until SetNum is called.
			/// </summary>
			public RoleData(int _roleId, int _sort)
			{
				roleId = _roleId;
				sort = _sort;
				role = (GuildConst.ROLE)roleId;
			}

			public void SetNum(int _num, int _max)
			{
				num = _num;
				max = _max;
			}
		}

		/// <summary>
		/// Created once in Initialize and registered with Network so that the [PacketDispatch]
		/// methods receive replies. Kill unregisters it and sets it to null, so a later Initialize
		/// registers it again.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;
		private NotifyHandler notifyHandler;
		/// <summary>
		/// Holds the sequence id of the last UpdateData or GetRecommend packet. ReceiveGuildHome
		/// and ReceiveGuildRecommend drop any reply whose id differs, so both requests share this
		/// one slot, and a newer send causes the older reply to be ignored.
		/// </summary>
		private long sequenceID;

		/// <summary>
		/// Each slot holds the callback of the latest request of its kind and is invoked by the
		/// matching receive method. actionForGuilds is shared by GetEnrollGuilds, GetRecommend and
		/// SearchGuild, so whichever of them was called last supplies the callback.
		/// </summary>
		private UnityAction<GuildData> actionForGuild;
		private UnityAction<List<GuildData>> actionForGuilds;
		private UnityAction<List<GuildMember>> actionForMembers;

		//
		// 各プロパティ
		//

		/// <summary>所属ギルド情報 未所属：null</summary>
		public GuildData playerGuild { get; private set; }

		/// <summary>権限 未所属：NONE</summary>
		public GuildConst.ROLE playerRole { get; private set; }

		/// <summary>ギルド情報の状態</summary>
		public int state { get; private set; }

		/// <summary>送受信中か</summary>
		public bool waiting { get; private set; }

		/// <summary>ギルド情報が publicでもらえる状態になったか</summary>
		public bool IsInitialized()
		{
			return isInitialized;
		}
		private bool isInitialized = false;

		/// <summary>都度上書きされる応援した数</summary>
		public int cheerReceive { get; private set; }

		/// <summary>申請数</summary>
		public int enrollNum { get; private set; }

		/// <summary>申請数上限到達か</summary>
		public bool IsEnrollMax()
		{
			// Requires playerGuild to be non-null. Members and pending enrollments count together:
			// 25 members plus 4 enrollments gives 29, which reaches the limit. enrollNum is
			// refreshed only by ReceiveEnrollList.
			return 29 <= playerGuild.members.Count + enrollNum;
		}


		/// <summary>コンストラクタ</summary>
		public Guild()
		{
			waiting = false;
			// Starts at 1; every receive method overwrites it with the reply's state code.
			state = 1;
		}


		//
		// 各データ取得系
		//

		/// <summary>ギルド用のデータ取得など初期化を行う</summary>
		public void Initialize()
		{
			// Guards against repeated Initialize calls, so the handler is registered only once.
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}

			// プレイヤーの所属ギルド情報を初期化
			playerGuild = null;

			// playerGuild was cleared just above, so the home reply builds a fresh GuildData
			// instead of updating the previous one in place.
			UpdateData();
		}

		/// <summary>基本画面のデータを更新する</summary>
		public void UpdateData()
		{
			waiting = true;

			var packet = PacketMessage.Create(1901);
			// Recorded so that ReceiveGuildHome can match its reply to this request.
			sequenceID = packet.SequenceID;
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1901)]
		public PacketResult ReceiveGuildHome(IMessage _msg)
		{
			// Replies from an earlier UpdateData, or replies that arrive after GetRecommend has
			// overwritten sequenceID, are ignored without touching state.
			if (sequenceID != _msg.SequenceID)
			{
				return PacketResult.SUCCESS;
			}

			// STATE_GUILD_NOT_IN_GUILD clears playerGuild. Any other code passes the current
			// playerGuild to ConvertGuildData, which updates it in place, or returns it unchanged
			// when the state is not OK.
			state = _msg.StateCode;

			// NOTE:stateがNOT_JOINEDの場合は 所属ギルドなし なのでReceiveDataはNULLになる
			playerGuild = _msg.StateCode == StateConst.STATE_GUILD_NOT_IN_GUILD ? null : ConvertGuildData(_msg, playerGuild);

			if (playerGuild != null)
			{
				// NOTE:サーバで必ずギルド情報に自分はメンバーで入っているので無いということは存在しない
				// ギルド加入申請中に解散した場合、申請したギルドの Game DBからメンバーデータが削除されるからと運用確認済み
				foreach (var v in playerGuild.GetMembers())
				{
					// The role comes from the member entry whose playerId matches the local
					// player.
					if (v.playerId == GameManager.GetPlayer().playerId)
					{
						playerRole = v.role;
						break;
					}
				}

				switch (playerRole)
				{
					// マスターとサブマスターのみ加入申請済みの人数を取得する
					case GuildConst.ROLE.MASTER:
					case GuildConst.ROLE.SUB_MASTER:
						// For these roles waiting stays true until ReceiveEnrollList clears it.
						// isInitialized is set only when that reply arrives, and the same reply
						// refreshes enrollNum for IsEnrollMax.
						GetEnrollList((List<GuildMember> _members) =>
						{
							isInitialized = true;
						});
						break;

					default:
						waiting = false;
						isInitialized = true;
						break;
				}

				// ギルド情報を持っていたら、ギルドIDをプレイヤーに渡しておく
				GameManager.GetPlayer().SetGuildId(playerGuild.guildId);
				// チャットルームIDを渡して設定しておく
				GameManager.GetPlayer().ChangeGuildChatRoom(playerGuild.chatRoomName);
			}
			else
			{
				// With no guild, the role resets to NONE and initialization completes at once.
				playerRole = GuildConst.ROLE.NONE;
				waiting = false;
				isInitialized = true;
				// チャットルームのデータが無い場合は空にしておく
				GameManager.GetPlayer().ChangeGuildChatRoom(string.Empty);
			}

			return PacketResult.SUCCESS;
		}


		/// <summary>ギルド情報からデータを取得</summary>
		public void GetGuildData(int _guildId, UnityAction<GuildData> _actionForGuild)
		{
			// The callback is replaced on each call. ReceiveGuildDetail invokes whichever callback
			// was stored last and does no sequence check.
			actionForGuild = _actionForGuild;
			waiting = true;

			var datas = new Dictionary<string, object>() { { "guild_id", _guildId } };
			var packet = PacketMessage.Create(1905, datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1905)]
		public PacketResult ReceiveGuildDetail(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// When the state is not OK, or json_guild is absent, ConvertGuildData returns null, so
			// the callback receives null.
			actionForGuild(ConvertGuildData(_msg));

			return PacketResult.SUCCESS;
		}


		/// <summary>ギルド申請状況のデータを取得</summary>
		public void GetEnrollGuilds(UnityAction<List<GuildData>> _actionForGuilds)
		{
			waiting = true;
			actionForGuilds = _actionForGuilds;
			var packet = PacketMessage.Create(1917);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1917)]
		public PacketResult ReceiveEnrollGuilds(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// The list is empty when the state is not OK or json_guilds is absent, so the callback
			// always gets a list.
			var datas = ConvertGuildDatas(_msg);
			actionForGuilds(datas);

			return PacketResult.SUCCESS;
		}


		/// <summary>ギルド編集</summary>
		public void GuildUpdate(Dictionary<string, object> _datas)
		{
			waiting = true;

			var packet = PacketMessage.Create(1906, _datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1906)]
		public PacketResult ReceiveGuildUpdate(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			return PacketResult.SUCCESS;
		}


		/// <summary>おすすめのギルドデータを取得</summary>
		public void GetRecommend(UnityAction<List<GuildData>> actionForGuilds)
		{
			this.actionForGuilds = actionForGuilds;
			waiting = true;

			var packet = PacketMessage.Create(1903);
			sequenceID = packet.SequenceID;
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1903)]
		public PacketResult ReceiveGuildRecommend(IMessage _msg)
		{
			// Uses the same sequenceID slot as UpdateData.
			if (sequenceID != _msg.SequenceID)
			{
				return PacketResult.SUCCESS;
			}

			state = _msg.StateCode;
			waiting = false;

			var datas = ConvertGuildDatas(_msg);
			actionForGuilds(datas);

			return PacketResult.SUCCESS;
		}


		/// <summary>ギルド名で検索</summary>
		public void SearchGuild(Dictionary<string, object> _datas, UnityAction<List<GuildData>> actionForGuilds)
		{
			this.actionForGuilds = actionForGuilds;
			waiting = true;

			var packet = PacketMessage.Create(1902, _datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1902)]
		public PacketResult ReceiveSearchGuild(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			var datas = ConvertGuildDatas(_msg);
			actionForGuilds(datas);

			return PacketResult.SUCCESS;
		}


		/// <summary>応援するパケット発行</summary>
		public void Cheer(int _playerId)
		{
			waiting = true;

			var packet = PacketMessage.Create(1913, new Dictionary<string, object>() { { "target_player_id", _playerId } });
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1913)]
		public PacketResult ReceiveCheer(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// State codes 1913, 1914 and 1 count as success. Any other code asks for a failure
			// popup and a scene reload.
			switch (state)
			{
				// 自分の応援ゲージが減った
				case 1913:
				// 既に応援した人だった
				case 1914:
				// 成功
				case 1:
                    ConvertGuildData(_msg);
					return PacketResult.SUCCESS;

				default:
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
		}


		//
		// ヘルパー
		//

		/// <summary>データの変換</summary>
		private GuildData ConvertGuildData(IMessage _msg, GuildData _guildData = null)
		{
			// Updates _guildData in place when one is given, and otherwise builds a new GuildData
			// from json_guild. The optional fields after that are applied only once a result
			// exists: with no json_guild and no _guildData, result stays null and the cheer,
			// master-change, enroll-count and topics keys are skipped. When the state is not OK,
			// _guildData is returned untouched.
			var result = _guildData;
			if (_msg.IsStateOK)
			{
				if (_msg.MessageData.ContainsKey("json_guild"))
				{
					var json = JSONNode.Parse(_msg.MessageData["json_guild"].ToString());
					if (json != null)
					{
						if (result == null)
						{
							result = new GuildData(json);
						}
						else
						{
							result.UpdateData(json);
						}
					}
				}

				if (result != null && _msg.MessageData.ContainsKey("json_cheer_send_members"))
				{
					result.SetCheerSendMembers(JSONNode.Parse(_msg.MessageData["json_cheer_send_members"].ToString()));
				}

				if (result != null && _msg.MessageData.ContainsKey("need_change_master"))
				{
					result.SetNeedChangeMaster(_msg.MessageData["need_change_master"].ToInt() == 1);
				}

				if (result != null && _msg.MessageData.ContainsKey("cnt_enrolls"))
				{
					result.SetCntEnrolls(_msg.MessageData["cnt_enrolls"].ToInt());
				}

				if (result != null && _msg.MessageData.ContainsKey("topics"))
				{
					// topics is cast directly to List<object>, so the message data must hold it in
					// that form.
					result.SetActicities((List<object>)_msg.MessageData["topics"]);
				}
			}
			return result;
		}

		/// <summary>データの変換(複数件取得)</summary>
		private List<GuildData> ConvertGuildDatas(IMessage _msg)
		{
			var result = new List<GuildData>();
			if (_msg.IsStateOK && _msg.MessageData.ContainsKey("json_guilds"))
			{
				var json = JSONNode.Parse(_msg.MessageData["json_guilds"].ToString());

				// json_guilds is indexed as an array, and each element becomes its own GuildData.
				for (int i = 0; i < json.Count; ++i)
				{
					result.Add(new GuildData(json[i]));
				}
			}
			return result;
		}
		/// <summary>データの変換(複数件取得)</summary>
		private List<GuildMember> ConvertMembers(IMessage _msg)
		{
			var members = new List<GuildMember>();
			// Reads the json_enrolls array. The result is an empty list when the state is not OK
			// or the key is missing.
			if (_msg.IsStateOK && _msg.MessageData.ContainsKey("json_enrolls"))
			{
				var json = JSONNode.Parse(_msg.MessageData["json_enrolls"].ToString());

				for (int i = 0; i < json.Count; ++i)
				{
					var member = new GuildMember(json[i]);
					members.Add(member);
				}
			}
			return members;
		}


		/// <summary>ギルド申請を送る</summary>
		public void JoinRequest(int _guildId, int _inviteFlag = 0)
		{
			waiting = true;

			var packet = PacketMessage.Create(1907, new Dictionary<string, object>() { { "guild_id", _guildId }, {"invite_flag", _inviteFlag } });
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1907)]
		public PacketResult ReceiveJoinRequest(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			return PacketResult.SUCCESS;
		}


		/// <summary>
		/// Set at send time by LeaveGuild and read by ReceiveLeaveGuild to decide whether the local
		/// guild data is cleared.
		/// </summary>
		private bool leaveSelf;

		/// <summary>ギルドから脱退する</summary>
		public void LeaveGuild(int? player_id = null)
		{
			waiting = true;
			// A null target, or the player's own id, counts as leaving oneself. Any other id
			// removes that member, and on success the local guild data stays as it was.
			leaveSelf = player_id == null || player_id == GameManager.GetPlayer().playerId;

			var param = new Dictionary<string, object>();
			// target_player_id is sent only for an explicit id, so leaving with null sends an
			// empty parameter set.
			if (player_id != null)
				param.Add("target_player_id", player_id);

			var packet = PacketMessage.Create(1910, param);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1910)]
		public PacketResult ReceiveLeaveGuild(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// Only state code 1 is success here; other codes ask for a failure popup with a scene
			// reload.
			if (state == 1)
			{
				if (leaveSelf)
				{
					playerRole = GuildConst.ROLE.NONE;
					playerGuild = null;
					// After leaving, the player's guild id is set to 0.
					GameManager.GetPlayer().SetGuildId(0);
				}

				return PacketResult.SUCCESS;
			}

			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}


		/// <summary>ギルドを解散する</summary>
		public void BreakUp()
		{
			waiting = true;

			var packet = PacketMessage.Create(1916);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1916)]
		public PacketResult ReceiveBreakUp(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// Local guild data is cleared only for state 1, but the method returns SUCCESS
			// whatever the code is.
			if (state == 1)
			{
				playerRole = GuildConst.ROLE.NONE;
				playerGuild = null;
				GameManager.GetPlayer().SetGuildId(0);
			}

			return PacketResult.SUCCESS;
		}


		/// <summary>ギルド申請中止</summary>
		public void CancelEnrollWithPlayerId(int _playerId)
		{
			waiting = true;

			var datas = new Dictionary<string, object>() { { "target_player_id", _playerId } };
			var packet = PacketMessage.Create(1915, datas);
			Network.Instance.GameServer.Send(packet);
		}
		/// <summary>ギルド申請中止</summary>
		public void CancelEnrollWithGuildId(int _guildId)
		{
			waiting = true;

			var datas = new Dictionary<string, object>() { { "guild_id", _guildId } };
			var packet = PacketMessage.Create(1915, datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1915)]
		public PacketResult ReceiveCancelEnroll(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// Success here is decided by IsStateOK rather than by a fixed code.
			if (_msg.IsStateOK)
			{
				return PacketResult.SUCCESS;
			}

			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}


		/// <summary>ギルド加入を許可する</summary>
		public void ApproveEnroll(int _playerId)
		{
			waiting = true;

			var datas = new Dictionary<string, object>() { { "target_player_id", _playerId } };
			var packet = PacketMessage.Create(1909, datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1909)]
		public PacketResult ReceiveApproveEnroll(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			// Codes 1 and 1904 both count as success. Other codes ask for a failure popup without
			// a reload.
			switch(state)
			{
				// NO_PROBLEM
				case 1:
				// JOIN_HAVE_NOT
				case 1904:
					return PacketResult.SUCCESS;

				default:
					return PacketResult.POPUP_FAILURE;
			}
		}


		/// <summary>加入申請者のリストを取得する</summary>
		public void GetEnrollList(UnityAction<List<GuildMember>> actionForMembers)
		{
			this.actionForMembers = actionForMembers;

			waiting = true;

			// Requires playerGuild to be non-null, because the guild id is read from the current
			// guild.
			var datas = new Dictionary<string, object>() { { "guild_id", playerGuild.guildId } };
			var packet = PacketMessage.Create(1908, datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1908)]
		public PacketResult ReceiveEnrollList(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			var members = ConvertMembers(_msg);
			// enrollNum becomes the number of entries returned, which is 0 when the reply is not
			// OK.
			enrollNum = members.Count;
			actionForMembers(members);
			return PacketResult.SUCCESS;
		}


		/// <summary>メンバーに権限付与</summary>
		public void GiveRole(int _playerId, GuildConst.ROLE _role)
		{
			waiting = true;

			var packet = PacketMessage.Create(1912, new Dictionary<string, object>() { { "target_player_id", _playerId }, { "role", (int)_role } });
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1912)]
		public PacketResult ReceiveGiveRole(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			return PacketResult.SUCCESS;
		}


		/// <summary>マスター委譲</summary>
		public void ChangeMaster(int _playerId)
		{
			waiting = true;

			var datas = new Dictionary<string, object>() { { "target_player_id", _playerId } };
			var packet = PacketMessage.Create(1911, datas);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1911)]
		public PacketResult ReceiveChangeMaster(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			return PacketResult.SUCCESS;
		}

		private Action<List<int>, List<int>> callbackGetRefBook;

		/// <summary>ギルド参照可能な証リストを取得する</summary>
		public void GetRefBook(Action<List<int>, List<int>> _action)
		{
			// The loading indicator shown here is hidden by ReceiveRefBook after the callback
			// runs.
			LoadingManager.Instance.ShowLoading(1.0f);
			waiting = true;
			callbackGetRefBook = _action;

			var packet = PacketMessage.Create(1914);
			Network.Instance.GameServer.Send(packet);
		}

		[PacketDispatch(1914)]
		public PacketResult ReceiveRefBook(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;

			var eqList = new List<int>();
			var skList = new List<int>();

			// Each list is filled only when its key exists, so a missing key yields an empty list.
			if (_msg.MessageData.ContainsKey("emblem_equipments"))
			{
				var emblem_equipments = (List<object>)_msg.MessageData["emblem_equipments"];
				for (var i = 0; i < emblem_equipments.Count; ++i)
					eqList.Add(emblem_equipments[i].ToInt());
			}
			
			if (_msg.MessageData.ContainsKey("emblem_skills"))
			{
				var emblem_skills = (List<object>)_msg.MessageData["emblem_skills"];
				for (var i = 0; i < emblem_skills.Count; ++i)
					skList.Add(emblem_skills[i].ToInt());
			}

			if (callbackGetRefBook != null)
				callbackGetRefBook(eqList, skList);

			LoadingManager.Instance.HideLoading();
			return PacketResult.SUCCESS;
		}


		//
		// 終わり・破棄
		//

		/// <summary>破棄</summary>
		public void Kill()
		{
			// Packet replies stop reaching this class after this call; Initialize registers the
			// handler again.
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			packetDispatchHandler = null;
		}

		/// <summary>他クラスからのシーン変更要求待受</summary>
		public void AddListener(object _listener)
		{
			// The NotifyHandler is created on the first AddListener. Until then, the Request*
			// methods return without doing anything.
			if (notifyHandler == null)
			{
				notifyHandler = new NotifyHandler();
			}
			notifyHandler.AddListener(_listener);
		}

		/// <summary>他クラスからのシーン変更要求待受 消滅</summary>
		public void RemoveListener(object _listener)
		{
			if (notifyHandler != null)
			{
				notifyHandler.RemoveListener(_listener);
			}
		}


		//
		// シーンの切り替え系のシェイ用メソッド
		//

		/// <summary>選択中のギルドを中心にギルド加入ページに行く</summary>
		public void RequestEnrollGuild(int _inviteGuildId)
		{
			if (notifyHandler == null)
			{
				return;
			}
			notifyHandler.Notify<IGuildListener>((IGuildListener _listener) =>
			{
				_listener.NotifyRequestEnrollGuild(_inviteGuildId);
			});
		}

		/// <summary>ギルドトップシーンへ</summary>
		public void RequestGuildScene()
		{
			if (notifyHandler == null)
			{
				return;
			}
			notifyHandler.Notify<IGuildListener>((IGuildListener _listener) =>
			{
				_listener.NotifyRequestGuildScene();
			});
		}


		/// <summary>他ギルドのギルド情報ページ</summary>
		public void RequestOtherGuildScene(int _guildId)
		{
			if (notifyHandler == null)
			{
				return;
			}
			notifyHandler.Notify<IGuildListener>((IGuildListener _listener) =>
			{
				_listener.NotifyRequestOtherGuildScene(_guildId);
			});
		}


		//
		// スタティック
		//

		public static string GetRoleName(GuildConst.ROLE _role)
		{
			// The key is "role_" plus the numeric enum value, so a role with value 2 looks up
			// "role_2" in the guild table.
			return I18n.Instance.t("role_" + (int)_role, "guild");
		}
	}
}
