namespace Saga
{
	/// <summary>
	/// Kinds of event, as the server's event "category" (EventDifficultyUIView names them: 1 raid,
	/// 2 boss, 3 coop, 5 side story).
	/// </summary>
	public class PartyTypeCategory
	{
		public enum Type
		{
			CONNECTED = 1,
			PERMANENT_EVENT = 2,
			MULTIPLICITY = 3,
			DUNGEON = 4,
			SIDESTORY_CONSUMERS = 5,
			TOWER_CHALLENGE = 6,
			PLAN_EVENT = 7,
		}
	}
}
