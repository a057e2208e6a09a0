/*
 * Fills a stat breakdown panel for one test-battle character, showing the character's total power
 * and, for each of ten stats, five columns: base, grade bonus, orb, equipment and total.
 * SetParameter writes all of these fields. Open and Hide only toggle the panel's GameObject, and
 * OnCloneButton hides it with a cancel sound. The bonus column is computed here from the
 * character's grade and the per-grade constants. That bonus is then subtracted from the
 * character's stored base parameter to give the shown base. Orb values are derived from the stored
 * base and the orb percentages, while the equipment and total columns are copied as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    class TestBattleParameterPopup : MonoBehaviour
    {
        /// <summary>
        /// Per-grade bonus amounts: SetParameter multiplies each by grade minus one, so grade 1
        /// shows no bonus, and grade 3 shows 2 × 300 = 600 HP.
        /// </summary>
        const int BONUS_HP = 30 * 10;
        /// <summary>
        /// 90 per grade above 1, so grade 2 shows a heavy bonus of 90 and grade 5 shows 360.
        /// </summary>
        const int BONUS_HEAVY = 3 * 30;
        const int BONUS_PHYSICAL_ATTACK = 30;
        const int BONUS_MAGIC_ATTACK = 30;
        const int BONUS_PHYSICAL_DEFENSE = 30;
        const int BONUS_MAGIC_DEFENSE = 30;
        const int BONUS_AGILITY = 30;
        const int BONUS_DODGE = 30;
        const int BONUS_HIT = 30;
        /// <summary>
        /// Zero per grade, so the critical bonus column reads "0" for every grade and the shown
        /// critical base equals the stored one.
        /// </summary>
        const int BONUS_CRITICAL = 0;

        /// <summary>
        /// Shows the character's totalPower as stored; it is not computed from the stat rows below.
        /// </summary>
        [SerializeField] Text totalPowerText;

        /// <summary>
        /// Each stat uses five Text fields, one per column (base, bonus, orb, equipment, total).
        /// All are set in the inspector, and SetParameter writes every one of them, so an
        /// unassigned field throws on the first call.
        /// </summary>
        [SerializeField] Text hpBaseText;
        [SerializeField] Text hpBonusText;
        [SerializeField] Text hpOrbText;
        [SerializeField] Text hpEquipmentText;
        [SerializeField] Text hpTotalText;

        [SerializeField] Text heavyBaseText;
        [SerializeField] Text heavyBonusText;
        [SerializeField] Text heavyOrbText;
        [SerializeField] Text heavyEquipmentText;
        [SerializeField] Text heavyTotalText;

        [SerializeField] Text physicalAttackBaseText;
        [SerializeField] Text physicalAttackBonusText;
        [SerializeField] Text physicalAttackOrbText;
        [SerializeField] Text physicalAttackEquipmentText;
        [SerializeField] Text physicalAttackTotalText;

        [SerializeField] Text magicAttackBaseText;
        [SerializeField] Text magicAttackBonusText;
        [SerializeField] Text magicAttackOrbText;
        [SerializeField] Text magicAttackEquipmentText;
        [SerializeField] Text magicAttackTotalText;

        [SerializeField] Text physicalDefenseBaseText;
        [SerializeField] Text physicalDefenseBonusText;
        [SerializeField] Text physicalDefenseOrbText;
        [SerializeField] Text physicalDefenseEquipmentText;
        [SerializeField] Text physicalDefenseTotalText;

        [SerializeField] Text magicDefenseBaseText;
        [SerializeField] Text magicDefenseBonusText;
        [SerializeField] Text magicDefenseOrbText;
        [SerializeField] Text magicDefenseEquipmentText;
        [SerializeField] Text magicDefenseTotalText;
        
        [SerializeField] Text agilityBaseText;
        [SerializeField] Text agilityBonusText;
        [SerializeField] Text agilityOrbText;
        [SerializeField] Text agilityEquipmentText;
        [SerializeField] Text agilityTotalText;

        [SerializeField] Text dodgeBaseText;
        [SerializeField] Text dodgeBonusText;
        [SerializeField] Text dodgeOrbText;
        [SerializeField] Text dodgeEquipmentText;
        [SerializeField] Text dodgeTotalText;

        [SerializeField] Text hitBaseText;
        [SerializeField] Text hitBonusText;
        [SerializeField] Text hitOrbText;
        [SerializeField] Text hitEquipmentText;
        [SerializeField] Text hitTotalText;

        [SerializeField] Text criticalBaseText;
        [SerializeField] Text criticalBonusText;
        [SerializeField] Text criticalOrbText;
        [SerializeField] Text criticalEquipmentText;
        [SerializeField] Text criticalTotalText;

        /// <summary>
        /// Shows the panel as it is; the texts keep whatever the last SetParameter call wrote, so
        /// call SetParameter to refresh them.
        /// </summary>
        public void Open()
        {
			gameObject.SetActive(true);
        }

        public void Hide()
        {
			gameObject.SetActive(false);
        }

        /// <summary>
        /// Writes the columns in a fixed order: the bonus first, because the base is derived by
        /// subtracting it; then orb, equipment and total, which are read straight from the
        /// character.
        /// </summary>
        public void SetParameter(TestBattle.CustomCharacter _character, Dictionary<string, object> _packetDatas)
        {
            // A characterId of 0 is treated as an empty slot. Every text, total power included, is
            // set to "0", and the method returns before any grade or parameter value is read.
            if (_character.characterId == 0)
            {
                totalPowerText.text = "0";

                hpBaseText.text = "0"; 
                hpBonusText.text = "0"; 
                hpOrbText.text = "0"; 
                hpEquipmentText.text = "0"; 
                hpTotalText.text = "0"; 

                heavyBaseText.text = "0"; 
                heavyBonusText.text = "0"; 
                heavyOrbText.text = "0"; 
                heavyEquipmentText.text = "0"; 
                heavyTotalText.text = "0"; 

                physicalAttackBaseText.text = "0";
                physicalAttackBonusText.text = "0";
                physicalAttackOrbText.text = "0";
                physicalAttackEquipmentText.text = "0";
                physicalAttackTotalText.text = "0";

                magicAttackBaseText.text = "0";
                magicAttackBonusText.text = "0";
                magicAttackOrbText.text = "0";
                magicAttackEquipmentText.text = "0";
                magicAttackTotalText.text = "0";

                physicalDefenseBaseText.text = "0";
                physicalDefenseBonusText.text = "0";
                physicalDefenseOrbText.text = "0";
                physicalDefenseEquipmentText.text = "0";
                physicalDefenseTotalText.text = "0";

                magicDefenseBaseText.text = "0";
                magicDefenseBonusText.text = "0";
                magicDefenseOrbText.text = "0";
                magicDefenseEquipmentText.text = "0";
                magicDefenseTotalText.text = "0";

                agilityBaseText.text = "0";
                agilityBonusText.text = "0";
                agilityOrbText.text = "0";
                agilityEquipmentText.text = "0";
                agilityTotalText.text = "0";

                dodgeBaseText.text = "0";
                dodgeBonusText.text = "0";
                dodgeOrbText.text = "0";
                dodgeEquipmentText.text = "0";
                dodgeTotalText.text = "0";

                hitBaseText.text = "0";
                hitBonusText.text = "0";
                hitOrbText.text = "0";
                hitEquipmentText.text = "0";
                hitTotalText.text = "0";

                criticalBaseText.text = "0";
                criticalBonusText.text = "0";
                criticalOrbText.text = "0";
                criticalEquipmentText.text = "0";
                criticalTotalText.text = "0";

                return;
            }

            totalPowerText.text = _character.totalPower.ToString();

            // ボーナス
            var bonus = new CharacterParameter(
                (_character.grade - 1) * BONUS_PHYSICAL_ATTACK,
                (_character.grade - 1) * BONUS_CRITICAL,
                (_character.grade - 1) * BONUS_DODGE,
                (_character.grade - 1) * BONUS_HEAVY,
                (_character.grade - 1) * BONUS_AGILITY,
                (_character.grade - 1) * BONUS_HP,
                (_character.grade - 1) * BONUS_HIT,
                (_character.grade - 1) * BONUS_MAGIC_ATTACK,
                (_character.grade - 1) * BONUS_MAGIC_DEFENSE,
                (_character.grade - 1) * BONUS_PHYSICAL_DEFENSE
            );

            // Each bonus is (grade − 1) × its constant. Grade 4 gives 3 × 300 = 900 HP, 3 × 90 =
            // 270 heavy and 3 × 30 = 90 for the other stats except critical. A grade of 0 or below
            // gives negative bonuses. The constructor above takes the stats in its own order
            // (physical attack, critical, dodge, heavy, agility, hp, hit, magic attack, magic
            // defense, physical defense), which is why they are read back here by field name.
            hpBonusText.text = bonus.hp.ToString();
            heavyBonusText.text = bonus.heavy.ToString();
            physicalAttackBonusText.text = bonus.physicalAttack.ToString();
            magicAttackBonusText.text = bonus.magicAttack.ToString();
            physicalDefenseBonusText.text = bonus.physicalDefense.ToString();
            magicDefenseBonusText.text = bonus.magicDefense.ToString();
            agilityBonusText.text = bonus.agility.ToString();
            dodgeBonusText.text = bonus.dodge.ToString();
            hitBonusText.text = bonus.hit.ToString();
            criticalBonusText.text = bonus.critical.ToString();

            // 基礎パラメーター
            var baseParameter = _character.baseParameter.GetClone() - bonus;
            // The shown base is the stored base minus the grade bonus. For example, a stored HP of
            // 1500 at grade 3 has a 600 bonus, so the base column shows 900.
            hpBaseText.text = baseParameter.hp.ToString();
            heavyBaseText.text = baseParameter.heavy.ToString();
            physicalAttackBaseText.text = baseParameter.physicalAttack.ToString();
            magicAttackBaseText.text = baseParameter.magicAttack.ToString();
            physicalDefenseBaseText.text = baseParameter.physicalDefense.ToString();
            magicDefenseBaseText.text = baseParameter.magicDefense.ToString();
            agilityBaseText.text = baseParameter.agility.ToString();
            dodgeBaseText.text = baseParameter.dodge.ToString();
            hitBaseText.text = baseParameter.hit.ToString();
            criticalBaseText.text = baseParameter.critical.ToString();

            // オーブパラメーター
            var orbParameter = (_character.baseParameter.GetClone() * (_character.orbParameter.GetClone() + 100) / 100) - _character.baseParameter.GetClone();
            // Orb gain is stored base × (orb% + 100) / 100 − stored base, using the stored base
            // with the bonus still included. For stored HP 1500 and an orb value of 10, that is
            // 1500 × 110 / 100 − 1500 = 150, shown as "150(10%)". The percentage in brackets is
            // the raw orb value.
            hpOrbText.text = string.Format("{0}({1}%)", orbParameter.hp.ToString(), _character.orbParameter.hp.ToString());
            heavyOrbText.text = string.Format("{0}({1}%)", orbParameter.heavy.ToString(), _character.orbParameter.heavy.ToString());
            physicalAttackOrbText.text = string.Format("{0}({1}%)", orbParameter.physicalAttack.ToString(), _character.orbParameter.physicalAttack.ToString());
            magicAttackOrbText.text = string.Format("{0}({1}%)", orbParameter.magicAttack.ToString(), _character.orbParameter.magicAttack.ToString());
            physicalDefenseOrbText.text = string.Format("{0}({1}%)", orbParameter.physicalDefense.ToString(), _character.orbParameter.physicalDefense.ToString());
            magicDefenseOrbText.text = string.Format("{0}({1}%)", orbParameter.magicDefense.ToString(), _character.orbParameter.magicDefense.ToString());
            agilityOrbText.text = string.Format("{0}({1}%)", orbParameter.agility.ToString(), _character.orbParameter.agility.ToString());
            dodgeOrbText.text = string.Format("{0}({1}%)", orbParameter.dodge.ToString(), _character.orbParameter.dodge.ToString());
            hitOrbText.text = string.Format("{0}({1}%)", orbParameter.hit.ToString(), _character.orbParameter.hit.ToString());
            criticalOrbText.text = string.Format("{0}({1}%)", orbParameter.critical.ToString(), _character.orbParameter.critical.ToString());

            // 装備パラメーター
            var equipmentParameter = _character.equipmentParameter;
            // Equipment values are shown exactly as stored on the character, with nothing added or
            // subtracted.
            hpEquipmentText.text = equipmentParameter.hp.ToString();
            heavyEquipmentText.text = equipmentParameter.heavy.ToString();
            physicalAttackEquipmentText.text = equipmentParameter.physicalAttack.ToString();
            magicAttackEquipmentText.text = equipmentParameter.magicAttack.ToString();
            physicalDefenseEquipmentText.text = equipmentParameter.physicalDefense.ToString();
            magicDefenseEquipmentText.text = equipmentParameter.magicDefense.ToString();
            agilityEquipmentText.text = equipmentParameter.agility.ToString();
            dodgeEquipmentText.text = equipmentParameter.dodge.ToString();
            hitEquipmentText.text = equipmentParameter.hit.ToString();
            criticalEquipmentText.text = equipmentParameter.critical.ToString();

            // 合計
            hpTotalText.text = _character.totalParameter.hp.ToString();
            // Totals come from the character's totalParameter rather than being summed from the
            // columns above, and this method does not check that they add up.
            heavyTotalText.text = _character.totalParameter.heavy.ToString();
            physicalAttackTotalText.text = _character.totalParameter.physicalAttack.ToString();
            magicAttackTotalText.text = _character.totalParameter.magicAttack.ToString();
            physicalDefenseTotalText.text = _character.totalParameter.physicalDefense.ToString();
            magicDefenseTotalText.text = _character.totalParameter.magicDefense.ToString();
            agilityTotalText.text = _character.totalParameter.agility.ToString();
            dodgeTotalText.text = _character.totalParameter.dodge.ToString();
            hitTotalText.text = _character.totalParameter.hit.ToString();
            criticalTotalText.text = _character.totalParameter.critical.ToString();
        }

        /// <summary>
        /// Button handler that hides the panel and plays the cancel sound; it leaves the texts as
        /// they are.
        /// </summary>
        public void OnCloneButton()
        {
            this.Hide();

            SoundPlayer.Instance.PlayButtonCancel();
        }
    }
}
