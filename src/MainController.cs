namespace Saga
{
	/// <summary>
	/// Results of a reward request, by the server's state codes.
	/// </summary>
	public static class MainController
	{
		public enum ERROR_TYPE
		{
			NONE = StateConst.STATE_OK,
			/// <summary>The items would pass the holding limit.</summary>
			ITEM_OVER = StateConst.STATE_PLAYER_MAX_ITEM,
			/// <summary>The gems would pass the holding limit.</summary>
			GEM_OVER = StateConst.STATE_PLAYER_LIMIT_GEM,
			/// <summary>The stamina would pass its maximum.</summary>
			STAMINA_OVER = StateConst.STATE_PLAYER_MAX_STAMINA,
		}
	}
}
