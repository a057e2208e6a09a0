// Stand-in for Unity's UnityEngine.MonoBehaviour, ScriptableObject, coroutines and yield instructions (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// lifecycle state kept by the stand-in's frame loop
		internal bool awoken;
		internal bool onEnableCalled;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invokes = new List<Invocation>();

		public bool useGUILayout { get; set; }
		public bool runInEditMode { get; set; }

		public static void print(object message) { Debug.Log(message); }

		// --- coroutines ---

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (go == null ? "" : go.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, null);
			coroutines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = null;
			foreach (MethodInfo cand in Messages.Find(GetType(), methodName))
				if (cand.GetParameters().Length == (value == null ? 0 : 1) || (m == null && cand.GetParameters().Length <= 1)) m = cand;
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator e = Messages.Call(this, m, args) as IEnumerator;
			if (e == null) return null;
			Coroutine c = StartCoroutine(e);
			if (c != null) c.methodName = methodName;
			return c;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.root == routine) c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		// --- Invoke ---

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
			Engine.invokers.Add(this);
		}

		/// <summary>
		/// A repeatRate of zero or less is kept here, and the frame loop, which repeats only a rate
		/// above zero, then calls the method just once; Unity instead rejects such a rate with an
		/// error.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
			Engine.invokers.Add(this);
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		public bool IsInvoking() { return invokes.Count > 0; }

		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
	}

	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due;
		public float repeat;
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in Engine.TypesOf(a))
					if ((t.Name == className || t.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
			// A name with no matching ScriptableObject class gives null here with no message,
			// while Unity also logs a warning.
			return null;
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Engine.Create(type);
			so.name = "";
			Messages.Send(so, "Awake", null);
			Messages.Send(so, "OnEnable", null);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public void SetDirty() { }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;

		// what the coroutine waits for
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Operation }
		internal Wait wait;
		internal int readyFrame;
		internal float readyTime;
		internal Coroutine waitRoutine;
		internal AsyncOperation waitOperation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			stack.Clear();
			if (owner != null) owner.coroutines.Remove(this);
		}

		// true when the frame loop may resume the coroutine in its update phase
		internal bool ReadyInUpdate()
		{
			switch (wait)
			{
				case Wait.NextFrame: return Time.frameCount >= readyFrame;
				case Wait.Seconds: return Time.frameCount >= readyFrame && Time.time >= readyTime;
				case Wait.Routine: return waitRoutine == null || waitRoutine.done;
				case Wait.Operation: return waitOperation == null || waitOperation.isDone;
			}
			return false;
		}

		// runs the coroutine to its next yield
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { Stop(); return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				readyFrame = Time.frameCount + 1;
				if (y == null) { wait = Wait.NextFrame; return; }
				if (y is WaitForSeconds) { wait = Wait.Seconds; readyTime = Time.time + ((WaitForSeconds)y).m_Seconds; return; }
				if (y is WaitForEndOfFrame) { wait = Wait.EndOfFrame; return; }
				if (y is Coroutine) { wait = Wait.Routine; waitRoutine = (Coroutine)y; return; }
				if (y is AsyncOperation)
				{
					wait = Wait.Operation;
					waitOperation = (AsyncOperation)y;
					if (waitOperation.isDone) wait = Wait.NextFrame;
					return;
				}
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				// Any other yielded value, WaitForFixedUpdate among them, resumes the routine in
				// the next frame's update phase; Unity resumes a WaitForFixedUpdate after the next
				// FixedUpdate instead.
				wait = Wait.NextFrame;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float waitUntil;
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
			waitUntil = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		internal Action<AsyncOperation> completedHandlers;

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : progressValue; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (done) value(this);
				else completedHandlers += value;
			}
			remove { completedHandlers -= value; }
		}

		internal void Complete()
		{
			if (done) return;
			done = true;
			progressValue = 1f;
			Action<AsyncOperation> h = completedHandlers;
			completedHandlers = null;
			if (h != null) h(this);
		}
	}
}
