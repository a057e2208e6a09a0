// Stand-in for the GHome sign-in SDK's command, position and iOS-side types (SDK not on this machine).

public enum GHomeCommand
{
	EXTEND_COMMAND_SUBMIT_EXTEND_DATA = 1,
	EXTEND_COMMAND_EXIT_PAGE = 2,
}

public enum GHomePosition
{
}

public class GHomeIOS
{
	private static GHomeIOS instance;

	public bool _isInitialized;

	public static GHomeIOS GetInstance()
	{
		if (instance == null)
		{
			instance = new GHomeIOS();
		}
		return instance;
	}
}
