/*
 * Counts down to a fixed UTC finish time, set directly or as seconds from TimeUtil.UtcNow, and
 * formats the remaining time. Each formatter recomputes the span from now and clamps a negative
 * span to zero. Each also caps the seconds plus offset at 59.
 */
using System;

namespace Saga {

	/// <summary>
	/// タイマー（カウントダウン）
	/// </summary>
	public class CountDownTimer {
		public CountDownTimer(DateTime _finishDateTime) {
			SetTimer(_finishDateTime);
		}
		public CountDownTimer(float _remainTime) {
			SetTimer(_remainTime);
		}

		public DateTime finishDateTime { get; protected set; }

		public void SetTimer(DateTime _finish) {
			this.finishDateTime = _finish;
		}
		public void SetTimer(float _remainTime) {
			// Moves the finish time to now plus _remainTime seconds, replacing any earlier finish
			// time.
			this.finishDateTime = TimeUtil.UtcNow.AddSeconds(_remainTime);
		}

		public string FormatMinSec(int _offset=0) {
			TimeSpan timeSpan = this.finishDateTime.Subtract(TimeUtil.UtcNow);
			if(timeSpan.Ticks < 0) timeSpan = TimeSpan.Zero;
			// Shows only the Minutes component, so hours are dropped: 1h05m30s shows "05:30". With
			// 58 s and offset 3 the seconds show as 59.
			return string.Format("{0,0:D2}:{1,0:D2}", timeSpan.Minutes, Math.Min(59, timeSpan.Seconds + _offset));
		}

		public string FormatHourMinSec(int _offset=0) {
			TimeSpan timeSpan = this.finishDateTime.Subtract(TimeUtil.UtcNow);
			if(timeSpan.Ticks < 0) timeSpan = TimeSpan.Zero;
			// Hours come from floored TotalHours, so days are folded in: 26h03m04s shows
			// "26:03:04".
			return string.Format("{0}:{1,0:D2}:{2,0:D2}", Math.Floor(timeSpan.TotalHours), timeSpan.Minutes, Math.Min(59, timeSpan.Seconds + _offset));
		}

		/// <summary>
		/// 残り時間を1時間を超えた場合は、「１：00：00」表示 一時間未満は「００：００」表示
		/// </summary>
		/// <returns>残り時間</returns>
		/// <param name="_offset">Offset.</param>
		public string FormatAjustHourMinSec(int _offset=0) {
			TimeSpan timeSpan = this.finishDateTime.Subtract(TimeUtil.UtcNow);
			if(timeSpan.Ticks < 0) timeSpan = TimeSpan.Zero;
			// 59m59s shows "59:59", while 1h00m00s shows "1:00:00".
			if( Math.Floor(timeSpan.TotalHours) > 0 ){
				return string.Format("{0}:{1,0:D2}:{2,0:D2}", Math.Floor(timeSpan.TotalHours), timeSpan.Minutes, Math.Min(59, timeSpan.Seconds + _offset));
			}
			return string.Format("{0,0:D2}:{1,0:D2}", timeSpan.Minutes, Math.Min(59, timeSpan.Seconds + _offset));
		}

		public bool IsFinished() {
			// Counts as finished once now reaches or passes the finish time.
			if (TimeUtil.UtcNow < this.finishDateTime) return false;
			return true;
		}
	}
}
