namespace Saga
{
	/// <summary>
	/// Content types an item icon is made for (ItemHelper.CreateIcon), named as the quest rewards
	/// name them.
	/// </summary>
	public static class ItemConstants
	{
		public static class ItemType
		{
			public const int COIN = CommonConst.CONTENT_TYPE_MANA;
			public const int STONE = CommonConst.CONTENT_TYPE_GEM;
			public const int TOKEN = CommonConst.CONTENT_TYPE_TOKEN;
			public const int MATERIAL = CommonConst.CONTENT_TYPE_STAMINA;
		}
	}
}
