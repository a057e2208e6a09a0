/*
 * Opens a cheer-message popup in two steps. Show only creates the sized popup, and SetContents
 * must be called afterwards to load the "UI/Popup/MessageCheer" prefab and initialize its
 * MessageCheerUIView. The view closes the popup itself through the hideAction set here.
 */
using UnityEngine;
using UnityEngine.UI;

using Saga;


namespace Saga
{
	public class MessageCheerPopup : Popup
	{

		public static MessageCheerPopup Show(float _width = 800.0f, float _height = 500.0f)
		{
			MessageCheerPopup popup = Create(_width, _height, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<MessageCheerPopup>();
			}) as MessageCheerPopup;

			
			return popup;
		}


		public void SetContents(string _playerName, int _remainNum, int _stamina)
		{
			GameObject obj = Instantiate(Resources.Load<GameObject>("UI/Popup/MessageCheer")) as GameObject;
			obj.transform.SetParent(this.contents.transform, false);

			MessageCheerUIView messageCheer = obj.GetComponent<MessageCheerUIView>();
			messageCheer.Initialize(_playerName, _remainNum, _stamina);
			messageCheer.hideAction = () => {
				this.Hide();
			};
		}
		
		public void Hide()
		{
			base.Hide();
		}

	}
}
