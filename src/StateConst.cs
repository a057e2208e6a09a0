/*
 * Gives symbolic names to integer codes in the Saga namespace, so other code can set and compare
 * ints by name instead of by literal. The codes sit in bands: a base constant that is a multiple
 * of 100 opens each band (0 for the first), and its specific codes follow in steps of one from
 * base + 1. Every member is a const, so each use is replaced by its number when the using code is
 * compiled. The class holds no state and needs no setup or call order, and no two of its constants
 * share a value.
 */
namespace Saga
{
	/// <summary>
	/// Declared static, so it can't be instantiated or subclassed and is reached as
	/// StateConst.NAME. C# inlines const values into callers at compile time, so an assembly built
	/// against this class keeps an old number after a value here changes, until that assembly is
	/// rebuilt.
	/// </summary>
	public static class StateConst
	{
		/// <summary>
		/// The general band starts at 0. For every constant in the class, integer division by 100
		/// followed by multiplication by 100 gives its band's base. For example, 22 gives 0
		/// (STATE_GENERAL), 1806 gives 1800 (STATE_ARENA) and 900086 gives 900000
		/// (STATE_NO_MASTER).
		/// </summary>
		public const int STATE_GENERAL = 0;
		/// <summary>
		/// STATE_OK is 1, while 0 is STATE_GENERAL. An int left at its default value of 0 therefore
		/// equals STATE_GENERAL, not STATE_OK, so a success test has to compare against STATE_OK
		/// and not against zero.
		/// </summary>
		public const int STATE_OK = 1;
		public const int STATE_SYSTEM_ERROR = 2;
		public const int STATE_SYSTEM_TIMEOUT = 3;
		public const int STATE_DB_FAIL = 4;
		public const int STATE_DB_NO_RESULT = 5;
		public const int STATE_ILLIGAL_ACCESS = 6;
		public const int STATE_WRONG_PARAMETERS = 7;
		public const int STATE_NEED_PACKET_PARAMETERS = 8;
		public const int STATE_NO_MASTER_DATA = 9;
		public const int STATE_CACHE_FAIL = 10;
		/// <summary>
		/// The general band continues without a gap up to 26, so 27 is its next free value. A new
		/// general code placed at 100 or above would fall into the STATE_AUTH band instead.
		/// </summary>
		public const int STATE_SESSION_FAIL = 11;
		public const int STATE_FINISH = 12;
		public const int STATE_PROCESS_LOCKED = 13;
		public const int STATE_REDIS_ERR = 14;
		public const int STATE_REDIS_REINIT = 15;
		public const int STATE_TIME_FUTURE = 16;
		/// <summary>
		/// STATE_NO_RESULT (17) is a different number from STATE_DB_NO_RESULT (5) and from
		/// STATE_GUILD_MEMBER_DB_NO_RESULT (1928), so a check for one of them never matches the
		/// others.
		/// </summary>
		public const int STATE_NO_RESULT = 17;
		public const int STATE_DB_ALREADY_EXISTS = 18;
		public const int STATE_SERVER_ON_MAINTENANCE = 19;
		public const int STATE_SERVER_DISABLE = 20;
		public const int STATE_FORCE_STOP = 21;
		public const int STATE_SYSTEM_CALLFLOOD = 22;
		public const int STATE_SYSTEM_NOT_DEBUG_MODE = 23;
		public const int STATE_SERVER_RESERVE_MAINTENANCE = 24;
		public const int STATE_IS_PANDORA = 25;
		public const int STATE_PACKET_NOT_IMPLEMENTED = 26;
		/// <summary>
		/// The auth band runs from 100 to 113, and every value from 114 to 199 is free.
		/// </summary>
		public const int STATE_AUTH = 100;
		public const int STATE_AUTH_HAS_NO_PUBLICKEY = 101;
		public const int STATE_AUTH_INVALID_PUBLICKEY = 102;
		public const int STATE_AUTH_FAILED_ENCRYPT = 103;
		public const int STATE_AUTH_FAILED_DECRYPT = 104;
		public const int STATE_AUTH_NO_INFORMATION = 105;
		public const int STATE_AUTH_INVALID_ACCOUNT_ID = 106;
		public const int STATE_AUTH_INVALID_HASHCODE = 107;
		public const int STATE_AUTH_TOO_SHORT_TIME = 108;
		public const int STATE_AUTH_FAILED_FIND_ACCOUNT = 109;
		public const int STATE_AUTH_VERSION_NEED_UPDATE = 110;
		public const int STATE_AUTH_ACCOUNT_LIMIT_LOCK = 111;
		public const int STATE_AUTH_ACCOUNT_LOCK = 112;
		public const int STATE_AUTH_PLAYER_LOCK = 113;
		/// <summary>
		/// The player band runs from 200 to 225. That leaves 74 values, 226 to 299, before the
		/// STATE_CHARACTER base.
		/// </summary>
		public const int STATE_PLAYER = 200;
		public const int STATE_PLAYER_NO_PLAYER_ID = 201;
		public const int STATE_PLAYER_LESS_STAMINA = 202;
		public const int STATE_PLAYER_SYSTEM_MAX_STAMINA = 203;
		public const int STATE_PLAYER_MAX_STAMINA = 204;
		public const int STATE_PLAYER_LESS_MANA = 205;
		public const int STATE_PLAYER_LIMIT_MANA = 206;
		/// <summary>
		/// STATE_PLAYER_LESS_SKILL_POINT (207) and STATE_GUILD_BATTLE_LESS_SKILL_POINT (8025) are
		/// separate numbers. Like-named codes in different bands here never share a value.
		/// </summary>
		public const int STATE_PLAYER_LESS_SKILL_POINT = 207;
		public const int STATE_PLAYER_LESS_GEM = 208;
		public const int STATE_PLAYER_LIMIT_GEM = 209;
		public const int STATE_PLAYER_SAME_NAME = 210;
		public const int STATE_PLAYER_NAME_INVALID_LENGTH = 211;
		public const int STATE_PLAYER_NAME_NGWORD = 212;
		public const int STATE_PLAYER_SAME_COMMENT = 213;
		public const int STATE_PLAYER_COMMENT_INVALID_LENGTH = 214;
		public const int STATE_PLAYER_COMMENT_NGWORD = 215;
		public const int STATE_PLAYER_STAMINA_BUY_LIMIT = 216;
		public const int STATE_PLAYER_MANA_BUY_LIMIT = 217;
		public const int STATE_PLAYER_SYSTEM_MAX_EQUIPMENT = 218;
		public const int STATE_PLAYER_MAX_EQUIPMENT = 219;
		public const int STATE_PLAYER_MAX_EXP = 220;
		public const int STATE_PLAYER_ICON_NOT_HAVE = 221;
		public const int STATE_PLAYER_NAME_INVALID_CHARACTER = 222;
		public const int STATE_PLAYER_COMMENT_INVALID_CHARACTER = 223;
		public const int STATE_PLAYER_NAME_EMPTY = 224;
		public const int STATE_PLAYER_MAX_ITEM = 225;
		/// <summary>
		/// The character band runs from 300 to 326. Codes whose names begin STATE_CHARACTER_QUEST
		/// sit at 2500 instead, so the band follows the numeric base rather than the name prefix.
		/// </summary>
		public const int STATE_CHARACTER = 300;
		public const int STATE_CHARACTER_WRONG_TYPE = 301;
		public const int STATE_CHARACTER_EQUIP_WRONG = 302;
		public const int STATE_CHARACTER_LESS_LEVEL = 303;
		public const int STATE_CHARACTER_EQUIP_NOT_EMPTY = 304;
		public const int STATE_CHARACTER_NOT_ENOUGHT_EQUIP = 305;
		public const int STATE_CHARACTER_MAX_GRADE = 306;
		public const int STATE_CHARACTER_LESS_SOUL = 307;
		public const int STATE_CHARACTER_WRONG_SKILL = 308;
		public const int STATE_CHARACTER_NOT_SKILLUP_YET = 309;
		public const int STATE_CHARACTER_ALREADY_RENTAL = 310;
		public const int STATE_CHARACTER_NOT_RENTAL = 311;
		public const int STATE_CHARACTER_SET_ORB_WRONG = 312;
		public const int STATE_CHARACTER_ALREADY_EQUIPPED = 313;
		public const int STATE_CHARACTER_NO_EQUIPPED = 314;
		public const int STATE_CHARACTER_DONT_EQUIPPED = 315;
		public const int STATE_CHARACTER_FAILED_ENHANCE = 316;
		public const int STATE_CHARACTER_ALREADY_EXISTS = 317;
		public const int STATE_CHARACTER_MAX_EQUIPPED = 318;
		public const int STATE_CHARACTER_GENDER_RESTRICTION = 319;
		public const int STATE_CHARACTER_RACE_RESTRICTION = 320;
		public const int STATE_CHARACTER_TYPE_RESTRICTION = 321;
		public const int STATE_CHARACTER_CHARACTER_RESTRICTION = 322;
		public const int STATE_CHARACTER_RENTAL_ALREADY_SET = 323;
		public const int STATE_CHARACTER_RENTAL_RENTAL_LESS_LEVEL = 324;
		public const int STATE_CHARACTER_EQUIPMENT_LIMIT = 325;
		public const int STATE_CHARACTER_NOT_USEABLE = 326;
		/// <summary>
		/// STATE_PARTY has one specific code, 401. No constant in the class lies between 402 and
		/// 499.
		/// </summary>
		public const int STATE_PARTY = 400;
		public const int STATE_PARTY_UNSUPPORT_SAVE = 401;
		/// <summary>
		/// STATE_ITEM_NO_MASTER (501) belongs to the item band, not to the STATE_NO_MASTER band at
		/// 900000. The same holds for STATE_TOKEN_NO_MASTER (901) and
		/// STATE_CONNECT_BATTLE_NO_MASTER (5011).
		/// </summary>
		public const int STATE_ITEM = 500;
		public const int STATE_ITEM_NO_MASTER = 501;
		public const int STATE_ITEM_LIMIT_ITEM = 502;
		public const int STATE_ITEM_LESS_ITEM = 503;
		/// <summary>
		/// The quest band runs from 600 to 610. STATE_QUEST_SAME_CHARACTER_IS_NOT_USABLE (610),
		/// STATE_TOWER_SAME_CHARACTER_IS_NOT_USABLE (6003) and
		/// STATE_GUILD_BATTLE_SAME_CHARACTER_IS_NOT_USABLE (8032) are three distinct values.
		/// </summary>
		public const int STATE_QUEST = 600;
		public const int STATE_QUEST_MAX_PLAY = 601;
		public const int STATE_QUEST_NOT_YET = 602;
		public const int STATE_QUEST_STAR_REWARD_ALREADY_RECEIVED = 603;
		public const int STATE_QUEST_STAR_REWARD_LESS_STAR = 604;
		public const int STATE_QUEST_RESET_PLAY_COUNT_NOT_FULL = 605;
		public const int STATE_QUEST_RESET_PLAY_COUNT_RESET_LIMIT = 606;
		public const int STATE_QUEST_NOT_CLEARED = 607;
		public const int STATE_QUEST_RAID_LESS_STAR = 608;
		public const int STATE_QUEST_ILLIGAL_PARTY = 609;
		public const int STATE_QUEST_SAME_CHARACTER_IS_NOT_USABLE = 610;
		/// <summary>
		/// The gacha band runs from 700 to 713.
		/// </summary>
		public const int STATE_GACHA = 700;
		public const int STATE_GACHA_OUT_OF_PERIOD = 701;
		public const int STATE_GACHA_FINISHED = 702;
		/// <summary>
		/// STATE_NO_TRN_GACHA and STATE_NO_TRN_GACHA_FREE_COUNT lack the STATE_GACHA_ prefix, but
		/// at 703 and 704 they still fall inside the 700 band.
		/// </summary>
		public const int STATE_NO_TRN_GACHA = 703;
		public const int STATE_NO_TRN_GACHA_FREE_COUNT = 704;
		public const int STATE_GACHA_CONTENT_TYPE_OOB = 705;
		public const int STATE_GACHA_FAIL_MANA = 706;
		public const int STATE_GACHA_FAIL_GEM = 707;
		public const int STATE_GACHA_FAIL_ITEM = 708;
		public const int STATE_GACHA_FAIL_ADD_REWARD = 709;
		public const int STATE_GACHA_OVER_LIMIT_EQUIPMENT = 710;
		public const int STATE_GACHA_FAIL_GACHA_COUNT_SAVE = 711;
		public const int STATE_GACHA_FAIL_GACHA_FREE_COUNT_SAVE = 712;
		public const int STATE_GACHA_FAIL_PLAYER_SAVE = 713;
		/// <summary>
		/// The shop band runs from 800 to 806. STATE_SHOP_OVER_LIMIT_EQUIPMENT (805) differs from
		/// STATE_GACHA_OVER_LIMIT_EQUIPMENT (710).
		/// </summary>
		public const int STATE_SHOP = 800;
		public const int STATE_SHOP_ALREADY_PURCHASED = 801;
		public const int STATE_SHOP_LOTTERY_OUT = 802;
		public const int STATE_SHOP_CANNOT_ENTER_SHOP = 803;
		public const int STATE_SHOP_CANNOT_RESET_SHOP = 804;
		public const int STATE_SHOP_OVER_LIMIT_EQUIPMENT = 805;
		public const int STATE_SHOP_OVER_LIMIT_ITEM = 806;
		/// <summary>
		/// STATE_TOKEN is 900, far below STATE_NO_MASTER at 900000. For example, 903 / 100 * 100
		/// gives 900, so token codes keep their own band despite the shared leading digit.
		/// </summary>
		public const int STATE_TOKEN = 900;
		public const int STATE_TOKEN_NO_MASTER = 901;
		public const int STATE_TOKEN_LIMIT_TOKEN = 902;
		public const int STATE_TOKEN_LESS_TOKEN = 903;
		/// <summary>
		/// The purchase band runs from 1000 to 1004. No constant lies between 1005 and 1199, so the
		/// next base is 1200 rather than 1100.
		/// </summary>
		public const int STATE_PURCHASE = 1000;
		public const int STATE_PURCHASE_UNSUPPORTED_STORETYPE = 1001;
		public const int STATE_PURCHASE_FAIL_VALIDATE_RECEIPT = 1002;
		public const int STATE_PURCHASE_UNREGISTERED_PRODUCT = 1003;
		public const int STATE_PURCHASE_CANNOT_PURCHASE = 1004;
		/// <summary>
		/// The friend band has two specific codes, 1201 and 1202.
		/// </summary>
		public const int STATE_FRIEND = 1200;
		public const int STATE_FRIEND_FOLLOW_LIMIT = 1201;
		public const int STATE_FRIEND_BLOCK_LIMIT = 1202;
		/// <summary>
		/// The rental band at 1300 and the bonus band at 1400 are small. No constant falls in 1500
		/// to 1599, and the chat band follows at 1600.
		/// </summary>
		public const int STATE_RENTAL = 1300;
		public const int STATE_RENTAL_NO_REWARD = 1301;
		public const int STATE_BONUS = 1400;
		public const int STATE_BONUS_ALREADY_RECEIVED = 1401;
		public const int STATE_BONUS_CANNOT_RECEIVE = 1402;
		public const int STATE_CHAT = 1600;
		public const int STATE_CHAT_ROOM_CAPACITY = 1601;
		public const int STATE_CHAT_ALREADY_EXISTS = 1602;
		/// <summary>
		/// STATE_CHAT_SYSTEM_ERROR (1603) is not STATE_SYSTEM_ERROR (2). Code that sets one and
		/// tests for the other will not match.
		/// </summary>
		public const int STATE_CHAT_SYSTEM_ERROR = 1603;
		/// <summary>
		/// The equipment band runs from 1700 to 1712 and is separate from equipment-related codes
		/// in other bands, such as STATE_PLAYER_MAX_EQUIPMENT (219).
		/// </summary>
		public const int STATE_EQUIPMENT = 1700;
		public const int STATE_EQUIPMENT_EQUIPPED = 1701;
		public const int STATE_EQUIPMENT_MAX_LEVEL = 1702;
		public const int STATE_EQUIPMENT_MAX_SKILL_LEVEL = 1703;
		public const int STATE_EQUIPMENT_MAX_STAR = 1704;
		public const int STATE_EQUIPMENT_MATERIAL_EQUIPPED = 1705;
		public const int STATE_EQUIPMENT_WRONG_MATERIAL = 1706;
		public const int STATE_EQUIPMENT_LESS_MATERIAL = 1707;
		public const int STATE_EQUIPMENT_CANT_ENHANCE = 1708;
		public const int STATE_EQUIPMENT_CANT_EVOLVE = 1709;
		public const int STATE_EQUIPMENT_MATERIAL_FAVORITE = 1710;
		public const int STATE_EQUIPMENT_SALE_NOT = 1711;
		public const int STATE_EQUIPMENT_MATERIAL_NOT_BE_USED = 1712;
		/// <summary>
		/// The arena band runs from 1800 to 1813. The 2900 band repeats many of these names at
		/// different offsets. For example, STATE_ARENA_NO_RIVALS is 1805 (offset 5) while
		/// STATE_GRAND_ARENA_NO_RIVALS is 2907 (offset 7), so adding 1100 to an arena code does not
		/// give its grand-arena counterpart.
		/// </summary>
		public const int STATE_ARENA = 1800;
		public const int STATE_ARENA_CHANGED_RANKING = 1801;
		public const int STATE_ARENA_COOLDOWN_TIME = 1802;
		public const int STATE_ARENA_NOT_COOLDOWN_TIME = 1803;
		public const int STATE_ARENA_NO_REWARD = 1804;
		public const int STATE_ARENA_NO_RIVALS = 1805;
		public const int STATE_ARENA_RAIVAL_IS_BATTLING = 1806;
		public const int STATE_ARENA_NO_HISTORY = 1807;
		public const int STATE_ARENA_LEVEL_LIMIT = 1808;
		public const int STATE_ARENA_MOVE_GROUP_IS_FULL = 1809;
		public const int STATE_ARENA_MOVE_GROUP_IS_JOINED = 1810;
		public const int STATE_ARENA_MOVE_GROUP_OUT_OF_CONDITION = 1811;
		public const int STATE_ARENA_MOVE_GROUP_LIMIT_TIME = 1812;
		public const int STATE_ARENA_MOVE_GROUP_OUT_OF_SERVICE = 1813;
		/// <summary>
		/// The guild band runs from 1900 to 1929, with 29 specific codes. Codes whose names begin
		/// STATE_GUILD_BATTLE use the 8000 band, and STATE_GUILD_BATTLE itself (8000) is not
		/// STATE_GUILD (1900).
		/// </summary>
		public const int STATE_GUILD = 1900;
		public const int STATE_GUILD_ALREADY_HAS_GUILD = 1901;
		public const int STATE_GUILD_NO_PERMISSION = 1902;
		public const int STATE_GUILD_MAX_APPROVAL_QUEUE = 1903;
		public const int STATE_GUILD_MAX_MEMBERS = 1904;
		public const int STATE_GUILD_WAITING_FOR_APPROVAL = 1905;
		public const int STATE_GUILD_INVITE_ONLY = 1906;
		public const int STATE_GUILD_MAX_ENROLL = 1907;
		public const int STATE_GUILD_ALREADY_ENROLLED = 1908;
		public const int STATE_GUILD_LEVEL_LIMIT = 1909;
		public const int STATE_GUILD_MASTER_LIMIT = 1910;
		public const int STATE_GUILD_NOT_IN_GUILD = 1911;
		public const int STATE_GUILD_MAX_ROLE = 1912;
		public const int STATE_GUILD_MAX_CHEER = 1913;
		public const int STATE_GUILD_ALREAY_CHEER = 1914;
		public const int STATE_GUILD_LOCK = 1915;
		/// <summary>
		/// The name, intro and strategy checks each get their own length, character and NG word
		/// codes in a run from 1916 to 1925. Only the name group adds an empty-value code, 1919.
		/// </summary>
		public const int STATE_GUILD_NAME_INVALID_LENGTH = 1916;
		public const int STATE_GUILD_NAME_INVALID_CHARACTER = 1917;
		public const int STATE_GUILD_NAME_NG_WORD = 1918;
		public const int STATE_GUILD_NAME_EMPTY = 1919;
		public const int STATE_GUILD_INTRO_INVALID_LENGTH = 1920;
		public const int STATE_GUILD_INTRO_INVALID_CHARACTER = 1921;
		public const int STATE_GUILD_INTRO_NG_WORD = 1922;
		public const int STATE_GUILD_STRATEGY_INVALID_LENGTH = 1923;
		public const int STATE_GUILD_STRATEGY_INVALID_CHARACTER = 1924;
		public const int STATE_GUILD_STRATEGY_NG_WORD = 1925;
		public const int STATE_GUILD_NOT_FOUND_EMBLEM = 1926;
		public const int STATE_GUILD_ALREADY_BROKEN = 1927;
		public const int STATE_GUILD_MEMBER_DB_NO_RESULT = 1928;
		public const int STATE_GUILD_INVALID_GUILD_ID = 1929;
		/// <summary>
		/// The band at 2100 runs to 2104. No constant uses 2000 to 2099, so 2100 is the first base
		/// after 1900.
		/// </summary>
		public const int STATE_ZALTEVIK_ID = 2100;
		public const int STATE_ZALTEVIK_ID_AUTH_CODE_INVALID = 2101;
		public const int STATE_ZALTEVIK_ID_ACCESS_TOKEN_INVALID = 2102;
		public const int STATE_ZALTEVIK_ID_REGIST_USER_FAILED = 2103;
		public const int STATE_ZALTEVIK_ID_SYNC_USER_FAILED = 2104;
		/// <summary>
		/// The event band at 2200 holds one specific code, 2201. STATE_EVENT_SUMMARY is a separate
		/// band at 11000.
		/// </summary>
		public const int STATE_EVENT = 2200;
		public const int STATE_EVEMT_OUT_OF_SERVICE = 2201;
		/// <summary>
		/// STATE_CHARACTER_QUEST is 2500 and shares no values with the 300 character band. No
		/// constants lie in 2300 to 2499.
		/// </summary>
		public const int STATE_CHARACTER_QUEST = 2500;
		public const int STATE_CHARACTER_QUEST_OUT_OF_SERVICE = 2501;
		/// <summary>
		/// The achievement band runs from 2600 to 2603. It places its out-of-service,
		/// less-target-value and already-get-reward codes at offsets 1, 2 and 3 from the base. The
		/// mission event band at 13000 uses the same offsets, for example 2602 and 13002.
		/// </summary>
		public const int STATE_ACHIEVEMENT = 2600;
		public const int STATE_ACHIEVEMENT_OUT_OF_SERVICE = 2601;
		public const int STATE_ACHIEVEMENT_LESS_TARGET_VALUE = 2602;
		public const int STATE_ACHIEVEMENT_ALREADY_GET_REWARD = 2603;
		/// <summary>
		/// The ranking band holds 2700 and 2701. No constant uses 2800 to 2899.
		/// </summary>
		public const int STATE_RANKING = 2700;
		public const int STATE_RANKING_AGGREGATING = 2701;
		/// <summary>
		/// The grand arena band runs from 2900 to 2916. Its two codes STATE_GRAND_ARENA_FINISHED
		/// (2915) and STATE_GRAND_ARENA_NOT_EXIST_PARTY (2916) have no counterpart in the 1800
		/// arena band.
		/// </summary>
		public const int STATE_GRAND_ARENA = 2900;
		public const int STATE_GRAND_ARENA_OUT_OF_SERVICE = 2901;
		public const int STATE_GRAND_ARENA_LEVEL_LIMIT = 2902;
		public const int STATE_GRAND_ARENA_CHANGED_RANKING = 2903;
		public const int STATE_GRAND_ARENA_COOL_DOWN_TIME = 2904;
		public const int STATE_GRAND_ARENA_NOT_COOL_DOWN_TIME = 2905;
		public const int STATE_GRAND_ARENA_NO_REWARD = 2906;
		public const int STATE_GRAND_ARENA_NO_RIVALS = 2907;
		public const int STATE_GRAND_ARENA_RIVAL_IS_BATTLING = 2908;
		public const int STATE_GRAND_ARENA_NO_HISTORY = 2909;
		public const int STATE_GRAND_ARENA_MOVE_GROUP_IS_FULL = 2910;
		public const int STATE_GRAND_ARENA_MOVE_GROUP_IS_JOINED = 2911;
		public const int STATE_GRAND_ARENA_MOVE_GROUP_OUT_OF_CONDITION = 2912;
		public const int STATE_GRAND_ARENA_MOVE_GROUP_LIMIT_TIME = 2913;
		public const int STATE_GRAND_ARENA_MOVE_GROUP_OUT_OF_SERVICE = 2914;
		public const int STATE_GRAND_ARENA_FINISHED = 2915;
		public const int STATE_GRAND_ARENA_NOT_EXIST_PARTY = 2916;
		/// <summary>
		/// The connect-battle band runs from 5000 to 5013. No constant lies between 2917 and 4999.
		/// </summary>
		public const int STATE_CONNECT_BATTLE = 5000;
		public const int STATE_CONNECT_BATTLE_MISSING_ROOM = 5001;
		public const int STATE_CONNECT_BATTLE_CREATED_ROOM = 5002;
		public const int STATE_CONNECT_BATTLE_JOINED_ROOM = 5003;
		public const int STATE_CONNECT_BATTLE_FAIL_RESERVE_ROOM = 5004;
		public const int STATE_CONNECT_BATTLE_FAIL_CREATE_ROOM = 5005;
		public const int STATE_CONNECT_BATTLE_FAIL_JOIN_ROOM = 5006;
		public const int STATE_CONNECT_BATTLE_FAIL_CREATE_ACTORS = 5007;
		public const int STATE_CONNECT_BATTLE_FAIL_START_BATTLE = 5008;
		public const int STATE_CONNECT_BATTLE_FAIL_FULL_ROOM = 5009;
		public const int STATE_CONNECT_BATTLE_FAIL_EXPIRED_RESERVATION = 5010;
		public const int STATE_CONNECT_BATTLE_NO_MASTER = 5011;
		public const int STATE_CONNECT_BATTLE_LOCK_BATTLE = 5012;
		public const int STATE_CONNECT_BATTLE_LOCK_DIFFICULTY = 5013;
		/// <summary>
		/// The tower band runs from 6000 to 6018. No constants use 7000 to 7999, so the next base
		/// is 8000.
		/// </summary>
		public const int STATE_TOWER = 6000;
		public const int STATE_TOWER_ILLIGAL_OWN_PARTY = 6001;
		public const int STATE_TOWER_ILLIGAL_RIVAL_PARTY = 6002;
		public const int STATE_TOWER_SAME_CHARACTER_IS_NOT_USABLE = 6003;
		public const int STATE_TOWER_NOT_BATTLE_FLOOR = 6004;
		public const int STATE_TOWER_NOT_USEABLE_RENTAL_CHARACTER = 6005;
		public const int STATE_TOWER_RENTAL_COUNT_OVER = 6006;
		public const int STATE_TOWER_RECOVER_GEM_INVALID = 6007;
		public const int STATE_TOWER_RESET_TIME_BEFORE = 6008;
		public const int STATE_TOWER_NOT_CHEST_FLOOR = 6009;
		public const int STATE_TOWER_NOT_EXIST_FLOOR_IN_AREA = 6010;
		public const int STATE_TOWER_OPENED_CHEST = 6011;
		public const int STATE_TOWER_NOT_BATTLE_ONCE = 6012;
		public const int STATE_TOWER_INVALID_UPDATE_RIVAL = 6013;
		public const int STATE_TOWER_TREASURE_CHEST_NOT_EXIST = 6014;
		public const int STATE_TOWER_TREASURE_CHEST_NO_STOCK = 6015;
		public const int STATE_TOWER_TREASURE_CHEST_STOCKED = 6016;
		public const int STATE_TOWER_TREASURE_CHEST_UNLOCK_TIME_BEFORE = 6017;
		public const int STATE_TOWER_TREASURE_CHEST_UNLOCK_TIME_AFTER = 6018;
		/// <summary>
		/// The guild battle band runs from 8000 to 8038. Its 38 specific codes are the most of any
		/// band below 900000.
		/// </summary>
		public const int STATE_GUILD_BATTLE = 8000;
		public const int STATE_GUILD_BATTLE_PROCESSING_OTHER_SERVER = 8001;
		public const int STATE_GUILD_BATTLE_IN_BATTLE = 8002;
		public const int STATE_GUILD_BATTLE_NOT_IN_BATTLE = 8003;
		public const int STATE_GUILD_BATTLE_START_WAITING_TIME = 8004;
		public const int STATE_GUILD_BATTLE_RIVAL_GUILD_LOCK_FAILED = 8005;
		public const int STATE_GUILD_BATTLE_DISABLE_WIN = 8006;
		public const int STATE_GUILD_BATTLE_DISABLE_GIVE_UP = 8007;
		public const int STATE_GUILD_BATTLE_INVALID_GUILD_BATTLE_ID = 8008;
		public const int STATE_GUILD_BATTLE_LOST_HISTORY = 8009;
		public const int STATE_GUILD_BATTLE_OWN_MAP_EDIT_LOCK_FAILED = 8010;
		public const int STATE_GUILD_BATTLE_OWN_MAP_LOCK_NONE_EXIST = 8011;
		public const int STATE_GUILD_BATTLE_OWN_MAP_LOCK_ANOTHER = 8012;
		public const int STATE_GUILD_BATTLE_SET_OWN_MAP_INVALID = 8013;
		public const int STATE_GUILD_BATTLE_SET_OWN_MAP_DUPLICATE_PLAYER = 8014;
		public const int STATE_GUILD_BATTLE_SET_OWN_MAP_OVER_WALL_LIMIT = 8015;
		public const int STATE_GUILD_BATTLE_SET_OWN_MAP_GRADE_WALL_LIMIT = 8016;
		public const int STATE_GUILD_BATTLE_RIVAL_MAP_RELOAD = 8017;
		public const int STATE_GUILD_BATTLE_JOIN_BATTLE_LIMIT = 8018;
		public const int STATE_GUILD_BATTLE_TARGET_IS_NOT_PLAYER = 8019;
		public const int STATE_GUILD_BATTLE_TARGET_DISABLE_BATTLE = 8020;
		public const int STATE_GUILD_BATTLE_TARGET_LOCK_FAILED = 8021;
		public const int STATE_GUILD_BATTLE_TARGET_IS_NOT_WALL = 8022;
		public const int STATE_GUILD_BATTLE_TARGET_IS_NOT_KING = 8023;
		public const int STATE_GUILD_BATTLE_TARGET_IS_NOT_VISIBLE = 8024;
		public const int STATE_GUILD_BATTLE_LESS_SKILL_POINT = 8025;
		public const int STATE_GUILD_BATTLE_TARGET_DISABLE_OPEN_CLOUD = 8026;
		public const int STATE_GUILD_BATTLE_LESS_ACTION_POINT = 8027;
		public const int STATE_GUILD_BATTLE_EXISTS_ACTION_PLAYER = 8028;
		public const int STATE_GUILD_BATTLE_INVALID_CELL_ID = 8029;
		public const int STATE_GUILD_BATTLE_ILLIGAL_OWN_PARTY = 8030;
		public const int STATE_GUILD_BATTLE_ILLIGAL_RIVAL_PARTY = 8031;
		/// <summary>
		/// A same-character check in the guild battle band returns 8032. This differs from the
		/// quest code 610 and the tower code 6003.
		/// </summary>
		public const int STATE_GUILD_BATTLE_SAME_CHARACTER_IS_NOT_USABLE = 8032;
		public const int STATE_GUILD_BATTLE_DISABLED_CHARACTER = 8033;
		public const int STATE_GUILD_BATTLE_START_LIMIT = 8034;
		public const int STATE_GUILD_BATTLE_CLOSE = 8035;
		public const int STATE_GUILD_BATTLE_IN_BATTLE_PREPARATION = 8036;
		public const int STATE_GUILD_BATTLE_SKILL_EXECUTE_COUNT_LIMIT = 8037;
		public const int STATE_GUILD_BATTLE_UNUSED_CHARACTER = 8038;
		/// <summary>
		/// The scenario quest band runs from 9000 to 9003.
		/// </summary>
		public const int STATE_SCENARIO_QUEST = 9000;
		public const int STATE_SCENARIO_QUEST_NOT_YET = 9001;
		public const int STATE_SCENARIO_QUEST_OUT_OF_SERVICE = 9002;
		public const int STATE_SCENARIO_QUEST_DIFFICULTY_OUT_OF_SERVICE = 9003;
		/// <summary>
		/// STATE_LOCKED_QUEST opens the first five-digit band. The division rule still holds here,
		/// since 10002 / 100 * 100 gives 10000.
		/// </summary>
		public const int STATE_LOCKED_QUEST = 10000;
		public const int STATE_LOCKED_QUEST_OUT_OF_SERVICE = 10001;
		public const int STATE_LOCKED_QUEST_LESS_KEY = 10002;
		/// <summary>
		/// The event summary band runs from 11000 to 11005. No constant uses 12000 to 12999.
		/// </summary>
		public const int STATE_EVENT_SUMMARY = 11000;
		public const int STATE_EVENT_SUMMARY_NOT_OPEN = 11001;
		public const int STATE_EVENT_SUMMARY_DO_NOT_FIXED_RANKING = 11002;
		public const int STATE_EVENT_SUMMARY_ALREADY_RECEIVED = 11003;
		public const int STATE_EVENT_SUMMARY_SEASON_NOT_FINISH = 11004;
		public const int STATE_EVENT_SUMMARY_SEASON_NOT_START = 11005;
		/// <summary>
		/// The mission event band runs from 13000 to 13003 and is the last band before the 900000
		/// range.
		/// </summary>
		public const int STATE_MISSION_EVENT = 13000;
		public const int STATE_MISSION_EVENT_OUT_OF_SERVICE = 13001;
		public const int STATE_MISSION_EVENT_LESS_TARGET_VALUE = 13002;
		public const int STATE_MISSION_EVENT_ALREADY_GET_REWARD = 13003;
		/// <summary>
		/// The STATE_NO_MASTER band starts at 900000 and has 86 specific codes, 900001 to 900086.
		/// If codes reached 900100, the division rule would map them to 900100, which is no band's
		/// base.
		/// </summary>
		public const int STATE_NO_MASTER = 900000;
		public const int STATE_NO_MASTER_VERSION = 900001;
		public const int STATE_NO_MASTER_BATCH = 900002;
		public const int STATE_NO_MASTER_INFORMATION = 900003;
		public const int STATE_NO_MASTER_CHARACTER = 900004;
		public const int STATE_NO_MASTER_PLAYER_LEVEL = 900005;
		public const int STATE_NO_MASTER_CHARACTER_LEVEL = 900006;
		public const int STATE_NO_MASTER_EQUIPMENT_LEVEL = 900007;
		public const int STATE_NO_MASTER_ITEM = 900008;
		public const int STATE_NO_MASTER_COMBINE = 900009;
		public const int STATE_NO_MASTER_ORB_GRADE = 900010;
		public const int STATE_NO_MASTER_ORB = 900011;
		public const int STATE_NO_MASTER_EQUIPMENT = 900012;
		public const int STATE_NO_MASTER_CHAPTER = 900013;
		public const int STATE_NO_MASTER_QUEST = 900014;
		public const int STATE_NO_MASTER_QUEST_DROP_ITEM = 900015;
		public const int STATE_NO_MASTER_QUEST_ENEMY = 900016;
		public const int STATE_NO_MASTER_QUEST_STAR_REWARD = 900017;
		public const int STATE_NO_MASTER_NG_WORD = 900018;
		public const int STATE_NO_MASTER_NAME = 900019;
		public const int STATE_NO_MASTER_CONNECT_BATTLE = 900020;
		public const int STATE_NO_MASTER_CONNECT_BATTLE_REWARD = 900021;
		public const int STATE_NO_MASTER_GACHA = 900022;
		public const int STATE_NO_MASTER_GACHA_WEIGHT = 900023;
		public const int STATE_NO_MASTER_GACHA_GUARANTEED_WEIGHT = 900024;
		public const int STATE_NO_MASTER_PURCHASE = 900025;
		public const int STATE_NO_MASTER_SHOP = 900026;
		public const int STATE_NO_MASTER_SHOP_ASSORTMENT = 900027;
		public const int STATE_NO_MASTER_SHOP_RESET_COST = 900028;
		public const int STATE_NO_MASTER_SHOP_APPEARANCE_PROBABILITY = 900029;
		public const int STATE_NO_MASTER_SHOP_APPEARANCE_WEIGHT = 900030;
		public const int STATE_NO_MASTER_CRUSADE = 900031;
		public const int STATE_NO_MASTER_CRUSADE_REWARD_PERIOD = 900032;
		public const int STATE_NO_MASTER_CRUSADE_REWARD_WEIGHT = 900033;
		public const int STATE_NO_MASTER_LOOP_LOGIN_BONUS = 900034;
		public const int STATE_NO_MASTER_LOOP_LOGIN_BONUS_DETAILS = 900035;
		public const int STATE_NO_MASTER_ONCE_LOGIN_BONUS = 900036;
		public const int STATE_NO_MASTER_ONCE_LOGIN_BONUS_DETAILS = 900037;
		public const int STATE_NO_MASTER_ARENA_NPC_RAIVAL = 900038;
		public const int STATE_NO_MASTER_ENEMY = 900039;
		public const int STATE_NO_MASTER_EVENT_MANAGER = 900040;
		public const int STATE_NO_MASTER_BANNER_MANAGER = 900041;
		public const int STATE_NO_MASTER_ACHIEVEMENT = 900042;
		public const int STATE_NO_MASTER_CHARACTER_CHAPTER = 900043;
		public const int STATE_NO_MASTER_EVENT_QUEST = 900044;
		public const int STATE_NO_MASTER_MEDAL = 900045;
		public const int STATE_NO_MASTER_CONSTANT = 900046;
		public const int STATE_NO_MASTER_TOWER = 900047;
		public const int STATE_NO_MASTER_ARENA_GROUP = 900048;
		public const int STATE_NO_MASTER_TOWER_TREASURE_CHEST = 900049;
		public const int STATE_NO_MASTER_TOWER_TREASURE_CHEST_UNLOCK = 900050;
		public const int STATE_NO_MASTER_GUILD_BATTLE_MAP_CELL_MASTER = 900051;
		public const int STATE_NO_MASTER_GUILD_BATTLE_MAP_LINE_MASTER = 900052;
		public const int STATE_NO_MASTER_GUILD_BATTLE_WALL_MASTER = 900053;
		public const int STATE_NO_MASTER_GUILD_BATTLE_WALL_DETAIL_MASTER = 900054;
		public const int STATE_NO_MASTER_GUILD_BATTLE_KING_MASTER = 900055;
		public const int STATE_NO_MASTER_SCENARIO_DIFFICULTY_MASTER = 900056;
		public const int STATE_NO_MASTER_SCENARIO_CHAPTER_MASTER = 900057;
		public const int STATE_NO_MASTER_SCENARIO_SUBMISSION_MASTER = 900058;
		public const int STATE_NO_MASTER_SCENARIO_SUBMISSION_DETAILS_MASTER = 900059;
		public const int STATE_NO_MASTER_EVENT_PERIOD_LIMITATION_CHARACTER_MASTER = 900060;
		public const int STATE_NO_MASTER_GUILD_BATTLE_KING_LIMIT_MASTER = 900061;
		public const int STATE_NO_MASTER_GUILD_BATTLE_REWARD_MASTER = 900062;
		public const int STATE_NO_MASTER_GUILD_BATTLE_ROLE_REVISION_MASTER = 900063;
		public const int STATE_NO_MASTER_GUILD_BATTLE_WALL_DAMAGE_MASTER = 900064;
		public const int STATE_NO_MASTER_LOCKED_QUEST_MASTER = 900065;
		public const int STATE_NO_MASTER_EVENT_SUMMARY = 900066;
		public const int STATE_NO_MASTER_EVENT_SUMMARY_DETAILS = 900067;
		public const int STATE_NO_MASTER_EVENT_SUMMARY_SEASON = 900068;
		public const int STATE_NO_MASTER_EVENT_RANKING_PARTITION = 900069;
		public const int STATE_NO_MASTER_EVENT_RANKING_REWARD = 900070;
		public const int STATE_NO_MASTER_EVENT_SCORE_QUEST = 900071;
		public const int STATE_NO_MASTER_EVENT_SCORE_CONNECT = 900072;
		public const int STATE_NO_MASTER_SELECT_TICKET = 900073;
		public const int STATE_NO_MASTER_SELECT_TICKET_LIST = 900074;
		public const int STATE_NO_MASTER_SELECT_TICKET_LIST_DETAIL = 900075;
		public const int STATE_NO_MASTER_CALENDAR_LOGIN_BONUS = 900076;
		public const int STATE_NO_MASTER_CALENDAR_LOGIN_BONUS_DETAIL = 900077;
		public const int STATE_NO_MASTER_CALENDAR_LOGIN_BONUS_VIEW = 900078;
		public const int STATE_NO_MASTER_PURCHASE_NEXT_DAY_BONUS = 900079;
		public const int STATE_NO_MASTER_PURCHASE_NEXT_DAY_BONUS_ITEM = 900080;
		public const int STATE_NO_MASTER_MISSION_EVENT_MASTER = 900081;
		public const int STATE_NO_MASTER_MISSION_EVENT_DETAIL_MASTER = 900082;
		public const int STATE_NO_MASTER_MISSION_EVENT_PROCESS_MASTER = 900083;
		public const int STATE_NO_MASTER_LANDING_PAGE = 900084;
		public const int STATE_NO_MASTER_LANDING_PAGE_ITEM = 900085;
		/// <summary>
		/// STATE_NO_MASTER_LANDING_PAGE_BANNER at 900086 is the highest value in the class, well
		/// inside the int range.
		/// </summary>
		public const int STATE_NO_MASTER_LANDING_PAGE_BANNER = 900086;
	}
}
