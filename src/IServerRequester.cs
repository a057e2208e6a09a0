namespace Saga
{
	/// <summary>
	/// A requester that sends to the game server: waiting is true from each send until its reply,
	/// and state holds the reply's state code.
	/// </summary>
	public interface IServerRequester
	{
		bool waiting { get; }
		int state { get; }

		enum State
		{
			SUCCESS = 1,
		}
	}
}
