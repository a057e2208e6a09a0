/*
 * Replays a finished battle by running a clock from 0 to the battle length and filtering the
 * recorded activities by that clock. ReplayData collects the length and the activity pages, and
 * Initialize runs the clock as a coroutine. GetCurrentCellActivities reads currentSecond, so its
 * result grows while playback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// 終わった対戦の再生。対戦の時間を頭から進め、今の時点までに起きた出来事を返す。
	/// </summary>
	public class GuildBattleReplayPlayer : MonoBehaviour
	{
		/// <summary>再生する対戦の記録</summary>
		[Serializable]
		public class ReplayData
		{
			public long guildBattleId;
			/// <summary>対戦の長さ (秒)</summary>
			public int battleTime;
			public List<GuildBattleHistoryDetailData.Activity> activities = new List<GuildBattleHistoryDetailData.Activity>();

			/// <summary>PKGuildBattleHistoryReplay の応答を反映する</summary>
			public void UpdateData(Dictionary<string, object> _data)
			{
				if (_data.ContainsKey("battle_time"))
					battleTime = _data["battle_time"].ToInt();
			}

			/// <summary>PKGuildBattleHistoryReplayInfo の1ページ分の出来事を足す</summary>
			public void AddActivity(Dictionary<string, object> _data)
			{
				if (!_data.ContainsKey("activities"))
					return;
				// Pages are appended in call order with no duplicate check, so each page should be
				// added once.
				activities.AddRange(new GuildBattleHistoryDetailData((List<object>)_data["activities"]).activities);
			}
		}

		public ReplayData data = new ReplayData();

		/// <summary>実時間1秒で進む対戦の秒数</summary>
		[SerializeField] private float playSpeed = 60f;

		/// <summary>対戦開始からの経過秒数</summary>
		public float currentSecond { get; private set; }
		public bool isPlaying { get; private set; }

		/// <summary>頭から終わりまで再生する</summary>
		public IEnumerator Initialize()
		{
			currentSecond = 0f;
			isPlaying = true;
			while (currentSecond < data.battleTime)
			{
				yield return null;
				// With playSpeed 60, one real second adds 60 battle seconds, so a 1800 s battle
				// plays in about 30 s, and Min stops the last step exactly at battleTime. A
				// battleTime of 0 skips the loop and clears isPlaying at once.
				currentSecond = Mathf.Min(currentSecond + Time.deltaTime * playSpeed, data.battleTime);
			}
			isPlaying = false;
		}

		/// <summary>今の時点までにそのマスで起きた出来事</summary>
		public List<GuildBattleHistoryDetailData.Activity> GetCurrentCellActivities(int _cellId)
		{
			// remainSecond は出来事が起きたときの残り時間なので、経過時間は battleTime - remainSecond
			return data.activities.FindAll(_activity => _activity.cellId == _cellId && data.battleTime - _activity.remainSecond <= currentSecond);
		}
	}
}
