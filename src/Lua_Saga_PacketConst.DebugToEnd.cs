/*
 * Exposes packet identifier constants to Lua through static callbacks that have the LuaCSFunction
 * signature. Each getter receives a Lua state pointer, pushes one fixed value onto that state's
 * stack with pushValue, and returns 1, the number of results Lua takes from the stack. The getters
 * share no state and read no arguments, so they can be called in any order and as often as needed
 * with the same result. The debug identifiers lie in the 100008–100051 band and the three GSAFE
 * identifiers in the 10000000 band. The last getter forwards a field read from Saga.PacketConst
 * instead of a literal.
 */
using System;
using LuaInterface;
using SLua;
using Object = System.Object;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// MonoPInvokeCallback marks the static method as callable from native code, which
	/// ahead-of-time compiled Mono and IL2CPP builds require before the method can be handed to Lua
	/// as a C function pointer; every getter in this class carries it for the same reason.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_PLAYER_MODIFY_GEM_FREE(IntPtr l) {
		// The try block keeps a managed exception from unwinding across the native Lua boundary; a
		// failure in pushValue is instead reported to the script as a Lua error.
		try {
			// The int literal selects pushValue's integer overload, so Lua sees a plain number;
			// here a script reading this constant gets 100008.
			pushValue(l, 100008);
			// Returning 1 tells Lua that exactly one value, the one just pushed, is the result of
			// the call.
			return 1;
		}
		catch(Exception e) {
			// luaL_error raises a Lua error carrying the full exception text, stack trace
			// included, so the Lua side sees which managed call failed.
			LuaDLL.luaL_error(l, e.ToString());
			// Returning 0 gives the catch path a value of the declared int type and reports no
			// results.
			return 0;
		}
	}
	/// <summary>
	/// The free and paid gem modifiers use the adjacent identifiers 100008 and 100009, so a script
	/// can tell them apart only by these exact numbers.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_PLAYER_MODIFY_GEM_PAID(IntPtr l) {
		try {
			pushValue(l, 100009);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_PLAYER_MODIFY_EXTEND_EQUIPMENT_MAX(IntPtr l) {
		try {
			pushValue(l, 100010);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Character debug commands start at 100011 and run consecutively through 100018; a new command
	/// put into this run would shift values that scripts compare against.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_ADD_CHARACTER(IntPtr l) {
		try {
			pushValue(l, 100011);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_ADD_ALL_CHARACTERS(IntPtr l) {
		try {
			pushValue(l, 100012);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_MODIFY_LEVEL(IntPtr l) {
		try {
			pushValue(l, 100013);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_MODIFY_EXP(IntPtr l) {
		try {
			pushValue(l, 100014);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_MODIFY_GRADE(IntPtr l) {
		try {
			pushValue(l, 100015);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_MODIFY_STAR(IntPtr l) {
		try {
			pushValue(l, 100016);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_SET_FULL_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100017);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_RESET_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100018);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Equipment debug commands take the consecutive block 100019 to 100026, directly after the
	/// character block.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_ADD_EQUIPMENT(IntPtr l) {
		try {
			pushValue(l, 100019);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_ADD_ALL_EQUIPMENTS(IntPtr l) {
		try {
			pushValue(l, 100020);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_MODIFY_LEVEL(IntPtr l) {
		try {
			pushValue(l, 100021);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_MODIFY_EXP(IntPtr l) {
		try {
			pushValue(l, 100022);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_MODIFY_STAR(IntPtr l) {
		try {
			pushValue(l, 100023);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_MODIFY_SKILL_LEVEL(IntPtr l) {
		try {
			pushValue(l, 100024);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_SET_FULL_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100025);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_RESET_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100026);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The inbox removal command continues the sequence at 100027; identifiers follow the order of
	/// declaration, not grouping by name.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_INBOX_REMOVE_ALL(IntPtr l) {
		try {
			pushValue(l, 100027);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_QUEST_MODIFY_PROGRESS(IntPtr l) {
		try {
			pushValue(l, 100028);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Getting character parameters uses 100029, away from the character block 100011–100018, so
	/// the prefix of a name does not predict the range of its value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_GET_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100029);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Sending inbox mail is 100030, while removing all inbox mail was 100027 and sending all orbs
	/// is 100034.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_INBOX_SEND(IntPtr l) {
		try {
			pushValue(l, 100030);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_GET_PARAMETERS(IntPtr l) {
		try {
			pushValue(l, 100031);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_TUTORIAL_CHARACTER_INIT(IntPtr l) {
		try {
			pushValue(l, 100032);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_TUTORIAL_BLACKSMITH_INIT(IntPtr l) {
		try {
			pushValue(l, 100033);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_INBOX_SEND_ALL_ORB(IntPtr l) {
		try {
			pushValue(l, 100034);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The sequence resumes at 100037 here; no getter in this class pushes 100035 or 100036.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_ARENA_UPDATE_MOVE_GROUP_TIME(IntPtr l) {
		try {
			pushValue(l, 100037);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CONNECT_BATTLE_INFO(IntPtr l) {
		try {
			pushValue(l, 100038);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The grand arena variant is 100039, two above the ordinary arena move-group-time identifier
	/// at 100037, with the battle info connect command at 100038 between them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_GRAND_ARENA_UPDATE_MOVE_GROUP_TIME(IntPtr l) {
		try {
			pushValue(l, 100039);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Guild debug commands occupy 100040 to 100042.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_GUILD_CALL_PLAYERS(IntPtr l) {
		try {
			pushValue(l, 100040);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_GUILD_LEVEL_UP(IntPtr l) {
		try {
			pushValue(l, 100041);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_GUILD_ADD_EXP_REDIS(IntPtr l) {
		try {
			pushValue(l, 100042);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_ADD_EVENT_CHARACTER(IntPtr l) {
		try {
			pushValue(l, 100043);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Gacha play and add item take the consecutive values 100044 and 100045.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_GACHA_PLAY(IntPtr l) {
		try {
			pushValue(l, 100044);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_ADD_ITEM(IntPtr l) {
		try {
			pushValue(l, 100045);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The two calendar login bonus commands are adjacent, reset at 100046 and not-received at
	/// 100047.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CALENDAR_LOGIN_BONUS_RESET(IntPtr l) {
		try {
			pushValue(l, 100046);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CALENDAR_LOGIN_BONUS_NOT_RECEIVED(IntPtr l) {
		try {
			pushValue(l, 100047);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_EQUIPMENT_GET_SKIN_EQUIPMENT_IDS(IntPtr l) {
		try {
			pushValue(l, 100048);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Character ranking reset and add count take 100049 and 100050, following the skin equipment
	/// id query at 100048.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_RANKING_RESET(IntPtr l) {
		try {
			pushValue(l, 100049);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_CHARACTER_RANKING_ADD_COUNT(IntPtr l) {
		try {
			pushValue(l, 100050);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// 100051 is the highest identifier in the debug band of this class.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_DEBUG_SET_SERVER_TIME(IntPtr l) {
		try {
			pushValue(l, 100051);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// GSAFE identifiers begin at 10000000, a separate band far above the 100000-range debug
	/// identifiers, so the two sets cannot overlap.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_GSAFE(IntPtr l) {
		try {
			pushValue(l, 10000000);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The key identifier is the base GSAFE value plus one, 10000001.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_GSAFE_KEY(IntPtr l) {
		try {
			pushValue(l, 10000001);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// This is the third GSAFE identifier, 10000002; the name is kept exactly as spelled, since Lua
	/// looks it up by that text.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_PK_GSAFE_HERT_AUTH(IntPtr l) {
		try {
			pushValue(l, 10000002);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Unlike the other getters, this one pushes no literal: the value comes from the
	/// Saga.PacketConst field at call time.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_IGNORE_DEPLICATE_CHECK_TYPES(IntPtr l) {
		try {
			// The cast to object makes the compiler choose pushValue's general object overload,
			// which picks a Lua representation from the value's runtime type instead of the
			// integer path used above.
			pushValue(l, (object)Saga.PacketConst.IGNORE_DEPLICATE_CHECK_TYPES);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
}
