/*
 * Base class for popups: it loads the root prefab from Resources, lets a delegate attach the
 * concrete Popup subclass, then sizes the contents panel and places the close button at its
 * corner. Awake wires the mask, the close button and the scene's back key so that each one ends in
 * the virtual Hide, which destroys the whole object. Subclasses override Hide to add work to every
 * kind of close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
    public class Popup : MonoBehaviour
    {
        public static string POPUP_PREFAB_NAME = "UI/PopupRoot";

        public delegate Popup AddComponentDelegate(GameObject _gameObject);

        public GameObject root;
        public GameObject contents;

        // CloseButton
        GameObject button;
        Button mask;

        Action onCloseClick;

        /// <summary>
        /// When the instantiated object is active, AddComponent runs Awake immediately, so root,
        /// contents and button are found before ChangeSize uses them. With _waitAnimation true,
        /// root stays inactive until SetActivePopup(true) is called.
        /// </summary>
        public static Popup Create(float _width, float _height, AddComponentDelegate _addComponent, bool _waitAnimation = false)
        {
            var gameObject = GameObject.Instantiate(Resources.Load<GameObject>(POPUP_PREFAB_NAME)) as GameObject;
            var popup = _addComponent(gameObject);
            popup.ChangeSize(_width, _height);

            popup.SetActivePopup(!_waitAnimation);

            return popup;
        }

        /// <summary>
        /// Unlike the other overload, this one never calls SetActivePopup, so root keeps whatever
        /// active state the given prefab has.
        /// </summary>
        public static Popup Create(float _width, float _height, AddComponentDelegate _addComponent, string _basePrefabName)
        {
            var gameObject = GameObject.Instantiate(Resources.Load<GameObject>(_basePrefabName)) as GameObject;
            var popup = _addComponent(gameObject);
            popup.ChangeSize(_width, _height);
            return popup;
        }

        public void SetOnCloseClick(Action action)
        {
            onCloseClick = action;
        }

        protected void ChangeSize(float _width, float _height)
        {
            contents.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);

            // Places the button 18 units outside the top-left corner of contents; for a 600 by 400
            // popup it lands at (-318, 218).
            button.transform.localPosition = new Vector3(-(_width / 2) - 18, (_height / 2) + 18, 0.0f);
        }

        public virtual void Hide()
        {
            SceneManager.Instance.RemoveBackKeyActionEvent();

            // These checks use Unity's overloaded null comparison, so Destroy is not called for an
            // object that has already been destroyed.
            if (this != null && gameObject != null)
                Destroy(gameObject);
        }


    #region UnityCallbacks
        protected virtual void Awake()
        {
            root = transform.Find("Popup").gameObject;
            contents = transform.Find("Popup/Contents").gameObject;
            mask = transform.Find("Mask").gameObject.GetComponent<Button>();
            mask.onClick.AddListener(OnClose);
            button = transform.Find("Popup/CloseButton").gameObject;
            Button closeButton = button.GetComponent<Button>();
            closeButton.onClick.AddListener(OnClose);

            // Hide is bound as a virtual method group, so the back key runs a subclass's override.
            SceneManager.Instance.AddBackKeyActionEvent(Hide);
        }

        void OnClose()
        {
            if (onCloseClick != null)
            {
                onCloseClick();
                // The callback is cleared after one call, so it runs at most once, even if a close
                // is triggered again.
                onCloseClick = null;
            }

            Hide();

            SoundPlayer.Instance.PlayButtonCancel();
        }
    #endregion

    #region AnimationEvents
        protected void SetActivePopup(bool _isActive = true)
        {
            root.SetActive(_isActive);
        }
    #endregion
    }
}
