/*
 * Buffers guild battle push notifications in a first-in, first-out queue so they can be handled
 * later in arrival order. EnableRecievePacket registers a handler with Network, and repeat calls
 * do nothing. RecieveNotification only enqueues, and a consumer drains the queue with isPoolExist
 * and PopMessage. OnDestroy unregisters the handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ギルドバトルのプッシュ通知を受け取ってためておく。
	/// GuildBattleMain が準備できてから Update で順に取り出して処理する。
	/// </summary>
	public class GuildBattlePushPacketReciever : MonoBehaviour
	{
		private SessionBase.EventHandler packetDispatchHandler;
		private Queue<IMessage> pool = new Queue<IMessage>();

		/// <summary>取り出していない通知があるか</summary>
		public bool isPoolExist { get { return pool.Count > 0; } }

		/// <summary>通知の受け取りを始める。何度呼んでも登録は1回</summary>
		public void EnableRecievePacket()
		{
			if (packetDispatchHandler != null)
			{
				return;
			}
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>いちばん古い通知を取り出す</summary>
		public IMessage PopMessage()
		{
			// Dequeue on an empty queue throws InvalidOperationException, so check isPoolExist
			// before each call.
			return pool.Dequeue();
		}

		[PacketDispatch(PacketConst.PK_GUILD_BATTLE_START_NOTIFICATION)]
		[PacketDispatch(PacketConst.PK_GUILD_BATTLE_END_NOTIFICATION)]
		[PacketDispatch(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION)]
		[PacketDispatch(PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION)]
		[PacketDispatch(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION)]
		public PacketResult RecieveNotification(IMessage _msg)
		{
			// Nothing is handled here; returning SUCCESS at once leaves all processing to whoever
			// pops the message.
			pool.Enqueue(_msg);
			return PacketResult.SUCCESS;
		}

		private void OnDestroy()
		{
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
