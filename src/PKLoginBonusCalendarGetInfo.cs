/*
 * Requests one login bonus calendar by category id and, on an OK reply, builds bonusData from
 * "calendar_login_bonus".
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Fetches one login bonus calendar with the state of each of its days.
	/// </summary>
	public class PKLoginBonusCalendarGetInfo : RoundTripPacketRequest
	{
		public PKLoginBonusCalendarGetInfo(int categoryId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_LOGIN_BONUS_CALENDAR_GET_INFO, new Dictionary<string, object>
			{
				{ "category_id", categoryId }
			}, 30), Network.Instance.GameServer);
		}

		public CalendarLoginBonusData bonusData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				// A failed reply returns POPUP_FAILURE and leaves bonusData null.
				return PacketResult.POPUP_FAILURE;
			}
			// The calendar is read with null passed as GetTableData's default, and bonusData is
			// built from whatever that call returns.
			bonusData = new CalendarLoginBonusData(Utility.GetTableData<Dictionary<string, object>>(message.MessageData, "calendar_login_bonus", null));
			return PacketResult.SUCCESS;
		}
	}
}
