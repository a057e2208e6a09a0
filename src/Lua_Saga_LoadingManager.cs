/*
 * Exposes Saga.LoadingManager to Lua scripts through SLua, so Lua can drive the loading screen,
 * its fading and download progress, and read a few of its fields. Each wrapper follows the same
 * path: it takes the manager from Lua stack slot 1, reads any further arguments from slots 2 and
 * up, and calls the matching C# member. It then pushes any result and returns how many values it
 * left on the stack. Any exception is turned into a Lua error. reg must run before Lua can see any
 * of these members, because it builds the type table and metatable that route Lua lookups to the
 * wrappers.
 */
using System;
using LuaInterface;
using SLua;
using System.Collections.Generic;

[global::System.Reflection.Obfuscation(Exclude = true)]
public class Lua_Saga_LoadingManager : LuaObject {

	/// <summary>
	/// The attribute lets native Lua code call this static method through a LuaCSFunction pointer,
	/// which AOT platforms need because they cannot create call stubs at runtime.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int LotType(IntPtr l) {
		try {
			// With the usual colon call, such as mgr:LotType(), the manager sits in slot 1;
			// checkSelf reads it from there and the cast throws if that slot holds some other
			// type.
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			var ret = self.LotType(); 
			pushValue(l, ret);
			// Returning 1 tells Lua that one result, the value just pushed, is on the stack.
			return 1;
		}
		catch(Exception e) {
			// luaL_error raises a Lua error carrying the full exception text, including the C#
			// stack trace, so a failing call surfaces in the Lua caller instead of escaping into
			// native code.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int LotDispItemsWithType(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			int a1;
			// The first real argument is in slot 2 because slot 1 holds self; a Lua call
			// mgr:LotDispItemsWithType(3) gives a1 = 3.
			checkType(l,2,out a1);
			var ret = self.LotDispItemsWithType(a1); 
			pushValue(l, ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ChangeLoadingText(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.ChangeLoadingText(); 
			// A void call pushes nothing, so it reports zero results and Lua sees no return
			// values.
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetLoadingAnimation(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool a1;
			checkType(l,2,out a1);
			// A Lua value that checkType cannot read as bool throws here and lands in the catch
			// below, so SetLoadingAnimation is not called.
			self.SetLoadingAnimation(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int FadeIn(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			float a1;
			// For mgr:FadeIn(0.5, true), slot 2 gives a1 = 0.5 and slot 3 gives a2 = true; each
			// extra argument moves one slot further.
			checkType(l,2,out a1);
			bool a2;
			checkType(l,3,out a2);
			self.FadeIn(a1,a2);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int FadeOut(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			float a1;
			checkType(l,2,out a1);
			bool a2;
			checkType(l,3,out a2);
			// FadeOut reads its float and bool from the same slots as FadeIn, so Lua passes them
			// in the same order to both.
			self.FadeOut(a1,a2);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int FadeOutWithDownloading(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool a1;
			checkType(l,2,out a1);
			self.FadeOutWithDownloading(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ShowDownloading(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool a1;
			checkType(l,2,out a1);
			self.ShowDownloading(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetTextStatus(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			string a1;
			// The status text comes from slot 2 as a string and is passed on without changes.
			checkType(l,2,out a1);
			self.SetTextStatus(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetProgressOverride(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool a1;
			checkType(l,2,out a1);
			self.SetProgressOverride(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetFirstSkipDownload(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool a1;
			checkType(l,2,out a1);
			self.SetFirstSkipDownload(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetDownloadingProgress(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			int a1;
			checkType(l,2,out a1);
			int a2;
			// Both integers are read before the call, so if either slot is the wrong type the
			// manager is never called with a partial update.
			checkType(l,3,out a2);
			self.SetDownloadingProgress(a1,a2);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ChangeNext(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.ChangeNext(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ChangePrev(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.ChangePrev(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ShowLoading(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			float a1;
			checkType(l,2,out a1);
			self.ShowLoading(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ForceHideLoading(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.ForceHideLoading(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int HideLoading(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.HideLoading(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int FinishFading(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.FinishFading(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ResetMasters(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.ResetMasters(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SetServerMaster(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			Dictionary<string,object> a1;
			// Slot 2 must be a value checkType can turn into a Dictionary<string,object>; any
			// failure in that conversion or in SetServerMaster goes to the catch and becomes a Lua
			// error.
			checkType(l,2,out a1);
			self.SetServerMaster(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetSpecDispItemLotTable(IntPtr l)
    {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			int a1;
			checkType(l,2,out a1);
			// The returned table is handed to pushValue, which decides how it appears on the Lua
			// side.
			var ret = self.GetSpecDispItemLotTable(a1); 
			pushValue(l, ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PressSkipButton(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			self.PressSkipButton(); 
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_WEIGHT_FILE_BASE(IntPtr l) {
		try {
			// These constants are static, so no checkSelf is done and the getter works whether or
			// not an instance is on the stack.
			pushValue(l, Saga.LoadingManager.WEIGHT_FILE_BASE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_WEIGHT_FILE_CHARACTER(IntPtr l) {
		try {
			pushValue(l, Saga.LoadingManager.WEIGHT_FILE_CHARACTER);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_WEIGHT_FILE_TIPS(IntPtr l) {
		try {
			pushValue(l, Saga.LoadingManager.WEIGHT_FILE_TIPS);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_WEIGHT_FILE_EVENT(IntPtr l) {
		try {
			pushValue(l, Saga.LoadingManager.WEIGHT_FILE_EVENT);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isFirstSkip(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			// The getter reads the instance field; Lua writes it through set_isFirstSkip, the only
			// setter in this class.
			pushValue(l, self.isFirstSkip);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isFirstSkip(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			bool v;
			// In a property write the new value arrives in slot 2, after the manager in slot 1.
			checkType(l, 2, out v);
			self.isFirstSkip = v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isFadeing(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			// isFadeing, serverMasterLastLoagingTime and IsShowLoading are registered with a null
			// setter, so from Lua they can only be read.
			pushValue(l, self.isFadeing);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_serverMasterLastLoagingTime(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			pushValue(l, self.serverMasterLastLoagingTime);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Instance(IntPtr l) {
		try {
			// Instance is static and reached without self, so Lua can get the manager before it
			// holds a reference, then make its other calls on that object.
			pushValue(l, Saga.LoadingManager.Instance);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_IsShowLoading(IntPtr l) {
		try {
			Saga.LoadingManager self = (Saga.LoadingManager)checkSelf(l);
			pushValue(l, self.IsShowLoading);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}

	/// <summary>
	/// Builds the Lua-side type for Saga.LoadingManager; a function left out of this list cannot be
	/// reached from Lua even though it is defined above.
	/// </summary>
	static public void reg(IntPtr l) {
		// getTypeTable opens the table for the type name; every addMember below fills it, and
		// createTypeMetatable at the end closes it, so that call must stay last.
		getTypeTable(l,"Saga.LoadingManager");
		// The short addMember form registers each function under its own C# method name, which is
		// the name Lua scripts call.
		addMember(l,LotType);
		addMember(l,LotDispItemsWithType);
		addMember(l,ChangeLoadingText);
		addMember(l,SetLoadingAnimation);
		addMember(l,FadeIn);
		addMember(l,FadeOut);
		addMember(l,FadeOutWithDownloading);
		addMember(l,ShowDownloading);
		addMember(l,SetTextStatus);
		addMember(l,SetProgressOverride);
		addMember(l,SetFirstSkipDownload);
		addMember(l,SetDownloadingProgress);
		addMember(l,ChangeNext);
		addMember(l,ChangePrev);
		addMember(l,ShowLoading);
		addMember(l,ForceHideLoading);
		addMember(l,HideLoading);
		addMember(l,FinishFading);
		addMember(l,ResetMasters);
		addMember(l,SetServerMaster);
		addMember(l,GetSpecDispItemLotTable);
		addMember(l,PressSkipButton);
		// The last argument false marks these members as static; together with Instance they are
		// reached on the type, not through an object.
		addMember(l,"WEIGHT_FILE_BASE",get_WEIGHT_FILE_BASE,null,false);
		addMember(l,"WEIGHT_FILE_CHARACTER",get_WEIGHT_FILE_CHARACTER,null,false);
		addMember(l,"WEIGHT_FILE_TIPS",get_WEIGHT_FILE_TIPS,null,false);
		addMember(l,"WEIGHT_FILE_EVENT",get_WEIGHT_FILE_EVENT,null,false);
		// true marks an instance member; isFirstSkip has both a getter and a setter, so Lua can
		// assign it.
		addMember(l,"isFirstSkip",get_isFirstSkip,set_isFirstSkip,true);
		addMember(l,"isFadeing",get_isFadeing,null,true);
		addMember(l,"serverMasterLastLoagingTime",get_serverMasterLastLoagingTime,null,true);
		addMember(l,"Instance",get_Instance,null,false);
		addMember(l,"IsShowLoading",get_IsShowLoading,null,true);
		// Declares UnityEngine.MonoBehaviour as the base type in the metatable, so that type's
		// bindings become the parent of this one.
		createTypeMetatable(l,null, typeof(Saga.LoadingManager),typeof(UnityEngine.MonoBehaviour));
	}
}
