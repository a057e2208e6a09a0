// Stand-in for VoxelBusters Native Plugins' game services types (plugin not on this machine).
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope
	{
	}

	public enum eLeaderboardPageDirection
	{
	}

	public class Leaderboard
	{
	}

	public class Score
	{
	}

	public class Achievement
	{
	}
}
