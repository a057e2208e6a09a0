/*
 * Moves a RectTransform's anchored position along one axis by an AnimationCurve, offset from where
 * it sat when Run was called. Run picks the curve, axis, duration and scale from a preset or from
 * the inspector curve, records the start position and starts playback. Update then advances
 * PlayTime each frame and writes the origin plus the curve value times ValueRate. Past the
 * duration, playback wraps if Loop is set; otherwise it restores the origin, stops and optionally
 * destroys the component. Stop restores the origin at any time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class SQTweenPosition : MonoBehaviour
	{
		public enum Axis
		{
			X,
			Y,
			Z,
		};

		public enum AnimationCurvePreset
		{
			NONE,
			Vibrate,
			Jump,
		};

		public GameObject Target;

		public Axis TweenAxis;

		private RectTransform t_RectTransform;

		// Animation Curve
		public AnimationCurvePreset CurvePreset;
		[SerializeField]
		private TweenAnimationCurve VibrateCurve;
		[SerializeField]
		private TweenAnimationCurve JumpCurve;
		
		public AnimationCurve Curve;
		public bool PlayOnStart;
		public bool Loop;
		public float ValueRate = 1f;

		private Vector3 originPosition;
		// Play Control Property
		public float PlayTime { get; private set; }
		public float TotalPlayTime { get; private set; }
		public bool isPlaying { get; private set; }

		public bool DestroyOnComplete;

		private void Awake ()
		{
			if (Target == null) {
				Target = this.gameObject;
			}

			// The cast throws if the target's transform is not a RectTransform, so Target must be
			// a UI element.
			this.t_RectTransform = (RectTransform)this.Target.transform;
		}

		private void Start ()
		{
			if (PlayOnStart) {
				Run ();
			}
		}

		private void Update ()
		{
			if (!isPlaying) {
				return;
			}

			PlayTime += Time.deltaTime;
			if (PlayTime > TotalPlayTime) {
				if (Loop) {
					// The overshoot is kept when wrapping: with TotalPlayTime 1 and PlayTime 1.2,
					// playback continues at 0.2.
					PlayTime = PlayTime % TotalPlayTime;
				} else {
					OnComplete ();
					return;
				}
			}

			Vector3 value = Vector3.zero;
			switch (this.TweenAxis) {
				case Axis.X:
					value = new Vector3 (Curve.Evaluate (PlayTime) * ValueRate, 0f, 0f);
					break;
				case Axis.Y:
					value = new Vector3 (0f, Curve.Evaluate (PlayTime) * ValueRate, 0f);
					break;
				case Axis.Z:
					value = new Vector3 (0f, 0f, Curve.Evaluate (PlayTime) * ValueRate);
					break;
				default:
					break;
			}
			
			t_RectTransform.anchoredPosition3D = originPosition + value;
		}

		/// <summary>
		/// Run this instance.
		/// </summary>
		public void Run ()
		{
			// Set Animation Curve
			if (CurvePreset == AnimationCurvePreset.Vibrate && VibrateCurve != null) {
				TweenAxis = VibrateCurve.Axis;
				Curve = VibrateCurve.Curve;
				TotalPlayTime = VibrateCurve.AnimationTime;
				// A preset overrides the inspector axis, curve, duration and ValueRate; Vibrate
				// scales the curve output by 10 and Jump by 20.
				ValueRate = 10f;
			}
			if (CurvePreset == AnimationCurvePreset.Jump && JumpCurve != null) {
				TweenAxis = JumpCurve.Axis;
				Curve = JumpCurve.Curve;
				TotalPlayTime = JumpCurve.AnimationTime;
				ValueRate = 20f;
			}
			if (CurvePreset == AnimationCurvePreset.NONE && Curve != null && Curve.length > 0) {
				// With no preset, the duration is the time of the curve's last key; keys at 0 and
				// 0.5 give a half-second run.
				TotalPlayTime = Curve[Curve.length - 1].time;
			}

			// Captured on each Run, so calling Run mid-play takes the current displaced position
			// as the new origin.
			originPosition = t_RectTransform.anchoredPosition3D;
			
			PlayTime = 0f;
			isPlaying = true;
		}

		public void Stop ()
		{
			t_RectTransform.anchoredPosition3D = originPosition;

			PlayTime = 0f;
			isPlaying = false;
		}

		private void OnComplete ()
		{
			t_RectTransform.anchoredPosition3D = originPosition;
			isPlaying = false;

			if (DestroyOnComplete) {
				Destroy (this);
			}
		}
		
	}
}
