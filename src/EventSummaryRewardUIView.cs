/*
 * Fills a reward summary panel for one season. Initialize writes the deadline, title and place
 * texts, then loads the reward item prefab from an asset bundle and adds one item view per reward
 * entry under content. It also stores the season and the EventSummaryUIView, so the reward button
 * can later pass that season back to the view. The hide and cancel callbacks come from
 * SetHideAction and SetCancelAction. The close button runs both callbacks, while the reward button
 * runs only the hide callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	public class EventSummaryRewardUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText rewardTitleText;

		[SerializeField]
		private StyledText acquireDeadline;

		[SerializeField]
		private StyledText placeText;

		[SerializeField]
		private Transform content;

		private const string itemPrefabPath = "Additional/EventSummary/Popup/EventSummaryRewardItem";

		/// <summary>
		/// Copied from the reward data in Initialize and handed back to the summary view when the
		/// reward button is pressed.
		/// </summary>
		private int season;

		private UnityAction hideAction;

		private System.Action cancelAction;

		private EventSummaryUIView eventSummaryUIView;

		public void Initialize(EventSummaryRewardData _rewardData, EventSummaryUIView _uiView)
		{
			// With null data the method returns before any text, field or item is set.
			if (_rewardData == null)
			{
				return;
			}
			this.season = _rewardData.season;
			this.eventSummaryUIView = _uiView;
			// Zero-pads the minute so that 5 becomes "05". Month, day and hour go to the localized
			// format as arguments 0 to 2, unpadded, and the padded minute goes in as argument 3.
			string text = string.Format("{0:D2}", (int)_rewardData.acquireDeadline.Minute);
			this.acquireDeadline.text = string.Format(I18n.Instance.t("event_summary_result_recieve_period", string.Empty), new object[]
			{
				_rewardData.acquireDeadline.Month,
				_rewardData.acquireDeadline.Day,
				_rewardData.acquireDeadline.Hour,
				text
			});
			this.rewardTitleText.text = string.Format(I18n.Instance.t("event_summary_result", string.Empty), _rewardData.season);
			this.placeText.text = string.Format(I18n.Instance.t("place", string.Empty), _rewardData.place);
			this.CreateItems(_rewardData);
		}

		private void CreateItems(EventSummaryRewardData _rewardData)
		{
			// If the prefab path is not known to the ResourceManager, no item rows are created and
			// nothing is reported.
			if (!Singleton<ResourceManager>.Instance.IsExist("Additional/EventSummary/Popup/EventSummaryRewardItem"))
			{
				return;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/EventSummary/Popup/EventSummaryRewardItem", AssetType.COMMON, false, delegate(UnityEngine.Object _obj)
			{
				// The prefab arrives in a callback, so this checks whether this view or its
				// content has been destroyed since, or whether the asset is not a GameObject.
				if (this == null || this.content == null || _obj == null || (_obj as GameObject) == null)
				{
					return;
				}
				for (int i = 0; i < _rewardData.rewardItemData.Count; i++)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>((GameObject)_obj);
					gameObject.transform.SetParent(this.content.transform, false);
					// Instances are named by index ("0", "1", ...) in the order of the reward
					// list.
					gameObject.name = i.ToString();
					EventSummaryRewardItemUIView component = gameObject.GetComponent<EventSummaryRewardItemUIView>();
					component.Initialize(_rewardData.rewardItemData[i]);
				}
			}, false);
		}

		public void SetHideAction(UnityAction _action)
		{
			this.hideAction = _action;
		}

		public void SetCancelAction(System.Action _action)
		{
			this.cancelAction = _action;
		}

		public void OnClickCloseButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			// The hide callback runs before the cancel callback, and each runs only if it was set.
			if (this.hideAction != null)
			{
				this.hideAction();
			}
			if (this.cancelAction != null)
			{
				this.cancelAction();
			}
		}

		public void OnClickGetRewardButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Forwards the season stored by Initialize. The hide callback runs only after the
			// summary view has handled the request.
			this.eventSummaryUIView.OnClickGetRewardButton(this.season);
			if (this.hideAction != null)
			{
				this.hideAction();
			}
		}
	}
}
