/*
 * Holds integer codes for content types, party IDs and ID bands, shop IDs, achievement options,
 * character state bit masks, gender, type, race, equipment, category and material codes, sort
 * directions and a few single values. The class has no methods. Several groups repeat the
 * numbering of enums in CharacterConst and ItemConst, and some names share a value.
 */
namespace Saga
{
    public class CommonConst
    {
        public const int CONTENT_TYPE_NONE = 0; //  なし
        public const int CONTENT_TYPE_MANA = 1; //  マナ
        public const int CONTENT_TYPE_GEM = 2;  //  ジェム
        public const int CONTENT_TYPE_ITEM = 3; //  アイテム
        public const int CONTENT_TYPE_CHARACTER = 4; //  キャラクター
        public const int CONTENT_TYPE_TOKEN = 5; //  トークン
        public const int CONTENT_TYPE_STAMINA = 6; //  スタミナ
        public const int CONTENT_TYPE_PLAYER_EXP = 7;
        public const int CONTENT_TYPE_EQUIPMENT = 8;
        public const int CONTENT_TYPE_SELECT_TICKET = 9;
        /// <summary>
        /// This also equals 0, so a content type of 0 cannot tell none from mana-or-gem by value
        /// alone.
        /// </summary>
        public const int CONTENT_TYPE_MANA_GEM = 0; // マナもしくはジェム

        public const int PARTY_ID_NONE = 0;  //  なし（出撃に失敗した場合にもセットされます）
        public const int PARTY_ID_QUEST = 1;  //  クエスト
        public const int PARTY_ID_ARENA = 5;  //  アリーナ
        public const int PARTY_ID_ARENA_DEFENSE = 6;  //  アリーナ防衛
        public const int PARTY_ID_GRAND_ARENA_1 = 11; //　グランドアリーナ　１戦目
        public const int PARTY_ID_GRAND_ARENA_2 = 12; //　グランドアリーナ　２戦目
        public const int PARTY_ID_GRAND_ARENA_3 = 13; //　グランドアリーナ　３戦目
        /// <summary>
        /// Each defense ID is its attack ID plus 5, e.g. 11 → 16, as with PARTY_ID_GUILD_BATTLE 21
        /// → 26. ARENA 5 and ARENA_DEFENSE 6 differ by 1 instead.
        /// </summary>
        public const int PARTY_ID_GRAND_ARENA_DEFENSE_1 = 16; //　グランドアリーナ　防衛１戦目
        public const int PARTY_ID_GRAND_ARENA_DEFENSE_2 = 17; //　グランドアリーナ　防衛２戦目
        public const int PARTY_ID_GRAND_ARENA_DEFENSE_3 = 18; //　グランドアリーナ　防衛３戦目
        public const int PARTY_ID_GUILD_BATTLE = 21;  //  ギルドバトル
        public const int PARTY_ID_GUILD_BATTLE_DEFENSE = 26;  //  ギルドバトル防衛
        public const int PARTY_ID_LOCKED_QUEST = 31;   //  マスタ／パーティ未存在クエスト
        /// <summary>
        /// From 10000 the *_MAX constants rise in order, each the upper end of one band of party
        /// IDs. For example, ID 25000 lies above TOWER_MAX 20000 and below EXP_MAX 30000, in the
        /// experience-quest band. PARTY_ID_MAX 100000 ends the whole range.
        /// </summary>
        public const int PARTY_ID_RANGE_MIN = 10000;  //  ID
        public const int PARTY_ID_RANGE_CONNECT_MAX = 15000;  //  コネクトID
        public const int PARTY_ID_RANGE_TOWER_MAX = 20000;  //　誓いの試練ID
        public const int PARTY_ID_RANGE_EXP_MAX = 30000;  //　経験値クエストID
        public const int PARTY_ID_RANGE_ORB_MAX = 40000;  //　オーブクエストID
        public const int PARTY_ID_RANGE_EMPTY_MAX = 50000;  //　使われていないID
        public const int PARTY_ID_RANGE_CHAR_MAX = 60000;  //　キャラクタークエストID
        public const int PARTY_ID_RANGE_SCENARIO_MAX = 70000;  //　シナリオクエストID
        public const int PARTY_ID_MAX = 100000;

        /// <summary>
        /// Shop IDs run without gaps from 0 to 9.
        /// </summary>
        public const int SHOP_ID_NONE = 0;
        public const int SHOP_ID_MERCHANT = 1;
        public const int SHOP_ID_TRAVELING_MERCHANT = 2;
        public const int SHOP_ID_FROEND = 3;
        public const int SHOP_ID_BLACKSMITH = 4;
        public const int SHOP_ID_SOUL = 5;
        public const int SHOP_ID_ARENA = 6;
        public const int SHOP_ID_GUILD = 7;
        public const int SHOP_ID_CONNECT = 8;
        public const int SHOP_ID_EXPEDITION = 9;


