/*
 * Drives joining a connected battle from outside the battle scene. It registers its packet
 * handlers on Awake, polls the game server every 60 seconds for open battles, and shows a badge
 * when some exist; a tap on the badge asks for a matching room. A found room, or a stored
 * suspended room, passes through the listener notification. When a listener answers 1, a
 * reservation coroutine connects to the battle server named in the room and sends a reserve
 * request, and the reply loads party setup or rejoins the battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ConnectBattleRequester : MonoBehaviour, IDisposable, ConnectBattleRequester.IConnectBattleListener {

		[SerializeField] GameObject connectBadge;

		public bool IsSuspendedBattle { get; private set; }
		public bool IsSuspendedCheck { get; private set; }

		private SessionBase.EventHandler packetDispatchHandler;

		// 通知先
		private NotifyHandler notifyHandler;

		/// <summary>
		/// Seconds until the next notification poll; reset to 60 after each poll and whenever the
		/// badge is tapped.
		/// </summary>
		private float timeLeft = 60f;
		private bool isMultiPlay = true;

		private Dictionary<string, object> suspendedData;

		private void Awake()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			
			connectBadge.AddComponent<Button>();
			// Tapping the badge hides it, restarts the poll timer and asks the game server for a
			// room to match.
			connectBadge.GetComponent<Button>().onClick.AddListener(delegate {
				SoundPlayer.Instance.PlayButtonOK();
				connectBadge.SetActive(false);
				timeLeft = 60f;
				SendConnectBattleMatching();
			});
			IsSuspendedCheck = false;
			IsSuspendedBattle = false;
			isMultiPlay = true;
			// This object's own answer to a join notification is always 1, so its callback starts
			// the reservation.
			AddListener(this);
		}

		// The player chose the join (the badge, the suspended battle's return): it goes on.
		public void NotifyRequestConnectBattleJoin(System.Action<int> _resultCallback) {
			_resultCallback(1);
		}

		private void Update()
		{
			// No polling happens inside the battle scene, and the badge is kept hidden there.
			if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
				if (connectBadge != null && connectBadge.activeSelf)
				{
					connectBadge.SetActive(false);
				}
				return;
			}

			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0f)
			{
				if (Network.Instance.GameServer.IsConnected())
				{
					Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_NOTIFICATION));
				}
				timeLeft = 60f;
			}
		}

		public void Dispose()
		{
			// Unregisters only while an object named Network is found in the scene, and clears the
			// handler so a second call does nothing.
			var managerObject = GameObject.Find("Network");
			if (managerObject != null)
			{
				if(packetDispatchHandler != null)
				{
					Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
					packetDispatchHandler = null;
				}
				
			}
		}

		public void SetMultiPlay(bool _isMultiPlay)
		{
			isMultiPlay = _isMultiPlay;
		}

		public bool IsMultiPlay()
		{
			return isMultiPlay;
		}

		public interface IConnectBattleListener : NotifyHandler.INotifyListener {
			void NotifyRequestConnectBattleJoin(System.Action<int> _resultCallback);
		}

		public void AddListener(object _listener) {
			if (notifyHandler == null) {
				notifyHandler = new NotifyHandler();
			}
			notifyHandler.AddListener(_listener);
		}

		public void RemoveListener(object _listener) {
			if (notifyHandler != null) {
				notifyHandler.RemoveListener(_listener);
			}
		}

		public void RequestExistSuspendedBattle(){
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM));
		}

		public void RequestConnectBattleJoin(Dictionary<string, object> _request) {
			if (notifyHandler == null) {
				return;
			}
			
			// StopCoroutine with a name only stops coroutines started under that same name, which
			// is why both starts use the string form; this drops any reservation still waiting for
			// a connection.
			base.StopCoroutine("SendConnectBattleEntryReservation");
			notifyHandler.Notify<IConnectBattleListener>(delegate(IConnectBattleListener _listener) {
				_listener.NotifyRequestConnectBattleJoin(delegate(int _result) {
					if (_result == 1) {
						base.StartCoroutine("SendConnectBattleEntryReservation", _request);
					}
				});
			});
		}

		public void RequestSuspendedBattleJoin()
		{
			if (notifyHandler == null) {
				return;
			}

			base.StopCoroutine("SendConnectBattleEntryReservation");
			IsSuspendedBattle = false;

			// With no stored room there is no suspended battle to return to, and the stored data
			// is consumed either way, so it is used at most once.
			if(suspendedData == null || suspendedData.Count <= 0){
				suspendedData = null;
				return;
			}

			// A copy is taken before clearing because the listener callback below may run later
			// and still needs the room data.
			var request = new Dictionary<string, object>(suspendedData);
			suspendedData.Clear();
			suspendedData = null;

			notifyHandler.Notify<IConnectBattleListener>(delegate(IConnectBattleListener _listener) {
				_listener.NotifyRequestConnectBattleJoin(delegate(int _result) {
					if (_result == 1) {
						base.StartCoroutine("SendConnectBattleEntryReservation", request);
					}
				});
			});
		}

		private IEnumerator SendConnectBattleEntryReservation(Dictionary<string, object> _request) {
			LoadingManager.Instance.ShowLoading(1f);

			if (connectBadge != null) {
				connectBadge.SetActive(false);
			}

			// The room dictionary must carry server_addr, server_port and room_id; indexing a
			// missing key throws.
			Network.Instance.ConnectBattleServer.serverAddr = _request["server_addr"].ToString();
			Network.Instance.ConnectBattleServer.serverPort = _request["server_port"].ToInt();

			if (!Network.Instance.ConnectBattleServer.ValidUrl()) {
				LoadingManager.Instance.HideLoading();
				MessageBox.Show(
					I18n.Instance.t("invalid_connectbattle", string.Empty),
					delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
			        	SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
					});
				yield break;
			}

			if (!Network.Instance.ConnectBattleServer.IsConnected()) {
				Network.Instance.ConnectBattleServer.Connect();
			}

			// Waits one frame at a time until the battle server reports a connection, with no time
			// limit.
			while (!Network.Instance.ConnectBattleServer.IsConnected()) {
				yield return null;
			}

			PacketMessage packet = PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_RESERVE, new Dictionary<string, object>(){
				{"room_id", _request["room_id"].ToInt()}
			});
			Network.Instance.ConnectBattleServer.Send(packet);
		}

		private void SendConnectBattleMatching()
		{
			LoadingManager.Instance.ShowLoading(1f);
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_MATCHING_ROOM));
		}
		
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_RESERVE)]
		public PacketResult ReceiveConnectBattleEntryReservation(IMessage _msg) {
			LoadingManager.Instance.HideLoading();

			// The state code picks the message: 3 gives the timeout text, 5001 or 5006 battle
			// finished, 5009 capacity reached, and any other the connection error. The battle
			// connection is dropped before the box opens.
			if (!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				if (_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				else if (_msg.StateCode == 5001 || _msg.StateCode == 5006) {
					message = I18n.Instance.t("error_battle_finished", "error");
				}
				else if (_msg.StateCode == 5009) {
					message = I18n.Instance.t("error_reached_capacity", "error");
				}
				if (Network.Instance.ConnectBattleServer.IsConnected()) {
					Network.Instance.ConnectBattleServer.Disconnect();
				}
				MessageBox.Show(
					message,
					delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {

						// Dismissing the box leaves the battle scene: CONNECT_BATTLE goes to HOME,
						// and QUEST_BATTLE goes back one scene.
						if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
				        	SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
						}
						else if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.QUEST_BATTLE)
						{
								SceneManager.Instance.BackScene();
						}
							
						
					});
				return PacketResult.SUCCESS;
			}

			int eventId = 0;
			if (_msg.MessageData.ContainsKey("event_id")) {
				eventId = _msg.MessageData["event_id"].ToInt();
			}
			int playMode = BattleConst.CONNECT_BATTLE_MULTI_PLAY;
			if (_msg.MessageData.ContainsKey("play_mode")) {
				playMode = _msg.MessageData["play_mode"].ToInt();
			}

			// A time_reserve key means a battle that is not yet running, which opens party setup;
			// without it the player rejoins a running battle with the characters the server
			// cached.
			if (_msg.MessageData.ContainsKey("time_reserve")) {
				int difficulty = _msg.MessageData["difficulty"].ToInt();
				int connectBattleId = _msg.MessageData["connectbattle_id"].ToInt();
				SceneManager.Instance.LoadScene(SceneManager.SceneId.PARTY, new Dictionary<string, object>(){
					{"type", connectBattleId},
					{"battle_id", connectBattleId},
					{"difficulty", difficulty},
					{"room_id", _msg.MessageData["room_id"].ToInt()},
					{"reserve_time", _msg.MessageData["time_reserve"].ToInt()},
					{"is_join", true},
					{"event_id", eventId},
					{"character_ranking_target", new CharacterRankingData.TargetData(CharacterRankingData.Type.CONNECT, connectBattleId, difficulty)},
					{"play_mode", playMode}
				});
			}
			else {
				List<Character> characters = new List<Character>();
				List<object> actorDataList = _msg.MessageData["cached_actors"] as List<object>;
				for (int i = 0; i < actorDataList.Count; i++) {
					Character character = Character.Create((Dictionary<string, object>)actorDataList[i]);
					characters.Add(character);
				}
				SceneManager.Instance.LoadScene(SceneManager.SceneId.CONNECT_BATTLE, new Dictionary<string, object>(){
					{"type", _msg.MessageData["connectbattle_id"].ToInt()},
					{"battle_id", _msg.MessageData["connectbattle_id"].ToInt()},
					{"difficulty", _msg.MessageData["difficulty"].ToInt()},
					{"room_id", _msg.MessageData["room_id"].ToInt()},
					{"rejoin", true},
					{"characters", characters},
					{"event_id", eventId},
					{"play_mode", playMode}
				});
			}
			return PacketResult.SUCCESS;
		}

		// 参加可能なバトルの検索
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_MATCHING_ROOM)]
		public PacketResult ReceiveConnectBattleMatching(IMessage _msg) {
			LoadingManager.Instance.HideLoading();
			
			if (!_msg.IsStateOK) {
				MessageBox.Show(I18n.Instance.t("matching_failure", string.Empty));
				return PacketResult.SUCCESS;
			}

			Dictionary<string, object> room = (Dictionary<string, object>)_msg.MessageData["room"];
			// A null or empty room is reported as a failed match.
			if (room == null || room.Count <= 0) {
				MessageBox.Show(I18n.Instance.t("matching_failure", string.Empty));
				return PacketResult.SUCCESS;
			}

			RequestConnectBattleJoin(room);
			return PacketResult.SUCCESS;
		}

		// 予約キャンセル
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_RESERVE_CANCEL)]
		public PacketResult ReceiveConnectBattleReserveCancel(IMessage _msg) {
			if (Network.Instance.ConnectBattleServer.IsConnected()) {
				Network.Instance.ConnectBattleServer.Disconnect();
			}
			return PacketResult.SUCCESS;
		}

		// 通知
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_NOTIFICATION)]
		public PacketResult ReceiveConnectBattleNotification(IMessage _msg) {
			if (!_msg.IsStateOK) {
				return PacketResult.SUCCESS;
			}
			if (connectBadge == null) {
				return PacketResult.SUCCESS;
			}

			// The badge is hidden first and shown again only when there is no battle connection
			// and count is above zero; a reply without count leaves it hidden.
			connectBadge.SetActive(false);

			if (!Network.Instance.ConnectBattleServer.IsConnected()){
				if (_msg.MessageData.ContainsKey("count")) {
					int count = _msg.MessageData["count"].ToInt();

					if (count > 0){
						connectBadge.SetActive(true);
					}
					else{
						connectBadge.SetActive(false);
					}
				}
			}
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM)]
		public PacketResult ReceiveJoiningRoom(IMessage _msg) {
			if( _msg.IsStateOK ){
				if( _msg.MessageData.ContainsKey("room") ){
					// Stores a copy of the room for RequestSuspendedBattleJoin to consume.
					suspendedData = new Dictionary<string, object>( (Dictionary<string, object>)_msg.MessageData["room"] );
					IsSuspendedBattle = true;
				}

			}
			// Set after any reply, even an error, so callers can tell the check finished;
			// IsSuspendedBattle shows whether a room was found.
			IsSuspendedCheck = true;

			return PacketResult.SUCCESS;
		}
	}
}
