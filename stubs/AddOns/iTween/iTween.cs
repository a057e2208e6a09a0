// Stand-in for the iTween animation add-on (add-on not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween, kept as a component on the object it animates. It runs over frame time
/// after its delay, calls "onupdate" with each value and "oncomplete" at the end (a delegate,
/// or a message sent to "oncompletetarget"), then removes itself. Argument names are read
/// case-insensitively.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeOutQuad,
		easeInOutQuad,
		easeOutCubic,
		easeInOutCubic,
		easeOutExpo,
		easeInCirc,
		spring,
	}

	public enum LoopType
	{
		none,
		loop,
	}

	enum Kind
	{
		MoveTo,
		MoveAdd,
		ScaleTo,
		ShakePosition,
		ValueTo,
	}

	static readonly List<iTween> running = new List<iTween>();

	Kind kind;
	Hashtable args;
	string tweenName;
	float time;
	float delay;
	EaseType easeType;
	LoopType loopType;
	float elapsed;
	bool started;
	bool isPaused;

	Vector3 startVector;
	Vector3 endVector;
	object fromValue;
	object toValue;

	#region static interface

	public static Hashtable Hash(params object[] _args)
	{
		Hashtable table = new Hashtable(_args.Length / 2);
		if (_args.Length % 2 != 0)
		{
			Debug.LogError("iTween: Hash requires an even number of arguments.");
			return null;
		}
		for (int i = 0; i < _args.Length; i += 2)
		{
			table.Add(_args[i], _args[i + 1]);
		}
		return table;
	}

	/// <summary>
	/// Prepares the object for tweening; the stand-in has nothing to warm up.
	/// </summary>
	public static void Init(GameObject _target)
	{
	}

	public static void MoveTo(GameObject _target, Vector3 _position, float _time)
	{
		MoveTo(_target, Hash("position", _position, "time", _time));
	}

	public static void MoveTo(GameObject _target, Hashtable _args)
	{
		Launch(_target, Kind.MoveTo, _args);
	}

	public static void MoveAdd(GameObject _target, Hashtable _args)
	{
		Launch(_target, Kind.MoveAdd, _args);
	}

	public static void ScaleTo(GameObject _target, Hashtable _args)
	{
		Launch(_target, Kind.ScaleTo, _args);
	}

	public static void ShakePosition(GameObject _target, Hashtable _args)
	{
		Launch(_target, Kind.ShakePosition, _args);
	}

	public static void ValueTo(GameObject _target, Hashtable _args)
	{
		Launch(_target, Kind.ValueTo, _args);
	}

	/// <summary>
	/// Stops every running tween.
	/// </summary>
	public static void Stop()
	{
		foreach (iTween tween in running.ToArray())
		{
			tween.Finish(false);
		}
	}

	/// <summary>
	/// Stops the tweens running on this object.
	/// </summary>
	public static void Stop(GameObject _target)
	{
		if (_target == null)
		{
			return;
		}
		foreach (iTween tween in _target.GetComponents<iTween>())
		{
			tween.Finish(false);
		}
	}

	public static void StopByName(string _name)
	{
		foreach (iTween tween in running.ToArray())
		{
			if (tween.tweenName == _name)
			{
				tween.Finish(false);
			}
		}
	}

	public static void Pause()
	{
		foreach (iTween tween in running)
		{
			tween.isPaused = true;
		}
	}

	public static void Resume()
	{
		foreach (iTween tween in running)
		{
			tween.isPaused = false;
		}
	}

	#endregion

	static void Launch(GameObject _target, Kind _kind, Hashtable _args)
	{
		if (_target == null || _args == null)
		{
			return;
		}
		Hashtable lowered = new Hashtable();
		foreach (DictionaryEntry entry in _args)
		{
			lowered[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}

		iTween tween = _target.AddComponent<iTween>();
		tween.kind = _kind;
		tween.args = lowered;
		tween.tweenName = lowered["name"] as string;
		tween.time = lowered.ContainsKey("time") ? Convert.ToSingle(lowered["time"]) : 1f;
		tween.delay = lowered.ContainsKey("delay") ? Convert.ToSingle(lowered["delay"]) : 0f;
		tween.easeType = ReadEase(lowered["easetype"]);
		tween.loopType = ReadLoop(lowered["looptype"]);
		running.Add(tween);
	}

	static EaseType ReadEase(object _value)
	{
		if (_value is EaseType)
		{
			return (EaseType)_value;
		}
		EaseType ease;
		if (_value is string && Enum.TryParse((string)_value, out ease))
		{
			return ease;
		}
		return EaseType.linear;
	}

	static LoopType ReadLoop(object _value)
	{
		if (_value is LoopType)
		{
			return (LoopType)_value;
		}
		LoopType loop;
		if (_value is string && Enum.TryParse((string)_value, out loop))
		{
			return loop;
		}
		return LoopType.none;
	}

	void Update()
	{
		// a tween component no Launch started (one a copied object or a prefab carried) has nothing to play
		if (isPaused || args == null)
		{
			return;
		}
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
			{
				return;
			}
			Begin();
			started = true;
			elapsed = -Time.deltaTime;
		}

		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t);

		if (t >= 1f)
		{
			if (loopType == LoopType.loop)
			{
				elapsed = 0f;
				Restart();
				return;
			}
			Finish(true);
		}
	}

	/// <summary>
	/// Reads where the tween starts from once its delay is over.
	/// </summary>
	void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
		case Kind.MoveTo:
			startVector = tr.position;
			endVector = ReadVector(startVector, "position");
			break;
		case Kind.MoveAdd:
			startVector = tr.position;
			endVector = startVector + ReadVector(Vector3.zero, "amount");
			break;
		case Kind.ScaleTo:
			startVector = tr.localScale;
			endVector = ReadVector(startVector, "scale");
			break;
		case Kind.ShakePosition:
			startVector = tr.localPosition;
			endVector = ReadVector(Vector3.zero, "amount");
			break;
		case Kind.ValueTo:
			fromValue = args["from"];
			toValue = args["to"];
			break;
		}
	}

	/// <summary>
	/// A looping tween starts again from where it began.
	/// </summary>
	void Restart()
	{
		Transform tr = transform;
		switch (kind)
		{
		case Kind.MoveTo:
		case Kind.MoveAdd:
			tr.position = startVector;
			break;
		case Kind.ScaleTo:
			tr.localScale = startVector;
			break;
		case Kind.ShakePosition:
			tr.localPosition = startVector;
			break;
		}
	}

	/// <summary>
	/// A vector argument, or the "x", "y" and "z" arguments over the given base.
	/// </summary>
	Vector3 ReadVector(Vector3 _base, string _key)
	{
		if (args[_key] is Vector3)
		{
			return (Vector3)args[_key];
		}
		Vector3 v = _base;
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	void Apply(float _t)
	{
		float e = Ease(easeType, _t);
		Transform tr = transform;
		switch (kind)
		{
		case Kind.MoveTo:
		case Kind.MoveAdd:
			tr.position = Vector3.LerpUnclamped(startVector, endVector, e);
			break;
		case Kind.ScaleTo:
			tr.localScale = Vector3.LerpUnclamped(startVector, endVector, e);
			break;
		case Kind.ShakePosition:
			if (_t >= 1f)
			{
				tr.localPosition = startVector;
			}
			else
			{
				// The shake weakens as the tween runs out.
				float strength = 1f - _t;
				tr.localPosition = startVector + new Vector3(
					UnityEngine.Random.Range(-1f, 1f) * endVector.x * strength,
					UnityEngine.Random.Range(-1f, 1f) * endVector.y * strength,
					UnityEngine.Random.Range(-1f, 1f) * endVector.z * strength);
			}
			break;
		case Kind.ValueTo:
			Action<object> onUpdate = args["onupdate"] as Action<object>;
			if (onUpdate != null)
			{
				onUpdate(Interpolate(fromValue, toValue, e));
			}
			break;
		}
	}

	static object Interpolate(object _from, object _to, float _e)
	{
		if (_from is Vector3 && _to is Vector3)
		{
			return Vector3.LerpUnclamped((Vector3)_from, (Vector3)_to, _e);
		}
		if (_from is Vector2 && _to is Vector2)
		{
			return Vector2.LerpUnclamped((Vector2)_from, (Vector2)_to, _e);
		}
		if (_from is Color && _to is Color)
		{
			return Color.LerpUnclamped((Color)_from, (Color)_to, _e);
		}
		float from = Convert.ToSingle(_from);
		float to = Convert.ToSingle(_to);
		return from + (to - from) * _e;
	}

	/// <summary>
	/// Progress along the curve for a time fraction t in 0..1; each curve starts at 0 and ends at 1.
	/// </summary>
	static float Ease(EaseType _type, float _t)
	{
		switch (_type)
		{
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(_t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(_t * Mathf.PI / 2f);
		case EaseType.easeInOutSine:
			return (1f - Mathf.Cos(Mathf.PI * _t)) / 2f;
		case EaseType.easeOutQuad:
			return 1f - (1f - _t) * (1f - _t);
		case EaseType.easeInOutQuad:
			return _t < 0.5f ? 2f * _t * _t : 1f - Mathf.Pow(-2f * _t + 2f, 2f) / 2f;
		case EaseType.easeOutCubic:
			return 1f - Mathf.Pow(1f - _t, 3f);
		case EaseType.easeInOutCubic:
			return _t < 0.5f ? 4f * _t * _t * _t : 1f - Mathf.Pow(-2f * _t + 2f, 3f) / 2f;
		case EaseType.easeOutExpo:
			return _t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * _t);
		case EaseType.easeInCirc:
			return 1f - Mathf.Sqrt(1f - _t * _t);
		case EaseType.spring:
			// Overshoots and settles in a damped swing.
			return _t >= 1f ? 1f : 1f - Mathf.Cos(_t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * _t) * (1f - _t);
		default:
			return _t;
		}
	}

	/// <summary>
	/// Ends the tween; a completed one also calls its "oncomplete".
	/// </summary>
	void Finish(bool _completed)
	{
		if (!running.Remove(this))
		{
			return;
		}
		Destroy(this);
		if (!_completed)
		{
			return;
		}

		object onComplete = args["oncomplete"];
		if (onComplete is Action)
		{
			((Action)onComplete)();
		}
		else if (onComplete is string)
		{
			GameObject target = args["oncompletetarget"] as GameObject;
			if (target == null)
			{
				target = gameObject;
			}
			target.SendMessage((string)onComplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDestroy()
	{
		running.Remove(this);
	}
}
