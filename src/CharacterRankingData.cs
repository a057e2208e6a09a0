using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The character ranking of one quest target: which characters are used most there, in rank
	/// order, and down to which rank the party screen marks them as recommended.
	/// </summary>
	public class CharacterRankingData
	{
		/// <summary>
		/// Ranking types that are not a quest category.
		/// </summary>
		public enum Type
		{
			CONNECT = 2,
		}

		/// <summary>
		/// Ranking types of the quest categories.
		/// </summary>
		public enum QuestCategory
		{
			NORMAL_BATTLE = 1,
		}

		/// <summary>
		/// What a ranking is about: a ranking type, the quest, module or battle id, and the
		/// difficulty.
		/// </summary>
		public class TargetData
		{
			public int type { get; private set; }
			public int id { get; private set; }
			public int difficulty { get; private set; }

			public TargetData(int _type, int _id, int _difficulty = 0)
			{
				type = _type;
				id = _id;
				difficulty = _difficulty;
			}

			public TargetData(Type _type, int _id, int _difficulty = 0) : this((int)_type, _id, _difficulty)
			{
			}

			/// <summary>
			/// The same target; two nulls match, a null and a target do not.
			/// </summary>
			public static bool Compare(TargetData _a, TargetData _b)
			{
				if (_a == null || _b == null)
				{
					return _a == _b;
				}
				return _a.type == _b.type && _a.id == _b.id && _a.difficulty == _b.difficulty;
			}
		}

		/// <summary>
		/// One place of the ranking.
		/// </summary>
		public class RankData
		{
			public int rank { get; private set; }
			public int characterId { get; private set; }

			public RankData(Dictionary<string, object> _data)
			{
				rank = _data["rank"].ToInt();
				characterId = _data["character_id"].ToInt();
			}
		}

		public TargetData targetData { get; private set; }
		public List<RankData> rankDatas { get; private set; }
		/// <summary>
		/// Places down to this rank are recommended.
		/// </summary>
		public int recommendRank { get; private set; }

		/// <summary>
		/// Reads one ranking of the server's answer.
		/// </summary>
		public CharacterRankingData(Dictionary<string, object> _data)
		{
			targetData = new TargetData(_data["type"].ToInt(), _data["target_id"].ToInt(), _data["difficulty"].ToInt());
			recommendRank = _data["recommend_rank"].ToInt();
			rankDatas = new List<RankData>();
			foreach (object rank in (List<object>)_data["ranks"])
			{
				rankDatas.Add(new RankData((Dictionary<string, object>)rank));
			}
			rankDatas.Sort((_a, _b) => _a.rank - _b.rank);
		}
	}
}
