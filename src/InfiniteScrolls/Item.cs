namespace Saga.InfiniteScrolls
{
	/// <summary>
	/// A cell of an InfiniteScroll; it shows the data entry of the index it is given.
	/// </summary>
	public interface Item
	{
		void UpdateItem(int _count);
	}
}
