/*
 * Holds one registration for the notification center: a target object, the method name to call,
 * and the notification name it answers. PerformSelector resolves that method by reflection once,
 * caches it, and invokes it only when it carries GlobalNotification.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Saga
{
	/// <summary>
	/// NotificationCenter에서 참조하는 클래스
	/// </summary>
	public class NotificationObserver
	{
		public object target { get; private set; }
		public string selector { get; private set; }
		public string name { get; private set; }

		MethodInfo methodInfo = null;

		public NotificationObserver(object _target, string _selector, string _name)
		{
			target = _target;
			selector = _selector;
			name = _name;
		}

		~NotificationObserver()
		{
		}

		/// <summary>
		/// NotificationCenter에서 참조 가능한 함수이름을 매개변수로 받는다.
		/// </summary>
		public void PerformSelector(object[] param)
		{
			if(methodInfo == null) {
				Type type = target.GetType();
				// A lookup by name alone throws AmbiguousMatchException when the target has
				// overloads of that name.
				methodInfo = type.GetMethod(selector, BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
			}

			if(methodInfo != null && Attribute.IsDefined(methodInfo, typeof(GlobalNotification))) {
				methodInfo.Invoke(target, param);
			}
		}
	}
}
