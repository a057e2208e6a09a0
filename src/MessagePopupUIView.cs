/*
 * Builds a message popup with a title, a scrolling message, optional item icons and one or two
 * buttons. Initialize sets the texts, stores the result callback and sets up the buttons;
 * SetContentItem and SetContentItems can then add icon rows. Each of these three methods waits one
 * frame and then clears isPositionInitialized, so LateUpdate runs a single layout pass that
 * decides whether the message must scroll. Button clicks go through OnButtonClick, which reports
 * the result and then closes the popup through the MessagePopup passed to Initialize. An outside
 * tap only reports MASK_OR_CROSS and leaves closing to the callback.
 */
using Saga;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ResourceType = Saga.ItemConst.ResourceType;

namespace Saga
{
	public class MessagePopupUIView : MonoBehaviour
	{
		/// ---------------------------------------------------------------------
		/// <summary>
		/// タイトル表示用
		/// </summary>
		//---------------------------------------------------------------------

		[SerializeField]
		private Text titleText;
		/// ---------------------------------------------------------------------
		/// <summary>
		/// Scroll
		/// </summary>
		//---------------------------------------------------------------------

		[SerializeField]
		private ScrollRect scrollRect;
		/// ---------------------------------------------------------------------
		/// <summary>
		/// メッセージ表示用
		/// </summary>
		//---------------------------------------------------------------------

		[SerializeField]
		private Text messageText;

		//---------------------------------------------------------------------
		// ContentIcon
		//---------------------------------------------------------------------

		[SerializeField]
		private Transform contentIconParent;
		[SerializeField]
		private Text contentAmountText;
		[SerializeField]
		private GameObject possessionItem;
		[SerializeField]
		private Transform possessionIconParent;
		[SerializeField]
		private Text possessionAmountText;

		//---------------------------------------------------------------------
		// ContentItems
		//---------------------------------------------------------------------

		[SerializeField]
		private GameObject contentItems;
		[SerializeField]
		private Transform leftContentIcon;
		[SerializeField]
		private StyledText leftContentText;
		[SerializeField]
		private Transform rightContentIcon;
		[SerializeField]
		private StyledText rightContentText;
		/// ---------------------------------------------------------------------
		/// <summary>
		/// ボタン
		/// </summary>
		//---------------------------------------------------------------------

		[SerializeField]
		private Button button;

		/// <summary>
		/// Set by Initialize before SetButtons runs, because the default button case already calls
		/// HidePopup; OnButtonClick also uses it to close the popup.
		/// </summary>
		private MessagePopup popup;


		/// <summary>
		/// May stay null; both click handlers check it before calling it.
		/// </summary>
		private Action<MessageBoxConst.MsgBoxResult> callback = null;
		/// <summary>
		/// Starts true so LateUpdate does nothing until a setup method's one-frame wait sets it
		/// false; after one layout pass LateUpdate sets it back to true.
		/// </summary>
		private bool isPositionInitialized = true;

		private void LateUpdate()
		{
			if (isPositionInitialized)
				return;

			// Compares the height of the scroll area's RectTransform with the height the message
			// text needs. Because of the one-frame delay, this check runs only on a frame after
			// the one in which the content was set.
			if (scrollRect.transform.GetComponent<RectTransform>().sizeDelta.y < messageText.preferredHeight)
			{
				// The text is taller than the view: its local y becomes minus half its preferred
				// height, and vertical scrolling is turned on. For example, a preferred height of
				// 800 gives y = -400.
				messageText.rectTransform.localPosition = new Vector3(0, -1 * (messageText.preferredHeight / 2), 0);
				scrollRect.vertical = true;
			}
			else
			{
				// The text fits, so it goes back to anchored position (0, 0) and scrolling is
				// turned off.
				messageText.rectTransform.anchoredPosition = new Vector2(0, 0);

				scrollRect.vertical = false;
			}

			isPositionInitialized = true;
		}

