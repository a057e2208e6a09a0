/*
 * Shows one row in the chat partner list, with the partner's guild and last play time. The parent
 * view holds the selection through PlayerId and SelectedPartner. UpdateSelectedFrame shows this
 * row's frame only when the parent's PlayerId matches this row's player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ChatPartnerItem : OtherPlayerBaseView
	{

		[SerializeField]
		private ChatPartnerListUIView parent;
		[SerializeField]
		private Transform selectedFrame;
		[SerializeField]
		private I18nText guildName;
		[SerializeField]
		private StyledText lastPlayTime;

		public void Initialize( FriendRequester _requester, OtherPlayer _other )
		{
			base.Initialize( _requester, _other, true );

			// A guildId greater than 0 means the player is in a guild, and the name fills the
			// template.
			if ( 0 < _other.guildId ) {
				string text = I18n.Instance.t( "chat_partner_guild_name", "chat" );
				this.guildName.text = string.Format( text, _other.guildName );
			}
			else {
				this.guildName.text = I18n.Instance.t( "chat_partner_guild_none", "chat" );
			}

			this.lastPlayTime.text = _other.lastPlayTime;
		}


		public void SelectPlayer()
		{
			// Without a parent the click changes nothing; UpdateSelectedFrame does not make this
			// check.
			if ( this.parent != null ) {
				this.parent.PlayerId = this.otherPlayer.playerId;
				this.parent.SelectedPartner = this;
			}
		}

		public void UpdateSelectedFrame()
		{
			this.selectedFrame.gameObject.SetActive( this.parent.PlayerId == this.otherPlayer.playerId );
		}

		public void SetSelectedFrame( bool _selected )
		{
			this.selectedFrame.gameObject.SetActive( _selected );
		}

		/// <summary>
		/// Opens the player info under ChatRoot and passes the cached player data along.
		/// </summary>
		protected override void ShowPlayerInformation( AvatarIcon _icon )
		{
			var playerId = this.otherPlayer.playerId;
			PlayerInformation.Show( playerId, PlayerInformation.InformationType.PLAYER, ChatRoot.Instance.transform, this.otherPlayer );
		}
	}
}
