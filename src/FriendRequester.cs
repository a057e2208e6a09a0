/*
 * Sends follow and block requests for other players to the game server and applies the server's
 * replies. SendFollow and SendBlock record a pending request per player id and request type in
 * requesting, show loading and send a packet. The PacketDispatch handlers find the pending entry
 * by the reply's player_id, flip that OtherPlayer's follow or block flag and drop the entry. A
 * successful follow reply triggers a validate packet, whose reply updates the local follow count
 * and limit and ends waiting. The constructor registers the packet handler, and Dispose
 * unregisters it.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class FriendRequester : IDisposable
	{
		//=====================================================================
		// 内部クラス.
		//=====================================================================
		private struct Request
		{
			public readonly OtherPlayer other;
			List<RequestType> types;
			public Request(OtherPlayer _other)
			{
				other = _other;
				types = new List<RequestType>();
			}

			/// <summary>
			/// Returns false when _type is already pending for this player, which is how a repeated
			/// tap on the same button is ignored.
			/// </summary>
			public bool Add(RequestType _type)
			{
				int idx = types.IndexOf(_type);
				if (idx != -1)
				{
					return false;
				}
				types.Add(_type);
				return true;
			}

			public bool Remove(RequestType _type)
			{
				int idx = types.IndexOf(_type);
				if (idx == -1)
				{
					return false;
				}
				types.RemoveAt(idx);
				return true;
			}

			public bool IsEmpty()
			{
				return types.Count == 0;
			}
		}
		private enum RequestType
		{
			NONE,
			FOLLOW,
			UN_FOLLOW,
			BLOCK,
			UN_BLOCK
		}

		/// <summary>
		/// Message codes for sending and dispatching; the two ERR_FAILED values are compared with a
		/// reply's StateCode rather than sent.
		/// </summary>
		private const int PACKET_FOLLOW = 1206;
		private const int PACKET_BLOCK = 1207;
		private const int PACKET_VALIDATE_FOLLOW = 1208;
		private const int PACKET_ERR_FAILED_FOLLOW = 1201;
		private const int PACKET_ERR_FAILED_BLOCK = 1202;

		private SessionBase.EventHandler packetDispatchHandler;
		/// <summary>
		/// Pending requests keyed by player id. An entry exists only while at least one type is
		/// pending, because RemoveRequesting drops it once it is empty.
		/// </summary>
		Dictionary<int, Request> requesting = new Dictionary<int,Request>();
		/// <summary>
		/// Set by each SendBlock, then run and cleared by ReceiveBlock on a successful reply.
		/// </summary>
		Action sendBlockCallback;

		//====================================================
		// コンストラクタ.
		//====================================================
		public FriendRequester()
		{
			// The handler obtained for this instance is registered so the PacketDispatch methods
			// below receive replies; Dispose unregisters this same object.
			this.packetDispatchHandler = Network.Instance.GetPacketHandler<FriendRequester>(this);
			Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
			SceneManager.Instance.SetDisposable(this);
			waiting = false;
		}

		//====================================================
		// 通信中かどうか.
		//====================================================
		public bool waiting
		{
			get;
			private set;
		}

		/// <summary>
		/// Example: a first FOLLOW for player 42 creates {42: [FOLLOW]} and returns true. A second
		/// FOLLOW for 42 returns false, and the caller sends nothing. A BLOCK for 42 joins the same
		/// entry.
		/// </summary>
		bool AddRequesting(OtherPlayer _other, RequestType _type)
		{
			if (requesting.ContainsKey(_other.playerId))
			{
				return requesting[_other.playerId].Add(_type);
			}
			requesting.Add(_other.playerId, new Request(_other));
			requesting[_other.playerId].Add(_type);
			return true;
		}
		bool RemoveRequesting(int _pid, RequestType _type)
		{
			if (!requesting.ContainsKey(_pid))
			{
				return false;
			}
			// rq is a copy of the struct, but its list is shared, so removing through it updates
			// the stored entry.
			Request rq = requesting[_pid];
			if (!rq.Remove(_type))
			{
				return false;
			}
			if (rq.IsEmpty())
			{
				requesting.Remove(_pid);
			}
			return true;
		}
		void ClearRequesting(RequestType _type)
		{
			// The keys are copied first because RemoveRequesting can remove dictionary entries,
			// which would break a live enumeration of requesting.Keys.
			foreach (int pid in new List<int>(requesting.Keys))
			{
				RemoveRequesting(pid, _type);
			}
		}

		//========================================================
		// プレーヤー表示用のOtherPlayerBaseViewを生成する.
		//========================================================
		public T Instantiate<T>(OtherPlayer _other, string _resourcesPath) where T : OtherPlayerBaseView
		{
			// Loads the prefab from Resources, clones it and initializes its T component with this
			// requester, so the view's buttons send through this instance.
			UnityEngine.GameObject gObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(_resourcesPath) as UnityEngine.GameObject) as UnityEngine.GameObject;
			T ret = gObj.GetComponent<T>();
			ret.Initialize(this, _other);
			return ret;
		}
		public T Instantiate<T>(OtherPlayer _other, string _resourcesPath, bool _layoutElement) where T : OtherPlayerBaseView
		{
			T ret = Instantiate<T>(_other, _resourcesPath);
			if (_layoutElement)
			{
				// Pins the layout minimum to the prefab's RectTransform size so a layout group
				// does not shrink the view.
				UnityEngine.UI.LayoutElement layout = ret.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
				UnityEngine.RectTransform rt = ret.transform as UnityEngine.RectTransform;
				layout.minWidth = rt.sizeDelta.x;
				layout.minHeight = rt.sizeDelta.y;
			}
			return ret;
		}

		//====================================================
		// フォローする.
		//====================================================
		public void SendFollow(OtherPlayer _other)
		{
			// A duplicate pending FOLLOW returns here, before loading is shown or waiting is
			// changed.
			if (!AddRequesting(_other, RequestType.FOLLOW))
			{
				return;
			}
			LoadingManager.Instance.ShowLoading(1f);
			waiting = true;
			// The loading shown above is hidden by ReceiveFollowCount after success, or by
			// ReceiveFollow on failure.
			Network.Instance.GameServer.Send(
				PacketMessage.Create(
					PACKET_FOLLOW,
					new Dictionary<string, object>()
					{
						{"target_player_id",_other.playerId}
					},
					30
				)
			);
		}

		[PacketDispatch(PACKET_FOLLOW)]
		public PacketResult ReceiveFollow(IMessage _msg)
		{
			if (_msg.IsStateOK)
			{
				int pid = _msg.MessageData["player_id"].ToInt();
				if (requesting.ContainsKey(pid))
				{
					// The reply carries no new state, so the local follow flag is toggled. This is
					// why SendUnFollow can reuse the same packet.
					requesting[pid].other.SetFollow(!requesting[pid].other.state.follow);
					RemoveRequesting(pid, RequestType.FOLLOW);
				}
				// Fetches the new follow count. Loading stays up and waiting stays true until
				// ReceiveFollowCount runs.
				Network.Instance.GameServer.Send(
					PacketMessage.Create(
						PACKET_VALIDATE_FOLLOW,
						null,
						30
					)
				);
			}
			else if (_msg.StateCode == PACKET_ERR_FAILED_FOLLOW)
			{
				LoadingManager.Instance.HideLoading();
				// On this error the pending FOLLOW entries are cleared so follow taps work again.
				ClearRequesting(RequestType.FOLLOW);
				waiting = false;
				MessageBox.Show(I18n.Instance.t("confirm_cannot_follow_body", ""));
			}
			else
			{
				// Other failures clear pending follows and return POPUP_FAILURE_JUMP_START to the
				// dispatcher instead of showing a message here.
				LoadingManager.Instance.HideLoading();
				ClearRequesting(RequestType.FOLLOW);
				waiting = false;
				return PacketResult.POPUP_FAILURE_JUMP_START;
			}
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PACKET_VALIDATE_FOLLOW)]
		public PacketResult ReceiveFollowCount(IMessage _msg)
		{
			// Runs for any state: loading is hidden and waiting is cleared. Count and limit change
			// only on an OK reply, and only for the keys present.
			LoadingManager.Instance.HideLoading();
			if (_msg.IsStateOK)
			{
				Player player = GameManager.GetPlayer();
				if (_msg.MessageData.ContainsKey("count"))
				{
					player.SetFollowNum(_msg.MessageData["count"].ToInt());
				}
				if (_msg.MessageData.ContainsKey("limit"))
				{
					player.SetFollowLimit(_msg.MessageData["limit"].ToInt());
				}
			}
			this.waiting = false;
			return PacketResult.SUCCESS;
		}

		//====================================================
		// フォロー解除する.
		//====================================================
		public void SendUnFollow(OtherPlayer _other)
		{
			// Sends the same follow packet. ReceiveFollow toggles the current flag, so the result
			// depends on state.follow when the reply arrives.
			SendFollow(_other);
		}

		//====================================================
		// ブロックする.
		//====================================================
		public void SendBlock(OtherPlayer _other, bool _isBlock = true)
		{
			// A duplicate pending BLOCK is dropped here, whether it is a block or an unblock.
			if (!AddRequesting(_other, RequestType.BLOCK))
			{
				return;
			}
			LoadingManager.Instance.ShowLoading(1f);

			// ブロック成功時に行う処理.
			if (_isBlock)
			{
				// The captured _other lets ReceiveBlock update the friends holder's block list
				// after success.
				sendBlockCallback =
					delegate()
					{
						GameManager.Instance.friendsHolder.AddBlockUser(_other);
					}
					;
			}
			else
			{
				sendBlockCallback =
					delegate()
					{
						GameManager.Instance.friendsHolder.RemoveBlockUser(_other);
					}
					;
			}

			// 送信.
			Network.Instance.GameServer.Send(
				PacketMessage.Create(
					PACKET_BLOCK,
					new Dictionary<string, object>()
					{
						{"target_player_id",_other.playerId}
					},
					30
				));
		}
		[PacketDispatch(PACKET_BLOCK)]
		public PacketResult ReceiveBlock(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();
			// An OK reply without player_id goes to the branches below; unless its StateCode is
			// the block error, pending blocks are cleared with no message.
			if (_msg.IsStateOK && _msg.MessageData.ContainsKey("player_id"))
			{
				int pid = _msg.MessageData["player_id"].ToInt();
				if (requesting.ContainsKey(pid))
				{
					// As with follow, the block flag is toggled locally, so SendUnBlock shares
					// this path.
					requesting[pid].other.SetBlock(!requesting[pid].other.state.block);
					RemoveRequesting(pid, RequestType.BLOCK);
				}
				if (sendBlockCallback != null)
				{
					sendBlockCallback();
					sendBlockCallback = null;
				}
				GameManager.GetPlayer().ChangeBlockList();
			}
			else if(_msg.StateCode == PACKET_ERR_FAILED_BLOCK)
			{
				// As with follow, a failed block clears the pending BLOCK entries so block or
				// unblock taps work again.
				ClearRequesting(RequestType.BLOCK);
				MessageBox.Show(I18n.Instance.t("confirm_cannot_block_body", ""));
			}
			else
			{
				ClearRequesting(RequestType.BLOCK);
			}
			return PacketResult.SUCCESS;
		}

		//====================================================
		// ブロック解除する.
		//====================================================
		public void SendUnBlock(OtherPlayer _other)
		{
			SendBlock(_other, false);
		}
		
		//====================================================
		// 破棄する.
		//====================================================
		public void Dispose()
		{
			// Setting the handler to null is what makes IsDisposed return true.
			Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
			this.packetDispatchHandler = null;
		}
		public bool IsDisposed
		{
			get 
			{
				return this.packetDispatchHandler == null;
			}
		}
	}
}
