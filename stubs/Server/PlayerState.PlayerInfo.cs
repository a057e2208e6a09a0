// Stand-in for the game's servers: the player information job's state: the player's name, comment and avatar (player.json's "player"), within data/playerinfo.json's "player_rules".
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Sets the player's "name" or "comment": refused (with the code given) when longer than the
		/// rules' name_max or comment_max, or the same as now.
		/// </summary>
		public int ChangePlayerText(string _key, string _text, int _tooLong, int _same)
		{
			lock (gate)
			{
				Dictionary<string, object> player = Live("player");
				if (_text.Length > Wire.Int(Wire.Get(Live("player_rules"), _key + "_max")))
				{
					return _tooLong;
				}
				if (_text == Wire.Str(Wire.Get(player, _key)))
				{
					return _same;
				}
				player[_key] = _text;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Sets the avatar to a held character's face (icon id: character id * 100 + display level);
		/// display level 2 only once the character is at its last evolution (star 5). Refused otherwise.
		/// </summary>
		public int ChangeIcon(int _iconId)
		{
			lock (gate)
			{
				Dictionary<string, object> character = Wire.Map(Wire.Get(Live("characters"), (_iconId / 100).ToString()));
				bool evolved = Wire.Int(Wire.Get(character, "star")) == 5 && Wire.Int(Wire.Get(character, "is_not_evolution")) != 1;
				if (character == null || _iconId % 100 < 1 || _iconId % 100 > (evolved ? 2 : 1))
				{
					return StateConst.STATE_PLAYER_ICON_NOT_HAVE;
				}
				Live("player")["icon_id"] = (long)_iconId;
				return StateConst.STATE_OK;
			}
		}
	}
}
