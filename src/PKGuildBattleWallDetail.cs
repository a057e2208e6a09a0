using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class PKGuildBattleWallDetail : RoundTripPacketRequest
	{
		protected override PacketResult OnRecived(IMessage message)
		{
			return PacketResult.SUCCESS;
		}
	}
}
