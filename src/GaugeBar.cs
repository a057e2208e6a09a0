using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// One slider of a Bar. Values are percents (0-100) of the slice limitValue stands for; a
	/// reduce or gain moves the slider there over time in Run, SetValue at once.
	/// </summary>
	public class GaugeBar
	{
		/// <summary>
		/// How far the slider moves per second, in percent.
		/// </summary>
		const float MOVE_SPEED = 100f;

		public Slider valueSlider;
		public int limitValue;

		float targetValue;

		public void Initialize(GameObject _owner)
		{
			if (valueSlider == null) {
				return;
			}
			valueSlider.minValue = 0f;
			valueSlider.maxValue = 100f;
			targetValue = valueSlider.value;
		}

		public void Run()
		{
			if (valueSlider == null || valueSlider.value == targetValue) {
				return;
			}
			valueSlider.value = Mathf.MoveTowards(valueSlider.value, targetValue, MOVE_SPEED * Time.deltaTime);
		}

		public void ReduceFrom(float _value)
		{
			targetValue = Mathf.Clamp(targetValue - _value, 0f, 100f);
		}

		public void GainFrom(float _value)
		{
			targetValue = Mathf.Clamp(targetValue + _value, 0f, 100f);
		}

		public void SetValue(float _value)
		{
			targetValue = Mathf.Clamp(_value, 0f, 100f);
			if (valueSlider != null) {
				valueSlider.value = targetValue;
			}
		}
	}
}
