/*
 * Shows a fixed 900x600 popup with a title and scrollable info text. Show creates the popup and
 * fills it in one call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class HelpPopup : Popup
    {
        /// <summary>
        /// コンテンツのスクロー ビューにプレハブを置き換えます.
        /// </summary>
        /// <param name="_title">Title.</param>
        /// <param name="_info">Info.</param>
        public static HelpPopup Show(string _title, string _info)
        {
            HelpPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => _gameObject.AddComponent<HelpPopup>()) as HelpPopup;
            popup.SetContents(_title, _info);
            return (popup);
        }

        public void SetContents(string _title, string _info)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/HelpPopup"));
            go.transform.SetParent(contents.transform, false);
            // These paths must match the prefab hierarchy; if Find returns null, the GetComponent
            // call throws NullReferenceException.
            Text title = go.transform.Find("TitleBase/Title").GetComponent<Text>();
            Text info = go.transform.Find("InfoScroll/Info").GetComponent<Text>();
            title.text = _title;
            info.text = _info;
        }
    }
}
