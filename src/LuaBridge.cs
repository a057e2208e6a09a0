using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using SLua;
using SLuaTable = SLua.LuaTable;

using SimpleJSON;
using MiniJSON;

namespace Saga
{
	/// <summary>
	/// Gives Lua scripts reflection-based access to .NET. Scripts can create objects, call instance
	/// and static methods, read properties or fields, and parse nested enums by namespace and type
	/// name strings, with "Saga" as the default namespace. Lua table arguments are flattened into
	/// object arrays through ToObjectArray, which also turns suffixed strings into numbers. It also
	/// offers factories for common generic collections, add helpers that convert values to int, a
	/// SimpleJSON path walker, MiniJSON deserialization and a wrapper that turns a Lua function
	/// into an Action.
	/// </summary>
	public class LuaBridge : Singleton<LuaBridge>
	{
		public object New(string _namespace, string _type, SLuaTable _args)
		{
			// GetType returns null for unresolved names outside UnityEngine, and
			// Activator.CreateInstance then throws.
			Type type = GetType(_namespace, _type);

			if(_args == null)
				return Activator.CreateInstance(type);

			// The constructor is matched against the runtime types of the flattened values, so a
			// string such as "5to_i" arrives as int 5.
			object[] args = _args.ToObjectArray();
			return Activator.CreateInstance(type, args);
		}

		public object New(string _namespace, string _type)
		{
			return New(_namespace, _type, null);
		}

		public object New(string _type, SLuaTable _args)
		{
			return New("Saga", _type, _args);
		}

		public object New(string _type)
		{
			return New("Saga", _type, null);
		}

		public object Call(object _object, string _method, SLuaTable _args)
		{
			Type type = _object.GetType();
			// The lookup is by name only, so an overloaded method makes GetMethod throw
			// AmbiguousMatchException.
			MethodInfo method = type.GetMethod(
				_method,
				BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);

			if(_args == null)
				return method.Invoke(_object, new object[0]);

			object[] args = _args.ToObjectArray();		// pair를 사용하지는 않는다.
			return method.Invoke(_object, args);
		}

		public object Call(object _object, string _method, SLuaTable _args, SLuaTable _types)
		{
			Type type = _object.GetType();

			// Here _types is required; each entry is a type name string, first tried with
			// Type.GetType.
			object[] types = _types.ToObjectArray();	// array를 사용하지는 않는다.
			object[] args = _args == null ? new object[0] : _args.ToObjectArray();

			Type[] argTypes = new Type[types.Length];
			for(int i = 0;i < types.Length;++i) {
				string str = types[i].ToString();

				Type argType = Type.GetType(str);
				if(argType == null) {
					/*
					 *  NamespaceString.NestType.EnumType
					 */
					string[] parts = str.Split('.');
					// A name Type.GetType cannot resolve is read as Namespace.Class.Nested:
					// "Saga.Foo.Kind" finds Foo in Saga, then its nested type Kind, and any
					// further dots are ignored.
					argType = GetNestedType(parts[0], parts[1], parts[2]);

					// convert arg
					if(argType.IsEnum) {
						// A numeric argument for an enum parameter is converted through the member
						// name, so 2 becomes the member whose value is 2; a value with no named
						// member makes Enum.Parse throw.
						string strValue = Enum.GetName(argType, args[i].ToInt());
						args[i] = Enum.Parse(argType, strValue, false);
					}
				}

				argTypes[i] = argType;
			}

			// Passing explicit parameter types resolves overloads exactly, unlike the name-only
			// Call.
			MethodInfo method = type.GetMethod(_method, argTypes);
			return method.Invoke(_object, args);
		}

		public object Call(object _object, string _method)
		{
			return Call(_object, _method, null);
		}

		public object CallStatic(string _namespace, string _type, string _method, SLuaTable _args)
		{
			// InvokeMember lets the default binder pick among public static overloads, inherited
			// ones included, by the runtime argument types.
			BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static;
			Type type = GetType(_namespace, _type);

			if(_args == null)
				return type.InvokeMember(_method, flags, null, null, new object[0]);

			object[] args = _args.ToObjectArray();
			return type.InvokeMember(_method, flags, null, null, args);
		}

		public object CallStatic(string _type, string _method, SLuaTable _args)
		{
			return CallStatic("Saga", _type, _method, _args);
		}

