/*
 * Dialog with two choices for one treasure. Initialize stores the treasure and a close callback,
 * wires both buttons, and then fills the texts, the gem count and the treasure image. Either
 * button plays the OK sound and reports the treasure's sequence id, with false for the left button
 * and true for the right.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using static Saga.Tower;

namespace Saga
{
	public class TowerOpenTreasureUIView : MonoBehaviour
	{
		[SerializeField]
		private Image ImgTreasure;
		[SerializeField]
		private StyledText TxtTop;
		[SerializeField]
		private StyledText TxtLeftButton;
		[SerializeField]
		private StyledText TxtRightButton;
		[SerializeField]
		private StyledText TxtNessaryGem;
		[SerializeField]
		private Button BtnLeft;
		[SerializeField]
		private Button BtnRight;

		private Treasure treasure;
		private UnityAction<long,bool> onCloseAction;

		public void Initialize (Treasure _treasure, UnityAction<long, bool> _onCloseAction)
		{
			this.treasure = _treasure;
			this.onCloseAction = _onCloseAction;

			// Listeners are added, not replaced, so a second Initialize on the same instance makes
			// each click invoke the callback twice.
			BtnLeft.onClick.AddListener (delegate {
				SoundPlayer.Instance.PlayButtonOK ();
				onCloseAction.Invoke (treasure.SequenceId, false);
			});
			BtnRight.onClick.AddListener (delegate {
				SoundPlayer.Instance.PlayButtonOK ();
				onCloseAction.Invoke (treasure.SequenceId, true);
			});

			SetContents ();
		}

		private void SetContents ()
		{
			this.TxtTop.text = I18n.Instance.t ("max_slot_treasures", "tower");
			this.TxtLeftButton.text = I18n.Instance.t ("btn_treasure_giveup", "tower");
			this.TxtRightButton.text = I18n.Instance.t ("btn_treasure_open", "tower");
			this.TxtNessaryGem.text = treasure.UnlockNeedGem.ToString ();

			// The sprite name is the fixed prefix with the string form of the treasure type
			// appended.
			string imgTreasureName = "img_slot_treasure_" + treasure.Type;

			string atlasPath = "Additional/Tower/tower";
			string atlasName = "tower";

			// The sprite is set only when the bundle callback runs; Array.Find yields null when no
			// name matches, and the image is then made fully opaque.
			Singleton<ResourceManager>.Instance.GetAssetBundle (atlasPath, AssetType.SPRITESHEET, true, (_paths) => {
				UnityEngine.Object[] _spriteArray = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (atlasPath, atlasName);
				if (_spriteArray != null) {
					ImgTreasure.sprite = Array.Find (_spriteArray, (res) => res.name == imgTreasureName) as Sprite;
					this.ImgTreasure.color = new Color (1f, 1f, 1f, 1f);
				}
			});
		}

	}
}
