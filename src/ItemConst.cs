

namespace Saga
{
    public class ItemConst
    {
        public const string RESOURCE_TEXT = "item";

        /// <summary>
        /// Redeemable items occupy the ID range 10001 to 10999, with both ends included.
        /// </summary>
        public const int REDEEM_MIN = 10001;    //  引き換え可能アイテム最小ID
        public const int REDEEM_MAX = 10999;    //  引き換え可能アイテム最大ID

        public const string BASE_FRAME_PATH = "Additional/Images/icon_item_base";

        public enum Category
        {
            /// <summary>
            /// ALL is -1 so it can never clash with a real category ID; the values skip 2, 3 and 5,
            /// following CONTENT_CATEGORY_* in CommonConst, where 5 is equipment.
            /// </summary>
            ALL = -1,
            NONE = 0,
            CONSUMPTION = 1,
            SOUL = 4,       // 魂(ジェム
            ORB_AND_CORE = 6, //  オーブとコア
            ORB_AND_CORE_FRAGMENT = 7, //  オーブのかけらとコアのかけら
            /// <summary>
            /// Placeholder items the server defines for its own use; they are never shown as owned.
            /// 99 as OrbCategory.OTHER: no value is known from the callers.
            /// </summary>
            SERVER_DEFINED_DAMMY = 99
        }

        public enum OrbCategory
        {
            NONE = 0,
            ORB = 1,
            ORB_CORE = 2,
            ORB_FRAGMENT = 3,
            ORB_CORE_FRAGMENT = 4,
            OTHER = 99,
        }

        /// <summary>
        /// Kinds of content a price or reward is paid in; the values that have one follow
        /// CONTENT_TYPE_* in CommonConst, so masters' content types cast to it.
        /// </summary>
        public enum ResourceType
        {
            MANA = 1,
            GEM = 2,
            ITEM = 3,
            CHARACTER = 4,
            GACHA_TOKEN = 5,
            ORB = 10,
            FRIENDSHIP_POINT = 11,
            BATTLE_COIN = 12,
        }

    }
}
