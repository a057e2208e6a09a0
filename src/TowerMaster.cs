using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 塔マスター: gem prices for recovering and for opening treasure early.
	/// </summary>
	public class TowerMaster : MasterBase<TowerMasterData>
	{
		public TowerMaster() : base("tower_master") {}

		protected override TowerMasterData Parse(JSONNode _node)
		{
			TowerMasterData data = new TowerMasterData();
			data.recoverTime0 = ParseList(_node["recoverTime0"], ParseRecoverData);
			data.recoverTime1 = ParseList(_node["recoverTime1"], ParseRecoverData);
			data.recoverTime2 = ParseList(_node["recoverTime2"], ParseRecoverData);
			data.recoverMaxSeconds = ParseList(_node["recoverMaxSeconds"], n => new Tower.RecoverMaxSecond(n["maxSecond"].AsInt));
			data.treasureOpenRemainTime = ParseList(_node["treasureOpenRemainTime"], n => new Tower.TreasureOpenData(n["Seconds"].AsInt, n["Diamonds"].AsInt));
			return data;
		}

		static Tower.RecoverData ParseRecoverData(JSONNode _node)
		{
			return new Tower.RecoverData(_node["Seconds"].AsInt, _node["Diamonds"].AsInt);
		}
	}

	public class TowerMasterData
	{
		/// <summary>
		/// Recovery prices by elapsed seconds, ascending, for 0, 1 and 2 special characters.
		/// </summary>
		public List<Tower.RecoverData> recoverTime0 = new List<Tower.RecoverData>();
		public List<Tower.RecoverData> recoverTime1 = new List<Tower.RecoverData>();
		public List<Tower.RecoverData> recoverTime2 = new List<Tower.RecoverData>();
		/// <summary>Full recovery time, indexed by the number of special characters.</summary>
		public List<Tower.RecoverMaxSecond> recoverMaxSeconds = new List<Tower.RecoverMaxSecond>();
		/// <summary>Prices to open a treasure at once by seconds left, descending.</summary>
		public List<Tower.TreasureOpenData> treasureOpenRemainTime = new List<Tower.TreasureOpenData>();
	}
}
