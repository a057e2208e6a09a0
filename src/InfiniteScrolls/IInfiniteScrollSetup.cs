using UnityEngine;

namespace Saga.InfiniteScrolls
{
	/// <summary>
	/// A controller on the same object as an InfiniteScroll: it sizes the content and fills the
	/// cells that the scroll hands it.
	/// </summary>
	public interface IInfiniteScrollSetup
	{
		void OnPostSetupItems(int _itemOffsetLast = 0, int _itemOffsetFirst = 0);
		void OnUpdateItem(int _itemCount, GameObject _obj);
		void SetMax(int _max);
		void SetItemTotal(int _itemTotal);
	}
}
