/*
 * Exposes a fixed set of integer codes to Lua scripts as read-only getters. Each static method is
 * a Lua C function that ignores its arguments, pushes one constant onto the Lua stack of state l,
 * and returns 1 to tell Lua one value was produced. The codes come in blocks by hundreds: 0–9,
 * 100–105, 200–218, 300–319, 400–404, 500–506, 600–608 and 700. Within each block, the getter with
 * no suffix carries the round number. The getters share no state, so they can be called in any
 * order and any number of times.
 */
using System;
using SLua;
using LuaInterface;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// MonoPInvokeCallback marks the method as a target for the LuaCSFunction delegate so native
	/// Lua code can call back into managed code. Under ahead-of-time compilation, static callbacks
	/// need this marking. Every getter below carries the same attribute for the same reason.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL(IntPtr l) {
		try {
			// Zero is a real code here, the first of the 0–9 block. In Lua, 0 is truthy, so a
			// script that tests this value with if treats it as present, like any other code.
			pushValue(l,0);
			// The return value is the count of results left on the Lua stack for the caller. It is
			// 1 to match the single push; a different count would make Lua read the wrong stack
			// slots as results.
			return 1;
		}
		catch(Exception e) {
			// Exception.ToString includes the exception type, message and stack trace, so the
			// Lua-side error text carries the full managed trace.
			LuaDLL.luaL_error(l,e.ToString());
			// Zero results are reported here, and this line is reached only if luaL_error hands
			// control back.
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_ERROR_NOTIFICATION(IntPtr l) {
		try {
			// The first block runs from 0 to 9 with no gaps, from get_PK_GENERAL to
			// get_PK_GENERAL_GET_SERVER_TIME.
			pushValue(l,1);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_ECHO(IntPtr l) {
		try {
			pushValue(l,2);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_HEART_BEAT(IntPtr l) {
		try {
			pushValue(l,3);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_CHECK_VERSION(IntPtr l) {
		try {
			pushValue(l,4);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_LINK_SESSION(IntPtr l) {
		try {
			pushValue(l,5);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_MAINTENANCE_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l,6);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_DISCONNECT_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l,7);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_PRE_MAINTENANCE_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l,8);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GENERAL_GET_SERVER_TIME(IntPtr l) {
		try {
			// 9 is the last value of the lowest block. The next getter jumps to 100, so 10 through
			// 99 are not assigned by this class.
			pushValue(l,9);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH(IntPtr l) {
		try {
			// The second block starts here. The pattern is that a base getter pushes a multiple of
			// 100 and its members count up from there. For example, get_PK_AUTH_HELLO is 100 + 1 =
			// 101.
			pushValue(l,100);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH_HELLO(IntPtr l) {
		try {
			pushValue(l,101);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH_KEY_EXCHANGE(IntPtr l) {
		try {
			pushValue(l,102);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH_INFORMATION(IntPtr l) {
		try {
			pushValue(l,103);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH_REAUTH(IntPtr l) {
		try {
			pushValue(l,104);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_AUTH_VERSION_CHECK(IntPtr l) {
		try {
			// 105 closes the 100 block after six codes. Values 106 to 199 are not assigned in this
			// class.
			pushValue(l,105);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER(IntPtr l) {
		try {
			// The 200 block runs from 200 to 218, which is nineteen codes.
			pushValue(l,200);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_INFO(IntPtr l) {
		try {
			pushValue(l,201);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHANGE_NAME(IntPtr l) {
		try {
			pushValue(l,202);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHANGE_COMMENT(IntPtr l) {
		try {
			pushValue(l,203);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHANGE_ICON(IntPtr l) {
		try {
			pushValue(l,204);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHANGE_ICON_FRAME(IntPtr l) {
		try {
			// The values are fixed literals in each method body. Reordering or moving the methods
			// in this class does not change any code a script receives.
			pushValue(l,205);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHECK_UNLOCK_FEATURE(IntPtr l) {
		try {
			pushValue(l,206);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL(IntPtr l) {
		try {
			// The _ALL variant gets its own code, 207, next to 206, rather than a flag argument,
			// since no getter here takes input.
			pushValue(l,207);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_OTHER_INFO(IntPtr l) {
		try {
			pushValue(l,208);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_RECOVERY_STAMINA(IntPtr l) {
		try {
			pushValue(l,209);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_RECOVERY_STAMINA_INFO(IntPtr l) {
		try {
			pushValue(l,210);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_GET_INFO_LATEST_TIME(IntPtr l) {
		try {
			// 211 and 212 form a get/set pair with adjacent codes; the set variant follows
			// immediately below.
			pushValue(l,211);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_SET_INFO_LATEST_TIME(IntPtr l) {
		try {
			pushValue(l,212);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_GET_RANDOM_NAME(IntPtr l) {
		try {
			pushValue(l,213);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_PROFILE(IntPtr l) {
		try {
			pushValue(l,214);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_GET_CONFIG(IntPtr l) {
		try {
			pushValue(l,215);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_CHANGE_CONFIG(IntPtr l) {
		try {
			pushValue(l,216);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_EXCHANGE_GEM(IntPtr l) {
		try {
			pushValue(l,217);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PLAYER_EXCHANGE_GEM_INFO(IntPtr l) {
		try {
			// 218 is the last code of the 200 block. The next getter jumps to 300.
			pushValue(l,218);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER(IntPtr l) {
		try {
			// The 300 block runs from 300 to 319. At twenty codes, it is the largest block in the
			// class.
			pushValue(l,300);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_GET_LIST(IntPtr l) {
		try {
			pushValue(l,301);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EQUIP(IntPtr l) {
		try {
			pushValue(l,302);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_GRADE_UP(IntPtr l) {
		try {
			pushValue(l,303);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EVOLUTION(IntPtr l) {
		try {
			pushValue(l,304);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_GET_COMBINE_ITEMS(IntPtr l) {
		try {
			pushValue(l,305);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_SET_ORB(IntPtr l) {
		try {
			pushValue(l,306);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_UNEQUIP(IntPtr l) {
		try {
			// Related actions are not always adjacent: equip is 302 and unequip is 307. A script
			// must use each getter rather than deriving one code from another by offset.
			pushValue(l,307);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EQUIPMENT_SORT_REPLACE(IntPtr l) {
		try {
			pushValue(l,308);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EQUIPMENT_REPLACE(IntPtr l) {
		try {
			pushValue(l,309);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_ENHANCE(IntPtr l) {
		try {
			pushValue(l,310);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_RELEASE(IntPtr l) {
		try {
			pushValue(l,311);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_ENEMY_INFO(IntPtr l) {
		try {
			pushValue(l,312);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_INITIALIZE(IntPtr l) {
		try {
			pushValue(l,313);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_AVAILABLE_QUEST(IntPtr l) {
		try {
			pushValue(l,314);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_SKIN_EQUIP(IntPtr l) {
		try {
			// 315 and 316 form an adjacent equip/unequip pair for skins, unlike the 302/307 pair
			// above.
			pushValue(l,315);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_SKIN_UNEQUIP(IntPtr l) {
		try {
			pushValue(l,316);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_GET_UNENHANCED_INFO(IntPtr l) {
		try {
			pushValue(l,317);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EQUIPMENT_RECOMMEND(IntPtr l) {
		try {
			pushValue(l,318);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_EQUIPMENT_UNSET_ALL(IntPtr l) {
		try {
			// 319 is the last code of the 300 block. The next getter jumps to 400.
			pushValue(l,319);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PARTY(IntPtr l) {
		try {
			// The 400 block is short, holding only the five codes 400 to 404.
			pushValue(l,400);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PARTY_SAVE(IntPtr l) {
		try {
			pushValue(l,401);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PARTY_GET(IntPtr l) {
		try {
			pushValue(l,402);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PARTY_SAVES(IntPtr l) {
		try {
			// The plural variant gets its own code: 403 after 401, and 404 after 402.
			pushValue(l,403);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_PARTY_GETS(IntPtr l) {
		try {
			pushValue(l,404);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM(IntPtr l) {
		try {
			// The 500 block runs from 500 to 506.
			pushValue(l,500);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_LIST(IntPtr l) {
		try {
			pushValue(l,501);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_COMBINE(IntPtr l) {
		try {
			pushValue(l,502);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_SELL(IntPtr l) {
		try {
			pushValue(l,503);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_LIST_BY_IDS(IntPtr l) {
		try {
			// The BY_IDS variants are 504 and 505. Each is a separate code from its plain form
			// (501 and 503), not a flag on it.
			pushValue(l,504);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_SELL_BY_IDS(IntPtr l) {
		try {
			pushValue(l,505);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ITEM_GET_ORB_MASTERS(IntPtr l) {
		try {
			pushValue(l,506);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST(IntPtr l) {
		try {
			// The 600 block runs from 600 to 608.
			pushValue(l,600);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_MAP_INFO(IntPtr l) {
		try {
			pushValue(l,601);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l,602);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_START(IntPtr l) {
		try {
			pushValue(l,603);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_END(IntPtr l) {
		try {
			pushValue(l,604);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_RAID(IntPtr l) {
		try {
			pushValue(l,605);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_RESET_PLAY_COUNT(IntPtr l) {
		try {
			pushValue(l,606);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_GET_STAR_REWARD(IntPtr l) {
		try {
			pushValue(l,607);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_QUEST_STORY_END(IntPtr l) {
		try {
			// 608 closes the 600 block.
			pushValue(l,608);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GACHA(IntPtr l) {
		// The same try/catch guard as every other getter turns a failed push into a Lua error.
		try {
			// 700 is the only code at or above 700 in this class, and this is the last getter, so
			// the 700 block has no members after its base.
			pushValue(l,700);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l,e.ToString());
			return 0;
		}
	}
}
