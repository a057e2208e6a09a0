/*
 * Sends one delivery request per Initialize call and reports through IsInitialized whether an
 * answer has arrived. The packet handler is registered on the first Initialize only and stays
 * registered until Dispose.
 */
using MiniJSON;
using System.Collections.Generic;

namespace Saga
{
	public class GameDeliveryChecker : System.IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;
		private bool isChecked;

		public GameDeliveryChecker() 
		{
		}

		public void Initialize() 
		{
			isChecked = false;
			if( packetDispatchHandler == null )
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler( this );
				Network.Instance.RegisterPacketHandler( packetDispatchHandler );
			}
			Network.Instance.GameServer.Send( PacketMessage.Create( 2701, new Dictionary<string, object>(), 30 ) );
		}

		public bool IsInitialized() 
		{
			return isChecked;
		}

		[PacketDispatch( 2701 )]
		public PacketResult ReceiveDelivery( IMessage _msg )
		{
			// Any response counts, whatever its state code.
			isChecked = true;
			return PacketResult.SUCCESS;
		}

		public void Dispose() 
		{
			Network.Instance.UnregisterPacketHandler( packetDispatchHandler );
		}
	}
}
