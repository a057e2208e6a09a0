/*
 * Hosts an enemy information view that the caller supplies in an 860 by 510 popup. It moves that
 * view into the content area and initializes it with the character; no asset is loaded here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class EnemyInformationPopup : Popup
	{
		public static EnemyInformationPopup Show(Character _character, Transform _parent, EnemyInformationUIView _view)
		{
			EnemyInformationPopup popup = Popup.Create(860f, 510f, (_gameObject) => {
				return _gameObject.AddComponent<EnemyInformationPopup>();
			}) as EnemyInformationPopup;
			popup.SetContents(_character, _view);
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		private void SetContents(Character _character, EnemyInformationUIView _view)
		{
			// The view is reparented without keeping its world position, so it takes its layout
			// from the content area.
			_view.transform.SetParent(contents.transform, false);
			_view.Initialize(_character);
		}
	}
}
