/*
 * Queries the game server for cleared missions and stores their count in the game announcement. A
 * second entry point sends a separate request whose answer only marks completion. Both paths share
 * IsCompleted, so the first response to arrive completes whichever check is running. The caller
 * disposes the checker after it completes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class GameMissionChecker : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;

		public GameMissionChecker() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			IsCompleted = false;
		}

		public void Dispose() {
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}

		public void CheckStart() {
			IsCompleted = false;
			RequestInboxList();
		}

		public void FreeStaminaCheckStart()
		{
			IsCompleted = false;
			Network.Instance.GameServer.Send( PacketMessage.Create( 2605, null, 30 ) );
		}

		[PacketDispatch( 2605 )]
		public PacketResult ResponseFreeStaminaCheck( IMessage _msg )
		{
			// Any response completes this check, whatever its state.
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}

		#region ミッション
		/// <summary>
		/// ミッション
		/// </summary>
		/// <remarks>
		/// ・未取得通知は取れるボタンのある達成を指している
		/// </remarks>
		private void RequestInboxList(){
			Network.Instance.GameServer.Send(PacketMessage.Create(2602, null, 30));
		}
		[PacketDispatch(2602)]
		public PacketResult ResponseAchievementList(IMessage _msg){
			// State code 5 and any other failure both end the check quietly with SUCCESS, leaving
			// MissionCount untouched.
			if(_msg.StateCode == 5){
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			if(!_msg.IsStateOK){
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			if(_msg.MessageData.ContainsKey("clear_achievement_ids")){
				List<int> clearIds = new List<int>();
				foreach(object obj in (List<object>)_msg.MessageData["clear_achievement_ids"]){
					clearIds.Add(obj.ToInt());
				}
				// An empty list does not reset MissionCount, so an earlier count stays.
				if(clearIds.Count > 0){
					GameManager.GetGameAnnounce().MissionCount = clearIds.Count;
				}
			}
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
