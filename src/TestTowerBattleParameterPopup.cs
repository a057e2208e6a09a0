/*
 * Fills a stat breakdown panel for one character. For HP, heavy, physical and magic attack and
 * defense, agility, dodge, hit and critical, it shows a base value, grade bonus, orb amount,
 * equipment value and total, plus total power. SetParameter does all the work. A characterId of 0
 * zeroes every text. Otherwise a grade bonus is computed from the grade and subtracted from
 * baseParameter to get the base. The orb amount comes from baseParameter and the orb percentages.
 * Equipment, totals and total power are copied from the character as given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	class TestTowerBattleParameterPopup : MonoBehaviour
	{
		#region Consts
		/// <summary>
		/// HP growth per grade step: grade 3 gives (3 - 1) * 300 = 600 bonus HP.
		/// </summary>
		private const int BONUS_HP = 300;
		/// <summary>
		/// Heavy growth per grade step: grade 3 gives (3 - 1) * 90 = 180 bonus heavy.
		/// </summary>
		private const int BONUS_HEAVY = 90;
		private const int BONUS_PHYSICAL_ATTACK = 30;
		private const int BONUS_MAGIC_ATTACK = 30;
		private const int BONUS_PHYSICAL_DEFENSE = 30;
		private const int BONUS_MAGIC_DEFENSE = 30;
		private const int BONUS_AGILITY = 30;
		private const int BONUS_DODGE = 30;
		private const int BONUS_HIT = 30;
		private const int BONUS_CRITICAL = 0;
		#endregion

		#region Variables
		/// <summary>
		/// Shows _character.totalPower, or 0 when characterId is 0.
		/// </summary>
		[SerializeField]
		private Text totalPowerText;

		#region HPパネル
		/// <summary>
		/// Each stat panel has five texts: base (baseParameter minus the grade bonus), grade bonus,
		/// orb amount with its percent, equipment value, and total. The other nine panels use the
		/// same layout.
		/// </summary>
		[SerializeField]
		private Text hpBaseText;
		[SerializeField]
		private Text hpBonusText;
		[SerializeField]
		private Text hpOrbText;
		[SerializeField]
		private Text hpEquipmentText;
		[SerializeField]
		private Text hpTotalText;
		#endregion

		#region 重量パネル
		[SerializeField]
		private Text heavyBaseText;
		[SerializeField]
		private Text heavyBonusText;
		[SerializeField]
		private Text heavyOrbText;
		[SerializeField]
		private Text heavyEquipmentText;
		[SerializeField]
		private Text heavyTotalText;
		#endregion

		#region 物理攻撃パネル
		[SerializeField]
		private Text physicalAttackBaseText;
		[SerializeField]
		private Text physicalAttackBonusText;
		[SerializeField]
		private Text physicalAttackOrbText;
		[SerializeField]
		private Text physicalAttackEquipmentText;
		[SerializeField]
		private Text physicalAttackTotalText;
		#endregion

		#region 魔法攻撃パネル
		[SerializeField]
		private Text magicAttackBaseText;
		[SerializeField]
		private Text magicAttackBonusText;
		[SerializeField]
		private Text magicAttackOrbText;
		[SerializeField]
		private Text magicAttackEquipmentText;
		[SerializeField]
		private Text magicAttackTotalText;
		#endregion

		#region 物理防御パネル
		[SerializeField]
		private Text physicalDefenseBaseText;
		[SerializeField]
		private Text physicalDefenseBonusText;
		[SerializeField]
		private Text physicalDefenseOrbText;
		[SerializeField]
		private Text physicalDefenseEquipmentText;
		[SerializeField]
		private Text physicalDefenseTotalText;
		#endregion

		#region 魔法防御パネル
		[SerializeField]
		private Text magicDefenseBaseText;
		[SerializeField]
		private Text magicDefenseBonusText;
		[SerializeField]
		private Text magicDefenseOrbText;
		[SerializeField]
		private Text magicDefenseEquipmentText;
		[SerializeField]
		private Text magicDefenseTotalText;
		#endregion

		#region 素早さパネル
		[SerializeField]
		private Text agilityBaseText;
		[SerializeField]
		private Text agilityBonusText;
		[SerializeField]
		private Text agilityOrbText;
		[SerializeField]
		private Text agilityEquipmentText;
		[SerializeField]
		private Text agilityTotalText;
		#endregion

		#region 回避パネル
		[SerializeField]
		private Text dodgeBaseText;
		[SerializeField]
		private Text dodgeBonusText;
		[SerializeField]
		private Text dodgeOrbText;
		[SerializeField]
		private Text dodgeEquipmentText;
		[SerializeField]
		private Text dodgeTotalText;
		#endregion

		#region 命中パネル
		[SerializeField]
		private Text hitBaseText;
		[SerializeField]
		private Text hitBonusText;
		[SerializeField]
		private Text hitOrbText;
		[SerializeField]
		private Text hitEquipmentText;
		[SerializeField]
		private Text hitTotalText;
		#endregion

		#region 必殺パネル
		[SerializeField]
		private Text criticalBaseText;
		[SerializeField]
		private Text criticalBonusText;
		[SerializeField]
		private Text criticalOrbText;
		[SerializeField]
		private Text criticalEquipmentText;
		[SerializeField]
		private Text criticalTotalText;
		#endregion
		#endregion

		#region Functions
		#region PublicFunctions
		/// <summary>
		/// ポップアップ画面を開く
		/// </summary>
		public void Open()
		{
			// Open does not refresh the texts; they keep whatever SetParameter last wrote.
			gameObject.SetActive(true);
		}

		/// <summary>
		/// ポップアップ画面を閉じる
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetParameter(TestTowerBattle.CustomCharacter _character, Dictionary<string, object> _packetDatas) {
			// A characterId of 0 sets every text, including total power, to "0", and none of the
			// character's parameter objects are read.
			if (_character.characterId == 0) {
				#region 総合力
				totalPowerText.text = "0";
				#endregion

				#region HPパネル
				hpBaseText.text = "0";
				hpBonusText.text = "0";
				hpOrbText.text = "0";
				hpEquipmentText.text = "0";
				hpTotalText.text = "0";
				#endregion

				#region 重量パネル
				heavyBaseText.text = "0";
				heavyBonusText.text = "0";
				heavyOrbText.text = "0";
				heavyEquipmentText.text = "0";
				heavyTotalText.text = "0";
				#endregion

				#region 物理攻撃パネル
				physicalAttackBaseText.text = "0";
				physicalAttackBonusText.text = "0";
				physicalAttackOrbText.text = "0";
				physicalAttackEquipmentText.text = "0";
				physicalAttackTotalText.text = "0";
				#endregion

				#region 魔法攻撃パネル
				magicAttackBaseText.text = "0";
				magicAttackBonusText.text = "0";
				magicAttackOrbText.text = "0";
				magicAttackEquipmentText.text = "0";
				magicAttackTotalText.text = "0";
				#endregion

				#region 物理防御パネル
				physicalDefenseBaseText.text = "0";
				physicalDefenseBonusText.text = "0";
				physicalDefenseOrbText.text = "0";
				physicalDefenseEquipmentText.text = "0";
				physicalDefenseTotalText.text = "0";
				#endregion

				#region 魔法防御パネル
				magicDefenseBaseText.text = "0";
				magicDefenseBonusText.text = "0";
				magicDefenseOrbText.text = "0";
				magicDefenseEquipmentText.text = "0";
				magicDefenseTotalText.text = "0";
				#endregion

				#region 素早さパネル
				agilityBaseText.text = "0";
				agilityBonusText.text = "0";
				agilityOrbText.text = "0";
				agilityEquipmentText.text = "0";
				agilityTotalText.text = "0";
				#endregion

				#region 回避パネル
				dodgeBaseText.text = "0";
				dodgeBonusText.text = "0";
				dodgeOrbText.text = "0";
				dodgeEquipmentText.text = "0";
				dodgeTotalText.text = "0";
				#endregion

				#region 命中パネル
				hitBaseText.text = "0";
				hitBonusText.text = "0";
				hitOrbText.text = "0";
				hitEquipmentText.text = "0";
				hitTotalText.text = "0";
				#endregion

				#region 必殺パネル
				criticalBaseText.text = "0";
				criticalBonusText.text = "0";
				criticalOrbText.text = "0";
				criticalEquipmentText.text = "0";
				criticalTotalText.text = "0";
				#endregion
			} else {

				#region 総合力
				// Total power is copied from the character, not recomputed from the panel values.
				totalPowerText.text = _character.totalPower.ToString();
				#endregion
				// The grade bonus grows linearly from grade 1: grade 5 gives (5 - 1) * 30 = 120
				// for the common stats, 4 * 300 = 1200 HP and 4 * 90 = 360 heavy. Grade 1 gives 0
				// for all, and a grade of 0 or below makes every bonus negative.
				int grouwGradeParameterMax = (_character.grade - 1) * 30;
				int growGradeHpMax = (_character.grade - 1) * BONUS_HP;
				int growGradeHeavyMax = (_character.grade - 1) * BONUS_HEAVY;
				// The arguments are positional, so CharacterParameter's constructor order decides
				// which stat gets which value. The fourth argument takes the heavy bonus, the
				// sixth the HP bonus, the second is 0, and the other seven take the common value.
				CharacterParameter gradeParameters = new CharacterParameter(grouwGradeParameterMax, 0, grouwGradeParameterMax, growGradeHeavyMax, grouwGradeParameterMax, growGradeHpMax, grouwGradeParameterMax, grouwGradeParameterMax, grouwGradeParameterMax, grouwGradeParameterMax);

				#region ボーナス・基本・オーブ
				// The bonus column shows these computed grade amounts, not values stored on the
				// character.
				hpBonusText.text = gradeParameters.hp.ToString();
				heavyBonusText.text = gradeParameters.heavy.ToString();
				physicalAttackBonusText.text = gradeParameters.physicalAttack.ToString();
				magicAttackBonusText.text = gradeParameters.magicAttack.ToString();
				physicalDefenseBonusText.text = gradeParameters.physicalDefense.ToString();
				magicDefenseBonusText.text = gradeParameters.magicDefense.ToString();
				agilityBonusText.text = gradeParameters.agility.ToString();
				dodgeBonusText.text = gradeParameters.dodge.ToString();
				hitBonusText.text = gradeParameters.hit.ToString();
				criticalBonusText.text = gradeParameters.critical.ToString();
				// Base equals baseParameter minus the grade bonus. For example, a grade 5
				// character with baseParameter.hp of 1500 shows 1500 - 1200 = 300 base and 1200
				// bonus.
				CharacterParameter characterBaseParameter = _character.baseParameter.GetClone() - gradeParameters;
				hpBaseText.text = characterBaseParameter.hp.ToString();
				heavyBaseText.text = characterBaseParameter.heavy.ToString();
				physicalAttackBaseText.text = characterBaseParameter.physicalAttack.ToString();
				magicAttackBaseText.text = characterBaseParameter.magicAttack.ToString();
				physicalDefenseBaseText.text = characterBaseParameter.physicalDefense.ToString();
				magicDefenseBaseText.text = characterBaseParameter.magicDefense.ToString();
				agilityBaseText.text = characterBaseParameter.agility.ToString();
				dodgeBaseText.text = characterBaseParameter.dodge.ToString();
				hitBaseText.text = characterBaseParameter.hit.ToString();
				criticalBaseText.text = characterBaseParameter.critical.ToString();
				// Read per stat, the orb amount is the full baseParameter (grade bonus included)
				// times (orb percent + 100) / 100, minus baseParameter. With hp 1500 and orb hp
				// 20, that is 1500 * 120 / 100 - 1500 = 300, displayed as "300(20%)".
				CharacterParameter orbResultParameter = _character.baseParameter.GetClone() * (_character.orbParameter.GetClone() + 100) / 100 - _character.baseParameter.GetClone();
				hpOrbText.text = string.Format("{0}({1}%)", orbResultParameter.hp.ToString(), _character.orbParameter.hp.ToString());
				heavyOrbText.text = string.Format("{0}({1}%)", orbResultParameter.heavy.ToString(), _character.orbParameter.heavy.ToString());
				physicalAttackOrbText.text = string.Format("{0}({1}%)", orbResultParameter.physicalAttack.ToString(), _character.orbParameter.physicalAttack.ToString());
				magicAttackOrbText.text = string.Format("{0}({1}%)", orbResultParameter.magicAttack.ToString(), _character.orbParameter.magicAttack.ToString());
				physicalDefenseOrbText.text = string.Format("{0}({1}%)", orbResultParameter.physicalDefense.ToString(), _character.orbParameter.physicalDefense.ToString());
				magicDefenseOrbText.text = string.Format("{0}({1}%)", orbResultParameter.magicDefense.ToString(), _character.orbParameter.magicDefense.ToString());
				agilityOrbText.text = string.Format("{0}({1}%)", orbResultParameter.agility.ToString(), _character.orbParameter.agility.ToString());
				dodgeOrbText.text = string.Format("{0}({1}%)", orbResultParameter.dodge.ToString(), _character.orbParameter.dodge.ToString());
				hitOrbText.text = string.Format("{0}({1}%)", orbResultParameter.hit.ToString(), _character.orbParameter.hit.ToString());
				criticalOrbText.text = string.Format("{0}({1}%)", orbResultParameter.critical.ToString(), _character.orbParameter.critical.ToString());
				#endregion

				#region 装備
				// Equipment values are shown as stored on the character, with nothing added or
				// clamped here.
				hpEquipmentText.text = _character.equipmentParameter.hp.ToString();
				heavyEquipmentText.text = _character.equipmentParameter.heavy.ToString();
				physicalAttackEquipmentText.text = _character.equipmentParameter.physicalAttack.ToString();
				magicAttackEquipmentText.text = _character.equipmentParameter.magicAttack.ToString();
				physicalDefenseEquipmentText.text = _character.equipmentParameter.physicalDefense.ToString();
				magicDefenseEquipmentText.text = _character.equipmentParameter.magicDefense.ToString();
				agilityEquipmentText.text = _character.equipmentParameter.agility.ToString();
				dodgeEquipmentText.text = _character.equipmentParameter.dodge.ToString();
				hitEquipmentText.text = _character.equipmentParameter.hit.ToString();
				criticalEquipmentText.text = _character.equipmentParameter.critical.ToString();
				#endregion

				#region 合計
				// Totals are copied from totalParameter, not summed from the columns shown above.
				hpTotalText.text = _character.totalParameter.hp.ToString();
				heavyTotalText.text = _character.totalParameter.heavy.ToString();
				physicalAttackTotalText.text = _character.totalParameter.physicalAttack.ToString();
				magicAttackTotalText.text = _character.totalParameter.magicAttack.ToString();
				physicalDefenseTotalText.text = _character.totalParameter.physicalDefense.ToString();
				magicDefenseTotalText.text = _character.totalParameter.magicDefense.ToString();
				agilityTotalText.text = _character.totalParameter.agility.ToString();
				dodgeTotalText.text = _character.totalParameter.dodge.ToString();
				hitTotalText.text = _character.totalParameter.hit.ToString();
				criticalTotalText.text = _character.totalParameter.critical.ToString();
				#endregion
			}
		}

		/// <summary>
		/// 閉じるボタン
		/// </summary>
		public void OnCloneButton()
		{
			Hide();
			SoundPlayer.Instance.PlayButtonCancel();
		}
		#endregion
		#endregion
	}
}
