/*
 * Loads the gacha list from the game server and updates the free-draw announcement from it.
 * CheckStart sends the request. The response handler builds or refreshes the GachaModel list,
 * sorts it and passes it to CheckEnableGacha. That method sets EnableOperationGacha and, when no
 * free draw is ready, NextFreeGachaTime. The static helpers can also be called directly with any
 * model list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Saga
{
	public class GameGachaChecker : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;
		/// <summary>
		/// Built from the first response and reused by later responses to the same instance, which
		/// only update the models already in it.
		/// </summary>
		private List<GachaModel> gachaModels;

		public GameGachaChecker() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}

		/// <summary>
		/// Example: with no rollable free draw and waits of 120 and 60 seconds, the announcement
		/// becomes unavailable. NextFreeGachaTime is then set to the whole seconds since startup
		/// plus 60. With no positive wait it is left unchanged.
		/// </summary>
		public static void CheckEnableGacha(List<GachaModel> _gachaModels) {
			bool isEnableFreeGacha = IsEnableFreeGacha(_gachaModels);
			GameManager.GetGameAnnounce().EnableOperationGacha = isEnableFreeGacha;
			if (!isEnableFreeGacha) {
				int nextIntervalTime = GetNextFreeGachaInterval(_gachaModels);
				if (0 < nextIntervalTime) {
					GameManager.GetGameAnnounce().NextFreeGachaTime = (int)Time.realtimeSinceStartup + nextIntervalTime;
				}
			}
		}

		private static bool IsEnableFreeGacha(List<GachaModel> _gachaModels) {
			for (int i = 0; i < _gachaModels.Count; i++) {
				if (_gachaModels[i].gachas.Any(gacha => gacha.Value.IsFree() && gacha.Value.IsRollableFree())) {
					return true;
				}
			}
			return false;
		}

		private static int GetNextFreeGachaInterval(List<GachaModel> _gachaModels){
			// -1 marks that no waiting free draw has been found. It is returned as is when every
			// model lacks one, and CheckEnableGacha treats it as no wait.
			int intervalTime = -1;
			for (int i = 0; i < _gachaModels.Count; i++) {
				IEnumerable<RemainTime<int>> times = _gachaModels[i].gachas.Where(
					gacha => {
						return gacha.Value.IsWaitFree() && 0 < gacha.Value.counter.nextFreeRemainTime;
					}
				).Select(
					gacha => {
						return new RemainTime<int>(gacha.Value.counter.nextFreeRemainTime);
					}
				);
				if (0 < times.Count()) {
					int minTime = times.Select(t => t.time).Min();
					if (intervalTime < 0) {
						intervalTime = minTime;
					} else {
						intervalTime = Mathf.Min(intervalTime, minTime);
					}
				}
			}
			return intervalTime;
		}

		/// <summary>
		/// A remaining wait in seconds, as the free-draw search collects them.
		/// </summary>
		private class RemainTime<T> {
			public readonly T time;

			public RemainTime(T _time) {
				time = _time;
			}
		}

		public void Dispose() {
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}

		public void CheckStart(){
			IsCompleted = false;
			RequestGachaInfoList();
		}

		#region ガチャ情報リスト

		void RequestGachaInfoList(){
			Network.Instance.GameServer.Send(PacketMessage.Create(702, null, 30));
		}

		[PacketDispatch(702)]
		public PacketResult ResponseGachaInfoList(IMessage _msg)
		{
			if( !_msg.IsStateOK )
			{
				// This path returns before IsCompleted is set, so a caller polling it keeps
				// waiting.
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			ExpandGachaModels(_msg.MessageData["gacha_info"].ToString());
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}

		private void ExpandGachaModels(string _jsonGachaInfo) {
			var gachaInfoModelJson = SimpleJSON.JSON.Parse(_jsonGachaInfo);
			if (gachaModels == null) {
				gachaModels = new List<GachaModel>();
				// A child whose parameters throw InvalidGachaParameterException is left out, and
				// the remaining children are still added.
				foreach (var childJson in gachaInfoModelJson.Childs) {
					try {
						gachaModels.Add(GachaModel.Create(childJson));
					}catch(GachaModel.InvalidGachaParameterException){}
				}
			}
			else {
				for (int i = 0; i<gachaModels.Count; i++) {
					string key = gachaModels[i].categoryId.ToString();
					// Categories missing from this response keep their earlier data, and
					// categories not already in the list are not added.
					if ( gachaInfoModelJson[key] == null ) {
						continue;
					}
					try {
						gachaModels[i].UpdateByParameters(gachaInfoModelJson[key], null);
					}
					catch(GachaModel.InvalidGachaParameterException){ }
				}
			}
			gachaModels.Sort((a, b) => a.sort - b.sort);
			CheckEnableGacha(gachaModels);

		}
		#endregion
	}
}
