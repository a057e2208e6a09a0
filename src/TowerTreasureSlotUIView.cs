/*
 * Shows one treasure slot, either as the empty group or as a treasure with its image, unlock
 * countdown and gem cost. SetTreasure stores the treasure and click callback, marks the treasure
 * displayed, picks the layout and fills the contents. While a treasure is held, Update refreshes
 * the countdown each frame and switches the layout once less than one second remains.
 * RemoveTreasure returns to the empty view, and a slot click reports whether time still remains.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using static Saga.Tower;

namespace Saga
{
	public class TowerTreasureSlotUIView : MonoBehaviour
	{
		[SerializeField]
		private GameObject GrpSlot;
		[SerializeField]
		private GameObject GrpEmpty;
		[SerializeField]
		private Image ImgClock;
		[SerializeField]
		private Image ImgBgGem;
		[SerializeField]
		private StyledText TxtRemainTime;
		[SerializeField]
		private Image ImgTreasure;
		[SerializeField]
		private StyledText TxtGem;
		[SerializeField]
		private StyledText TxtOpen;
		[SerializeField]
		private Button BtnSlot;

		[SerializeField]
		private GameObject EffectButton;

		private bool isTreasureInSlot = false;

		private Treasure treasure;

		private UnityAction<bool> onClickAction;

		private bool isAvaliableOpen = false;

		#region methods

		private const int POS_TEXT_OPEN_CENTER = 0;
		/// <summary>
		/// Vertical anchored positions of the open label: centred when the treasure can be opened,
		/// raised while the timer and gem cost are shown.
		/// </summary>
		private const int POS_TEXT_OPEN = 13;


		void Update ()
		{
			if (isTreasureInSlot) {
				UpdateText ();
			}
		}

		public void SetTreasure (bool _isInit, Treasure _treasure, UnityAction<bool> _onClickAction)
		{

			if (_treasure == null) {
				return;
			}

			// Outside initialization, the button effect animation restarts from its first frame.
			if (_isInit) {
				this.EffectButton.SetActive (false);
			} else {
				this.EffectButton.SetActive (true);
				this.EffectButton.GetComponent<Animator> ().Play ("treasure_btn_eff@In", 0, 0f);
			}

			isTreasureInSlot = true;
			this.treasure = _treasure;
			this.onClickAction = _onClickAction;
			this.treasure.IsDisplayed = true;

			// Remaining seconds are truncated, so 0.9 seconds already counts as openable.
			this.isAvaliableOpen = (int)treasure.GetUnlcokSecondsRemain () < 1;

			ToAvailableOpen (isAvaliableOpen);

			SetTreasureContents ();
		}

		public void RemoveTreasure ()
		{
			isTreasureInSlot = false;
			SetEmptyContents ();
		}

		private void SetEmptyContents ()
		{
			GrpEmpty.SetActive (true);
			GrpSlot.SetActive (false);
		}

		private void UpdateText ()
		{
			int _sec = (int)treasure.GetUnlcokSecondsRemain ();

			bool _cur = _sec < 1;

			// The layout is changed only when the openable state flips, not on every frame.
			if (isAvaliableOpen != _cur) {
				this.isAvaliableOpen = _cur;
				ToAvailableOpen (isAvaliableOpen);
			}
			if (!isAvaliableOpen) {
				// The truncated seconds feed the timer text, and the gem cost is read again on
				// every frame.
				TxtRemainTime.text = FormatAjustHourMinSec (new TimeSpan (0, 0, _sec));
				TxtGem.text = treasure.GetUnlockPayGem ().ToString ();
			}
		}

		private string FormatAjustHourMinSec (TimeSpan spanToFinish)
		{
			// 3725 seconds gives 1:02:05 and 125 seconds gives 02:05; hours are not capped at 23
			// because TotalHours is used.
			if (Math.Floor (spanToFinish.TotalHours) > 0) {
				return string.Format ("{0}:{1,0:D2}:{2,0:D2}", Math.Floor (spanToFinish.TotalHours), spanToFinish.Minutes, Math.Min (59, spanToFinish.Seconds));
			} else {
				return string.Format ("{0,0:D2}:{1,0:D2}", spanToFinish.Minutes, Math.Min (59, spanToFinish.Seconds));
			}
		}

		private void ToAvailableOpen (bool _canOpen)
		{
			this.ImgClock.gameObject.SetActive (!_canOpen);
			this.TxtRemainTime.gameObject.SetActive (!_canOpen);
			this.ImgBgGem.gameObject.SetActive (!_canOpen);

			RectTransform _rect = TxtOpen.gameObject.GetComponent<RectTransform> ();
			Vector2 _loc = _rect.anchoredPosition;

			if (_canOpen) {
				_rect.anchoredPosition = new Vector2 (_loc.x, POS_TEXT_OPEN_CENTER);
			} else {
				_rect.anchoredPosition = new Vector2 (_loc.x, POS_TEXT_OPEN);
			}
		}

		private void SetTreasureContents ()
		{
			GrpSlot.SetActive (true);
			GrpEmpty.SetActive (false);

			UpdateText ();

			string imgTreasureName = "img_slot_treasure_" + treasure.Type;

			string atlasPath = "Additional/Tower/tower";
			string atlasName = "tower";

			Singleton<ResourceManager>.Instance.GetAssetBundle (atlasPath, AssetType.SPRITESHEET, true, (_paths) => {
				UnityEngine.Object[] _spriteArray = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (atlasPath, atlasName);
				if (_spriteArray != null) {
					ImgTreasure.sprite = Array.Find (_spriteArray, (res) => res.name == imgTreasureName) as Sprite;
					this.ImgTreasure.color = new Color (1f, 1f, 1f, 1f);
				}
			});
		}
		#endregion

		#region SEvents

		public void OnClickSlot ()
		{
			if (isTreasureInSlot) {
				SoundPlayer.Instance.PlayButtonOK ();

				int _sec = (int)treasure.GetUnlcokSecondsRemain ();

				// Passes true while at least one whole second remains and false once the treasure
				// can be opened.
				onClickAction ((_sec > 0) ? true : false);
			}
		}
		#endregion
	}
}
