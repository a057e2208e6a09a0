namespace Saga
{
	/// <summary>
	/// Error codes of the messages that the client makes itself, beside the server's state codes (StateConst).
	/// </summary>
	public enum ErrorCode
	{
		WS4NET = -1,	// the WebSocket client reported an error
		BATTLE_WORLD_CHANNEL_CANT_ENTER = StateConst.STATE_CHAT_ROOM_CAPACITY,
	}
}
