namespace Saga
{
	public class LockedQuest
	{
	}
}
