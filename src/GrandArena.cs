/*
 * Client-side model for the grand arena screen. Most Request methods show a loading indicator or
 * play a button sound, then send one packet to the game server. The matching [PacketDispatch]
 * method handles the reply: on failure it shows a message or returns a failure result, and on
 * success it updates fields inherited from ArenaModel or calls into the GrandArenaUIView passed to
 * the constructor. The constructor registers a packet handler built from this object and hands the
 * object to SceneManager as a disposable, and Dispose unregisters that handler. Replies arrive
 * separately from the requests, so state such as rivals or cooldownSecond changes only once the
 * matching receive method has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class GrandArena : ArenaModel, IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;

		private bool isFirstView;

		private GrandArenaUIView grandArenaUIView;

		/// <summary>
		/// The field is still null on a new instance, so the handler is always created and
		/// registered here.
		/// </summary>
		public GrandArena(GrandArenaUIView _uiView)
		{
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
			SceneManager.Instance.SetDisposable(this);

			grandArenaUIView = _uiView;
		}

		public bool IsFirstView
		{
			get { return isFirstView; }
		}

		/// <summary>
		/// isWaiting is set before sending and is cleared only on the success path of
		/// ReceiveGrandArenaInformation.
		/// </summary>
		public void RequestGrandArenaGetInfo()
		{
			isWaiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_GET_INFO));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_GET_INFO)]
		public PacketResult ReceiveGrandArenaInformation(IMessage _msg)
		{
			// Any failure sends the player back to HOME once the box is closed; the level-limit
			// code only changes which message is shown.
			if (_msg.IsStateOK == false)
			{
				if (_msg.StateCode == (ushort)StateConst.STATE_GRAND_ARENA_LEVEL_LIMIT)
				{
					MessageBox.Show(I18n.Instance.t("unlock_grand_arena_with_player_level"),
						delegate (object sender, MessageBoxConst.MsgBoxResult result)
						{
							SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
						},
						MessageBoxConst.MsgBoxButton.OK);
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"),
						delegate (object sender, MessageBoxConst.MsgBoxResult result)
						{
							SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
						},
						MessageBoxConst.MsgBoxButton.OK);
				}
				return PacketResult.SUCCESS;
			}

			// A ranking of zero or below is replaced with 50000, and negative reward and hourly
			// reward values are raised to 0. Cooldown, reset price, group and best ranking are
			// taken as sent.
			ranking = _msg.MessageData["ranking"].ToInt();
			if (ranking <= 0)
			{
				ranking = 50000;
			}
			reward = _msg.MessageData["reward"].ToInt();
			if (reward < 0)
			{
				reward = 0;
			}
			hourReward = _msg.MessageData["reward_per_hour"].ToInt();
			if (hourReward < 0)
			{
				hourReward = 0;
			}

			cooldownSecond = _msg.MessageData["cool_down_time"].ToInt();
			cooldownResetPrice = _msg.MessageData["cool_down_reset_price"].ToInt();
			groupNo = _msg.MessageData["grand_arena_group_no"].ToInt();
			highestRank = _msg.MessageData["best_grand_arena_ranking"].ToInt();

			// Group moving is enabled only when the key exists and its value converts to true; a
			// missing key leaves it false.
			isEnableMoveGroup = false;
			if (_msg.MessageData.ContainsKey("enable_move_group_feature")
				&& Convert.ToBoolean(_msg.MessageData["enable_move_group_feature"]))
			{
				isEnableMoveGroup = true;
			}

			// Parsed rivals are appended to the existing list in the order the server sent them.
			SimpleJSON.JSONArray rivalInfoArray = SimpleJSON.JSON.Parse(_msg.MessageData["rivals"].ToString()).AsArray;
			for (int i = 0; i < rivalInfoArray.Count; i++)
			{
				rivals.Add(new ArenaRival(rivalInfoArray[i]));
			}

			// Only the presence of the key matters; its value is not read.
			if (_msg.MessageData.ContainsKey("is_first_view"))
			{
				isFirstView = true;
			}
			else
			{
				isFirstView = false;
			}

			// When both notice keys are present, arena_notice is read last and wins; with neither
			// key, the notice is 0.
			rewardNotice = 0;
			if (_msg.MessageData.ContainsKey("grand_arena_notice"))
			{
				rewardNotice = _msg.MessageData["grand_arena_notice"].ToInt();
			}

			if (_msg.MessageData.ContainsKey("arena_notice"))
			{
				rewardNotice = _msg.MessageData["arena_notice"].ToInt();
			}

			isWaiting = false;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// An index outside rivals, including any index before rivals has been filled, hides the
		/// loading indicator again and sends nothing.
		/// </summary>
		public void RequestGrandArenaBattleStartCheck(int _index)
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			if (_index < 0 || _index >= rivals.Count)
			{
				LoadingManager.Instance.HideLoading();
				return;
			}

			Dictionary<string, object> dataToSend = new Dictionary<string, object>();
			// The rival's ranking and player id are sent together; the reply handler has separate
			// messages for a rival already in battle and for a changed ranking.
			dataToSend.Add("rival_ranking", rivals[_index].Ranking);
			dataToSend.Add("rival_player_id", rivals[_index].info.playerId);
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_BATTLE_START_CHECK, dataToSend));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_BATTLE_START_CHECK)]
		public PacketResult ReceiveGrandArenaBattleStartCheck(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			// A failure only shows a message and leaves the screen as it is; success passes the
			// raw reply to the view to set up the battle party.
			if (_msg.IsStateOK == false)
			{
				switch (_msg.StateCode)
				{
					case (ushort)StateConst.STATE_GRAND_ARENA_RIVAL_IS_BATTLING:
						MessageBox.Show(I18n.Instance.t("arena_during_battle"), null, null,
							TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
						break;
					case (ushort)StateConst.STATE_GRAND_ARENA_CHANGED_RANKING:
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

			grandArenaUIView.SetGrandArenaBattleParty(_msg.MessageData);
			return PacketResult.SUCCESS;
		}

		public void RequestResetGrandArenaRivals()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_RESET_RIVAL));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_RESET_RIVAL)]
		public PacketResult ReceiveResetGrandArenaRivals(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
					TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			// Before the list is replaced, the icon GameObjects of at most the first three rivals
			// are destroyed and their references cleared. The i >= rivals.Count check skips
			// missing slots when fewer than three rivals exist.
			SimpleJSON.JSONArray rivalInfoArray = SimpleJSON.JSON.Parse(_msg.MessageData["rivals"].ToString()).AsArray;
			for (int i = 0; i < 3; i++)
			{
				if (i >= rivals.Count)
				{
					continue;
				}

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

			// The view redraws the rival players from the rebuilt list.
			grandArenaUIView.SetRivalPlayers(this, PlayerInformation.InformationType.GRANDARENA);
			return PacketResult.SUCCESS;
		}

		public void RequestResetGrandArenaCoolDownTime()
		{
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_RESET_COOL_DOWN_TIME));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_RESET_COOL_DOWN_TIME)]
		public PacketResult ReceiveResetGrandArenaCoolDownTime(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			//Gemが届かない場合
			if (_msg.StateCode == (ushort)StateConst.STATE_PLAYER_LESS_GEM)
			{
				// The gem-shortage code is checked before IsStateOK, so it opens the gem purchase
				// prompt instead of an error box.
				grandArenaUIView.ShowConfirmPurchaseGem();
			}
			else if (_msg.IsStateOK == false)
			{
				// STATE_GRAND_ARENA_NOT_COOL_DOWN_TIME is dropped without a message; every other
				// failure shows the connection error.
				if (_msg.StateCode != (ushort)StateConst.STATE_GRAND_ARENA_NOT_COOL_DOWN_TIME)
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
						TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				}
				return PacketResult.SUCCESS;
			}
			else
			{
				// The server's cool_down_time replaces the local value before the view resets its
				// cooldown display.
				cooldownSecond = _msg.MessageData["cool_down_time"].ToInt();
				grandArenaUIView.ResetCoolDown(this);
			}
			return PacketResult.SUCCESS;
		}

		public void RequestGetGrandArenaReward()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_GET_REWARD));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_GET_REWARD)]
		public PacketResult ReceiveGrandArenaReward(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				if (_msg.StateCode == (ushort)StateConst.STATE_GRAND_ARENA_LEVEL_LIMIT)
				{
					MessageBox.Show(I18n.Instance.t("unlock_grand_arena_with_player_level"), null, null,
						TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				}
				else if (_msg.StateCode == (ushort)StateConst.STATE_GRAND_ARENA_NO_REWARD)
				{
					grandArenaUIView.ShowArenaNoReward();
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), null, null,
						TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				}
				return PacketResult.SUCCESS;
			}

			//報酬表示
			int reward = this.reward;
			// The reward held before this reply stays in the local reward, and that is the amount
			// the view shows as collected; the fields then take the server's new reward and hourly
			// rate. For example, with 120 accrued and a reply of reward 0, the view is passed 120.
			this.reward = _msg.MessageData["reward"].ToInt();
			this.hourReward = _msg.MessageData["reward_per_hour"].ToInt();
			grandArenaUIView.ShowGetArenaReward(this, reward, false);
			return PacketResult.SUCCESS;
		}


		public void RequestGetGrandArenaGroupList()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_GET_GROUP_LIST));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_GET_GROUP_LIST)]
		public PacketResult ReceiveGrandArenaGroupList(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			// A failure is returned as POPUP_FAILURE_SCENE_RELOAD for the dispatcher to handle,
			// instead of being shown here.
			if (_msg.IsStateOK == false)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			List<ArenaGroupInfo> groupInfos = new List<ArenaGroupInfo>();

			//グループ情報
			List<object> groupInfoList = _msg.MessageData["groups"] as List<object>;

			// Each group entry must be a dictionary that carries all four keys; the list keeps the
			// server's order.
			for (int i = 0; i < groupInfoList.Count; i++)
			{
				var item = groupInfoList[i] as Dictionary<string, object>;
				int groupNo = item["grand_arena_group_no"].ToInt();
				int minRank = item["upper_min_ranking"].ToInt();
				int maxRank = item["lower_max_ranking"].ToInt();
				int moveState = item["move_state"].ToInt();

				groupInfos.Add(new ArenaGroupInfo(groupNo, minRank, maxRank, moveState));
			}

			// The remaining move wait is turned into a point on the Time.timeSinceLevelLoad clock.
			// For example, 30 seconds left, received 100 seconds after load, gives 130.
			float CoolDownTime = _msg.MessageData["group_move_rest_time"].ToFloat() + Time.timeSinceLevelLoad;
			grandArenaUIView.ShowArenaGroupList(groupInfos, HighestRank, CoolDownTime, 2);
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Handles a group-move reply. A full destination shows a message and keeps the scene, and
		/// other failures request the failure popup and reload. Success reloads the grand arena
		/// scene with is_arena_group_moved set.
		/// </summary>
		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_MOVE_GROUP)]
		public PacketResult ReceiveMoveGrandArenaGroup(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			if (_msg.IsStateOK == false)
			{
				//移動できる先が無い場合
				if (_msg.StateCode == (ushort)StateConst.STATE_GRAND_ARENA_MOVE_GROUP_IS_FULL)
				{
					MessageBox.Show(I18n.Instance.t("message_failture_group_change_full"), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			// シーン再ロード
			SceneManager.Instance.LoadScene(SceneManager.SceneId.GRAND_ARENA, new Dictionary<string, object> { { "is_arena_group_moved", true } });
			return PacketResult.SUCCESS;
		}

		public void RequestGetGrandArenaHistoryList()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading();
			Network.Instance.GameServer.Send(PacketMessage.Create((ushort)PacketConst.PK_GRAND_ARENA_GET_HISTORY_LIST));
		}

		[PacketDispatch((ushort)PacketConst.PK_GRAND_ARENA_GET_HISTORY_LIST)]
		public PacketResult ReceiveGrandArenaHistoryList(IMessage _msg)
		{
			// ロード画面を非表示
			LoadingManager.Instance.HideLoading();

			// A failed history request is ignored without any message.
			if (_msg.IsStateOK == false)
			{
				return PacketResult.SUCCESS;
			}
			grandArenaUIView.ShowGrandArenaHistory(_msg.MessageData);
			return PacketResult.SUCCESS;
		}

		#region Dispose

		/// <summary>
		/// Unregisters the handler registered in the constructor and clears the field.
		/// </summary>
		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			packetDispatchHandler = null;
		}

		#endregion
	}
}
