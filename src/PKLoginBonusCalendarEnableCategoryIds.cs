using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Asks which login bonus calendars are running now.
	/// </summary>
	public class PKLoginBonusCalendarEnableCategoryIds : RoundTripPacketRequest
	{
		public PKLoginBonusCalendarEnableCategoryIds()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_LOGIN_BONUS_CALENDAR_ENABLE_CATEGORY_IDS, null, 30), Network.Instance.GameServer);
		}

		/// <summary>
		/// Empty until the reply arrives, and when no calendar runs.
		/// </summary>
		public List<int> categoryIds { get; private set; } = new List<int>();

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}
			var ids = Utility.GetTableData<List<object>>(message.MessageData, "category_ids", null);
			if (ids != null)
			{
				foreach (var id in ids)
				{
					categoryIds.Add(id.ToInt());
				}
			}
			return PacketResult.SUCCESS;
		}
	}
}
