/*
 * Shows a connect battle cut-in effect for an event and, once the effect closes, asks the game
 * server to start that event's battle. The close waits for the server's answer. The response
 * handler unregisters the packet handler, then runs the base close on success or after a known
 * error's message.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class ConnectEmergencyEffection : UIEffectionBase
	{
		private bool isRequested;
		private int eventId;
		private SessionBase.EventHandler packetDispatchHandler;
		
		public static void Show(Transform _root, int _cutinId, Action<ConnectEmergencyEffection> _callback)
		{
			string path = string.Format("Additional/ConnectBattle/ConnectEmergency", _cutinId);
			UIEffectionBase.Create<ConnectEmergencyEffection>(path, _root, _callback);
		}

		public void Play(int _event_id)
		{
			eventId = _event_id;
			PlayAnimation();
		}
		
		private void Awake()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}
		
        public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
		
		/// <summary>
		/// Overrides the close to send the start request instead; the base close runs later from
		/// the response handler.
		/// </summary>
		protected override void Close()
		{
			RequestConnectBattleSuddenStart();
		}

		public void RequestConnectBattleSuddenStart() {
			// Guards against sending the start request twice for one effect.
			if (isRequested) {
				return;
			}
			isRequested = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(
				PacketConst.PK_CONNECT_BATTLE_SUDDEN_START,
				new System.Collections.Generic.Dictionary<string, object>()
				{
					{"event_id", eventId}
				}
			));
		}
		
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_SUDDEN_START)]
		public PacketResult ResponseConnectBattleSuddenStart(IMessage _msg) {
			Dispose();
			if (!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				if (_msg.StateCode == 26) {
					message = I18n.Instance.t("error_event_notexists", "error");
				}
				else if (_msg.StateCode == 2201) {
					message = I18n.Instance.t("error_event_notexists", "error");
				}
				else if (_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				else {
					// Codes other than 26, 2201 and 3 return POPUP_FAILURE and leave the effect
					// open.
					return PacketResult.POPUP_FAILURE;
				}
				MessageBox.Show(
					message,
					delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
						base.Close();
					});
				return PacketResult.SUCCESS;
			}
			base.Close();
			return PacketResult.SUCCESS;
		}
		
	}
}
