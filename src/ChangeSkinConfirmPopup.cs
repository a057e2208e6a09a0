/*
 * Opens an 840x600 popup that loads the skin-confirm prefab from an asset bundle. It hands the
 * character, skin equipment, confirm action and optional render texture to that prefab's
 * ChangeSkinConfirmUIView. Loading completes in the resource manager callback, so view stays null
 * until the prefab arrives. Hide disposes the view, if there is one, before the base popup hides.
 */
using UnityEngine;
using System;

namespace Saga {
public class ChangeSkinConfirmPopup : Popup {

	private const string PREFAB_PATH = "Additional/UI/Popup/ChangeSkinConfirm";

	private ChangeSkinConfirmUIView view;

	//--------------------------------------------------
	// Interface

	public static ChangeSkinConfirmPopup Show(Transform _parent, Character _character, Equipment _skinEquipment, System.Action _action, RenderTexture _renderTexture) {
		// サイズは、ユーザプロフィールに合わせている。
		ChangeSkinConfirmPopup popup = Popup.Create(840, 600, (GameObject _gameObject) => {
			return _gameObject.AddComponent<ChangeSkinConfirmPopup>();
		}, false) as ChangeSkinConfirmPopup;

		popup.SetContents(_character, _skinEquipment, _action, _renderTexture);
		// Reparenting happens after SetContents has only started the asynchronous load, so the
		// prefab may be attached to contents later.
		popup.transform.SetParent(_parent, false);
		return popup;
	}

	private void SetContents(Character _character, Equipment _skinEquipment, System.Action _action, RenderTexture _renderTexture) {
		Singleton<ResourceManager>.Instance.GetAssetBundle(
			PREFAB_PATH,
			AssetType.COMMON,
			true,
			(UnityEngine.Object _ab) => {
				GameObject prefab = Instantiate(_ab) as GameObject;
				// If instantiation yields nothing, no view is set and Hide skips disposal.
				if (prefab == null) {
					return;
				}
				prefab.transform.SetParent(this.contents.transform, false);

				// View初期化
				this.view = prefab.GetComponent<ChangeSkinConfirmUIView>();
				this.view.Initialize(this, _character, _skinEquipment, _action, _renderTexture);
			},
			false
		);
	}

	public override void Hide() {
		// 後始末
		if (view != null) {
			view.Dispose();
			view = null;
		}

		base.Hide();
	}
} // class

} // namespace Saga
