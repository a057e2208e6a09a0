/*
 * Marks methods that a notification observer is allowed to invoke by reflection.
 */
using System;

namespace Saga
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	public class GlobalNotification : Attribute
	{
	}
}
