using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Fetches the choices of a select ticket (packet 6501).
	/// </summary>
	public class PKSelectTicketGetList : RoundTripPacketRequest
	{
		/// <summary>
		/// Empty, not null, when the reply lists nothing.
		/// </summary>
		public List<SelectTicketItemData> items { get; private set; }

		public PKSelectTicketGetList(int _ticketId)
		{
			items = new List<SelectTicketItemData>();
			Initialize(PacketMessage.Create(PacketConst.PK_SELECT_TICKET_GET_LIST, new Dictionary<string, object>() {
				{ "ticket_id", _ticketId },
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			// The choices come as "details": "items" in any reply is the player's item list, which
			// GameManager.UpdateGameModels reads first.
			List<object> records = message.MessageData.GetKeyValue("details", null) as List<object>;
			if (records != null)
			{
				foreach (object record in records)
				{
					Dictionary<string, object> data = record as Dictionary<string, object>;
					if (data != null)
					{
						items.Add(new SelectTicketItemData(data));
					}
				}
			}
			return PacketResult.SUCCESS;
		}
	}

	/// <summary>
	/// Spends the ticket held in the present box entry on the chosen detail (packet 6503); the
	/// prize goes to the present box.
	/// </summary>
	public class PKSelectTicketConsume : RoundTripPacketRequest
	{
		public PKSelectTicketConsume(long _inboxId, SelectTicketItemData _itemData)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_SELECT_TICKET_CONSUME, new Dictionary<string, object>() {
				{ "stash_sequence_id", _inboxId },
				{ "detail_id", _itemData.detailId },
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			return message.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}
	}
}
