/*
 * Shows up to 30 connect battle history entries fetched from the game server. Creating the popup
 * starts a coroutine that registers this popup's packet handler, waits 0.1 s and sends the history
 * request. The reply arrives through the method marked with the matching PacketDispatch attribute
 * and fills an infinite scroll. Hide unregisters the handler, stops the request coroutine and runs
 * the result callback before the base hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 繋ぎバトル対戦履歴
	/// </summary>
	public class ConnectBattleHistoryPopup : Popup
	{
		protected GameObject scrollContent;

		protected GameObject textHistoryNone;

		private SessionBase.EventHandler packetDispatchHandler;

		private Coroutine sendCoroutine;

		protected System.Action resultCallback;

		/// <summary>
		/// 生成（繋ぎバトル対戦履歴）
		/// </summary>
		/// <param name="_parent">親</param>
		/// <param name="_resultCallback">結果のコールバック</param>
		public static ConnectBattleHistoryPopup Show(Transform _parent, System.Action _resultCallback)
		{
			ConnectBattleHistoryPopup popup = Popup.Create(660f, 640f, (_gameObject) => {
				return _gameObject.AddComponent<ConnectBattleHistoryPopup>();
			}) as ConnectBattleHistoryPopup;

			popup.SetContents();

			// This is set right after SetContents, while the request is still waiting to be sent,
			// so it is in place before any reply can arrive.
			popup.resultCallback = _resultCallback;

			popup.transform.SetParent(_parent, false);
			return popup;
		}

		/// <summary>
		/// 初期設定（繋ぎバトル対戦履歴）
		/// </summary>
		protected void SetContents()
		{
			// 履歴呼び出し
			GameObject contentObject = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ConnectBattleHistory"));
			contentObject.transform.SetParent(contents.transform, false);
			scrollContent = contentObject.transform.Find("ScrollView/ScrollContent").gameObject;

			textHistoryNone = contentObject.transform.Find("ScrollView/TextHistoryNone").gameObject;
			textHistoryNone.SetActive(false);

			// Coroutineでイベント受信
			sendCoroutine = StartCoroutine(UpdateConnectBattleHistories());
		}

		/// <summary>
		/// 繋ぎバトル対戦履歴の取得
		/// </summary>
		private IEnumerator UpdateConnectBattleHistories()
		{
			// The handler is registered before the wait and the send, so that it is already in
			// place when the reply arrives.
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			yield return new WaitForSeconds(0.1f);
			
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_HISTORY, null, 30)); // 最大30件
		}

		// 繋ぎバトル対戦履歴の取得
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_HISTORY)]
		public PacketResult ReceiveConnectBattleHistories(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (_sender, _result) =>
				{
					Hide();
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			// 対戦履歴
			List<object> historyList = _msg.MessageData["history"] as List<object>;
			// When the history field is missing or is not a list, nothing is filled and the none
			// text stays hidden.
			if(historyList == null)
            {
				return PacketResult.SUCCESS;
            }

			// 対戦履歴なし
			if (historyList.Count <= 0)
			{
				textHistoryNone.SetActive(true);
			}

			InfiniteScroll scroll = scrollContent.GetComponent<InfiniteScroll>();
			// When the scroll is already set up, it is reset before being initialized with the new
			// count.
			if (scroll.isInitialized)
			{
				scroll.ResetData();
			}
			// The scroll is initialized to create its item objects, each item is given the full
			// list and this popup's object, and then it is initialized again with the same count.
			scroll.Initialize(historyList.Count, 0);

			// アイテム一覧データの設定
			foreach (RectTransform itemRT in scroll.GetItemList())
			{
				ItemConnectBattleHistory item = itemRT.GetComponent<ItemConnectBattleHistory>();
				if (item != null)
				{
					item.SetConnectBattleHistories(historyList, base.gameObject);
				}
			}

			scroll.Initialize(historyList.Count, 0);

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public override void Hide()
		{
			// Each cleanup step is guarded and then nulled, so a second Hide skips them, but the
			// result callback runs on every call.
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}

			if (sendCoroutine != null)
			{
				StopCoroutine(sendCoroutine);
				sendCoroutine = null;
			}

			if(resultCallback != null)
            {
				resultCallback();
            }

			base.Hide();
		}
		
	}
}
