/*
 * Shows the player's action point blocks, the time until the next block recovers, and skill
 * points. SetData copies what it needs from GuildBattleUserData and turns the rest time into an
 * absolute recover time. Update counts that time down every frame, and a blink coroutine can flag
 * a recovery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 自分の行動力 (ブロック)、次の回復までの時間、スキルポイント。
	/// </summary>
	public class GuildBattleUserInfoView : MonoBehaviour
	{
		[SerializeField] private List<GameObject> actionPointBlocks = new List<GameObject>();
		[SerializeField] private Text actionPointText;
		[SerializeField] private Text recoverTimeText;
		[SerializeField] private Text skillPointText;
		[SerializeField] private CanvasGroup blinkTarget;
		[SerializeField] private int blinkCount = 3;
		[SerializeField] private float blinkInterval = 0.2f;

		private Action supportSkillAction;
		private DateTime recoverTime;
		/// <summary>
		/// This starts true so the recover time stays blank until SetData has run.
		/// </summary>
		private bool isFull = true;

		public void SetData(GuildBattleUserData _userData)
		{
			// 使えるブロックの数だけ点ける
			for (int i = 0; i < actionPointBlocks.Count; i++)
			{
				// Block i is lit when i is below the active count. With 3 active and 5 objects,
				// blocks 0 to 2 show and 3 and 4 hide; active blocks beyond the list have no
				// object to show.
				actionPointBlocks[i].SetActive(i < _userData.activeBlockCount);
			}
			actionPointText.text = _userData.activeBlockCount + "/" + _userData.maxBlockCount;
			skillPointText.text = _userData.skillPoint.ToString("#,0");
			isFull = _userData.isFull;
			recoverTime = TimeUtil.UtcNow.AddSeconds(_userData.blockActionPointRestTime);
			UpdateRecoverTime();
		}

		public void SetSupportSkillAction(Action _action)
		{
			supportSkillAction = _action;
		}

		/// <summary>行動力が回復したことを点滅で知らせる</summary>
		public void StartAPRecoverBlink()
		{
			if (gameObject.activeInHierarchy)
			{
				// Each call starts a new coroutine without stopping an earlier one, so overlapping
				// calls toggle the same alpha together.
				StartCoroutine(BlinkProcess());
			}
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
		}

		private void Update()
		{
			UpdateRecoverTime();
		}

		private void UpdateRecoverTime()
		{
			// 満タンなら回復までの時間は出さない
			if (isFull)
			{
				recoverTimeText.text = string.Empty;
				return;
			}
			var remain = Math.Max(0, (int)Math.Ceiling((recoverTime - TimeUtil.UtcNow).TotalSeconds));
			recoverTimeText.text = TimeUtil.SecondsToFormatString(remain);
		}
	}
}
