using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Saga
{
	/// <summary>
	/// Notification을 관리하는 클래스.
	/// 함수를 기억해 놓았다가 원할때 실행시킬 수 있게 해준다.
	/// </summary>
	public class NotificationCenter : Singleton<NotificationCenter>
	{
		private List<NotificationObserver> observers = new List<NotificationObserver>();

		public NotificationCenter()
		{
		}

		~NotificationCenter()
		{
		}

		/// <summary>
		/// 등록된 delegate인지 체크한다.
		/// </summary>
		bool ObserverExisted(object _target, string _name)
		{
			// Duplicates are judged by target and name; the selector is not compared.
			List<NotificationObserver> list = observers.FindAll(x => x.target.Equals(_target) && x.name.Equals(_name));
			return list.Count > 0;
		}

		/// <summary>
		/// 함수를 등록합니다.
		/// </summary>
		// public
		public void AddObserver(object _target, string _selector, string _name)
		{
			// A second observer for the same target and name is ignored even when its selector
			// differs.
			if(ObserverExisted(_target, _name)) {
				return;
			}

			NotificationObserver n = new NotificationObserver(_target, _selector, _name);
			observers.Add(n);
		}

		public void AddObserver(object _target, string _selector)
		{
			AddObserver(_target, _selector, _selector);
		}

		public void AddAllObserver(object _target)
		{
			Type type = _target.GetType();
			// GetMethods returns public methods only, so a tagged non-public method is never
			// registered by this call.
			MethodInfo[] methodInfos = type.GetMethods();
			foreach(var methodInfo in methodInfos) {
				if(Attribute.IsDefined(methodInfo, typeof(GlobalNotification)) == false)
					continue;

				AddObserver(_target, methodInfo.Name, methodInfo.Name);
			}
		}

		/// <summary>
		/// 함수를 지웁니다.
		/// </summary>
		// public
		public void RemoveObserver(object _target, string _name)
		{
			observers.RemoveAll(x => x.target.Equals(_target) && x.name.Equals(_name));
		}

		public int RemoveAllObserver(object _target)
		{
			int count = observers.Count;
			observers.RemoveAll(x => x.target.Equals(_target));

			// Returns how many observers were removed for the target.
			return count - observers.Count;
		}

		/// <summary>
		/// 등록된 함수를 호출한다.
		/// </summary>
		// public
		public void PostNotification(string _name, object[] _obj = null)
		{
			if(observers == null) {
				return;
			}

			// A snapshot of the list is iterated, so an observer may add or remove observers
			// during its callback.
			foreach(NotificationObserver obs in observers.ToArray()) {
				if(obs == null)
					continue;

				if(obs.name.Equals(_name)) {
					obs.PerformSelector(_obj);
				}
			}
		}
	}
}
