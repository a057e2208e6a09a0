/*
 * Base view whose pause and colour hooks do nothing; its notification handler exists only from
 * Init to Dispose, and Dispose checks for null, so it does nothing before Init or when repeated.
 */
using UnityEngine;

namespace Saga
{
	public class ActorView : MonoBehaviour
	{
		public ActorView()
			: base()
		{
		}

		public delegate void ViewEventDelegate();

		public NotifyHandler notify { get; private set; }

		virtual public void Dispose()
		{
			if (notify != null)
			{
				notify.Dispose();
				notify = null;
			}
		}

		virtual public void Init(ActorModel _model, ActorController _contoller)
		{
			notify = new NotifyHandler();
		}

		virtual public void SetPauseColor(int _state)
		{
		}

		virtual public void SetResumeColor(int _state)
		{
		}

		virtual public void OnPause()
		{
		}

		virtual public void OnResume()
		{
		}
	}
}
