/*
 * Shows a campaign popup, 1050x650 by default. SetContents loads the Campaign prefab under
 * contents and initializes its view with the resource id, image path and URL schema.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class CampaignPopup : Popup
	{
		const string POPUP_PATH = "UI/Popup/Campaign";

		public static CampaignPopup Show(float _width = 1050f, float _height = 650f)
		{
			CampaignPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => { return _gameObject.AddComponent<CampaignPopup>(); }) as CampaignPopup;
			return popup;
		}

		CampaignUIView campaignUIView;
		public void SetContents(string resourceId, string campaignImagePath, string _urlSchema)
		{
			var generatedObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(POPUP_PATH));
			generatedObject.transform.SetParent(contents.transform, false);
			campaignUIView = generatedObject.GetComponent<CampaignUIView>();
			// This callback is how the view closes this popup.
			campaignUIView.Initialize(resourceId, campaignImagePath, _urlSchema, () => {
				this.Hide();
			});
		}
	}
}
