/*
 * Shows one guild battle attack activity as a localized sentence plus a remaining-time text, and
 * swaps to new data through a position tween when the object is visible. UpdateData either writes
 * the texts at once when the object is inactive, or starts a coroutine that plays the tween and
 * writes them halfway through. The pending enumerator is kept in changeTextProcess so that
 * OnEnable can resume it.
 */
using System;
using System.Collections;
using UnityEngine;
using uTools;
using UnityEngine.UI;

namespace Saga
{
	public class GuildBattleAttackActivityView : MonoBehaviour
	{
		[SerializeField] private Text activityText;
		[SerializeField] private Text remainTimeText;
		[SerializeField] private uTweenPosition tween;
		/// <summary>
		/// Holds the text change that is still running; the coroutine sets it back to null when it
		/// finishes.
		/// </summary>
		private IEnumerator changeTextProcess;

		private void OnEnable()
		{
			// Unity stops a coroutine when its object is deactivated, so restarting the same
			// enumerator lets an interrupted change still write its texts.
			if (changeTextProcess != null)
			{
				StartCoroutine(changeTextProcess);
			}
		}

		public void Initialize(GuildBattleHistoryDetailData.Activity _activity)
		{
			SetData(_activity);
		}

		public void UpdateData(GuildBattleHistoryDetailData.Activity _activity)
		{
			if (gameObject.activeInHierarchy)
			{
				changeTextProcess = ChangeTextProcess(_activity);
				StartCoroutine(changeTextProcess);
			}
			else
			{
				SetData(_activity);
			}
		}

		private void SetData(GuildBattleHistoryDetailData.Activity _activity)
		{
			activityText.text = GetActivityString(_activity);
			remainTimeText.text = TimeUtil.SecondsToFormatString(_activity.remainSecond);
		}

		private IEnumerator ChangeTextProcess(GuildBattleHistoryDetailData.Activity _activity)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
			// The texts swap at the tween's midpoint, e.g. a 0.4 s tween swaps them at 0.2 s.
			yield return new WaitForSeconds(tween.duration / 2);
			SetData(_activity);
			changeTextProcess = null;
		}

		// 本文の取得
		private string GetActivityString(GuildBattleHistoryDetailData.Activity _activity)
		{
			// The None action returns "?" at once and skips every translation lookup.
			if (_activity.actionType == GuildBattleConst.ActionType.None)
			{
				return "?";
			}

			// The numeric action type selects the template key, and each placeholder below is
			// replaced only where the template contains it, with "?" for a null player or
			// character.
			string returnText = I18n.Instance.t("guild_battle_attack_activity_text_" + (int)_activity.actionType);
			returnText = returnText.Replace("{player_name}", _activity.player == null ? "?" : _activity.player.name);
			returnText = returnText.Replace("{wall_name}", I18n.Instance.t("guild_battle_wall_name_" + _activity.targetObjectId));
			returnText = returnText.Replace("{cell_name}", I18n.Instance.t("guild_battle_cell_name_" + _activity.cellId, "guild_battle_data"));
			returnText = returnText.Replace("{character_name}", _activity.character == null ? "?" : _activity.character.characterName);
			// Groups thousands using the current culture, e.g. 12345 becomes "12,345" and 0 stays
			// "0".
			returnText = returnText.Replace("{damage}", _activity.damege.ToString("#,0"));
			return returnText;
		}
	}
}
