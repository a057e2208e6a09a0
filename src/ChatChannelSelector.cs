/*
 * Shows the current world chat channel on a button and opens the channel popup when the button is
 * clicked. Awake registers this object for packet dispatch. The Initialize coroutine waits for the
 * game server connection and then requests chat info. Both the chat info reply and the
 * channel-change reply go to ReceiveChatInto, which stores the channel, updates the label, raises
 * changeWorldChannelEvent and closes any open popup. Dispose unregisters the handler.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class ChatChannelSelector : MonoBehaviour, IDisposable
	{
		public event Action<string> changeWorldChannelEvent;

		const string CHAT_TEXT = "chat";

		[SerializeField]
		private Transform channelsPopupParent;
		[SerializeField]
		private Button channelSelector;
		[SerializeField]
		private Text channelText;

		private ChatChangeChannelPopup channelPopup;
		/// <summary>
		/// This starts non-null, so Initialize skips the localized template lookup unless the field
		/// has been cleared.
		/// </summary>
		private string selectedChannelTemplate = "频道{0}";
		private SessionBase.EventHandler packetDispatchHandler;

		public string worldChannel { get; private set; }

		void Awake()
		{
			this.channelSelector.onClick.AddListener( ShowChannelWindow );

			// With no label assigned, the first Text under the button is used, and it shows "-"
			// until a channel is known.
			if ( this.channelText == null ) {
				this.channelText = this.channelSelector.GetComponentInChildren<Text>();
				this.channelText.text = "-";
			}

			this.packetDispatchHandler = Network.Instance.GetPacketHandler( this );
			Network.Instance.RegisterPacketHandler( this.packetDispatchHandler );
		}

		public IEnumerator Initialize()
		{
			while ( !Network.Instance.GameServer.IsConnected() ) {
				yield return null;
			}

			Network.Instance.GameServer.Send( PacketMessage.Create( PacketConst.PK_CHAT_INFO, null, 30 ) );

			if ( this.selectedChannelTemplate == null ) {
				while ( !I18n.Instance.IsLoaded( CHAT_TEXT ) ) {
					yield return null;
				}

				selectedChannelTemplate = I18n.Instance.t( "chat_display_channel_number", CHAT_TEXT );
			}
		}

		void SetWorldChannel( string _channel )
		{
			this.worldChannel = _channel;
			this.DispWorldChannel();

			if ( this.changeWorldChannelEvent != null ) {
				this.changeWorldChannelEvent( this.worldChannel );
			}
		}

		void DispWorldChannel()
		{
			if ( this.selectedChannelTemplate != null ) {
				this.channelText.text = string.Format( this.selectedChannelTemplate, this.worldChannel );
			}
		}

		void ShowChannelWindow()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.channelPopup = ChatChangeChannelPopup.Show( this.channelsPopupParent, this.worldChannel );
		}

		[PacketDispatch( PacketConst.PK_CHAT_INFO )]
		[PacketDispatch( PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL )]
		public PacketResult ReceiveChatInto( IMessage _msg )
		{
			// Hides the loading overlay shown by a channel button, whatever the reply.
			LoadingManager.Instance.HideLoading();

			// A failed channel change returns SUCCESS on every path, so no failure popup appears;
			// any other failed packet returns POPUP_FAILURE.
			if ( !_msg.IsStateOK ) {
				if ( _msg.PacketType == PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL ) {
					if ( _msg.StateCode == (int)ErrorCode.BATTLE_WORLD_CHANNEL_CANT_ENTER ) {
						return PacketResult.SUCCESS;
					}
					return PacketResult.SUCCESS;
				}

				return PacketResult.POPUP_FAILURE;
			}

			this.SetWorldChannel( _msg.MessageData[ "world_room_id" ].ToString() );

			object roomCreation;
			// The optional creation count is written to the static ChatWorldChannels.maxChannel,
			// which is shared with every user of that class.
			if( _msg.MessageData.TryGetValue( "world_room_creation", out roomCreation ) ) {
				ChatWorldChannels.maxChannel = roomCreation.ToInt();
			}

			if ( this.channelPopup != null ) {
				this.channelPopup.Close( false );
			}

			return PacketResult.SUCCESS;
		}

		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler( this.packetDispatchHandler );
		}
	}
}
