// Stand-in for CinemaDirector's Cutscene (add-on not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	public class CutsceneEventArgs : EventArgs
	{
	}

	public delegate void CutsceneHandler(object _sender, CutsceneEventArgs _args);

	/// <summary>
	/// A timeline played over frame time. Playback pauses itself when it reaches one of the
	/// timeline's pause points, and at the end of Duration it stops and raises CutsceneFinished.
	/// Setting RunningTime jumps the playhead without passing the pause points in between.
	/// </summary>
	public class Cutscene : MonoBehaviour
	{
		public enum CutsceneState
		{
			Inactive,
			Playing,
			Paused,
		}

		[SerializeField]
		private float duration = 30f;

		// times on the timeline where playback pauses itself
		[SerializeField]
		private List<float> pausePoints = new List<float>();

		private float runningTime;
		private CutsceneState state = CutsceneState.Inactive;

		public event CutsceneHandler CutsceneFinished;

		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public List<float> PausePoints
		{
			get { return pausePoints; }
		}

		public float RunningTime
		{
			get { return runningTime; }
			set { runningTime = Mathf.Clamp(value, 0f, duration); }
		}

		public CutsceneState State
		{
			get { return state; }
		}

		/// <summary>
		/// Starts from the current time, or goes on after a pause.
		/// </summary>
		public void Play()
		{
			state = CutsceneState.Playing;
		}

		public void Pause()
		{
			if (state == CutsceneState.Playing)
			{
				state = CutsceneState.Paused;
			}
		}

		public void Stop()
		{
			state = CutsceneState.Inactive;
			runningTime = 0f;
		}

		public void ScrubToTime(float _time)
		{
			RunningTime = _time;
		}

		void Update()
		{
			if (state != CutsceneState.Playing)
			{
				return;
			}
			float previous = runningTime;
			float next = runningTime + Time.deltaTime;
			float pauseAt = float.MaxValue;
			foreach (float point in pausePoints)
			{
				if (point > previous && point <= next && point < pauseAt)
				{
					pauseAt = point;
				}
			}
			// a cutscene placed without its timeline's pause events holds at each whole second, as at one of them
			if (pausePoints.Count == 0 && Mathf.Floor(next) > previous)
			{
				pauseAt = Mathf.Floor(next);
			}
			if (pauseAt != float.MaxValue)
			{
				runningTime = pauseAt;
				state = CutsceneState.Paused;
				return;
			}
			if (next >= duration)
			{
				runningTime = duration;
				state = CutsceneState.Inactive;
				if (CutsceneFinished != null)
				{
					CutsceneFinished(this, new CutsceneEventArgs());
				}
				return;
			}
			runningTime = next;
		}
	}
}
