namespace Saga
{
	/// <summary>
	/// Content types of mission rewards and purchase packs, as int constants for
	/// ItemHelper.CreateIcon; the values are CommonConst's.
	/// </summary>
	public static class AchievementType
	{
		public const int MANA = CommonConst.CONTENT_TYPE_MANA;
		public const int GEM = CommonConst.CONTENT_TYPE_GEM;
		public const int ITEM = CommonConst.CONTENT_TYPE_ITEM;
		public const int CHARACTER = CommonConst.CONTENT_TYPE_CHARACTER;
		public const int TOKEN = CommonConst.CONTENT_TYPE_TOKEN;
		public const int STAMINA = CommonConst.CONTENT_TYPE_STAMINA;
		public const int EXP = CommonConst.CONTENT_TYPE_PLAYER_EXP;
		public const int EQUIPMENT = CommonConst.CONTENT_TYPE_EQUIPMENT;
		public const int SELECT_TICKET = CommonConst.CONTENT_TYPE_SELECT_TICKET;
	}
}
