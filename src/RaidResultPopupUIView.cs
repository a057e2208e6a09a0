/*
 * Plays the raid result popup. It waits for the atlas loaders, fills the scrolling list through
 * the generator, then walks the results one by one, scrolling to each and revealing its rewards. A
 * shared skip flag links this walk with the reveal coroutine and the Skip, Hide and
 * OutOfFrameClick handlers: one of them sets it, and the walk clears it before the next item. Once
 * finishAnimation is set, the remaining items appear without animation. Afterwards the close
 * controls are enabled, level-up checks run and a shop popup may be queued.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class RaidResultPopupUIView : MonoBehaviour
	{
		[SerializeField]
		private RaidResultListGenerator generator;
		[SerializeField]
		private GameObject goButton;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private I18nAtlasAssetImageLoader[] atlasLoader;

		private RaidResultPopup popup;
		private QuestMapMain main;
		/// <summary>
		/// Fewer views than results are reused in turn, so one view shows several results.
		/// </summary>
		private List<RaidResultUIView> view = new List<RaidResultUIView>();

		// Animation
		private bool skip = true;
		private GameObject closeButton;
		private Button closeMask;
		System.Collections.IEnumerator currentCoroutine;
		private bool finishAnimation;
		/// <summary>
		/// Set half a second after the walk ends; from then on Hide closes the popup.
		/// </summary>
		private bool isHide;

		public bool IsFinishAnimation()
		{
			return this.finishAnimation;
		}

		public void Show(List<RaidResult> _data, RaidResultPopup _popup, QuestMapMain _main, GameObject _closeButton, Button _closeMask)
		{
			popup =_popup;
			finishAnimation = false;
			main = _main;
			this.closeButton = _closeButton;
			this.closeMask = _closeMask;
			skip = false;
			StartCoroutine(ShowCoroutine(_data));
		}

		private System.Collections.IEnumerator ShowCoroutine(List<RaidResult> _data)
		{
			if (atlasLoader != null)
			{
				int atlasLength = atlasLoader.Length;

				// All loaders are started first and then each is awaited, so they load side by
				// side.
				for (int i = 0; i < atlasLength; ++i)
				{
					atlasLoader[i].Init(true);
				}

				for (int i = 0; i < atlasLength; ++i)
				{
					while (atlasLoader[i] != null && !atlasLoader[i].isInit)
					{
						yield return null;
					}
				}
			}

			generator.Initialize(_data);
			generator.Generate();

			closeMask.enabled = true;

			while (!generator.isDoneInitializeCoroutine())
			{
				yield return null;
			}

			view = new List<RaidResultUIView>();
			var items = generator.GetItemList();

			for (int i = 0 ; i < items.Count; i++ )
			{
				var itemView = items[i].GetComponent<RaidResultUIView>();

				if (itemView != null)
				{
					view.Add(itemView);
				}
			}

			// アニメーション中の操作不能処理
			canvasGroup.blocksRaycasts = false;  // MaskはUnityの仕様により、Disable出来ない為、こちらで制御
			skip = false;

			int dataCount = generator.GetDataCount();
			int lastItem = dataCount - 1;
			int viewCount = view.Count;

			int offset = -10;

			for (int i = 0; i < dataCount; i++)
			{
				// With 3 views and 7 results, result 4 goes to view 1 and result 6 to view 0.
				int viewIndex = i % viewCount;
				RaidResultUIView currentView = view[viewIndex];
				currentView.ManualUpdateItem(i, !IsFinishAnimation(), IsFinishAnimation());
				currentView.StartPanelAnimation();

				// At the last item skip is set before the reveal check, so that item gets no
				// reveal coroutine.
				if (i >= lastItem)
				{
					skip = true;
					offset = 0;
				}

				// After Hide has set finishAnimation, each remaining item jumps into view and ends
				// its animations, one item per frame.
				if (IsFinishAnimation())
				{
					generator.ShowLastestItem(i, offset);
					currentView.SkipAnimation();
					currentView.SkipPanelAnimation();
					yield return null;
					continue;
				}

				yield return StartCoroutine(generator.AnimateScrollToItem(i, offset));

				// スキップ処理

				if (!skip)
				{
					currentCoroutine = ShowSingleItemCoroutine(currentView);
					StartCoroutine(currentCoroutine);

					// Ends when ShowSingleItemCoroutine or Skip sets skip; the flag is cleared
					// below for the next item.
					while (!skip)
					{
						yield return null;
					}
					currentCoroutine = null;
				}

				if (skip)
				{
					// If Skip cut the reveal short, the view is still waiting, so its boxes jump
					// to their end state.
					if (currentView.waitAnimation)
					{
						currentView.SkipAnimation();
					}

					skip = false;
				}
			}
				
			skip = false;

			// アニメーション中の操作不能処理
			canvasGroup.blocksRaycasts = true;  // MaskはUnityの仕様により、Disable出来ない為、こちらで制御

			closeButton.SetActive(true);
			closeMask.enabled = true;
			goButton.SetActive(false);

			finishAnimation = true;

			StartCoroutine(WaitHidePopupCoroutine());

			bool isLevelup = main.CheckAndShowPlayerLevelup();

			if (isLevelup)
			{
				main.CheckUnlockFeature();
			}

			if (Quest.Instance.isOpendShop)
			{
				// The shop popup goes under the popup root, or else the UI root; with neither,
				// nothing is queued.
				GameObject UIRoot = GameObject.Find("UIRoot/UIPopupRoot");

				if (UIRoot == null)
				{
					UIRoot = GameObject.Find("UIRoot");
				}
					
				if (UIRoot != null)
				{
					PopupManager.Instance.AddImmediately(() =>
					{
						RandomShopOpenPopup shopPopup = RandomShopOpenPopup.Show(Quest.Instance.opendShopId);
						shopPopup.transform.SetParent(UIRoot.transform, false);
						return shopPopup.gameObject;
					});
				}
			}
		}

		public void Hide()
		{
			// After the walk but before isHide is set, Hide does nothing.
			if (isHide)
			{
				popup.BaseHide();
				return;
			}

			if (!IsFinishAnimation())
			{
				skip = true;
				
				if (currentCoroutine != null)
				{
					StopCoroutine(currentCoroutine);
					currentCoroutine = null;
				}

				finishAnimation = true;
			}
		}

		public void Skip()
		{
			// Unlike Hide, Skip leaves finishAnimation unset, so only the current item is cut
			// short and later items still animate.
			if (!IsFinishAnimation())
			{
				skip = true;

				if (currentCoroutine != null)
				{
					StopCoroutine(currentCoroutine);
					currentCoroutine = null;
				}
			}
		}

		public void OutOfFrameClick()
		{
			if (!IsFinishAnimation())
			{
				Skip();
				return;
			}

			Hide();
		}

		private System.Collections.IEnumerator WaitHidePopupCoroutine()
		{
			yield return new WaitForSeconds(0.5f);
			isHide = true;
		}

		private System.Collections.IEnumerator ShowSingleItemCoroutine(RaidResultUIView _view)
		{
			yield return new WaitForSeconds(0.4f);

			_view.StartAnimation();

			while (_view.waitAnimation)
			{
				yield return null;
			}

			yield return new WaitForSeconds(0.4f);

			skip = true;
		}
	}
}
