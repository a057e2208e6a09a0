/*
 * Hosts the game's single Lua runtime and routes work into it. Initialize builds the Lua state on
 * a worker thread and hooks the network packet handler. The runtime is usable only once that
 * request runs and sets lua, which ready reports. SetUp must follow; it installs the Bridge global
 * and a garbage-collection check that runs on each update. Scripts are compiled into template
 * functions cached by name and later called to build per-object function tables, while incoming
 * packets reach Lua behaviours through per-behaviour packet-type tables.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;
using Saga.Threading;

namespace Saga
{
  public class LuaManager : Singleton<LuaManager>
  {
    public interface INetworkListener : NotifyHandler.INotifyListener
    {
    }

    public static readonly string LUA_BUNDLES_ROOT = "Additional/Lua/";
    public static readonly string LUA_BYTES_ROOT = "Additional/Lua/";
    /// <summary>
    /// Format templates whose {0} the caller fills, e.g. a scene name Town gives
    /// Additional/Lua/Scenes/Town.
    /// </summary>
    public static readonly string SCENE_MAIN_PATH = LUA_BUNDLES_ROOT + "Scenes/{0}";
    public static readonly string SCENE_LIST_PATH = LUA_BUNDLES_ROOT + "_LoadList/{0}";

    /// <summary>
    /// Work item that wraps an already-built LuaState in a Lua object on the worker thread and
    /// publishes it on the singleton, which is what makes ready true.
    /// </summary>
    private class LuaCreateRequest : WorkRequest
    {
      private LuaState ls;
      private System.IntPtr ptr;

      public LuaCreateRequest( LuaState _ls, System.IntPtr _ptr )
      {
        this.ls = _ls;
        this.ptr = _ptr;
      }

      public override void Execute()
      {
        Lua lua = new Lua( this.ls, this.ptr );
        Singleton<LuaManager>.Instance.lua = lua;
      }
    }

    /// <summary>
    /// Passed to SafeCall as the error callback; Initialize resets it to null, so handlers must be
    /// assigned after initialization.
    /// </summary>
    public System.Action onError;
    private Lua lua;
    private LuaFunction gcFunc;
    private NotifyHandler notify;
    /// <summary>
    /// Maps each registered behaviour to its table of packet type to Lua function name; entries are
    /// added and removed together with the notify listener.
    /// </summary>
    private Dictionary<LuaBaseBehaviour, Dictionary<int, string>> dispatchTable = new Dictionary<LuaBaseBehaviour, Dictionary<int, string>>();
    /// <summary>
    /// Compiled script chunks keyed by script name; a value can be null when compilation failed,
    /// which GetFunctionTable reports separately from a missing key.
    /// </summary>
    private Dictionary<string, LuaFunction> luaTemplateCache = new Dictionary<string, LuaFunction>();

    public bool ready { get { return this.lua != null; } }

    /// <summary>
    /// The packet handler is unhooked before disposal so no packet is forwarded into a disposed
    /// runtime; a second call skips disposal because lua is already null.
    /// </summary>
    public void Exit()
    {
      this.UnRegisterNetworkEventHandler();
      if( this.lua != null ) {
        this.lua.Dispose();
        this.lua = null;
      }
    }

    /// <summary>
    /// notify must exist before the packet handler is registered, because NetworkEventHandler reads
    /// it on every packet; lua stays null after return until the worker thread runs the create
    /// request.
    /// </summary>
    public void Initialize<T>( T _regGo ) where T : MonoBehaviour, IRegisterOnUpdate
    {
      this.notify = new NotifyHandler();
      this.CreateLua();
      this.RegisterNetworkEventHandler();
      this.onError = null;
    }

    /// <summary>
    /// The LuaState is constructed on the calling thread; only wrapping it in Lua is deferred to
    /// the worker.
    /// </summary>
    private void CreateLua()
    {
      LuaState ls = new LuaState();
      LuaCreateRequest req = new LuaCreateRequest( ls, ls.L );
      WorkerThread.Instance.PushRequest( req );
    }

    //-----------------
    //  Network Event Handle
    //-----------------
    private void RegisterNetworkEventHandler()
    {
      Network.Instance.RegisterPacketHandler( NetworkEventHandler );
    }

    private void UnRegisterNetworkEventHandler()
    {
      Network.Instance.UnregisterPacketHandler( NetworkEventHandler );
    }

    /// <summary>
    /// With no listeners the packet is dropped at once. Otherwise the packet's PacketType picks the
    /// Lua function name per listener; e.g. a table mapping 12 to OnLogin makes a type-12 packet
    /// call OnLogin with the message as its only argument, and other types are ignored.
    /// </summary>
    private void NetworkEventHandler( IMessage _msg )
    {
      if( this.notify.GetListenersCount() == 0 ) {
        return;
      }

      this.notify.Notify<LuaBaseBehaviour>( delegate( LuaBaseBehaviour _listener )
      {
        // A null listener is removed from both the dispatch table and the notifier.
        if( _listener == null ) {
          this.UnRegisterNetworkNotify( _listener );
          return;
        }

        Dictionary<int, string> listenerDispatch;
        if( !this.dispatchTable.TryGetValue( _listener, out listenerDispatch ) ) {
          return;
        }

        string function = null;
        if( !listenerDispatch.TryGetValue( _msg.PacketType, out function ) ) {
          return;
        }

        _listener.LuaCall( function, new object[] {_msg} );
      } );
    }

    public void RegisterNetworkNotify( LuaBaseBehaviour _luaBehaviour, Dictionary<int, string> _dispatch )
    {
      // Null or empty tables register nothing; registering the same behaviour twice throws, since
      // Dictionary.Add rejects a duplicate key.
      if( _dispatch == null || _dispatch.Count == 0 ) {
        return;
      }

      this.dispatchTable.Add( _luaBehaviour, _dispatch );
      this.notify.AddListener( _luaBehaviour );
    }

    public void UnRegisterNetworkNotify( LuaBaseBehaviour _luaBehaviour )
    {
      this.dispatchTable.Remove( _luaBehaviour );

      if( this.notify != null ) {
        this.notify.RemoveListener( _luaBehaviour );
      }
    }

    //-----------------
    //  Script Manage
    //-----------------
    public void SetUp<T>( T _regGo ) where T : MonoBehaviour, IRegisterOnUpdate
    {
      // Requires ready to be true, because lua is used without a check.
      this.lua[ "Bridge" ] = Singleton<LuaBridge>.Instance;

      // gcFunc forces a full collection only when heap use in kilobytes exceeds gc_threshold, then
      // raises the threshold to at least the post-collection size plus 250; e.g. threshold 5000
      // with 5600 KB still in use after collecting makes the next collection wait until use passes
      // 5850 KB.
      this.lua.DoString( @"
import ""UnityEngine""
import ""UnityEngine.UI""
import ""Saga""
local gc_threshold = 5000;
local gc_threshold_ceil = 10000;
local pause = 120;
local mul = 150;
local used = 0;

collectgarbage('setpause', pause);
collectgarbage('setstepmul', mul);
collectgarbage('collect');

gcFunc = function()
  if collectgarbage('count') <= gc_threshold then
    return;
  end 

  collectgarbage('collect');
  used = collectgarbage('count');

  if gc_threshold < used then
    gc_threshold  = used;
  end

  gc_threshold = gc_threshold + 250;
  UnityEngine.Debug.Log('set:gc_threshold '..gc_threshold);

  if gc_threshold_ceil <= gc_threshold then
    gc_threshold_ceil = gc_threshold_ceil + gc_threshold_ceil;
  end
end
" );

      // The cast yields null if the chunk did not define gcFunc, in which case the update hook
      // does nothing.
      this.gcFunc = this.lua[ "gcFunc" ] as LuaFunction;

      this.lua.RegisterTick( _regGo );
      _regGo.RegisterOnUpdate( delegate
      {
        if( this.gcFunc != null ) {
          this.gcFunc.call();
        }
      } );
    }

    public void AddScript( string _scriptName, byte[] _bytes )
    {
      // A failed compile is logged, and the name is still cached with a null value; an existing
      // entry under the same name is replaced.
      LuaFunction func = this.lua.DoString( _bytes, _scriptName ) as LuaFunction;
      if( func == null ) {
        Debug.LogError( "Failed load script : " + _scriptName );
      }

      if( this.luaTemplateCache.ContainsKey( _scriptName ) ) {
        this.luaTemplateCache[ _scriptName ] = func;

      } else {
        this.luaTemplateCache.Add( _scriptName, func );
      }
    }

    public bool IsTemplateCached( string _scriptName )
    {
      return this.luaTemplateCache.ContainsKey( _scriptName );
    }

    public LuaTable DoString( string _script )
    {
      return this.lua.DoString( _script ) as LuaTable;
    }

    /// <summary>
    /// Calls the cached chunk with _this and _field as its arguments and returns the result only
    /// when it is a table; a missing name and a null cached chunk both log and return null.
    /// </summary>
    public LuaTable GetFunctionTable( string _scriptName, object _this, Dictionary<string, GameObject> _field )
    {
      if( !this.IsTemplateCached( _scriptName ) ) {
        Debug.LogError( "Cannot load script : " + _scriptName );
        return null;
      }

      LuaFunction func = this.luaTemplateCache[ _scriptName ];
      if( func == null ) {
        Debug.LogError( "Failed to load Lua script : " + _scriptName );
        return null;
      }

      object table = func.call( _this, _field );
      return table as LuaTable;
    }

    public void RemoveScript( string _scriptName )
    {
      this.luaTemplateCache.Remove( _scriptName );
    }

    public LuaFunction GetFunction( LuaTable _functionTable, string _functionName )
    {
      if( _functionTable == null ) {
        return null;
      }
      return _functionTable[ _functionName ] as LuaFunction;
    }

    public object CallFunction( LuaFunction _luaFunc, object[] _args = null )
    {
      // Returns null until the worker thread has created the runtime.
      if( this.lua == null ) {
        return null;
      }

      return this.lua.SafeCall( _luaFunc, _args, this.onError );
    }
  }
}
