/*
 * Sends the target's type, id and difficulty to the game server with a 30 timeout. On an OK reply
 * it builds one CharacterRankingData for each entry of "rankings" and reads the default
 * difficulty. A failed state returns POPUP_FAILURE and leaves rankings null.
 */
using System.Collections.Generic;
namespace Saga
{
	/// <summary>
	/// Asks for the character rankings of a target, one per difficulty.
	/// </summary>
	public class PKCharacterRankingGetRanking : RoundTripPacketRequest
	{
		public PKCharacterRankingGetRanking(CharacterRankingData.TargetData _target)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_CHARACTER_RANKING_GET_RANKING, new Dictionary<string, object>
			{
				{ "type", _target.type },
				{ "target_id", _target.id },
				{ "difficulty", _target.difficulty },
			}, 30), Network.Instance.GameServer);
		}

		public List<CharacterRankingData> rankings { get; private set; }
		/// <summary>
		/// The difficulty the ranking popup opens on.
		/// </summary>
		public int defaultDifficulty { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}
			// The list is created before the key check, so an OK reply without "rankings" gives an
			// empty list, not null.
			rankings = new List<CharacterRankingData>();
			if (message.MessageData.ContainsKey("rankings"))
			{
				foreach (object ranking in (List<object>)message.MessageData["rankings"])
				{
					rankings.Add(new CharacterRankingData((Dictionary<string, object>)ranking));
				}
			}
			// Without this key defaultDifficulty keeps its default of 0.
			if (message.MessageData.ContainsKey("default_difficulty"))
			{
				defaultDifficulty = message.MessageData["default_difficulty"].ToInt();
			}
			return PacketResult.SUCCESS;
		}
	}
}
