// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject/AndroidJavaProxy: each call goes to the C# stand-in registered for that Java class name (engine not on this machine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
		public AndroidJavaException(string message, Exception inner) : base(message, inner) { }
	}

	// Java class name -> the C# class standing in for it. Static Java members are its static members,
	// instance members its instance members (methods by name and argument count, fields or properties by name).
	public static class AndroidJavaStandIns
	{
		static readonly Dictionary<string, Type> byName = new Dictionary<string, Type>();
		static readonly Dictionary<Type, string> byType = new Dictionary<Type, string>();
		static readonly object gate = new object();

		public static void Register(string javaClassName, Type standIn)
		{
			lock (gate)
			{
				byName[javaClassName] = standIn;
				byType[standIn] = javaClassName;
			}
		}

		internal static Type Find(string javaClassName)
		{
			lock (gate)
			{
				Type t;
				return javaClassName != null && byName.TryGetValue(javaClassName.Replace('/', '.'), out t) ? t : null;
			}
		}

		internal static string NameOf(Type t)
		{
			lock (gate)
			{
				for (Type x = t; x != null; x = x.BaseType)
				{
					string n;
					if (byType.TryGetValue(x, out n)) return n;
				}
				return t.FullName;
			}
		}

		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;

		internal static object Invoke(Type type, object target, string method, object[] args)
		{
			if (args == null) args = new object[0];
			BindingFlags flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				if (m.Name != method) continue;
				object[] converted;
				if (!TryConvert(m.GetParameters(), args, out converted)) continue;
				try { return m.Invoke(target, converted); }
				catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException); }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + method + "' in class " + NameOf(type));
		}

		internal static object Construct(Type type, object[] args)
		{
			if (args == null) args = new object[0];
			foreach (ConstructorInfo c in type.GetConstructors(Any | BindingFlags.Instance))
			{
				object[] converted;
				if (!TryConvert(c.GetParameters(), args, out converted)) continue;
				try { return c.Invoke(converted); }
				catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException); }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor with " + args.Length + " arguments in class " + NameOf(type));
		}

		internal static object GetMember(Type type, object target, string name)
		{
			BindingFlags flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo f = type.GetField(name, flags);
			if (f != null) return f.GetValue(target);
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null) return p.GetValue(target);
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in class " + NameOf(type));
		}

		internal static void SetMember(Type type, object target, string name, object value)
		{
			BindingFlags flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo f = type.GetField(name, flags);
			if (f != null) { f.SetValue(target, ToParameter(value, f.FieldType)); return; }
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null) { p.SetValue(target, ToParameter(value, p.PropertyType)); return; }
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in class " + NameOf(type));
		}

		static bool TryConvert(ParameterInfo[] ps, object[] args, out object[] converted)
		{
			converted = null;
			if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]) && !(args.Length == 1 && args[0] is object[]))
			{
				converted = new object[] { args };
				return true;
			}
			if (ps.Length != args.Length) return false;
			converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				object a = args[i];
				if (a == null)
				{
					if (pt.IsValueType) return false;
					continue;
				}
				if (pt.IsInstanceOfType(a)) { converted[i] = a; continue; }
				AndroidJavaObject wrapped = a as AndroidJavaObject;
				if (wrapped != null && wrapped.instance != null && pt.IsInstanceOfType(wrapped.instance)) { converted[i] = wrapped.instance; continue; }
				if (pt == typeof(AndroidJavaObject)) { converted[i] = Wrap(a); continue; }
				if (pt.IsPrimitive && a is IConvertible && a.GetType().IsPrimitive)
				{
					try { converted[i] = Convert.ChangeType(a, pt); continue; }
					catch (Exception) { return false; }
				}
				return false;
			}
			return true;
		}

		internal static object ToParameter(object value, Type t)
		{
			if (value == null || t.IsInstanceOfType(value)) return value;
			AndroidJavaObject w = value as AndroidJavaObject;
			if (w != null && t.IsInstanceOfType(w.instance)) return w.instance;
			return Convert.ChangeType(value, t);
		}

		internal static AndroidJavaObject Wrap(object value)
		{
			if (value == null) return null;
			AndroidJavaObject w = value as AndroidJavaObject;
			if (w != null) return w;
			return new AndroidJavaObject(value, NameOf(value.GetType()));
		}

		// a stand-in's answer as the type the game asked for
		internal static T Result<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T) return (T)value;
			Type t = typeof(T);
			if (t == typeof(AndroidJavaObject)) return (T)(object)Wrap(value);
			if (t.IsArray && value is Array)
			{
				Array src = (Array)value;
				Type e = t.GetElementType();
				Array dst = Array.CreateInstance(e, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object v = src.GetValue(i);
					dst.SetValue(e == typeof(AndroidJavaObject) ? Wrap(v) : (v == null ? null : Convert.ChangeType(v, e)), i);
				}
				return (T)(object)dst;
			}
			if (t == typeof(string)) return (T)(object)value.ToString();
			return (T)Convert.ChangeType(value, t);
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly object instance;
		internal readonly Type standIn;
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			standIn = AndroidJavaStandIns.Find(className);
			if (standIn == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			instance = AndroidJavaStandIns.Construct(standIn, args);
		}

		internal AndroidJavaObject(object instance, string className)
		{
			this.instance = instance;
			this.className = className;
			standIn = instance.GetType();
		}

		// a class reference (AndroidJavaClass): no instance, static members only
		internal AndroidJavaObject(string className, bool isClass)
		{
			this.className = className;
			standIn = AndroidJavaStandIns.Find(className);
		}

		internal Type StandInOrFail()
		{
			if (standIn == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return standIn;
		}

		public void Call(string methodName, params object[] args) { AndroidJavaStandIns.Invoke(StandInOrFail(), Target(), methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return AndroidJavaStandIns.Result<T>(AndroidJavaStandIns.Invoke(StandInOrFail(), Target(), methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { AndroidJavaStandIns.Invoke(StandInOrFail(), null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return AndroidJavaStandIns.Result<T>(AndroidJavaStandIns.Invoke(StandInOrFail(), null, methodName, args)); }
		public T Get<T>(string fieldName) { return AndroidJavaStandIns.Result<T>(AndroidJavaStandIns.GetMember(StandInOrFail(), Target(), fieldName)); }
		public void Set<T>(string fieldName, T val) { AndroidJavaStandIns.SetMember(StandInOrFail(), Target(), fieldName, val); }
		public T GetStatic<T>(string fieldName) { return AndroidJavaStandIns.Result<T>(AndroidJavaStandIns.GetMember(StandInOrFail(), null, fieldName)); }
		public void SetStatic<T>(string fieldName, T val) { AndroidJavaStandIns.SetMember(StandInOrFail(), null, fieldName, val); }

		object Target()
		{
			if (instance == null) throw new AndroidJavaException("java.lang.NullPointerException: instance call on class " + className);
			return instance;
		}

		/// <summary>
		/// Both raw pointers are always IntPtr.Zero in this stub, unlike Unity, where they are the
		/// JNI references of the Java object and its class.
		/// </summary>
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { IDisposable d = instance as IDisposable; if (d != null) d.Dispose(); }

		public override string ToString() { return instance != null ? instance.ToString() : className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	// the game's callback object; a stand-in calls it back through Invoke, by Java method name
	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;
		readonly string interfaceName;

		public AndroidJavaProxy(string javaInterface)
		{
			interfaceName = javaInterface;
			this.javaInterface = new AndroidJavaClass(javaInterface);
		}

		public AndroidJavaProxy(AndroidJavaClass javaInterface)
		{
			this.javaInterface = javaInterface;
			interfaceName = javaInterface == null ? null : javaInterface.className;
		}

		public string InterfaceName { get { return interfaceName; } }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			if (args == null) args = new object[0];
			for (Type t = GetType(); t != null && t != typeof(AndroidJavaProxy); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] converted = new object[args.Length];
					for (int i = 0; i < args.Length; i++)
						converted[i] = ps[i].ParameterType == typeof(AndroidJavaObject) ? AndroidJavaStandIns.Wrap(args[i]) : AndroidJavaStandIns.ToParameter(args[i], ps[i].ParameterType);
					object r;
					try { r = m.Invoke(this, converted); }
					catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException); }
					return AndroidJavaStandIns.Wrap(r);
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in proxy for " + interfaceName);
		}

		public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs)
		{
			object[] args = javaArgs == null ? null : new object[javaArgs.Length];
			if (javaArgs != null) Array.Copy(javaArgs, args, javaArgs.Length);
			return Invoke(methodName, args);
		}
	}
}
