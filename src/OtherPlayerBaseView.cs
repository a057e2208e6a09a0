/*
 * Base MonoBehaviour for a view of another player: name, level, follow/follower/block icons,
 * avatar icon, and follow and block buttons. Initialize binds it to an OtherPlayer, registers it
 * as that player's notify listener and wires the buttons to a FriendRequester, asking for
 * confirmation before unfollowing or blocking. The view also implements
 * OtherPlayer.IChangeStateListener. Its ChangeFollow and ChangeBlock refresh icons and button
 * styles and can run callbacks set by the owner. Each setter returns early when its UI object is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Saga;

namespace Saga
{
	/// <summary>
	/// プレーヤー表示用の基底クラス
	/// ・プレーヤーアイコンのクリックイベント（詳細へ）は継承先の独自仕様
	/// </summary>
	public abstract class OtherPlayerBaseView : MonoBehaviour, OtherPlayer.IChangeStateListener, NotifyHandler.INotifyListener
	{
		#region SerializeFields
		[SerializeField]
		private Text playerNameText;
		[SerializeField]
		private Text playerLevelText;
		[SerializeField]
		protected GameObject followIcon;
		[SerializeField]
		protected GameObject followerIcon;
		[SerializeField]
		protected GameObject blockIcon;
		[SerializeField]
		private GameObject playerIconEmitter;
		[SerializeField]
		private GameObject guildIconEmitter;
		[SerializeField]
		private Button followButton;
		[SerializeField]
		private Button blockButton;
		[SerializeField]
		private Sprite spriteFollowButton;
		[SerializeField]
		private Sprite spriteUnfollowButton;
		[SerializeField]
		private Sprite spriteBlockButton;
		[SerializeField]
		private Sprite spriteUnblockButton;
		[SerializeField]
		private Image iconFollowButton;
		[SerializeField]
		private Image iconBlockButton;
		[SerializeField]
		private Sprite spriteIconFollowButton;
		[SerializeField]
		private Sprite spriteIconUnfollowButton;
		[SerializeField]
		private Sprite spriteIconBlockButton;
		[SerializeField]
		private Sprite spriteIconUnblockButton;
		#endregion

		/// <summary>
		/// The player currently shown. Its notify listener is released when another player is bound
		/// or the view is destroyed.
		/// </summary>
		protected OtherPlayer otherPlayer;
		/// <summary>
		/// Label colors for the buttons; the gray one marks the already-following or
		/// already-blocked state.
		/// </summary>
		StyledText.COLORS colorTextGray = StyledText.COLORS.STYLE_A;
		StyledText.COLORS colorTextWhite = StyledText.COLORS.STYLE_C;

		private UnityEngine.Events.UnityAction unblockCallback;
		private UnityEngine.Events.UnityAction unfollowCallback;

		/// <summary>
		/// Created once by SetPlayerAvator and reused on later Initialize calls.
		/// </summary>
		private GameObject playerIcon;

		/// <summary>
		/// Read by SetPlayerAvator only when the icon is first created, so a subclass must set it
		/// before the first Initialize for it to take effect.
		/// </summary>
		protected bool enableClick = false;

		public virtual void Initialize(FriendRequester _requester, OtherPlayer _other, bool _isDetail = true)
		{
			// A reused view releases the previous player's listener first so it does not stay
			// attached to two players.
			if (this.otherPlayer != null)
			{
				this.otherPlayer.DisposeNotifyListener();
			}
			this.otherPlayer = _other;
			// The earlier player's listener is released above; the current one is released in
			// OnDestroy.
			this.otherPlayer.AddNotifyListener(this);

			var player = _other;

			SetPlayerName(player.name);
			SetPlayerLevel(player.level);
			ActivateFollowIcon(player.state.follow);
			ActivateFollowerIcon(player.state.follower);
			ActivateBlockIcon(player.state.block);

			// フォローボタン処理設定.
			if (followButton != null)
			{
				// Clearing before adding keeps a reinitialized view from stacking handlers, where
				// one tap would call the requester once per Initialize.
				followButton.onClick.RemoveAllListeners();
				followButton.onClick.AddListener(GetFollowButtonEvent(_requester, this.otherPlayer));
				ChangeFollowButtonStyle(this.otherPlayer.state.follow);
			}

			// ブロックボタン処理設定.
			if (blockButton != null)
			{
				blockButton.onClick.RemoveAllListeners();
				blockButton.onClick.AddListener(GetBlockButtonEvent(_requester, this.otherPlayer));
				ChangeBlockButtonStyle(this.otherPlayer.state.block);
			}

			ActivateFollowAndBlockButton(this.otherPlayer);

			// アバター.
			SetPlayerAvator(player, _isDetail);
			// ギルドアイコン.
			SetGuildIcon(player);
		}

		
		/// <summary>
		/// プレイヤーアバターをセットします.
		/// </summary>
		/// <param name="_other">対象プレイヤー</param>
		/// <param name="_isDetail">詳細な情報からアバターを作成する場合はtrue</param>
		private void SetPlayerAvator(OtherPlayer _other, bool _isDetail)
		{
			if (playerIconEmitter == null)
			{
				return;
			}

			// Example: the first Initialize builds a new icon. A second Initialize with another
			// player keeps the same GameObject and only reloads its icon, frame and player id.
			if (playerIcon == null)
			{
				AvatarIcon avatarIcon = null;
				if (_isDetail)
				{
					// With _isDetail and enableClick, both handler slots of CreateIcon get
					// ShowPlayerInformation. With _isDetail alone, only the second slot does, and
					// without _isDetail neither does.
					avatarIcon = (enableClick) ? AvatarHelper.CreateIcon(_other, ShowPlayerInformation, ShowPlayerInformation) : AvatarHelper.CreateIcon(_other, null, ShowPlayerInformation);
				}
				else
				{
					avatarIcon = AvatarHelper.CreateIcon(_other, null, null);
				}
				playerIcon = avatarIcon.gameObject;
			}
			else
			{
				AvatarIcon avatarIcon = playerIcon.GetComponent<AvatarIcon>();
				if (avatarIcon != null)
				{
					avatarIcon.Initialize(_other.iconId, _other.iconFrameId, _other.playerId);
				}
			}

			// worldPositionStays false keeps the icon's local layout under the emitter instead of
			// its world position.
			playerIcon.transform.SetParent(playerIconEmitter.transform, false);
		}

		/// <summary>
		/// プレイヤー詳細を表示する.
		/// </summary>
		protected virtual void ShowPlayerInformation(AvatarIcon _icon)
		{
			// Opens the detail for the icon's player id, not otherPlayer, under the scene object
			// named UIRoot.
			PlayerInformation.Show(_icon.playerId, PlayerInformation.InformationType.PLAYER, UnityEngine.GameObject.Find("UIRoot").transform);
		}
		
		/// <summary>
		/// ギルドアイコンを設定します.
		/// </summary>
		/// <param name="_other">対象プレイヤー</param>
		private void SetGuildIcon(OtherPlayer _other)
		{
			if (_other.guildId == 0 || guildIconEmitter == null || GameManager.GetPlayer().guildId != _other.guildId)
			{
				return;
			}
		}

		private void SetPlayerName(string _name)
		{
			if (playerNameText == null)
			{
				return;
			}

			playerNameText.text = _name;
		}

		private void SetPlayerLevel(int _level)
		{
			if (playerLevelText == null)
			{
				return;
			}

			// Example: for level 12, the {0} placeholder in the localized string becomes 12.
			playerLevelText.text = I18n.Instance.t("lv_with_param").Replace("{0}", _level.ToString());
		}

		public virtual void ActivateFollowIcon(bool _follow)
		{
			if (followIcon == null)
			{
				return;
			}

			followIcon.SetActive(_follow);
		}

		public virtual void ActivateFollowerIcon(bool _follower)
		{
			if (followerIcon == null)
			{
				return;
			}

			followerIcon.SetActive(_follower);
		}

		public virtual void ActivateBlockIcon(bool _block)
		{
			if (blockIcon == null)
			{
				return;
			}

			blockIcon.SetActive(_block);
		}

		/// <summary>
		/// _isFollow true means the player is already followed, so the button shows the unfollow
		/// sprite, text and gray color; false shows the follow variant in white.
		/// </summary>
		public virtual void ChangeFollowButtonStyle(bool _isFollow)
		{
			if (followButton == null)
			{
				return;
			}
			var imgBtn = followButton.GetComponent<Image>();
			if (imgBtn != null)
			{
				imgBtn.sprite = _isFollow ? spriteUnfollowButton : spriteFollowButton;
			}

			var txt = followButton.GetComponentInChildren<StyledText>();
			if (txt != null)
			{
				txt.text = _isFollow ? I18n.Instance.t("unfollow") : I18n.Instance.t("btn_follow");
				if (_isFollow)
				{
					txt.SetColor(colorTextGray);
				}
				else
				{
					txt.SetColor(colorTextWhite);
				}
			}

			if (iconFollowButton != null)
			{
				iconFollowButton.sprite = (_isFollow) ? spriteIconUnfollowButton : spriteIconFollowButton;
			}
		}

		/// <summary>
		/// Same scheme as the follow button: true shows the unblock sprite, text and gray color,
		/// and false shows the block variant in white.
		/// </summary>
		public virtual void ChangeBlockButtonStyle(bool _isBlock)
		{
			if (blockButton == null)
			{
				return;
			}
			var imgBtn = blockButton.GetComponent<Image>();
			if (imgBtn != null)
			{
				imgBtn.sprite = _isBlock ? spriteUnblockButton : spriteBlockButton;
			}

			var txt = blockButton.GetComponentInChildren<StyledText>();
			if (txt != null)
			{
				txt.text = _isBlock ? I18n.Instance.t("unblock") : I18n.Instance.t("btn_block");
				if (_isBlock)
				{
					txt.SetColor(colorTextGray);
				}
				else
				{
					txt.SetColor(colorTextWhite);
				}
			}

			if (iconBlockButton != null)
			{
				iconBlockButton.sprite = (_isBlock) ? spriteIconUnblockButton : spriteIconBlockButton;
			}
		}

		private void ActivateFollowAndBlockButton(OtherPlayer _other)
		{
			// Compares player ids, so both buttons are hidden when the shown player is the local
			// player.
			bool ok = (GameManager.GetPlayer().playerId != _other.playerId);
			if(followButton != null)
			{
				followButton.gameObject.SetActive(ok);
			}
			if(blockButton != null)
			{
				blockButton.gameObject.SetActive(ok);
			}
		}

		private UnityEngine.Events.UnityAction GetFollowButtonEvent(FriendRequester _requester, OtherPlayer _otherPlayer)
		{
			// The delegate reads state.follow at tap time, not at Initialize, so the same listener
			// switches between follow and unfollow as the state changes.
			return delegate ()
			{
				SoundPlayer.Instance.PlayButtonOK();
				if (_otherPlayer.state.follow)
				{
					Saga.MessageWithTitleBox.ShowTitleBox(
						I18n.Instance.t("confirm_unfollow_message")
						, I18n.Instance.t("confirm_unfollow_header")
						, delegate(object sender, Saga.MessageBoxConst.MsgBoxResult result)
						{
							if (result == Saga.MessageBoxConst.MsgBoxResult.OK)
							{
								_requester.SendUnFollow(_otherPlayer);
							}
						}
						, TextAnchor.UpperCenter
						, Saga.MessageBoxConst.MsgBoxButton.OK_CANCEL
					);
				}
				else
				{
					// Example: with followLimit 50 and followNum 50, the tap only shows the
					// cannot-follow message; with followNum 49, the request is sent.
					// ReceiveFollowCount keeps these numbers current.
					if (GameManager.GetPlayer().followLimit <= GameManager.GetPlayer().followNum)
					{
						MessageBox.Show(I18n.Instance.t("confirm_cannot_follow_body"));
					}
					else
					{
						_requester.SendFollow(_otherPlayer);
					}
				}
			};
		}

		private UnityEngine.Events.UnityAction GetBlockButtonEvent(FriendRequester _requester, OtherPlayer _otherPlayer)
		{
			return delegate ()
			{
				SoundPlayer.Instance.PlayButtonOK();
				if (_otherPlayer.state.block)
				{
					// Unblocking is sent without confirmation. Only blocking asks first, with the
					// player's name formatted into the message.
					_requester.SendUnBlock(_otherPlayer);
				}
				else
				{
					Saga.MessageBox.Show(
						string.Format(I18n.Instance.t("confirm_block_message"), _otherPlayer.name)
						, null
						, delegate(object sender, Saga.MessageBoxConst.MsgBoxResult result)
						{
							if (result == Saga.MessageBoxConst.MsgBoxResult.OK)
							{
								_requester.SendBlock(_otherPlayer, true);
							}
						}
						, TextAnchor.UpperCenter
						, Saga.MessageBoxConst.MsgBoxButton.OK_CANCEL
					);
				}
			};
		}

		// IChangeStateListenerの実装.
		void OtherPlayer.IChangeStateListener.ChangeFollow(bool _follow)
		{
			ActivateFollowIcon(_follow);
			ChangeFollowButtonStyle(_follow);
			// unfollowCallback runs only when the flag turns false, not when a follow is set.
			if (!_follow && unfollowCallback != null)
			{
				unfollowCallback();
			}
		}
		void OtherPlayer.IChangeStateListener.ChangeFollower(bool _follower)
		{
			ActivateFollowerIcon(_follower);
		}
		void OtherPlayer.IChangeStateListener.ChangeBlock(bool _block)
		{
			ActivateBlockIcon(_block);
			ChangeBlockButtonStyle(_block);
			// unblockCallback likewise runs only when the block flag turns false.
			if (!_block && unblockCallback != null)
			{
				unblockCallback();
			}
		}

		private void OnDestroy()
		{
			// Releases the listener registered in Initialize when the GameObject is destroyed.
			if (otherPlayer != null)
			{
				otherPlayer.DisposeNotifyListener();
			}
		}

		/// <summary>
		/// Only one callback is kept: a new call replaces the previous one, and null disables it.
		/// </summary>
		public void SetUnblockCallback(UnityEngine.Events.UnityAction _action)
		{
			unblockCallback = _action;
		}

		public void SetUnfollowCallback(UnityEngine.Events.UnityAction _action)
		{
			unfollowCallback = _action;
		}
	}
}
