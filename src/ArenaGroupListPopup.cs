/*
 * Builds a 600x600 popup listing arena groups, created through Popup.Create and then filled and
 * parented by Show. SetContents loads the ArenaGroupList prefab from Resources, places it under
 * contents and initializes its view with this popup and the group data. PressHide just calls Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ArenaGroupListPopup : Popup
	{
		/// <summary>
		/// Group type codes for the int _groupType parameter, which Show forwards untouched to the
		/// view.
		/// </summary>
		public const int GROUP_TYPE_ARENA = 1;
		public const int GROUP_TYPE_GRAND_ARENA = 2;

		public static ArenaGroupListPopup Show(Transform _parent, List<ArenaGroupInfo> _arenaGroups, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
		{
			ArenaGroupListPopup popup = Popup.Create(600, 600, (GameObject _gameObject) => { return _gameObject.AddComponent<ArenaGroupListPopup>(); }) as ArenaGroupListPopup;
			popup.SetContents(_arenaGroups, _highestArenaRank, _arenaChangeTimeSinceLevelLoad, _groupType);
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		void SetContents(List<ArenaGroupInfo> _arenaGroups, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
		{
			var generatedObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ArenaGroupList"));
			generatedObject.transform.SetParent(contents.transform, false);
			ArenaGroupListUIView uiView = generatedObject.GetComponent<ArenaGroupListUIView>();
			uiView.Initialize(this, _arenaGroups, _highestArenaRank, _arenaChangeTimeSinceLevelLoad, _groupType);
		}

		public void PressHide()
		{
			Hide();
		}
	}
}
