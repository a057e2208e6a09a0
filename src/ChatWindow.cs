using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Toad.XMPP;

namespace Saga
{
	/// <summary>
	/// The chat window: keeps the XMPP connection, the world, guild and connect battle rooms and
	/// the private chat, and shows the messages of the open conversation.
	/// </summary>
	public class ChatWindow : MonoBehaviour, XMPPListener, Player.IChangeGuildListener
	{
		/// <summary>
		/// Link of a guild invitation; the guild id follows it.
		/// </summary>
		public const string LINK_INVITE_GUILD = "invite_guild:";

		[SerializeField]
		private GameObject window;
		[SerializeField]
		private ChatChannelSelector channelSelector;
		[SerializeField]
		private ConnectBattleRequester connectBattleRequester;
		[SerializeField]
		private Transform messageRoot;
		[SerializeField]
		private ChatMessageItem messageItemPrefab;
		[SerializeField]
		private InputField inputMessage;

		private XMPPWrapper xmpp;
		private bool isConnected;
		private string worldRoomId = string.Empty;
		private string guildRoomId = string.Empty;
		private string connectRoomId = string.Empty;
		/// <summary>
		/// Room of the open conversation; empty while a private chat is open.
		/// </summary>
		private string currentRoomId = string.Empty;
		/// <summary>
		/// Player id of the open private chat; empty while a room is open.
		/// </summary>
		private string privateTargetId = string.Empty;
		/// <summary>
		/// Messages by conversation: the room id, or the other player's id for private messages.
		/// </summary>
		private Dictionary<string, List<ChatContent>> contents = new Dictionary<string, List<ChatContent>>();

		private void Start()
		{
			Player player = GameManager.GetPlayer();
			if (player == null)
			{
				return;
			}

			xmpp = new XMPPWrapper();
			xmpp.xmppClientListener = this;
			xmpp.Initialize(player.playerId.ToString(), null);

			if (channelSelector != null)
			{
				channelSelector.changeWorldChannelEvent += ChangeWorldChannel;
				StartCoroutine(channelSelector.Initialize());
			}
		}

		private void OnDestroy()
		{
			if (channelSelector != null)
			{
				channelSelector.changeWorldChannelEvent -= ChangeWorldChannel;
				channelSelector.Dispose();
			}
			if (xmpp != null)
			{
				xmpp.Dispose();
				xmpp = null;
			}
		}

		public void SetVisible(bool _visible)
		{
			gameObject.SetActive(_visible);
		}

		public void SetVisibleWithAnimation(bool _visible)
		{
			SetVisible(_visible);
		}

		public bool GetVisible()
		{
			return gameObject.activeSelf;
		}

		public ConnectBattleRequester GetConnectBattleRequester()
		{
			return connectBattleRequester;
		}

		public void CloseChatWindow()
		{
			if (window != null)
			{
				window.SetActive(false);
			}
		}

		/// <summary>
		/// Opens the conversation with one player and asks the server for its log.
		/// </summary>
		public void OpenPrivateChat(int _playerId)
		{
			privateTargetId = _playerId.ToString();
			currentRoomId = string.Empty;
			OpenWindow();
			if (xmpp != null && isConnected)
			{
				xmpp.RequestOwnLog(privateTargetId);
				xmpp.RequestUpdateReadTime(privateTargetId, false);
			}
		}

		/// <summary>
		/// Enters the room of a connect battle, leaving the previous one, and opens it.
		/// </summary>
		public void OpenConnectChat(string _roomId)
		{
			ChangeRoom(ref connectRoomId, _roomId);
			privateTargetId = string.Empty;
			currentRoomId = _roomId;
			OpenWindow();
		}

		public void SendMessageInviteGuild(string _toId, string _guildId, string _message)
		{
			if (xmpp == null || !isConnected)
			{
				return;
			}
			xmpp.SendDirectMessage(_toId, _message, LINK_INVITE_GUILD + _guildId);
		}

		public void SendChatNicknameAndAvatar(string _nickname, byte[] _photo, string _avatarId)
		{
			if (xmpp == null || !isConnected)
			{
				return;
			}
			xmpp.SendOwnVcard(_nickname, _photo, _avatarId);
		}

