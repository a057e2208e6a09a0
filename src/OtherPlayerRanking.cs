/*
 * Holds one player's ranking entry: SetData stores the player, rank and score, with -1 when no
 * score is given. The guild overload throws NotSupportedException.
 */
using System;

namespace Saga
{
	/// <summary>
	/// A player's entry in a ranking.
	/// </summary>
	public class OtherPlayerRanking : RankData
	{
		public OtherPlayer otherPlayer;

		public override void SetData(OtherPlayer _otherPlayer, int _rank, int _score = -1)
		{
			this.otherPlayer = _otherPlayer;
			this.rank = _rank;
			this.score = _score;
		}

		public override void SetData(GuildData _guild, int _rank, int _score = -1)
		{
			throw new NotSupportedException();
		}
	}
}
