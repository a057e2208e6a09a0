/*
 * Exposes packet-identifier values from Saga.PacketConst to Lua through SLua, with one static
 * getter per value across tower, scenario quest, event summary and guild battle entries. Every
 * getter follows the same path: Lua calls it with a lua_State pointer, it reads one static member
 * of Saga.PacketConst, pushes that value with the inherited pushValue helper and returns 1 as its
 * result count. The getters share no state, need no call order and read their value afresh on
 * every call. A thrown exception becomes a Lua error carrying the exception text, so it does not
 * propagate out of the callback into native code.
 */
using System;
using LuaInterface;
using SLua;
public partial class Lua_Saga_PacketConst : LuaObject {
	/// <summary>
	/// The attribute lets native Lua code call this static method through a function pointer on
	/// ahead-of-time compiled runtimes, where reverse calls into managed code need this marking. It
	/// has to stay on every getter, and each method must stay static with the LuaCSFunction shape:
	/// one IntPtr in, an int result count out.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_GET_REST_RECOVER_TIME(IntPtr l) {
		// The try covers the member read as well as the push, because the first access to
		// Saga.PacketConst can run that type's static initialisation, and a failure there arrives
		// here as a TypeInitializationException.
		try {
			// pushValue comes from LuaObject, and C# picks its overload at compile time from the
			// member's declared type, so recompiling after that type changes in Saga.PacketConst
			// selects a matching overload without any edit here.
			pushValue(l, Saga.PacketConst.PK_TOWER_GET_REST_RECOVER_TIME);
			// Returning 1 tells Lua that exactly one result, the value just pushed, sits on top of
			// the stack; any arguments Lua passed remain below it and are ignored.
			return 1;
		}
		catch(Exception e) {
			// ToString includes the exception type, message and stack trace, so the raised Lua
			// error shows where the managed failure began.
			LuaDLL.luaL_error(l, e.ToString());
			// Zero reports no results to Lua if control comes back from luaL_error.
			return 0;
		}
	}
	/// <summary>
	/// This getter differs from the first only in its method name and the member it reads; the try,
	/// push, return and catch steps are identical.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_RESET_RETRY_TIME(IntPtr l) {
		try {
			// Nothing in this class gates the debug-named members: no build symbol or runtime
			// check surrounds this read, so it is exposed exactly like the non-debug entries.
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_RESET_RETRY_TIME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// This class caches no value, so every call from Lua repeats the member read rather than
	/// reusing an earlier result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Method names mirror the member names with a get_ prefix, which keeps each wrapper traceable
	/// to the member it reads when renaming or removing one.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_ADVANCE_PROGRESS(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_ADVANCE_PROGRESS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// A failure in one getter raises an error only for that call; the getters hold no shared
	/// state, so the others keep working.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_ALL_RESET(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_ALL_RESET);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The treasure chest getters sit in a run of their own, but their order in this class has no
	/// effect at runtime.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_OPEN_TREASURE_CHEST(IntPtr l) {
		try {
			// The IntPtr is the lua_State handle that Lua passes in; the getter only pushes onto
			// its stack and never inspects it otherwise.
			pushValue(l, Saga.PacketConst.PK_TOWER_OPEN_TREASURE_CHEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_INSTANT_OPEN_TREASURE_CHEST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_INSTANT_OPEN_TREASURE_CHEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Each getter's single catch handles any Exception type the same way, so no special case
	/// exists for a particular kind of failure.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_REMOVE_TREASURE_CHEST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_REMOVE_TREASURE_CHEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_LOT_TREASURE_CHEST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_LOT_TREASURE_CHEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The debug-named tower entries follow the same try, push and catch shape as the regular ones.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_DEBUG_ADVANCE_AREA(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_DEBUG_ADVANCE_AREA);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The at-home variant reads a different member from the plain rest-recover getter near the
	/// top, so the two values reach Lua independently.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The scenario quest getters start here and use the same shape; the one difference is the
	/// PK_SCENARIO_QUEST prefix on the member each one reads.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_MAP_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_MAP_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Both the map-info and the detail-info getters return one value each, so a Lua caller wanting
	/// both makes two calls.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_DETAIL_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_DETAIL_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_START(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The start and end entries are separate members, each with its own getter, and Lua can call
	/// them in any order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_END(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_STORY_END(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_STORY_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_CHAPTER_LIST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_CHAPTER_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The quest-advance and chapter-advance debug entries are exposed through this same path, with
	/// no condition placed on them in this class.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The event summary getters start here; like the others, each returns exactly one value on
	/// success and no results on failure.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_TOP(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_TOP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Nothing here checks the type or range of the member being pushed; whatever value
	/// Saga.PacketConst holds reaches Lua unchanged through pushValue.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_RANKING_HISTORY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_RANKING_HISTORY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The get-reward and send-reward entries are distinct members, each read by its own getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_GET_RANKING_REWARD(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_GET_RANKING_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_EVENT_SUMMARY_SEND_RANKING_REWARD(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_EVENT_SUMMARY_SEND_RANKING_REWARD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The guild battle getters start here and make up the largest run in this class, and each one
	/// uses the same shape as the tower getters.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Matching, start and started-confirm each have their own getter; reading one member never
	/// touches another.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_MATCHING(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_MATCHING);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_START(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_STARTED_CONFIRM(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_STARTED_CONFIRM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// If the static read or the push throws here, the Lua caller receives an error and no value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_WIN(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_WIN);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_ENDED_CONFIRM(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_ENDED_CONFIRM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_GIVE_UP(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_GIVE_UP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The scout, own and rival map view entries are three separate members, and each is exposed
	/// independently.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SCOUT_MAP_VIEW_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SCOUT_MAP_VIEW_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_OWN_MAP_VIEW_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_OWN_MAP_VIEW_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SET_OWN_MAP(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The member list and party info getters take no arguments from Lua; only the stack handle is
	/// used.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_OWN_MEMBER_LIST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_OWN_MEMBER_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_PLAYER_PARTY_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_PLAYER_PARTY_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_GET_ATTACK_PLAYER_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_GET_ATTACK_PLAYER_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Battle detail, start and end share a prefix but have no link in code beyond their placement
	/// next to each other.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_BATTLE_DETAIL(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_BATTLE_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_BATTLE_START(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_BATTLE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_BATTLE_END(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_BATTLE_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The wall, king and skill getters that follow repeat the same shape, so changes to error
	/// handling have to be made in each method one at a time.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_WALL_DETAIL(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_WALL_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_WALL_ATTACK(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_WALL_ATTACK);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_KING_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_KING_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_KING_DETAIL(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_KING_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The king battle start and end getters are separate from the regular battle start and end
	/// getters above and read different members.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_KING_BATTLE_START(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_KING_BATTLE_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_KING_BATTLE_END(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_KING_BATTLE_END);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The skill list and the individual skill entries are each exposed through their own getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SKILL_LIST(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SKILL_LIST);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SKILL_OPEN_CLOUD(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SKILL_OPEN_CLOUD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SKILL_RECOVER_AP(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SKILL_RECOVER_AP);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SKILL_RECOVER_ALL_CHARACTERS(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SKILL_RECOVER_ALL_CHARACTERS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The activity and history getters are plain reads like the rest, with nothing computed from
	/// the value before the push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_GET_ACTIVITY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_GET_ACTIVITY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_HISTORY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_HISTORY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_HISTORY_DETAIL(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_HISTORY_DETAIL);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_ATTACK_HISTORY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_ATTACK_HISTORY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The replay and replay-info entries are separate members, each with its own getter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_HISTORY_REPLAY(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_HISTORY_REPLAY);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_HISTORY_REPLAY_INFO(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_HISTORY_REPLAY_INFO);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The debug guild battle entries, from skill points to join-limit reset, receive no guarding
	/// in this class, exactly like the debug tower entries.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_SET_SKILL_POINT(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_SET_SKILL_POINT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_ADD_GUILD_BATTLE_RANK_POINT(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_ADD_GUILD_BATTLE_RANK_POINT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_SET_BATTLE_START_REST_TIME(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_SET_BATTLE_START_REST_TIME);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_RESET_BATTLE_JOIN_LIMIT(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_RESET_BATTLE_JOIN_LIMIT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The throw-stone skill entry appears among the debug entries but is handled no differently;
	/// placement in this class carries no meaning at runtime.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SKILL_THROW_STONE(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SKILL_THROW_STONE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_START(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_START);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_DEBUG_ALL_OPEN_CLOUD(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_DEBUG_ALL_OPEN_CLOUD);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The notification getters start here; from the Lua side they look no different from the
	/// request entries above.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_START_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_START_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_END_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_END_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The rival map situation change entry has the longest member name here, but its getter does
	/// the same one-value push as every other.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The set-own-map notification getter ends the class and follows the same shape as every
	/// getter before it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION(IntPtr l) {
		try {
			pushValue(l, Saga.PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
}
