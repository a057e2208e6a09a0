namespace Saga
{
	/// <summary>
	/// Character lines in battle. The timings are the keys ("timing") of a character's line data
	/// and share their numbers with the BattleConst.STORY_TYPE_ states; ACTION_SET is the balloon
	/// a skill's name is shown in.
	/// </summary>
	public static class CharacterSerifType
	{
		/// <summary>スキル名の吹き出し</summary>
		public const int ACTION_SET = 1;
		/// <summary>他の味方に回復された時</summary>
		public const int HEAL = 14;
		/// <summary>味方が敵を倒した時</summary>
		public const int DEFEAT_ENEMY = BattleConst.STORY_TYPE_DEFEAT_ENEMY;
		/// <summary>味方が倒された時</summary>
		public const int DEFEATED = BattleConst.STORY_TYPE_HP_UNDER_0;
	}

	/// <summary>
	/// Character lines at the steps of the waves, and when the ultimate gauge is full; the same
	/// timing numbers as CharacterSerifType.
	/// </summary>
	public enum WaveCommandID
	{
		SE_START = BattleConst.STORY_TYPE_WAVE1_START,
		SE_CLEAR = BattleConst.STORY_TYPE_WAVE1_END,
		SE_FIRST = BattleConst.STORY_TYPE_WAVE2_RUN,
		SE_SECOND_START = BattleConst.STORY_TYPE_WAVE2_START,
		SE_FIRST_CLEAR = BattleConst.STORY_TYPE_WAVE2_END,
		SE_SECOND = BattleConst.STORY_TYPE_WAVE3_RUN,
		SE_THIRD_START = BattleConst.STORY_TYPE_WAVE3_START,
		SE_SECOND_CLEAR = BattleConst.STORY_TYPE_WAVE3_END,
		SE_SP_MAX = BattleConst.STORY_TYPE_ULTIMATE_MAX,
	}
}
