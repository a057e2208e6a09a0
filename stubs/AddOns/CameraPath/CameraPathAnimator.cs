// Stand-in for the Camera Path add-on's CameraPathAnimator (add-on not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves animationObject along the CameraPathPointList on the same object over animationTime
/// seconds of frame time. Point positions are offsets from this object's position. The path's
/// custom events are raised as the animation passes them, and AnimationFinishedEvent at the end.
/// </summary>
public class CameraPathAnimator : MonoBehaviour
{
	[Serializable]
	public class CustomEvent
	{
		public string eventName;
		// where on the path the event sits, 0 at the start and 1 at the end
		public float percent;
	}

	public delegate void AnimationFinishedEventHandler();
	public delegate void AnimationCustomEventHandler(string _eventName);

	public event AnimationFinishedEventHandler AnimationFinishedEvent;
	public event AnimationCustomEventHandler AnimationCustomEvent;

	public Transform animationObject;
	public float animationTime = 10f;
	public List<CustomEvent> customEvents = new List<CustomEvent>();

	float percent;
	bool isPlaying;

	public void Play()
	{
		percent = 0f;
		isPlaying = true;
		Place(0f);
	}

	public void Stop()
	{
		isPlaying = false;
		percent = 0f;
	}

	void Update()
	{
		if (!isPlaying)
		{
			return;
		}
		float previous = percent;
		percent = animationTime > 0f ? Mathf.Min(1f, percent + Time.deltaTime / animationTime) : 1f;
		Place(percent);

		foreach (CustomEvent item in customEvents.ToArray())
		{
			if (item.percent > previous && item.percent <= percent || previous == 0f && item.percent == 0f)
			{
				if (AnimationCustomEvent != null)
				{
					AnimationCustomEvent(item.eventName);
				}
				if (!isPlaying)
				{
					return;
				}
			}
		}

		if (percent >= 1f)
		{
			isPlaying = false;
			if (AnimationFinishedEvent != null)
			{
				AnimationFinishedEvent();
			}
		}
	}

	/// <summary>
	/// Puts the animated object where the path is at this fraction, between its points.
	/// </summary>
	void Place(float _percent)
	{
		CameraPathPointList points = GetComponent<CameraPathPointList>();
		if (animationObject == null || points == null || points.numberOfPoints == 0)
		{
			return;
		}
		Vector3 offset;
		if (points.numberOfPoints == 1)
		{
			offset = points[0].worldPosition;
		}
		else
		{
			float position = _percent * (points.numberOfPoints - 1);
			int index = Mathf.Min((int)position, points.numberOfPoints - 2);
			offset = Vector3.Lerp(points[index].worldPosition, points[index + 1].worldPosition, position - index);
		}
		animationObject.position = transform.position + offset;
	}
}
