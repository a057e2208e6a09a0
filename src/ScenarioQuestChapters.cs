namespace Saga
{
	public class ScenarioQuestChapters
	{
		public class Chapter
		{
		}
	}
}
