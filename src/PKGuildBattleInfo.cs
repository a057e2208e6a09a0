/*
 * Asks for the guild battle state and fills BattleState, both timers, the first-view flag and any
 * unseen start or end info. The two close codes are handled before the general state check, so
 * they count as success. Any other failure returns POPUP_FAILURE.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// ギルドバトルの開催状況。定時メンテ中 (26, 8035) は失敗にせず、状態を Close として返す。
	/// </summary>
	public class PKGuildBattleInfo : RoundTripPacketRequest
	{
		/// <summary>
		/// The flag goes out as 1 or 0, not as a bool.
		/// </summary>
		public PKGuildBattleInfo(bool withConvertFacility)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_INFO, new Dictionary<string, object>
			{
				{ "with_convert_facility", withConvertFacility ? 1 : 0 },
			}, 30), Network.Instance.GameServer);
		}

		public int BattleState { get; private set; }
		/// <summary>対戦終了までの秒数</summary>
		public int BattleRestTime { get; private set; }
		/// <summary>次に開戦できるまでの秒数</summary>
		public int StartWaitingTime { get; private set; }
		/// <summary>まだ確認していない開戦 (無ければ null)</summary>
		public GuildBattleStartedInfoData StartedInfo { get; private set; }
		/// <summary>まだ確認していない対戦結果 (無ければ null)</summary>
		public GuildBattleEndedInfoData EndedInfo { get; private set; }
		/// <summary>初めてギルドバトル画面を開いたか</summary>
		public bool IsFirstView { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			// On this path only BattleState is set; the timers stay 0, IsFirstView stays false and
			// both info objects stay null.
			if (message.StateCode == StateConst.STATE_PACKET_NOT_IMPLEMENTED || message.StateCode == StateConst.STATE_GUILD_BATTLE_CLOSE)
			{
				BattleState = (int)GuildBattleConst.BattleState.Close;
				return PacketResult.SUCCESS;
			}
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}
			var data = message.MessageData;
			BattleState = data.GetKeyValue("battle_state", null).ToInt();
			BattleRestTime = data.GetKeyValue("battle_rest_time", null).ToInt();
			StartWaitingTime = data.GetKeyValue("start_waiting_time", null).ToInt();
			// Only the value 1 counts as true; 0, a missing key or any other number gives false.
			IsFirstView = data.GetKeyValue("is_first_view", null).ToInt() == 1;
			// Each info object is built only when its key is present, so null means nothing is
			// waiting to be seen.
			if (data.ContainsKey("started_info"))
			{
				StartedInfo = new GuildBattleStartedInfoData((Dictionary<string, object>)data["started_info"]);
			}
			if (data.ContainsKey("ended_info"))
			{
				EndedInfo = new GuildBattleEndedInfoData((Dictionary<string, object>)data["ended_info"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
