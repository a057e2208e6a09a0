/*
 * Gives Lua scripts read-only access to fixed integer packet codes, one static getter per code,
 * for arena, ranking, landing page, connect battle and tower messages. Every getter here follows
 * the same Lua C function protocol: it reads nothing from the Lua stack, pushes one int literal
 * onto the stack of the state passed in, and returns 1. A caught exception becomes a Lua error and
 * the getter returns 0. The getters share no state, so Lua can call them in any order and as often
 * as it likes. The literals rise strictly through the file, and no two getters push the same
 * value.
 */
using System;
using SLua;
using LuaInterface;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// The attribute marks the static method as a native callback of the LuaCSFunction shape, int
	/// taking an IntPtr. On ahead-of-time compiled runtimes this is what lets native Lua code call
	/// into the managed method. Each getter keeps this attribute and keeps the same signature,
	/// static, one IntPtr argument and an int return; without them the getter could not be handed
	/// to the native side.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_REWARD(IntPtr l) {
		// The whole body sits in try so that a managed exception cannot unwind into the native Lua
		// caller. The catch turns it into a Lua error instead, which Lua code can handle with
		// pcall like any other script error.
		try {
			// The value is a compile-time literal rather than a computed or stored field, so
			// repeated calls from Lua always yield the same number. For example, reading this
			// getter twice gives 2907 both times, and no call changes what another getter returns.
			pushValue(l, 2907);
			// Under the Lua C function protocol the return value is the count of results left on
			// the stack. Returning 1 hands Lua exactly the one value pushed just above; a
			// different count would give the caller too many or too few values.
			return 1;
		}
		catch(Exception e) {
			// e.ToString() is used instead of e.Message, so the Lua error text carries the
			// exception type and its stack trace as well as the message, which is what shows up in
			// the Lua-side error.
			LuaDLL.luaL_error(l, e.ToString());
			// Returning 0 reports that this path leaves no results on the Lua stack, so it does
			// not claim a value that was never pushed.
			return 0;
		}
	}

	/// <summary>
	/// The grand arena codes in this file run as a consecutive block from 2907 to 2916, one per
	/// getter, with no gaps, and keep the pattern of the first getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_HISTORY_LIST(IntPtr l) {
		try {
			pushValue(l, 2908);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_REPLAY_DATA(IntPtr l) {
		try {
			pushValue(l, 2909);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The block is numbered by position: this getter pushes 2910, three above the first arena
	/// getter at 2907, and the other arena getters follow on in step.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_CHANGE_ARENA_GROUP(IntPtr l) {
		try {
			pushValue(l, 2910);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_REWARD_NOTICE(IntPtr l) {
		try {
			pushValue(l, 2911);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_HISTORY_PARTY_DETAILS(IntPtr l) {
		try {
			pushValue(l, 2912);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_DAILY_RANKING_REWARD(IntPtr l) {
		try {
			pushValue(l, 2913);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Two more consecutive codes follow here and just below, 2914 and 2915. The arena block then
	/// closes at 2916, after which the literals jump to 3000.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_GET_GROUP_LIST(IntPtr l) {
		try {
			pushValue(l, 2914);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_MOVE_GROUP(IntPtr l) {
		try {
			pushValue(l, 2915);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GRAND_ARENA_HISTORY_BATTLE_DETAILS(IntPtr l) {
		try {
			pushValue(l, 2916);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The character ranking pair uses 3000 and 3001, a separate hundred range from the arena
	/// block, so Lua code cannot infer one group's codes by adding to another's.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_RANKING(IntPtr l) {
		try {
			pushValue(l, 3000);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHARACTER_RANKING_GET_RANKING(IntPtr l) {
		try {
			pushValue(l, 3001);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The landing page codes occupy 3100 through 3102 with no gaps, in the same pattern.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LANDING_PAGE(IntPtr l) {
		try {
			pushValue(l, 3100);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LANDING_PAGE_LOAD(IntPtr l) {
		try {
			pushValue(l, 3101);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LANDING_PAGE_FLUSH_BANNER_BADGES(IntPtr l) {
		try {
			pushValue(l, 3102);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The connect battle group starts at 5000 and runs consecutively through 5023. After that its
	/// literals skip values, so the group cannot be walked as a continuous range.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE(IntPtr l) {
		try {
			pushValue(l, 5000);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_DISTRIBUTE_SERVER(IntPtr l) {
		try {
			pushValue(l, 5001);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_INFO(IntPtr l) {
		try {
			pushValue(l, 5002);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_RESERVE(IntPtr l) {
		try {
			pushValue(l, 5003);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_RESERVE_CANCEL(IntPtr l) {
		try {
			pushValue(l, 5004);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_RESERVE_FIXING(IntPtr l) {
		try {
			pushValue(l, 5005);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Room creation and battle start sit at 5006 and 5007. Like every getter here they only report
	/// the number and do not send anything themselves.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_CREATE_ROOM(IntPtr l) {
		try {
			pushValue(l, 5006);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_START(IntPtr l) {
		try {
			pushValue(l, 5007);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_JOIN_ROOM(IntPtr l) {
		try {
			pushValue(l, 5008);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_JOIN_START(IntPtr l) {
		try {
			pushValue(l, 5009);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_REJOIN_START(IntPtr l) {
		try {
			pushValue(l, 5010);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_ULTIMATE(IntPtr l) {
		try {
			pushValue(l, 5011);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_BRIDGE(IntPtr l) {
		try {
			pushValue(l, 5012);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_LEAVE_ROOM(IntPtr l) {
		try {
			pushValue(l, 5013);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_FINISH_TIME_INTERVAL(IntPtr l) {
		try {
			pushValue(l, 5014);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_EMOJI(IntPtr l) {
		try {
			pushValue(l, 5015);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Getters whose names end in NOTIFICATION start at 5016 and run through 5023, interleaved by
	/// number with no separate range of their own.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_JOIN_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5016);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_LEAVE_ROOM_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5017);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_CHANGE_MASTER_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5018);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_TIME_INTERVAL_FINISH_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5019);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_FINISH_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5020);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_EMOJI_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5021);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_BOSS_TRANS_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5022);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_BREAK_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5023);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// After 5023 the next literal pushed in this file is 5032, followed by 5033. No getter in this
	/// file pushes any value from 5024 to 5031.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_DEBUG_ROOM_INFO(IntPtr l) {
		try {
			pushValue(l, 5032);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_DEBUG_REMOVE_ROOM(IntPtr l) {
		try {
			pushValue(l, 5033);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The literal here is 5036, then 5038 and 5039 follow. Neither 5034, 5035 nor 5037 is pushed
	/// by any getter in this file.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SUDDEN_START(IntPtr l) {
		try {
			pushValue(l, 5036);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SEND_READY(IntPtr l) {
		try {
			pushValue(l, 5038);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SEND_READY_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5039);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The sync-related codes form a small consecutive run from 5043 to 5047, with the literal
	/// before it at 5039.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SYNC_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5043);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_REQUEST_SYNC(IntPtr l) {
		try {
			pushValue(l, 5044);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SYNC_JOIN(IntPtr l) {
		try {
			pushValue(l, 5045);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SYNC_ENEMIES(IntPtr l) {
		try {
			pushValue(l, 5046);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_SYNC_ENEMIES_HP(IntPtr l) {
		try {
			pushValue(l, 5047);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The battle UI codes begin a new range at 5500 and run consecutively to 5508. A code for a UI
	/// screen is therefore 500 above the start of the battle block at 5000, but the two ranges are
	/// not aligned value by value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI(IntPtr l) {
		try {
			pushValue(l, 5500);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_MATCHING_ROOM(IntPtr l) {
		try {
			pushValue(l, 5501);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_HISTORY(IntPtr l) {
		try {
			pushValue(l, 5502);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_HISTORY_DETAIL(IntPtr l) {
		try {
			pushValue(l, 5503);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_RESULT(IntPtr l) {
		try {
			pushValue(l, 5504);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_GET_REQUEST_LIST(IntPtr l) {
		try {
			pushValue(l, 5505);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_HISTORY_DETAIL_RESULT(IntPtr l) {
		try {
			pushValue(l, 5506);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_GET_ROOM_LIST(IntPtr l) {
		try {
			pushValue(l, 5507);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_GET_RECONNECT_INFO(IntPtr l) {
		try {
			pushValue(l, 5508);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// After 5508 the literals resume at 5511. No getter in this file pushes 5509 or 5510, and the
	/// range then runs on to 5514.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL(IntPtr l) {
		try {
			pushValue(l, 5511);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_DETAIL(IntPtr l) {
		try {
			pushValue(l, 5512);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM(IntPtr l) {
		try {
			pushValue(l, 5513);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// With 5514 this getter closes the UI range. The next literal is 6000, starting the tower
	/// range.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CONNECT_BATTLE_UI_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, 5514);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The tower codes run consecutively from 6000 to 6011 with no gaps; they are the highest
	/// values in this file.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER(IntPtr l) {
		try {
			pushValue(l, 6000);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_TOP(IntPtr l) {
		try {
			pushValue(l, 6001);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_RETRY(IntPtr l) {
		try {
			pushValue(l, 6002);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_FLOOR_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l, 6003);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_REWARD_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l, 6004);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Battle start and end are adjacent codes, 6005 and 6006. Each is exposed as its own getter,
	/// and reading one has no effect on the other.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_BATTLE_START(IntPtr l) {
		try {
			pushValue(l, 6005);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_BATTLE_END(IntPtr l) {
		try {
			pushValue(l, 6006);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_GET_REWARD(IntPtr l) {
		try {
			pushValue(l, 6007);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_RECOVER_ALL_CHARACTERS(IntPtr l) {
		try {
			pushValue(l, 6008);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_GET_RENTAL_CHARACTERS(IntPtr l) {
		try {
			pushValue(l, 6009);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_RENTAL_COMMIT(IntPtr l) {
		try {
			pushValue(l, 6010);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// The last getter pushes 6011. A new getter added after it has to keep the same shape: the
	/// attribute, a static int method taking the state pointer, one push, return 1, and the catch
	/// that raises a Lua error and returns 0.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_GET_REST_RETRY_TIME(IntPtr l) {
		try {
			pushValue(l, 6011);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
}
