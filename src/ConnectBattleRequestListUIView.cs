/*
 * Manages the connect-battle request list. CreateList instantiates the list prefab and initializes
 * it, which registers this object as a network packet handler and wires the history and update
 * buttons. Pressing update sends request 5505 at most once per five seconds. The 5505 reply
 * rebuilds the infinite scroll from the returned "rooms" list. Dispose is the only place the
 * handler is unregistered, so the owner must call it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ConnectBattleRequestListUIView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private GameObject scrollContent;

        [SerializeField]
        private Button battleLogButton;

        [SerializeField]
        private Button updateButton;

        [SerializeField]
        private Text noItemText;

        // 更新ボタンのアイコン表示コントロール
        [SerializeField]
        private GameObject iconUpdate;

        /// <summary>
        /// Parent passed to CreateList; replies are ignored while its GameObject is switched off.
        /// </summary>
        private Transform parent;
        /// <summary>
        /// Non-null while the history popup is open. The popup's callback clears it, which lets the
        /// button open the popup again.
        /// </summary>
        private ConnectBattleHistoryPopup historyPopup;
        /// <summary>
        /// Registered in Initialize and removed in Dispose. It is set to null afterwards, so a
        /// second Dispose does nothing.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;

        // 連打防止用の前回入力時刻
        private DateTime timeInputtableNext;

        public static ConnectBattleRequestListUIView CreateList(
            Transform _parent,
            GameObject _listPrefab
            )
        {
            // Returns null without instantiating anything when either argument is null.
            if (_parent == null || _listPrefab == null)
            {
                return null;
            }

            var newList = GameObject.Instantiate(_listPrefab) as GameObject;
            newList.transform.SetParent(_parent, false);

            // Adds the component when the prefab does not already carry it.
            var thisScript = newList.GetComponent<ConnectBattleRequestListUIView>();
            if (thisScript == null)
            {
                thisScript = newList.AddComponent<ConnectBattleRequestListUIView>();
            }

            // 初期化
            thisScript.Initialize(_parent);

            return thisScript;
        }

        private void Initialize(Transform _parent)
        {
            parent = _parent;

            // コールバック取得
            packetDispatchHandler = Network.Instance.GetPacketHandler<ConnectBattleRequestListUIView>(this);
            // From here until Dispose, packet 5505 replies reach this instance's
            // ReceiveConnectBattleRequestList.
            Network.Instance.RegisterPacketHandler(packetDispatchHandler);

            // 戦闘履歴ボタン
            battleLogButton.onClick.AddListener(() =>
            {
                ChatRoot.Instance.ChatWindow.CloseChatWindow();

                // The button does nothing while a history popup is already open, so repeated
                // clicks never open a second one.
                if (historyPopup == null)
                {
                    SoundPlayer.Instance.PlayButtonOK();
                    var popupParent = GameObject.Find("UIRoot/UIPopupRoot");
                    if (popupParent == null)
                    {
                        popupParent = GameObject.Find("UIRoot");
                    }
                    if (popupParent != null)
                    {
                        historyPopup = ConnectBattleHistoryPopup.Show(
                            popupParent.transform,
                            () => { historyPopup = null; }
                        );
                    }
                }
            });

            // 更新ボタン
            updateButton.onClick.AddListener(() =>
            {
                // A press less than five seconds after the last accepted one is dropped, with no
                // sound and no request.
                if (!IsMultipleInputConfirmation(5))
                {
                    return;
                }
                SoundPlayer.Instance.PlayButtonOK();
                UpdateConnectBattleRequestList();
            });

            // 日本語以外は更新アイコンを表示
            if (I18n.Instance.isJapanese)
            {
                iconUpdate.SetActive(false);
            }
            else
            {
                iconUpdate.SetActive(true);
            }
        }

        public void Dispose()
        {
            if (packetDispatchHandler != null)
            {
                Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
                packetDispatchHandler = null;
            }
        }

        // 連打防止
        private bool IsMultipleInputConfirmation(int _wait)
        {
            // timeInputtableNext starts at DateTime's default, so the first call passes, and only
            // accepted calls move it forward. With _wait 5, a press at 0 s is accepted, one at 3 s
            // is rejected (span 3), and one at 5 s is accepted.
            DateTime now = TimeUtil.UtcNow;
            var span = (now - timeInputtableNext).TotalSeconds;

            if (span < _wait)
            {
                return false;
            }

            timeInputtableNext = now;
            return true;
        }

        // 更新
        public void UpdateConnectBattleRequestList()
        {
            // Sends packet 5505 with no payload; the reply is handled by
            // ReceiveConnectBattleRequestList.
            Network.Instance.GameServer.Send(PacketMessage.Create(5505, null, 30));
        }

        [PacketDispatch(5505)]
        public PacketResult ReceiveConnectBattleRequestList(IMessage _msg)
        {
            // Non-OK replies are still reported as SUCCESS but leave the list untouched.
            if (!_msg.IsStateOK)
            {
                return PacketResult.SUCCESS;
            }

            var rooms = _msg.MessageData["rooms"] as List<object>;
            if (rooms == null)
            {
                // A missing or non-list "rooms" becomes an empty list, which empties the scroll
                // and shows noItemText.
                rooms = new List<object>();
            }

            // このコンポーネントが動いてない場合はスルー
            if (parent != null && !parent.gameObject.activeSelf)
            {
                // These checks use activeSelf, so each looks only at that object's own flag. A
                // reply arriving while the parent, this list or the scroll is switched off is
                // dropped, and the old rows stay.
                return PacketResult.SUCCESS;
            }
            if (!gameObject.activeSelf)
            {
                return PacketResult.SUCCESS;
            }

            // スクロールが非表示ならスルー
            var scroll = scrollContent.GetComponent<InfiniteScroll>();
            if (!scroll.gameObject.activeSelf)
            {
                return PacketResult.SUCCESS;
            }

            if (scroll.isInitialized)
            {
                // Existing rows are reset before the scroll is initialized with the new room
                // count.
                scroll.ResetData();
            }
            scroll.Initialize(rooms.Count, 0);
            var list = scroll.GetItemList();
            foreach (var item in list)
            {
                // Every created row receives the whole rooms list rather than a single entry. The
                // scroll is then initialized again with the same count.
                var reqitem = item.GetComponent<ItemConnectBattleRequest>();
                if (reqitem != null)
                {
                    reqitem.SetRequestList(rooms);
                }
            }
            scroll.Initialize(rooms.Count, 0);

            // noItemText is optional; when present, the empty message shows only when no rooms
            // came back.
            if (rooms.Count > 0 && noItemText != null)
            {
                noItemText.gameObject.SetActive(false);
            }
            else if (noItemText != null)
            {
                noItemText.gameObject.SetActive(true);
            }

            return PacketResult.SUCCESS;
        }
    }//ConnectBattleRequestListUIView
}// Saga
