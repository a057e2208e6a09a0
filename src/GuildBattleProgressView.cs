/*
 * Shows the battle's remaining time and a completion percentage with a fill gauge, and can blink a
 * canvas group when that percentage rises. SetRemainTime stores the end time once, and Update
 * recomputes the countdown from it every frame, so the text keeps moving without further calls.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 対戦の残り時間と相手マップの完成率。
	/// </summary>
	public class GuildBattleProgressView : MonoBehaviour
	{
		[SerializeField] private Text remainTimeText;
		[SerializeField] private Text completeRateText;
		[SerializeField] private Image completeRateGauge;
		[SerializeField] private CanvasGroup blinkTarget;
		[SerializeField] private int blinkCount = 3;
		[SerializeField] private float blinkInterval = 0.2f;

		private DateTime endTime;
		private Coroutine blinkCoroutine;

		/// <summary>対戦が終わる時刻 (UTC)</summary>
		public void SetRemainTime(DateTime _endTime)
		{
			endTime = _endTime;
			UpdateRemainTime();
		}

		/// <summary>完成率 (%)</summary>
		public void SetCompleteRate(int _completeRate)
		{
			completeRateText.text = _completeRate + "%";
			// The text keeps the raw value but the gauge is clamped: 150 shows "150%" with a full
			// bar, and -5 shows an empty bar.
			completeRateGauge.fillAmount = Mathf.Clamp01(_completeRate / 100f);
		}

		/// <summary>完成率が上がったことを点滅で知らせる</summary>
		public void StartBlink()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			// Stopping the earlier blink restarts the pattern from the top, so two coroutines
			// never toggle the alpha at once; each run ends with alpha at 1.
			if (blinkCoroutine != null)
			{
				StopCoroutine(blinkCoroutine);
			}
			blinkCoroutine = StartCoroutine(BlinkProcess());
		}

		private IEnumerator BlinkProcess()
		{
			for (int i = 0; i < blinkCount; i++)
			{
				blinkTarget.alpha = 0f;
				yield return new WaitForSeconds(blinkInterval);
				blinkTarget.alpha = 1f;
				yield return new WaitForSeconds(blinkInterval);
			}
			blinkCoroutine = null;
		}

		private void Update()
		{
			UpdateRemainTime();
		}

		private void UpdateRemainTime()
		{
			// Ceiling rounds up, so 0.2 s left still shows 1, and Max holds the count at 0 once
			// the end time has passed.
			var remain = Math.Max(0, (int)Math.Ceiling((endTime - TimeUtil.UtcNow).TotalSeconds));
			remainTimeText.text = TimeUtil.SecondsToFormatString(remain);
		}
	}
}
