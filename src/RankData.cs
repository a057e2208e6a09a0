/*
 * Base for a ranking entry that subclasses fill from a player or a guild; rank and score start at
 * -1 unless given.
 */
namespace Saga
{
  public abstract class RankData
  {

    /// <summary>
    /// ランキング順位.
    /// </summary>
    public int rank;
    /// <summary>
    /// ランキングで他との差を比較するのに使用する値/
    /// </summary>
    public int score;

    public abstract void SetData(OtherPlayer _otherPlayer, int _rank, int _score = -1);

    public abstract void SetData(GuildData _guild, int _rank, int _score= -1);

    public RankData()
    {
      this.rank = -1;
      this.score = -1;
    }

    public RankData(int _rank, int _score = -1)
    {
      this.rank = _rank;
      this.score = _score;
    }
  }
}
