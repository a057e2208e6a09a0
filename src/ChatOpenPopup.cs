/*
 * Creates a popup of the given width and height, then fills its contents area with an instance of
 * the chat partner list prefab loaded from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ChatOpenPopup : Popup
    {
        public static ChatOpenPopup Show(float _width = 700, float _height = 640)
        {
            ChatOpenPopup popup = Popup.Create(_width, _height, (_gameObject) =>
            {
                return _gameObject.AddComponent<ChatOpenPopup>();
            }) as ChatOpenPopup;

            // Contents are added before returning, so the caller gets a filled popup.
            popup.SetContents();

            return popup;
        }
        public void SetContents()
        {
            GameObject contentObject = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ChatPartnerList"));
            contentObject.transform.SetParent(contents.transform, false);
        }
    }
}
