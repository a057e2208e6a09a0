using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// The stash box popup: the list of stashed contents, each with its receive button, and a
	/// button that receives everything.
	/// </summary>
	public class StashPopup : Popup
	{
		private const float WIDTH = 900f;
		private const float HEIGHT = 600f;
		private const string CONTENTS_PREFAB_NAME = "UI/Popup/Stash";

		private StashUIView stashUIView = null;

		public static StashPopup Show()
		{
			return Create(WIDTH, HEIGHT, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<StashPopup>();
			}) as StashPopup;
		}

		/// <summary>
		/// Builds the list; _receive gets the inbox id of the entry whose button was pressed.
		/// </summary>
		public void SetContents(UnityAction<long> _receive, UnityAction _receiveAll)
		{
			GameObject view = Instantiate(Resources.Load<GameObject>(CONTENTS_PREFAB_NAME)) as GameObject;
			view.transform.SetParent(this.contents.transform, false);

			this.stashUIView = view.GetComponent<StashUIView>();
			this.stashUIView.Initialize(_receive, _receiveAll);
		}

		public StashUIView GetStashUIView()
		{
			return this.stashUIView;
		}
	}
}
