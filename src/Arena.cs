/*
 * Sends arena requests to the game server and turns each reply into state on ArenaModel or into a
 * call on the ArenaUIView given to the constructor. The constructor registers one packet handler
 * built from this instance, so each PacketDispatch method receives the replies for its packet
 * constant until Dispose removes that handler. The ranking and info requests set isWaiting, which
 * the view can poll through IsWaiting; the user actions show loading instead, and their handlers
 * hide it before anything else. Failures mostly show a connection error, but the group list and
 * group move handlers return POPUP_FAILURE_SCENE_RELOAD for the dispatcher to handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Client model for the arena. Each request shows loading or sets isWaiting, and the matching
	/// ACK handler, found through its PacketDispatch attribute, clears it again.
	/// </summary>
	public class Arena : ArenaModel, IDisposable
	{
		/// <summary>
		/// The handler registered with Network for this instance; Dispose unregisters it and sets
		/// it to null.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;

		private ArenaUIView arenaUIView;

		public Arena(ArenaUIView _uiView)
		{
			// The handler is removed in Dispose, which SceneManager calls because of SetDisposable.
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
			SceneManager.Instance.SetDisposable(this);

			arenaUIView = _uiView;
		}

		/// <summary>
		/// Sends PK_PLAYER_INFO with no data; the reply handler below copies the player's highest
		/// arena ranking into highestRank and clears isWaiting.
		/// </summary>
		public void RequestCheckHighestRanking()
		{
			isWaiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_INFO));
		}

		[PacketDispatch(PacketConst.PK_PLAYER_INFO)]
		public PacketResult ReceiveCheckHighestRanking(IMessage _msg)
		{
			// GameManager.UpdateGameModels has already updated the player from this reply's
			// "player" entry; a failed reply leaves the ranking the player already held.
			highestRank = GameManager.GetPlayer().arenaHighestRanking;

			isWaiting = false;
			return PacketResult.SUCCESS;
		}

		public void RequestArenaGetInfo()
		{
			isWaiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_GET_INFO));
		}

		[PacketDispatch(PacketConst.PK_ARENA_GET_INFO)]
		public PacketResult ReceiveArenaInformation(IMessage _msg)
		{
			// A failed info reply ends the visit: once the error box is closed with OK, the home
			// scene loads.
			if (_msg.IsStateOK == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"),
					delegate (object sender, MessageBoxConst.MsgBoxResult result)
					{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
					},
					MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			ranking = _msg.MessageData["ranking"].ToInt();
			// Reward and hourly reward are clamped to at least 0, so a sent -5 becomes 0; ranking,
			// cooldown, reset price and group are taken as sent.
			reward = Mathf.Max(_msg.MessageData["reward"].ToInt(), 0);
			hourReward = Mathf.Max(_msg.MessageData["reward_per_hour"].ToInt(), 0);
			cooldownSecond = _msg.MessageData["cool_down_time"].ToInt();
			cooldownResetPrice = _msg.MessageData["cool_down_reset_price"].ToInt();
			groupNo = _msg.MessageData["arena_group_no"].ToInt();

			// False when the key is absent; Convert.ToBoolean also accepts a boolean string or a
			// number, where any nonzero number is true.
			isEnableMoveGroup = _msg.MessageData.ContainsKey("enable_move_group_feature")
				&& Convert.ToBoolean(_msg.MessageData["enable_move_group_feature"]);

			rivals.Clear();
			// The rivals value is turned back into text and parsed with SimpleJSON, because
			// ArenaRival reads JSONNode entries.
			SimpleJSON.JSONArray rivalInfoArray = SimpleJSON.JSON.Parse(_msg.MessageData["rivals"].ToString()).AsArray;
			for (int i = 0; i < rivalInfoArray.Count; i++)
			{
				rivals.Add(new ArenaRival(rivalInfoArray[i]));
			}

			// The arena screen shows the grand arena's reward badge, so its notice is kept here.
			rewardNotice = 0;
			if (_msg.MessageData.ContainsKey("grand_arena_notice"))
			{
				rewardNotice = _msg.MessageData["grand_arena_notice"].ToInt();
			}

			isWaiting = false;
			return PacketResult.SUCCESS;
		}

		public void RequestArenaBattleStartCheck(int _index)
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			// An index outside the rivals list hides the loading again and sends nothing; with 3
			// rivals, index 3 or -1 stops here.
			if (_index < 0 || _index >= rivals.Count)
			{
				LoadingManager.Instance.HideLoading();
				return;
			}

			Dictionary<string, object> dataToSend = new Dictionary<string, object>();
			// The rival's ranking is sent along with its player id; when the server answers
			// STATE_ARENA_CHANGED_RANKING, the handler below shows the rival update notice.
			dataToSend.Add("rival_ranking", rivals[_index].Ranking);
			dataToSend.Add("rival_player_id", rivals[_index].info.playerId);
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_BATTLE_START_CHECK, dataToSend));
		}

		[PacketDispatch(PacketConst.PK_ARENA_BATTLE_START_CHECK)]
		public PacketResult ReceiveArenaBattleStartCheck(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				switch (_msg.StateCode)
				{
					case StateConst.STATE_ARENA_RAIVAL_IS_BATTLING:
						MessageBox.Show(I18n.Instance.t("arena_during_battle"), null, null,
							TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
						break;
					case StateConst.STATE_ARENA_CHANGED_RANKING:
						MessageBox.Show(I18n.Instance.t("arena_update_rival_information"), null, null,
							TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
						break;
					default:
						MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
							TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
						break;
				}
				return PacketResult.SUCCESS;
			}

			// On success the whole reply data goes to the view, which builds the battle party from
			// it.
			arenaUIView.SetArenaBattleParty(_msg.MessageData);
			return PacketResult.SUCCESS;
		}

		public void RequestResetArenaRivals()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_RESET_RIVAL));
		}

		[PacketDispatch(PacketConst.PK_ARENA_RESET_RIVAL)]
		public PacketResult ReceiveResetArenaRivals(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
					TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			// The reply is parsed before the old rivals are removed, so a parse error leaves the
			// current list in place.
			SimpleJSON.JSONArray rivalInfoArray = SimpleJSON.JSON.Parse(_msg.MessageData["rivals"].ToString()).AsArray;
			// The old icons are destroyed before the list is replaced, or they stay in the scene.
			for (int i = 0; i < rivals.Count; i++)
			{
				if (rivals[i].icon != null)
				{
					UnityEngine.Object.Destroy(rivals[i].icon.gameObject);
					rivals[i].icon = null;
				}
			}
			rivals.Clear();

			for (int i = 0; i < rivalInfoArray.Count; i++)
			{
				rivals.Add(new ArenaRival(rivalInfoArray[i]));
			}

			// The view redraws the rival list from this model's new rivals.
			arenaUIView.SetRivalPlayers(this);
			return PacketResult.SUCCESS;
		}

		public void RequestResetArenaCoolDownTime()
		{
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_RESET_COOLDOWN_TIME));
		}

		[PacketDispatch(PacketConst.PK_ARENA_RESET_COOLDOWN_TIME)]
		public PacketResult ReceiveResetArenaCoolDownTime(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			// Tested before IsStateOK, so a lack of gems opens the gem purchase prompt instead of
			// the connection error.
			if (_msg.StateCode == StateConst.STATE_PLAYER_LESS_GEM)
			{
				arenaUIView.ShowConfirmPurchaseGem();
			}
			else if (_msg.IsStateOK == false)
			{
				// There is no cooldown left to reset, so that answer is not an error.
				if (_msg.StateCode != StateConst.STATE_ARENA_NOT_COOLDOWN_TIME)
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
						TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				}
			}
			else
			{
				// The cooldown takes the value the server sends before the view redraws it.
				cooldownSecond = _msg.MessageData["cool_down_time"].ToInt();
				arenaUIView.ResetCoolDown(this);
			}
			return PacketResult.SUCCESS;
		}

		public void RequestGetArenaReward()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_GET_REWARD));
		}

		[PacketDispatch(PacketConst.PK_ARENA_GET_REWARD)]
		public PacketResult ReceiveArenaReward(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				if (_msg.StateCode == StateConst.STATE_ARENA_NO_REWARD)
				{
					arenaUIView.ShowArenaNoReward();
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
						TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				}
				return PacketResult.SUCCESS;
			}

			// The popup shows what was claimed; the model keeps what is left.
			int received = reward;
			// The unclaimed reward shown before the claim is the amount received: with 120 before
			// the claim and a reply reward of 0, the popup shows 120 and the model keeps 0. Unlike
			// the info reply, these values are not clamped.
			reward = _msg.MessageData["reward"].ToInt();
			hourReward = _msg.MessageData["reward_per_hour"].ToInt();
			arenaUIView.ShowGetArenaReward(this, received, true);
			return PacketResult.SUCCESS;
		}

		public void RequestGetArenaGroupList()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_GET_GROUP_LIST));
		}

		[PacketDispatch(PacketConst.PK_ARENA_GET_GROUP_LIST)]
		public PacketResult ReceiveArenaGroupList(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				// The reaction to a failed group list reply is left to the dispatcher through this
				// result.
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			List<ArenaGroupInfo> groupInfos = new List<ArenaGroupInfo>();
			List<object> groupInfoList = _msg.MessageData["groups"] as List<object>;
			// Each group entry is a dictionary holding its number, its ranking bounds and its move
			// state.
			for (int i = 0; i < groupInfoList.Count; i++)
			{
				var item = groupInfoList[i] as Dictionary<string, object>;
				groupInfos.Add(new ArenaGroupInfo(item["arena_group_no"].ToInt(), item["upper_min_ranking"].ToInt(),
					item["lower_max_ranking"].ToInt(), item["move_state"].ToInt()));
			}

			// The remaining seconds become an absolute time on the level clock.
			float coolDownTime = _msg.MessageData["group_move_rest_time"].ToFloat() + Time.timeSinceLevelLoad;
			// With 30 seconds left, 100 seconds after the level loaded, the popup gets 130.
			arenaUIView.ShowArenaGroupList(groupInfos, HighestRank, coolDownTime, ArenaGroupListPopup.GROUP_TYPE_ARENA);
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_ARENA_MOVE_GROUP)]
		public PacketResult ReceiveMoveArenaGroup(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				// A full target group only shows a notice, and the scene stays as it is; any other
				// failure returns the reload result.
				if (_msg.StateCode == StateConst.STATE_ARENA_MOVE_GROUP_IS_FULL)
				{
					MessageBox.Show(I18n.Instance.t("message_failture_group_change_full"), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			// A successful move reloads the arena scene, passing is_arena_group_moved to it so the
			// new scene knows a group move took place.
			SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA, new Dictionary<string, object> { { "is_arena_group_moved", true } });
			return PacketResult.SUCCESS;
		}

		public void RequestGetArenaHistoryList()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_GET_HISTORY_LIST));
		}

		[PacketDispatch(PacketConst.PK_ARENA_GET_HISTORY_LIST)]
		public PacketResult ReceiveArenaHistoryList(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				// With no history the panel still opens and shows its empty label; other failures
				// are dropped silently.
				if (_msg.StateCode == StateConst.STATE_ARENA_NO_HISTORY)
				{
					// The view is given null, so it opens with an empty list.
					arenaUIView.ShowArenaHistory(null);
				}
				return PacketResult.SUCCESS;
			}
			arenaUIView.ShowArenaHistory(_msg.MessageData);
			return PacketResult.SUCCESS;
		}

		#region Dispose

		/// <summary>
		/// Once this runs, the PacketDispatch methods of this instance stop receiving replies.
		/// </summary>
		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			packetDispatchHandler = null;
		}

		#endregion
	}
}
