/*
 * Parses the details shown before attacking a player or king cell: the action-point cost, the
 * character IDs used so far, the defending player if any, their role, the king ID and the
 * defending characters. Missing optional lists become empty lists, while a missing rival player
 * leaves rivalPlayer null.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 対人マス・キングマスを攻める前の詳細 (相手と、攻めるのに要る行動力)。
	/// </summary>
	public class GuildBattleBattleDetailData
	{
		/// <summary>攻撃に使う行動力 (ブロック数)</summary>
		public int spendActionPoint { get; private set; }
		/// <summary>この対戦ですでに使ったキャラクター</summary>
		public List<int> usedCharacterIds { get; private set; }
		/// <summary>守っているプレイヤー (キングなら null)</summary>
		public OtherPlayer rivalPlayer { get; private set; }
		/// <summary>
		/// Role of the defending player within their guild, cast directly from the server's
		/// integer.
		/// </summary>
		public GuildConst.ROLE rivalRole { get; private set; }
		/// <summary>キングID (プレイヤーなら 0)</summary>
		public int kingId { get; private set; }
		/// <summary>守っているキャラクター</summary>
		public List<Character> rivalCharacters { get; private set; }

		public GuildBattleBattleDetailData(Dictionary<string, object> _data)
		{
			spendActionPoint = _data.GetKeyValue("spend_action_point", null).ToInt();
			usedCharacterIds = new List<int>();
			if (_data.ContainsKey("used_character_ids"))
			{
				foreach (var id in (List<object>)_data["used_character_ids"])
					usedCharacterIds.Add(id.ToInt());
			}
			if (_data.ContainsKey("rival_player_info"))
				rivalPlayer = new OtherPlayer((Dictionary<string, object>)_data["rival_player_info"]);
			rivalRole = (GuildConst.ROLE)_data.GetKeyValue("rival_role", null).ToInt();
			kingId = _data.GetKeyValue("king_id", null).ToInt();
			rivalCharacters = new List<Character>();
			if (_data.ContainsKey("rival_characters"))
			{
				// Each entry must be a dictionary, because the foreach cast fails on anything
				// else.
				foreach (Dictionary<string, object> character in (List<object>)_data["rival_characters"])
					rivalCharacters.Add(Character.Create(character));
			}
		}
	}
}
