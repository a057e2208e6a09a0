namespace Saga
{
    public class MessageBoxConst
    {
        /** メッセージボックスボタンの種類 */
        public enum MsgBoxButton
        {
            OK = 0,      // OK
            OK_CANCEL,      // OK Cancel
            YES_NO,         // Yes No
            YES_NO_CANCEL,  // Yes No Cancel
            JUMP_TO_QUEST,  // Play Cancel
            JUMP_TO_GEM_SHOP, // Play Cancel
            JUMP_TO_SHOP,   // ショップへ Cancel
            NOW_LATER,   //  今すぐ  後で
            RETRY_TITLE,   //  リトライ  タイトル
            RETURN_RETIRE, // 戻る　撤退
            /// <summary>
            /// The button order is disagree then agree, which is the opposite of what the member
            /// name suggests.
            /// </summary>
            AGREE_NOTAGREE //  同意しない    同意する
        };

        /// <summary>
        /// Numbered implicitly from YES = 0, so changing the order changes the values.
        /// </summary>
        public enum MsgBoxResult
        {
            YES = 0,
            NO,
            OK,
            CANCEL,
            ABORT,
            RETRY,
            IGNORE,
            CACHE_CLEAR,
            MASK_OR_CROSS,
        };
    }
}
