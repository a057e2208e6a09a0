/*
 * Shows a message popup with a title, body text and one OK button. Show only creates an empty
 * popup, so SetContents must be called next to build the prefab, fill both texts and store the
 * close callback. Pressing OK goes through this class's Hide, which runs that callback before the
 * base hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class CommonPopup : Popup
	{
        Action onCloseAction;
		public static CommonPopup Show(float _width = 800f, float _height = 500f)
		{
			CommonPopup popup = Popup.Create(_width, _height, (_gameObject) => {
				return _gameObject.AddComponent<CommonPopup>();
			}) as CommonPopup;

			return popup;
		}

		public void SetContents(string _title, string _body, Action _action)
		{
			GameObject contentObject = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/CommonPopup"));
			contentObject.transform.SetParent(contents.transform, false);	

			Transform textTitle = contentObject.transform.FindChild("Title/Text");
			Text nameText = textTitle.GetComponent<Text>();
			nameText.text = _title;

			Transform textBody = contentObject.transform.FindChild("TextBody");
			Text bodyText = textBody.GetComponent<Text>();
			bodyText.text = _body;

			Transform okButton = contentObject.transform.FindChild("OkButton");
			Button okbutton = okButton.GetComponent<Button>();
			okbutton.onClick.AddListener(() =>
			{
				Hide();
			});
			onCloseAction = _action;
		}

        /// <summary>
        /// This Hide is not marked override, so a call made through a Popup reference runs the base
        /// Hide and skips the stored callback.
        /// </summary>
        public void Hide()
        {
            if (onCloseAction != null)
            {
                onCloseAction();
            }
            base.Hide();
        }
		
	}
}
