/*
 * Lets Lua scripts drive a Saga.Tutorials.TutorialInputModule through SLua. Each static function
 * receives the Lua state pointer and reads the target instance from stack slot 1 and any arguments
 * from the slots after it. It then calls the C# member of the same name and pushes any result
 * back; the int it returns is the number of values it pushed. Any exception is reported to Lua as
 * an error carrying the exception text. reg puts the functions in the type table and links the
 * metatable to PointerInputModule, with no constructor.
 */
using System;
using SLua;
using LuaInterface;
using UnityEngine.EventSystems;
using Saga.Tutorials;
public class Lua_Saga_Tutorials_TutorialInputModule : LuaObject {
	/// <summary>
	/// The attribute marks the static method as a native Lua callback, so it can be handed to the
	/// Lua runtime on ahead-of-time compiled platforms; every wrapper in these classes carries it.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetRestrictTarget(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType<UnityEngine.GameObject>(l, 2, out UnityEngine.GameObject restricted);
			SLua.LuaObject.checkEnum<Saga.Tutorials.TutorialInputModule.RestrictType>(l, 3, out Saga.Tutorials.TutorialInputModule.RestrictType restrictType);
			SLua.LuaDelegation.checkDelegate(l, 4, out System.Action callback);
			self.SetRestrictTarget(restricted, restrictType, callback);
			return 0;
		}
		catch (Exception e) {
			// The whole exception text, type and stack trace included, becomes the Lua error
			// message, so the calling script sees where the C# side failed.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int BlockInput(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			// Slot 2 must hold a Lua boolean; it is passed straight through as forceBlock.
			SLua.LuaObject.checkType(l, 2, out bool forceBlock);
			self.BlockInput(forceBlock);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UpdateModule(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			// UpdateModule, Process and DeactivateModule take no arguments beyond self and push
			// nothing, so they return 0.
			self.UpdateModule();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsModuleSupported(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			// The bool result is pushed as a Lua boolean, and returning 1 tells Lua that one value
			// is on the stack.
			bool ret = self.IsModuleSupported();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ShouldActivateModule(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			bool ret = self.ShouldActivateModule();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Process(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			self.Process();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int DeactivateModule(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			self.DeactivateModule();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_forceModuleActive(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.forceModuleActive);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_forceModuleActive(System.IntPtr l) {
		try {
			Saga.Tutorials.TutorialInputModule self = (Saga.Tutorials.TutorialInputModule)SLua.LuaObject.checkSelf(l);
			// An assignment from Lua such as module.forceModuleActive = true arrives here with the
			// new value in slot 2.
			SLua.LuaObject.checkType(l, 2, out bool v);
			self.forceModuleActive = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "Saga.Tutorials.TutorialInputModule");
		LuaObject.addMember(l, SetRestrictTarget);
		LuaObject.addMember(l, BlockInput);
		LuaObject.addMember(l, UpdateModule);
		LuaObject.addMember(l, IsModuleSupported);
		LuaObject.addMember(l, ShouldActivateModule);
		LuaObject.addMember(l, Process);
		LuaObject.addMember(l, DeactivateModule);
		// The getter and setter pair lets Lua read and assign forceModuleActive like a field; the
		// final true registers it as an instance member.
		LuaObject.addMember(l, "forceModuleActive", get_forceModuleActive, set_forceModuleActive, true);
		// The null constructor means Lua cannot create a module itself. Naming PointerInputModule
		// as parent links this metatable to that type's, so inherited members resolve there.
		LuaObject.createTypeMetatable(l, null, typeof(Saga.Tutorials.TutorialInputModule), typeof(UnityEngine.EventSystems.PointerInputModule));
	}
}
