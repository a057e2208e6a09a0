using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// One entry of the stash box: the content's icon, the comment it came with, the time left
    /// before it expires and the button that receives it.
    /// </summary>
    public class StashListItemView : MonoBehaviour
    {
        [SerializeField] private Transform trnIcon = null;
        [SerializeField] private Text textComment = null;
        [SerializeField] private Text textExpired = null;
        /// <summary>
        /// 受け取りボタン
        /// </summary>
        public Button receiveButton = null;

        /// <summary>
        /// Shows _data; the icon of an earlier entry is destroyed first, since the cell is reused.
        /// </summary>
        public void Initialize(StashData _data)
        {
            foreach (Transform child in trnIcon)
            {
                Destroy(child.gameObject);
            }

            ItemIcon icon = ItemHelper.CreateIcon(_data.contentType, _data.contentId, _data.contentAmount, ItemIcon.DefineParts.FRAME, true);
            if (icon != null)
            {
                icon.transform.SetParent(trnIcon, false);
            }

            textComment.text = _data.commentText;
            textExpired.text = TimeUtil.SecondsToStringTimeRemaining(_data.expiredAt);
        }
    }
}
