using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// Yes/no confirmation of the tower screen. With a treasure it also shows the treasure and the
	/// gems opening it at once costs. The popup closes on either answer and reports it.
	/// </summary>
	public class TowerConfirmPopup : Popup
	{
		public static TowerConfirmPopup Show(float _width, float _height)
		{
			TowerConfirmPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<TowerConfirmPopup>();
			}) as TowerConfirmPopup;
			return popup;
		}

		/// <summary>
		/// _treasure may be null for a plain confirmation. _onAction gets true for OK.
		/// </summary>
		public void SetContents(string _text, Tower.Treasure _treasure, UnityAction<bool> _onAction)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/TowerConfirm"));
			go.transform.SetParent(contents.transform, false);
			TowerConfirmUIView view = go.GetComponent<TowerConfirmUIView>();
			view.Initialize(_text, _treasure, (bool _isOk) => {
				Hide();
				if (_onAction != null)
				{
					_onAction(_isOk);
				}
			});
		}
	}
}
