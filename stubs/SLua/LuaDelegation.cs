// Stand-in for SLua's generated SLua.LuaDelegation (SLua runtime not on this machine): Lua functions as C# delegates.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SLua
{
	public class LuaDelegation : LuaObject
	{
		/// <summary>
		/// A Lua function at p becomes a delegate that calls it; nil gives null and a pushed
		/// delegate object is passed on as it is.
		/// </summary>
		public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : class
		{
			ua = (T)changeType(checkVar(l, p), typeof(T));
			return 0;
		}

		internal static Delegate makeDelegate(LuaFunction f, Type t)
		{
			if(t == typeof(Action))
				return (Action)(() => f.call());
			MethodInfo invoke = t.GetMethod("Invoke");
			ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression args = Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object))));
			Expression body = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("call"), args);
			if(invoke.ReturnType != typeof(void)) {
				MethodInfo change = typeof(LuaObject).GetMethod("changeType", BindingFlags.NonPublic | BindingFlags.Static);
				body = Expression.Convert(Expression.Call(change, body, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
			}
			return Expression.Lambda(t, body, ps).Compile();
		}
	}
}
