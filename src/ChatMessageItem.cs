/*
 * Displays one chat message. Setting Content fills the message text, a masked player id and a
 * relative time. SetDisplayPlayer and ChangeTargetPlayer fill the avatar and name from either the
 * sender or the other party, so Content must be set first. The button methods add a Button to the
 * avatar that opens player info or a private chat.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
public class ChatMessageItem : MonoBehaviour
{
	private ChatContent chatContent;

	[SerializeField]
	private AvatarIcon avatarIcon;
	[SerializeField]
	private Text playerName;
	[SerializeField]
	private StyledText playerMessage;
	[SerializeField]
	private Text updateTime;
	[SerializeField]
	private Text playerId;

	[SerializeField]
	private GameObject charGetTextPrefab;

	private long dateTime;

	public ChatContent Content
	{
		set
		{
			chatContent = value;
			this.playerMessage.text = value.Content;
			if ( this.playerId != null ) {
				// Masks the first five characters: "123456789" shows as "[ID:*****6789]". Ids of
				// five characters or fewer show nothing.
				if ( 5 < value.TargetId.Length ) {
					this.playerId.text = string.Format( "[ID:*****{0}]", value.TargetId.Substring( 5 ) );
				}
				else {
					this.playerId.text = string.Empty;
				}
			}
			dateTime = value.dateTime;
			if ( 0L < dateTime ) {
				// Times more than 60 seconds old show an "ago" string, and anything newer shows
				// the localized "now" text.
				int spend = TimeUtil.GetSpendSeconds( TimeUtil.UtcNow, dateTime );
				this.updateTime.text = spend > 60 ? TimeUtil.SecondsToStringTimeAgo( ( spend ).ToLong(), false ) : I18n.Instance.t( "play_time_now", string.Empty );
			}
		}

		get
		{
			return chatContent;
		}
	}

	/// <summary>
	/// メッセージの表示色を設定
	/// </summary>
	public void SetTextColor(StyledText.COLORS _color)
	{
		this.playerMessage.SetColor(_color);
	}

	/// <summary>
	/// CHARGE_POINT_TEXTからリンクされた場合の表示
	/// </summary>
	public void SetLinkedMessage()
	{
		// アラート風に表示
		var alertMessage = GameObject.Instantiate(charGetTextPrefab);

		// Copies the message text into the prefab, which is then placed under the message text
		// object.
		var messageText  = alertMessage.GetComponentInChildren<Text>();
		if ( messageText != null ) {
			messageText.text = this.Content.Content;
		}

		alertMessage.transform.SetParent( this.playerMessage.transform, false );
	}

	public void SetPlayerInfoButton( string _id, Transform _parent )
	{
		int id = 0;
		// Ids that do not parse as an int add no button.
		if ( Int32.TryParse( _id, out id ) ) {
			var button = this.avatarIcon.gameObject.AddComponent<Button>();
			button.onClick.AddListener(
				() => {
					PlayerInformation.Show( id, PlayerInformation.InformationType.PLAYER, _parent );
				}
			);
		}
	}

	public void SetDirectMessageButton( string _id )
	{
		int id = 0;
		if ( Int32.TryParse( _id, out id ) ) {
			var button = this.avatarIcon.gameObject.AddComponent<Button>();
			button.onClick.AddListener(
				() => {
					ChatRoot.Instance.ChatWindow.OpenPrivateChat( id );
				}
			);
		}
	}

	public void SetDisplayPlayer( bool _target = false )
	{
		// Passing true gives the same result as ChangeTargetPlayer.
		if ( _target ) {
			avatarIcon.SetFaceImage( this.chatContent.TargetAvatarIcon );
			avatarIcon.SetFrameImage( this.chatContent.TargetAvatarFrame );
			this.playerName.text = this.chatContent.TargetName;
		}
		else {
			avatarIcon.SetFaceImage( this.chatContent.AvatarIcon );
			avatarIcon.SetFrameImage( this.chatContent.AvatarFrame );
			this.playerName.text = this.chatContent.PlayerName;
		}
	}

	public void ChangeTargetPlayer()
	{
		avatarIcon.SetFaceImage( this.chatContent.TargetAvatarIcon );
		avatarIcon.SetFrameImage( this.chatContent.TargetAvatarFrame );
		this.playerName.text = this.chatContent.TargetName;
	}
}
}
