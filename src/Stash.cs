/*
 * Keeps one page of the player's inbox, fetched from the game server, and claims entries from it.
 * A page request (1501) empties the local dictionary and ordered id list, and its reply refills
 * them in server order and stores the paging numbers and inbox count. A claim request (1502) is
 * answered with the claimed entries, which are kept for display and dropped from the local lists,
 * plus a list of converted ids. Each request sets waiting, and its reply clears waiting and copies
 * the reply's state code. The packet handler is registered in the constructor and unregistered in
 * Dispose.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
    public class Stash : IDisposable
    {
        public Stash()
        {
            if (this.packetDispatchHandler == null)
            {
                this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
            }
            SceneManager.Instance.SetDisposable(this);
        }

        /// <summary>
        /// Two views of the same page: stashNodes for lookup by inbox id and stashIds for order by
        /// position. RemoveStashData and the reply handlers change both together.
        /// </summary>
        Dictionary<long, StashData> stashNodes = new Dictionary<long, StashData>();
        List<long> stashIds = new List<long>();

        public NotifyHandler notify { get; private set; }

        SessionBase.EventHandler packetDispatchHandler = null;

        List<StashData> receivedItems = new List<StashData>();
        List<int> converted = new List<int>();

        public int currentPageNum { get; private set; }
        public int maxPageNum { get; private set; }
        public int inboxCount { get; private set; }
        public bool isCheckItemLimit { get; private set; }
        public bool waiting { get; private set; }
        public int state { get; private set; }

        /// <summary>
        /// Maps a position on the page to its inbox id and then to the entry; a position at or past
        /// the end yields id -1 and so null unless some entry has id -1.
        /// </summary>
        public StashData Get(int _num)
        {
            return GetWithId(GetStashId(_num));
        }

        public Dictionary<long, StashData> Gets()
        {
            return stashNodes;
        }

        public StashData GetWithId(long _id)
        {
            if (!stashNodes.ContainsKey(_id))
            {
                return null;
            }
            return this.stashNodes[_id];
        }

        public long GetStashId(int _num)
        {
            return stashIds.Count > _num ? stashIds[_num] : -1;
        }

        public List<long> GetStashIds()
        {
            return stashIds;
        }

        public void RemoveStashData(long _id)
        {
            if (stashIds.Contains(_id))
            {
                stashIds.Remove(_id);
            }
            if (stashNodes.ContainsKey(_id))
            {
                stashNodes.Remove(_id);
            }
        }

        /// <summary>
        /// Assigns new collections rather than clearing them, so a list or dictionary handed out
        /// earlier by Gets or GetStashIds keeps its old contents.
        /// </summary>
        public void ResetData()
        {
            this.stashNodes = new Dictionary<long, StashData>();
            this.stashIds = new List<long>();
            this.state = 1;
        }

        public void Initialize()
        {
            // ResetData runs right after the request is sent, so the lists are empty and state is
            // 1 until the 1501 reply fills them.
            currentPageNum = 1;
            maxPageNum = 1;
            inboxCount = 0;
            GetServerDataWithNum();
            ResetData();
        }

        public void GetServerDataWithNum(int _pageNum = 1)
        {
            // Pages past maxPageNum are not requested: with maxPageNum 3, asking for page 4
            // returns without sending or setting waiting.
            if (maxPageNum < _pageNum)
            {
                return;
            }
            waiting = true;
            // Emptied before sending so the reply replaces the page instead of appending to the
            // previous one.
            stashNodes = new Dictionary<long, StashData>();
            stashIds = new List<long>();
            Dictionary<string, object> messageData = new Dictionary<string, object>();
            messageData["page"] = _pageNum;
            Network.Instance.GameServer.Send(PacketMessage.Create(1501, messageData, 30));
        }

        [PacketDispatch(1501)]
        public PacketResult ReceivedInboxList(IMessage _msg)
        {
            if (_msg.MessageData.ContainsKey("inbox"))
            {
                List<object> node = (List<object>)_msg.MessageData["inbox"];
                for (int i = 0; i < node.Count; ++i)
                {
                    var item = (Dictionary<string, object>)node[i];
                    if (item != null)
                    {
                        StashData newStashData = new StashData();
                        newStashData.Initialize(item);

                        // Entries are added in reply order, so a stashIds position matches the
                        // server's listing; a repeated inbox_id within one reply makes
                        // Dictionary.Add throw.
                        stashNodes.Add(newStashData.inboxId, newStashData);
                        stashIds.Add(newStashData.inboxId);
                    }
                }
            }

            if (_msg.MessageData.ContainsKey("page"))
            {
                currentPageNum = _msg.MessageData["page"].ToInt();
            }
            else
            {
                // Missing paging fields become 0; with maxPageNum 0 every later
                // GetServerDataWithNum call returns early, since even page 1 exceeds it.
                currentPageNum = 0;
            }

            if (_msg.MessageData.ContainsKey("max_page"))
            {
                maxPageNum = _msg.MessageData["max_page"].ToInt();
            }
            else
            {
                maxPageNum = 0;
            }

            if (_msg.MessageData.ContainsKey("inbox_count"))
            {
                inboxCount = _msg.MessageData["inbox_count"].ToInt();
            }
            else
            {
                inboxCount = 0;
            }

            if (_msg.MessageData.ContainsKey("is_check_item_limit"))
            {
                // Only the value 1 counts as true; 0, 2 or any other number gives false.
                isCheckItemLimit = _msg.MessageData["is_check_item_limit"].ToInt() == 1;
            }
            else
            {
                isCheckItemLimit = false;
            }

            // StashCountを保存
            GameManager.GetGameAnnounce().PresentBoxCount = inboxCount;

            this.state = _msg.StateCode;
            waiting = false;

            return PacketResult.SUCCESS;
        }

        public void ReceiveItem(long _id)
        {
            List<long> id = new List<long>(){ _id};
            ReceiveItem(id);
        }
        
        public void ReceiveItem(List<long> _Ids)
        {
            waiting = true;
            Dictionary<string, object> messageData = new Dictionary<string, object>();
            // ReceiveAllItem passes stashIds itself here, so every id on the current page is
            // claimed in one request.
            messageData["inbox_ids"] = _Ids;
            Network.Instance.GameServer.Send(PacketMessage.Create(1502, messageData, 30));
        }

        [PacketDispatch(1502)]
        public PacketResult ReceivedReceiveItem(IMessage _msg)
        {
            // 受け取ったアイテム結果を格納
            ReceiveItemResult(_msg);
            
            this.state = _msg.StateCode;
            waiting = false;

            return PacketResult.SUCCESS;
        }

        public void ReceiveAllItem()
        {
            ReceiveItem(stashIds);
        }

        void ReceiveItemResult(IMessage _msg)
        {
            // New lists on each reply mean GetReceivedItems and GetConvertedItems describe only
            // the latest claim.
            receivedItems = new List<StashData>();
            converted = new List<int>();
            if (_msg.MessageData.ContainsKey("receive_content"))
            {
                var item = _msg.MessageData["receive_content"].ToString();
                // receive_content arrives as JSON text, so it is parsed again here into a list of
                // entry dictionaries.
                var str = (List<object>)MiniJSON.Json.Deserialize(item);
                for (int i = 0; i < str.Count; ++i)
                {
                    var newStashNode = (Dictionary<string, object>)str[i];
                    if (newStashNode != null)
                    {
                        StashData newStash = new StashData();
                        newStash.Initialize(newStashNode);
                        receivedItems.Add(newStash);
                        // Claimed entries leave the local page at once, so later positions
                        // returned by GetStashId shift down by one per claimed entry before them.
                        RemoveStashData(newStash.inboxId);
                    }
                }
            }

            if (_msg.MessageData.ContainsKey("convert_list"))
            {
                var node = (List<object>)_msg.MessageData["convert_list"];
                for(int i = 0; i < node.Count; i++)
                {
                    converted.Add(node[i].ToInt());
                }
            }

            //受け取りの処理が終わったら、在庫数をGameAnnounceに保存
            GameManager.GetGameAnnounce().PresentBoxCount = stashIds.Count;
        }

        public StashData GetReceivedItem(int _num)
        {
            // Uses the List indexer, so a position outside the latest claim throws
            // ArgumentOutOfRangeException.
            return receivedItems[_num];
        }

        public List<StashData> GetReceivedItems()
        {
            return receivedItems;
        }

        public List<int> GetConvertedItems()
        {
            return converted;
        }

        public void Dispose()
        {
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
            this.packetDispatchHandler = null;
            // ResetData also sets state back to 1 and gives the instance empty collections.
            this.ResetData();
        }
    }


    /// <summary>
    /// One inbox entry, filled from a server dictionary by Initialize.
    /// </summary>
    public class StashData
    {
        public long inboxId { get; private set; }
        public int contentId { get; private set; }
        public int contentAmount { get; private set; }
        public int contentType { get; private set; }
        public int expiredAt { get; private set; }
        public int commentId { get; private set; }
        public string commentText { get; private set; }
        public int star { get; private set; }
        public int equipmentType { get; private set; }

        public void Initialize(Dictionary<string, object> _data)
        {
            // star and equipmentType fall back to 1 when their keys are missing; every other field
            // keeps its current value, 0 or null on a new instance.
            star = 1;
            equipmentType = 1;
            if (_data.ContainsKey("inbox_id"))
            {
                inboxId = _data["inbox_id"].ToLong();
            }
            if (_data.ContainsKey("content_id"))
            {
                contentId = _data["content_id"].ToInt();
            }
            if (_data.ContainsKey("content_amount"))
            {
                contentAmount = _data["content_amount"].ToInt();
            }
            if (_data.ContainsKey("content_type"))
            {
                contentType = _data["content_type"].ToInt();
            }
            if (_data.ContainsKey("expired_at"))
            {
                expiredAt = _data["expired_at"].ToInt();
            }
            if (_data.ContainsKey("comment_id"))
            {
                commentId = _data["comment_id"].ToInt();
            }
            if (_data.ContainsKey("comment_text"))
            {
                commentText = _data["comment_text"].ToString();
            }
            if (_data.ContainsKey("star"))
            {
                this.star = _data["star"].ToInt();
            }
            if (_data.ContainsKey("equipment_type"))
            {
                this.equipmentType = _data["equipment_type"].ToInt();
            }
        }
    }
}
