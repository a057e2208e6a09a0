namespace Saga
{
	/// <summary>
	/// What happened last on the game server's socket; kept in the session's state.
	/// </summary>
	public enum GameServerState
	{
		CONNECTED = 1,
		DISCONNECTED,
		/// <summary>The connection was lost (closed with an error code).</summary>
		LOSTED,
	}

	/// <summary>
	/// What happened last on the auth server's socket; kept in the session's state.
	/// </summary>
	public enum AuthServerState
	{
		CONNECTED = 1,
		RECEIVE_MESSAGE,
		DISCONNECTED,
	}

	/// <summary>
	/// What happened last on the connect battle server's socket; kept in the session's state.
	/// </summary>
	public enum BattleServerState
	{
		CONNECTED = 1,
	}

	/// <summary>
	/// State codes the client puts on a reply it makes up itself when the server does not answer.
	/// </summary>
	public enum ExceptionType
	{
		/// <summary>No reply in time: reported as the server's own system timeout code.</summary>
		TIMEOUT = StateConst.STATE_SYSTEM_TIMEOUT,
	}
}
