/*
 * Exposes Saga.Network to Lua. Every function except get_Instance takes the Network object at
 * stack index 1 through checkSelf, forwards to the same-named member and returns the number of
 * values it pushed. Lua functions passed in as handlers or callbacks arrive through
 * LuaDelegation.checkDelegate as C# delegates. reg registers the methods, the read-only and
 * read-write properties, and the static Instance, which is how a script gets its first Network
 * object.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using UnityEngine;
using Saga;
/// <summary>
/// Lua binding for Network. Scripts reach it through Network.Instance; a Lua function passed as a
/// packet handler is wrapped as a delegate that stays registered until it is unregistered.
/// </summary>
public class Lua_Saga_Network : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetPacketHandler(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// GetPacketHandler reads a System.Type at index 2 and an int packet type at index 3.
			// The Lua function at index 4 is converted to a Network.PacketHandler, and the call's
			// return value is pushed as the single result.
			SLua.LuaObject.checkType<System.Type>(l, 2, out System.Type type);
			SLua.LuaObject.checkType(l, 3, out int packetType);
			SLua.LuaDelegation.checkDelegate(l, 4, out Saga.Network.PacketHandler handler);
			var ret = self.GetPacketHandler(type, packetType, handler);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ParameterInitialization(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// ParameterInitialization takes nothing beyond self and returns no values to Lua.
			self.ParameterInitialization();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int RegisterPacketHandler(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// The Lua function at index 2 is wrapped as a SessionBase.EventHandler before Network
			// registers it. Nothing is pushed back.
			SLua.LuaDelegation.checkDelegate(l, 2, out Saga.SessionBase.EventHandler handler);
			self.RegisterPacketHandler(handler);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UnregisterPacketHandler(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out Saga.SessionBase.EventHandler handler);
			// This mirrors RegisterPacketHandler: the handler at index 2 is converted the same way
			// and passed on, and nothing is pushed.
			self.UnregisterPacketHandler(handler);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ReplaceGameServerURI(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// ReplaceGameServerURI takes nothing beyond self and returns no values.
			self.ReplaceGameServerURI();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SaveGameServerURI(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// The URI string at index 2 is passed through as is, and nothing is returned to Lua.
			SLua.LuaObject.checkType(l, 2, out string gameUri);
			self.SaveGameServerURI(gameUri);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SaveAdminServerURI(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// Same shape as SaveGameServerURI, applied to the admin server URI.
			SLua.LuaObject.checkType(l, 2, out string adminUri);
			self.SaveAdminServerURI(adminUri);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_errorNotification(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// Pushes the current errorNotification delegate as it is.
			SLua.LuaObject.pushValue(l, self.errorNotification);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_errorNotification(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// Assigning from Lua replaces errorNotification with the Lua function wrapped as a
			// System.Action. It does not add to the delegate already held.
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Action v);
			self.errorNotification = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_GameServer(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// GameServer, ConnectBattleServer and AuthServer have getters only. reg registers them
			// with a null setter, so scripts can read these properties but not assign them.
			SLua.LuaObject.pushValue(l, self.GameServer);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ConnectBattleServer(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.ConnectBattleServer);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AuthServer(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.AuthServer);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_IsSessionFail(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.IsSessionFail);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_IsSessionFail(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			// IsSessionFail, IsLinkSessionFail and IsServerMaintenance can each be read and
			// written from Lua. Each setter reads a bool from index 2 and stores it directly on
			// the Network object.
			SLua.LuaObject.checkType(l, 2, out bool v);
			self.IsSessionFail = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_IsLinkSessionFail(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.IsLinkSessionFail);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_IsLinkSessionFail(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out bool v);
			self.IsLinkSessionFail = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_IsServerMaintenance(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.IsServerMaintenance);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_IsServerMaintenance(System.IntPtr l) {
		try {
			Saga.Network self = (Saga.Network)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out bool v);
			self.IsServerMaintenance = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Instance(System.IntPtr l) {
		try {
			// Instance is static, so no self is checked and any arguments are ignored. A script
			// reaches every other member through the object pushed here.
			SLua.LuaObject.pushValue(l, Saga.Network.Instance);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "Saga.Network");
		LuaObject.addMember(l, GetPacketHandler);
		LuaObject.addMember(l, ParameterInitialization);
		LuaObject.addMember(l, RegisterPacketHandler);
		LuaObject.addMember(l, UnregisterPacketHandler);
		LuaObject.addMember(l, ReplaceGameServerURI);
		LuaObject.addMember(l, SaveGameServerURI);
		LuaObject.addMember(l, SaveAdminServerURI);
		LuaObject.addMember(l, "errorNotification", get_errorNotification, set_errorNotification, true);
		LuaObject.addMember(l, "GameServer", get_GameServer, null, true);
		LuaObject.addMember(l, "ConnectBattleServer", get_ConnectBattleServer, null, true);
		LuaObject.addMember(l, "AuthServer", get_AuthServer, null, true);
		LuaObject.addMember(l, "IsSessionFail", get_IsSessionFail, set_IsSessionFail, true);
		LuaObject.addMember(l, "IsLinkSessionFail", get_IsLinkSessionFail, set_IsLinkSessionFail, true);
		LuaObject.addMember(l, "IsServerMaintenance", get_IsServerMaintenance, set_IsServerMaintenance, true);
		// The final false registers Instance as a static member of the type table, while the
		// members above pass true as instance members.
		LuaObject.addMember(l, "Instance", get_Instance, null, false);
		// No constructor is passed, so this binding offers no way to build a Network from Lua.
		// ThreadHandlerBehaviour is given as the base type after Saga.Network.
		LuaObject.createTypeMetatable(l, null, typeof(Saga.Network), typeof(Saga.ThreadHandlerBehaviour));
	}
}
