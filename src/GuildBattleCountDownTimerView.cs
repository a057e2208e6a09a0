/*
 * Counts down to a UTC end time on a button and fires onAction once when the countdown reaches
 * zero. SetTime starts or restarts the count, and Update refreshes the text every frame while
 * counting. The finished text is either empty or a zero time, depending on finishWithNoText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ボタンに付く残り時間の表示。時間になったら onAction を1回呼ぶ。
	/// </summary>
	public class GuildBattleCountDownTimerView : MonoBehaviour
	{
		[SerializeField] private Text timeText;

		/// <summary>時間になったら文字を消す</summary>
		public bool finishWithNoText;
		/// <summary>時間になったときに呼ばれる</summary>
		public event Action onAction;

		private DateTime endTime;
		private bool isCounting;

		/// <summary>
		/// 終わる時刻 (UTC) を設定して数え直す。すでに過ぎた時刻なら数えず、onAction も呼ばない。
		/// </summary>
		public void SetTime(DateTime _endTime)
		{
			endTime = _endTime;
			isCounting = endTime > TimeUtil.UtcNow;
			if (isCounting)
			{
				UpdateText();
			}
			else
			{
				SetFinishedText();
			}
		}

		private void Update()
		{
			if (isCounting)
			{
				UpdateText();
			}
		}

		private void UpdateText()
		{
			// Remaining seconds round up, so 0.2 s left shows 1, and the end fires only once the
			// time has fully passed (for example, -0.5 rounds to 0).
			var remain = (int)Math.Ceiling((endTime - TimeUtil.UtcNow).TotalSeconds);
			if (remain > 0)
			{
				timeText.text = TimeUtil.SecondsToFormatString(remain);
				return;
			}
			// 数えている間に時間になったときだけ1回呼ぶ
			isCounting = false;
			SetFinishedText();
			if (onAction != null)
			{
				onAction();
			}
		}

		private void SetFinishedText()
		{
			timeText.text = finishWithNoText ? string.Empty : TimeUtil.SecondsToFormatString(0);
		}
	}
}
