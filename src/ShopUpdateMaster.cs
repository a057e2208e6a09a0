using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// ショップ更新マスター: the hours of the day at which each shop restocks.
	/// </summary>
	public class ShopUpdateMaster : MasterBase<ShopUpdateMasterData>
	{
		public ShopUpdateMaster() : base("shop_update_master") {}

		protected override ShopUpdateMasterData Parse(JSONNode _node)
		{
			ShopUpdateMasterData data = new ShopUpdateMasterData();
			data.shopUpdateData = ParseList(_node["shopUpdateData"], n => new ShopUpdateData() {
				shopId = n["shopId"].AsInt,
				updateTimes = ParseList(n["updateTimes"], t => t.AsInt),
			});
			return data;
		}
	}

	public class ShopUpdateMasterData
	{
		public List<ShopUpdateData> shopUpdateData = new List<ShopUpdateData>();

		/// <summary>
		/// The restock hours of a shop in ascending order; empty for a shop that never restocks.
		/// </summary>
		public List<int> GetUpdateTimeListById(int _shopId)
		{
			ShopUpdateData data = shopUpdateData.Find(x => x.shopId == _shopId);
			return data != null ? data.updateTimes : new List<int>();
		}
	}

	public class ShopUpdateData
	{
		public int shopId;
		/// <summary>Hours (0-23, UTC) in ascending order.</summary>
		public List<int> updateTimes = new List<int>();
	}
}
