/*
 * A request of type 317 to the game server for a character's unenhanced info. An OK reply fills
 * character from its "character" dictionary, which stays null if that key is absent. A failed
 * reply returns POPUP_FAILURE_JUMP_START.
 */
using System.Collections.Generic;
namespace Saga
{
	public class PKCharacterGetUnenhancedInfo : RoundTripPacketRequest
	{
		public PKCharacterGetUnenhancedInfo(int characterId)
		{
			Initialize(PacketMessage.Create(317, new Dictionary<string, object>
			{
				{
					"character_id",
					characterId
				}
			}, 30), Network.Instance.GameServer);
		}

		public Character character { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_JUMP_START;
			}
			if (message.MessageData.ContainsKey("character"))
			{
				character = Character.Create(message.MessageData["character"] as Dictionary<string, object>);
			}
			return PacketResult.SUCCESS;
		}
	}
}
