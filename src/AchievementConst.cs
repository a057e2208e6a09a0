namespace Saga
{
	/// <summary>
	/// Constants of the mission (achievement) screen.
	/// </summary>
	public class AchievementConst
	{
		/// <summary>
		/// The mission tabs; the values are the server's "achievement_type" and "tab_type".
		/// </summary>
		public enum AchievementCategory
		{
			DAILY = 1,
			TOTAL = 2,
			LIMITED = 3,
			UPGRADE = 4,
		}
	}
}
