/*
 * Header of the item information panel, holding a title, a held-amount line and the slot that the
 * item icon is parented into.
 */
using UnityEngine;

namespace Saga
{
    public class ItemInformationHeaderUIView : MonoBehaviour
    {
        [SerializeField]
        protected I18nText titleText;
        [SerializeField]
        protected I18nText haveText;

        [SerializeField]
        protected GameObject itemIcon;

        public void SetTextTitle(string _title = "")
        {
            titleText.text = _title;
        }

        public void SetTextTitleAmount(string _title = "", string _have = "")
        {
            titleText.text = _title;
            // The localized have_amount text is a format string whose {0} is filled with _have,
            // for example "5".
            haveText.text = string.Format(I18n.Instance.t("have_amount"), _have);
        }

        /// <summary>
        /// Exposes the slot so ItemInformationUIView can reparent the created icon into it.
        /// </summary>
        public GameObject icon {
            get { return itemIcon; }
        }
    }
}
