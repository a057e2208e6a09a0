/*
 * Opens a popup that shows every equipment preset of one character. Show creates the popup shell
 * and parents it, and the body prefab is loaded asynchronously from a resource path. The popup
 * becomes active only after that body has been instantiated and initialised, and it hides itself
 * at once if the resource does not exist.
 */
using System;
using UnityEngine;

namespace Saga.Characters
{
	public class CharacterEquipmentPresetsPopup : Popup
	{
		private const string popupPrefabPath = "Additional/UI/Popup/CharacterEquipmentPresets";

		public static CharacterEquipmentPresetsPopup Show(Transform _parent, int _characterId, Action<EquipmentIcon, Equipment> _onLongPress)
		{
			// The popup is created at 843 by 650, and the factory delegate attaches this component
			// to the new GameObject so the cast result is this type.
			CharacterEquipmentPresetsPopup characterEquipmentPresetsPopup = Popup.Create(843f, 650f, (GameObject _gameObject) => _gameObject.AddComponent<CharacterEquipmentPresetsPopup>(), false) as CharacterEquipmentPresetsPopup;
			characterEquipmentPresetsPopup.SetContents(_characterId, _onLongPress);
			characterEquipmentPresetsPopup.transform.SetParent(_parent, false);
			return characterEquipmentPresetsPopup;
		}

		private void SetContents(int _characterId, Action<EquipmentIcon, Equipment> _onLongPress)
		{
			if (!Singleton<ResourceManager>.Instance.IsExist(popupPrefabPath))
			{
				this.Hide();
				return;
			}
			// The load finishes later, so the popup may have been destroyed or hidden by then.
			Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, delegate(UnityEngine.Object _obj)
			{
				// Uses Unity's overloaded null check, which also catches a destroyed popup, and
				// ignores a missing or non-GameObject asset.
				if (this == null || this.contents == null || _obj == null || (_obj as GameObject) == null)
				{
					return;
				}
				CharacterEquipmentPresetsPopupUIView component = UnityEngine.Object.Instantiate(_obj as GameObject).GetComponent<CharacterEquipmentPresetsPopupUIView>();
				component.transform.SetParent(this.contents.transform, false);
				component.Initialize(_characterId, _onLongPress);
				// Activation happens last, so the popup never appears with an empty body.
				base.SetActivePopup(true);
			}, false);

		}

		public void PressHide()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			this.Hide();
		}
	}
}
