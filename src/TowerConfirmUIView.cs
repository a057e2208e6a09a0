/*
 * Fills the tower confirmation body: the question text always, and for a treasure its gem cost and
 * its sprite, which is set only once an asset bundle has loaded. Both buttons play a sound and
 * pass true or false to the one close callback given to Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace Saga
{
	/// <summary>
	/// Popup body of TowerConfirmPopup: the question, and for a treasure its image and the gems
	/// that opening it at once costs. Both buttons report through the close callback.
	/// </summary>
	public class TowerConfirmUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText TxtExplain;
		[SerializeField]
		private GameObject GoTreasure;
		[SerializeField]
		private Image ImgTreasure;
		[SerializeField]
		private StyledText TxtNessaryGem;
		[SerializeField]
		private Button BtnOk;
		[SerializeField]
		private Button BtnCancel;

		private UnityAction<bool> onCloseAction;

		public void Initialize(string _text, Tower.Treasure _treasure, UnityAction<bool> _onCloseAction)
		{
			this.onCloseAction = _onCloseAction;

			// Listeners are added on each call, so calling Initialize twice makes each click
			// report twice.
			BtnOk.onClick.AddListener(delegate {
				SoundPlayer.Instance.PlayButtonOK();
				onCloseAction.Invoke(true);
			});
			BtnCancel.onClick.AddListener(delegate {
				SoundPlayer.Instance.PlayButtonCancel();
				onCloseAction.Invoke(false);
			});

			this.TxtExplain.text = _text;
			this.GoTreasure.SetActive(_treasure != null);
			// Without a treasure the panel stays hidden and nothing is loaded.
			if (_treasure == null)
			{
				return;
			}
			this.TxtNessaryGem.text = _treasure.GetUnlockPayGem().ToString();

			// The sprite is found by name, this prefix plus the treasure type, among the sprites
			// of the tower atlas.
			string imgTreasureName = "img_slot_treasure_" + _treasure.Type;
			string atlasPath = "Additional/Tower/tower";
			string atlasName = "tower";
			Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, true, (_paths) => {
				UnityEngine.Object[] _spriteArray = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, atlasName);
				if (_spriteArray != null) {
					ImgTreasure.sprite = Array.Find(_spriteArray, (res) => res.name == imgTreasureName) as Sprite;
					this.ImgTreasure.color = new Color(1f, 1f, 1f, 1f);
				}
			});
		}
	}
}
