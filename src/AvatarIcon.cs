using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// A player's avatar: a character face in a frame. The icon id is the face's unique id,
	/// character id * 100 + display level, as AvatarListGenerator.AvatarFaceData makes it.
	/// </summary>
	public class AvatarIcon : IconBase
	{
		[SerializeField]
		private Image faceImage;
		[SerializeField]
		private Image frameImage;
		[SerializeField]
		private GameObject goNPC;

		public int iconId { get; private set; }
		public int iconFrameId { get; private set; }
		public int playerId { get; private set; }

		public void Initialize(int _iconId, int _iconFrameId, int _playerId)
		{
			playerId = _playerId;
			SetFaceImage(_iconId);
			SetFrameImage(_iconFrameId);
		}

		/// <summary>
		/// A null action clears the click.
		/// </summary>
		public void SetClickAction(UnityAction<AvatarIcon> _action)
		{
			clickAction = _action == null ? (UnityAction)null : () => _action(this);
		}

		public void SetLongPressedAction(UnityAction<AvatarIcon> _action)
		{
			longPressedAction = _action == null ? (UnityAction)null : () => _action(this);
		}

		public void SetFaceImage(int _iconId)
		{
			SetFaceImage(_iconId, Color.white);
		}

		/// <summary>
		/// Shows the face of _iconId tinted _color; while its sprite loads the face is transparent.
		/// </summary>
		public void SetFaceImage(int _iconId, Color _color)
		{
			iconId = _iconId;
			int characterId = _iconId / 100;
			int displayLevel = _iconId % 100;
			if (characterId == 0)
			{
				faceImage.sprite = null;
				faceImage.color = _color;
				return;
			}

			var iconPath = Character.GetIconPath(characterId, displayLevel);
			if (Singleton<ResourceManager>.Instance.GetLoadingState(iconPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
			{
				faceImage.sprite = Singleton<ResourceManager>.Instance.FetchCharacterIcon(characterId, displayLevel);
				faceImage.color = _color;
			}
			else
			{
				var color = _color;
				color.a = 0.0f;
				faceImage.color = color;
				Singleton<ResourceManager>.Instance.LoadCharacterIcon(characterId, displayLevel, _sprite =>
				{
					// A face set again while this one loaded wins.
					if (iconId != _iconId)
					{
						return;
					}
					faceImage.sprite = _sprite;
					faceImage.color = _color;
				});
			}
		}

		/// <summary>
		/// The frame comes from the character frame sheet, loaded first when it is not yet.
		/// </summary>
		public void SetFrameImage(int _iconFrameId)
		{
			iconFrameId = _iconFrameId;
			Singleton<ResourceManager>.Instance.GetAssetBundle(ResourceManager.GetCharacterFrameAssetPath(), AssetType.SPRITESHEET, false, (UnityEngine.Object _res) =>
			{
				// A frame set again while this one loaded wins.
				if (this == null || iconFrameId != _iconFrameId)
				{
					return;
				}
				frameImage.sprite = Singleton<ResourceManager>.Instance.FetchCharacterFrame(_iconFrameId);
			});
		}

		/// <summary>
		/// A null material gives the face back its default look.
		/// </summary>
		public void SetFaceMaterial(Material _material)
		{
			faceImage.material = _material;
		}

		public void SetNPC(bool _isNpc)
		{
			goNPC.SetActive(_isNpc);
		}
	}
}