        public const int ACHIEVE_ACTION_TYPE_MONTHLY = 1;

        public const int ACHIEVE_OPTION_ID_NONE = 0;
        public const int ACHIEVE_OPTION_ID_STAMINA = 1;
        public const int ACHIEVE_OPTION_ID_SPEED_TICKET = 2; // スピード進化券

        //character_rentalのstate
        public const int CHAR_STATE_MASK_RENTAL = 1;    //レンタル中
        /// <summary>
        /// RENTAL 1 and TEMP 2 are separate bits, so a state of 3 holds both, and state &amp;
        /// CHAR_STATE_MASK_TEMP tests one alone. RENTAL equals CharacterConst.State.RENTAL.
        /// </summary>
        public const int CHAR_STATE_MASK_TEMP = 2;    //  仮持ち中


        /// <summary>性別</summary>
        public const int CHARACTER_GENER = 0;
        /// <summary>
        /// Values match CharacterConst.GenderType, with the group header CHARACTER_GENER 0 equal to
        /// GenderType.NONE.
        /// </summary>
        public const int CHARACTER_GENER_MALE = 1;              //男
        public const int CHARACTER_GENER_FEMALE = 2;            //女

        /// <summary>タイプ</summary>
        public const int CHARACTER_TYPE = 0;                    //  タイプ
        public const int CHARACTER_TYPE_MELEE = 1;              //  間近
        public const int CHARACTER_TYPE_MAGIC = 2;              //  魔術
        public const int CHARACTER_TYPE_RANGED = 3;             //  遠隔

        /// <summary>種族</summary>
        public const int CHARACTER_RACE = 0;
        /// <summary>
        /// Values 1 to 7 match CharacterConst.Race member for member.
        /// </summary>
        public const int CHARACTER_RACE_GOD = 1;     //神族
        public const int CHARACTER_RACE_HUMAN = 2;  //人間
        public const int CHARACTER_RACE_ELF = 3;    //エルフ
        public const int CHARACTER_RACE_DWARF = 4;  //ドワーフ
        public const int CHARACTER_RACE_THERIANTHROPY = 5;  //獣人
        public const int CHARACTER_RACE_GIANT = 6;  //魔神
        public const int CHARACTER_RACE_MONSTER = 7;  //魔人

        /// <summary>商品種別</summary>
        public const int EQUIPMENT = 0;              //  装備種別
        public const int EQUIPMENT_TYPE_GEAR = 1;              //  装備種別:ギア
        public const int EQUIPMENT_TYPE_ACCESSORY = 2;              //  装備種別:アクセサリ

        //CategoryMaster
        public const int CONTENT_CATEGORY_NONE = 0; //  なし
        /// <summary>
        /// Categories 1, 4, 6 and 7 equal the same-named members of ItemConst.Category; EQUIPMENT 5
        /// has no counterpart there.
        /// </summary>
        public const int CONTENT_CATEGORY_CONSUME = 1; //  消費アイテム
        public const int CONTENT_CATEGORY_SOUL = 4; //  魂
        public const int CONTENT_CATEGORY_EQUIPMENT = 5; //  装備品
        public const int CONTENT_CATEGORY_ORB_AND_CORE = 6; // オーブとコア
        public const int CONTENT_CATEGORY_ORB_AND_CORE_FRAGMENT = 7; // オーブ、コアのかけら

        //MaterialType
        public const int MATERIAL_TYPE_NONE = 0; //  なし
        public const int MATERIAL_TYPE_ENHANCE = 1; //  強化素材
        public const int MATERIAL_TYPE_EVOLUTION = 2; //  進化素材
        public const int MATERIAL_TYPE_SKILL = 3; //  スキル素材
        public const int MATERIAL_TYPE_SELL = 4; //  売却
        public const int MATERIAL_TYPE_RESIST_FIELD_EQUIPMENT = 5; // 自領地への取り込み、返却

        //item
        public const int RAID_TICKET = 19001;   // シフト

        public const int SORT_ASC = 0;
        public const int SORT_DESC = 1;

        public const int LOCAL_RESET_HOUR = 5;

        public const int SUPPORT_PLAYER_ID = 777;

        /// <summary>
        /// Matches the three attack party IDs 11 to 13 and the three defense IDs 16 to 18 above.
        /// </summary>
        public const int GRAND_ARENA_BATTLE_COUNT = 3; // グランドアリーナの対戦数

        public const int PURCHASE_TAB_DIAMOND = 101; // 購入画面表示用のダイアモンド購入

        public const int CHARACTER_RANKING_TYPE_NONE = 0;
        public const int CHARACTER_RANKING_TYPE_NORMAL_QUEST = 1;
        public const int CHARACTER_RANKING_TYPE_CONNECT_BATTLE = 2;
    }
}
