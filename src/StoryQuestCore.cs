namespace Saga
{
	public class StoryQuestCore
	{
	}
}
