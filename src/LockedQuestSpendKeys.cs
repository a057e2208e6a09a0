namespace Saga
{
	public class LockedQuestSpendKeys
	{
	}
}
