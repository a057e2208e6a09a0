/*
 * Shows a popup listing channel groups from a ChatWorldChannels, with one panel per select option.
 * Awake starts a coroutine that loads both prefabs with a single bundle request and waits for the
 * callback. It then builds the group view and its panels. A clicked panel hands its index back to
 * the channels view, which loads that group, and the popup hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
public class ChatChangeChannelGroupPopup : Popup {
	ChatWorldChannels worldChannels;
	ChatChangeChannelGroup worldChannelGroup;

	public static ChatChangeChannelGroupPopup Show(Transform _parent, ChatWorldChannels _worldChannels) {
		ChatChangeChannelGroupPopup popup = Create(500f, 500f, (go) => go.AddComponent<ChatChangeChannelGroupPopup>(), false) as ChatChangeChannelGroupPopup;
		popup.transform.SetParent(_parent, false);
		popup.worldChannels = _worldChannels;
		return popup;
	}

	protected override void Awake() {
		base.Awake();
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize() {
		bool isLoading = true;
		GameObject popupOp = null;
		GameObject panelOp = null;

		Dictionary<string, AssetType> assets = new Dictionary<string, AssetType>() {
			{ "Additional/UI/Chat/WorldChannelGroup", AssetType.COMMON },
			{ "Additional/UI/Chat/WorldChannelGroupPanel", AssetType.COMMON },
		};

		ResourceManager.Instance.GetAssetBundle(assets, true, (name) => {
			popupOp = ResourceManager.Instance.Fetch<GameObject>("Additional/UI/Chat/WorldChannelGroup");
			panelOp = ResourceManager.Instance.Fetch<GameObject>("Additional/UI/Chat/WorldChannelGroupPanel");

			isLoading = false;
		});

		// Polls once per frame until the bundle callback clears the flag.
		while (isLoading) {
			yield return null;
		}

		worldChannelGroup = ((GameObject)Instantiate(popupOp)).GetComponent<ChatChangeChannelGroup>();
		worldChannelGroup.transform.SetParent(contents.transform, false);
		Transform panelParent = worldChannelGroup.Content.transform;
		for (int i = 0; i < worldChannels.selectOptions.Count; i++) {
			ChatWorldChannelGroupPanel panel = ((GameObject)Instantiate(panelOp)).GetComponent<ChatWorldChannelGroupPanel>();
			panel.transform.SetParent(panelParent, false);
			// Each panel keeps its own index, so a click maps straight back to selectOptions.
			panel.Initialize(this, i, worldChannels.selectOptions[i]);
		}
	}

	public void OnClickPanel(int _index) {
		worldChannels.OnOptionSelected(_index);
		Hide();
	}

	public void Close() {
		// Close plays the cancel sound. OnClickPanel hides without it, since the panel has already
		// played its own OK sound.
		SoundPlayer.Instance.PlayButtonCancel();
		Hide();
	}
}
}
