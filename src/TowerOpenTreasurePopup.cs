using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// Asks what to do with a new treasure while the slots are full: give it up or open it at
	/// once. The popup closes on either answer and reports it with the treasure.
	/// </summary>
	public class TowerOpenTreasurePopup : Popup
	{
		public static TowerOpenTreasurePopup Show(float _width, float _height)
		{
			TowerOpenTreasurePopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<TowerOpenTreasurePopup>();
			}) as TowerOpenTreasurePopup;
			return popup;
		}

		/// <summary>
		/// _onCloseAction gets the treasure and true to open it at once, false to give it up.
		/// </summary>
		public void SetContents(Tower.Treasure _treasure, UnityAction<Tower.Treasure, bool> _onCloseAction)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/TowerOpenTreasure"));
			go.transform.SetParent(contents.transform, false);
			TowerOpenTreasureUIView view = go.GetComponent<TowerOpenTreasureUIView>();
			view.Initialize(_treasure, (long _sequenceId, bool _isOpen) => {
				// Hidden first, since the caller may show this choice again.
				Hide();
				if (_onCloseAction != null)
				{
					_onCloseAction(_treasure, _isOpen);
				}
			});
		}
	}
}
