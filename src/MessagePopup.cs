/*
 * Shows message boxes. The state-code overload turns the code into localized text, and the other
 * overloads forward to the main Show. The main Show creates the popup, parents it to _root, loads
 * the MessagePopupUIView prefab into it, and routes the popup's close button to the view's close
 * handler. SetContentItem and SetSpendLockedKeys later add item displays to that same view.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using Saga;

namespace Saga
{
    public class MessagePopup : Popup
    {
        public MessagePopupUIView content;
        public static MessagePopup Show(Transform _root, int _stateCode, Action<MessageBoxConst.MsgBoxResult> _resultCallback = null, MessageBoxConst.MsgBoxButton _style = MessageBoxConst.MsgBoxButton.OK, int _width = 520, int _height = 390)
        {
            string message = string.Empty;
            // For code 500, the text "state_500" is used if it exists. Otherwise "state_none" is
            // used with {0} replaced by "500".
            if(I18n.Instance.ContainsKey("state_" + _stateCode))
            {
                message = I18n.Instance.t("state_" + _stateCode);
            }
            else
            {
                message = I18n.Instance.t("state_none").Replace("{0}", _stateCode.ToString());
            }

            return Show(_root, message, null, _resultCallback, _style, _width, _height);
        }

        /// <summary>
        /// Forwards with a null title. It has no default for the callback, so it is chosen only
        /// when one is passed.
        /// </summary>
        public static MessagePopup Show(Transform _root, string _message, System.Action<MessageBoxConst.MsgBoxResult> _resultCallback, MessageBoxConst.MsgBoxButton _style = MessageBoxConst.MsgBoxButton.OK, int _width = 520, int _height = 390)
        {
            return Show(_root, _message, null, _resultCallback, _style, _width, _height);
        }

        public static MessagePopup Show(Transform _root, string _message, string _title = null, Action<MessageBoxConst.MsgBoxResult> _resultCallback = null, MessageBoxConst.MsgBoxButton _style = MessageBoxConst.MsgBoxButton.OK, int _width = 520, int _height = 390)
        {
            MessagePopup popup = Create(_width, _height, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<MessagePopup>();
            }) as MessagePopup;

            popup.transform.SetParent(_root, false);
            popup.SetContents(_message, _title, _resultCallback, _style);
            // Must follow SetContents, because content is assigned there and its handler is read
            // here.
            popup.SetOnCloseClick(popup.content.OnCloseButtonClick);

            return popup;
        }

        private void SetContents(string _message, string _title, Action<MessageBoxConst.MsgBoxResult> _resultCallback, MessageBoxConst.MsgBoxButton _style)
        {
            // Assigns the content field that the close routing and the item-setting methods rely
            // on.
            this.content = MonoBehaviour.Instantiate(Resources.Load<MessagePopupUIView>("UI/Popup/MessagePopup"));
            this.content.transform.SetParent(this.contents.transform, false);

            this.content.Initialize(_message, _title, _resultCallback, _style, this);
        }
        
		public void SetContentItem(int _resourceType, int _id, int _num, bool _isShowPosessionItem = false, int _posessionNumber = 0)
		{
			// If the view component is missing, the call returns silently and changes nothing.
			MessagePopupUIView uiView = this.content.GetComponent<MessagePopupUIView>();
			if(uiView == null)
			{
				return;
			}
			uiView.SetContentItem(_resourceType, _id, _num, _isShowPosessionItem, _posessionNumber);
		}

		/// <summary>
		/// 「クリスタル X10、プラチナ X20 を消費して***しますか？」を表示したい・・・
		/// </summary>
		public void SetSpendLockedKeys(int _leftItemId, int _leftAmount, int _rightItemId, int _rightAmount, StyledText.COLORS _titleColor = StyledText.COLORS.STYLE_C)
		{
			MessagePopupUIView uiView = this.content.GetComponent<MessagePopupUIView>();
			if(uiView == null)
			{
				return;
			}
			uiView.SetContentItems(_leftItemId, _leftAmount, _rightItemId, _rightAmount, _titleColor);
		}
        
        // 手動処理
        public void HidePopup()
        {
            this.Hide();
        }

        /// <summary>
        /// Adds nothing beyond the base close. HidePopup calls through here.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
        }
    }
}
