/*
 * Sets the title and value labels of one parameter row for OrbParamPanelUIView.SetParam.
 */
using UnityEngine;

namespace Saga
{
    public class OrbParamPartsUIView : MonoBehaviour
    {
        [SerializeField]
        protected I18nText titleText;
        [SerializeField]
        protected I18nText paramText;

        public void SetText(string _title, string _value)
        {
            titleText.text = _title;
            paramText.text = _value;
        }
    }
}
