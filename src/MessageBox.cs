/*
 * Shows modal message dialogs built on ModalDialog. All three Show overloads end in the
 * message-and-title overload. It creates a dialog sized from SizeList by WindowSize, puts the
 * message prefab into the dialog's scrolling contents through SetText, and narrows the text to the
 * window width minus 60. SetPositionInitialize then stores the text rect and the contents rect and
 * clears isPositionInitialized. This arms LateUpdate, which on a later frame either pins a tall
 * text to the top or turns off vertical scrolling, and then marks itself done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// メッセージボックス
    /// </summary>
    public class MessageBox : ModalDialog
    {
        private RectTransform m_rectTransform;
        private RectTransform content;

        /// <summary>
        /// サイズリスト
        /// </summary>
        protected static readonly Vector2[] SizeList = new Vector2[]
            {    
                new Vector2(400f, 300f),  // Small
                new Vector2(520f, 390f),  // Middle
                new Vector2(800f, 600f)	// Large
            };

        /// <summary>
        /// ウィンドウサイズ
        /// </summary>
        public enum WindowSize
        {
            /// <summary>
            /// Each value is used as an index into SizeList, so the order here must match the array
            /// order; for example DEFAULT is 1, which gives 520x390.
            /// </summary>
            SMALL = 0,  // 400,300
            DEFAULT,    // 520,390
            LARGE,      // 800,600
        }

        //ポジション調整が初期化されているかどうか
        private bool isPositionInitialized = false;

        #region クラスメソッド
        /// <summary>
        /// ステートコードからメッセージボックスを表示する
        /// </summary>
        /// <param name="_stateCode">ステートコード</param>
        /// <param name="_onResult">ボタン押下時コールバック</param>
        public static MessageBox Show(int _stateCode, Action<object, MessageBoxConst.MsgBoxResult> _onResult = null, MessageBoxConst.MsgBoxButton _buttons = MessageBoxConst.MsgBoxButton.OK, WindowSize _windowSize=WindowSize.DEFAULT)
        {
            string strKey = string.Empty;

            // A state code such as 404 is looked up as "state_404"; if that key is missing, the
            // "state_none" text is used with its {0} replaced by the code.
            if( I18n.Instance.ContainsKey("state_" + _stateCode)) {
                strKey = I18n.Instance.t("state_" + _stateCode);
            } else {
                strKey = I18n.Instance.t("state_none").Replace("{0}", _stateCode.ToString());
            }

            // A state-code message never has a title and is always centred.
            return Show(strKey, null, _onResult, TextAnchor.MiddleCenter, _buttons, _windowSize);
        }

        /// <summary>
        /// メッセージを表示する
        /// </summary>
        /// <param name="_message">表示文章</param>
        /// <param name="_onResult">ボタン押下時コールバック</param>
        public static MessageBox Show(string _message, Action<object, MessageBoxConst.MsgBoxResult> _onResult, MessageBoxConst.MsgBoxButton _buttons = MessageBoxConst.MsgBoxButton.OK,WindowSize _windowSize=WindowSize.DEFAULT)
        {
            return Show(_message, null, _onResult, TextAnchor.MiddleCenter, _buttons, _windowSize);
        }

        /// <summary>
        /// メッセージを表示する
        /// </summary>
        /// <param name="_message">表示文章</param>
        /// <param name="_title">タイトル</param>
        /// <param name="_onResult">ボタン押下時コールバック</param>
        public static MessageBox Show(string _message, string _title = null, Action<object, MessageBoxConst.MsgBoxResult> _onResult = null, TextAnchor _anchor = TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton _buttons = MessageBoxConst.MsgBoxButton.OK,WindowSize _windowSize=WindowSize.DEFAULT)
        {
            // The factory lambda adds a MessageBox component, so the cast gives this type. The
            // float sizes from SizeList are truncated to int for the dialog.
            MessageBox _message_box = ModalDialog.Create(_title, _onResult, (int)MessageBox.SizeList[(int)_windowSize].x, (int)MessageBox.SizeList[(int)_windowSize].y, _buttons, _gameObject => _gameObject.AddComponent<MessageBox>()) as MessageBox;

            RectTransform rect = _message_box.SetText(_message,_anchor);
            // Only the width is reset, keeping 60 units of side gap: DEFAULT gives 520 - 60 = 460,
            // and the height stays as the prefab set it.
            rect.sizeDelta = new Vector2(MessageBox.SizeList[(int)_windowSize].x - 60.0f, rect.sizeDelta.y); //左右の隙間

            // This must come after SetText, because LateUpdate compares the rect that SetText
            // returned against the contents area.
            _message_box.SetPositionInitialize(rect,_message_box.contents.GetComponent<RectTransform>());

            return _message_box;
        }

        /// <summary>
        /// 早くポジションを変更するとメッセージがずれてしまうので、
        /// １フレーム毎に実行して読込を待つ
        /// </summary>
        void LateUpdate()
        {
            // The layout pass runs once for each SetPositionInitialize call; after that,
            // LateUpdate returns at once.
            if( isPositionInitialized) {
                return;
            }

            // If no contents rect was stored, nothing is adjusted, but the pass is still marked as
            // done.
            if( content != null ) {
                // If the text is taller than the contents area (say 500 against 300), it is
                // anchored top-centre with a top pivot, so it starts at the top edge; otherwise it
                // fits, and vertical scrolling is switched off.
                if (m_rectTransform.sizeDelta.y > content.sizeDelta.y) {
                    m_rectTransform.anchorMax = new Vector2(0.5f, 1);
                    m_rectTransform.anchorMin = new Vector2(0.5f, 1);
                    m_rectTransform.pivot = new Vector2(0.5f, 1);
                    m_rectTransform.anchoredPosition = Vector2.zero;
                } else {
                    ScrollRect sr = content.GetComponent<ScrollRect>();
                    sr.vertical = false;
                }
            }

            isPositionInitialized = true;
        }

        /// <summary>
        /// メッセージ設定
        /// </summary>
        protected RectTransform SetText(string _message, TextAnchor _ancher = TextAnchor.UpperLeft)
        {
            // The prefab is loaded and cloned on every call. Passing false to SetParent keeps the
            // prefab's local layout under contents.
            GameObject _instance = GameObject.Instantiate(Resources.Load<GameObject>("UI/Dialogs/MessageBox"));
            _instance.transform.SetParent(contents.transform, false);

            // The prefab must have a child named "Text"; the alignment and message are applied to
            // it.
            Text _message_text = _instance.transform.Find("Text").gameObject.GetComponent<Text>();
            _message_text.alignment = _ancher;
            _message_text.text = _message;

            // The clone becomes the ScrollRect's content, so the dialog scrolls this message.
            contents.GetComponent<ScrollRect>().content = _instance.GetComponent<RectTransform>();

            return _instance.GetComponent<RectTransform>();
        }

        /// <summary>
        /// This stores the rects for LateUpdate and re-arms its one-time layout pass.
        /// </summary>
        protected void SetPositionInitialize(RectTransform _rt,RectTransform _content)
        {
            m_rectTransform = _rt;
            content = _content;
            isPositionInitialized = false;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            DummyClose();
        }
        #endregion
    }
}
