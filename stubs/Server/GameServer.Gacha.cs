// Stand-in for the game's servers: the gacha packets (the list of categories and a draw).
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		[Packet(PacketConst.PK_GACHA_INFO_LIST)]
		private void GachaInfoList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["gacha_info"] = Wire.ToJson(State.GachaInfo());
		}

		/// <summary>A draw: what was drawn (gacha_result), with the player (gems) and the drawn item for the game's UpdateGameModels.</summary>
		[Packet(PacketConst.PK_GACHA_PLAY)]
		private void GachaPlay(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> drawn;
			int state = State.DrawGacha(Wire.Int(Wire.Get(_request, "gacha_category_id")), Wire.Int(Wire.Get(_request, "gacha_id")), Wire.Int(Wire.Get(_request, "button_id")), out drawn);
			if (state != StateConst.STATE_OK)
			{
				_reply["state_code"] = (long)state;
				return;
			}
			Dictionary<string, object> player = State.Section("player");
			servers.Log(socket.Name + ": gacha drew " + Wire.ToJson(drawn) + ", gems left " + (Wire.Long(Wire.Get(player, "gem_free")) + Wire.Long(Wire.Get(player, "gem_paid"))));
			_reply["gacha_result"] = Wire.ToJson(new List<object>() { new Dictionary<string, object>() { { "type", drawn["type"] }, { "id", drawn["id"] } } });
			_reply["player"] = Wire.ToJson(player);
			_reply["items"] = Wire.ToJson(State.GetItems(new List<int>() { Wire.Int(drawn["id"]) }));
		}
	}
}
