// Stand-in for the uTools add-on's uTweenPosition (add-on not on this machine).
using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Moves the object's local position (a UI element's anchored position) from from to to.
	/// </summary>
	public class uTweenPosition : uTweener
	{
		public Vector3 from;
		public Vector3 to;

		protected override void OnUpdate(float _factor)
		{
			Vector3 value = Vector3.Lerp(from, to, _factor);
			RectTransform rect = transform as RectTransform;
			if (rect != null)
			{
				rect.anchoredPosition3D = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}
}
