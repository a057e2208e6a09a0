/*
 * Exposes members of Saga.PacketConst to Lua scripts as getter callbacks, one static method per
 * member, each matching the LuaCSFunction delegate so the Lua runtime can call it with its state
 * pointer. A call pushes that member's value onto the stack of the calling state and returns the
 * count of pushed results. If anything in the push throws, the exception text is raised as a Lua
 * error instead. The methods share no fields and need no call order, because each one reads only
 * its own member and nothing from the Lua stack.
 */
using System;
using LuaInterface;
using SLua;

public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// On ahead-of-time platforms such as iOS, native code can only call a static managed method
	/// through a function pointer when it carries this attribute. Removing it from any getter would
	/// make that getter fail when Lua calls it there.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION(IntPtr l) {
		// The try block keeps any managed exception from unwinding into the native Lua frames that
		// called this method. Any failure leaves through the catch below as a Lua error.
		try {
			// The constant is an int, so Lua receives a plain integer. Scripts compare this number
			// with IDs read from server messages, so an enum object or a different numeric type
			// here would make those comparisons fail.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION);
			// Lua takes the returned number as the count of results on top of the stack. One
			// matches the single pushValue call above; a different count would give the script
			// missing values or unrelated stack slots.
			return 1;
		}
		catch(Exception e) {
			// e.ToString() gives the exception type, its message and the managed stack trace, so
			// the error a script receives shows where the C# failure occurred, not just its
			// message.
			LuaDLL.luaL_error(l, e.ToString());
			// In the Lua C API, luaL_error raises the error and does not return normally. This
			// return 0 only gives the C# method a value on every path.
			return 0;
		}
	}

	/// <summary>
	/// Every getter in this class follows the same shape: push one int constant, return 1,
	/// and turn any exception into a Lua error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SYSTEM(IntPtr l) {
		// Nothing is read from the Lua stack, so arguments passed by a script are ignored and
		// every call returns the same value for the same member.
		try {
			// If the member is declared as a C# const, its value is compiled into this call site.
			// Changing the constant then also requires rebuilding this class, or Lua keeps seeing
			// the old number.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_SYSTEM);
			// Every getter shown here has exactly one success path, and it reports one result.
			return 1;
		}
		catch(Exception e) {
			// The catch accepts any exception type. A failure therefore reaches the script as an
			// ordinary Lua error at the point where it read the value.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SYSTEM_MEMBER_JOIN(IntPtr l) {
		try {
			// Each getter names exactly one member. If a getter is copied for a new member and
			// this reference is left unchanged, two getters return the same value.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_SYSTEM_MEMBER_JOIN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SYSTEM_MEMBER_LEFT(IntPtr l) {
		try {
			// Join and leave are separate members with separate getters. A script that needs both
			// values reads them through two calls.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_SYSTEM_MEMBER_LEFT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SYSTEM_GUILD_BREAK_UP(IntPtr l) {
		try {
			// Like the others, this getter does no validation or lookup. The result is whatever
			// value the member holds.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_SYSTEM_GUILD_BREAK_UP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SYSTEM_LOAD_CHECK(IntPtr l) {
		try {
			// The name of each method is get_ followed by the exact name of the member it reads,
			// so the two names can be matched by eye when editing.
			pushValue(l,Saga.PacketConst.PK_GUILD_BATTLE_SYSTEM_LOAD_CHECK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST(IntPtr l) {
		try {
			// The getters from here on read the members whose names begin with PK_LOCKED_QUEST,
			// one getter per member, in the same layout as the ones above.
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST_DIFFICULTY_LEVEL(IntPtr l) {
		try {
			// The push is the only step that can throw here, so the catch below covers a failure
			// to read or push this member.
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST_DETAIL_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST_START(IntPtr l) {
		try {
			// Start and end are two distinct members. No getter in this class combines or derives
			// values; each one reports a single member as it stands.
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOCKED_QUEST_END(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOCKED_QUEST_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SELECT_TICKET(IntPtr l) {
		try {
			// If scripts compare the selection ticket IDs with server replies, they rely on this
			// being the same integer the C# side uses, which pushing the int constant keeps true.
			pushValue(l,Saga.PacketConst.PK_SELECT_TICKET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SELECT_TICKET_GET_LIST(IntPtr l) {
		try {
			// The members beginning with PK_SELECT_TICKET follow, read in the same way as the
			// getter for the base name above.
			pushValue(l,Saga.PacketConst.PK_SELECT_TICKET_GET_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SELECT_TICKET_GET_ITEM_DETAIL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SELECT_TICKET_GET_ITEM_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SELECT_TICKET_CONSUME(IntPtr l) {
		try {
			// The getter only reports the member's value to Lua. It sends nothing and performs no
			// consumption itself, whatever the name suggests.
			pushValue(l,Saga.PacketConst.PK_SELECT_TICKET_CONSUME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT(IntPtr l) {
		try {
			// The getters for members beginning with PK_MISSION_EVENT start here and run through
			// the one ending in REWARD_GET_BY_MISSION_EVENT_ID.
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_TAB(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_TAB);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_REWARD_GET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_REWARD_GET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_DEBUG_ALL_CLEAR(IntPtr l) {
		try {
			// No conditional compilation surrounds this or any other getter, so members with DEBUG
			// in their names are compiled into every build of this class like the rest.
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_DEBUG_ALL_CLEAR);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_DEBUG_RESET(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_DEBUG_RESET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID(IntPtr l) {
		try {
			// Even for long member names the method name keeps the exact get_ plus member-name
			// form. Shortening it would break that one-to-one match.
			pushValue(l,Saga.PacketConst.PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOG(IntPtr l) {
		try {
			// The getters for members beginning with PK_LOG follow: one for the base name and one
			// for each battle kind in the member names.
			pushValue(l,Saga.PacketConst.PK_LOG);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOG_QUEST_BATTLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOG_QUEST_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOG_ARENA_BATTLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOG_ARENA_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOG_TOWER_BATTLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOG_TOWER_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_LOG_GRAND_ARENA_BATTLE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_LOG_GRAND_ARENA_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN(IntPtr l) {
		try {
			// The members beginning with PK_ADMIN start here. Several are paired with a
			// PK_SYSTEM_ADMIN member of similar name, and each pair is read through two separate
			// getters.
			pushValue(l,Saga.PacketConst.PK_ADMIN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_SERVER_STATUS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_SERVER_STATUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_GET_SERVER_STATUS(IntPtr l) {
		try {
			// This reads the SYSTEM_ADMIN member, not the ADMIN one above. Nothing here makes the
			// two values equal, so scripts must use the getter whose name they mean.
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_GET_SERVER_STATUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_RELOAD_ALL_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_RELOAD_ALL_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_RELOAD_ALL_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_RELOAD_ALL_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_RELOAD_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_RELOAD_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_RELOAD_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_RELOAD_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_CHECK_AND_INIT_REDIS(IntPtr l) {
		try {
			// The getter reports only the member's number. It has no connection to the service
			// named in the member and does not contact it.
			pushValue(l,Saga.PacketConst.PK_ADMIN_CHECK_AND_INIT_REDIS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_MASTER_RECORD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_MASTER_RECORD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_GET_CONNECT_BATTLE_ROOM_INFOS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_ON_MEMORY_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_ON_MEMORY_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_GET_ON_MEMORY_MASTER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_GET_ON_MEMORY_MASTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_SEARCH_USER(IntPtr l) {
		try {
			// The getters for members beginning with PK_CHAT_REST follow, six in all, ending with
			// the one for DELETE_ROOM.
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_SEARCH_USER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_UPDATE_USER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_UPDATE_USER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_RETRIEVE_ROOMS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_RETRIEVE_ROOMS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_CREATE_WORLD_ROOMS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_CREATE_WORLD_ROOMS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_CREATE_ROOM(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_CREATE_ROOM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CHAT_REST_DELETE_ROOM(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CHAT_REST_DELETE_ROOM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_CHANGE_SERVER_STATES(IntPtr l) {
		try {
			// The PK_ADMIN and PK_SYSTEM_ADMIN members continue here after the chat getters, still
			// one member per getter.
			pushValue(l,Saga.PacketConst.PK_ADMIN_CHANGE_SERVER_STATES);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_UPDATE_SERVER_STATUS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_UPDATE_SERVER_STATUS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_MAINTENANCE_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_MAINTENANCE_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_UPDATE_MAINTENANCE_INFO(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_UPDATE_MAINTENANCE_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_NOTICE_REDEPLOY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_NOTICE_REDEPLOY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_REDEPLOY(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_REDEPLOY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_NOTICE_MAINTENANCE_DISCONNECT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_NOTICE_MAINTENANCE_DISCONNECT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_MAINTENANCE_DISCONNECT(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_MAINTENANCE_DISCONNECT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_GET_CHARACTER_PARAMETERS(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_GET_CHARACTER_PARAMETERS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_ADMIN_NOTIFY_PRE_MAINTENANCE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_ADMIN_NOTIFY_PRE_MAINTENANCE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_ADMIN_NOTIFY_PRE_MAINTENANCE(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_SYSTEM_ADMIN_NOTIFY_PRE_MAINTENANCE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SYSTEM_NOTIFY_SESSION_EXPIRED(IntPtr l) {
		try {
			// This getter only reports the member's value. It does not act on any session or
			// change any state.
			pushValue(l,Saga.PacketConst.PK_SYSTEM_NOTIFY_SESSION_EXPIRED);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BATCH(IntPtr l) {
		try {
			// The members beginning with PK_BATCH follow. Each method name mirrors its member
			// letter for letter, so renaming a member also means renaming its getter.
			pushValue(l,Saga.PacketConst.PK_BATCH);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BATCH_LIST(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BATCH_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BATCH_CONTROLL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BATCH_CONTROLL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_BATCH_ADD(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_BATCH_ADD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CLIENT(IntPtr l) {
		try {
			// The getters for the members beginning with PK_CLIENT follow: the base name plus its
			// connect and disconnect members.
			pushValue(l,Saga.PacketConst.PK_CLIENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CLIENT_CONNECT_SERVER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CLIENT_CONNECT_SERVER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_CLIENT_DISCONNECT_SERVER(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_CLIENT_DISCONNECT_SERVER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG(IntPtr l) {
		try {
			// The members beginning with PK_DEBUG follow, through the one ending in MODIFY_MANA,
			// which is the last getter in the class.
			pushValue(l,Saga.PacketConst.PK_DEBUG);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_MODIFY_ICON(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_MODIFY_ICON);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_MODIFY_ICON_FRAME(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_MODIFY_ICON_FRAME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_MODIFY_LEVEL(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_MODIFY_LEVEL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_MODIFY_EXP(IntPtr l) {
		try {
			// Whatever the member's name says about modifying a value, reading it changes nothing
			// on the C# or Lua side; the getter only pushes it.
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_MODIFY_EXP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_RECOVER_STAMINA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_RECOVER_STAMINA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_USE_UP_STAMINA(IntPtr l) {
		try {
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_USE_UP_STAMINA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_DEBUG_PLAYER_MODIFY_MANA(IntPtr l) {
		try {
			// This is the last getter in this part of the class. A new constant needs a getter
			// built the same way, pushing the int constant and returning 1.
			pushValue(l,Saga.PacketConst.PK_DEBUG_PLAYER_MODIFY_MANA);
			return 1;
		}
		catch(Exception e) {
			// As in every getter, the exception text becomes a Lua error, and the return below
			// only completes the method for the compiler.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
}
