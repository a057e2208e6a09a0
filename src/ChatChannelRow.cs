/*
 * Fills one row of an infinite-scroll list of world chat channels, with each child of the row
 * being one channel cell. UpdateItem asks ChatWorldChannels for the channel number at each cell
 * and hides cells that have none. For each shown cell it marks the current channel, sets the
 * label, locale and room state, and wires the button to send a channel-change request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
public class ChatChannelRow : UnityEngine.EventSystems.UIBehaviour, InfiniteScrolls.Item {

	[SerializeField] private ChatWorldChannels channels;

	public void UpdateItem( int count )
	{
		int index = 0;

		foreach ( Transform child in this.transform ) {
			// The row number times the cell count gives the first slot of the row: row 2 with 4
			// cells asks for slot 8 at indices 0 to 3.
			var number = this.channels.CountToChannel( count * this.transform.childCount, index++ );
			if ( string.IsNullOrEmpty( number ) ) {
				child.gameObject.SetActive( false );
				continue;
			}
			child.gameObject.SetActive( true );

			
			var channelNo = number.ToString();

			this.SetSelectedFrame( child, channelNo == this.channels.worldChannel );

			child.GetComponentInChildren<Text>().text = string.Format("频道{0}", channelNo );

			var localeId = this.channels.GetRoomOption( "locale_id", channelNo );
			var locale = I18n.Instance.GetOmissionTextFromLocaleId( localeId );
			if ( locale == string.Empty ) {
				child.GetComponent<ChangeChannelData>().locale.gameObject.SetActive( false );
			}

			// The Animator's "State" is set from the room state, which must parse as an int or
			// this throws; while a page loads there is no state and the Animator keeps its own.
			var roomState = this.channels.GetRoomState( channelNo );
			if ( roomState != null ) {
				child.GetComponentInChildren<Animator>().SetInteger( "State", int.Parse( roomState ) );
			}

			var button = child.GetComponentInChildren<Button>();
			// Cells are reused as the list scrolls, so old handlers are removed before the current
			// channel's handler is added.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener( ChangeChannel( channelNo ) );
		}
	}

	/// <summary>
	/// Shows or hides every image named "SelectedFrame" under the cell, including inactive ones.
	/// </summary>
	private void SetSelectedFrame( Transform _child, bool _active )
	{
		foreach ( Image image in _child.GetComponentsInChildren<Image>( true ) ) {
			if ( image.name == "SelectedFrame" ) {
				image.gameObject.SetActive( _active );
			}
		}
	}

	/// <summary>
	/// Returns a click handler that captures the channel. It shows the loading overlay, which
	/// ChatChannelSelector hides when the reply arrives, and sends the channel number parsed as an
	/// int.
	/// </summary>
	private static UnityEngine.Events.UnityAction ChangeChannel( String _channel )
	{
		return () => {
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading( 1f );
			Network.Instance.GameServer.Send(
				PacketMessage.Create( PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL, new Dictionary<string, object>() { { "channel_id", int.Parse( _channel ) } }, 30 )
			);
		};
	}
}

} // Saga
