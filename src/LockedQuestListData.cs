namespace Saga
{
	public class LockedQuestListData
	{
	}
}
