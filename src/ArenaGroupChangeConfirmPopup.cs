/*
 * Builds a 640x480 confirmation popup. Show creates it through Popup.Create, whose factory
 * attaches this component to the new object, then fills it and parents it. SetContents
 * instantiates the ArenaGroupChangeConfirm prefab from Resources under contents. It then passes
 * this popup, the group list popup and the arena data on to the prefab's view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ArenaGroupChangeConfirmPopup : Popup
	{
		public static ArenaGroupChangeConfirmPopup Show(Transform _parent, ArenaGroupListPopup _groupListPopup, ArenaGroupInfo _arenaGroup, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
		{
			ArenaGroupChangeConfirmPopup popup = Popup.Create(640, 480, (GameObject _gameObject) => { return _gameObject.AddComponent<ArenaGroupChangeConfirmPopup>(); }) as ArenaGroupChangeConfirmPopup;
			// Contents are filled before the popup is parented, and the view receives both this
			// popup and the list popup.
			popup.SetContents(_groupListPopup, _arenaGroup, _highestArenaRank, _arenaChangeTimeSinceLevelLoad, _groupType);
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		void SetContents(ArenaGroupListPopup _groupListPopup, ArenaGroupInfo _arenaGroups, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
		{
			var generatedObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ArenaGroupChangeConfirm"));
			generatedObject.transform.SetParent(contents.transform, false);
			ArenaGroupChangeConfirmUIView uiView = generatedObject.GetComponent<ArenaGroupChangeConfirmUIView>();
			uiView.Initialize(this, _groupListPopup, _arenaGroups, _highestArenaRank, _arenaChangeTimeSinceLevelLoad, _groupType);
		}

		public void PressHide()
		{
			Hide();
		}
	}
}
