namespace Saga
{
	/// <summary>
	/// Kinds of quest map.
	/// </summary>
	public class QuestMapData
	{
		public enum Type
		{
			MAIN_STORY = 0,
		}
	}
}
