using UnityEngine;

namespace Saga
{
	/// <summary>
	/// A tween preset for SQTweenPosition: the axis to move along, the curve and its length in
	/// seconds.
	/// </summary>
	public class TweenAnimationCurve : ScriptableObject
	{
		public SQTweenPosition.Axis Axis;
		public AnimationCurve Curve;
		public float AnimationTime = 1f;
	}
}
