/*
 * Holds the cost, use count, remaining uses and enabled flag for each support skill type, keyed by
 * type. UpdateData merges server entries into that table and creates an entry the first time a
 * type appears. The getters read the table back and give zero or false for types never received.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// サポートスキルごとのコストと使用状況。
	/// </summary>
	public class GuildBattleSupportSkillData
	{
		private class Skill
		{
			public int cost;
			public int count;
			public int available;
			public bool enable;
		}

		private Dictionary<GuildBattleConst.SupportSkillType, Skill> skills = new Dictionary<GuildBattleConst.SupportSkillType, Skill>();

		public GuildBattleSupportSkillData(List<object> _skillData)
		{
			UpdateData(_skillData);
		}

		/// <summary>skill_data を反映する。届いたスキルだけ書き換える</summary>
		public void UpdateData(List<object> _skillData)
		{
			if (_skillData == null)
				return;
			// The foreach casts each element to a dictionary, so an element of another type throws
			// InvalidCastException.
			foreach (Dictionary<string, object> data in _skillData)
			{
				var type = (GuildBattleConst.SupportSkillType)data.GetKeyValue("skill_type", null).ToInt();
				Skill skill;
				if (!skills.TryGetValue(type, out skill))
				{
					skill = new Skill();
					skills.Add(type, skill);
				}
				// Fields merge per key. After {skill_type:1, cost:50, count:0} and then
				// {skill_type:1, count:1}, the skill has cost 50 and count 1.
				if (data.ContainsKey("cost"))
					skill.cost = data["cost"].ToInt();
				if (data.ContainsKey("count"))
					skill.count = data["count"].ToInt();
				if (data.ContainsKey("available"))
					skill.available = data["available"].ToInt();
				// Only 1 means enabled; 0 or any other number gives false.
				if (data.ContainsKey("enable"))
					skill.enable = data["enable"].ToInt() == 1;
			}
		}

		/// <summary>使うのに要るスキルポイント</summary>
		public int GetCost(GuildBattleConst.SupportSkillType _type)
		{
			Skill skill;
			return skills.TryGetValue(_type, out skill) ? skill.cost : 0;
		}

		/// <summary>使った回数</summary>
		public int GetCount(GuildBattleConst.SupportSkillType _type)
		{
			Skill skill;
			return skills.TryGetValue(_type, out skill) ? skill.count : 0;
		}

		/// <summary>あと使える回数</summary>
		public int GetAvailable(GuildBattleConst.SupportSkillType _type)
		{
			Skill skill;
			return skills.TryGetValue(_type, out skill) ? skill.available : 0;
		}

		public bool GetEnable(GuildBattleConst.SupportSkillType _type)
		{
			Skill skill;
			return skills.TryGetValue(_type, out skill) && skill.enable;
		}
	}
}
