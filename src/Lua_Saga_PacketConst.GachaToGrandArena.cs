/*
 * Hands the members of Saga.PacketConst to Lua scripts, one static getter per member. Each getter
 * ignores the Lua stack, pushes its one member with pushValue and returns 1. None calls checkSelf,
 * so no object or argument is needed to read a value. Each getter names its member directly, so
 * renaming or removing a member in Saga.PacketConst stops this file compiling until the matching
 * getter is changed.
 */
using System;
using SLua;
using LuaInterface;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// Each getter is marked as a LuaCSFunction callback so native Lua can call it. It receives
	/// only the Lua state pointer l, and its int result is the number of values it leaves for the
	/// caller.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GACHA_INFO(IntPtr l) {
		try {
			// pushValue is inherited from LuaObject, so it needs no class prefix here. The C#
			// compiler picks its overload from the declared type of the PacketConst member, so
			// changing that type in PacketConst can change what Lua receives.
			pushValue(l,Saga.PacketConst.PK_GACHA_INFO);
			// Exactly one value is pushed, so Lua sees one result no matter how many arguments the
			// script passed; the getter never reads them.
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			// Nothing is pushed on this path, so 0 results are reported.
			return 0;
		}
	}
	/// <summary>
	/// PK_GACHA_INFO and PK_GACHA_INFO_LIST are separate members. A script that wants the list
	/// value must call this getter, because nothing here derives one value from another.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GACHA_INFO_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GACHA_INFO_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Only PK_GACHA_ members are bound for the gacha prefix; there is no getter for a bare
	/// PK_GACHA, unlike every other prefix in this file.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GACHA_PLAY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GACHA_PLAY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// From PK_SHOP on, each prefix starts with its bare member and continues with its suffixed
	/// forms. A new getter follows the same pattern: copy one and change the member name in both
	/// the method name and the pushValue call.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SHOP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SHOP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_SHOP_INFO_TAB comes before PK_SHOP_INFO. The order of getters in this file does not
	/// affect any value pushed, since each getter reads only its own member.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SHOP_INFO_TAB(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SHOP_INFO_TAB);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SHOP_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SHOP_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SHOP_RESET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SHOP_RESET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SHOP_BUY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SHOP_BUY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOKEN(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TOKEN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_TOKEN_GET_TOKEN and PK_TOKEN_GET_TOKENS differ by one letter. Each getter pushes its own
	/// member, so calling the wrong one from Lua silently yields the other value, with no error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOKEN_GET_TOKEN(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TOKEN_GET_TOKEN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOKEN_GET_TOKENS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TOKEN_GET_TOKENS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_PURCHASE_PRODUCT_LIST and PK_PURCHASE_PRODUCT_PRICE_LIST are distinct members with
	/// overlapping names, and so are PK_PURCHASE_CONFIRM and PK_PURCHASE_LIST_CONFIRM. Check the
	/// full name before wiring one into a script.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_PRODUCT_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_PRODUCT_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_VALIDATE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_VALIDATE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_DEBUG(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_DEBUG);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_PRODUCT_PRICE_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_PRODUCT_PRICE_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_CONFIRM(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_CONFIRM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PURCHASE_LIST_CONFIRM(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_PURCHASE_LIST_CONFIRM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The PK_CRUSADE getters run from the bare member through PROGRESS_ALL, OPEN_TREASURE, START,
	/// END and RESET. The binding keeps no copy of any value and reads the member on every call.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE_PROGRESS_ALL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE_PROGRESS_ALL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE_OPEN_TREASURE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE_OPEN_TREASURE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE_END(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CRUSADE_RESET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CRUSADE_RESET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The PK_FRIEND prefix pairs single forms with list forms: FOLLOW and FOLLOW_LIST, SEARCH and
	/// SEARCH_LIST, BLOCK and BLOCK_LIST. Each is a separate member with its own getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_FOLLOW_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_FOLLOW_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_FRIEND_FOLLOWER_LIST differs from PK_FRIEND_FOLLOW_LIST by two letters. The getter must
	/// keep the member's exact spelling, or this file fails to compile.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_FOLLOWER_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_FOLLOWER_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_BLOCK_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_BLOCK_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_SEARCH_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_SEARCH_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_SEARCH(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_SEARCH);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_FOLLOW(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_FOLLOW);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_BLOCK(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_BLOCK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_FRIEND_GET_FOLLOW_COUNT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_FRIEND_GET_FOLLOW_COUNT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// No getter here touches Network or any session object; each one only reads PacketConst and
	/// pushes the value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_SET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_SET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_UNSET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_UNSET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_SETTING_CHARACTERS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_SETTING_CHARACTERS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_AVAILABLE_CHARACTERS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_AVAILABLE_CHARACTERS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_COMMIT_RENT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_COMMIT_RENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_RENTAL_GET_REWARD and PK_RENTAL_GET_REWARD_NOTICE are two separate members. The PK_ARENA
	/// prefix below has the same pair of suffixes on its own members.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_GET_REWARD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_GET_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RENTAL_GET_REWARD_NOTICE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RENTAL_GET_REWARD_NOTICE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_LOGIN_BONUS, PK_LOGIN_BONUS_GET_BONUS and the two CALENDAR members share the
	/// PK_LOGIN_BONUS prefix.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOGIN_BONUS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOGIN_BONUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOGIN_BONUS_GET_BONUS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOGIN_BONUS_GET_BONUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_BONUS_PLAY_TIME_RECORDING sits among the login bonus getters but does not share the
	/// PK_LOGIN_BONUS prefix, so a search by that prefix will not find it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BONUS_PLAY_TIME_RECORDING(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BONUS_PLAY_TIME_RECORDING);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOGIN_BONUS_CALENDAR_ENABLE_CATEGORY_IDS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOGIN_BONUS_CALENDAR_ENABLE_CATEGORY_IDS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOGIN_BONUS_CALENDAR_GET_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOGIN_BONUS_CALENDAR_GET_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_INBOX(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_INBOX);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_INBOX_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_INBOX_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_INBOX_GET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_INBOX_GET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_INBOX_COUNT_NOTICE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_INBOX_COUNT_NOTICE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_INBOX_CHANGE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_INBOX_CHANGE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_CHAT_INFO and PK_CHAT_ROOM_INFO are separate members, with PK_CHAT_CHANGE_WORLD_CHANNEL
	/// bound between them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_CHANGE_WORLD_CHANNEL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_ROOM_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_ROOM_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The equipment prefix is the largest block so far. ENHANCEMENT and ENHANCEMENT_INFO,
	/// EVOLUTION and EVOLUTION_INFO, and CAPACITY_EXTEND and CAPACITY_EXTEND_INFO are each pairs of
	/// distinct members.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_GET_ONE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_GET_ONE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_GET_ALL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_GET_ALL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_ENHANCEMENT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_ENHANCEMENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_EVOLUTION(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_EVOLUTION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_ENHANCEMENT_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_ENHANCEMENT_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_SELL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_SELL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_SET_FAVORITE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_SET_FAVORITE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_EVOLUTION_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_EVOLUTION_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_CAPACITY_EXTEND_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_CAPACITY_EXTEND(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_EQUIPMENT_MASTER and PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER both end in MASTER, but
	/// they are separate members with separate getters.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_INITIALIZE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_INITIALIZE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_SET_RENAME_SLOT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_SET_RENAME_SLOT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_EQUIPMENT_SET_GET_ALL and PK_EQUIPMENT_GET_ALL are different members. The extra SET in
	/// the name is the only thing that picks between them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EQUIPMENT_SET_GET_ALL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EQUIPMENT_SET_GET_ALL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Names such as BATTLE_START_CHECK, BATTLE_START, BATTLE_END and RESET_RIVAL recur under
	/// PK_GRAND_ARENA at the end of the file. The two sets are separate members of PacketConst.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_BATTLE_START_CHECK(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_BATTLE_START_CHECK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_BATTLE_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_BATTLE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_BATTLE_END(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_BATTLE_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_RESET_RIVAL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_RESET_RIVAL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// This member is spelled PK_ARENA_RESET_COOLDOWN_TIME, while the grand arena member is
	/// PK_GRAND_ARENA_RESET_COOL_DOWN_TIME. Each getter follows its own member's spelling exactly.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_RESET_COOLDOWN_TIME(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_RESET_COOLDOWN_TIME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_REWARD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_HISTORY_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_HISTORY_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_REPLAY_DATA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_REPLAY_DATA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_ARENA_CHANGE_ARENA_GROUP, PK_ARENA_GET_GROUP_LIST and PK_ARENA_MOVE_GROUP are three
	/// separate members. Their getters are not next to each other, so scan the whole prefix when
	/// looking for one.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_CHANGE_ARENA_GROUP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_CHANGE_ARENA_GROUP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_REWARD_NOTICE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_REWARD_NOTICE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_HISTORY_PARTY_DETAILS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_HISTORY_PARTY_DETAILS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_DAILY_RANKING_REWARD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_DAILY_RANKING_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_GET_GROUP_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_GET_GROUP_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ARENA_MOVE_GROUP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ARENA_MOVE_GROUP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The guild prefix has the most getters in this file, running from PK_GUILD to
	/// PK_GUILD_ENROLL_GUILDS.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_HOME(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_HOME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_SEARCH(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_SEARCH);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_GUILD_RECOMMAND is used as PacketConst spells it. The getter name has to match that
	/// spelling letter for letter, as does PK_GUILD_APRROVE_ENROLL further down.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_RECOMMAND(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_RECOMMAND);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_CREATE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_CREATE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_DETAIL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_UPDATE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_UPDATE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ENROLL appears in five member names: PK_GUILD_ENROLL, PK_GUILD_ENROLL_LIST,
	/// PK_GUILD_APRROVE_ENROLL, PK_GUILD_CANCEL_ENROLL and PK_GUILD_ENROLL_GUILDS. Each has its own
	/// getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_ENROLL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_ENROLL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_ENROLL_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_ENROLL_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_APRROVE_ENROLL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_APRROVE_ENROLL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_LEFT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_LEFT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_CHANGE_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_CHANGE_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_GIVE_ROLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_GIVE_ROLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_CHEER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_CHEER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_GET_REF_BOOK(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_GET_REF_BOOK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_CANCEL_ENROLL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_CANCEL_ENROLL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BREAK_UP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_BREAK_UP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_ENROLL_GUILDS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GUILD_ENROLL_GUILDS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_RANKING_GET_ARENA, PK_RANKING_GET_GRAND_ARENA, PK_RANKING_GET_GUILD and
	/// PK_RANKING_GET_GUILD_BATTLE overlap in name with other prefixes. None of those other
	/// prefixes' getters push these members.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_ARENA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_ARENA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_TOTAL_POWER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_TOTAL_POWER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_GUILD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_GUILD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_ROOKIE_POWER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_ROOKIE_POWER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_GRAND_ARENA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_GRAND_ARENA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_GUILD_BATTLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_GUILD_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_EVENT_SUMMARY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_EVENT_SUMMARY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_RANKING_GET_RANKING_TAB(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_RANKING_GET_RANKING_TAB);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_ZALTEVIK_ID and its four suffixed members are bound like the rest. The getters read only
	/// PacketConst and hold no token or user data of their own.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ZALTEVIK_ID(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ZALTEVIK_ID);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ZALTEVIK_ID_REGIST_USER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ZALTEVIK_ID_REGIST_USER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ZALTEVIK_ID_SYNC_USER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ZALTEVIK_ID_SYNC_USER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_EVENT, PK_EVENT_TOP and PK_EVENT_CHARA_QUEST are distinct from PK_EVENT_QUEST and its
	/// members further down, and from PK_CHARACTER_QUEST. The shared words in their names do not
	/// link them in this binding.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_TOP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_TOP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_CHARA_QUEST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_CHARA_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The tutorial getters push PK_TUTORIAL, PK_TUTORIAL_GET_PROGRESS and
	/// PK_TUTORIAL_SET_PROGRESS, each through the same single pushValue call.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TUTORIAL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TUTORIAL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TUTORIAL_GET_PROGRESS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TUTORIAL_GET_PROGRESS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TUTORIAL_SET_PROGRESS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_TUTORIAL_SET_PROGRESS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BANNER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BANNER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BANNER_TOP(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BANNER_TOP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_BANNER_ACTIVE_MASTERS_NOTICE ends in NOTICE like the reward notice members above. The
	/// suffix is only part of the name, and the getter treats it no differently.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BANNER_ACTIVE_MASTERS_NOTICE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BANNER_ACTIVE_MASTERS_NOTICE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_CHARACTER_QUEST and its INFO, MAP_INFO, GET_STAR_REWARD and START members form their own
	/// prefix, separate from PK_EVENT_CHARA_QUEST above.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_QUEST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHARACTER_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_QUEST_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHARACTER_QUEST_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_QUEST_MAP_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHARACTER_QUEST_MAP_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_QUEST_GET_STAR_REWARD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHARACTER_QUEST_GET_STAR_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_QUEST_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHARACTER_QUEST_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// CLEAR_IDS and CLEAR_IDS_NOTIFICATION, and REWARD_GET and REWARD_GET_BY_TAB_TYPE, are pairs
	/// in which one name extends the other. Pick the getter by its full name.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_CLEAR_IDS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_CLEAR_IDS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_REWARD_GET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_REWARD_GET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_CLEAR_IDS_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_CLEAR_IDS_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS belongs to the achievement prefix even though its name
	/// ends in LOGIN_BONUS. It is not among the PK_LOGIN_BONUS getters.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ACHIEVEMENT_REWARD_GET_BY_TAB_TYPE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ACHIEVEMENT_REWARD_GET_BY_TAB_TYPE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_DELIVERY and PK_DELIVERY_RECEIVE form the smallest prefix here, with two getters.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DELIVERY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DELIVERY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DELIVERY_RECEIVE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DELIVERY_RECEIVE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_QUEST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_QUEST_DIFFICULTY_LEVEL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_QUEST_DIFFICULTY_LEVEL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_QUEST_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_QUEST_DETAIL_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// PK_EVENT_QUEST_START, PK_CHARACTER_QUEST_START and PK_CRUSADE_START share the START suffix
	/// but are separate members, each pushed only by its own getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_QUEST_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_EVENT_QUEST_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The grand arena prefix closes the file and repeats some PK_ARENA suffixes. It has no getters
	/// for the arena history, reward or group members, so those names appear here only under
	/// PK_ARENA.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_GET_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_BATTLE_START_CHECK(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_BATTLE_START_CHECK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_BATTLE_START(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_BATTLE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_BATTLE_END(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_BATTLE_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_RESET_RIVAL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_RESET_RIVAL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_RESET_COOL_DOWN_TIME(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_GRAND_ARENA_RESET_COOL_DOWN_TIME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
}
