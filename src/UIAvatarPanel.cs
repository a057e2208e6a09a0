/*
 * Shows one avatar face in a selectable list. SetCharacter draws the character icon, greyed and
 * with a lock mark when the face isn't owned, and loads the icon first when it isn't ready. A
 * click passes this panel and its face data to the action set by SetClickAction. Code outside the
 * panel switches the check mark through EnableCheck.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	//-------------------------------------------------------------
	public class UIAvatarPanel : MonoBehaviour
	//-------------------------------------------------------------
	{
		/// <summary>
		/// The Image color tints the sprite, so white draws the icon as it is and the half grey
		/// darkens locked faces. The three-value constructor leaves alpha at 1.
		/// </summary>
		private static readonly Color ENABLE_COLOR = new Color(1.0f, 1.0f, 1.0f);
		private static readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f);

		[SerializeField]
		private Image image;
		[SerializeField]
		private GameObject goIconLock;
		[SerializeField]
		private GameObject goImageCheck;
		[SerializeField]
		private Button button;

		public UnityEngine.Events.UnityAction<UIAvatarPanel, AvatarListGenerator.AvatarFaceData> clickAction { get; protected set; }
		
		private bool isLock;
		private AvatarListGenerator.AvatarFaceData data;
		public void SetCharacter(AvatarListGenerator.AvatarFaceData _data)
		{
			data = _data;
			isLock = !data.Has;

			var iconPath = Saga.Character.GetIconPath(data.character.characterId, data.displayLevel);
			if (Singleton<ResourceManager>.Instance.GetLoadingState(iconPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
			{
				image.sprite = Singleton<ResourceManager>.Instance.FetchCharacterIcon(data.character.characterId, data.displayLevel);
				image.color = isLock ? DISABLE_COLOR : ENABLE_COLOR;
			}
			else
			{
				// Until the icon arrives, the image keeps the tint it will use but is fully
				// transparent, so the previous or empty sprite is not seen.
				var color = isLock ? DISABLE_COLOR : ENABLE_COLOR;
				color.a = 0.0f;
				image.color = color;
				Singleton<ResourceManager>.Instance.LoadCharacterIcon(
					data.character.characterId, 
					data.displayLevel,
					_ab =>
					{
						image.sprite = _ab;
						// The lock state is read from the field at the moment the load finishes.
						color = isLock ? DISABLE_COLOR : ENABLE_COLOR;
						image.color = color;
					});
			}

			EnableCheck(false);
			EnableIconLock(isLock);
        }

		public void EnableIconLock(bool _bool)
		{
			goIconLock.SetActive(_bool);
			// Turning the lock off hides the lock mark but leaves the current color unchanged.
			if(_bool)
			{
				image.color = DISABLE_COLOR;
			}
		}

		public void EnableCheck(bool _bool)
		{
			goImageCheck.SetActive(_bool);
		}

		public void SetClickAction(UnityEngine.Events.UnityAction<UIAvatarPanel, AvatarListGenerator.AvatarFaceData> _action)
		{
			clickAction = _action;
		}

		public void OnClick()
		{
			// Does nothing until SetClickAction has supplied an action.
			if (clickAction != null)
				clickAction(this, data);
		}

		public Button GetButton()
		{
			return button;
		}
	}
}
