/*
 * Holds the player's token amounts, keyed by token id, as reported by the game server. Initialize
 * loads the shop medal table and sends request 902 for all tokens, and GetTokenDataRequest sends
 * 901 for a single token. Both replies carry a tokens JSON string that UpdateTokenDatas merges
 * into the amount map, after which it rebuilds an ascending id list. Static helpers build icon
 * paths and localized texts from a token id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// [PacketDispatch] 付きメソッドを持つ Packet Dispatcher クラスです。
/// </summary>
namespace Saga
{
    public class Token:IDisposable
    {
        /// <summary>
        /// Assigned only in Initialize, so GetShopId needs Initialize to have run first.
        /// </summary>
        private List<MedalData> shopDataList;

        public Token()
        {
            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            SceneManager.Instance.SetDisposable(this);
        }

        private Dictionary<int, int> datas = new Dictionary<int, int>();
        private List<int> tokenDataList=new List<int>();
        private bool isInitialized = false;
        public bool waiting { get; private set; }
        public int state { get; private set; }
        private int playerId; 

        SessionBase.EventHandler packetDispatchHandler;

        public bool IsInitialized()
        {
            return this.isInitialized;
        }

        public void Initialize()
        {
            datas = new Dictionary<int, int>();
            tokenDataList = new List<int>();
            waiting = false;
            this.state = 1;
            this.shopDataList = GameManager.Instance.master.ShopMaster.Data.medalData;
            this.isInitialized = false;
            Network.Instance.GameServer.Send(PacketMessage.Create(902, null, 30));
            // Set after sending; the 902 reply clears it and sets isInitialized, which is reset
            // above.
            waiting = true;
        }
        
        [PacketDispatch(902)]
        public PacketResult ReceivedTokens(IMessage _msg)
        {
            SetReceivedTokenDatas(_msg);

            this.state = _msg.StateCode;
            waiting = false;
            // Becomes true whenever the 902 reply is handled, whatever its state code.
            this.isInitialized = true;

            return PacketResult.SUCCESS;
        }

        public void GetTokenDataRequest(int _tokenId)
        {
            // The old amount is dropped before asking, so Get returns -1 for this id until the 901
            // reply arrives.
            if (datas.ContainsKey(_tokenId))
            {
                datas.Remove(_tokenId);
            }
            Network.Instance.GameServer.Send(PacketMessage.Create(901, new Dictionary<string, object>() { { "player_id", this.playerId }, { "token_id", _tokenId } }, 30));
            
        }

        [PacketDispatch(901)]
        public PacketResult ReceivedToken(IMessage _msg)
        {   
            SetReceivedTokenDatas(_msg);

            // Unlike the 902 reply, this leaves waiting and isInitialized unchanged.
            this.state = _msg.StateCode;
            return PacketResult.SUCCESS;
        }

        public int Get(int _type)
        {
            if (!datas.ContainsKey(_type))
            {
                return -1;
            }
            return datas[_type];
        }

        /// <summary>
        /// Linear search of the medal table for the entry whose medalId matches; 0 when none
        /// matches.
        /// </summary>
        public int GetShopId(int _type)
        {
            foreach(var shopData in shopDataList)
            {
                if(shopData.medalId == _type)
                {
                    return shopData.shopId;
                }
            }
            return 0;
        }

        public Dictionary<int, int> Gets()
        {
            return datas;
        }

        private void SetReceivedTokenDatas(IMessage _msg)
        {
            if (_msg.MessageData.ContainsKey("tokens"))
            {
                var item = _msg.MessageData["tokens"].ToString();
                var str = (Dictionary<string, object>)MiniJSON.Json.Deserialize(item);
                UpdateTokenDatas(str);
            }
        }

        public void UpdateTokenDatas(Dictionary<string, object> _tokens)
        {
            // Each value must be a dictionary holding token_id; entries without amount are
            // skipped, and ids absent from the reply keep their old amounts.
            foreach (Dictionary<string, object> token in _tokens.Values)
            {
                if (token.ContainsKey("amount"))
                {
                    datas[token["token_id"].ToInt()] = token["amount"].ToInt();
                }
            }

            // Rebuilt by insertion into ascending id order: keys 3, 1, 2 give [3], then [1, 3],
            // then [1, 2, 3].
            tokenDataList.Clear();

            foreach (int key in datas.Keys)
            {
                if (tokenDataList.Count == 0)
                {
                    tokenDataList.Add(key);
                    continue;
                } 
                else
                {
                    int i = 0;
                    for (;i<tokenDataList.Count;i++)
                    {
                        if (key < tokenDataList[i])
                        {
                            tokenDataList.Insert(i, key);
                            break;
                        }
                    }
                    // The loop ran to the end without inserting, so the key is larger than every
                    // id so far and is appended.
                    if (i == tokenDataList.Count)
                    {
                        tokenDataList.Add(key);
                    }
                }
            }

        }

        public List<int> GetTokenIdList()
        {
            return tokenDataList;
        }

        public static string GetResoucePath(int _id)
        {
            // Ids outside 1 to 4 fall back to 1: id 3 gives "UI/Common/IconToken03" and id 7 gives
            // "UI/Common/IconToken01".
            if (_id < 1 || _id > 4)
            {
                _id = 1;
            }

            return "UI/Common/IconToken" + string.Format("{0:D2}", _id);
        }
        public static string GetTokenName(int _id)
        {
            var locale = "token_" + _id;
            // The key is "token_" followed by the id, e.g. "token_2", looked up with "item" as the
            // second argument.
            return I18n.Instance.t(locale, "item");
        }
        public static string GetTokenDetail(int _id)
        {
            var locale = "token_detail_" + _id;
            return I18n.Instance.t(locale, "item");
        }
        public void Dispose()
        {
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
            this.packetDispatchHandler = null;
        }
    }
}
