using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// バトルマスター: per-battle and per-grade battle tuning.
	/// </summary>
	public class BattleMaster : MasterBase<BattleMasterData>
	{
		public BattleMaster() : base("battle_master") {}

		protected override BattleMasterData Parse(JSONNode _node)
		{
			BattleMasterData data = new BattleMasterData();
			data.attributeRate = ParseList(_node["attributeRate"], n => new AttributeRate() {
				battleId = n["battleId"].AsInt,
				rate = n["rate"].AsFloat,
			});
			data.gradeWaveHealRate = ParseList(_node["gradeWaveHealRate"], n => new WaveHealRate() {
				grade = n["grade"].AsInt,
				hp = n["hp"].AsInt,
				skillGauge = n["skillGauge"].AsFloat,
			});
			data.limitStart = ParseList(_node["limitStart"], n => new LimitStart() {
				battleId = n["battleId"].AsInt,
				limitStart = n["limitStart"].AsInt,
			});
			return data;
		}
	}

	public class BattleMasterData
	{
		public List<AttributeRate> attributeRate = new List<AttributeRate>();
		public List<WaveHealRate> gradeWaveHealRate = new List<WaveHealRate>();
		public List<LimitStart> limitStart = new List<LimitStart>();
	}

	/// <summary>
	/// 属性倍率: the attribute damage rate of one battle.
	/// </summary>
	public class AttributeRate
	{
		public int battleId;
		public float rate;
	}

	/// <summary>
	/// ウェーブ間回復: HP (percent of max) and skill gauge restored between waves, by grade.
	/// </summary>
	public class WaveHealRate
	{
		public int grade;
		public int hp;
		public float skillGauge;
	}

	/// <summary>
	/// ウルトラバースト初期ゲージ: the gauge a battle starts with.
	/// </summary>
	public class LimitStart
	{
		public int battleId;
		public int limitStart;
	}
}
