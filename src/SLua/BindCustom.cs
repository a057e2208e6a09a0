/*
 * Registers a fixed list of Lua binding classes with the Lua state l, which exposes SLua, Saga
 * managers, networking, tutorial, SimpleJSON, collection and string types to scripts.
 */
using System;
using SLua;
using LuaInterface;
using CinemaDirector;
using UnityEngine.UI;
using Saga;
using Saga.Tutorials;
using SimpleJSON;

namespace SLua
{
	[LuaBinder(3)]
    public class BindCustom
    {
        static public void Bind(IntPtr l)
        {
			Lua_SLua_Lua.reg(l);
			Lua_Saga_SoundPlayer.reg(l);
			Lua_Saga_PacketConst.reg(l);
			Lua_SimpleJSON_JSONNode.reg(l);
			Lua_SimpleJSON_JSONArray.reg(l);
			Lua_SimpleJSON_JSONClass.reg(l);
			Lua_SimpleJSON_JSONData.reg(l);
			Lua_SimpleJSON_JSON.reg(l);
			Lua_Saga_LoadingManager.reg(l);
			Lua_Saga_ResourceManager.reg(l);
			Lua_Saga_SceneManager.reg(l);
			Lua_Saga_Message.reg(l);
			Lua_Saga_PacketMessage.reg(l);
			Lua_Saga_Network.reg(l);
			Lua_Saga_Tutorials_Tutorial.reg(l);
			Lua_Saga_Tutorials_TutorialInputModule.reg(l);
			// Each closed generic type, such as List<int>, has its own binding class.
			Lua_System_Collections_Generic_List_1_int.reg(l);
			Lua_System_Collections_Generic_Dictionary_2_int_string.reg(l);
			Lua_System_String.reg(l);
        }
    }
}
