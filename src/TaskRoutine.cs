/*
 * Wraps one step of a task chain as an IEnumerator whose coroutine is built from GetRoutine on
 * first access. MoveNext stores any exception thrown by the coroutine in Error and sets IsEnd once
 * the coroutine runs out. The First and Continue variants keep the value their step passes to its
 * callback as Result. A Continue or Last step reads the previous Result only when its own
 * coroutine is first built, which is after the previous step has run.
 */
using System;
using System.Collections;

namespace Saga
{
	
	abstract class TaskRoutine : IEnumerator
	{
		protected delegate IEnumerator GetCoroutine();
		protected GetCoroutine GetRoutine;

		// ------------------------------
		protected TaskRoutine() {
		}
		
		// ====================
		public Exception Error { get; private set; }
		public bool IsError { get { return Error != null; } }

		public bool IsEnd { get; private set; }

		// ------------------------------
		public object Current {
			get {
				return Routine.Current;
			}
		}

		public void Reset() {
			Routine.Reset();
		}

		/// <summary>
		/// The return value means no error, not more work left; callers check IsEnd to see whether
		/// the step finished, and after it ends further calls do nothing and return true.
		/// </summary>
		public bool MoveNext() {
			if( IsEnd ) {
				return true;
			}

			bool result = false;
			try {
				result = Routine.MoveNext();
			}
			catch( Exception e ) {
				Error = e;
			}
			if( IsError ) {
				return false;
			}

			IsEnd = !result;
			return true;
		}

		// ------------------------------
		private IEnumerator routine; 

		private IEnumerator Routine {
			get {
				if( routine == null ) {
					// Deferred until first use so that a continuation's delegate reads the
					// previous step's Result only when this step starts running.
					routine = GetRoutine();
				}
				return routine;
			}
		}
	}

	// ========================================
	// TaskRoutineFirst
	// ========================================
	sealed class TaskRoutineFirst<TResult> : TaskRoutine, ITaskRoutineResult<TResult> {
		private TResult	result;

		// ------------------------------
		public TaskRoutineFirst( Task<TResult>.FirstMethod<TResult> _method ) {
			GetRoutine = () => {
				return _method(
					(TResult res) => {
						// Whatever the step passes last before finishing becomes Result; if it
						// never calls the callback, Result stays default(TResult).
						result = res;
					} );
			};
		}

		public TResult Result {
			get {
				return result;
			}
		}
	}

	// ========================================
	// TaskRoutineLast
	// ========================================
	sealed class TaskRoutineLast<TResult> : TaskRoutine {
		public TaskRoutineLast( ITaskRoutineResult<TResult> _prevRoutine, Task<TResult>.LastMethod<TResult> _method ) {
			GetRoutine = () => {
				return _method(
					_prevRoutine.Result
				);
			};
		}
	}

	// ========================================
	// TaskRoutineContinue
	// ========================================
	sealed class TaskRoutineContinue<TParam, TResult> : TaskRoutine, ITaskRoutineResult<TResult> {
		private TResult	result;

		// ------------------------------
		public TaskRoutineContinue( ITaskRoutineResult<TParam> _prevRoutine, Task<TParam>.ContinueMethod<TParam, TResult> _method ) {
			GetRoutine = () => {
				return _method(
					_prevRoutine.Result,
					(TResult res) => {
						result = res;
					} );
			};
		}

		public TResult Result {
			get {
				return result;
			}
		}
	}
}
