using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class PKGuildBattleGetGuildList : RoundTripPacketRequest
	{
		protected override PacketResult OnRecived(IMessage message)
		{
			return PacketResult.SUCCESS;
		}
	}
}
