/*
 * Popup that shows season history. Show creates an 800 by 600 popup through Popup.Create with this
 * component attached, fills it, and parents it under the given transform. SetContents loads the
 * history view prefab, instantiates it under the popup's contents, initializes it with the data
 * and this popup, and only then activates the popup. If the prefab path is unknown, the popup is
 * hidden instead.
 */
using UnityEngine;

namespace Saga
{
	public class EventSummarySeasonHistoryPopup : Popup
	{
		private const string popupPrefabPath = "Additional/EventSummary/Popup/EventSummarySeasonHistoryPopup";

		public static EventSummarySeasonHistoryPopup Show(Transform _parent, EventSummarySeasonHistoryData _eventSummaryHistoryData)
		{
			EventSummarySeasonHistoryPopup eventSummarySeasonHistoryPopup = Popup.Create(800f, 600f, (GameObject _gameObject) => _gameObject.AddComponent<EventSummarySeasonHistoryPopup>(), true) as EventSummarySeasonHistoryPopup;
			// The contents are added in a load callback, which may run after Show has returned and
			// the popup has been parented.
			eventSummarySeasonHistoryPopup.SetContents(_eventSummaryHistoryData);
			eventSummarySeasonHistoryPopup.transform.SetParent(_parent, false);
			return eventSummarySeasonHistoryPopup;
		}

		private void SetContents(EventSummarySeasonHistoryData _seasonHistoryData)
		{
			if (!Singleton<ResourceManager>.Instance.IsExist("Additional/EventSummary/Popup/EventSummarySeasonHistoryPopup"))
			{
				this.Hide();
				return;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/EventSummary/Popup/EventSummarySeasonHistoryPopup", AssetType.COMMON, false, delegate(UnityEngine.Object _obj)
			{
				// Stops if the popup or its contents container has been destroyed, or if the asset
				// is not a GameObject. In that case the popup is not activated here.
				if (this == null || this.contents == null || _obj == null || (_obj as GameObject) == null)
				{
					return;
				}
				EventSummarySeasonHistoryUIView component = UnityEngine.Object.Instantiate<GameObject>((GameObject)_obj).GetComponent<EventSummarySeasonHistoryUIView>();
				component.transform.SetParent(this.contents.transform, false);
				// The popup is passed down so that season panels can hide it after opening a
				// reward.
				component.Initialize(_seasonHistoryData, this);
				this.SetActivePopup(true);
			}, false);
		}

		public void PressHide()
		{
			// Button entry point: it plays the cancel sound and then hides.
			SoundPlayer.Instance.PlayButtonCancel();
			this.Hide();
		}

		public override void Hide()
		{
			base.Hide();
		}
	}
}
