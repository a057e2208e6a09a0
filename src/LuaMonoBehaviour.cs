/*
 * A concrete component that forwards each Unity lifecycle callback to the matching Lua function.
 * Awake sets up the Lua binding before calling Lua Awake, then hands the component to the scene
 * manager for later disposal.
 */
using System;
using UnityEngine;

using SLua;
using SLuaTable = SLua.LuaTable;

namespace Saga
{
	/// <summary>
	/// Lua Table의 함수를 mapping합니다.
	/// </summary>
	public class LuaMonoBehaviour : LuaBaseBehaviour, IDisposable
	{
		public LuaMonoBehaviour() : base()
		{

		}

		private void Awake()
		{
			SetUpLua();

			LuaAwake();
            SceneManager.Instance.SetDisposable(this);
		}

		private void Start()
		{
			LuaStart();
		}

		private void Update()
		{
			LuaUpdate();
		}

		private void OnEnable()
		{
			LuaOnEnable();
		}

		private void OnDisable()
		{
			LuaOnDisable();
		}

		private void OnDestroy()
		{
			LuaOnDestroy();
			// LuaManager에서 관리하기때문에 파괴되지 않도록 여기서 호출하지 않는다.
		}

		public override void Dispose()
		{
			LuaDispose();

			base.Dispose();
		}
	}
}
