/*
 * Defines six request types with the same shape, each sending one tower packet id with the event
 * id. Each constructor builds a message holding only "event_id", passes 30 as the last argument of
 * PacketMessage.Create and hands the message to Initialize with the session. Each OnRecived
 * returns SUCCESS without reading the reply, so callers learn only that the round trip finished.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// トラベルトラブル クリア回数リセットAPI リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_RESET_RETRY_TIME : RoundTripPacketRequest
	{
		/// <summary>
		/// The body is the single key "event_id". The packet id is the only thing that differs
		/// between these classes.
		/// </summary>
		public PK_TOWER_DEBUG_RESET_RETRY_TIME( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_RESET_RETRY_TIME,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
			}, 30 );
			// Initialize must run last, after the message is fully built, because it receives the
			// finished message together with the session.
			this.Initialize( message, session );
		}
		
		/// <summary>
		/// The reply is not read and no state is updated. Whatever the server changed must be
		/// fetched again by some other request.
		/// </summary>
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}
	
	/// <summary>
	/// トラベルトラブル 進捗を1進めるAPI リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_ADVANCE_PROGRESS : RoundTripPacketRequest
	{
		public PK_TOWER_DEBUG_ADVANCE_PROGRESS( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_ADVANCE_PROGRESS,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
			}, 30 );
			this.Initialize( message, session );
		}
		
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}

	/// <summary>
	/// トラベルトラブル 体力を回復するまでの時間を縮める API リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME : RoundTripPacketRequest
	{
		public PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
				}, 30 );
			this.Initialize( message, session );
		}
		
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}

	/// <summary>
	/// トラベルトラブル リセットAPI リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_ALL_RESET : RoundTripPacketRequest
	{
		public PK_TOWER_DEBUG_ALL_RESET( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_ALL_RESET,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
				}, 30 );
			this.Initialize( message, session );
		}
		
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}

	/// <summary>
	/// トラベルトラブル 抽選テスト API リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_LOT_TREASURE_CHEST : RoundTripPacketRequest
	{
		public PK_TOWER_DEBUG_LOT_TREASURE_CHEST( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_LOT_TREASURE_CHEST,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
				}, 30 );
			this.Initialize( message, session );
		}
		
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}

	/// <summary>
	/// トラベルトラブル エリア1クリアする API リクエスト
	/// </summary>
	public class PK_TOWER_DEBUG_ADVANCE_AREA : RoundTripPacketRequest
	{
		/// <summary>
		/// This follows the same pattern, with only the area-advance packet id.
		/// </summary>
		public PK_TOWER_DEBUG_ADVANCE_AREA( int eventID, ISession session )
		{
			IMessage message = PacketMessage.Create(
				PacketConst.PK_TOWER_DEBUG_ADVANCE_AREA,
				new Dictionary<string, object>() { 
					{ "event_id", eventID }
				}, 30 );
			this.Initialize( message, session );
		}
		
		protected override PacketResult OnRecived( IMessage message )
		{
			return PacketResult.SUCCESS;
		}
	}

}
