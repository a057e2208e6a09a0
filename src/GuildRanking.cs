/*
 * Holds a guild's place in a ranking; only the guild overload of SetData fills it, and the player
 * overload throws NotSupportedException.
 */
using System;

namespace Saga
{
	/// <summary>
	/// A guild's entry in a ranking.
	/// </summary>
	public class GuildRanking : RankData
	{
		public GuildData guild;

		public override void SetData(OtherPlayer _otherPlayer, int _rank, int _score = -1)
		{
			throw new NotSupportedException();
		}

		public override void SetData(GuildData _guild, int _rank, int _score = -1)
		{
			this.guild = _guild;
			this.rank = _rank;
			this.score = _score;
		}
	}
}
