// Stand-in for SLua's export attributes (SLua runtime not on this machine).
using System;

namespace SLua
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
	public class CustomLuaClassAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor | AttributeTargets.Class)]
	public class DoNotToLuaAttribute : Attribute
	{
	}

	// Marks a class whose static Bind(IntPtr) registers bindings; lower orders run first.
	[AttributeUsage(AttributeTargets.Class)]
	public class LuaBinderAttribute : Attribute
	{
		public int order;

		public LuaBinderAttribute(int order)
		{
			this.order = order;
		}
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}
}
