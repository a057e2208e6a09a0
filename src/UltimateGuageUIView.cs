/*
 * Ultimate gauge widget. AddUltimateGuage fills two images to current/max and moves a marker line.
 * When full, it shows the max effects, enables the button, and plays a sound on every call except
 * the first. ChangeImage toggles between a character image and the gauge, restoring the max
 * effects when switching back to the gauge while full. Start must run before the other calls,
 * because it creates notify and caches the Button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class UltimateGuageUIView : MonoBehaviour
	{
		public Image guageImage1;

		public Image guageImage2;

		public GameObject effects;

		public GameObject guageLine;

		public GameObject charaImage;

		public GameObject maxEffect1;

		public GameObject maxEffect2;

		private bool isMax;

		public NotifyHandler notify { get; private set; }

		private Button button;

		private bool isFirstAddGauge = true;

		public void Start()
		{
			notify = new NotifyHandler();

			guageImage1.fillAmount = 0f;
			guageImage2.fillAmount = 0f;

			button = this.GetComponent<UnityEngine.UI.Button>();
			button.enabled = false;
		}

		public void Dispose()
		{
			notify.Dispose();
			notify = null;
		}

		private void Update()
		{
		}
		public void ChangeImage()
		{
			if (charaImage.activeSelf == false)
			{
				charaImage.SetActive(true);

				if (isMax)
				{
					SetMaxEffect(false);

					guageImage1.gameObject.SetActive(false);
					guageImage2.gameObject.SetActive(false);
					effects.gameObject.SetActive(false);
					guageLine.gameObject.SetActive(false);
				}
			}
			else
			{
				guageImage1.gameObject.SetActive(true);
				guageImage2.gameObject.SetActive(true);
				effects.gameObject.SetActive(true);
				guageLine.gameObject.SetActive(true);
				charaImage.SetActive(false);

				if (isMax)
				{
					SetMaxEffect(true);
				}
			}
		}

		public void AddUltimateGuage(int _max, int _current)
		{
			var rate = (float)_current / (float)_max;

			guageImage1.fillAmount = rate;
			guageImage2.fillAmount = rate;

			// The line spans -73 to 73, so at rate 0.5 it sits at y = 0.
			guageLine.transform.localPosition = new Vector3(0, (146 * rate) - 73, 0);

			if (_max == _current)
			{
				if(charaImage.activeSelf == false)
				{
					SetMaxEffect(true);
					guageLine.gameObject.SetActive(false);
				}
				else
				{
					guageImage1.gameObject.SetActive(false);
					guageImage2.gameObject.SetActive(false);
					guageLine.gameObject.SetActive(true);
				}

				// Silent on the first call, so a gauge that starts full does not play the burst
				// sound.
				if (!isFirstAddGauge)
				{
					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_OK, null);
				}
			}
			else
			{
				if (_current == 0)
				{
					SetMaxEffect(false);
				}
			}
			isMax = (_max == _current);
			// The button is clickable only while the gauge is exactly full.
			button.enabled = isMax;

			isFirstAddGauge = false;
		}

		public void SetMaxEffect(bool _isEnable)
		{
			maxEffect1.SetActive(_isEnable);
			maxEffect2.SetActive(_isEnable);
		}
	}
}
