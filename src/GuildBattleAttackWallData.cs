/*
 * Parses the server's reply to a wall attack into the judge, the wall's remaining HP, the reward
 * list and the map changes read from the same message.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 壁を攻撃した結果。
	/// </summary>
	public class GuildBattleAttackWallData
	{
		/// <summary>WIN:壁を壊した</summary>
		public BattleConst.Judge judge { get; private set; }
		/// <summary>攻撃後の壁の耐久値</summary>
		public int hp { get; private set; }
		/// <summary>獲得した報酬</summary>
		public List<object> results { get; private set; }
		public GuildBattleMapUpdateInfoData mapUpdateInfoData { get; private set; }

		public GuildBattleAttackWallData(IMessage _message)
		{
			var data = _message.MessageData;
			judge = (BattleConst.Judge)data.GetKeyValue("judge", null).ToInt();
			hp = data.GetKeyValue("hp", null).ToInt();
			// A reply without results gives an empty list, not null.
			results = data.ContainsKey("results") ? (List<object>)data["results"] : new List<object>();
			mapUpdateInfoData = GuildBattleUtility.ParseMapUpdateInfoData(_message);
		}
	}
}
