using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Component base that lets other threads hand work to the main thread: PostHandler queues an
	/// action from any thread, and Update runs every queued action in the order it was posted.
	/// </summary>
	public class ThreadHandlerBehaviour : MonoBehaviour
	{
		private readonly Queue<Action> postedHandlers = new Queue<Action>();

		/// <summary>
		/// Queues the action to run on the main thread at the next Update. Safe to call from any
		/// thread.
		/// </summary>
		public void PostHandler(Action _handler)
		{
			if (_handler == null)
			{
				return;
			}

			lock (postedHandlers)
			{
				postedHandlers.Enqueue(_handler);
			}
		}

		protected virtual void Update()
		{
			// The queue is emptied under the lock and the actions run outside it, so an action may
			// post again without blocking; what it posts runs on the next Update.
			Action[] handlers;
			lock (postedHandlers)
			{
				if (postedHandlers.Count == 0)
				{
					return;
				}
				handlers = postedHandlers.ToArray();
				postedHandlers.Clear();
			}

			for (int i = 0; i < handlers.Length; i++)
			{
				handlers[i]();
			}
		}
	}
}
