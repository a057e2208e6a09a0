/*
 * Shows a gem-received popup that plays a jingle on Start and closes on tap only after
 * effectInTime seconds have passed since Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GetDiamondsEffect : MonoBehaviour
	{
		[SerializeField] private float effectInTime;
		[SerializeField] private Text getText;
        [SerializeField] private GameObject getImage;
		
		float startTimeSinceLevelLoad;

		void Start()
		{
			startTimeSinceLevelLoad = Time.timeSinceLevelLoad;
            // The extra image is shown only for Japanese.
            if (!I18n.Instance.isJapanese && getImage != null && getImage.activeSelf)
            {
                getImage.SetActive(false);
            }

            PlaySE();
		}


		public void SetAmount(int _amount)
		{
			getText.text = I18n.Instance.t ("gem") + " ×" + _amount.ToString();
		}


		public void OnClickPanel()
		{
			// With a start of 10 and an effectInTime of 1.5, taps up to 11.5 are ignored.
			if (startTimeSinceLevelLoad + effectInTime < Time.timeSinceLevelLoad)
			{
				Destroy(this.gameObject);
				// Re-enables back-key handling once the popup closes.
				SceneManager.Instance.EnableBackKeyEvent(true);
			}
		}

		//SE
		public void PlaySE()
		{
			SoundPlayer.Instance.PlaySE (SoundPlayer.SE.ITEM_GET_JINGLE01, null);
		}

	}
}
