// Stand-in for the SLua library's Lua class (library not on this machine); it stays beside SLua/ICompatibilityKLI.cs, which is internal to the game assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace SLua
{
	/// <summary>
	/// The game's handle on its Lua state, with the LuaInterface-style calls of ICompatibilityKLI.
	/// Creating it registers every [LuaBinder] class's bindings, lowest order first.
	/// </summary>
	public class Lua : ICompatibilityKLI
	{
		private LuaState luaState;

		public Lua( LuaState _luaState, IntPtr _l )
		{
			this.luaState = _luaState;

			List<KeyValuePair<int, Type>> binders = new List<KeyValuePair<int, Type>>();
			foreach( Type type in typeof( Lua ).Assembly.GetTypes() ) {
				LuaBinderAttribute binder = (LuaBinderAttribute)Attribute.GetCustomAttribute( type, typeof( LuaBinderAttribute ) );
				if( binder != null ) {
					binders.Add( new KeyValuePair<int, Type>( binder.order, type ) );
				}
			}
			binders.Sort( ( a, b ) => a.Key.CompareTo( b.Key ) );

			foreach( KeyValuePair<int, Type> binder in binders ) {
				binder.Value.GetMethod( "Bind", BindingFlags.Public | BindingFlags.Static ).Invoke( null, new object[] { _l } );
			}
		}

		public object this[ string fullPath ]
		{
			get { return this.luaState[ fullPath ]; }
			set { this.luaState[ fullPath ] = value; }
		}

		public object DoFile( string fileName )
		{
			return this.DoString( File.ReadAllBytes( fileName ), fileName );
		}

		/// <summary>
		/// Returns the chunk's result, or null when it fails to load or run; the error is logged.
		/// </summary>
		public object DoString( string chunk )
		{
			try {
				return this.luaState.doString( chunk );
			} catch( LuaException e ) {
				Debug.LogError( e.Message );
				return null;
			}
		}

		public object DoString( byte[] chunk, string chunkName )
		{
			try {
				return this.luaState.doBuffer( chunk, chunkName );
			} catch( LuaException e ) {
				Debug.LogError( chunkName + " : " + e.Message );
				return null;
			}
		}

		public LuaFunction GetFunction( string fullPath )
		{
			return this.luaState.getFunction( fullPath );
		}

		public double GetNumber( string fullPath )
		{
			object value = this.luaState[ fullPath ];
			return value == null ? 0d : Convert.ToDouble( value );
		}

		public string GetString( string fullPath )
		{
			object value = this.luaState[ fullPath ];
			return value == null ? null : value.ToString();
		}

		public LuaTable GetTable( string fullPath )
		{
			return this.luaState.getTable( fullPath );
		}

		/// <summary>
		/// Releases, once a frame of _regGo, the Lua references the .NET GC has let go.
		/// </summary>
		public void RegisterTick<T>( T _regGo ) where T : MonoBehaviour, IRegisterOnUpdate
		{
			_regGo.RegisterOnUpdate( this.luaState.checkRef );
		}

		/// <summary>
		/// Calls _func protected: a Lua error is logged, onError runs and null is returned.
		/// </summary>
		public object SafeCall( LuaFunction _func, object[] _args, Action _onError )
		{
			try {
				return _func.call( _args );
			} catch( LuaException e ) {
				Debug.LogError( e.Message );
				if( _onError != null ) {
					_onError();
				}
				return null;
			}
		}

		public void Dispose()
		{
			if( this.luaState != null ) {
				this.luaState.Dispose();
				this.luaState = null;
			}
		}
	}
}
