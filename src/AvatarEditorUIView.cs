using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Avatar picker: the faces of the owned characters in a grid, the current one checked. Submit
	/// sends the chosen face to the server and, once it agrees, puts it on the player and the icon.
	/// </summary>
	public class AvatarEditorUIView : MonoBehaviour, System.IDisposable
	{
		private const int COLUMN_COUNT = 5;

		[SerializeField] private AvatarListGenerator generator;

		private AvatarEditorPopup popup;
		private AvatarIcon avatarIcon;
		private UIAvatarPanel selectedPanel;
		private int selectedIconId;
		private SessionBase.EventHandler packetDispatchHandler;

		public void Show(AvatarEditorPopup _popup, AvatarIcon _avatarIcon)
		{
			popup = _popup;
			avatarIcon = _avatarIcon;
			selectedIconId = _avatarIcon.iconId;

			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler<AvatarEditorUIView>(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}

			generator.onClick += (UIAvatarPanel _panel, AvatarListGenerator.AvatarFaceData _data) =>
			{
				// Faces the player does not own cannot be chosen.
				if (!_data.Has)
				{
					SoundPlayer.Instance.PlayButtonCancel();
					return;
				}
				SoundPlayer.Instance.PlayButtonOK();
				if (selectedPanel != null)
				{
					selectedPanel.EnableCheck(false);
				}
				_panel.EnableCheck(true);
				selectedPanel = _panel;
				selectedIconId = _data.uniqueId;
			};

			// Panels are reused while scrolling, so the check follows the chosen face.
			generator.onPostUpdateItem += (UIAvatarPanel _panel, AvatarListGenerator.AvatarFaceData _data) =>
			{
				bool isSelected = _data.uniqueId == selectedIconId;
				_panel.EnableCheck(isSelected);
				if (isSelected)
				{
					selectedPanel = _panel;
				}
				else if (selectedPanel == _panel)
				{
					selectedPanel = null;
				}
			};

			generator.Generate(COLUMN_COUNT);
		}

		/// <summary>
		/// Sends the chosen face; with the current face still chosen the popup just closes.
		/// </summary>
		public void OnSubmit()
		{
			SoundPlayer.Instance.PlayButtonOK();
			if (selectedIconId == avatarIcon.iconId)
			{
				Hide();
				return;
			}

			LoadingManager.Instance.ShowLoading(1.0f);
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_CHANGE_ICON, new Dictionary<string, object>()
			{
				{ "icon_id", selectedIconId },
			}));
		}

		[PacketDispatch(PacketConst.PK_PLAYER_CHANGE_ICON)]
		public PacketResult ReceiveChangeIcon(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();
			if (!_msg.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}

			// The icon changes first, since the player's listeners read it.
			avatarIcon.SetFaceImage(selectedIconId);
			GameManager.GetPlayer().SetIconId(selectedIconId);
			Hide();
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Stops listening to the server and closes the popup.
		/// </summary>
		public void Hide()
		{
			Dispose();
			popup.BaseHide();
		}

		public void Dispose()
		{
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
