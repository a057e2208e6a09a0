namespace Saga
{
	/// <summary>
	/// Values the arena protocols send.
	/// </summary>
	public static class ArenaProtocol
	{
		/// <summary>
		/// Outcome of an arena battle, as in win_flag_result.
		/// </summary>
		public enum BattleResult
		{
			LOSE = 0,
			WIN = 1,
			DRAW = 2,
		}
	}
}
