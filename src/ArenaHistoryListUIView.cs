using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// Holds the histories the arena history panel shows; ItemArenaHistory cells read their entry
	/// from here by index.
	/// </summary>
	public class ArenaHistoryListUIView : MonoBehaviour
	{
		private List<JSONNode> arenaHistories = new List<JSONNode>();
		private List<object> grandArenaHistories = new List<object>();

		public List<JSONNode> ArenaHistories
		{
			get { return arenaHistories; }
		}

		public List<object> GrandArenaHistories
		{
			get { return grandArenaHistories; }
		}

		/// <summary>
		/// Replaces the arena histories with the entries of a JSON array.
		/// </summary>
		public void SetArenaHistories(JSONNode _histories)
		{
			arenaHistories.Clear();
			if (_histories == null)
			{
				return;
			}
			for (int i = 0; i < _histories.Count; i++)
			{
				arenaHistories.Add(_histories[i]);
			}
		}

		/// <summary>
		/// Replaces the grand arena histories; a null list leaves none.
		/// </summary>
		public void SetGrandArenaHistories(List<object> _histories)
		{
			grandArenaHistories.Clear();
			if (_histories != null)
			{
				grandArenaHistories.AddRange(_histories);
			}
		}
	}
}
