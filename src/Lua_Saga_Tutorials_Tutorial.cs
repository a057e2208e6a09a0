/*
 * Exposes the tutorial class to Lua scripts through SLua. Each wrapper reads its arguments from
 * the Lua stack, calls the matching member of Saga.Tutorials.Tutorial, pushes any result and
 * returns how many values it pushed. reg installs every wrapper into one type table. Static
 * wrappers (the _s functions and the plain static property getters) read arguments from slot 1.
 * Instance wrappers first resolve slot 1 to the tutorial component with checkSelf and read their
 * arguments from slot 2 onward. Every wrapper catches managed exceptions and reports them to the
 * script as Lua errors carrying the exception text.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using UnityEngine;
using Saga;
using Saga.Tutorials;
/// <summary>
/// Lua binding for Tutorial. Most of its state is static, so scripts read it from the class table;
/// the instance members act on the running tutorial component.
/// </summary>
public class Lua_Saga_Tutorials_Tutorial : LuaObject {
	/// <summary>
	/// Takes a dictionary from slot 1 and hands it to the static initializer, then returns 0
	/// because nothing is pushed back. The MonoPInvokeCallback attribute marks the method as a
	/// native callback of the LuaCSFunction delegate type, which ahead-of-time compiled Unity
	/// builds need before a managed method can be handed to native Lua.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int InitializeCurrentProgresses_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType<System.Collections.Generic.Dictionary<string,object>>(l, 1, out System.Collections.Generic.Dictionary<string,object> progressDict);
			Saga.Tutorials.Tutorial.InitializeCurrentProgresses(progressDict);
			return 0;
		}
		catch (Exception e) {
			// Turning the exception into a Lua error keeps it from unwinding through the native
			// Lua caller. The script receives Exception.ToString, so the message includes the
			// managed stack trace.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Kill_s(System.IntPtr l) {
		try {
			// Kill takes no arguments and returns nothing, so the wrapper reads no stack slots and
			// pushes nothing.
			Saga.Tutorials.Tutorial.Kill();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadDefines_s(System.IntPtr l) {
		try {
			// The result of LoadDefines is pushed as the single return value seen by the script.
			var ret = Saga.Tutorials.Tutorial.LoadDefines();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetUpForTutorial_s(System.IntPtr l) {
		try {
			// The overload is picked by argument count and type. One Lua function selects the
			// callback overload, and no arguments selects the plain one. Anything else, for
			// example a single number, fails both tests and ends in the error below.
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(System.Action))) {
				// checkDelegate wraps the Lua function in slot 1 as a System.Action, so
				// SetUpForTutorial can invoke the script callback as an ordinary delegate.
				SLua.LuaDelegation.checkDelegate(l, 1, out System.Action callback);
				var ret = Saga.Tutorials.Tutorial.SetUpForTutorial(callback);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (argc == 0) {
				var ret = Saga.Tutorials.Tutorial.SetUpForTutorial();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int StartTutorial_s(System.IntPtr l) {
		try {
			// StartTutorial's return value is pushed back, so the script gets a result even though
			// it passes no arguments.
			var ret = Saga.Tutorials.Tutorial.StartTutorial();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetScenesDefineName_s(System.IntPtr l) {
		try {
			// Slot 1 is read as a SceneMainBase object, not as a scene name; a string passed here
			// does not select this overload-free call.
			SLua.LuaObject.checkType<Saga.SceneMainBase>(l, 1, out Saga.SceneMainBase sceneMainBase);
			Saga.Tutorials.Tutorial.SetScenesDefineName(sceneMainBase);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetDefineScriptName_s(System.IntPtr l) {
		try {
			// The script name in slot 1 is forwarded unchanged; this wrapper does no checking of
			// its own for empty or missing names.
			SLua.LuaObject.checkType(l, 1, out string definesScriptName);
			Saga.Tutorials.Tutorial.SetDefineScriptName(definesScriptName);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsProgressPhaseFhinished_s(System.IntPtr l) {
		try {
			// The target name comes from slot 1, and the boolean answer is pushed as the one
			// return value.
			SLua.LuaObject.checkType(l, 1, out string target);
			var ret = Saga.Tutorials.Tutorial.IsProgressPhaseFhinished(target);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ForceChangeTutorialVersion_s(System.IntPtr l) {
		try {
			// Arguments are positional: slot 1 is the target name and slot 2 the version. Because
			// a static wrapper has no self, a script must call it with a dot on the class table. A
			// colon call would put the table in slot 1 and shift both values.
			SLua.LuaObject.checkType(l, 1, out string target);
			SLua.LuaObject.checkType(l, 2, out int version);
			var ret = Saga.Tutorials.Tutorial.ForceChangeTutorialVersion(target, version);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ForcePhaseEndVersion_s(System.IntPtr l) {
		try {
			// Same argument layout as ForceChangeTutorialVersion_s: name in slot 1, version in
			// slot 2, one value pushed back.
			SLua.LuaObject.checkType(l, 1, out string target);
			SLua.LuaObject.checkType(l, 2, out int version);
			var ret = Saga.Tutorials.Tutorial.ForcePhaseEndVersion(target, version);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SendProgress(System.IntPtr l) {
		try {
			// Instance wrappers expect a colon call, so the tutorial object sits in slot 1 where
			// checkSelf reads it. The three arguments follow in slots 2 to 4 in the order addStep,
			// phase, isSave.
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out bool addStep);
			SLua.LuaObject.checkType(l, 3, out int phase);
			SLua.LuaObject.checkType(l, 4, out bool isSave);
			self.SendProgress(addStep, phase, isSave);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ReceiveProgress(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// The message in slot 2 must be an object implementing Saga.IMessage.
			SLua.LuaObject.checkType<Saga.IMessage>(l, 2, out Saga.IMessage msg);
			var ret = self.ReceiveProgress(msg);
			// The result is an enum. pushEnum sends its integer value, so scripts compare it
			// against numbers, not enum names.
			SLua.LuaObject.pushEnum(l, (int)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int AppendProgress(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// AppendProgress takes the same three values as SendProgress, preceded by an integer
			// packet type in slot 2. As a result, addStep, phase and isSave each sit one slot
			// further right than in SendProgress.
			SLua.LuaObject.checkType(l, 2, out int packetType);
			SLua.LuaObject.checkType(l, 3, out bool addStep);
			SLua.LuaObject.checkType(l, 4, out int phase);
			SLua.LuaObject.checkType(l, 5, out bool isSave);
			self.AppendProgress(packetType, addStep, phase, isSave);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetArrowTween(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// The tween is read from slot 2 as a uTools.uTweenPosition component and handed to the
			// tutorial unchanged.
			SLua.LuaObject.checkType<uTools.uTweenPosition>(l, 2, out uTools.uTweenPosition tween);
			self.SetArrowTween(tween);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int StepNext(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// StepNext needs only self, so nothing beyond slot 1 is read.
			self.StepNext();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetParameter(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// The parameter name in slot 2 selects the value, and whatever GetParameter returns is
			// pushed as the single result.
			SLua.LuaObject.checkType(l, 2, out string param);
			var ret = self.GetParameter(param);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int AppendTutorialParameter_s(System.IntPtr l) {
		try {
			// Unlike ReceiveProgress, this static form has no self, so the message comes from slot
			// 1.
			SLua.LuaObject.checkType<Saga.IMessage>(l, 1, out Saga.IMessage msg);
			Saga.Tutorials.Tutorial.AppendTutorialParameter(msg);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int InitializedScene_s(System.IntPtr l) {
		try {
			// InitializedScene takes no arguments, so it can be called with or without a table in
			// slot 1 and still reads nothing.
			Saga.Tutorials.Tutorial.InitializedScene();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Dispose(System.IntPtr l) {
		try {
			// This wrapper only forwards Dispose to the component in slot 1; it does not touch the
			// Lua-side reference to it.
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			self.Dispose();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnDisconnect_s(System.IntPtr l) {
		try {
			// OnDisconnect and OnNetworkError below are static notifications that take no
			// arguments and push nothing.
			Saga.Tutorials.Tutorial.OnDisconnect();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int OnNetworkError_s(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial.OnNetworkError();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_inputModule(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.inputModule);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_inputModule(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// The new value comes from slot 2, after self, and replaces the field directly.
			SLua.LuaObject.checkType<Saga.Tutorials.TutorialInputModule>(l, 2, out Saga.Tutorials.TutorialInputModule v);
			self.inputModule = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_currentArrow(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.currentArrow);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_currentArrow(System.IntPtr l) {
		try {
			Saga.Tutorials.Tutorial self = (Saga.Tutorials.Tutorial)SLua.LuaObject.checkSelf(l);
			// currentArrow holds a UnityEngine.GameObject, so slot 2 must carry a wrapped
			// GameObject.
			SLua.LuaObject.checkType<UnityEngine.GameObject>(l, 2, out UnityEngine.GameObject v);
			self.currentArrow = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_CharacterPresetId(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.CharacterPresetId);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_tutorialQuestId(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.tutorialQuestId);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ready(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.ready);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_isSceneStart(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.isSceneStart);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_isPlayingUser(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.isPlayingUser);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_QuestInterruptDamage(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.QuestInterruptDamage);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_QuestInterruptTargetId(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.QuestInterruptTargetId);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_isTutorialQuesting(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.isTutorialQuesting);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_isAvailable(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.Tutorials.Tutorial.isAvailable);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		// getTypeTable opens the table named after the full type name. Every addMember below fills
		// that table before createTypeMetatable completes the type, so any new member must be
		// added between these two calls.
		LuaObject.getTypeTable(l, "Saga.Tutorials.Tutorial");
		LuaObject.addMember(l, InitializeCurrentProgresses_s);
		LuaObject.addMember(l, Kill_s);
		LuaObject.addMember(l, LoadDefines_s);
		LuaObject.addMember(l, SetUpForTutorial_s);
		LuaObject.addMember(l, StartTutorial_s);
		LuaObject.addMember(l, SetScenesDefineName_s);
		LuaObject.addMember(l, SetDefineScriptName_s);
		LuaObject.addMember(l, IsProgressPhaseFhinished_s);
		LuaObject.addMember(l, ForceChangeTutorialVersion_s);
		LuaObject.addMember(l, ForcePhaseEndVersion_s);
		LuaObject.addMember(l, SendProgress);
		LuaObject.addMember(l, ReceiveProgress);
		LuaObject.addMember(l, AppendProgress);
		LuaObject.addMember(l, SetArrowTween);
		LuaObject.addMember(l, StepNext);
		LuaObject.addMember(l, GetParameter);
		LuaObject.addMember(l, AppendTutorialParameter_s);
		LuaObject.addMember(l, InitializedScene_s);
		LuaObject.addMember(l, Dispose);
		LuaObject.addMember(l, OnDisconnect_s);
		LuaObject.addMember(l, OnNetworkError_s);
		// For properties, the two functions are the getter and setter, and null means read-only
		// from Lua. The final flag is true for members read from an instance and false for those
		// read from the class table.
		LuaObject.addMember(l, "inputModule", get_inputModule, set_inputModule, true);
		LuaObject.addMember(l, "currentArrow", get_currentArrow, set_currentArrow, true);
		LuaObject.addMember(l, "CharacterPresetId", get_CharacterPresetId, null, false);
		LuaObject.addMember(l, "tutorialQuestId", get_tutorialQuestId, null, false);
		LuaObject.addMember(l, "ready", get_ready, null, false);
		LuaObject.addMember(l, "isSceneStart", get_isSceneStart, null, false);
		LuaObject.addMember(l, "isPlayingUser", get_isPlayingUser, null, false);
		LuaObject.addMember(l, "QuestInterruptDamage", get_QuestInterruptDamage, null, false);
		LuaObject.addMember(l, "QuestInterruptTargetId", get_QuestInterruptTargetId, null, false);
		LuaObject.addMember(l, "isTutorialQuesting", get_isTutorialQuesting, null, false);
		LuaObject.addMember(l, "isAvailable", get_isAvailable, null, false);
		// Passing null as the constructor registers no Lua constructor for the component.
		// Saga.LuaBaseBehaviour is named as the parent type.
		LuaObject.createTypeMetatable(l, null, typeof(Saga.Tutorials.Tutorial), typeof(Saga.LuaBaseBehaviour));
	}
}
