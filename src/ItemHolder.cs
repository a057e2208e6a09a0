/*
 * Keeps the player's items by id, together with orb details, a combine tree and a table of where
 * orbs can be obtained. Initialize sends packet 501 and clears the ready flag, and ReceiveItemList
 * fills the item table from the reply and sets the flag again. Get creates zero-amount entries on
 * demand, so lookups never return null. The crafting methods read the combine tree, which must be
 * built by SetUpCombines before any of them is called. Orb data is fetched with packet 506, and
 * the orb quest table is loaded lazily from an asset bundle on first request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Saga {
    public class ItemHolder : IDataHolder<Item, int>, GameManager.IStateChange {
        public enum CombineState {
            NO_COMBINE,
            COMBINABLE
        }
        
        private Dictionary<int, Item> items = new Dictionary<int, Item>();
        private Dictionary<int, OrbDetail> orbDetails = new Dictionary<int, OrbDetail>();
        private CombineTree combines = null;

        private SessionBase.EventHandler packetDispatchHandler;

        public ItemHolder() {
            // The handler is registered for the holder's whole life and unregistered only in Kill.
            this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
            I18n.Instance.Load("item");
        }

        /// <summary>
        /// Passing true makes any use of this property a compile error, so callers must go through
        /// GameManager.Instance.itemHolder.
        /// </summary>
        [Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
        public static ItemHolder Instance {
            get {
                return GameManager.Instance.itemHolder;
            }
        }

        private bool isInitialized = false;
        public bool IsInitialized() {
            return this.isInitialized;
        }

        public bool IsInitializedCombines() {
            // False until SetUpCombines has run, and also after Kill sets combines back to null.
            return (combines != null) && (combines.isInitialized);
        }

        public void Initialize() {
            this.isInitialized = false;
            this.sendItemList();
        }

        public void Kill() {
            this.isInitialized = false;
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
            this.items.Clear();
            this.orbDetails.Clear();
            this.combines = null;
        }

        // アクセサ
        public Item Get(int _id) {
            // Get has side effects: an unknown id is stored as a zero-amount item, so Has returns
            // true for it afterwards. An item that the characters holder flags as an invalid
            // evolution item, and that has an amount above zero, is replaced by a fresh
            // zero-amount item.
            CharactersHolder charaHolder = GameManager.Instance.charactersHolder;
            if (!this.items.ContainsKey(_id)) {
                this.items[_id] = Item.Create(_id, 0);
            } else {
                if (charaHolder.IsInvalidEvolutionItem(_id) && (this.items[_id].amount > 0)) {
                    this.items.Remove(_id);
                    this.items[_id] = Item.Create(_id, 0);
                }
            }
            return this.items[_id];
        }

        public bool Has(int _id) {
            return this.items.ContainsKey(_id);
        }

        public Dictionary<int, Item> Gets() {
            CharactersHolder charaHolder = GameManager.Instance.charactersHolder;
            // Builds a new dictionary on each call with invalid evolution items left out. Adding
            // to or removing from the result does not change the held table, but the Item objects
            // in it are shared with the table.
            return (Dictionary<int,Item>)(
                items.Where(p => !charaHolder.IsInvalidEvolutionItem(p.Key)).ToDictionary(p => p.Key, p => p.Value)
            );
        }

        // OrbDetailを返す。
        public OrbDetail GetOrbDetail(int _itemId) {
            return orbDetails.ContainsKey(_itemId) ? orbDetails[_itemId] : null;
        }

        public void SetUpCombines() {
            this.combines = new CombineTree();
        }

        public CombineState GetCombineState(int _itemId) {
            // These combine accessors dereference combines directly, so they need SetUpCombines to
            // have been called first.
            return this.combines.HasChildren(_itemId) ? CombineState.COMBINABLE : CombineState.NO_COMBINE;
        }

        public Dictionary<int, int> GetChildren(int _itemId) {
            return this.combines.GetChildren(_itemId);
        }

        public Dictionary<int,int> GetChildrenRecursive(List<int> _itemIds) {
            return this.combines.GetChildrenRecursive(_itemIds);
        }


        /// <summary>
        /// _ignoreList is shared by reference across the whole walk. An id already in it returns at
        /// once without calling _setAction, and that stops a child from being visited twice. With
        /// _ignoreCheckAmount set, an owned item is still judged by its recipe instead of being
        /// reported as HAVE.
        /// </summary>
        public void UpdateMakeStatus(int _itemId, Action<Item.MakeStatus> _setAction, List<int> _ignoreList, bool _ignoreCheckAmount = false) {
            if(_ignoreList.IndexOf(_itemId) != -1) { return; }
            Item item = this.Get(_itemId);
            if(!_ignoreCheckAmount && (0 < item.amount)) {
                _setAction(Item.MakeStatus.HAVE);
                return;
            }

            if(!this.combines.HasChildren(item.id)) {
                _setAction(Item.MakeStatus.NONE);
                return;
            }

            Dictionary<int, int> childList = this.combines.GetChildren(item.id);
            // 全ての子供アイテムのステータスを更新する
            foreach(int itemId in childList.Keys) {
                Item child = GameManager.Instance.itemHolder.Get(itemId);
                if(child.makeState == Item.MakeStatus.NONE) {
                    child.UpdateMakeStatus(null);
                    _ignoreList.Add(child.id);
                }
            }

            foreach (KeyValuePair<int, int> pair in childList) {
                int itemId   = pair.Key;
                int needNum  = pair.Value;
                Item child = this.Get(itemId);
                
                // Any state other than NONE, HAVE or CRAFTABLE does not block the parent. If every
                // child passes, the parent is CRAFTABLE.
                switch(child.makeState) {
                    case Item.MakeStatus.NONE:
                        // 子供が１つでも作れない場合は親も作れない
                        _setAction(Item.MakeStatus.NONE);
                        return;
                    case Item.MakeStatus.HAVE:
                    case Item.MakeStatus.CRAFTABLE:
                        int availableNum = child.amount + child.craftableAmount;
                        // For example, a recipe needing 3 of a child that has amount 1 and
                        // craftableAmount 1 gives 2 < 3, so the parent is NONE.
                        if(availableNum < needNum) {
                            _setAction(Item.MakeStatus.NONE);
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            _setAction(Item.MakeStatus.CRAFTABLE);
        }

        // どれだけ作れるかを返す。作れないなら0.
        public int CalculateCraftAmount(int _itemId) {
            if (!this.combines.HasChildren(_itemId)) {
                return 0;
            }

            // The result is the smallest floor(available / needed) over all children. For example,
            // child A needs 2 and has 5 available, giving 2, while child B needs 1 and has 7,
            // giving 7, so the result is 2.
            int craftAmount = int.MaxValue; // 作れる数
            Dictionary<int, int> childList = this.combines.GetChildren(_itemId);
            foreach (KeyValuePair<int, int> pair in childList) {
                int itemId   = pair.Key;
                int needNum  = pair.Value;
                Item child = this.Get(itemId);
                int availableNum = child.amount + child.craftableAmount;
                craftAmount = Mathf.Min(craftAmount, Mathf.FloorToInt((float)availableNum / (float)needNum));
                // The method returns early once any child allows zero, because later children
                // cannot raise the minimum.
                if (craftAmount <= 0) {
                    return 0;
                }
            }
            return craftAmount;
        }

        /// <summary>
        /// Every parent is refreshed, NONE ones too, since a change in one child can make a
        /// parent complete.
        /// </summary>
        public void UpdateParentMakeStatus(int _itemId) {
            if(!this.combines.HasParents(_itemId)) { return; }
            List<int> parentList = this.combines.GetParents(_itemId);

            foreach(int parentId in parentList) {
                Item parent = this.Get(parentId);
                parent.UpdateMakeStatus(null);
            }
        }

        /// <summary>
        /// Each item is refreshed through Get, so ids not yet held are first stored as zero-amount
        /// items.
        /// </summary>
        public void UpdateMakeStatus(List<int> _itemIds) {
            foreach(int itemId in _itemIds) {
                this.Get(itemId).UpdateMakeStatus(null);
            }
        }

        // 引数(category)で指定された種別のアイテムを返す
        public List<int> GetOwnItemIds(ItemConst.Category _category) {
            // Unlike Gets, this reads the raw table, so the result can include zero-amount entries
            // created by Get and invalid evolution items.
            List<int> itemIds = null;

            if(_category == ItemConst.Category.ALL) {
                itemIds = this.items.Select(t => t.Key).ToList();
            } else {
                itemIds =this.items.Where(t => t.Value.category == _category).Select(t => t.Key).ToList();
            }
            return itemIds;
        }

        private void sendItemList() {
            Network.Instance.GameServer.Send(PacketMessage.Create(501, null, 30));
        }

        public void ReceiveItemList(IMessage _msg) {
            Dictionary<string, object> data = _msg.MessageData;
            // The item list arrives as a JSON string inside the message. Its keys are ignored, and
            // each value must carry item_id and amount.
            Dictionary<string, object> items = Json.Deserialize(data["items"].ToString()) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in items) {
                this.AddItemInstance(item.Value as Dictionary<string, object>);
            }
            // Entries already held but missing from the reply are kept; only listed items are
            // added or updated.
            this.isInitialized = true;
        }

        public void SendItemIds(List<int> _itemIds) {
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            sendData.Add( "item_ids",
                          _itemIds
                        );

            Network.Instance.GameServer.Send( PacketMessage.Create(
                                               504,
                                               sendData, 30
                                              ));
        }

        //  ItemのIdを使ってItemInstanceを足したり更新する
        public void AddItemInstance(Dictionary<string, object> _data) {
            int id = _data["item_id"].ToInt();
            Item item;
            // An existing item is fetched through Get, which may first replace it with a
            // zero-amount item. In both branches the server parameters are applied afterwards.
            if (this.Has(id)) {
                item = this.Get(id);
            } else {
                item = Item.Create(id, _data[ "amount" ].ToInt() );
                this.items.Add( id, item );
            }
            item.UpdateByServerParameters(_data);            
        }


        public List<Item> GetRedeemItems() {
            List<Item> itemList = new List<Item>();
            // Reads from Gets, so invalid evolution items are excluded. Both bounds are inclusive
            // and only owned items (amount above zero) are returned.
            itemList = this.Gets().Values.Where( item => 10001 <= item.id &&
                                                         item.id <= 10999 && item.amount > 0 ).ToList();

            return itemList;
        }

        public List<Item> GetRedeemSoulItems() {

            // Collects the evolution item id of each character at its final evolution. Owned items
            // with one of these ids are returned.
            var itemIds = GameManager.Instance.charactersHolder.GetFinalEvolutionCharacters().Select(character => character.GetEvolutionItemId()).ToList();

            var itemList = this.Gets().Values.Where( (Item item) => {
                return itemIds.Contains(item.id) && item.amount > 0;
                                                           } ).ToList();

            return itemList;
        }

        public void SendOrbDetails(List<int> _itemIds) {
            // Only ids judged to be orbs are sent; if none remain, no packet goes out.
            List<int> orbIds = _itemIds.FindAll(_id => ResourceManager.JudgeOrbCategory(_id) == ItemConst.OrbCategory.ORB);
            if (orbIds.Count == 0) {
                return;
            }

            Network.Instance.GameServer.Send( PacketMessage.Create
                                               (506,
                                                new Dictionary<string, object>() {
                                                    {"item_ids", orbIds}
                                                },
                                                30));

        }
        
        [PacketDispatch(506)]
        public PacketResult ReceiveOrbDetails(IMessage _msg) {
            if(!_msg.IsStateOK) {
                return PacketResult.POPUP_FAILURE;                
            }

            // The reply is keyed by orb id as a string. An existing OrbDetail object is updated in
            // place, so references already handed out by GetOrbDetail see the new data.
            Dictionary<string, object> orbs = Json.Deserialize(_msg.MessageData["orb_masters"].ToString()) as Dictionary<string, object>;
            foreach (var orb in orbs) {
                int id = orb.Key.ToInt();
                var data = orb.Value as Dictionary<string, object>;

                OrbDetail orbDetail;
                if (!orbDetails.TryGetValue(id, out orbDetail)) {
                    orbDetail = new OrbDetail();
                    orbDetails.Add(id, orbDetail);
                }
                orbDetail.UpdateDetail(data);
            }

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Maps an orb id to the quests where it can be obtained; filled only by
        /// OrbHowToGetCallBack.
        /// </summary>
        private Dictionary<int, List<OrbHowToGetObject>> orbHowToGetData = new Dictionary<int, List<OrbHowToGetObject>>();

        public void OrbHowToGetCallBack(object _ab) {
            TextAsset docment = (_ab as TextAsset);
            System.IO.StringReader sr = new System.IO.StringReader(docment.text);

            while( sr.Peek() > -1 ){
                var line = sr.ReadLine();
                // Each tab-separated line holds the quest id, chapter id and quest icon id,
                // followed by any number of orb ids. For example, "12, 3, 5, 701, 0, 702" adds
                // entry (12, 3, 5) to orbs 701 and 702, while the 0 is skipped.
                string [] data = line.Split( '\t' );

                int questId = data[0].ToInt();
                int chapterId = data[1].ToInt();
                int questIconId = data[2].ToInt();

                for (int i = 3; i <data.Length ; ++i) {
                    int id = data[i].ToInt();
                    if (id == 0) {
                        continue;
                    }

                    if (!orbHowToGetData.ContainsKey(id)) {
                        List<OrbHowToGetObject> list = new List<OrbHowToGetObject>();
                        list.Add(new OrbHowToGetObject(questId, chapterId, questIconId));
                        orbHowToGetData.Add(id, list);
                    } else {
                        List<OrbHowToGetObject> tempObject = orbHowToGetData[id];
                        // Entries are treated as duplicates when both quest id and chapter id
                        // match. The first icon id seen for that pair is the one kept.
                        bool sameFlag = false;
                        for (int j = 0; j < (tempObject.ToArray().Length); ++j) {
                            if (tempObject[j].questId == questId && tempObject[j].chapterId == chapterId) {
                                sameFlag = true;
                                break;
                            }
                        }
                        if (!sameFlag) {
                            orbHowToGetData[id].Add(new OrbHowToGetObject(questId, chapterId, questIconId));
                        }
                    }
                }
            }
        }

        public void GetOrbHowToData(int _orbId, Action<List<OrbHowToGetObject>, bool> action) {
            // The master is loaded only while the table is empty. If loading yields no entries,
            // every later call loads it again.
            if (orbHowToGetData.Count == 0) {
                Singleton<ResourceManager>.Instance.GetAssetBundle(
                "Localized/global/Masters/orb_howtoget_master",
                AssetType.COMMON,
                true,
                (_ab) => {
                    OrbHowToGetCallBack(_ab);

                    if (orbHowToGetData.ContainsKey(_orbId)) {
                        // The cached list itself is passed to the caller, not a copy, so any
                        // change made by the caller changes the table.
                        action(orbHowToGetData[_orbId], true);
                    } else {
                        action(null, false);
                    }
                },
                false
                );
            } else {
                if (orbHowToGetData.ContainsKey(_orbId)) {
                    action(orbHowToGetData[_orbId], true);
                } else {
                    action(null, false);
                }
            }
        }
    }
}
