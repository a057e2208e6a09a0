using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The contents of the stash popup. The rows (ItemStash) read their entries from the home
	/// scene's stash; UpdatePage rebuilds the list after the stash has changed.
	/// </summary>
	public class StashUIView : MonoBehaviour
	{
		[SerializeField]
		private InfiniteScroll infiniteScroll;

		[SerializeField]
		private Button buttonReceiveAll;

		/// <summary>Shown instead of the list when the stash is empty.</summary>
		[SerializeField]
		private GameObject emptyMessage;

		private UnityAction<long> receiveAction;

		public void Initialize(UnityAction<long> _receive, UnityAction _receiveAll)
		{
			receiveAction = _receive;

			buttonReceiveAll.onClick.RemoveAllListeners();
			if (_receiveAll != null)
			{
				buttonReceiveAll.onClick.AddListener(_receiveAll);
			}

			UpdatePage();
		}

		public void UpdatePage()
		{
			StartCoroutine(UpdatePageCoroutine());
		}

		private IEnumerator UpdatePageCoroutine()
		{
			Stash stash = (HomeMain.GetStash != null) ? HomeMain.GetStash() : null;
			int count = (stash != null) ? stash.GetStashIds().Count : 0;

			if (infiniteScroll.isInitialized)
			{
				infiniteScroll.ResetData();
			}
			else
			{
				// The rows are made once; each passes its entry's id to the receive action.
				infiniteScroll.GenerateItemList();
				foreach (RectTransform row in infiniteScroll.GetItemList())
				{
					ItemStash item = row.GetComponent<ItemStash>();
					if (item != null)
					{
						item.SetReceiveAction(receiveAction);
					}
				}
			}

			infiniteScroll.Initialize(count);
			while (!infiniteScroll.isDoneInitializeCoroutine)
			{
				yield return null;
			}

			buttonReceiveAll.interactable = (count > 0);
			if (emptyMessage != null)
			{
				emptyMessage.SetActive(count == 0);
			}
		}
	}
}
