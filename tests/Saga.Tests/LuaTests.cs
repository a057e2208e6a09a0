using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using SLua;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The game's Lua bridge: the state SceneManager starts through LuaManager, script templates,
	/// the bindings BindCustom registers, Lua errors, and packets routed to script functions.
	/// </summary>
	public class LuaTests : IClassFixture<World>
	{
		/// <summary>A Lua component whose prefab names its script, as a scene's would.</summary>
		class ProbeBehaviour : LuaMonoBehaviour
		{
			public ProbeBehaviour() { scriptName = LuaManager.LUA_BYTES_ROOT + "Test/Probe"; }
		}

		/// <summary>Starts Lua as a scene load does, then caches a template and runs it for its table.</summary>
		static LuaTable Template(string _name, string _source)
		{
			if (!LuaManager.Instance.ready)
			{
				SceneManager.Instance.StartCoroutine(SceneManager.Instance.InitializeLua());
				DateTime end = DateTime.UtcNow.AddSeconds(20);
				while (!(LuaManager.Instance.ready && LuaManager.Instance.DoString("if gcFunc then return {} end") != null) && DateTime.UtcNow < end)
				{
					PlayerLoop.RunFrame();
					Thread.Sleep(2);
				}
				Assert.True(LuaManager.Instance.ready, "Lua does not start");
			}
			LuaManager.Instance.AddScript(_name, Encoding.UTF8.GetBytes(_source));
			return LuaManager.Instance.GetFunctionTable(_name, null, new Dictionary<string, GameObject>());
		}

		static object Call(LuaTable _table, string _function, params object[] _args)
		{
			return LuaManager.Instance.CallFunction(LuaManager.Instance.GetFunction(_table, _function), _args);
		}

		[Fact]
		public void ScriptReachesBoundGameMembersAndBack()
		{
			LuaTable table = Template("Test/Members", @"
return function(this, field) return { Run = function(state)
	local msg = PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, nil, PacketMessage.DEFAULT_TIMEOUT)
	return msg.PacketType, SceneManager.Instance:GetCurrentSceneName(), Saga.Network.Instance.IsSessionFail, String.Format('{0}-{1}', state, 2)
end } end");
			object[] result = (object[])Call(table, "Run", "x");
			Assert.Equal(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, Convert.ToInt32(result[0]));
			Assert.Equal(SceneManager.Instance.GetCurrentSceneName(), result[1]);
			Assert.Equal(Network.Instance.IsSessionFail, result[2]);
			Assert.Equal("x-2", result[3]);
		}

		[Fact]
		public void BridgeReachesUnboundMembersByNameWithConvertedArguments()
		{
			// Lua numbers reach C# untyped: "to_i" strings and the types table pick ints and enums
			LuaTable table = Template("Test/Reflect", @"
return function() return { Run = function()
	local msg = Bridge:CallStatic('PacketMessage', 'Create', {'207to_i', Bridge:NewDictSO(), '30to_i'})
	local name = Bridge:Call(SceneManager.Instance, 'GetSceneName', {1}, {'Saga.SceneManager.SceneId'})
	local fail = Bridge:GetProperty(Bridge:GetStaticProperty('Network', 'Instance'), 'IsSessionFail')
	return msg.PacketType, msg.TimeOutSecond, name, fail
end } end");
			object[] result = (object[])Call(table, "Run");
			Assert.Equal(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, Convert.ToInt32(result[0]));
			Assert.Equal(30, Convert.ToInt32(result[1]));
			Assert.Equal(SceneManager.Instance.GetSceneName(SceneManager.SceneId.START), result[2]);
			Assert.Equal(Network.Instance.IsSessionFail, result[3]);
		}

		[Fact]
		public void ScriptErrorsReachTheGamesCallerAndAScriptThatFailsToLoadGivesNoTable()
		{
			LuaTable table = Template("Test/Errors", "return function() return { Raise = function() error('script fault') end } end");
			List<string> errors = new List<string>();
			Application.LogCallback log = (string _text, string _trace, LogType _type) => { if (_type == LogType.Error) errors.Add(_text); };
			int failures = 0;
			Application.logMessageReceived += log;
			LuaManager.Instance.onError = () => failures++;
			try
			{
				// the caller gets null, the error is logged and onError runs; the state stays usable
				Assert.Null(Call(table, "Raise"));
				Assert.Contains(errors, e => e.Contains("script fault"));
				Assert.Equal(1, failures);
				// a C# callback made from a Lua function by the Bridge goes through the same guard
				LuaTable bridge = Template("Test/Bridge", "return function() return { Action = Bridge:GetAction(function() error('callback fault') end) } end");
				((Action)bridge["Action"])();
				Assert.Equal(2, failures);
				// a script that does not compile is cached as failed: no table, an error logged
				Assert.Null(Template("Test/Broken", "return {"));
				Assert.True(LuaManager.Instance.IsTemplateCached("Test/Broken"));
				Assert.Contains(errors, e => e.Contains("Failed to load Lua script : Test/Broken"));
			}
			finally
			{
				Application.logMessageReceived -= log;
				LuaManager.Instance.onError = null;
			}
		}

		[Fact]
		public void PacketsReachTheScriptFunctionTheirTypeIsDispatchedTo()
		{
			Template(LuaManager.LUA_BYTES_ROOT + "Test/Probe", @"
got = {}
return function(this, field) return {
	PacketDispatch = { [PacketConst.PK_GENERAL_ECHO] = 'OnEcho' },
	OnEcho = function(msg) got[#got + 1] = msg.PacketType end,
} end");
			ProbeBehaviour probe = new GameObject("Probe").AddComponent<ProbeBehaviour>();
			Arrive(PacketConst.PK_GENERAL_ECHO);
			Arrive(PacketConst.PK_GENERAL_HEART_BEAT);
			probe.Dispose();
			Arrive(PacketConst.PK_GENERAL_ECHO);
			LuaTable got = (LuaTable)LuaManager.Instance.DoString("return got");
			Assert.Equal(1, got.length());
			Assert.Equal(PacketConst.PK_GENERAL_ECHO, Convert.ToInt32(got[1]));
		}

		/// <summary>An OK reply arriving on the game session, handed to Network as the socket hands it on.</summary>
		static void Arrive(int _type)
		{
			FieldInfo field = typeof(SessionBase).GetField("handler", BindingFlags.NonPublic | BindingFlags.Instance);
			((SessionBase.EventHandler)field.GetValue(Network.Instance.GameServer))(
				PacketMessage.Create(_type, new Dictionary<string, object>() { { "state_code", 1 } }));
			PlayerLoop.RunFrame();
		}
	}
}
