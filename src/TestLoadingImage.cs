/*
 * Shows a loading image thumbnail with a caption. A click finds the shared LoadingCheckImage under
 * LoadingCheckCanvas and opens it with this thumbnail's resource id.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Saga
{
	public class TestLoadingImage : MonoBehaviour
	{
		[SerializeField]
		private I18nImage image;
		[SerializeField]
		private StyledText description;
		/// <summary>
		/// Kept so OnClickShowDesc can pass the same id to the enlarged view.
		/// </summary>
		private int resourceId;
		public void Initialize(int _resourceId, string _description)
		{
			this.resourceId = _resourceId;
			image.filePath = "Loadings/img_event_" + string.Format("{0:D4}", _resourceId);
			image.SetSprite();
			description.text = _description;
		}
		public void OnClickShowDesc()
		{
			// Each lookup step returns quietly when the canvas, child or component is missing, so
			// a click then does nothing.
			GameObject gameObject = GameObject.Find("LoadingCheckCanvas");
			if (gameObject == null)
			{
				return;
			}
			Transform transform = gameObject.transform.FindChild("LoadingCheckImage");
			if (transform == null)
			{
				return;
			}
			TestLoadingDescImage component = transform.GetComponent<TestLoadingDescImage>();
			if (component == null)
			{
				return;
			}
			component.Initialize(this.resourceId);
		}
	}
}
