/*
 * Binds a Unity component to a cached Lua script template. SetUpLua builds a per-instance function
 * table from the script name and the inspector key/object pairs. It looks up the lifecycle
 * functions once and registers any PacketDispatch table with the Lua manager. Subclasses forward
 * Unity callbacks through the protected Lua* wrappers, which do nothing for functions the script
 * does not define. LuaCall resolves other functions on demand and caches them by name. SetUpLua
 * must run first, since every later lookup uses the function table it fills.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SLua;
using SLuaTable = SLua.LuaTable;

namespace Saga
{
    public abstract class LuaBaseBehaviour : MonoBehaviour, IDisposable, LuaManager.INetworkListener, NotifyHandler.INotifyListener
    {
        [Serializable]
        protected class Field
        {
            public string key;
            public GameObject value;
        }

        [SerializeField]
        protected string scriptName = LuaManager.LUA_BYTES_ROOT;

        [SerializeField]
        protected List<Field> fields = new List<Field>();

        private LuaTable functionTable;

        private LuaFunction luaAwake;
        private LuaFunction luaStart;
        private LuaFunction luaUpdate;
        private LuaFunction luaOnEnable;
        private LuaFunction luaOnDisable;
        private LuaFunction luaOnDestroy;
        private LuaFunction luaDispose;

        private LuaTable packetDispatch;
        private Dictionary<string, LuaFunction> functionCache = new Dictionary<string, LuaFunction>();

        protected LuaBaseBehaviour()
        {

        }

        protected void SetUpLua()
        {
            // Returns early when the template is not cached, leaving all function fields null, so
            // each Lua* wrapper then does nothing.
            if(Singleton<LuaManager>.Instance.IsTemplateCached(scriptName) == false)
                return;

            Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();
            foreach(Field field in fields) {
                // Entries with an empty or null key or no object are skipped; a repeated key makes
                // Dictionary.Add throw.
                if(field.key == string.Empty || field.key == null || field.value == null)
                	continue;

                dict.Add(field.key, field.value);
            }

            functionTable = Singleton<LuaManager>.Instance.GetFunctionTable(scriptName, this, dict);

            // Lua Base
            luaAwake = Singleton<LuaManager>.Instance.GetFunction(functionTable, "Awake");
            luaStart = Singleton<LuaManager>.Instance.GetFunction(functionTable, "Start");
            luaUpdate = Singleton<LuaManager>.Instance.GetFunction(functionTable, "Update");
            luaOnEnable = Singleton<LuaManager>.Instance.GetFunction(functionTable, "OnEnable");
            luaOnDisable = Singleton<LuaManager>.Instance.GetFunction(functionTable, "OnDisable");
            luaOnDestroy = Singleton<LuaManager>.Instance.GetFunction(functionTable, "OnDestroy");
            luaDispose = Singleton<LuaManager>.Instance.GetFunction(functionTable, "Dispose");

            // PacketDispatch
            SLuaTable luaPacketDispatch = functionTable["PacketDispatch"] as SLuaTable;
            // PacketDispatch is optional; its keys are converted to int and its values to strings,
            // so a key 1001 with value "OnLogin" becomes the entry 1001 -> "OnLogin".
            if(luaPacketDispatch != null) {
                Dictionary<int, string> PacketDispatch = new Dictionary<int, string>();
                foreach(SLuaTable.TablePair pair in luaPacketDispatch) {
                    // Two keys that convert to the same int make Add throw.
                    PacketDispatch.Add(pair.key.ToInt(), pair.value.ToString());
                }
                Singleton<LuaManager>.Instance.RegisterNetworkNotify(this, PacketDispatch);
            }
        }

        // Lua Base
        protected void LuaAwake() { if(luaAwake != null) Singleton<LuaManager>.Instance.CallFunction(luaAwake); }
        protected void LuaStart() { if(luaStart != null) Singleton<LuaManager>.Instance.CallFunction(luaStart); }
        protected void LuaUpdate() { if(luaUpdate != null) Singleton<LuaManager>.Instance.CallFunction(luaUpdate); }
        protected void LuaOnEnable() { if(luaOnEnable != null) Singleton<LuaManager>.Instance.CallFunction(luaOnEnable); }
        protected void LuaOnDisable() { if(luaOnDisable != null) Singleton<LuaManager>.Instance.CallFunction(luaOnDisable); }
        protected void LuaOnDestroy() { if(luaOnDestroy != null) Singleton<LuaManager>.Instance.CallFunction(luaOnDestroy); }
        protected void LuaDispose() { if(luaDispose != null) Singleton<LuaManager>.Instance.CallFunction(luaDispose); }

        public object LuaCall(string _method, params object[] _args)
        {
            LuaFunction func;
            // Only successful lookups are cached, so a function the script lacks returns null and
            // is looked up again on every call.
            if(!functionCache.TryGetValue(_method, out func)) {
                func = Singleton<LuaManager>.Instance.GetFunction(functionTable, _method);
                if(func == null) return null;

                functionCache.Add(_method, func);
            }

            return Singleton<LuaManager>.Instance.CallFunction(func, _args);
        }

        /// <summary>
        /// LuaMonoBehaviour's override runs the Lua Dispose function first and then this.
        /// </summary>
        public virtual void Dispose()
        {
            Singleton<LuaManager>.Instance.UnRegisterNetworkNotify(this);
            Singleton<LuaManager>.Instance.RemoveScript(scriptName);
        }
    }
}
