/*
 * Chains coroutine steps that pass results forward and runs them as a single IEnumerator. The
 * public constructor creates a TaskRunner holding the first step. Each ContinueWith adds a step to
 * that same runner, so every Task in a chain shares one runner, and enumerating any of them drives
 * the whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga {
	// ========================================
	// Task
	// ========================================
	public class Task<TResult> : IEndTask<TResult>, IEnumerator {
		public delegate IEnumerator FirstMethod<T>( Action<T> _callback );
		public delegate IEnumerator ContinueMethod<T, U>( T _res, Action<U> _callback );
		public delegate IEnumerator LastMethod<T>( T _param );

		private readonly TaskRunner taskRunner;

		// ------------------------------
		public Task( FirstMethod<TResult> _callback ) : this( new TaskRoutineFirst<TResult>( _callback ), new TaskRunner() ) {
		}

		private Task( TaskRoutine _routine, TaskRunner _runner ) {
			taskRunner = _runner;
			taskRunner.AddTask( _routine );
		}

		// ====================
		public Exception Error {
			get {
				return taskRunner.Error;
			}
		}
		public bool IsError {
			get {
				return taskRunner.IsError;
			}
		}

		// ====================
		public object Current {
			get {
				return taskRunner.Current;
			}
		}
		public void Reset() {
			taskRunner.Reset();
		}
		public bool MoveNext() {
			return taskRunner.MoveNext();
		}


		// ====================
		public Task<TNextResult> ContinueWith<TNextResult>( ContinueMethod<TResult, TNextResult> _method ) {
			// LastTask is the most recently added step, so continuations attach in call order; the
			// as-cast yields null if that step's result type isn't TResult.
			var prevRoutine = taskRunner.LastTask as ITaskRoutineResult<TResult>;
			TaskRoutine	nextRoutine = new TaskRoutineContinue<TResult, TNextResult>( prevRoutine, _method );
			return new Task<TNextResult>( nextRoutine, taskRunner );
		}

		public IEndTask<TResult> ContinueWith( LastMethod<TResult> _method ) {
			var prevRoutine = taskRunner.LastTask as ITaskRoutineResult<TResult>;
			taskRunner.AddTask( new TaskRoutineLast<TResult>( prevRoutine, _method ) );
			return this;
		}

		public IEndTask<TResult> OnComplete( Action<Task<TResult>> _endTask ) {
			// The handler runs when the runner finishes or fails, and receives this Task so it can
			// read Error.
			taskRunner.CompleteEvent += () => {
				if( _endTask != null ) {
					_endTask( this );
				}
			};
			return this;
		}
	}
}
