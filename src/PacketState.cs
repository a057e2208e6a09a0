namespace Saga
{
	/// <summary>
	/// Server state codes that the quest map replies are checked against, by the names
	/// QuestMapHolder gives them; the values are StateConst's.
	/// </summary>
	public enum PacketState
	{
		OK = StateConst.STATE_OK,
		/// <summary>The server did not answer in time ("error_timeout").</summary>
		ERR_SERVER_BUSY = StateConst.STATE_SYSTEM_TIMEOUT,
		/// <summary>The event exists but has not begun ("scenario_error_not_open").</summary>
		ERR_EVENT_NOT_OPEN = StateConst.STATE_SCENARIO_QUEST_NOT_YET,
		/// <summary>The event is over; the same code Quest reads as "error_event_notexists".</summary>
		ERR_EVENT_NOT_EXIST = StateConst.STATE_EVEMT_OUT_OF_SERVICE,
		ERR_EVENT_NOT_ENTRY = StateConst.STATE_SCENARIO_QUEST_OUT_OF_SERVICE,
		ERR_EVENT_CHARA_NOT_EXIST = StateConst.STATE_SCENARIO_QUEST_DIFFICULTY_OUT_OF_SERVICE,
		/// <summary>Every quest of the event is done; the map is left for the event screen.</summary>
		ERR_QUEST_ALL_COMPLETED = StateConst.STATE_FINISH,
		/// <summary>The character's quests are closed; the map reply carries no map.</summary>
		ERR_QUEST_USER_CHARACTER_ID = StateConst.STATE_CHARACTER_QUEST_OUT_OF_SERVICE,
	}
}
