/*
 * Shows an 860x500 popup with a character list built from the given characters and forwards taps
 * and long presses to the caller. A tap plays the OK sound, calls onClick and closes the popup. A
 * long press plays the sound and calls onLongPress, and the popup stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

namespace Saga {
//キャラクター一覧を表示するポップアップ
public class CharacterListPopup : Popup {
	[SerializeField]
	public Text title;
	

	//ポップアップの作成
	public static CharacterListPopup Show(System.Action<Character> onClick, System.Action<Character> onLongPress,  List<Character> _characters = null) {
		// サイズは、ユーザプロフィールに合わせている。
		CharacterListPopup popup = Popup.Create(860, 500, (_gameObject) => { return _gameObject.AddComponent<CharacterListPopup>(); }, false) as CharacterListPopup;

		popup.SetContents(onClick, onLongPress, _characters);

		return popup;
	}

	/// <summary>
	/// CharacterListPopup.
	/// </summary>
	public void SetContents(System.Action<Character> onClick, System.Action<Character> onLongPress,  List<Character> _characters) {
		GameObject popup = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/CharacterList"));
		popup.transform.SetParent(this.contents.transform, false);

		CharactersListGenerator list = popup.transform.Find("CharactersList").GetComponent<CharactersListGenerator>();
		list.Initialize(_characters);
		list.Generate(5);
        // The handlers are attached after Generate has built the list entries.
        list.onClick += (Character _character) =>
        {
			SoundPlayer.Instance.PlayButtonOK();

			// Called without a null check, so callers must pass a handler; it runs before Hide.
			onClick(_character);
			Hide();
        };
		list.onLongPress += (Character _character) =>
        {
			SoundPlayer.Instance.PlayButtonOK();

			// Also called unchecked; a long press does not close the popup.
			onLongPress(_character);
        };
	}
} // class
} // namespace Saga