		/// <summary>
		/// Send button: the typed text goes to the open conversation.
		/// </summary>
		public void OnPressSend()
		{
			if (inputMessage == null || string.IsNullOrEmpty(inputMessage.text) || xmpp == null || !isConnected)
			{
				return;
			}
			SoundPlayer.Instance.PlayButtonOK();
			if (!string.IsNullOrEmpty(privateTargetId))
			{
				xmpp.SendDirectMessage(privateTargetId, inputMessage.text);
			}
			else if (!string.IsNullOrEmpty(currentRoomId))
			{
				xmpp.SendRoomMessage(currentRoomId, inputMessage.text);
			}
			inputMessage.text = string.Empty;
		}

		private void OpenWindow()
		{
			SetVisible(true);
			if (window != null)
			{
				window.SetActive(true);
			}
			ShowContents();
		}

		private void ChangeWorldChannel(string _channel)
		{
			ChangeRoom(ref worldRoomId, XMPPWrapper.ROOM_PREFIX_WORLD + _channel);
			if (string.IsNullOrEmpty(privateTargetId))
			{
				currentRoomId = worldRoomId;
			}
		}

		/// <summary>
		/// The guild's chat room changed; an empty name means the player left the guild.
		/// </summary>
		public void ChangeGuildChatRoom(string _roomName)
		{
			ChangeRoom(ref guildRoomId, string.IsNullOrEmpty(_roomName) ? string.Empty : XMPPWrapper.ROOM_PREFIX_GUILD + _roomName);
		}

		/// <summary>
		/// Leaves the room held in _roomId and enters _newRoomId. Rooms are entered only while
		/// connected; OnConnect enters the ones set before.
		/// </summary>
		private void ChangeRoom(ref string _roomId, string _newRoomId)
		{
			if (_roomId == _newRoomId)
			{
				return;
			}
			if (xmpp != null && isConnected && !string.IsNullOrEmpty(_roomId))
			{
				xmpp.ExitRoom(_roomId);
			}
			_roomId = _newRoomId;
			if (xmpp != null && isConnected && !string.IsNullOrEmpty(_roomId))
			{
				xmpp.EnterRoom(_roomId);
			}
		}

		/// <summary>
		/// Key of the open conversation in contents.
		/// </summary>
		private string CurrentConversation
		{
			get { return string.IsNullOrEmpty(privateTargetId) ? currentRoomId : privateTargetId; }
		}

		private void ShowContents()
		{
			if (messageRoot == null || messageItemPrefab == null)
			{
				return;
			}
			foreach (Transform child in messageRoot)
			{
				Destroy(child.gameObject);
			}
			List<ChatContent> list;
			if (contents.TryGetValue(CurrentConversation, out list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					AddMessageItem(list[i]);
				}
			}
		}

		private void AddMessageItem(ChatContent _content)
		{
			ChatMessageItem item = Instantiate(messageItemPrefab);
			item.transform.SetParent(messageRoot, false);
			item.Content = _content;
			item.SetDisplayPlayer(_content.isOwnMessage);
		}

		#region XMPPListener

		public void OnConnect()
		{
			isConnected = true;
			foreach (string roomId in new string[] { worldRoomId, guildRoomId, connectRoomId })
			{
				if (!string.IsNullOrEmpty(roomId))
				{
					xmpp.EnterRoom(roomId);
				}
			}
			xmpp.RequestRoomlist();
		}

		public void OnClose()
		{
			isConnected = false;
		}

		public void OnError()
		{
			isConnected = false;
		}

		public void OnAuthError()
		{
			isConnected = false;
		}

		public void OnReceive(XMPPMessage _message)
		{
			ChatContent content = new ChatContent
			{
				AvatarIcon = _message.avatarIcon,
				AvatarFrame = _message.avatarFrame,
				ToAvatarIcon = _message.toAvatarIcon,
				ToAvatarFrame = _message.toAvatarFrame,
				Content = _message.message,
				PlayerName = _message.name,
				ToPlayerName = _message.toName,
				FromId = _message.fromId,
				ToId = _message.toId,
				dateTime = _message.dateTime,
				lastReadTime = _message.lastReadTime,
				Link = _message.link,
				isOwnMessage = _message.fromId == xmpp.PlayerId,
			};
			string key = string.IsNullOrEmpty(_message.roomId) ? content.TargetId : _message.roomId;
			List<ChatContent> list;
			if (!contents.TryGetValue(key, out list))
			{
				list = new List<ChatContent>();
				contents.Add(key, list);
			}
			list.Add(content);

			if (key == CurrentConversation && messageRoot != null && messageItemPrefab != null)
			{
				AddMessageItem(content);
			}
		}

		#endregion
	}
}
