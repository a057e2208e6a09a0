/*
 * Runs a list of task steps one after another as one IEnumerator. The first MoveNext puts an
 * iterator on the first step. Each later call advances the current step once and moves to the next
 * step when it ends. CompleteEvent is raised when the list is empty, when a step errors (its Error
 * is copied) or when the last step ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	class TaskRunner : IEnumerator
	{
		/// <summary>
		/// Starts with an empty handler so it can be invoked without a null check.
		/// </summary>
		public event Action	CompleteEvent = () => {};

		private readonly List<TaskRoutine>	taskList = new List<TaskRoutine>();
		private IEnumerator<TaskRoutine>	taskIterator;

		// ------------------------------
		public TaskRunner() {
		}

		// ------------------------------
		public bool IsError { get { return Error != null; } }
		public Exception Error { get; private set; }

		public int TaskCount {
			get {
				return taskList.Count;
			}
		}

		public TaskRoutine LastTask {
			get {
				return taskList.Count <= 0 ? null : taskList[taskList.Count-1];
			}
		}

		// add
		public void AddTask( TaskRoutine _task ) {
			taskList.Add( _task );
		}

		// ----------------------------------------
		// For IEnumerator
		public object Current {
			get {
				if( taskIterator == null ) {
					return null;
				} else {
					return taskIterator.Current.Current;
				}
			}
		}

		public void Reset()
		{
			taskIterator.Current.Reset();
		}

		public bool MoveNext()
		{
			if( taskIterator == null && Start() == false ) {
				CompleteEvent();
				return false;
			}

			TaskRoutine	task = taskIterator.Current;
			task.MoveNext();
			if( task.IsError ) {
				Error = task.Error;
				CompleteEvent();
				return false;
			}

			// The iterator moves on in the same call that saw the step end, so the next step first
			// advances on the following MoveNext.
			if( task.IsEnd && taskIterator.MoveNext() == false ) {
				CompleteEvent();
				return false;
			}

			return true;
		}

		private bool Start() {
			if( taskList.Count <= 0 ) {
				return false;
			}
			taskIterator = taskList.GetEnumerator();
			return taskIterator.MoveNext();
		}
	}
}
