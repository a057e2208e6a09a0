namespace Saga
{
	public class LockedQuestListDatas
	{
	}
}
