using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The connect battle scene's main. It receives the battle's notifications, from the server or
	/// made by the local mode (boss break and boss transformation), and hands them on.
	/// </summary>
	public class ConnectBattleMain : SceneMainBase
	{
		public ConnectBattleController controller;
		public ConnectBattleModel model;

		/// <summary>
		/// A break notification updates the boss's break gauge; any other one goes to the
		/// controller's command queue.
		/// </summary>
		public void ReceiveNotification(PacketMessage _message)
		{
			if (_message == null || !_message.IsStateOK)
			{
				return;
			}

			if (_message.PacketType == PacketConst.PK_CONNECT_BATTLE_BREAK_NOTIFICATION)
			{
				if (model != null && _message.MessageData.ContainsKey("break_point"))
				{
					int breakPoint = _message.MessageData["break_point"].ToInt();
					model.IsBreaked = breakPoint <= 0;
					model.UpdateBreakGuage(model.MaxBreakPoint, Mathf.Max(0, breakPoint), true);
				}
				return;
			}

			if (controller != null)
			{
				controller.EnqueueCommands(_message);
			}
		}
	}
}
