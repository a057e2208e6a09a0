// Stand-in for the game's servers: the inventory's packets.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>
		/// An item sold from the inventory: a soul goes for soul medals, the tokens coming back with the item and the
		/// player; any other item for its mana, as PK_ITEM_SELL's handler sells it. An amount not held is refused.
		/// </summary>
		[Packet(PacketConst.PK_ITEM_SELL)]
		private void SellInventoryItem(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int itemId = Wire.Int(Wire.Get(_request, "item_id"));
			if (!State.IsSoul(itemId))
			{
				SellItem(_request, _reply);
				return;
			}
			if (!State.SellSoul(itemId, Wire.Int(Wire.Get(_request, "amount"))))
			{
				_reply["state_code"] = (long)StateConst.STATE_WRONG_PARAMETERS;
				return;
			}
			SoldReply(new List<int>() { itemId }, _reply);
			_reply["tokens"] = Wire.ToJson(State.Section("tokens"));
		}
	}
}
