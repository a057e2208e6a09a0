/*
 * Stores an actor's id and a notification handler made in the constructor; Dispose releases that
 * handler and clears the property.
 */
using UnityEngine;

namespace Saga
{
	public class ActorModel : System.IDisposable
	{
		public string actorId;
		public ActorModel(string _actorId)
		{
			actorId = _actorId;
			notify = new NotifyHandler();
		}

		public NotifyHandler notify { get; private set; }

		virtual public void Dispose()
		{
			notify.Dispose();
			notify = null;
		}

		virtual public void Init(ActorView _view)
		{
		}
	}
}
