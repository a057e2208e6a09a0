/*
 * Shows a message dialog with a heading and a body, both held inside one prefab placed in the
 * dialog's scroll contents. ShowTitleBox creates the dialog through ModalDialog.Create with the
 * MessageBox window sizes, and then SetContents fills the heading and body. Unlike
 * MessageBox.Show, it does not narrow the text width and does not call SetPositionInitialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// 見出し付きメッセージボックス
    /// </summary>
    public class MessageWithTitleBox : MessageBox
    {
        #region クラスメソッド
        /// <summary>
        /// 見出し付きメッセージを表示する
        /// </summary>
        /// <param name="_message">表示文章</param>
        /// <param name="_title">タイトル</param>
        /// <param name="_onResult">ボタン押下時コールバック</param>
        public static MessageWithTitleBox ShowTitleBox(string _message, string _title = null, Action<object, MessageBoxConst.MsgBoxResult> _onResult = null, TextAnchor _anchor = TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton _buttons = MessageBoxConst.MsgBoxButton.OK, WindowSize _windowSize = WindowSize.DEFAULT)
        {
            // Null is passed as the dialog title, because the heading is drawn by the prefab's
            // TextTitle instead. The factory adds a MessageWithTitleBox component, so the cast
            // gives this type.
            MessageWithTitleBox _message_title = ModalDialog.Create(null, _onResult, (int)MessageBox.SizeList[(int)_windowSize].x, (int)MessageBox.SizeList[(int)_windowSize].y, _buttons, _gameObject => _gameObject.AddComponent<MessageWithTitleBox>()) as MessageWithTitleBox;
            _message_title.SetContents(_title, _message, _anchor);

            return _message_title;
        }

        /// <summary>
        /// 画面構成
        /// </summary>
        /// <param name="_title">タイトル</param>
        /// <param name="_message">表示文章</param>
        /// <param name="_anchor">ポジション</param>
        private void SetContents(string _title, string _message, TextAnchor _anchor)
        {
            // The prefab must have children named "TextTitle" and "TextBody". Passing false to
            // SetParent keeps its local layout under contents.
            GameObject _instance = GameObject.Instantiate(Resources.Load<GameObject>("UI/Dialogs/MessageWithTitleBox"));
            _instance.transform.SetParent(contents.transform, false);

            Text _object_title = _instance.transform.Find("TextTitle").gameObject.GetComponent<Text>();
            _object_title.text = _title;

            Text _object_message = _instance.transform.Find("TextBody").gameObject.GetComponent<Text>();
            _object_message.text = _message;
            // The anchor applies only to the body; the heading keeps the prefab's own alignment.
            _object_message.alignment = _anchor;

            // The clone becomes the ScrollRect's content, so the heading and body scroll together.
            contents.GetComponent<ScrollRect>().content = _instance.GetComponent<RectTransform>();
        }
        #endregion
    }
}
