/*
 * Exposes the Saga.SoundPlayer component to Lua scripts through SLua, covering background music,
 * sound effects, voice playback and volume settings. Each static wrapper is a Lua C function: it
 * takes the SoundPlayer from stack slot 1 with checkSelf, reads the remaining arguments from slot
 * 2 onward, calls the matching C# member, pushes any result and returns how many values it pushed.
 * Any exception is passed to luaL_error, so Lua sees it as a script error instead of it crossing
 * the native boundary. reg must run once per Lua state to build the type table these functions are
 * looked up from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using SLua;
using Saga;

public class Lua_Saga_SoundPlayer : LuaObject {
	public Lua_Saga_SoundPlayer() {
	}
	/// <summary>
	/// Wrappers with no arguments and no result, like this one, follow the same pattern: take self
	/// from slot 1, call, and push nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ResetSceneResource(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.ResetSceneResource();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ClearVoiceResource(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.ClearVoiceResource();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Slots 2 to 4 must convert to the three lists and slot 5 to a string; a failed conversion
	/// throws and is reported through the catch.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PreloadSceneResource(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Collections.Generic.List<SoundPlayer.BGM> a1;
			checkType<System.Collections.Generic.List<SoundPlayer.BGM>>(l,2,out a1);
			System.Collections.Generic.List<SoundPlayer.SE> a2;
			checkType<System.Collections.Generic.List<SoundPlayer.SE>>(l,3,out a2);
			System.Collections.Generic.List<System.String> a3;
			checkType<System.Collections.Generic.List<System.String>>(l,4,out a3);
			System.String a4;
			checkType(l,5,out a4);
			// The IEnumerator is pushed as the single return value; this wrapper does not step it,
			// so any work it holds happens only when the Lua side or a coroutine advances it.
			System.Collections.IEnumerator ret=self.PreloadSceneResource(a1,a2,a3,a4);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The BGM enum comes from slot 2 and a string from slot 3, and the boolean result is pushed
	/// back for Lua to test.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int IsExistBGM(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			SoundPlayer.BGM a1;
			checkEnum(l,2,out a1);
			System.String a2;
			checkType(l,3,out a2);
			System.Boolean ret=self.IsExistBGM(a1,a2);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Picks an overload from the stack size, which counts self: a Lua call sp:SetBGM(bgm) gives a
	/// top of 2 and uses the one-argument overload, while sp:SetBGM(bgm, name) gives 3 and uses the
	/// two-argument overload.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SetBGM(IntPtr l) {
		try {
			int count = LuaDLL.lua_gettop(l);
			if(count==2){
				Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
				SoundPlayer.BGM a1;
				checkEnum(l,2,out a1);
				self.SetBGM(a1);
				return 0;
			}
			else if(count==3){
				Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
				SoundPlayer.BGM a1;
				checkEnum(l,2,out a1);
				System.String a2;
				checkType(l,3,out a2);
				self.SetBGM(a1,a2);
				return 0;
			}
			// Any other argument count, including a call with only self, is reported as an error
			// instead of being ignored.
			LuaDLL.luaL_error(l, "No matched override function to call");return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StopBGM(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.StopBGM();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlayButtonOK(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.PlayButtonOK();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlayButtonCancel(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.PlayButtonCancel();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Chooses an overload by matching the types from slot 2 onward, not only by counting them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlaySE(IntPtr l) {
		try {
			int count = LuaDLL.lua_gettop(l);
			// The string-name overload is tried first, so a Lua string in slot 2 always takes this
			// branch even though both branches also expect a GameObject in slot 3.
			if(matchType(l,count,2,typeof(System.String),typeof(UnityEngine.GameObject))){
				Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
				System.String a1;
				checkType(l,2,out a1);
				UnityEngine.GameObject a2;
				checkType(l,3,out a2);
				self.PlaySE(a1,a2);
				return 0;
			}
			else if(matchType(l,count,2,typeof(SoundPlayer.SE),typeof(UnityEngine.GameObject))){
				Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
				SoundPlayer.SE a1;
				checkEnum(l,2,out a1);
				UnityEngine.GameObject a2;
				checkType(l,3,out a2);
				self.PlaySE(a1,a2);
				return 0;
			}
			// Arguments that fit neither overload end up here as a script error.
			LuaDLL.luaL_error(l, "No matched override function to call");return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The Handle this pushes is what StopLoopSE later reads from slot 2, so Lua must keep it to
	/// stop this particular looping effect.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlayLoopSE(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			SoundPlayer.SE a1;
			checkEnum(l,2,out a1);
			UnityEngine.GameObject a2;
			checkType(l,3,out a2);
			SoundPlayer.Handle ret=self.PlayLoopSE(a1,a2);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Expects the Handle returned earlier by PlayLoopSE in slot 2.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StopLoopSE(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			SoundPlayer.Handle a1;
			checkType(l,2,out a1);
			self.StopLoopSE(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlayVoice(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			UnityEngine.GameObject a2;
			checkType(l,3,out a2);
			self.PlayVoice(a1,a2);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int StopVoice(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.StopVoice();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads four arguments in a fixed order: an integer in slot 2, a VoiceType enum in slot 3, a
	/// boolean in slot 4 and a GameObject in slot 5.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PlayCharacterVoice(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			CharacterConst.VoiceType a2;
			checkEnum(l,3,out a2);
			System.Boolean a3;
			checkType(l,4,out a3);
			UnityEngine.GameObject a4;
			checkType(l,5,out a4);
			self.PlayCharacterVoice(a1,a2,a3,a4);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int LoadVolumeSetting(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.LoadVolumeSetting();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int SaveVolumeSetting(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			self.SaveVolumeSetting();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Property accessors use the same stack layout: self in slot 1, and for setters the new value
	/// in slot 2.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_enabledSE(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushValue(l,self.enabledSE);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_enabledSE(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.enabledSE=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads the static SoundPlayer.Instance and never calls checkSelf, so it needs no object on
	/// the stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Instance(IntPtr l) {
		try {
			pushValue(l,SoundPlayer.Instance);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The enum is cast to int and pushed with pushEnum, so Lua receives the numeric value of
	/// currentBGM.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_currentBGM(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushEnum(l,(int)self.currentBGM);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_MasterVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushValue(l,self.MasterVolume);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The new volume is read as a System.Single and assigned straight to the property; any range
	/// check is left to the property.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_MasterVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.MasterVolume=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_BackgroundMusicVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushValue(l,self.BackgroundMusicVolume);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_BackgroundMusicVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.BackgroundMusicVolume=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_SoundEffectVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushValue(l,self.SoundEffectVolume);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_SoundEffectVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.SoundEffectVolume=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_VoiceVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			pushValue(l,self.VoiceVolume);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_VoiceVolume(IntPtr l) {
		try {
			Saga.SoundPlayer self=(Saga.SoundPlayer)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.VoiceVolume=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Opens the type table named "Saga.SoundPlayer", adds each method and property to it, and
	/// closes it with createTypeMetatable, so getTypeTable has to come first and
	/// createTypeMetatable last.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"Saga.SoundPlayer");
		addMember(l,ResetSceneResource);
		addMember(l,ClearVoiceResource);
		addMember(l,PreloadSceneResource);
		addMember(l,IsExistBGM);
		addMember(l,SetBGM);
		addMember(l,StopBGM);
		addMember(l,PlayButtonOK);
		addMember(l,PlayButtonCancel);
		addMember(l,PlaySE);
		addMember(l,PlayLoopSE);
		addMember(l,StopLoopSE);
		addMember(l,PlayVoice);
		addMember(l,StopVoice);
		addMember(l,PlayCharacterVoice);
		addMember(l,LoadVolumeSetting);
		addMember(l,SaveVolumeSetting);
		// Each property entry names its getter and setter; a null setter, as for Instance and
		// currentBGM, makes that property read-only from Lua.
		addMember(l,"enabledSE",get_enabledSE,set_enabledSE,true);
		// The final argument is false only here, matching Instance as the one accessor that reads
		// a static member and takes no self.
		addMember(l,"Instance",get_Instance,null,false);
		addMember(l,"currentBGM",get_currentBGM,null,true);
		addMember(l,"MasterVolume",get_MasterVolume,set_MasterVolume,true);
		addMember(l,"BackgroundMusicVolume",get_BackgroundMusicVolume,set_BackgroundMusicVolume,true);
		addMember(l,"SoundEffectVolume",get_SoundEffectVolume,set_SoundEffectVolume,true);
		addMember(l,"VoiceVolume",get_VoiceVolume,set_VoiceVolume,true);
		// UnityEngine.MonoBehaviour is given as the base type of Saga.SoundPlayer in this
		// metatable.
		createTypeMetatable(l,null, typeof(Saga.SoundPlayer),typeof(UnityEngine.MonoBehaviour));
	}
}
