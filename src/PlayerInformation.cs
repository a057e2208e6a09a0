/*
 * Opens information popups about another player and fetches their data from the game server when
 * it isn't supplied. Each static entry point creates a new instance and calls Initialize, which
 * registers it for packet dispatch. It then either builds a popup at once or sends a request; the
 * method tagged with the same packet id builds the popup when the reply arrives. Opening a newer
 * popup hides the current one on a stack, and closing a popup reveals the previous one. When the
 * stack is empty, Dispose unregisters the handler. The fields type and parent are set before a
 * request because the reply handlers read them later.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	public class PlayerInformation : IDisposable
	{
		/// <summary>
		/// Handler obtained from Network for this object; it is non-null only while registered, and
		/// Dispose nulls it so a second Dispose does not unregister again.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;
		/// <summary>
		/// Popups hidden when a newer one opened, most recent on top; ShowPreviousPopup reactivates
		/// them in reverse order of opening.
		/// </summary>
		private Stack<Popup> popupStack = new Stack<Popup>();
		
		private Popup currentPopup;

		private int playerId;
		/// <summary>
		/// Read again by CreatePopup(OtherPlayer) when a server reply arrives, so it must be set
		/// before any request is sent.
		/// </summary>
		private InformationType type;
		private UnityEngine.Transform parent;

		/// <summary>
		/// Receives the parsed player from the next reply to packet 208; each request overwrites
		/// it, so only the latest caller is called back.
		/// </summary>
		private Action<OtherPlayer> actionGetPlayerOtherInformation;
		
		/// <summary>
		/// If _otherPlayer is null, no popup appears until the server reply for this player id
		/// arrives.
		/// </summary>
		public static void Show(int _playerId, InformationType _type, UnityEngine.Transform _parent, OtherPlayer _otherPlayer = null)
		{
			var information = new PlayerInformation();
			information.Initialize();
			information.CreatePopup(_playerId, _type, _parent, _otherPlayer);
		}

		/// <summary>
		/// Builds no popup here; the reply to packet 1812 is parsed into an OtherPlayer and shown
		/// through CreatePopup using the ARENA type set below.
		/// </summary>
		public static void ShowArenaHistoryParty(long _sequenceId, UnityEngine.Transform _parent)
		{
			var information = new PlayerInformation();
			information.Initialize();
			information.parent = _parent;
			information.type = InformationType.ARENA;
			if(information.currentPopup != null) {
				information.popupStack.Push(information.currentPopup);
				information.currentPopup.gameObject.SetActive(false);
			}
			LoadingManager.Instance.ShowLoading (1.0f);

			var data = new Dictionary<string, object> { { "sequence_id",_sequenceId } };
			Network.Instance.GameServer.Send (PacketMessage.Create (1812, data, 30));
		}

		/// <summary>
		/// The reply to packet 2912 passes the raw message data to the grand arena party popup,
		/// without building an OtherPlayer.
		/// </summary>
		public static void ShowGrandArenaHistoryParty(long _sequenceId, UnityEngine.Transform _parent)
		{
			var information = new PlayerInformation();
			information.Initialize();
			information.parent = _parent;
			information.type = InformationType.GRANDARENA;
			if (information.currentPopup != null) {
				information.popupStack.Push (information.currentPopup);
				information.currentPopup.gameObject.SetActive (false);
			}
			LoadingManager.Instance.ShowLoading (1.0f);

			var data = new Dictionary<string, object> { { "sequence_id", _sequenceId } };
			Network.Instance.GameServer.Send (PacketMessage.Create (2912, data, 30));
		}

		/// <summary>
		/// The reply to packet 2916 attaches its popup to the object named UIRoot rather than to
		/// _parent.
		/// </summary>
		public static void ShowGrandArenaBattleHistory(long _sequenceId, UnityEngine.Transform _parent)
		{
			var information = new PlayerInformation();
			information.Initialize();
			information.parent = _parent;
			information.type = InformationType.GRANDARENA;
			if (information.currentPopup != null) {
				information.popupStack.Push (information.currentPopup);
				information.currentPopup.gameObject.SetActive (false);
			}
			LoadingManager.Instance.ShowLoading (1.0f);

			var data = new Dictionary<string, object> { { "sequence_id", _sequenceId } };
			Network.Instance.GameServer.Send (PacketMessage.Create (2916, data, 30));
		}

		/// <summary>
		/// Must run before any request is sent, so that replies dispatched by packet id reach this
		/// instance.
		/// </summary>
		public void Initialize()
		{
			this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			
			SceneManager.Instance.SetDisposable(this);
		}

		/// <summary>
		/// Pushes and hides any current popup before choosing the new one by type. Example: a
		/// PLAYER popup is showing and PARTY is pressed, so this runs with ARENA_PARTY; the player
		/// popup is stacked and the party popup shown, and closing the party popup pops the player
		/// popup back.
		/// </summary>
		private void CreatePopup(int _playerId, InformationType _type, UnityEngine.Transform _parent, OtherPlayer _otherPlayer)
		{
			this.parent = _parent;
			this.playerId = _playerId;
			this.type = _type;

			if(currentPopup != null) {
				popupStack.Push(currentPopup);
				currentPopup.gameObject.SetActive(false);
			}
			
			// There is no default branch, so a type outside these cases shows nothing.
			switch(type) {
			case InformationType.PLAYER:
				CreateOtherPlayerInformationPopup (_playerId, _otherPlayer);
				break;
			case InformationType.ARENA:
			case InformationType.GRANDARENA:
				CreateOtherPlayerPartyInformationPopup (_playerId, _otherPlayer);
				break;
			case InformationType.ARENA_PARTY:
			case InformationType.GRANDARENA_PARTY:
				CreatePartyInformationPopup (_playerId, _otherPlayer);
				break;
			}

		}

		private void CreateOtherPlayerInformationPopup(int _playerId, OtherPlayer _otherPlayer)
		{
			if(_otherPlayer != null) {
				// Button callback; NONE and any unlisted value fall into the default branch, which
				// acts as back.
				currentPopup = OtherPlayerInformationPopup.Show(GameManager.GetFriendRequester(), _otherPlayer, parent, (InformationButtonType _type) => {
					switch (_type) {
					case InformationButtonType.PARTY:
						// Reuses the already loaded _otherPlayer, so opening the party view sends
						// no request.
						CreatePopup(_playerId, InformationType.ARENA_PARTY, parent, _otherPlayer);
						break;
					case InformationButtonType.MESSAGE:
						ChatRoot.Instance.ChatWindow.OpenPrivateChat(_playerId);
						break;
					case InformationButtonType.GUILD:
						Guild guild = GameManager.GetGuild();
						// Only a guild master or sub master gets the invite dialog; for other
						// roles the button does nothing.
						if(guild.playerRole == GuildConst.ROLE.MASTER || guild.playerRole == GuildConst.ROLE.SUB_MASTER) {
							var popup = InviteMessagePopup.Show(800f, 500f);
							popup.SetContents(_otherPlayer.name);
							popup.transform.SetParent(parent, false);
							popup.SetOnOKAction((string _message) => {
								// The localized hint is appended to the typed message before it is
								// sent.
								ChatRoot.Instance.ChatWindow.SendMessageInviteGuild(_otherPlayer.playerId.ToString(), guild.playerGuild.guildId.ToString(), _message + I18n.Instance.t("check_invite_with_tap", "guild"));
								var recommendPopup = RecommendPopup.Show(600f, 350f);
								recommendPopup.SetContents(RecommendPopup.Type.SEND_MESSAGE, null);
								recommendPopup.SetTransformParent(parent);
							});
						}
						break;
					default:
						// Back: reveal the previous popup, or dispose the whole instance when none
						// is stacked.
						if(ShowPreviousPopup() == false) {
							Dispose();
						}						
						break;
					}
				});
			} else {
				LoadingManager.Instance.ShowLoading (1.0f);
				// With no data yet, this requests it with scene_type 5; the reply calls
				// CreatePopup(OtherPlayer), which runs the type switch again with the stored type.
				GetPlayerOtherInformation(_playerId, 5, CreatePopup);
			}
		}

		private void CreateOtherPlayerPartyInformationPopup(int _playerId, OtherPlayer _otherPlayer)
		{
			if(_otherPlayer != null) {
				// Same popup as CreatePartyInformationPopup except that the third argument is true
				// here.
				currentPopup = OtherPlayerPartyInformationPopup.Show(_otherPlayer, parent, true, type, () => {
					if(ShowPreviousPopup() == false) {
						Dispose();
					}
				});
			} else {
				GetPlayerOtherInformation(_playerId, 5, CreatePopup);
			}
		}

		private void CreatePartyInformationPopup(int _playerId, OtherPlayer _otherPlayer)
		{
			if(_otherPlayer != null) {
				currentPopup = OtherPlayerPartyInformationPopup.Show(_otherPlayer, parent, false, type, () => {
					if(ShowPreviousPopup() == false) {
						Dispose();
					}
				});
			} else {
				GetPlayerOtherInformation(_playerId, 5, CreatePopup);
			}
		}

		/// <summary>
		/// Shows the loading overlay, stores the callback for ReceiveOtherPlayerInformation, then
		/// sends packet 208; _partyId is sent under the key scene_type.
		/// </summary>
		public void GetPlayerOtherInformation(int _playerId, int _partyId, Action<OtherPlayer> _callback)
		{
			LoadingManager.Instance.ShowLoading (1.0f);

			this.actionGetPlayerOtherInformation = _callback;
			
			var data = new Dictionary<string, object> {
				{ "other_player_id", _playerId },
				{ "scene_type", _partyId }
			};

			Network.Instance.GameServer.Send(PacketMessage.Create(208, data, 30));
		}

		/// <summary>
		/// Called after a reply, taking the player id from the returned object; relies on type
		/// having been set earlier.
		/// </summary>
		private void CreatePopup(OtherPlayer _otherPlayer)
		{
			switch(type) {
			case InformationType.PLAYER:
				CreateOtherPlayerInformationPopup (_otherPlayer.playerId, _otherPlayer);
				break;
			case InformationType.ARENA:
			case InformationType.GRANDARENA:
				CreateOtherPlayerPartyInformationPopup (_otherPlayer.playerId, _otherPlayer);
				break;
			case InformationType.ARENA_PARTY:
			case InformationType.GRANDARENA_PARTY:
				CreatePartyInformationPopup (_otherPlayer.playerId, _otherPlayer);
				break;
			}
		}

		/// <summary>
		/// False means nothing is left to show, and every caller then disposes.
		/// </summary>
		private bool ShowPreviousPopup()
		{
			if(popupStack.Count > 0) {
				currentPopup = popupStack.Pop();
				currentPopup.gameObject.SetActive(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only unregisters and drops references; it neither hides nor destroys the popup objects.
		/// </summary>
		public void Dispose()
		{
			if(this.packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
				this.packetDispatchHandler = null;
			}

			currentPopup = null;
			popupStack.Clear ();
		}

		[PacketDispatch(208)]
		public PacketResult ReceiveOtherPlayerInformation(IMessage _msg)
		{
			// Hidden first so the overlay clears on both the error and the success path.
			LoadingManager.Instance.HideLoading();
			if(!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				// State code 3 selects the timeout text; any other failure uses the generic
				// connection error.
				if(_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				// Dismissing the error acts like back: previous popup, or dispose.
				MessageBox.Show(message, string.Empty, (sender, result) => {
					if(ShowPreviousPopup() == false) {
						Dispose();
					}
				}, UnityEngine.TextAnchor.UpperCenter);
				return PacketResult.SUCCESS;
			}

			// The other_player field is turned into text and parsed again with SimpleJSON before
			// building the OtherPlayer.
			var otherPlayerData = JSON.Parse(_msg.MessageData["other_player"].ToString());
			var otherPlayer = new OtherPlayer(otherPlayerData);

			// With no stored callback, the reply is parsed and then dropped.
			if(actionGetPlayerOtherInformation != null) {
				actionGetPlayerOtherInformation(otherPlayer);
			}

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(1812)]
		public PacketResult ReceiveArenaHistoryParty(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();
			if(!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				if(_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				MessageBox.Show(message, (sender, result) => {
					if(ShowPreviousPopup() == false) {
						Dispose();
					}
				});
				return PacketResult.SUCCESS;
			}

            // A reply without a party field shows no message and just goes back or disposes.
            if (!_msg.MessageData.ContainsKey("party"))
            {
                if (ShowPreviousPopup() == false)
                {
                    Dispose();
                }
                return PacketResult.SUCCESS;
            }

			var otherPlayerData = JSON.Parse(_msg.MessageData["party"].ToString());
			var otherPlayer = new OtherPlayer(otherPlayerData);

			// With type ARENA, this leads to CreateOtherPlayerPartyInformationPopup.
			CreatePopup (otherPlayer);

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(2912)]
		public PacketResult ReceiveGrandArenaHistoryParty(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();
			if(!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				if(_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				MessageBox.Show(message, (sender, result) => {
					if(ShowPreviousPopup() == false) {
						Dispose();
					}
				});
				return PacketResult.SUCCESS;
			}

			// The whole message data is handed to the popup, which reads the party itself.
			currentPopup = OtherPlayerPartyInformationPopup.ShowGrandArenaParty (_msg.MessageData, parent, () => {
				if (ShowPreviousPopup () == false) {
					Dispose ();
				}
			});

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(2916)]
		public PacketResult ReceiveGrandArenaBattleHistory(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();
			if(!_msg.IsStateOK) {
				string message = I18n.Instance.t("error_connection", "error");
				if(_msg.StateCode == 3) {
					message = I18n.Instance.t("error_timeout", "error");
				}
				// Unlike the other handlers, dismissing this error neither restores a popup nor
				// disposes.
				MessageBox.Show(message, (sender, result) => {
				});
				return PacketResult.SUCCESS;
			}

			currentPopup = GrandArenaBattleHistoryPopup.Show (_msg.MessageData, UnityEngine.GameObject.Find ("UIRoot").transform, () => {
				if (ShowPreviousPopup () == false) {
					Dispose ();
				}
			});

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// PLAYER maps to the profile popup, ARENA and GRANDARENA to the party popup with true, and
		/// the two _PARTY values to the party popup with false.
		/// </summary>
		public enum InformationType
		{
			PLAYER,
			ARENA,
			ARENA_PARTY,
			GRANDARENA,
			GRANDARENA_PARTY,
		};

		/// <summary>
		/// Button kinds reported by the profile popup; NONE is handled by the default branch as
		/// back.
		/// </summary>
		public enum InformationButtonType
		{
			NONE,
			PARTY,
			MESSAGE,
			GUILD,
		};
	}
}
