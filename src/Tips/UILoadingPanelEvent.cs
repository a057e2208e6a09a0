using UnityEngine;
using UnityEngine.UI;

namespace Saga.Tips
{
	/// <summary>
	/// A loading-screen event announcement: the event's top picture for the resource id, in the
	/// player's language.
	/// </summary>
	public class UILoadingPanelEvent : UILoadingPanel
	{
		private const string EVENT_IMAGE_PATH = "Localized/{LCID}/Event/event_top_{0}";

		[SerializeField]
		private Image imageEvent;

		public override void InitializeWithId(int _id)
		{
			Hide();

			string path = string.Format(I18n.GetI18nPath(EVENT_IMAGE_PATH), _id);
			if (!ResourceManager.Instance.IsExist(path))
			{
				imageEvent.enabled = false;
				StartFade();
				return;
			}

			ResourceManager.Instance.GetAssetBundle(path, AssetType.SPRITE, false, (Object _sprite) =>
			{
				if (this == null)
				{
					return;
				}
				imageEvent.sprite = _sprite as Sprite;
				StartFade();
			}, false);
		}
	}
}