		/// <summary>
		/// Yields null once per frame _frame times and then runs the callback. With 0 the callback
		/// runs at once inside StartCoroutine; every caller here passes 1.
		/// </summary>
		private IEnumerator WaitFrame(int _frame, Action _callback)
		{
			for (int i = 0; i < _frame; i++)
				yield return null;

			_callback();
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// MSgBoxの初期化
		/// </summary>
		/// <param name="_message">メッセージ</param>
		/// <param name="_title">タイトル</param>
		/// <param name="_callback">ボタンコールバック</param>
		/// <param name="_buttons">ボタンの種類</param>
		//---------------------------------------------------------------------
		public void Initialize(string _message, string _title, Action<MessageBoxConst.MsgBoxResult> _callback, MessageBoxConst.MsgBoxButton _buttons, MessagePopup _popup)
		{
			popup = _popup;

			// A null or empty title hides the title text's parent object, not just the text.
			if (string.IsNullOrEmpty(_title))
			{
				titleText.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				titleText.text = _title;
			}

			messageText.text = _message;

			callback = _callback;

			SetButtons(_buttons);

			// Asks for a fresh layout pass one frame later, after the message text has been set.
			StartCoroutine(WaitFrame(1, () =>
			{
				isPositionInitialized = false;
			}));
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// アイテムアイコンを作成 アイテムの名称と、入手した数値のみに使用
		/// </summary>
		/// <param name="_resourceType">Resource type.</param>
		/// <param name="_id">Identifier.</param>
		/// <param name="_num">Number.</param>
		/// <param name="_isShowPosessionItem">Is show posession item.</param>
		/// <param name="_posessionNumber">Posession number.</param>
		//---------------------------------------------------------------------
		public void SetContentItem(int _resourceType, int _id, int _num, bool _isShowPosessionItem = false, int _posessionNumber = 0)
		{
			// Only these five resource types show the icon area. Any other type hides it and
			// returns before an icon is made, and no layout pass is scheduled.
			switch ((ResourceType)_resourceType)
			{
				case ResourceType.CHARACTER:
				case ResourceType.ITEM:
				case ResourceType.ORB:
				case ResourceType.FRIENDSHIP_POINT:
				case ResourceType.BATTLE_COIN:
					contentIconParent.transform.parent.gameObject.SetActive(true);
					break;
				default:
					contentIconParent.transform.parent.gameObject.SetActive(false);
					return;
			}

			// The icon is scaled to 0.7 and attached with worldPositionStays false, so it takes
			// the parent's local space.
			var icon = ItemHelper.CreateIcon(_resourceType, _id);
			icon.ChangeScale(0.7f);
			icon.transform.SetParent(contentIconParent, false);
			// A negative _num hides the amount label's parent. Zero or more is shown with "#,0"
			// grouping, so 12345 becomes 12,345 where the culture groups digits with commas.
			if (_num >= 0)
			{
				contentAmountText.text = _num.ToString("#,0");
			}
			else
			{
				contentAmountText.transform.parent.gameObject.SetActive(false);
			}

			// The possession row is optional. It is hidden first and shown only on request, with a
			// second icon at 0.5 scale and the held count put into the localized "have_amount"
			// format.
			if (possessionItem != null)
			{
				possessionItem.SetActive(false);
				if (_isShowPosessionItem)
				{
					possessionItem.SetActive(true);
					icon = ItemHelper.CreateIcon(_resourceType, _id);
					icon.ChangeScale(0.5f);
					icon.transform.SetParent(possessionIconParent, false);
					possessionAmountText.text = string.Format(I18n.Instance.t("have_amount"), _posessionNumber.ToString("#,0"));
				}
			}

			StartCoroutine(WaitFrame(1, () =>
			{
				isPositionInitialized = false;
			}));
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// アイテムアイコンを作成 アイテム⇒ゲームコイン等の交換で使用
		/// </summary>
		/// <param name="_leftItemId">左側（支払い側）のアイテムID</param>
		/// <param name="_leftAmount">左側（支払い側）のアイテム保持数</param>
		/// <param name="_rightItemId">右側（入手側）のアイテムID</param>
		/// <param name="_rightAmount">右側（入手側）のアイテム保持数</param>
		//---------------------------------------------------------------------
		public void SetContentItems(int _leftItemId, int _leftAmount, int _rightItemId, int _rightAmount, StyledText.COLORS _titleColor = StyledText.COLORS.STYLE_C)
		{
			// Without the contentItems object nothing changes: no title color, no icons and no
			// layout pass.
			if (contentItems == null)
				return;

			// The title color changes only when titleText is really a StyledText; otherwise the
			// color argument is ignored.
			var styledTitle = titleText as StyledText;
			if (styledTitle != null) styledTitle.SetColor(_titleColor);

			contentItems.SetActive(true);

			// The left side is built from its id and amount, with a framed icon at 0.8 scale. The
			// right side is built the same way below.
			Item item = Item.Create(_leftItemId, _leftAmount);
			ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME);
			icon.ChangeScale(0.8f);
			icon.transform.SetParent(leftContentIcon, false);
			// As with the right side, a negative amount hides the label's parent instead of
			// showing a number.
			if (_leftAmount >= 0)
			{
				leftContentText.text = _leftAmount.ToString("#,0");
			}
			else
			{
				leftContentText.transform.parent.gameObject.SetActive(false);
			}

			item = Item.Create(_rightItemId, _rightAmount);
			icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME);
			icon.ChangeScale(0.8f);
			icon.transform.SetParent(rightContentIcon, false);
			if (_rightAmount >= 0)
			{
				rightContentText.text = _rightAmount.ToString("#,0");
			}
			else
			{
				rightContentText.transform.parent.gameObject.SetActive(false);
			}

			StartCoroutine(WaitFrame(1, () =>
			{
				isPositionInitialized = false;
			}));
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// ボタンの設定
		/// </summary>
		/// <param name="_buttons">ボタンの種類</param>
		//---------------------------------------------------------------------
		private void SetButtons(MessageBoxConst.MsgBoxButton _buttons)
		{
			// The serialized button always becomes the negative or only choice. For two-button
			// kinds, CreateButton places a copy beside it for the positive choice.
			switch (_buttons)
			{
				case MessageBoxConst.MsgBoxButton.OK:
					button.GetComponentInChildren<Text>().text = I18n.Instance.t("ok");
					button.onClick.AddListener(() =>
					{
						OnButtonClick(MessageBoxConst.MsgBoxResult.OK);
						SoundPlayer.Instance.PlayButtonOK();
					});
					break;

				case MessageBoxConst.MsgBoxButton.OK_CANCEL:
					button.GetComponentInChildren<Text>().text = I18n.Instance.t("cancel");
					button.onClick.AddListener(() =>
					{
						OnButtonClick(MessageBoxConst.MsgBoxResult.CANCEL);
						SoundPlayer.Instance.PlayButtonCancel();
					});
					CreateButton(button, I18n.Instance.t("ok"), () =>
					{
						OnButtonClick(MessageBoxConst.MsgBoxResult.OK);
						SoundPlayer.Instance.PlayButtonOK();
				});

					// Called on the original button after the copy has been made, so this call
					// affects only the original.
					button.GetComponent<ToggleDisableButton>().SetActive(false);
					break;

				case MessageBoxConst.MsgBoxButton.YES_NO:
					button.GetComponentInChildren<Text>().text = I18n.Instance.t("no");
					button.onClick.AddListener(() =>
					{
						OnButtonClick(MessageBoxConst.MsgBoxResult.NO);
						SoundPlayer.Instance.PlayButtonCancel();
				});
					CreateButton(button, I18n.Instance.t("yes"), () =>
					{
						OnButtonClick(MessageBoxConst.MsgBoxResult.YES);
						SoundPlayer.Instance.PlayButtonOK();
				});

					button.GetComponent<ToggleDisableButton>().SetActive(false);
					break;

				// Any other button kind closes the popup right away during Initialize, and the
				// stored callback is never called.
				default:
					popup.HidePopup();
					break;
			}
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// ボタンを押されたときのコールバック
		/// </summary>
		/// <param name="_result">押されたボタンの種類</param>
		//---------------------------------------------------------------------
		private void OnButtonClick(MessageBoxConst.MsgBoxResult _result)
		{
			// The callback runs before HidePopup, so the caller gets the result while the popup
			// still exists.
			if (callback != null)
				callback(_result);

			popup.HidePopup();
		}
		//---------------------------------------------------------------------
		// 外タップ
		//---------------------------------------------------------------------
		public void OnCloseButtonClick()
		{
			// Does not close the popup. If no callback is set, an outside tap does nothing.
			if (callback != null)
			{
				callback(MessageBoxConst.MsgBoxResult.MASK_OR_CROSS); // 外部処理呼ぶ
			}
		}
		/// ---------------------------------------------------------------------
		/// <summary>
		/// ボタンを引数の数分作成
		/// </summary>
		/// <param name="_closeButton">複製するボタン(UnderlyingButton)</param>
		/// <param name="_label">ボタンに表示する文字列</param>
		/// <param name="_target">ボタンが押されたときのイベント</param>
		//---------------------------------------------------------------------
		private GameObject CreateButton(Button _closeButton, string _label, UnityEngine.Events.UnityAction _target)
		{
			// Copies the given button's GameObject under the same parent with local values kept.
			// It then sets the label on the copy's first child Text and adds the click listener.
			var obj = GameObject.Instantiate(_closeButton.gameObject);
			obj.transform.SetParent(_closeButton.transform.parent, false);
			obj.GetComponentInChildren<Text>().text = _label;
			obj.GetComponent<Button>().onClick.AddListener(_target);

			return obj;
		}
	}
}
