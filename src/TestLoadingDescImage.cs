/*
 * Shows an enlarged loading image. It activates itself and keeps the image transparent until its
 * sprite finishes loading, then turns it white. OnClose deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Saga
{
	public class TestLoadingDescImage : MonoBehaviour
	{
		[SerializeField]
		private I18nImage image;
		public void Initialize(int _resourceId)
		{
			base.gameObject.SetActive(true);
			image.loadedAction = delegate
			{
				// The callback can run after the image is destroyed, so it stops there instead of
				// touching it.
				if (image == null)
				{
					return;
				}
				image.color = Color.white;
			};
			image.color = Color.clear;
			// The id is zero-padded to four digits, so 7 becomes "Loadings/img_event_0007".
			image.filePath = "Loadings/img_event_" + string.Format("{0:D4}", _resourceId);
			image.SetSprite();
		}
		public void OnClose()
		{
			base.gameObject.SetActive(false);
		}
	}
}
