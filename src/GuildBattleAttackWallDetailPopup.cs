using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class GuildBattleAttackWallDetailPopup : Popup
	{
	}
}
