/*
 * Builds character icons by instantiating the "Common/IconChara" prefab, adding the requested icon
 * component to the new instance and initializing it. The overloads chain: the callback version
 * calls the popup version, which calls the generic creator. Each level returns null when the level
 * below returned null.
 */
using UnityEngine;

namespace Saga {
	public static class CharacterHelper {
		/// <summary>
		/// The icon component is added at runtime to the fresh instance, so the prefab itself does
		/// not carry it.
		/// </summary>
		private static T CreateIcon<T>() where T : CharacterRawIcon {
			GameObject prefab = Resources.Load<GameObject>("Common/IconChara");
			GameObject dungeonChara = Object.Instantiate(prefab) as GameObject;
			T dc = dungeonChara.AddComponent<T>();
			if (dc == null)
				return null;
			return dc;
		}

		/// <summary>
		/// キャラクターアイコンを生成する
		/// </summary>
		/// <returns>生成したCharacterIcon/失敗時null</returns>
		public static CharacterRawIcon CreateIcon(Character _chara, CharacterRawIcon.DefineParts _defParts) {
			// Initialize runs only after the component exists on the new object.
			var icon = CreateIcon<CharacterRawIcon>();
			if (icon == null)
				return null;
			icon.Initialize(_chara, _defParts);
			return icon;
		}

		/// <summary>
		/// キャラクターアイコンを生成する
		/// </summary>
		/// <returns>生成したCharacterIcon/失敗時null</returns>
		public static CharacterIcon CreateIcon(Character _chara, CharacterRawIcon.DefineParts _defParts, bool _isPopup) {
			var icon = CreateIcon<CharacterIcon>();
			if (icon == null)
				return null;
			icon.Initialize(_chara, _defParts, _isPopup);
			return icon;
		}

		/// <summary>
		/// キャラクターアイコンを生成する
		/// </summary>
		/// <returns>生成したCharacterIcon/失敗時null</returns>
		public static CharacterIcon CreateIcon(Character _chara, CharacterRawIcon.DefineParts _defParts, CharacterIcon.NotifyClicked _clicked, bool _isPopup = false) {
			// _isPopup defaults to false here.
			var icon = CreateIcon(_chara, _defParts, _isPopup);
			if (icon == null)
				return null;
			// The click callback is attached after Initialize has run.
			icon.notifyClicked = _clicked;
			return icon;
		}
	}
}
