using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 機能解放フラグ: which features (FeatureConst keys) are open to the player, as the server last
	/// reported them. A key the server did not send counts as closed.
	/// </summary>
	public class Feature : GameManager.IStateChange
	{
		Dictionary<string, bool> flags = new Dictionary<string, bool>();
		bool isInitialized = false;
		SessionBase.EventHandler packetDispatchHandler;

		/// <summary>
		/// True from CheckUnlockFeatureAll until its reply has been applied.
		/// </summary>
		public bool waitinig { get; private set; }

		public Feature()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		public void Initialize()
		{
			isInitialized = false;
			CheckUnlockFeatureAll();
		}

		public bool IsInitialized()
		{
			return isInitialized;
		}

		public void Kill()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			flags.Clear();
			isInitialized = false;
		}

		/// <summary>
		/// 全機能の解放状況を取得しなおす
		/// </summary>
		public void CheckUnlockFeatureAll()
		{
			waitinig = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, new Dictionary<string, object>(), 30));
		}

		/// <summary>
		/// "features" maps each feature key to its flag (1 or true when open). The flags are
		/// replaced as a whole, so a feature closed again on the server closes here too.
		/// </summary>
		[PacketDispatch(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL)]
		public PacketResult ReceiveUnlockFeatureAll(IMessage _msg)
		{
			waitinig = false;
			if (!_msg.IsStateOK) {
				return PacketResult.POPUP_FAILURE_JUMP_START;
			}
			flags.Clear();
			Dictionary<string, object> features = _msg.MessageData["features"] as Dictionary<string, object>;
			if (features != null) {
				foreach (KeyValuePair<string, object> feature in features) {
					flags[feature.Key] = feature.Value.ToBool();
				}
			}
			isInitialized = true;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// 機能が解放されているか
		/// </summary>
		public bool IsOpened(string _key)
		{
			bool opened;
			return flags.TryGetValue(_key, out opened) && opened;
		}
	}
}
