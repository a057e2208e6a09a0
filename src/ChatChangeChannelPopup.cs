/*
 * Wraps the world-channel list in a popup. Awake starts loading the list's prefab; once it
 * arrives, an instance is created under the popup contents with the channel passed to Show. Hiding
 * the popup also disposes that list, which unregisters its packet handler.
 */
using System.Collections;
using UnityEngine;

namespace Saga
{
public class ChatChangeChannelPopup : Popup {
	ChatWorldChannels worldChannels;
	/// <summary>
	/// Stays "0" unless Show sets it; the list view waits for as long as its channel is "0".
	/// </summary>
	string worldChannel = "0";

	public static ChatChangeChannelPopup Show(Transform _parent, string _worldChannel) {
		ChatChangeChannelPopup popup = Create(1000f, 600f, (go) => go.AddComponent<ChatChangeChannelPopup>(), false) as ChatChangeChannelPopup;
		popup.worldChannel = _worldChannel;
		popup.transform.SetParent(_parent, false);
		return popup;
	}

	protected override void Awake() {
		base.Awake();
		transform.SetParent(transform.parent);
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize() {
		bool isLoading = true;
		GameObject channelsOp = null;

		ResourceManager.Instance.GetAssetBundle("Additional/UI/Chat/WorldChannels", AssetType.COMMON, true, (asset) => {
			channelsOp = asset as GameObject;
			isLoading = false;
		});

		while (isLoading) {
			yield return null;
		}

		worldChannels = ((GameObject)Instantiate(channelsOp)).GetComponent<ChatWorldChannels>();
		worldChannels.worldChannel = worldChannel;
		worldChannels.transform.SetParent(contents.transform, false);
	}

	public override void Hide() {
		base.Hide();
		if (worldChannels != null) {
			worldChannels.Dispose();
		}
	}

	public void Close(bool _playSE = true) {
		if (_playSE) {
			SoundPlayer.Instance.PlayButtonCancel();
		}
		Hide();
	}
}
}
