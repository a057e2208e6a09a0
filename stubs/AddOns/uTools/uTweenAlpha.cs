// Stand-in for the uTools add-on's uTweenAlpha (add-on not on this machine).
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	/// <summary>
	/// Fades the object's CanvasGroup, or else its UI graphic, from alpha from to alpha to.
	/// </summary>
	public class uTweenAlpha : uTweener
	{
		public float from = 0f;
		public float to = 1f;

		protected override void OnUpdate(float _factor)
		{
			float alpha = Mathf.Lerp(from, to, _factor);
			CanvasGroup group = GetComponent<CanvasGroup>();
			if (group != null)
			{
				group.alpha = alpha;
				return;
			}
			Graphic graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				Color color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}
	}
}
