/*
 * Exposes Saga.SceneManager to Lua scripts through SLua. Each static wrapper reads the instance
 * from Lua stack slot 1 and any arguments from slots 2 and 3. It then calls the matching C#
 * method, pushes the result, and returns how many values it pushed. Any C# exception becomes a Lua
 * error instead of escaping into native code. reg binds the wrappers to Lua names on the type
 * table and must run before scripts touch Saga.SceneManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using SLua;

public class Lua_Saga_SceneManager : LuaObject
{
    /// <summary>
    /// The attribute lets the static method be handed to the native Lua runtime as a LuaCSFunction
    /// callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int RegisterOnUpdate(IntPtr l) {
        try {
            // Slot 1 is the receiver, so Lua must call these with colon syntax; a dot call shifts
            // every argument by one.
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Action callback;
            // Turns the Lua function in slot 2 into a C# Action that the manager keeps and invokes
            // later.
            LuaDelegation.checkDelegate(l, 2, out callback);
            self.RegisterOnUpdate(callback);
            // Returns 0 because nothing is pushed back to Lua.
            return 0;
        } catch (Exception e) {
            // luaL_error raises a Lua error carrying the full exception text, so the Lua caller
            // sees the C# failure as an ordinary error.
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int LoadScene(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            // The scene id arrives from Lua as a number and is read as the SceneId enum.
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            object data;
            // Reading slot 3 as object accepts any Lua value, so the payload is passed on without
            // type checks here.
            checkType<object>(l, 3, out data);
            bool result = self.LoadScene(sceneId, data);
            pushValue(l, result);
            // One result, the boolean from LoadScene, is left on the Lua stack.
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int LoadSceneByScheme(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            string scheme;
            checkType(l, 2, out scheme);
            bool result = self.LoadSceneByScheme(scheme);
            pushValue(l, result);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int LoadSceneByParams(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Dictionary<string, string> parameters;
            // The Lua argument must convert to a string-to-string dictionary; if conversion fails,
            // the error path below reports it.
            checkType<Dictionary<string, string>>(l, 2, out parameters);
            bool result = self.LoadSceneByParams(parameters);
            pushValue(l, result);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int BackScene(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            bool result = self.BackScene();
            pushValue(l, result);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int SetDisposable(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            IDisposable disposable;
            // Slot 3 is unused; the object in slot 2 must implement IDisposable.
            checkType<IDisposable>(l, 2, out disposable);
            self.SetDisposable(disposable);
            return 0;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ClearSceneList(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            self.ClearSceneList();
            return 0;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int IsStoredSceneData(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            bool result = self.IsStoredSceneData(sceneId);
            pushValue(l, result);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int StoreSceneData(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            object data;
            // Same any-value payload as LoadScene, keyed by the scene id read from slot 2.
            checkType<object>(l, 3, out data);
            self.StoreSceneData(sceneId, data);
            return 0;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int RemoveSceneData(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            self.RemoveSceneData(sceneId);
            return 0;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int LoadSceneData(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            object data = self.LoadSceneData(sceneId);
            // Whatever object was stored for the id is pushed back as is, so Lua gets the same
            // value it stored.
            pushValue(l, data);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int InitializeLua(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            IEnumerator routine = self.InitializeLua();
            // The enumerator is pushed as a plain object; Lua receives it as a userdata and must
            // drive it itself.
            pushValue(l, (object)routine);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetCurrentSceneName(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            string name = self.GetCurrentSceneName();
            pushValue(l, name);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetSceneName(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            Saga.SceneManager.SceneId sceneId;
            checkEnum<Saga.SceneManager.SceneId>(l, 2, out sceneId);
            string name = self.GetSceneName(sceneId);
            pushValue(l, name);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_Instance(IntPtr l) {
        try {
            // The cast picks the UnityEngine.Object overload of pushValue for the singleton.
            pushValue(l, (UnityEngine.Object)Saga.SceneManager.Instance);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_CurrentScene(IntPtr l) {
        try {
            Saga.SceneManager self = (Saga.SceneManager)checkSelf(l);
            // The enum is pushed as its integer value, so Lua compares CurrentScene against
            // numbers.
            pushEnum(l, (int)self.CurrentScene);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Builds the Lua type table for Saga.SceneManager, adding each wrapper under its method name.
    /// </summary>
    public static void reg(IntPtr l) {
        getTypeTable(l, "Saga.SceneManager");
        addMember(l, RegisterOnUpdate);
        addMember(l, LoadScene);
        addMember(l, LoadSceneByScheme);
        addMember(l, LoadSceneByParams);
        addMember(l, BackScene);
        addMember(l, SetDisposable);
        addMember(l, ClearSceneList);
        addMember(l, IsStoredSceneData);
        addMember(l, StoreSceneData);
        addMember(l, RemoveSceneData);
        addMember(l, LoadSceneData);
        addMember(l, InitializeLua);
        addMember(l, GetCurrentSceneName);
        addMember(l, GetSceneName);
        // The final argument false registers Instance as a static member. The null setter makes it
        // read-only from Lua.
        addMember(l, "Instance", get_Instance, null, false);
        // true marks CurrentScene as an instance property. Like Instance, it has no setter.
        addMember(l, "CurrentScene", get_CurrentScene, null, true);
        // Closes the type table and gives it MonoBehaviour as the base type. Members not listed
        // above are then looked up on the MonoBehaviour binding.
        createTypeMetatable(l, null, typeof(Saga.SceneManager), typeof(MonoBehaviour));
    }
}
