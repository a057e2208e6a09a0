/*
 * Requests the store's product list from the game server and turns the reply into GemShopItem and
 * GemShopTabInfo objects. The constructor builds packet 1001 with store_type 5 and creates empty
 * lists. OnRecived then fills ItemsList from the purchases map, TabInfoList from tab_infos and
 * ServerSwitch from switch, and callers read the three properties once the reply has been handled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
    public class PurchaseProductListRequest : RoundTripPacketRequest
    {
        public PurchaseProductListRequest()
        {
            PacketMessage message = PacketMessage.Create(1001,
                new Dictionary<string, object>(){
                    {"store_type", 5} 
                }, 30);

            this.Initialize(message, Network.Instance.GameServer);
            ItemsList = new List<GemShopItem>();
            TabInfoList = new List<GemShopTabInfo>();
        }

        public List<GemShopItem> ItemsList { get; private set; }
        public List<GemShopTabInfo> TabInfoList { get; private set; }
        public int ServerSwitch { get; private set; }

        protected override PacketResult OnRecived(IMessage message)
        {
            // Only the values of the purchases map are used and its keys are ignored; ItemsList
            // follows the map's enumeration order, and SortNo is stored but not applied here.
            if (message.MessageData.ContainsKey("purchases")){
                Dictionary<string, object> purchases = message.MessageData["purchases"] as Dictionary<string, object>;

                foreach( KeyValuePair<string, object> purchase in purchases){
                    Dictionary<string, object> record = purchase.Value as Dictionary<string, object>;
                    // A record with is_enable 0 is dropped, while is_enable 1 or a missing key
                    // keeps the product.
                    if (record.ContainsKey("is_enable"))
                    {
                        int tmpIsEnable = record["is_enable"].ToInt();
                        if (tmpIsEnable == 0)
                        {
                            continue;
                        }
                    }
                    // These seven keys are read with the dictionary indexer, so a record missing
                    // any of them throws KeyNotFoundException out of OnRecived.
                    GemShopItem item = new GemShopItem() { 
                        ProductId = record["product_id"].ToString(),
                        SortNo = record["sort_no"].ToInt(),
                        Gem = record["gem"].ToInt(),
                        Bonus = record["bonus"].ToInt(),
                        MonthlyCardPeriodDay = record["monthly_card_period_day"].ToInt(),
                        BuyState = record["buy_state"].ToInt(),
                        FirstBonus = record["first_bonus"].ToInt(),
                    };

                    if (record.ContainsKey("player_level_limitations"))
                    {
                        item.PlayerLevelLimitations = record["player_level_limitations"].ToInt();
                    }
                    
                    // Monthly-card fields are read only for a positive period, and each falls back
                    // to 0 when its key is absent.
                    if (0 < item.MonthlyCardPeriodDay)
                    {
                        item.DailyRewardGem = record.GetKeyValue<int>("daily_reward_gem", 0);
                        item.PurchasableMonthlyCardSecond = record.GetKeyValueToUint("purchaseable_montly_card_second", 0);
                        item.MonthlyCardRemainSecond  = record.GetKeyValueToLong("monthly_card_remain_second",0);
                        item.AchievementOptionId = record.GetKeyValue<int>("achievement_option_id",0);
                    }

                    if (record.ContainsKey("campaign_comment_id"))
                    {
                        item.CampaignCommentId = record["campaign_comment_id"].ToInt();
                    }

                    // ItemPack and ResourceId are set explicitly to null and 0 when absent, while
                    // TabId, LimitCount, CampaignCommentId and PlayerLevelLimitations keep
                    // whatever GemShopItem starts with.
                    item.ItemPack = null;

                    if (record.ContainsKey("item_pack")){
                        item.ItemPack = record["item_pack"] as List<object>;
                    }

                    item.ResourceId = 0;

                    if (record.ContainsKey("resources_id")){
                        item.ResourceId = record["resources_id"].ToInt();
                    }

                    if (record.ContainsKey("tab_id")){
                        item.TabId= record["tab_id"].ToInt();
                    }

                    if (record.ContainsKey("limit_count")){
                        item.LimitCount = record["limit_count"].ToInt();
                    }

                    ItemsList.Add(item);
                }
            }

            if (message.MessageData.ContainsKey("tab_infos")){
                List<object> records = message.MessageData["tab_infos"] as List<object>;

                foreach(object record in records){
                    Dictionary<string, object> dic = record as Dictionary<string, object>;
                    GemShopTabInfo info = new GemShopTabInfo(dic);
                    TabInfoList.Add(info);
                }
            }

            // ServerSwitch is 0 unless the reply carries switch.
            this.ServerSwitch = 0;

            if (message.MessageData.ContainsKey("switch")){
                this.ServerSwitch = message.MessageData["switch"].ToInt();
            }

            // Returns SUCCESS whatever the reply's state.
            return PacketResult.SUCCESS;
        }
    }
}
