/*
 * Row view for one player in the friend list, built on OtherPlayerBaseView. SetView must be called
 * before Initialize, because Initialize reads the list view's current tab and sort field to choose
 * the message line and the follow and block callbacks. On the follow tab, an unfollow removes the
 * row's data from the list. On the block tab, an unblock removes it and tells the player's follow
 * listeners that the block count dropped by one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	public class FriendListPlayerView : OtherPlayerBaseView
	{
		public enum MessageTextType
		{
			LEVEL,
			LAST_LOGIN_AT,
			TOTAL_POWER
		}

		[SerializeField]
		private Text comment;

		[SerializeField]
		private Text messageLabel;

		[SerializeField]
		private Text messageText;

		protected FriendListUIView view;

		public override void Initialize(FriendRequester _requester, OtherPlayer _other, bool _isDetail = true)
		{
			// Any notify listener on the player is removed before base initialization.
			// ShowPlayerInformation later subscribes this view to a newly fetched player.
			_other.DisposeNotifyListener();
			this.enableClick = true;
			base.Initialize(_requester, _other, _isDetail);
			this.SetComment();
			// The search tab always shows last login. Other tabs show total power only when sorted
			// by TOTAL_POWER, and last login otherwise.
			switch (this.view.typeTab)
			{
			case FriendListUIView.TypeTabGroups.SEARCH:
				this.ChangeMessageText(FriendListPlayerView.MessageTextType.LAST_LOGIN_AT);
				break;
			default:
				switch (this.view.orderField)
				{
				case FriendListUIView.OrderField.TOTAL_POWER:
					this.ChangeMessageText(FriendListPlayerView.MessageTextType.TOTAL_POWER);
					break;
				default:
					this.ChangeMessageText(FriendListPlayerView.MessageTextType.LAST_LOGIN_AT);
					break;
				}
				break;
			}
			// Only the FOLLOW and BLOCK tabs get callbacks here. On each of them, the callback for
			// the other action is left empty.
			switch (this.view.typeTab)
			{
			case FriendListUIView.TypeTabGroups.FOLLOW:
				this.SetUnfollowCallback(delegate
				{
					this.view.RemoveFriendData(_other.playerId);
				});
				this.SetUnblockCallback(delegate
				{
				});
				break;
			case FriendListUIView.TypeTabGroups.BLOCK:
				this.SetUnfollowCallback(delegate
				{
				});
				this.SetUnblockCallback(delegate
				{
					this.view.RemoveFriendData(_other.playerId);
					GameManager.GetPlayer().notify.Notify<Player.IChangeFollowListener>(delegate(Player.IChangeFollowListener _listener)
					{
						// Passing -1 lowers the block count by one for each listener.
						_listener.AddBlockNum(-1);
					});
				});
				break;
			}
		}

		private void SetComment()
		{
			// The comment and message text fields are optional on the prefab. If one is missing,
			// its update is skipped.
			if (this.comment == null)
			{
				return;
			}
			this.comment.text = this.otherPlayer.comment;
		}

		public void ChangeMessageText(FriendListPlayerView.MessageTextType _msgType)
		{
			if (this.messageText == null)
			{
				return;
			}
			string label = string.Empty;
			string value = string.Empty;
			switch (_msgType)
			{
			case FriendListPlayerView.MessageTextType.TOTAL_POWER:
				label = I18n.Instance.t("total_power", string.Empty);
				value = this.otherPlayer.totalPower.ToString();
				break;
			default:
				label = I18n.Instance.t("last_play_time", string.Empty);
				value = this.otherPlayer.lastPlayTime;
				break;
			}
			// Label and value are joined with a single space, for example the localized last-play
			// label followed by the lastPlayTime string.
			this.messageText.text = label + " " + value;
		}

		public void SetView(FriendListUIView _view)
		{
			this.view = _view;
		}

		public void ShowPlayerInformation()
		{
			SoundPlayer.Instance.PlayButtonOK();
			PlayerInformation information = new PlayerInformation();
			information.Initialize();
			// Fetches fresh data for this row's player. In the callback the temporary
			// PlayerInformation is disposed, this view subscribes to the fetched player, and the
			// info popup opens under UIRoot.
			information.GetPlayerOtherInformation(this.otherPlayer.playerId, 5, delegate(OtherPlayer otherPlayer)
			{
				information.Dispose();
				otherPlayer.AddNotifyListener(this);
				PlayerInformation.Show(this.otherPlayer.playerId, PlayerInformation.InformationType.PLAYER, GameObject.Find("UIRoot").transform, otherPlayer);
			});
		}

		public override void ChangeFollowButtonStyle(bool _isFollow)
		{
			// On the follow tab an unfollow is ignored, so the row keeps its followed style until
			// its data is removed.
			if (this.view.typeTab == FriendListUIView.TypeTabGroups.FOLLOW && !_isFollow)
			{
				return;
			}
			base.ChangeFollowButtonStyle(_isFollow);
		}

		public override void ChangeBlockButtonStyle(bool _isBlock)
		{
			// On the block tab an unblock is ignored, so the row keeps its blocked style.
			if (this.view.typeTab == FriendListUIView.TypeTabGroups.BLOCK && !_isBlock)
			{
				return;
			}
			base.ChangeBlockButtonStyle(_isBlock);
		}

		public override void ActivateFollowIcon(bool _follow)
		{
			// On the follow tab, turning the follow icon off is ignored.
			if (this.view.typeTab == FriendListUIView.TypeTabGroups.FOLLOW && !_follow)
			{
				return;
			}
			this.followIcon.SetActive(_follow);
		}

		public override void ActivateBlockIcon(bool _block)
		{
			// On the block tab, turning the block icon off is ignored.
			if (this.view.typeTab == FriendListUIView.TypeTabGroups.BLOCK && !_block)
			{
				return;
			}
			this.blockIcon.SetActive(_block);
		}
	}
}
