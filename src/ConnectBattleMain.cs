using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The connect battle scene's main. It receives the battle's notifications, from the server or
	/// made by the local mode (boss break and boss transformation), and hands them on, and the UI view's buttons.
	/// </summary>
	public class ConnectBattleMain : SceneMainBase, ConnectBattleUIView.IUIViewListener
	{
		public ConnectBattleController controller;
		public ConnectBattleModel model;
		public ConnectBattleLocalMode localMode;
		private Dictionary<string, object> data;
		private int roomId;
		private bool battling;

		/// <summary>
		/// Starts the battle of the room the party formation fixed: the controller on a new model, then the room
		/// joined on the connect battle server, whose members are matched in ReceiveJoinRoom.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			data = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.CONNECT_BATTLE) as Dictionary<string, object>;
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
			roomId = _roomId;
			List<int> characterIds = (data["characters"] as List<Character>).ConvertAll(_character => _character.characterId);
			Network.Instance.ConnectBattleServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM, new Dictionary<string, object>() { { "room_id", _roomId }, { "characters", characterIds } }, 30));
		}

		/// <summary>
		/// The room's members take their seats (the player's own is local) with their characters, the enemies
		/// and the boss take the field; then the scene shows its standby, whose start button starts the battle on the server.
		/// </summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM)]
		public PacketResult ReceiveJoinRoom(IMessage _msg)
		{
			StartCoroutine(TakeTheField(_msg.MessageData));
			return PacketResult.SUCCESS;
		}

		private IEnumerator TakeTheField(Dictionary<string, object> _room)
		{
			List<object> members = _room["members"] as List<object>;
			List<object> enemies = _room["enemies"] as List<object>;
			List<string> paths = new List<string>() { BattleConst.AILMENT_ICON_PATH, BattleConst.ULTIMATE_ICON_PATH };
			foreach (object member in members)
			{
				paths.AddRange(((member as Dictionary<string, object>)["characters"] as List<object>).ConvertAll(_character => Character.GetModelPrefabPath(Character.Create((Dictionary<string, object>)_character))));
			}
			paths.AddRange(enemies.ConvertAll(_character => Character.GetModelPrefabPath(Character.Create((Dictionary<string, object>)_character))));
			ResourceManager resources = Singleton<ResourceManager>.Instance;
			foreach (string path in paths)
			{
				resources.GetAssetBundle(path, AssetType.COMMON);
				while (resources.GetLoadingState(path) == Frog.AssetBundles.AssetBundleManager.LoadingState.IN_QUEUE || resources.GetLoadingState(path) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADING)
				{
					yield return null;
				}
			}
			for (int i = 0; i < members.Count; i++)
			{
				Dictionary<string, object> member = (Dictionary<string, object>)members[i];
				int playerId = member["player_id"].ToInt();
				bool isLocal = playerId == GameManager.GetPlayer().playerId;
				List<Character> characters = (member["characters"] as List<object>).ConvertAll(_character => Character.Create((Dictionary<string, object>)_character));
				ConnectBattlePlayer player = new ConnectBattlePlayer(isLocal, playerId, member["name"].ToString(), member["level"].ToInt(), i, 0, 0, true, characters[0].connectParameters.isNpc);
				model.AddNewPlayer(playerId, player);
				if (isLocal)
				{
					model.localPlayer = player;
				}
				model.CreatePlayerInfo(playerId, member["name"].ToString(), member["level"].ToInt(), 0, 0, isLocal, i);
				for (int j = 0; j < characters.Count; j++)
				{
					player.AddNewCharacter(characters[j]);
					player.AddNewActor(characters[j].connectParameters.actorId, model.CreatePlayerCharacter(i, j, characters[j], isLocal, data["event_id"].ToInt(), player.IsNpc));
				}
			}
			model.SetMasterClient(_room["master_player_id"].ToInt());
			foreach (object enemy in enemies)
			{
				Actor actor = model.CreateEnemyCharacter(Character.Create((Dictionary<string, object>)enemy));
				CharacterBaseModel enemyModel = (CharacterBaseModel)actor.model;
				if (enemyModel.IsBoss())
				{
					model.CreateBossIcon(enemyModel, enemyModel.info.hp, 0, 0);
				}
			}
			controller.InitUltimateburstController();
			string effectPath = "Additional/Battle/Battle_UIEffects";
			bool effectLoaded = !resources.IsExist(effectPath);
			if (!effectLoaded)
			{
				resources.GetAssetBundle(effectPath, AssetType.COMMON, true, (UnityEngine.Object _effect) =>
				{
					controller.SetBattleEffect((Instantiate(_effect) as GameObject).GetComponent<Animator>());
					effectLoaded = true;
				});
			}
			while (!effectLoaded)
			{
				yield return null;
			}
			model.BattleTime = _room["battle_time"].ToInt();
			LoadingManager.Instance.FadeIn();
		}

		public void NotifyBattleStart()
		{
			Network.Instance.ConnectBattleServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_START, new Dictionary<string, object>() { { "room_id", roomId } }, 30));
		}

		public void NotifyAutoBattle()
		{
			model.autoPlay = !model.autoPlay;
		}

		/// <summary>The result's home, or the retire popup's OK.</summary>
		public void NotifyResultHome()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
		}

		public void NotifyBackHome()
		{
			NotifyResultHome();
		}

		/// <summary>The result's retry: a new room for the same battle and party.</summary>
		public void NotifyResultRetry()
		{
			data.Remove("room_id");
			SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, data);
		}

		public void NotifyPlayerLevelup()
		{
			CheckAndShowPlayerLevelup();
		}

		// Nothing the code offers: no emoticon is sent anywhere in the client (5015 has no sender); the mock buttons notify nothing.
		public void NotifySendEmoticon(string _message) { }
		public void NotifyForceWin() { }
		public void NotifySwitchCameraPlacement() { }

		/// <summary>The battle starts: the members ready, the timer runs and the controller plays each frame.</summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_START)]
		public PacketResult ReceiveStart(IMessage _msg)
		{
			for (int i = 0; i < model.PlayerCount; i++)
			{
				model.Players[i].ChangeState(BattleConst.ConnectBattlePlayerState.READY);
			}
			controller.StartTimer();
			controller.ExecuteBattleEffect("battle_start");
			battling = true;
			return PacketResult.SUCCESS;
		}

		protected override void Update()
		{
			base.Update();
			if (battling)
			{
				controller.Run(false);
			}
		}

		/// <summary>The server ends the battle (the boss defeated, the party defeated or the time up): its result is shown.</summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_FINISH_NOTIFICATION)]
		public PacketResult ReceiveFinish(IMessage _msg)
		{
			battling = false;
			controller.ShowResultView((BattleConst.Judge)_msg.MessageData["judge"].ToInt(), this, _msg.MessageData["rewards"] as Dictionary<string, object>);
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
