using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// キャラクターマスター: level, evolution and grade-up costs shared by all characters.
	/// </summary>
	public class CharacterMaster : MasterBase<CharacterMasterData>
	{
		public CharacterMaster() : base("character_master") {}

		protected override CharacterMasterData Parse(JSONNode _node)
		{
			CharacterMasterData data = new CharacterMasterData();
			data.levels = ParseList(_node["levels"], n => new CharacterMasterData.Level() {
				expAccumulated = n["expAccumulated"].AsInt,
			});
			data.evolutions = ParseList(_node["evolutions"], n => new CharacterMasterData.Evolution() {
				needSoulStones = n["needSoulStones"].AsInt,
				useMana = n["useMana"].AsInt,
			});
			data.convertSoulStones = ParseList(_node["convertSoulStones"], n => new CharacterMasterData.ConvertSoulStone() {
				souls = n["souls"].AsInt,
			});
			data.gradeUp = ParseList(_node["gradeUp"], n => new CharacterMasterData.GradeUp() {
				mana = n["mana"].AsInt,
			});
			return data;
		}
	}

	public class CharacterMasterData
	{
		/// <summary>levels[n].expAccumulated is the total exp needed to leave level n.</summary>
		public List<Level> levels = new List<Level>();
		/// <summary>evolutions[star] is the cost of evolving from that star.</summary>
		public List<Evolution> evolutions = new List<Evolution>();
		/// <summary>convertSoulStones[initStar - 1] is the souls carried over for that initial star.</summary>
		public List<ConvertSoulStone> convertSoulStones = new List<ConvertSoulStone>();
		/// <summary>gradeUp[grade] is the mana needed to leave that grade.</summary>
		public List<GradeUp> gradeUp = new List<GradeUp>();

		public class Level
		{
			public int expAccumulated;
		}

		public class Evolution
		{
			public int needSoulStones;
			public int useMana;
		}

		public class ConvertSoulStone
		{
			public int souls;
		}

		public class GradeUp
		{
			public int mana;
		}
	}
}
