/*
 * Shows an exp reward icon. Its amount label appears only when the part flags include AMOUNT and
 * the amount is above 1. Initialize stores the flags and starts a coroutine that sets the label at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class AchievementExpIcon : MonoBehaviour
	{
		/// <summary>
		/// These are bit flags with aliases: BASIC_ICON equals NONE, WITH_AMOUNT equals AMOUNT, and
		/// AMOUNT_FRAME (3) is AMOUNT plus FRAME.
		/// </summary>
		public enum DefineParts
		{
			NONE = 0,
			AMOUNT = 1,
			FRAME = 2,
			BASIC_ICON = 0,
			WITH_AMOUNT = 1,
			AMOUNT_FRAME = 3
		}

		[SerializeField]
		private Text amountText;
		[SerializeField]
		private Image baseImage;
		[SerializeField]
		private Image frameImageBase;
		private DefineParts defineParts;

		private bool IsParts(DefineParts _part1, DefineParts _part2)
		{
			return (_part1 & _part2) != 0;
		}

		public void Initialize(int _amount, DefineParts _defParts)
		{
			defineParts = _defParts;
			StartCoroutine(InitializeCroutine(_amount));
		}

		public void SetAmountText(int _amount)
		{
			amountText.text = _amount.ToString();
		}

		private IEnumerator<YieldInstruction> InitializeCroutine(int _amount)
		{
			// FRAME alone (2 & 1 = 0) hides the label even for an amount of 5.
			if (IsParts(DefineParts.AMOUNT, defineParts) && _amount > 1)
			{
				SetAmountText(_amount);
				amountText.gameObject.SetActive(true);
			}
			else
			{
				amountText.gameObject.SetActive(false);
			}
			yield break;
		}
	}
}
