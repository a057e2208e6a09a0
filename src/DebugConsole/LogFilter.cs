namespace DebugConsole
{
	/// <summary>
	/// Which log entries the debug console shows: all of them, or only one kind.
	/// </summary>
	public enum LogFilter
	{
		ALL,
		LOG,
		WARNING,
		ERROR,
	}
}
