namespace Saga
{
	/// <summary>
	/// What the quest map lists, as its "questType" scene parameter.
	/// </summary>
	public static class FilterState
	{
		public enum TYPE
		{
			/// <summary>
			/// The locked quests (QuestMapMain's questTypeLockedQuest).
			/// </summary>
			LOCKED_QUEST = 7,
		}
	}
}
