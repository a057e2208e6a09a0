/*
 * Opens a popup that hosts the gacha display list. Show creates a 1000×600 popup carrying this
 * component, parents it and stores the model. Awake starts Initialize, which loads the display
 * prefab asynchronously, instantiates it, copies the model to it and places it under the popup's
 * contents.
 */
using UnityEngine;

namespace Saga {
    public class GachaDisplayPopup : Popup {

		//--------------------------------
		// publics
		//--------------------------------
		public GachaModel gachaModel;

		//--------------------------------
		// static methods
		//--------------------------------
		public static GachaDisplayPopup Show(Transform _parent,
		                                     GachaModel _gachaModel) {
			
			GachaDisplayPopup popup = Popup.Create(1000, 600, go => go.AddComponent<GachaDisplayPopup>(), false) as GachaDisplayPopup;

			popup.transform.SetParent(_parent, false);
			popup.gachaModel = _gachaModel;

			return popup;
		}

		//--------------------------------
		// MonoBehavior methods
		//--------------------------------
		protected override void Awake() {
			base.Awake();
			transform.SetParent(transform.parent);
			StartCoroutine(Initialize());
		}
		
		//--------------------------------
		// private methods
		//--------------------------------
		System.Collections.IEnumerator Initialize() {
			// プレハブ読み込み
			var displayOp = Resources.LoadAsync<GameObject>("Gacha/DisplayPopup");
			// Polls once per frame until the asynchronous load finishes, so the model is copied
			// only after loading completes.
			while(!displayOp.isDone) {
				yield return null;
			}
			var display = Instantiate(displayOp.asset as GameObject).GetComponent<GachaDisplay>();
			display.gachaModel = gachaModel;
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position.
			display.transform.SetParent(contents.transform, false);
		}
	}
}
