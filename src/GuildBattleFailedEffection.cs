/*
 * Plays the defeat effect. Show loads it from a resource path. Play fills in the guild flag and
 * guild point texts, picks the retire title when _isRetire is set and the failed title otherwise,
 * and starts the animation. The animation later calls ShowRankChangeEffection to run the
 * rank-change effect passed to Play, if there is one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 敗北・リタイア・時間切れの演出。
	/// </summary>
	public class GuildBattleFailedEffection : UIEffectionBase
	{
		[SerializeField] private GuildFlag ownGuildFlag;
		[SerializeField] private Text changedGuildPointText;
		[SerializeField] private Text totalGuildPointText;
		[SerializeField] private GameObject failedTitle;
		[SerializeField] private GameObject retireTitle;

		private GuildBattleRankChangeEffection rankChangeEffection;

		public static void Show(Transform _root, Action<GuildBattleFailedEffection> _callback)
		{
			UIEffectionBase.Create("Additional/GuildBattle/Effection/FailedEffection", _root, _callback);
		}

		public void Play(GuildData _ownGuild, int _changedGuildPoint, int _totalGuildPoint, bool _isRetire, GuildBattleRankChangeEffection _rankChangeEffection)
		{
			// Kept so the animation event can start it later, and a null value skips it.
			rankChangeEffection = _rankChangeEffection;
			ownGuildFlag.Initialize(_ownGuild);
			// 0 以上には "+" を付ける (例: 5 は "+5"、-3 は "-3")
			changedGuildPointText.text = (_changedGuildPoint >= 0 ? "+" : string.Empty) + _changedGuildPoint.ToString();
			totalGuildPointText.text = _totalGuildPoint.ToString();
			// Exactly one title is active, chosen by _isRetire alone.
			failedTitle.SetActive(!_isRetire);
			retireTitle.SetActive(_isRetire);
			PlayAnimation();
		}

		/// <summary>アニメーションから呼ばれる</summary>
		public void ShowRankChangeEffection()
		{
			if (rankChangeEffection != null)
			{
				rankChangeEffection.Play();
			}
		}
	}
}
