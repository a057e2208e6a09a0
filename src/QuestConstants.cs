namespace Saga
{
	/// <summary>
	/// Kinds of the reward of a scenario quest; the values are the content types of CommonConst.
	/// </summary>
	public static class QuestConstants
	{
		public enum QuestRewardType
		{
			COIN = CommonConst.CONTENT_TYPE_MANA,
			STONE = CommonConst.CONTENT_TYPE_GEM,
			ITEM = CommonConst.CONTENT_TYPE_ITEM,
			CHARACTER = CommonConst.CONTENT_TYPE_CHARACTER,
			TOKEN = CommonConst.CONTENT_TYPE_TOKEN,
			MATERIAL = CommonConst.CONTENT_TYPE_STAMINA,
			EXP = CommonConst.CONTENT_TYPE_PLAYER_EXP,
			EQUIPMENT = CommonConst.CONTENT_TYPE_EQUIPMENT,
		}
	}
}
