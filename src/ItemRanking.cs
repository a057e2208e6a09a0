/*
 * Fills one row of the scrolling ranking list. The ranking view's current tab decides whether the
 * row shows a guild or a player. The entry comes either from the shared RankingUIView by index or
 * from the local player, and is handed to the RankingPlayerView on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	using Saga.InfiniteScrolls;
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RankingPlayerView))]
	public class ItemRanking: UIBehaviour, Saga.InfiniteScrolls.Item
    {
		[SerializeField]
		private RankingPlayerView rankingPlayerView;

		[SerializeField]
		private RankingUIView view;

		public void UpdateItem(int count)
		{
			// Both guild tabs share the guild branch, and every other tab value falls through to
			// the player branch.
			switch ((RankingUIView.TypeRankTabGroups)view.typeTab)
			{
				case RankingUIView.TypeRankTabGroups.GUILD_RANKING:
				case RankingUIView.TypeRankTabGroups.GUILD_RANKING_EVENT:
					GuildRanking ranking = view.GetGuild(count);
					// A missing entry returns without drawing, so a reused row keeps whatever it
					// showed before.
					if (ranking == null)
					{
						return;
					}

					GuildData guild = ranking.guild;
					if (guild != null)
					{
						// In every branch SetView runs before Initialize, so the row view gets its
						// ranking view before it is filled.
						rankingPlayerView.SetView(view);
						rankingPlayerView.Initialize(guild, ranking.rank);
					}
					break;
				default:
				    {
				        OtherPlayerRanking payer = view.GetPayer(count);
				        if (payer == null) {
				            return;
				        }

				        OtherPlayer other = payer.otherPlayer;
				        if (other != null) {
				            rankingPlayerView.SetView(view);
							rankingPlayerView.Initialize(other, payer.rank, payer.score, view.EventId);
				        }
				        break;
				    }
			}
		}

	    /// <summary>
	    /// Unlike UpdateItem, the data come from GameManager instead of the list. The given rank
	    /// and param are shown for the player's own guild or for the player.
	    /// </summary>
	    public void UpdatePlayerItem(int rank, int param)
	    {
	        switch ((RankingUIView.TypeRankTabGroups)view.typeTab)
	        {
	            case RankingUIView.TypeRankTabGroups.GUILD_RANKING:
	            case RankingUIView.TypeRankTabGroups.GUILD_RANKING_EVENT:
	                // With no player guild, nothing is drawn and the row is left as it was.
	                GuildData guild = GameManager.GetGuild().playerGuild;
	                if (guild != null)
	                {
	                    rankingPlayerView.SetView(view);
						rankingPlayerView.Initialize(guild, rank, param);
	                }
	                break;
				default:
				    {
				        Player player = GameManager.GetPlayer();
				        if (player != null) {
				            rankingPlayerView.SetView(view);
				            rankingPlayerView.Initialize(player, rank, param, view.EventId);
				        }
				        break;
				    }
			}
	    }
	}
}
