/*
 * Shows orb parameters in a fixed list of rows filled by index, plus a required character level
 * label. HideAllParams resets the rows before they are filled again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class OrbParamPanelUIView : MonoBehaviour
    {
        [SerializeField]
        protected List<OrbParamPartsUIView> paramPartsList;

        [SerializeField]
        protected I18nText needCharaLevelTitle;
        [SerializeField]
        protected I18nText needCharaLevelValue;

        private void Start()
        {
            // Fills the title with the "equip_notice" format using an empty string as its
            // argument.
            needCharaLevelTitle.text = string.Format(I18n.Instance.t("equip_notice"), string.Empty);
        }

        public void SetNeedCharaLevel(string _level)
        {
            needCharaLevelValue.text = _level;
        }

        public bool SetParam(int _index, string _title, string _value)
        {
            // An index inside the list sets and shows that row and returns true. An index past the
            // end changes nothing and returns false.
            if (paramPartsList.Count > _index)
            {
                paramPartsList[_index].SetText(_title, _value);
                paramPartsList[_index].gameObject.SetActive(true);

                return true;
            }

            return false;
        }

        public void HideAllParams()
        {
            for (int i = 0; i < paramPartsList.Count; i++)
            {
                paramPartsList[i].gameObject.SetActive(false);
            }
        }
    }
}
