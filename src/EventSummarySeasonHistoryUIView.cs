/*
 * Content view of the season history popup. Initialize writes the reward deadline text.
 * CreatePanels then loads the season panel prefab and adds one panel per season entry under
 * content. Each panel receives its season data, the EventSummaryUIView found on the UIRoot object,
 * and the owning popup, so the panel's buttons can reach both.
 */
using UnityEngine;

namespace Saga
{
	public class EventSummarySeasonHistoryUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText acquireDeadline;

		[SerializeField]
		private Transform content;

		private const string panelPrefabPath = "Additional/EventSummary/Popup/EventSummarySeasonPanel";

		public void Initialize(EventSummarySeasonHistoryData _seasonHistoryData, EventSummarySeasonHistoryPopup _popup)
		{
			// With null data the method returns before the text or any panel is set.
			if (_seasonHistoryData == null)
			{
				return;
			}
			// Pads the minute to two digits, for example 7 becomes "07". Month, day and hour are
			// passed unpadded.
			string text = string.Format("{0:D2}", (int)_seasonHistoryData.acquireDeadline.Minute);
			this.acquireDeadline.text = string.Format(I18n.Instance.t("event_summary_history_recieve_deadline", string.Empty), new object[]
			{
				_seasonHistoryData.acquireDeadline.Month,
				_seasonHistoryData.acquireDeadline.Day,
				_seasonHistoryData.acquireDeadline.Hour,
				text
			});
			this.CreatePanels(_seasonHistoryData, _popup);
		}

		private void CreatePanels(EventSummarySeasonHistoryData _seasonHistoryData, EventSummarySeasonHistoryPopup _popup)
		{
			// If the panel prefab path is unknown, no panels are created.
			if (!Singleton<ResourceManager>.Instance.IsExist("Additional/EventSummary/Popup/EventSummarySeasonPanel"))
			{
				return;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/EventSummary/Popup/EventSummarySeasonPanel", AssetType.COMMON, false, delegate(UnityEngine.Object _obj)
			{
				if (this == null || this.content == null || _obj == null || (_obj as GameObject) == null)
				{
					return;
				}
				// Looked up once per load by the GameObject name "UIRoot" and shared by every
				// panel.
				EventSummaryUIView summaryView = GameObject.Find("UIRoot").GetComponent<EventSummaryUIView>();
				for (int i = 0; i < _seasonHistoryData.seasonData.Count; i++)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>((GameObject)_obj);
					gameObject.transform.SetParent(this.content.transform, false);
					// Panels are named by index, in the order of seasonData.
					gameObject.name = i.ToString();
					EventSummarySeasonPanelUIView panel = gameObject.GetComponent<EventSummarySeasonPanelUIView>();
					panel.Initialize(_seasonHistoryData.seasonData[i], summaryView, _popup);
				}
			}, false);
		}
	}
}
