/*
 * Sends the edited own-map layout and the cancel flag. The reply carries nothing this class reads
 * beyond its state.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 自陣マップの配置を保存する。cancel が 1 なら保存せずに編集をやめる。
	/// </summary>
	public class PKGuildBattleSetOwnMap : RoundTripPacketRequest
	{
		public PKGuildBattleSetOwnMap(List<object> editObject, int cancel)
		{
			// editObject goes into the payload unchanged under "map", so the caller must already
			// have built its entries in the server's shape.
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP, new Dictionary<string, object>
			{
				{ "map", editObject },
				{ "cancel", cancel },
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			return PacketResult.SUCCESS;
		}
	}
}
