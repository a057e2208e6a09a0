/*
 * Declares a marker attribute for methods that may be applied several times and is not inherited,
 * and a controller base whose members do nothing or return defaults: empty id, zero position, not
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.AttributeUsage(System.AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
	public class CommandMethod : System.Attribute
	{
	}

	public class ActorController : System.IDisposable
	{
		public ActorController()
		{
		}

		virtual public void Dispose()
		{
		}

		virtual public void Init(ActorModel _model, ActorView _view)
		{
		}

		virtual public string ActorId
		{
			get { return string.Empty; }
		}

		virtual public Vector3 Position
		{
			get { return Vector3.zero; }
		}
		virtual public bool IsEnable()
		{
			return false;
		}

		virtual public void ExecuteCommand(string method, List<object> _param)
		{
		}
	}
}