		public object CallStatic(string _type, string _method)
		{
			return CallStatic(_type, _method, null);
		}

		public object GetProperty(object _object, string _propName)
		{
			Type type = _object.GetType();
			PropertyInfo prop = type.GetProperty(
				_propName,
				BindingFlags.GetProperty | BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);

			// A property wins over a field of the same name; the field lookup is only tried when
			// no property matches.
			if(prop != null) {
				return prop.GetGetMethod().Invoke(_object, null);
			}

			FieldInfo field = type.GetField(_propName, BindingFlags.GetField | BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
			return field.GetValue(_object);
		}

		public object GetStaticProperty(string _namespace, string _type, string _propName)
		{
			Type type = GetType(_namespace, _type);

			PropertyInfo prop = type.GetProperty(
				_propName,
				BindingFlags.GetProperty | BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public);

			if(prop != null) {
				return prop.GetGetMethod().Invoke(null, null);
			}

			FieldInfo field = type.GetField(_propName, BindingFlags.GetField | BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public);
			return field.GetValue(null);
		}

		public object GetStaticProperty(string _type, string _propName)
		{
			return GetStaticProperty("Saga", _type, _propName);
		}

		public object ParseEnum(string _nameSpace, string _classType, string _enumType, string _name)
		{
			return Enum.Parse(GetNestedType(_nameSpace, _classType, _enumType), _name);
		}

		private Type GetType(string _namespace, string _type)
		{
			// The first try searches the calling assembly and mscorlib; only the UnityEngine
			// namespace gets an assembly-qualified retry, and every other namespace yields null.
			string typename = string.Format("{0}.{1}", _namespace, _type);
			Type type = Type.GetType(typename);
			if(type != null)
				return type;

			string assemblyName = string.Empty;
			switch(_namespace) {
				case "UnityEngine":	assemblyName = "UnityEngine";	break;
				default:		return null;
			}

			type = Type.GetType(typename + "," + assemblyName);
			return type;
		}

        /// <summary>
        /// Assembly안에 들어있는 nested namespace에서 type을 가지고 옵니다.
        /// </summary>
        /// <param name="_nameSpace">assembly</param>
        /// <param name="_type">class</param>
        /// <param name="_nestType">nested namespace</param>
		private Type GetNestedType(string _nameSpace, string _type, string _nestType)
		{
            Type type = GetType(_nameSpace, _type);
            // Only a public nested type with that exact name is found; otherwise the result is
            // null.
            Type enumType = type.GetNestedType(_nestType);
			return enumType;
		}

		// SimpleJSON
		public JSONNode AccessNode(JSONNode _node, string _path)
		{
			JSONNode node = _node;
			// The path is split on '/', so "a/b/c" walks node["a"]["b"]["c"].
			string[] nextNodeNames = _path.Split('/');
			foreach(string name in nextNodeNames)
				node = node[name];

			return node;
		}

		// MiniJson
		public object JsonDeserialize(string _json)
		{
			return Json.Deserialize(_json);
		}

		public Dictionary<object, object> NewDictOO()
		{
			return new Dictionary<object, object>();
		}

		public Dictionary<string, object> NewDictSO()
		{
			return new Dictionary<string, object>();
		}

		public Dictionary<string, int> NewDictSI()
		{
			return new Dictionary<string, int>();
		}

		public Dictionary<string, string> NewDictSS()
		{
			return new Dictionary<string, string>();
		}

        /// <summary>
        /// The value is converted with ToInt before adding, so it fits an int-valued dictionary
        /// such as the one from NewDictSI.
        /// </summary>
        public void AddDictInt(IDictionary _dict, object _key, object _val)
		{
			_dict.Add(_key, _val.ToInt());
		}

		public List<object> NewListO()
		{
			return new List<object>();
		}

		public List<string> NewListS()
		{
			return new List<string>();
		}

		public List<int> NewLlstI()
		{
			return new List<int>();
		}

		/// <summary>
		/// Converts with ToInt first, so the value fits the list from NewLlstI.
		/// </summary>
		public void AddListInt(IList _list, object _val)
		{
			_list.Add(_val.ToInt());
		}

		public Action GetAction(LuaFunction _fnc)
		{
			// Each call of the returned Action runs the captured Lua function through the Lua
			// manager.
			Action action = () =>
			{
				Singleton<LuaManager>.instance.CallFunction(_fnc);
			};

			return action;
		}
	}
}
