// Stand-in for the game's servers: the options job's requests: the game settings (215, 216), the redeem code (1504) and the account transfer (2102, 2103), from data/option.json.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		[Packet(PacketConst.PK_PLAYER_GET_CONFIG)]
		private void GetConfig(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["config_list"] = State.GetConfigs();
		}

		[Packet(PacketConst.PK_PLAYER_CHANGE_CONFIG)]
		private void ChangeConfig(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.ChangeConfigs(Wire.List(Wire.Get(_request, "config_ids")), Wire.List(Wire.Get(_request, "config_values")));
		}

		/// <summary>
		/// The redeem code (RedeemCodeUIView sends it as 1504): result_code 0 or the refusal's state code, with
		/// result_msg; a reward goes back with the items it changed (and the player), for UpdateGameModels.
		/// </summary>
		[Packet(PacketConst.PK_INBOX_CHANGE)]
		private void RedeemCode(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var itemIds = new List<int>();
			string message;
			int result = State.Redeem(Wire.Str(Wire.Get(_request, "redeem_code")), itemIds, out message);
			_reply["result_code"] = (long)result;
			_reply["result_msg"] = message;
			if (result == 0)
			{
				SoldReply(itemIds, _reply);
			}
		}

		[Packet(PacketConst.PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN)]
		private void ConfirmTransferToken(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.Transfer(false, StateConst.STATE_ZALTEVIK_ID_ACCESS_TOKEN_INVALID);
		}

		[Packet(PacketConst.PK_ZALTEVIK_ID_REGIST_USER)]
		private void RegistTransferUser(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.Transfer(true, StateConst.STATE_ZALTEVIK_ID_REGIST_USER_FAILED);
		}
	}
}
