/*
 * Publishes the static members of Saga.PacketConst to Lua through SLua, so that scripts can read
 * each one as Saga.PacketConst.NAME. The single method reg runs a fixed sequence on the Lua state
 * it is given. First getTypeTable prepares the type's tables. Then a long run of addMember calls
 * stores one read-only static entry per name, each pairing a string key with its getter. Finally
 * createTypeMetatable closes the sequence and binds the tables to the C# type. The entries are
 * grouped by name prefix, each group led by its bare prefix key. That order only aids reading,
 * since lookup matches keys by their whole string.
 */
using System;
using SLua;
using Saga;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// Builds the whole binding in one pass and writes it only into tables held by the Lua state l.
	/// Every call below takes the same l, so they all work on one set of tables. The three kinds of
	/// call must keep their order: open with getTypeTable, fill with addMember, and close with
	/// createTypeMetatable. Moving an addMember above the first call or below the last one would
	/// take it outside the tables being built.
	/// </summary>
	static public void reg(IntPtr l) {
		// Prepares the tables for the Lua path Saga.PacketConst and leaves them where the
		// addMember calls below write their entries, so it must run before any of them. The dotted
		// string is the exact path that scripts use. Changing it would move every member
		// registered here to a different name, and scripts using the old path would stop finding
		// them.
		getTypeTable(l,"Saga.PacketConst");
		// Each addMember takes four values after l: the key that Lua sees, the getter run when
		// that key is read, a setter, and an instance flag. Here the setter is null, so no write
		// function is stored, and the flag is false, so the entry belongs to the type itself
		// rather than to objects of it. Every call in this method passes the same null and false.
		addMember(l,"PK_GENERAL",get_PK_GENERAL, null,false);
		// Worked read: a script evaluates Saga.PacketConst.PK_GENERAL_ERROR_NOTIFICATION. The
		// lookup finds the entry stored under exactly that string and runs
		// get_PK_GENERAL_ERROR_NOTIFICATION, and the script receives that getter's result. A name
		// that was never passed to addMember has no entry, so scripts cannot reach it through this
		// type, even if a matching getter exists.
		addMember(l,"PK_GENERAL_ERROR_NOTIFICATION",get_PK_GENERAL_ERROR_NOTIFICATION, null,false);
		addMember(l,"PK_GENERAL_ECHO",get_PK_GENERAL_ECHO, null,false);
		addMember(l,"PK_GENERAL_HEART_BEAT",get_PK_GENERAL_HEART_BEAT, null,false);
		// Keys are plain Lua strings compared case-sensitively, so pk_general_check_version or a
		// key with one letter changed would be a different name. For example, writing the string
		// as PK_GENERAL_CHECK_VERSON would register that spelling and leave
		// PK_GENERAL_CHECK_VERSION unreachable, even though the getter passed alongside it is
		// correct.
		addMember(l,"PK_GENERAL_CHECK_VERSION",get_PK_GENERAL_CHECK_VERSION, null,false);
		addMember(l,"PK_GENERAL_LINK_SESSION",get_PK_GENERAL_LINK_SESSION, null,false);
		addMember(l,"PK_GENERAL_MAINTENANCE_NOTIFICATION",get_PK_GENERAL_MAINTENANCE_NOTIFICATION, null,false);
		addMember(l,"PK_GENERAL_DISCONNECT_NOTIFICATION",get_PK_GENERAL_DISCONNECT_NOTIFICATION, null,false);
		addMember(l,"PK_GENERAL_PRE_MAINTENANCE_NOTIFICATION",get_PK_GENERAL_PRE_MAINTENANCE_NOTIFICATION, null,false);
		addMember(l,"PK_GENERAL_GET_SERVER_TIME",get_PK_GENERAL_GET_SERVER_TIME, null,false);
		// The PK_AUTH group follows the layout used throughout: the bare prefix key first, then
		// the suffixed keys. This layout is only a convention for the list. Each call stands
		// alone, and moving a line elsewhere in the run changes nothing a script can observe, as
		// long as its key and getter stay paired.
		addMember(l,"PK_AUTH",get_PK_AUTH, null,false);
		addMember(l,"PK_AUTH_HELLO",get_PK_AUTH_HELLO, null,false);
		addMember(l,"PK_AUTH_KEY_EXCHANGE",get_PK_AUTH_KEY_EXCHANGE, null,false);
		addMember(l,"PK_AUTH_INFORMATION",get_PK_AUTH_INFORMATION, null,false);
		addMember(l,"PK_AUTH_REAUTH",get_PK_AUTH_REAUTH, null,false);
		addMember(l,"PK_AUTH_VERSION_CHECK",get_PK_AUTH_VERSION_CHECK, null,false);
		// PK_PLAYER group. Exposing a new member takes two matching pieces: a getter with the get_
		// name, and a line here that passes it under the key Lua should use. Without the line, the
		// getter exists on the C# side but scripts never see it.
		addMember(l,"PK_PLAYER",get_PK_PLAYER, null,false);
		addMember(l,"PK_PLAYER_INFO",get_PK_PLAYER_INFO, null,false);
		addMember(l,"PK_PLAYER_CHANGE_NAME",get_PK_PLAYER_CHANGE_NAME, null,false);
		addMember(l,"PK_PLAYER_CHANGE_COMMENT",get_PK_PLAYER_CHANGE_COMMENT, null,false);
		addMember(l,"PK_PLAYER_CHANGE_ICON",get_PK_PLAYER_CHANGE_ICON, null,false);
		addMember(l,"PK_PLAYER_CHANGE_ICON_FRAME",get_PK_PLAYER_CHANGE_ICON_FRAME, null,false);
		addMember(l,"PK_PLAYER_CHECK_UNLOCK_FEATURE",get_PK_PLAYER_CHECK_UNLOCK_FEATURE, null,false);
		// PK_PLAYER_CHECK_UNLOCK_FEATURE and PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL are separate keys.
		// One being a prefix of the other does not affect lookup, because each read matches the
		// whole string.
		addMember(l,"PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL",get_PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, null,false);
		addMember(l,"PK_PLAYER_OTHER_INFO",get_PK_PLAYER_OTHER_INFO, null,false);
		addMember(l,"PK_PLAYER_RECOVERY_STAMINA",get_PK_PLAYER_RECOVERY_STAMINA, null,false);
		addMember(l,"PK_PLAYER_RECOVERY_STAMINA_INFO",get_PK_PLAYER_RECOVERY_STAMINA_INFO, null,false);
		addMember(l,"PK_PLAYER_GET_INFO_LATEST_TIME",get_PK_PLAYER_GET_INFO_LATEST_TIME, null,false);
		addMember(l,"PK_PLAYER_SET_INFO_LATEST_TIME",get_PK_PLAYER_SET_INFO_LATEST_TIME, null,false);
		addMember(l,"PK_PLAYER_GET_RANDOM_NAME",get_PK_PLAYER_GET_RANDOM_NAME, null,false);
		addMember(l,"PK_PLAYER_PROFILE",get_PK_PLAYER_PROFILE, null,false);
		addMember(l,"PK_PLAYER_GET_CONFIG",get_PK_PLAYER_GET_CONFIG, null,false);
		addMember(l,"PK_PLAYER_CHANGE_CONFIG",get_PK_PLAYER_CHANGE_CONFIG, null,false);
		addMember(l,"PK_PLAYER_EXCHANGE_GEM",get_PK_PLAYER_EXCHANGE_GEM, null,false);
		addMember(l,"PK_PLAYER_EXCHANGE_GEM_INFO",get_PK_PLAYER_EXCHANGE_GEM_INFO, null,false);
		// PK_CHARACTER group. The same prefix also begins the PK_CHARACTER_QUEST and
		// PK_CHARACTER_RANKING runs further down. Those are registered as separate flat keys, and
		// sharing a prefix does not link them in the binding.
		addMember(l,"PK_CHARACTER",get_PK_CHARACTER, null,false);
		addMember(l,"PK_CHARACTER_GET_LIST",get_PK_CHARACTER_GET_LIST, null,false);
		addMember(l,"PK_CHARACTER_EQUIP",get_PK_CHARACTER_EQUIP, null,false);
		addMember(l,"PK_CHARACTER_GRADE_UP",get_PK_CHARACTER_GRADE_UP, null,false);
		addMember(l,"PK_CHARACTER_EVOLUTION",get_PK_CHARACTER_EVOLUTION, null,false);
		addMember(l,"PK_CHARACTER_GET_COMBINE_ITEMS",get_PK_CHARACTER_GET_COMBINE_ITEMS, null,false);
		addMember(l,"PK_CHARACTER_SET_ORB",get_PK_CHARACTER_SET_ORB, null,false);
		addMember(l,"PK_CHARACTER_UNEQUIP",get_PK_CHARACTER_UNEQUIP, null,false);
		addMember(l,"PK_CHARACTER_EQUIPMENT_SORT_REPLACE",get_PK_CHARACTER_EQUIPMENT_SORT_REPLACE, null,false);
		addMember(l,"PK_CHARACTER_EQUIPMENT_REPLACE",get_PK_CHARACTER_EQUIPMENT_REPLACE, null,false);
		addMember(l,"PK_CHARACTER_ENHANCE",get_PK_CHARACTER_ENHANCE, null,false);
		addMember(l,"PK_CHARACTER_RELEASE",get_PK_CHARACTER_RELEASE, null,false);
		addMember(l,"PK_CHARACTER_ENEMY_INFO",get_PK_CHARACTER_ENEMY_INFO, null,false);
		addMember(l,"PK_CHARACTER_INITIALIZE",get_PK_CHARACTER_INITIALIZE, null,false);
		addMember(l,"PK_CHARACTER_AVAILABLE_QUEST",get_PK_CHARACTER_AVAILABLE_QUEST, null,false);
		addMember(l,"PK_CHARACTER_SKIN_EQUIP",get_PK_CHARACTER_SKIN_EQUIP, null,false);
		addMember(l,"PK_CHARACTER_SKIN_UNEQUIP",get_PK_CHARACTER_SKIN_UNEQUIP, null,false);
		addMember(l,"PK_CHARACTER_GET_UNENHANCED_INFO",get_PK_CHARACTER_GET_UNENHANCED_INFO, null,false);
		addMember(l,"PK_CHARACTER_EQUIPMENT_RECOMMEND",get_PK_CHARACTER_EQUIPMENT_RECOMMEND, null,false);
		addMember(l,"PK_CHARACTER_EQUIPMENT_UNSET_ALL",get_PK_CHARACTER_EQUIPMENT_UNSET_ALL, null,false);
		// The PK_PARTY group has both PK_PARTY_SAVE and PK_PARTY_SAVES, and both PK_PARTY_GET and
		// PK_PARTY_GETS. Each pair differs only by its last letter, so all four are distinct keys
		// with their own getters, and a script must use the exact one it needs.
		addMember(l,"PK_PARTY",get_PK_PARTY, null,false);
		addMember(l,"PK_PARTY_SAVE",get_PK_PARTY_SAVE, null,false);
		addMember(l,"PK_PARTY_GET",get_PK_PARTY_GET, null,false);
		addMember(l,"PK_PARTY_SAVES",get_PK_PARTY_SAVES, null,false);
		addMember(l,"PK_PARTY_GETS",get_PK_PARTY_GETS, null,false);
		// PK_ITEM group. The _BY_IDS keys are complete names of their own, each with its own
		// getter. They are not variants worked out from PK_ITEM_LIST or PK_ITEM_SELL.
		addMember(l,"PK_ITEM",get_PK_ITEM, null,false);
		addMember(l,"PK_ITEM_LIST",get_PK_ITEM_LIST, null,false);
		addMember(l,"PK_ITEM_COMBINE",get_PK_ITEM_COMBINE, null,false);
		addMember(l,"PK_ITEM_SELL",get_PK_ITEM_SELL, null,false);
		addMember(l,"PK_ITEM_LIST_BY_IDS",get_PK_ITEM_LIST_BY_IDS, null,false);
		addMember(l,"PK_ITEM_SELL_BY_IDS",get_PK_ITEM_SELL_BY_IDS, null,false);
		addMember(l,"PK_ITEM_GET_ORB_MASTERS",get_PK_ITEM_GET_ORB_MASTERS, null,false);
		// PK_QUEST group. PK_QUEST_STORY_END here and PK_SCENARIO_QUEST_STORY_END further down end
		// in the same words, but they are separate keys with separate getters.
		addMember(l,"PK_QUEST",get_PK_QUEST, null,false);
		addMember(l,"PK_QUEST_MAP_INFO",get_PK_QUEST_MAP_INFO, null,false);
		addMember(l,"PK_QUEST_DETAIL_INFO",get_PK_QUEST_DETAIL_INFO, null,false);
		addMember(l,"PK_QUEST_START",get_PK_QUEST_START, null,false);
		addMember(l,"PK_QUEST_END",get_PK_QUEST_END, null,false);
		addMember(l,"PK_QUEST_RAID",get_PK_QUEST_RAID, null,false);
		addMember(l,"PK_QUEST_RESET_PLAY_COUNT",get_PK_QUEST_RESET_PLAY_COUNT, null,false);
		addMember(l,"PK_QUEST_GET_STAR_REWARD",get_PK_QUEST_GET_STAR_REWARD, null,false);
		addMember(l,"PK_QUEST_STORY_END",get_PK_QUEST_STORY_END, null,false);
		// PK_GACHA group. Removing one line takes only that name away from Lua. The neighbouring
		// entries, including the bare PK_GACHA key, are stored independently and keep working.
		addMember(l,"PK_GACHA",get_PK_GACHA, null,false);
		addMember(l,"PK_GACHA_INFO",get_PK_GACHA_INFO, null,false);
		addMember(l,"PK_GACHA_INFO_LIST",get_PK_GACHA_INFO_LIST, null,false);
		addMember(l,"PK_GACHA_PLAY",get_PK_GACHA_PLAY, null,false);
		addMember(l,"PK_SHOP",get_PK_SHOP, null,false);
		addMember(l,"PK_SHOP_INFO_TAB",get_PK_SHOP_INFO_TAB, null,false);
		addMember(l,"PK_SHOP_INFO",get_PK_SHOP_INFO, null,false);
		addMember(l,"PK_SHOP_RESET",get_PK_SHOP_RESET, null,false);
		addMember(l,"PK_SHOP_BUY",get_PK_SHOP_BUY, null,false);
		// The PK_TOKEN group holds the bare key plus PK_TOKEN_GET_TOKEN and PK_TOKEN_GET_TOKENS,
		// which differ only by the final letter and are read as two different names.
		addMember(l,"PK_TOKEN",get_PK_TOKEN, null,false);
		addMember(l,"PK_TOKEN_GET_TOKEN",get_PK_TOKEN_GET_TOKEN, null,false);
		addMember(l,"PK_TOKEN_GET_TOKENS",get_PK_TOKEN_GET_TOKENS, null,false);
		// PK_PURCHASE group. PK_PURCHASE_DEBUG sits among the ordinary purchase keys with no build
		// condition around it. Like every entry in reg, it is registered whenever reg runs.
		addMember(l,"PK_PURCHASE",get_PK_PURCHASE, null,false);
		addMember(l,"PK_PURCHASE_PRODUCT_LIST",get_PK_PURCHASE_PRODUCT_LIST, null,false);
		addMember(l,"PK_PURCHASE_START",get_PK_PURCHASE_START, null,false);
		addMember(l,"PK_PURCHASE_VALIDATE",get_PK_PURCHASE_VALIDATE, null,false);
		addMember(l,"PK_PURCHASE_DEBUG",get_PK_PURCHASE_DEBUG, null,false);
		addMember(l,"PK_PURCHASE_PRODUCT_PRICE_LIST",get_PK_PURCHASE_PRODUCT_PRICE_LIST, null,false);
		addMember(l,"PK_PURCHASE_CONFIRM",get_PK_PURCHASE_CONFIRM, null,false);
		addMember(l,"PK_PURCHASE_LIST_CONFIRM",get_PK_PURCHASE_LIST_CONFIRM, null,false);
		addMember(l,"PK_CRUSADE",get_PK_CRUSADE, null,false);
		addMember(l,"PK_CRUSADE_PROGRESS_ALL",get_PK_CRUSADE_PROGRESS_ALL, null,false);
		addMember(l,"PK_CRUSADE_OPEN_TREASURE",get_PK_CRUSADE_OPEN_TREASURE, null,false);
		addMember(l,"PK_CRUSADE_START",get_PK_CRUSADE_START, null,false);
		addMember(l,"PK_CRUSADE_END",get_PK_CRUSADE_END, null,false);
		addMember(l,"PK_CRUSADE_RESET",get_PK_CRUSADE_RESET, null,false);
		// PK_FRIEND group. PK_FRIEND_FOLLOW_LIST and PK_FRIEND_FOLLOWER_LIST differ only by ER in
		// the middle, so a script has to spell out the one it means.
		addMember(l,"PK_FRIEND",get_PK_FRIEND, null,false);
		addMember(l,"PK_FRIEND_FOLLOW_LIST",get_PK_FRIEND_FOLLOW_LIST, null,false);
		addMember(l,"PK_FRIEND_FOLLOWER_LIST",get_PK_FRIEND_FOLLOWER_LIST, null,false);
		addMember(l,"PK_FRIEND_BLOCK_LIST",get_PK_FRIEND_BLOCK_LIST, null,false);
		addMember(l,"PK_FRIEND_SEARCH_LIST",get_PK_FRIEND_SEARCH_LIST, null,false);
		addMember(l,"PK_FRIEND_SEARCH",get_PK_FRIEND_SEARCH, null,false);
		addMember(l,"PK_FRIEND_FOLLOW",get_PK_FRIEND_FOLLOW, null,false);
		addMember(l,"PK_FRIEND_BLOCK",get_PK_FRIEND_BLOCK, null,false);
		addMember(l,"PK_FRIEND_GET_FOLLOW_COUNT",get_PK_FRIEND_GET_FOLLOW_COUNT, null,false);
		// PK_RENTAL group. PK_RENTAL_GET_REWARD and PK_RENTAL_GET_REWARD_NOTICE are both
		// registered. Reading the shorter name never returns the longer entry, because matching is
		// on the full key.
		addMember(l,"PK_RENTAL",get_PK_RENTAL, null,false);
		addMember(l,"PK_RENTAL_SET",get_PK_RENTAL_SET, null,false);
		addMember(l,"PK_RENTAL_UNSET",get_PK_RENTAL_UNSET, null,false);
		addMember(l,"PK_RENTAL_SETTING_CHARACTERS",get_PK_RENTAL_SETTING_CHARACTERS, null,false);
		addMember(l,"PK_RENTAL_AVAILABLE_CHARACTERS",get_PK_RENTAL_AVAILABLE_CHARACTERS, null,false);
		addMember(l,"PK_RENTAL_COMMIT_RENT",get_PK_RENTAL_COMMIT_RENT, null,false);
		addMember(l,"PK_RENTAL_GET_REWARD",get_PK_RENTAL_GET_REWARD, null,false);
		addMember(l,"PK_RENTAL_GET_REWARD_NOTICE",get_PK_RENTAL_GET_REWARD_NOTICE, null,false);
		addMember(l,"PK_LOGIN_BONUS",get_PK_LOGIN_BONUS, null,false);
		addMember(l,"PK_LOGIN_BONUS_GET_BONUS",get_PK_LOGIN_BONUS_GET_BONUS, null,false);
		// PK_BONUS_PLAY_TIME_RECORDING sits inside the PK_LOGIN_BONUS run but does not start with
		// PK_LOGIN_BONUS. Scripts read it by its own full name, and its place in this list has no
		// effect on that.
		addMember(l,"PK_BONUS_PLAY_TIME_RECORDING",get_PK_BONUS_PLAY_TIME_RECORDING, null,false);
		addMember(l,"PK_LOGIN_BONUS_CALENDAR_ENABLE_CATEGORY_IDS",get_PK_LOGIN_BONUS_CALENDAR_ENABLE_CATEGORY_IDS, null,false);
		addMember(l,"PK_LOGIN_BONUS_CALENDAR_GET_INFO",get_PK_LOGIN_BONUS_CALENDAR_GET_INFO, null,false);
		addMember(l,"PK_INBOX",get_PK_INBOX, null,false);
		addMember(l,"PK_INBOX_LIST",get_PK_INBOX_LIST, null,false);
		addMember(l,"PK_INBOX_GET",get_PK_INBOX_GET, null,false);
		addMember(l,"PK_INBOX_COUNT_NOTICE",get_PK_INBOX_COUNT_NOTICE, null,false);
		addMember(l,"PK_INBOX_CHANGE",get_PK_INBOX_CHANGE, null,false);
		// PK_CHAT group. The PK_CHAT_REST_ keys that share this prefix are registered much later,
		// among the admin entries, and scripts read them by their full names all the same.
		addMember(l,"PK_CHAT",get_PK_CHAT, null,false);
		addMember(l,"PK_CHAT_INFO",get_PK_CHAT_INFO, null,false);
		addMember(l,"PK_CHAT_CHANGE_WORLD_CHANNEL",get_PK_CHAT_CHANGE_WORLD_CHANNEL, null,false);
		addMember(l,"PK_CHAT_ROOM_INFO",get_PK_CHAT_ROOM_INFO, null,false);
		// PK_EQUIPMENT group, the longest run before the arena entries. PK_EQUIPMENT_SET_FAVORITE,
		// PK_EQUIPMENT_SET_RENAME_SLOT and PK_EQUIPMENT_SET_GET_ALL all begin with
		// PK_EQUIPMENT_SET. None of them forms a nested table, and each is a flat key on the type.
		addMember(l,"PK_EQUIPMENT",get_PK_EQUIPMENT, null,false);
		addMember(l,"PK_EQUIPMENT_GET_ONE",get_PK_EQUIPMENT_GET_ONE, null,false);
		addMember(l,"PK_EQUIPMENT_GET_ALL",get_PK_EQUIPMENT_GET_ALL, null,false);
		addMember(l,"PK_EQUIPMENT_ENHANCEMENT",get_PK_EQUIPMENT_ENHANCEMENT, null,false);
		addMember(l,"PK_EQUIPMENT_EVOLUTION",get_PK_EQUIPMENT_EVOLUTION, null,false);
		addMember(l,"PK_EQUIPMENT_ENHANCEMENT_INFO",get_PK_EQUIPMENT_ENHANCEMENT_INFO, null,false);
		addMember(l,"PK_EQUIPMENT_SELL",get_PK_EQUIPMENT_SELL, null,false);
		addMember(l,"PK_EQUIPMENT_SET_FAVORITE",get_PK_EQUIPMENT_SET_FAVORITE, null,false);
		addMember(l,"PK_EQUIPMENT_EVOLUTION_INFO",get_PK_EQUIPMENT_EVOLUTION_INFO, null,false);
		addMember(l,"PK_EQUIPMENT_CAPACITY_EXTEND_INFO",get_PK_EQUIPMENT_CAPACITY_EXTEND_INFO, null,false);
		addMember(l,"PK_EQUIPMENT_CAPACITY_EXTEND",get_PK_EQUIPMENT_CAPACITY_EXTEND, null,false);
		addMember(l,"PK_EQUIPMENT_MASTER",get_PK_EQUIPMENT_MASTER, null,false);
		addMember(l,"PK_EQUIPMENT_INITIALIZE",get_PK_EQUIPMENT_INITIALIZE, null,false);
		addMember(l,"PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER",get_PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER, null,false);
		addMember(l,"PK_EQUIPMENT_SET_RENAME_SLOT",get_PK_EQUIPMENT_SET_RENAME_SLOT, null,false);
		addMember(l,"PK_EQUIPMENT_SET_GET_ALL",get_PK_EQUIPMENT_SET_GET_ALL, null,false);
		// PK_ARENA group. Its suffixes are largely repeated by the PK_GRAND_ARENA group further
		// down, but neither group is produced from the other. Each key is written out by hand, so
		// a member added to one group appears in the other only if it gets its own line there.
		addMember(l,"PK_ARENA",get_PK_ARENA, null,false);
		addMember(l,"PK_ARENA_GET_INFO",get_PK_ARENA_GET_INFO, null,false);
		addMember(l,"PK_ARENA_BATTLE_START_CHECK",get_PK_ARENA_BATTLE_START_CHECK, null,false);
		addMember(l,"PK_ARENA_BATTLE_START",get_PK_ARENA_BATTLE_START, null,false);
		addMember(l,"PK_ARENA_BATTLE_END",get_PK_ARENA_BATTLE_END, null,false);
		addMember(l,"PK_ARENA_RESET_RIVAL",get_PK_ARENA_RESET_RIVAL, null,false);
		// This key is spelled COOLDOWN, while its grand arena counterpart below uses COOL_DOWN.
		// Scripts must use each spelling exactly as registered.
		addMember(l,"PK_ARENA_RESET_COOLDOWN_TIME",get_PK_ARENA_RESET_COOLDOWN_TIME, null,false);
		addMember(l,"PK_ARENA_GET_REWARD",get_PK_ARENA_GET_REWARD, null,false);
		addMember(l,"PK_ARENA_GET_HISTORY_LIST",get_PK_ARENA_GET_HISTORY_LIST, null,false);
		addMember(l,"PK_ARENA_GET_REPLAY_DATA",get_PK_ARENA_GET_REPLAY_DATA, null,false);
		addMember(l,"PK_ARENA_CHANGE_ARENA_GROUP",get_PK_ARENA_CHANGE_ARENA_GROUP, null,false);
		addMember(l,"PK_ARENA_GET_REWARD_NOTICE",get_PK_ARENA_GET_REWARD_NOTICE, null,false);
		addMember(l,"PK_ARENA_GET_HISTORY_PARTY_DETAILS",get_PK_ARENA_GET_HISTORY_PARTY_DETAILS, null,false);
		addMember(l,"PK_ARENA_GET_DAILY_RANKING_REWARD",get_PK_ARENA_GET_DAILY_RANKING_REWARD, null,false);
		addMember(l,"PK_ARENA_GET_GROUP_LIST",get_PK_ARENA_GET_GROUP_LIST, null,false);
		addMember(l,"PK_ARENA_MOVE_GROUP",get_PK_ARENA_MOVE_GROUP, null,false);
		// PK_GUILD group. Keys are taken letter for letter, so PK_GUILD_RECOMMAND and
		// PK_GUILD_APRROVE_ENROLL must be read with exactly those letters. Their getter names
		// carry the same spellings.
		addMember(l,"PK_GUILD",get_PK_GUILD, null,false);
		addMember(l,"PK_GUILD_HOME",get_PK_GUILD_HOME, null,false);
		addMember(l,"PK_GUILD_SEARCH",get_PK_GUILD_SEARCH, null,false);
		addMember(l,"PK_GUILD_RECOMMAND",get_PK_GUILD_RECOMMAND, null,false);
		addMember(l,"PK_GUILD_CREATE",get_PK_GUILD_CREATE, null,false);
		addMember(l,"PK_GUILD_DETAIL",get_PK_GUILD_DETAIL, null,false);
		addMember(l,"PK_GUILD_UPDATE",get_PK_GUILD_UPDATE, null,false);
		addMember(l,"PK_GUILD_ENROLL",get_PK_GUILD_ENROLL, null,false);
		addMember(l,"PK_GUILD_ENROLL_LIST",get_PK_GUILD_ENROLL_LIST, null,false);
		addMember(l,"PK_GUILD_APRROVE_ENROLL",get_PK_GUILD_APRROVE_ENROLL, null,false);
		addMember(l,"PK_GUILD_LEFT",get_PK_GUILD_LEFT, null,false);
		addMember(l,"PK_GUILD_CHANGE_MASTER",get_PK_GUILD_CHANGE_MASTER, null,false);
		addMember(l,"PK_GUILD_GIVE_ROLE",get_PK_GUILD_GIVE_ROLE, null,false);
		addMember(l,"PK_GUILD_CHEER",get_PK_GUILD_CHEER, null,false);
		addMember(l,"PK_GUILD_GET_REF_BOOK",get_PK_GUILD_GET_REF_BOOK, null,false);
		addMember(l,"PK_GUILD_CANCEL_ENROLL",get_PK_GUILD_CANCEL_ENROLL, null,false);
		addMember(l,"PK_GUILD_BREAK_UP",get_PK_GUILD_BREAK_UP, null,false);
		addMember(l,"PK_GUILD_ENROLL_GUILDS",get_PK_GUILD_ENROLL_GUILDS, null,false);
		// PK_RANKING group. PK_RANKING_GET_GRAND_ARENA and PK_RANKING_GET_GUILD_BATTLE are stored
		// here under their full names. They are separate from the PK_GRAND_ARENA and
		// PK_GUILD_BATTLE groups registered later.
		addMember(l,"PK_RANKING",get_PK_RANKING, null,false);
		addMember(l,"PK_RANKING_GET_ARENA",get_PK_RANKING_GET_ARENA, null,false);
		addMember(l,"PK_RANKING_GET_TOTAL_POWER",get_PK_RANKING_GET_TOTAL_POWER, null,false);
		addMember(l,"PK_RANKING_GET_GUILD",get_PK_RANKING_GET_GUILD, null,false);
		addMember(l,"PK_RANKING_GET_ROOKIE_POWER",get_PK_RANKING_GET_ROOKIE_POWER, null,false);
		addMember(l,"PK_RANKING_GET_GRAND_ARENA",get_PK_RANKING_GET_GRAND_ARENA, null,false);
		addMember(l,"PK_RANKING_GET_GUILD_BATTLE",get_PK_RANKING_GET_GUILD_BATTLE, null,false);
		addMember(l,"PK_RANKING_GET_EVENT_SUMMARY",get_PK_RANKING_GET_EVENT_SUMMARY, null,false);
		addMember(l,"PK_RANKING_GET_RANKING_TAB",get_PK_RANKING_GET_RANKING_TAB, null,false);
		// PK_ZALTEVIK_ID entries are used as they stand. Each key must match its getter name
		// exactly.
		addMember(l,"PK_ZALTEVIK_ID",get_PK_ZALTEVIK_ID, null,false);
		// The suffixed keys after the bare PK_ZALTEVIK_ID entry are registered the same way: a
		// static, read-only entry and a getter whose name is the key with get_ in front.
		addMember(l,"PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN",get_PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN, null,false);
		addMember(l,"PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN",get_PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN, null,false);
		addMember(l,"PK_ZALTEVIK_ID_REGIST_USER",get_PK_ZALTEVIK_ID_REGIST_USER, null,false);
		addMember(l,"PK_ZALTEVIK_ID_SYNC_USER",get_PK_ZALTEVIK_ID_SYNC_USER, null,false);
		// PK_EVENT has only two suffixed entries here. Other keys beginning with PK_EVENT, such as
		// PK_EVENT_QUEST and PK_EVENT_SUMMARY, are registered in their own runs below.
		addMember(l,"PK_EVENT",get_PK_EVENT, null,false);
		addMember(l,"PK_EVENT_TOP",get_PK_EVENT_TOP, null,false);
		addMember(l,"PK_EVENT_CHARA_QUEST",get_PK_EVENT_CHARA_QUEST, null,false);
		// The PK_TUTORIAL group has a GET and a SET key. Both are read-only from Lua, since the
		// null passed as the setter applies to the entry, whatever its name says.
		addMember(l,"PK_TUTORIAL",get_PK_TUTORIAL, null,false);
		addMember(l,"PK_TUTORIAL_GET_PROGRESS",get_PK_TUTORIAL_GET_PROGRESS, null,false);
		addMember(l,"PK_TUTORIAL_SET_PROGRESS",get_PK_TUTORIAL_SET_PROGRESS, null,false);
		addMember(l,"PK_BANNER",get_PK_BANNER, null,false);
		addMember(l,"PK_BANNER_TOP",get_PK_BANNER_TOP, null,false);
		addMember(l,"PK_BANNER_ACTIVE_MASTERS_NOTICE",get_PK_BANNER_ACTIVE_MASTERS_NOTICE, null,false);
		// PK_CHARACTER_QUEST starts its own run here. PK_CHARACTER_QUEST_GET_STAR_REWARD and
		// PK_QUEST_GET_STAR_REWARD share a suffix, but they are unrelated keys with separate
		// getters.
		addMember(l,"PK_CHARACTER_QUEST",get_PK_CHARACTER_QUEST, null,false);
		addMember(l,"PK_CHARACTER_QUEST_INFO",get_PK_CHARACTER_QUEST_INFO, null,false);
		addMember(l,"PK_CHARACTER_QUEST_MAP_INFO",get_PK_CHARACTER_QUEST_MAP_INFO, null,false);
		addMember(l,"PK_CHARACTER_QUEST_GET_STAR_REWARD",get_PK_CHARACTER_QUEST_GET_STAR_REWARD, null,false);
		addMember(l,"PK_CHARACTER_QUEST_START",get_PK_CHARACTER_QUEST_START, null,false);
		// PK_ACHIEVEMENT group. PK_ACHIEVEMENT_CLEAR_IDS and PK_ACHIEVEMENT_CLEAR_IDS_NOTIFICATION
		// are distinct entries, and reading the shorter name never yields the longer one.
		addMember(l,"PK_ACHIEVEMENT",get_PK_ACHIEVEMENT, null,false);
		addMember(l,"PK_ACHIEVEMENT_LIST",get_PK_ACHIEVEMENT_LIST, null,false);
		addMember(l,"PK_ACHIEVEMENT_CLEAR_IDS",get_PK_ACHIEVEMENT_CLEAR_IDS, null,false);
		addMember(l,"PK_ACHIEVEMENT_REWARD_GET",get_PK_ACHIEVEMENT_REWARD_GET, null,false);
		addMember(l,"PK_ACHIEVEMENT_CLEAR_IDS_NOTIFICATION",get_PK_ACHIEVEMENT_CLEAR_IDS_NOTIFICATION, null,false);
		addMember(l,"PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS",get_PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS, null,false);
		addMember(l,"PK_ACHIEVEMENT_REWARD_GET_BY_TAB_TYPE",get_PK_ACHIEVEMENT_REWARD_GET_BY_TAB_TYPE, null,false);
		addMember(l,"PK_DELIVERY",get_PK_DELIVERY, null,false);
		addMember(l,"PK_DELIVERY_RECEIVE",get_PK_DELIVERY_RECEIVE, null,false);
		// The PK_EVENT_QUEST run is registered apart from the PK_EVENT group above. Scripts reach
		// each of its keys directly on Saga.PacketConst, not through PK_EVENT.
		addMember(l,"PK_EVENT_QUEST",get_PK_EVENT_QUEST, null,false);
		addMember(l,"PK_EVENT_QUEST_DIFFICULTY_LEVEL",get_PK_EVENT_QUEST_DIFFICULTY_LEVEL, null,false);
		addMember(l,"PK_EVENT_QUEST_DETAIL_INFO",get_PK_EVENT_QUEST_DETAIL_INFO, null,false);
		addMember(l,"PK_EVENT_QUEST_START",get_PK_EVENT_QUEST_START, null,false);
		// PK_GRAND_ARENA group. It repeats the PK_ARENA suffixes in the same order, except that
		// COOLDOWN is written COOL_DOWN, and it adds PK_GRAND_ARENA_HISTORY_BATTLE_DETAILS at the
		// end. So swapping ARENA for GRAND_ARENA in a name works for every arena key except the
		// cooldown one.
		addMember(l,"PK_GRAND_ARENA",get_PK_GRAND_ARENA, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_INFO",get_PK_GRAND_ARENA_GET_INFO, null,false);
		addMember(l,"PK_GRAND_ARENA_BATTLE_START_CHECK",get_PK_GRAND_ARENA_BATTLE_START_CHECK, null,false);
		addMember(l,"PK_GRAND_ARENA_BATTLE_START",get_PK_GRAND_ARENA_BATTLE_START, null,false);
		addMember(l,"PK_GRAND_ARENA_BATTLE_END",get_PK_GRAND_ARENA_BATTLE_END, null,false);
		addMember(l,"PK_GRAND_ARENA_RESET_RIVAL",get_PK_GRAND_ARENA_RESET_RIVAL, null,false);
		// COOL_DOWN here has an underscore, unlike COOLDOWN in the PK_ARENA group. A script that
		// builds one name from the other by text substitution must allow for this, or its lookup
		// will find no entry.
		addMember(l,"PK_GRAND_ARENA_RESET_COOL_DOWN_TIME",get_PK_GRAND_ARENA_RESET_COOL_DOWN_TIME, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_REWARD",get_PK_GRAND_ARENA_GET_REWARD, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_HISTORY_LIST",get_PK_GRAND_ARENA_GET_HISTORY_LIST, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_REPLAY_DATA",get_PK_GRAND_ARENA_GET_REPLAY_DATA, null,false);
		addMember(l,"PK_GRAND_ARENA_CHANGE_ARENA_GROUP",get_PK_GRAND_ARENA_CHANGE_ARENA_GROUP, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_REWARD_NOTICE",get_PK_GRAND_ARENA_GET_REWARD_NOTICE, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_HISTORY_PARTY_DETAILS",get_PK_GRAND_ARENA_GET_HISTORY_PARTY_DETAILS, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_DAILY_RANKING_REWARD",get_PK_GRAND_ARENA_GET_DAILY_RANKING_REWARD, null,false);
		addMember(l,"PK_GRAND_ARENA_GET_GROUP_LIST",get_PK_GRAND_ARENA_GET_GROUP_LIST, null,false);
		addMember(l,"PK_GRAND_ARENA_MOVE_GROUP",get_PK_GRAND_ARENA_MOVE_GROUP, null,false);
		addMember(l,"PK_GRAND_ARENA_HISTORY_BATTLE_DETAILS",get_PK_GRAND_ARENA_HISTORY_BATTLE_DETAILS, null,false);
		// PK_CHARACTER_RANKING and its one suffixed key form a separate run from PK_RANKING. Both
		// are flat keys on the type.
		addMember(l,"PK_CHARACTER_RANKING",get_PK_CHARACTER_RANKING, null,false);
		addMember(l,"PK_CHARACTER_RANKING_GET_RANKING",get_PK_CHARACTER_RANKING_GET_RANKING, null,false);
		addMember(l,"PK_LANDING_PAGE",get_PK_LANDING_PAGE, null,false);
		addMember(l,"PK_LANDING_PAGE_LOAD",get_PK_LANDING_PAGE_LOAD, null,false);
		addMember(l,"PK_LANDING_PAGE_FLUSH_BANNER_BADGES",get_PK_LANDING_PAGE_FLUSH_BANNER_BADGES, null,false);
		// PK_CONNECT_BATTLE group, the largest in the list. It mixes request names with names
		// ending in _NOTIFICATION. To Lua they are all the same kind of entry, a static read-only
		// field, and the suffix is simply part of the string.
		addMember(l,"PK_CONNECT_BATTLE",get_PK_CONNECT_BATTLE, null,false);
		addMember(l,"PK_CONNECT_BATTLE_DISTRIBUTE_SERVER",get_PK_CONNECT_BATTLE_DISTRIBUTE_SERVER, null,false);
		addMember(l,"PK_CONNECT_BATTLE_INFO",get_PK_CONNECT_BATTLE_INFO, null,false);
		addMember(l,"PK_CONNECT_BATTLE_RESERVE",get_PK_CONNECT_BATTLE_RESERVE, null,false);
		addMember(l,"PK_CONNECT_BATTLE_RESERVE_CANCEL",get_PK_CONNECT_BATTLE_RESERVE_CANCEL, null,false);
		addMember(l,"PK_CONNECT_BATTLE_RESERVE_FIXING",get_PK_CONNECT_BATTLE_RESERVE_FIXING, null,false);
		addMember(l,"PK_CONNECT_BATTLE_CREATE_ROOM",get_PK_CONNECT_BATTLE_CREATE_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_START",get_PK_CONNECT_BATTLE_START, null,false);
		addMember(l,"PK_CONNECT_BATTLE_JOIN_ROOM",get_PK_CONNECT_BATTLE_JOIN_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_JOIN_START",get_PK_CONNECT_BATTLE_JOIN_START, null,false);
		addMember(l,"PK_CONNECT_BATTLE_REJOIN_START",get_PK_CONNECT_BATTLE_REJOIN_START, null,false);
		addMember(l,"PK_CONNECT_BATTLE_ULTIMATE",get_PK_CONNECT_BATTLE_ULTIMATE, null,false);
		addMember(l,"PK_CONNECT_BATTLE_BRIDGE",get_PK_CONNECT_BATTLE_BRIDGE, null,false);
		addMember(l,"PK_CONNECT_BATTLE_LEAVE_ROOM",get_PK_CONNECT_BATTLE_LEAVE_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_FINISH_TIME_INTERVAL",get_PK_CONNECT_BATTLE_FINISH_TIME_INTERVAL, null,false);
		addMember(l,"PK_CONNECT_BATTLE_EMOJI",get_PK_CONNECT_BATTLE_EMOJI, null,false);
		addMember(l,"PK_CONNECT_BATTLE_JOIN_NOTIFICATION",get_PK_CONNECT_BATTLE_JOIN_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_LEAVE_ROOM_NOTIFICATION",get_PK_CONNECT_BATTLE_LEAVE_ROOM_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_CHANGE_MASTER_NOTIFICATION",get_PK_CONNECT_BATTLE_CHANGE_MASTER_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_TIME_INTERVAL_FINISH_NOTIFICATION",get_PK_CONNECT_BATTLE_TIME_INTERVAL_FINISH_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_FINISH_NOTIFICATION",get_PK_CONNECT_BATTLE_FINISH_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_EMOJI_NOTIFICATION",get_PK_CONNECT_BATTLE_EMOJI_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_BOSS_TRANS_NOTIFICATION",get_PK_CONNECT_BATTLE_BOSS_TRANS_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_BREAK_NOTIFICATION",get_PK_CONNECT_BATTLE_BREAK_NOTIFICATION, null,false);
		// The two _DEBUG_ keys sit in the middle of the connect battle run and are registered
		// under the same terms as their neighbours.
		addMember(l,"PK_CONNECT_BATTLE_DEBUG_ROOM_INFO",get_PK_CONNECT_BATTLE_DEBUG_ROOM_INFO, null,false);
		addMember(l,"PK_CONNECT_BATTLE_DEBUG_REMOVE_ROOM",get_PK_CONNECT_BATTLE_DEBUG_REMOVE_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SUDDEN_START",get_PK_CONNECT_BATTLE_SUDDEN_START, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SEND_READY",get_PK_CONNECT_BATTLE_SEND_READY, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SEND_READY_NOTIFICATION",get_PK_CONNECT_BATTLE_SEND_READY_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SYNC_NOTIFICATION",get_PK_CONNECT_BATTLE_SYNC_NOTIFICATION, null,false);
		addMember(l,"PK_CONNECT_BATTLE_REQUEST_SYNC",get_PK_CONNECT_BATTLE_REQUEST_SYNC, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SYNC_JOIN",get_PK_CONNECT_BATTLE_SYNC_JOIN, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SYNC_ENEMIES",get_PK_CONNECT_BATTLE_SYNC_ENEMIES, null,false);
		addMember(l,"PK_CONNECT_BATTLE_SYNC_ENEMIES_HP",get_PK_CONNECT_BATTLE_SYNC_ENEMIES_HP, null,false);
		// PK_CONNECT_BATTLE_UI starts a sub-run inside the group. It is a key itself, and the
		// PK_CONNECT_BATTLE_UI_ keys after it are still flat names on the type. For example, a
		// script reads Saga.PacketConst.PK_CONNECT_BATTLE_UI_HISTORY directly, not as a field of
		// PK_CONNECT_BATTLE_UI.
		addMember(l,"PK_CONNECT_BATTLE_UI",get_PK_CONNECT_BATTLE_UI, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_MATCHING_ROOM",get_PK_CONNECT_BATTLE_UI_MATCHING_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_HISTORY",get_PK_CONNECT_BATTLE_UI_HISTORY, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_HISTORY_DETAIL",get_PK_CONNECT_BATTLE_UI_HISTORY_DETAIL, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_RESULT",get_PK_CONNECT_BATTLE_UI_RESULT, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_GET_REQUEST_LIST",get_PK_CONNECT_BATTLE_UI_GET_REQUEST_LIST, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_HISTORY_DETAIL_RESULT",get_PK_CONNECT_BATTLE_UI_HISTORY_DETAIL_RESULT, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_GET_ROOM_LIST",get_PK_CONNECT_BATTLE_UI_GET_ROOM_LIST, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_GET_RECONNECT_INFO",get_PK_CONNECT_BATTLE_UI_GET_RECONNECT_INFO, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL",get_PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_DETAIL",get_PK_CONNECT_BATTLE_UI_DETAIL, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM",get_PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM, null,false);
		addMember(l,"PK_CONNECT_BATTLE_UI_NOTIFICATION",get_PK_CONNECT_BATTLE_UI_NOTIFICATION, null,false);
		// PK_TOWER group. Its PK_TOWER_DEBUG_ keys are mixed in with the ordinary ones, and the
		// run ends with PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME after the last of them. Finding a
		// name here means searching the whole run rather than relying on suffix order.
		addMember(l,"PK_TOWER",get_PK_TOWER, null,false);
		addMember(l,"PK_TOWER_TOP",get_PK_TOWER_TOP, null,false);
		addMember(l,"PK_TOWER_RETRY",get_PK_TOWER_RETRY, null,false);
		addMember(l,"PK_TOWER_FLOOR_DETAIL_INFO",get_PK_TOWER_FLOOR_DETAIL_INFO, null,false);
		addMember(l,"PK_TOWER_REWARD_DETAIL_INFO",get_PK_TOWER_REWARD_DETAIL_INFO, null,false);
		addMember(l,"PK_TOWER_BATTLE_START",get_PK_TOWER_BATTLE_START, null,false);
		addMember(l,"PK_TOWER_BATTLE_END",get_PK_TOWER_BATTLE_END, null,false);
		addMember(l,"PK_TOWER_GET_REWARD",get_PK_TOWER_GET_REWARD, null,false);
		addMember(l,"PK_TOWER_RECOVER_ALL_CHARACTERS",get_PK_TOWER_RECOVER_ALL_CHARACTERS, null,false);
		addMember(l,"PK_TOWER_GET_RENTAL_CHARACTERS",get_PK_TOWER_GET_RENTAL_CHARACTERS, null,false);
		addMember(l,"PK_TOWER_RENTAL_COMMIT",get_PK_TOWER_RENTAL_COMMIT, null,false);
		addMember(l,"PK_TOWER_GET_REST_RETRY_TIME",get_PK_TOWER_GET_REST_RETRY_TIME, null,false);
		addMember(l,"PK_TOWER_GET_REST_RECOVER_TIME",get_PK_TOWER_GET_REST_RECOVER_TIME, null,false);
		addMember(l,"PK_TOWER_DEBUG_RESET_RETRY_TIME",get_PK_TOWER_DEBUG_RESET_RETRY_TIME, null,false);
		addMember(l,"PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME",get_PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME, null,false);
		addMember(l,"PK_TOWER_DEBUG_ADVANCE_PROGRESS",get_PK_TOWER_DEBUG_ADVANCE_PROGRESS, null,false);
		addMember(l,"PK_TOWER_DEBUG_ALL_RESET",get_PK_TOWER_DEBUG_ALL_RESET, null,false);
		addMember(l,"PK_TOWER_OPEN_TREASURE_CHEST",get_PK_TOWER_OPEN_TREASURE_CHEST, null,false);
		addMember(l,"PK_TOWER_INSTANT_OPEN_TREASURE_CHEST",get_PK_TOWER_INSTANT_OPEN_TREASURE_CHEST, null,false);
		addMember(l,"PK_TOWER_REMOVE_TREASURE_CHEST",get_PK_TOWER_REMOVE_TREASURE_CHEST, null,false);
		addMember(l,"PK_TOWER_DEBUG_LOT_TREASURE_CHEST",get_PK_TOWER_DEBUG_LOT_TREASURE_CHEST, null,false);
		addMember(l,"PK_TOWER_DEBUG_ADVANCE_AREA",get_PK_TOWER_DEBUG_ADVANCE_AREA, null,false);
		addMember(l,"PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME",get_PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME, null,false);
		// PK_SCENARIO_QUEST group. Its two _DEBUG_ keys come last in the run and are registered
		// like the rest.
		addMember(l,"PK_SCENARIO_QUEST",get_PK_SCENARIO_QUEST, null,false);
		addMember(l,"PK_SCENARIO_QUEST_MAP_INFO",get_PK_SCENARIO_QUEST_MAP_INFO, null,false);
		addMember(l,"PK_SCENARIO_QUEST_DETAIL_INFO",get_PK_SCENARIO_QUEST_DETAIL_INFO, null,false);
		addMember(l,"PK_SCENARIO_QUEST_START",get_PK_SCENARIO_QUEST_START, null,false);
		addMember(l,"PK_SCENARIO_QUEST_END",get_PK_SCENARIO_QUEST_END, null,false);
		addMember(l,"PK_SCENARIO_QUEST_STORY_END",get_PK_SCENARIO_QUEST_STORY_END, null,false);
		addMember(l,"PK_SCENARIO_QUEST_CHAPTER_LIST",get_PK_SCENARIO_QUEST_CHAPTER_LIST, null,false);
		addMember(l,"PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST",get_PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST, null,false);
		addMember(l,"PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER",get_PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER, null,false);
		// PK_EVENT_SUMMARY group. PK_EVENT_SUMMARY_GET_RANKING_REWARD and
		// PK_EVENT_SUMMARY_SEND_RANKING_REWARD differ only in the verb, and each has its own
		// getter.
		addMember(l,"PK_EVENT_SUMMARY",get_PK_EVENT_SUMMARY, null,false);
		addMember(l,"PK_EVENT_SUMMARY_INFO",get_PK_EVENT_SUMMARY_INFO, null,false);
		addMember(l,"PK_EVENT_SUMMARY_TOP",get_PK_EVENT_SUMMARY_TOP, null,false);
		addMember(l,"PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG",get_PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG, null,false);
		addMember(l,"PK_EVENT_SUMMARY_RANKING_HISTORY",get_PK_EVENT_SUMMARY_RANKING_HISTORY, null,false);
		addMember(l,"PK_EVENT_SUMMARY_GET_RANKING_REWARD",get_PK_EVENT_SUMMARY_GET_RANKING_REWARD, null,false);
		addMember(l,"PK_EVENT_SUMMARY_SEND_RANKING_REWARD",get_PK_EVENT_SUMMARY_SEND_RANKING_REWARD, null,false);
		// The PK_GUILD_BATTLE group begins with PK_GUILD, like the PK_GUILD group above. A read of
		// PK_GUILD_BATTLE gets this entry and nothing from the guild group, because lookup matches
		// the whole key.
		addMember(l,"PK_GUILD_BATTLE",get_PK_GUILD_BATTLE, null,false);
		addMember(l,"PK_GUILD_BATTLE_INFO",get_PK_GUILD_BATTLE_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_MATCHING",get_PK_GUILD_BATTLE_MATCHING, null,false);
		addMember(l,"PK_GUILD_BATTLE_START",get_PK_GUILD_BATTLE_START, null,false);
		addMember(l,"PK_GUILD_BATTLE_STARTED_CONFIRM",get_PK_GUILD_BATTLE_STARTED_CONFIRM, null,false);
		addMember(l,"PK_GUILD_BATTLE_WIN",get_PK_GUILD_BATTLE_WIN, null,false);
		addMember(l,"PK_GUILD_BATTLE_ENDED_CONFIRM",get_PK_GUILD_BATTLE_ENDED_CONFIRM, null,false);
		addMember(l,"PK_GUILD_BATTLE_GIVE_UP",get_PK_GUILD_BATTLE_GIVE_UP, null,false);
		addMember(l,"PK_GUILD_BATTLE_SCOUT_MAP_VIEW_INFO",get_PK_GUILD_BATTLE_SCOUT_MAP_VIEW_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_OWN_MAP_VIEW_INFO",get_PK_GUILD_BATTLE_OWN_MAP_VIEW_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_SET_OWN_MAP",get_PK_GUILD_BATTLE_SET_OWN_MAP, null,false);
		addMember(l,"PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO",get_PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_OWN_MEMBER_LIST",get_PK_GUILD_BATTLE_OWN_MEMBER_LIST, null,false);
		addMember(l,"PK_GUILD_BATTLE_PLAYER_PARTY_INFO",get_PK_GUILD_BATTLE_PLAYER_PARTY_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_GET_ATTACK_PLAYER_INFO",get_PK_GUILD_BATTLE_GET_ATTACK_PLAYER_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_BATTLE_DETAIL",get_PK_GUILD_BATTLE_BATTLE_DETAIL, null,false);
		// PK_GUILD_BATTLE_BATTLE_START contains BATTLE twice as written. It and
		// PK_GUILD_BATTLE_START are two different entries, so dropping one BATTLE from a script's
		// key reaches the other.
		addMember(l,"PK_GUILD_BATTLE_BATTLE_START",get_PK_GUILD_BATTLE_BATTLE_START, null,false);
		addMember(l,"PK_GUILD_BATTLE_BATTLE_END",get_PK_GUILD_BATTLE_BATTLE_END, null,false);
		addMember(l,"PK_GUILD_BATTLE_WALL_DETAIL",get_PK_GUILD_BATTLE_WALL_DETAIL, null,false);
		addMember(l,"PK_GUILD_BATTLE_WALL_ATTACK",get_PK_GUILD_BATTLE_WALL_ATTACK, null,false);
		addMember(l,"PK_GUILD_BATTLE_KING_INFO",get_PK_GUILD_BATTLE_KING_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_KING_DETAIL",get_PK_GUILD_BATTLE_KING_DETAIL, null,false);
		addMember(l,"PK_GUILD_BATTLE_KING_BATTLE_START",get_PK_GUILD_BATTLE_KING_BATTLE_START, null,false);
		addMember(l,"PK_GUILD_BATTLE_KING_BATTLE_END",get_PK_GUILD_BATTLE_KING_BATTLE_END, null,false);
		addMember(l,"PK_GUILD_BATTLE_SKILL_LIST",get_PK_GUILD_BATTLE_SKILL_LIST, null,false);
		addMember(l,"PK_GUILD_BATTLE_SKILL_OPEN_CLOUD",get_PK_GUILD_BATTLE_SKILL_OPEN_CLOUD, null,false);
		addMember(l,"PK_GUILD_BATTLE_SKILL_RECOVER_AP",get_PK_GUILD_BATTLE_SKILL_RECOVER_AP, null,false);
		addMember(l,"PK_GUILD_BATTLE_SKILL_RECOVER_ALL_CHARACTERS",get_PK_GUILD_BATTLE_SKILL_RECOVER_ALL_CHARACTERS, null,false);
		addMember(l,"PK_GUILD_BATTLE_GET_ACTIVITY",get_PK_GUILD_BATTLE_GET_ACTIVITY, null,false);
		addMember(l,"PK_GUILD_BATTLE_HISTORY",get_PK_GUILD_BATTLE_HISTORY, null,false);
		addMember(l,"PK_GUILD_BATTLE_HISTORY_DETAIL",get_PK_GUILD_BATTLE_HISTORY_DETAIL, null,false);
		addMember(l,"PK_GUILD_BATTLE_ATTACK_HISTORY",get_PK_GUILD_BATTLE_ATTACK_HISTORY, null,false);
		addMember(l,"PK_GUILD_BATTLE_HISTORY_REPLAY",get_PK_GUILD_BATTLE_HISTORY_REPLAY, null,false);
		addMember(l,"PK_GUILD_BATTLE_HISTORY_REPLAY_INFO",get_PK_GUILD_BATTLE_HISTORY_REPLAY_INFO, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_SET_SKILL_POINT",get_PK_GUILD_BATTLE_DEBUG_SET_SKILL_POINT, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_ADD_GUILD_BATTLE_RANK_POINT",get_PK_GUILD_BATTLE_DEBUG_ADD_GUILD_BATTLE_RANK_POINT, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_SET_BATTLE_START_REST_TIME",get_PK_GUILD_BATTLE_DEBUG_SET_BATTLE_START_REST_TIME, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_RESET_BATTLE_JOIN_LIMIT",get_PK_GUILD_BATTLE_DEBUG_RESET_BATTLE_JOIN_LIMIT, null,false);
		addMember(l,"PK_GUILD_BATTLE_SKILL_THROW_STONE",get_PK_GUILD_BATTLE_SKILL_THROW_STONE, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_START",get_PK_GUILD_BATTLE_DEBUG_START, null,false);
		addMember(l,"PK_GUILD_BATTLE_DEBUG_ALL_OPEN_CLOUD",get_PK_GUILD_BATTLE_DEBUG_ALL_OPEN_CLOUD, null,false);
		// PK_GUILD_BATTLE_NOTIFICATION heads a sub-run of keys ending in _NOTIFICATION. They
		// remain part of the same flat set of names on the type.
		addMember(l,"PK_GUILD_BATTLE_NOTIFICATION",get_PK_GUILD_BATTLE_NOTIFICATION, null,false);
		addMember(l,"PK_GUILD_BATTLE_START_NOTIFICATION",get_PK_GUILD_BATTLE_START_NOTIFICATION, null,false);
		addMember(l,"PK_GUILD_BATTLE_END_NOTIFICATION",get_PK_GUILD_BATTLE_END_NOTIFICATION, null,false);
		addMember(l,"PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION",get_PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION, null,false);
		addMember(l,"PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION",get_PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION, null,false);
		addMember(l,"PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION",get_PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION, null,false);
		// PK_GUILD_BATTLE_SYSTEM heads another sub-run of four keys. Like every entry here, each
		// is read by its full name.
		addMember(l,"PK_GUILD_BATTLE_SYSTEM",get_PK_GUILD_BATTLE_SYSTEM, null,false);
		addMember(l,"PK_GUILD_BATTLE_SYSTEM_MEMBER_JOIN",get_PK_GUILD_BATTLE_SYSTEM_MEMBER_JOIN, null,false);
		addMember(l,"PK_GUILD_BATTLE_SYSTEM_MEMBER_LEFT",get_PK_GUILD_BATTLE_SYSTEM_MEMBER_LEFT, null,false);
		addMember(l,"PK_GUILD_BATTLE_SYSTEM_GUILD_BREAK_UP",get_PK_GUILD_BATTLE_SYSTEM_GUILD_BREAK_UP, null,false);
		addMember(l,"PK_GUILD_BATTLE_SYSTEM_LOAD_CHECK",get_PK_GUILD_BATTLE_SYSTEM_LOAD_CHECK, null,false);
		// The PK_LOCKED_QUEST group holds the bare key plus five suffixed ones, all registered as
		// static read-only entries.
		addMember(l,"PK_LOCKED_QUEST",get_PK_LOCKED_QUEST, null,false);
		addMember(l,"PK_LOCKED_QUEST_INFO",get_PK_LOCKED_QUEST_INFO, null,false);
		addMember(l,"PK_LOCKED_QUEST_DIFFICULTY_LEVEL",get_PK_LOCKED_QUEST_DIFFICULTY_LEVEL, null,false);
		addMember(l,"PK_LOCKED_QUEST_DETAIL_INFO",get_PK_LOCKED_QUEST_DETAIL_INFO, null,false);
		addMember(l,"PK_LOCKED_QUEST_START",get_PK_LOCKED_QUEST_START, null,false);
		addMember(l,"PK_LOCKED_QUEST_END",get_PK_LOCKED_QUEST_END, null,false);
		addMember(l,"PK_SELECT_TICKET",get_PK_SELECT_TICKET, null,false);
		addMember(l,"PK_SELECT_TICKET_GET_LIST",get_PK_SELECT_TICKET_GET_LIST, null,false);
		addMember(l,"PK_SELECT_TICKET_GET_ITEM_DETAIL",get_PK_SELECT_TICKET_GET_ITEM_DETAIL, null,false);
		addMember(l,"PK_SELECT_TICKET_CONSUME",get_PK_SELECT_TICKET_CONSUME, null,false);
		// PK_MISSION_EVENT group. PK_MISSION_EVENT_REWARD_GET and
		// PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID are separate keys, although one name
		// contains the other.
		addMember(l,"PK_MISSION_EVENT",get_PK_MISSION_EVENT, null,false);
		addMember(l,"PK_MISSION_EVENT_INFO",get_PK_MISSION_EVENT_INFO, null,false);
		addMember(l,"PK_MISSION_EVENT_TAB",get_PK_MISSION_EVENT_TAB, null,false);
		addMember(l,"PK_MISSION_EVENT_LIST",get_PK_MISSION_EVENT_LIST, null,false);
		addMember(l,"PK_MISSION_EVENT_REWARD_GET",get_PK_MISSION_EVENT_REWARD_GET, null,false);
		addMember(l,"PK_MISSION_EVENT_DEBUG_ALL_CLEAR",get_PK_MISSION_EVENT_DEBUG_ALL_CLEAR, null,false);
		addMember(l,"PK_MISSION_EVENT_DEBUG_RESET",get_PK_MISSION_EVENT_DEBUG_RESET, null,false);
		addMember(l,"PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID",get_PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID, null,false);
		addMember(l,"PK_LOG",get_PK_LOG, null,false);
		addMember(l,"PK_LOG_QUEST_BATTLE",get_PK_LOG_QUEST_BATTLE, null,false);
		addMember(l,"PK_LOG_ARENA_BATTLE",get_PK_LOG_ARENA_BATTLE, null,false);
		addMember(l,"PK_LOG_TOWER_BATTLE",get_PK_LOG_TOWER_BATTLE, null,false);
		addMember(l,"PK_LOG_GRAND_ARENA_BATTLE",get_PK_LOG_GRAND_ARENA_BATTLE, null,false);
		// PK_ADMIN group. From here on, PK_ADMIN_ and PK_SYSTEM_ADMIN_ keys often come in pairs,
		// for example PK_ADMIN_RELOAD_MASTER followed by PK_SYSTEM_ADMIN_RELOAD_MASTER. Each half
		// of a pair is its own key with its own getter, and neither is derived from the other.
		addMember(l,"PK_ADMIN",get_PK_ADMIN, null,false);
		addMember(l,"PK_ADMIN_GET_SERVER_STATUS",get_PK_ADMIN_GET_SERVER_STATUS, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_GET_SERVER_STATUS",get_PK_SYSTEM_ADMIN_GET_SERVER_STATUS, null,false);
		addMember(l,"PK_ADMIN_RELOAD_ALL_MASTER",get_PK_ADMIN_RELOAD_ALL_MASTER, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_RELOAD_ALL_MASTER",get_PK_SYSTEM_ADMIN_RELOAD_ALL_MASTER, null,false);
		addMember(l,"PK_ADMIN_RELOAD_MASTER",get_PK_ADMIN_RELOAD_MASTER, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_RELOAD_MASTER",get_PK_SYSTEM_ADMIN_RELOAD_MASTER, null,false);
		addMember(l,"PK_ADMIN_CHECK_AND_INIT_REDIS",get_PK_ADMIN_CHECK_AND_INIT_REDIS, null,false);
		addMember(l,"PK_ADMIN_GET_MASTER_RECORD",get_PK_ADMIN_GET_MASTER_RECORD, null,false);
		addMember(l,"PK_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS",get_PK_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS",get_PK_SYSTEM_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS, null,false);
		addMember(l,"PK_ADMIN_GET_ON_MEMORY_MASTER",get_PK_ADMIN_GET_ON_MEMORY_MASTER, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_GET_ON_MEMORY_MASTER",get_PK_SYSTEM_ADMIN_GET_ON_MEMORY_MASTER, null,false);
		// These PK_CHAT_REST_ keys sit among the admin entries but begin with PK_CHAT. Their place
		// in the list does not affect how a script reads them.
		addMember(l,"PK_CHAT_REST_SEARCH_USER",get_PK_CHAT_REST_SEARCH_USER, null,false);
		addMember(l,"PK_CHAT_REST_UPDATE_USER",get_PK_CHAT_REST_UPDATE_USER, null,false);
		addMember(l,"PK_CHAT_REST_RETRIEVE_ROOMS",get_PK_CHAT_REST_RETRIEVE_ROOMS, null,false);
		addMember(l,"PK_CHAT_REST_CREATE_WORLD_ROOMS",get_PK_CHAT_REST_CREATE_WORLD_ROOMS, null,false);
		addMember(l,"PK_CHAT_REST_CREATE_ROOM",get_PK_CHAT_REST_CREATE_ROOM, null,false);
		addMember(l,"PK_CHAT_REST_DELETE_ROOM",get_PK_CHAT_REST_DELETE_ROOM, null,false);
		// PK_ADMIN_CHANGE_SERVER_STATES is followed by PK_SYSTEM_ADMIN_UPDATE_SERVER_STATUS, and
		// the two names differ in more than their prefix. Replacing PK_ADMIN_ with
		// PK_SYSTEM_ADMIN_ here would give PK_SYSTEM_ADMIN_CHANGE_SERVER_STATES, which is not
		// registered.
		addMember(l,"PK_ADMIN_CHANGE_SERVER_STATES",get_PK_ADMIN_CHANGE_SERVER_STATES, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_UPDATE_SERVER_STATUS",get_PK_SYSTEM_ADMIN_UPDATE_SERVER_STATUS, null,false);
		addMember(l,"PK_ADMIN_GET_MAINTENANCE_INFO",get_PK_ADMIN_GET_MAINTENANCE_INFO, null,false);
		addMember(l,"PK_ADMIN_UPDATE_MAINTENANCE_INFO",get_PK_ADMIN_UPDATE_MAINTENANCE_INFO, null,false);
		// PK_ADMIN_NOTICE_REDEPLOY is followed by PK_SYSTEM_ADMIN_REDEPLOY, and
		// PK_ADMIN_NOTICE_MAINTENANCE_DISCONNECT by PK_SYSTEM_ADMIN_MAINTENANCE_DISCONNECT. In
		// both pairs the SYSTEM_ADMIN key has no NOTICE, so neither can be made from the other by
		// swapping prefixes.
		addMember(l,"PK_ADMIN_NOTICE_REDEPLOY",get_PK_ADMIN_NOTICE_REDEPLOY, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_REDEPLOY",get_PK_SYSTEM_ADMIN_REDEPLOY, null,false);
		addMember(l,"PK_ADMIN_NOTICE_MAINTENANCE_DISCONNECT",get_PK_ADMIN_NOTICE_MAINTENANCE_DISCONNECT, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_MAINTENANCE_DISCONNECT",get_PK_SYSTEM_ADMIN_MAINTENANCE_DISCONNECT, null,false);
		addMember(l,"PK_ADMIN_GET_CHARACTER_PARAMETERS",get_PK_ADMIN_GET_CHARACTER_PARAMETERS, null,false);
		addMember(l,"PK_ADMIN_NOTIFY_PRE_MAINTENANCE",get_PK_ADMIN_NOTIFY_PRE_MAINTENANCE, null,false);
		addMember(l,"PK_SYSTEM_ADMIN_NOTIFY_PRE_MAINTENANCE",get_PK_SYSTEM_ADMIN_NOTIFY_PRE_MAINTENANCE, null,false);
		// PK_SYSTEM_NOTIFY_SESSION_EXPIRED starts with PK_SYSTEM_ but not PK_SYSTEM_ADMIN_, and it
		// has no PK_ADMIN_ partner in this list.
		addMember(l,"PK_SYSTEM_NOTIFY_SESSION_EXPIRED",get_PK_SYSTEM_NOTIFY_SESSION_EXPIRED, null,false);
		// PK_BATCH group. PK_BATCH_CONTROLL is matched with exactly those letters.
		addMember(l,"PK_BATCH",get_PK_BATCH, null,false);
		addMember(l,"PK_BATCH_LIST",get_PK_BATCH_LIST, null,false);
		addMember(l,"PK_BATCH_CONTROLL",get_PK_BATCH_CONTROLL, null,false);
		addMember(l,"PK_BATCH_ADD",get_PK_BATCH_ADD, null,false);
		addMember(l,"PK_CLIENT",get_PK_CLIENT, null,false);
		addMember(l,"PK_CLIENT_CONNECT_SERVER",get_PK_CLIENT_CONNECT_SERVER, null,false);
		addMember(l,"PK_CLIENT_DISCONNECT_SERVER",get_PK_CLIENT_DISCONNECT_SERVER, null,false);
		// PK_DEBUG group, the longest run near the end. As with every other entry, nothing around
		// these calls limits when they are registered, so any script running on a state where reg
		// has run can read them.
		addMember(l,"PK_DEBUG",get_PK_DEBUG, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_ICON",get_PK_DEBUG_PLAYER_MODIFY_ICON, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_ICON_FRAME",get_PK_DEBUG_PLAYER_MODIFY_ICON_FRAME, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_LEVEL",get_PK_DEBUG_PLAYER_MODIFY_LEVEL, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_EXP",get_PK_DEBUG_PLAYER_MODIFY_EXP, null,false);
		addMember(l,"PK_DEBUG_PLAYER_RECOVER_STAMINA",get_PK_DEBUG_PLAYER_RECOVER_STAMINA, null,false);
		addMember(l,"PK_DEBUG_PLAYER_USE_UP_STAMINA",get_PK_DEBUG_PLAYER_USE_UP_STAMINA, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_MANA",get_PK_DEBUG_PLAYER_MODIFY_MANA, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_GEM_FREE",get_PK_DEBUG_PLAYER_MODIFY_GEM_FREE, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_GEM_PAID",get_PK_DEBUG_PLAYER_MODIFY_GEM_PAID, null,false);
		addMember(l,"PK_DEBUG_PLAYER_MODIFY_EXTEND_EQUIPMENT_MAX",get_PK_DEBUG_PLAYER_MODIFY_EXTEND_EQUIPMENT_MAX, null,false);
		// The PK_DEBUG_CHARACTER_, PK_DEBUG_EQUIPMENT_ and later PK_DEBUG_ sub-prefixes are part
		// of each key's text only. The binding builds no nested tables for them.
		addMember(l,"PK_DEBUG_CHARACTER_ADD_CHARACTER",get_PK_DEBUG_CHARACTER_ADD_CHARACTER, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_ADD_ALL_CHARACTERS",get_PK_DEBUG_CHARACTER_ADD_ALL_CHARACTERS, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_MODIFY_LEVEL",get_PK_DEBUG_CHARACTER_MODIFY_LEVEL, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_MODIFY_EXP",get_PK_DEBUG_CHARACTER_MODIFY_EXP, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_MODIFY_GRADE",get_PK_DEBUG_CHARACTER_MODIFY_GRADE, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_MODIFY_STAR",get_PK_DEBUG_CHARACTER_MODIFY_STAR, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_SET_FULL_PARAMETERS",get_PK_DEBUG_CHARACTER_SET_FULL_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_RESET_PARAMETERS",get_PK_DEBUG_CHARACTER_RESET_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_ADD_EQUIPMENT",get_PK_DEBUG_EQUIPMENT_ADD_EQUIPMENT, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_ADD_ALL_EQUIPMENTS",get_PK_DEBUG_EQUIPMENT_ADD_ALL_EQUIPMENTS, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_MODIFY_LEVEL",get_PK_DEBUG_EQUIPMENT_MODIFY_LEVEL, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_MODIFY_EXP",get_PK_DEBUG_EQUIPMENT_MODIFY_EXP, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_MODIFY_STAR",get_PK_DEBUG_EQUIPMENT_MODIFY_STAR, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_MODIFY_SKILL_LEVEL",get_PK_DEBUG_EQUIPMENT_MODIFY_SKILL_LEVEL, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_SET_FULL_PARAMETERS",get_PK_DEBUG_EQUIPMENT_SET_FULL_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_RESET_PARAMETERS",get_PK_DEBUG_EQUIPMENT_RESET_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_INBOX_REMOVE_ALL",get_PK_DEBUG_INBOX_REMOVE_ALL, null,false);
		addMember(l,"PK_DEBUG_QUEST_MODIFY_PROGRESS",get_PK_DEBUG_QUEST_MODIFY_PROGRESS, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_GET_PARAMETERS",get_PK_DEBUG_CHARACTER_GET_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_INBOX_SEND",get_PK_DEBUG_INBOX_SEND, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_GET_PARAMETERS",get_PK_DEBUG_EQUIPMENT_GET_PARAMETERS, null,false);
		addMember(l,"PK_DEBUG_TUTORIAL_CHARACTER_INIT",get_PK_DEBUG_TUTORIAL_CHARACTER_INIT, null,false);
		addMember(l,"PK_DEBUG_TUTORIAL_BLACKSMITH_INIT",get_PK_DEBUG_TUTORIAL_BLACKSMITH_INIT, null,false);
		addMember(l,"PK_DEBUG_INBOX_SEND_ALL_ORB",get_PK_DEBUG_INBOX_SEND_ALL_ORB, null,false);
		addMember(l,"PK_DEBUG_ARENA_UPDATE_MOVE_GROUP_TIME",get_PK_DEBUG_ARENA_UPDATE_MOVE_GROUP_TIME, null,false);
		addMember(l,"PK_DEBUG_CONNECT_BATTLE_INFO",get_PK_DEBUG_CONNECT_BATTLE_INFO, null,false);
		addMember(l,"PK_DEBUG_GRAND_ARENA_UPDATE_MOVE_GROUP_TIME",get_PK_DEBUG_GRAND_ARENA_UPDATE_MOVE_GROUP_TIME, null,false);
		addMember(l,"PK_DEBUG_GUILD_CALL_PLAYERS",get_PK_DEBUG_GUILD_CALL_PLAYERS, null,false);
		addMember(l,"PK_DEBUG_GUILD_LEVEL_UP",get_PK_DEBUG_GUILD_LEVEL_UP, null,false);
		addMember(l,"PK_DEBUG_GUILD_ADD_EXP_REDIS",get_PK_DEBUG_GUILD_ADD_EXP_REDIS, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_ADD_EVENT_CHARACTER",get_PK_DEBUG_CHARACTER_ADD_EVENT_CHARACTER, null,false);
		addMember(l,"PK_DEBUG_GACHA_PLAY",get_PK_DEBUG_GACHA_PLAY, null,false);
		addMember(l,"PK_DEBUG_ADD_ITEM",get_PK_DEBUG_ADD_ITEM, null,false);
		addMember(l,"PK_DEBUG_CALENDAR_LOGIN_BONUS_RESET",get_PK_DEBUG_CALENDAR_LOGIN_BONUS_RESET, null,false);
		addMember(l,"PK_DEBUG_CALENDAR_LOGIN_BONUS_NOT_RECEIVED",get_PK_DEBUG_CALENDAR_LOGIN_BONUS_NOT_RECEIVED, null,false);
		addMember(l,"PK_DEBUG_EQUIPMENT_GET_SKIN_EQUIPMENT_IDS",get_PK_DEBUG_EQUIPMENT_GET_SKIN_EQUIPMENT_IDS, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_RANKING_RESET",get_PK_DEBUG_CHARACTER_RANKING_RESET, null,false);
		addMember(l,"PK_DEBUG_CHARACTER_RANKING_ADD_COUNT",get_PK_DEBUG_CHARACTER_RANKING_ADD_COUNT, null,false);
		addMember(l,"PK_DEBUG_SET_SERVER_TIME",get_PK_DEBUG_SET_SERVER_TIME, null,false);
		// The PK_GSAFE group has three keys, including the bare prefix. PK_GSAFE_HERT_AUTH is read
		// with exactly that spelling.
		addMember(l,"PK_GSAFE",get_PK_GSAFE, null,false);
		addMember(l,"PK_GSAFE_KEY",get_PK_GSAFE_KEY, null,false);
		addMember(l,"PK_GSAFE_HERT_AUTH",get_PK_GSAFE_HERT_AUTH, null,false);
		// IGNORE_DEPLICATE_CHECK_TYPES is the only key in the list without the PK_ prefix. Code
		// that collects these members by filtering names on PK_ would miss it. It is registered as
		// a static read-only entry, exactly like the others.
		addMember(l,"IGNORE_DEPLICATE_CHECK_TYPES",get_IGNORE_DEPLICATE_CHECK_TYPES, null,false);
		// Closes the sequence once every addMember above has stored its entry, and binds the
		// prepared tables to typeof(Saga.PacketConst). The null in the middle means no constructor
		// function is passed. Scripts therefore get the static members registered above but no way
		// to create an instance of the type through this binding.
		createTypeMetatable(l,null, typeof(Saga.PacketConst));
	}
}
