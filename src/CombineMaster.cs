/*
 * Reads the master named "combine_master" from JSON: each entry of its combineDatas array becomes
 * a CombineData holding an item id and the list of material item ids with their amounts.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 合成マスター: the materials each craftable item is made from.
	/// </summary>
	public class CombineMaster : MasterBase<CombineMasterData>
	{
		public CombineMaster() : base("combine_master") {}

		protected override CombineMasterData Parse(JSONNode _node)
		{
			CombineMasterData data = new CombineMasterData();
			data.combineDatas = ParseList(_node["combineDatas"], n => new CombineData() {
				itemId = n["itemId"].AsInt,
				materials = ParseList(n["materials"], m => new CombineData.Material() {
					itemId = m["itemId"].AsInt,
					amount = m["amount"].AsInt,
				}),
			});
			return data;
		}
	}

	public class CombineMasterData
	{
		public List<CombineData> combineDatas = new List<CombineData>();
	}

	public class CombineData
	{
		public int itemId;
		/// <summary>
		/// Starts empty, so a CombineData built outside Parse holds no materials rather than null.
		/// </summary>
		public List<Material> materials = new List<Material>();

		public class Material
		{
			public int itemId;
			public int amount;
		}
	}
}
