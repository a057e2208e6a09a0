/*
 * Retry button: while enabled, clicks reach the battle view; while disabled, they play a cancel
 * sound. Disabling also greys the button's image.
 */
using System;
using Saga.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class RetryButtonUIView : MonoBehaviour
	{
		[SerializeField] private BattleUIView battleUIView;
		[SerializeField] private Image imageTarget;
		bool isEnable = true;

		public void OnClick()
		{
			if (battleUIView != null)
			{
				if(isEnable)
				{
					battleUIView.OnRetryButton();
				}
				else
				{
					SoundPlayer.Instance.PlayButtonCancel();
				}
			}
		}

		public void SetEnable(bool _bool)
		{
			isEnable = _bool;
			if(isEnable == false)
			{
				// Instantiated so the loaded material asset itself stays unchanged.
				imageTarget.material = (Material)UnityEngine.Object.Instantiate(Resources.Load("QuestBattle/GrayScale"));
				imageTarget.color = new Color(0.5f, 0.5f, 0.5f);
			}
		}
	}
}
