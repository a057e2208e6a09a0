using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// ショップマスター: the medals (tokens) spent in the medal shops.
	/// </summary>
	public class ShopMaster : MasterBase<ShopMasterData>
	{
		public ShopMaster() : base("shop_master") {}

		protected override ShopMasterData Parse(JSONNode _node)
		{
			ShopMasterData data = new ShopMasterData();
			data.medalData = ParseList(_node["medalData"], n => new MedalData() {
				name = n["name"].Value,
				medalId = n["medalId"].AsInt,
				shopId = n["shopId"].AsInt,
				sceneIdList = ParseList(n["sceneIdList"], s => (SceneManager.SceneId)s.AsInt),
			});
			return data;
		}
	}

	public class ShopMasterData
	{
		public List<MedalData> medalData = new List<MedalData>();

		/// <summary>
		/// Looks a medal up by its constant name, such as "TOKEN_ID_ARENA_MEDAL". Null when none.
		/// </summary>
		public MedalData GetMedalDataByName(string _name)
		{
			return medalData.Find(x => x.name == _name);
		}
	}

	/// <summary>
	/// A medal: its token id, the shop that takes it and the scenes where it is earned.
	/// </summary>
	public class MedalData
	{
		public string name;
		public int medalId;
		public int shopId;
		public List<SceneManager.SceneId> sceneIdList = new List<SceneManager.SceneId>();
	}
}
