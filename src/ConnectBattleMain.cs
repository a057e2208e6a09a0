using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The connect battle scene's main. It receives the battle's notifications, from the server or
	/// made by the local mode (boss break and boss transformation), and hands them on.
	/// </summary>
	public class ConnectBattleMain : SceneMainBase
	{
		public ConnectBattleController controller;
		public ConnectBattleModel model;
		public ConnectBattleLocalMode localMode;

		/// <summary>
		/// Starts the battle of the room the party formation fixed: the controller on a new model, then the room
		/// joined on the connect battle server, whose members are matched in ReceiveJoinRoom.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			Dictionary<string, object> data = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.CONNECT_BATTLE) as Dictionary<string, object>;
			model = new ConnectBattleModel();
			localMode.Initialize(this);
			if (!data.ContainsKey("room_id"))
			{
				// A new entry from the event's party: the game server creates its room on a connect battle server.
				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_CREATE_ROOM, new Dictionary<string, object>() { { "event_id", data["event_id"] }, { "connectbattle_id", data["battle_id"] }, { "difficulty", data["difficulty"] }, { "play_mode", data["play_mode"] } }, 30));
				return;
			}
			StartCoroutine(JoinRoom(data["room_id"].ToInt()));
		}

		/// <summary>The room created for a new entry, on the server the answer names: joined as any other.</summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_CREATE_ROOM)]
		public PacketResult ReceiveCreateRoom(IMessage _msg)
		{
			Dictionary<string, object> room = (Dictionary<string, object>)_msg.MessageData["room"];
			Network.Instance.ConnectBattleServer.serverAddr = room["server_addr"].ToString();
			Network.Instance.ConnectBattleServer.serverPort = room["server_port"].ToInt();
			StartCoroutine(JoinRoom(room["room_id"].ToInt()));
			return PacketResult.SUCCESS;
		}

		private IEnumerator JoinRoom(int _roomId)
		{
			controller.Initialize(this, model, localMode, _roomId, 0);
			if (!Network.Instance.ConnectBattleServer.IsConnected())
			{
				Network.Instance.ConnectBattleServer.Connect();
			}
			while (!Network.Instance.ConnectBattleServer.IsConnected())
			{
				yield return null;
			}
			Network.Instance.ConnectBattleServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM, new Dictionary<string, object>() { { "room_id", _roomId } }, 30));
		}

		/// <summary>The room's members take their seats (the player's own is local); then the scene shows.</summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM)]
		public PacketResult ReceiveJoinRoom(IMessage _msg)
		{
			List<object> members = _msg.MessageData["members"] as List<object>;
			for (int i = 0; i < members.Count; i++)
			{
				Dictionary<string, object> member = (Dictionary<string, object>)members[i];
				int playerId = member["player_id"].ToInt();
				bool isLocal = playerId == GameManager.GetPlayer().playerId;
				model.AddNewPlayer(playerId, new ConnectBattlePlayer(isLocal, playerId, member["name"].ToString(), member["level"].ToInt(), i, 0, 0, true));
				model.CreatePlayerInfo(playerId, member["name"].ToString(), member["level"].ToInt(), 0, 0, isLocal, i);
			}
			LoadingManager.Instance.FadeIn();
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// A break notification updates the boss's break gauge; any other one goes to the
		/// controller's command queue.
		/// </summary>
		public void ReceiveNotification(PacketMessage _message)
		{
			if (_message == null || !_message.IsStateOK)
			{
				return;
			}

			if (_message.PacketType == PacketConst.PK_CONNECT_BATTLE_BREAK_NOTIFICATION)
			{
				if (model != null && _message.MessageData.ContainsKey("break_point"))
				{
					int breakPoint = _message.MessageData["break_point"].ToInt();
					model.IsBreaked = breakPoint <= 0;
					model.UpdateBreakGuage(model.MaxBreakPoint, Mathf.Max(0, breakPoint), true);
				}
				return;
			}

			if (controller != null)
			{
				controller.EnqueueCommands(_message);
			}
		}
	}
}
