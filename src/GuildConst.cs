
namespace Saga
{
    public class GuildConst
    {
        /// <summary>
        /// Upper limits on text length for the guild name, the introduction and the strategy info.
        /// </summary>
        public static readonly int GUILD_NAME_MAX= 16;	//ギルド名
        public static readonly int INTRODUCTION_MAX = 100;	 //紹介文
        public static readonly int STRATEGY_MAX = 100;	//攻略情報

        //	加入方式
        public enum JOIN_RULE
        {
            AUTO = 0,          //  すぐ参加可能
            APPROVE = 1,          //  要承認
            INVITE = 2          //  招待のみ
        };

        //	活動スタンス
        public enum TERRAIN
        {
            FREE = 0, //  指定なし
            AMERICAS_WEST = 1, //  アメリカ（西）
            AMERICAS_EAST = 2, //  アメリカ（東）
            EUROPE = 3, //  ヨーロッパ
            ASIA_WEST = 4, //  アジア（西アジア）
            ASIA_EAST = 5, //  アジア（東アジア）
            OCEANIA = 6, //  オセアニア
        };

        //  活動傾向
        public enum CHAT
        {
            FREE = 0,	//	指定なし
            ACTIVE = 1,	//	積極的
            INACTIVE = 2,	//	消極的
            SILENT = 3	//	無口
        }

        //  活動頻度
        public enum ACTIVITY
        {
            FREE = 0,	//	指定なし
            ALWAYS = 1,	//	毎日
            SOSO = 2,	//	それなり
            RARE = 3,	//	低頻度
            ROOKIE = 4	//	初心者歓迎
        }

        //	活動時間
        public enum PLAY_PEAK
        {
            FREE = 0,	//	指定なし
            MORNING = 1, //	朝方
            AFTERNOON = 2,  //	昼間
            NIGHT = 3,  //	夜型
            MIDNIGHT = 4, 	//	深夜
        }


        //	権限
        public enum ROLE
        {
            NONE = 0,	//	なし
            MEMBER = 1,	//	メンバー
            MASTER = 2,	//	ギルドマスター
            SUB_MASTER = 3,  //	サブマスタ
            HIGH_GLADIATOR = 4,  //	幹部(グラン挑戦)
            HIGH_EXPLORER = 5,  //	幹部(タワー挑戦)
            GLADIATOR = 6,	//	グラン挑戦
            EXPLORER = 7,	//	タワー挑戦
        }

        /// <summary>
        /// Each guild-wide cheer restores 10 stamina, and cheering can be used up to 10 times.
        /// </summary>
        public const int CHEER_STAMINA = 10;	//	全体激励回復スタミナ
        public const int CHEER_NUM_MAX = 10;	//	全体激励回数上限数
        public const int ROLE_MAX_SUB_MASTER = 3;	//	サブマスター可能数
        /// <summary>
        /// The member limit leaves out the master, so a full guild holds 30 people including the
        /// master.
        /// </summary>
        public const int ENROLL_MAX = 29;           //  団員上限  マスターを含めない
        public const int CHANGE_MASTER_DAY = 14;    //  団長変更日数
        public const string CHANGE_MASTER_POPUP_FLAG = "change_master_popup_flag";    // マスター変更のポップアップ表示フラグ
    }
}
