namespace Saga
{
	public class QuestMaps
	{
	}
}
