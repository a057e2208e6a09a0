/*
 * Asks for a direct-message target in a small popup. After the prefab bundle loads, its instance
 * is placed under the popup contents and its button is wired to commit. Committing passes the text
 * of the first InputField under the popup to the callback given to Show, then hides the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
public class ChatSelectToDirectMessage : Popup {
	System.Action<string> commitCallback;

	public static ChatSelectToDirectMessage Show(Transform _parent, System.Action<string> _commitCallback) {
		ChatSelectToDirectMessage popup = Create(500f, 200f, (go) => go.AddComponent<ChatSelectToDirectMessage>(), false) as ChatSelectToDirectMessage;
		popup.commitCallback = _commitCallback;
		popup.transform.SetParent(_parent, false);
		return popup;
	}

	protected override void Awake() {
		base.Awake();
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize() {
		bool isLoading = true;
		GameObject selectToDirectMessageOp = null;

		ResourceManager.Instance.GetAssetBundle("Additional/UI/Chat/SelectToDirectMessage", AssetType.COMMON, true, (asset) => {
			selectToDirectMessageOp = asset as GameObject;
			isLoading = false;
		});

		while (isLoading) {
			yield return null;
		}

		GameObject selectToDirectMessage = ((GameObject)Instantiate(selectToDirectMessageOp));
		selectToDirectMessage.transform.SetParent(contents.transform, false);

		// Only the first Button found under the instance gets the listener.
		selectToDirectMessage.GetComponentInChildren<Button>().onClick.AddListener(OnCommit);
	}

	void OnCommit() {
		commitCallback(GetComponentInChildren<InputField>().text);
		Hide();
	}
}
}
