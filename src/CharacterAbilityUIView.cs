/*
 * Fills a character ability screen from one Character. Initialize activates the attribute graph,
 * then writes four labels for each of eight stats (total, base, orb bonus and equipment bonus),
 * and finally fills the burst and special skill name, description and icon through Skill lookups.
 * Every serialized Text and Image reference is dereferenced without a null check, so each must be
 * wired in the inspector before Initialize runs. ToSignedString formats both bonus columns: orb
 * bonuses get a percent sign, and equipment bonuses are plain signed numbers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// キャラクター能力画面
    /// </summary>
    public class CharacterAbilityUIView : MonoBehaviour
    {

        /// <summary>
        /// Each stat has a group of four labels: the total value, the base value, the orb bonus
        /// shown as a signed percentage, and the equipment bonus shown as a signed number.
        /// </summary>
        [SerializeField]
        private Text textHp;
        [SerializeField]
        private Text textHpBase;
        [SerializeField]
        private Text textHpOrb;
        [SerializeField]
        private Text textHpEquipment;

        [SerializeField]
        private Text textPhysicalAttack;
        [SerializeField]
        private Text textPhysicalAttackBase;
        [SerializeField]
        private Text textPhysicalAttackOrb;
        [SerializeField]
        private Text textPhysicalAttackEquipment;

        [SerializeField]
        private Text textPhysicalDefense;
        [SerializeField]
        private Text textPhysicalDefenseBase;
        [SerializeField]
        private Text textPhysicalDefenseOrb;
        [SerializeField]
        private Text textPhysicalDefenseEquipment;

        [SerializeField]
        private Text textMagicAttack;
        [SerializeField]
        private Text textMagicAttackBase;
        [SerializeField]
        private Text textMagicAttackOrb;
        [SerializeField]
        private Text textMagicAttackEquipment;

        [SerializeField]
        private Text textMagicDefense;
        [SerializeField]
        private Text textMagicDefenseBase;
        [SerializeField]
        private Text textMagicDefenseOrb;
        [SerializeField]
        private Text textMagicDefenseEquipment;

        [SerializeField]
        private Text textAgility;
        [SerializeField]
        private Text textAgilityBase;
        [SerializeField]
        private Text textAgilityOrb;
        [SerializeField]
        private Text textAgilityEquipment;

        [SerializeField]
        private Text textDodge;
        [SerializeField]
        private Text textDodgeBase;
        [SerializeField]
        private Text textDodgeOrb;
        [SerializeField]
        private Text textDodgeEquipment;

        [SerializeField]
        private Text textHit;
        [SerializeField]
        private Text textHitBase;
        [SerializeField]
        private Text textHitOrb;
        [SerializeField]
        private Text textHitEquipment;

        /// <summary>
        /// Must carry an AttributeGraphUIView component, because Initialize fetches it with
        /// GetComponent and uses the result without checking for null.
        /// </summary>
        [SerializeField]
        private GameObject graph;

        [SerializeField]
        private Text textBurstName;
        [SerializeField]
        private Text textBurstDescription;
        [SerializeField]
        private Image burstIcomImage;

        [SerializeField]
        private Text textSkillName;
        [SerializeField]
        private Text textSkillDescription;
        [SerializeField]
        private Image skillIcomImage;


        /// <summary>
        /// Keeps no reference to the character, so the labels only reflect changes when this is
        /// called again.
        /// </summary>
        public void Initialize(Character _character)
        {
            AttributeGraphUIView graphView = graph.GetComponent<AttributeGraphUIView>();
            // The graph is set up before it is activated, so it first appears with this
            // character's data already in place.
            graphView.SetUp(_character, 5);
            graph.gameObject.SetActive(true);

            // The total and base columns show "???" when Own is true and Has is false; the orb and
            // equipment columns below are never masked and always show their numbers.
            textHp.text = (_character.Own && !_character.Has) ? "???" : _character.hp.ToString();
            textHpBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.hp.ToString();
            // Orb and equipment values are cast to int before formatting. If the source is
            // fractional, the cast cuts toward zero, so 2.9 shows as "+2%" and -2.9 as "-2%".
            textHpOrb.text = ToSignedString((int)_character.orbParameter.hp, true);
            // Without the second argument the equipment bonus gets no percent sign: 15 becomes
            // "+15" and -4 stays "-4".
            textHpEquipment.text = ToSignedString((int)_character.equipmentParameter.hp);

            textPhysicalAttack.text = (_character.Own && !_character.Has) ? "???" : _character.physicalAttack.ToString();
            textPhysicalAttackBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.physicalAttack.ToString();
            textPhysicalAttackOrb.text = ToSignedString((int)_character.orbParameter.physicalAttack, true);
            textPhysicalAttackEquipment.text = ToSignedString((int)_character.equipmentParameter.physicalAttack);

            textPhysicalDefense.text = (_character.Own && !_character.Has) ? "???" : _character.physicalDefense.ToString();
            textPhysicalDefenseBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.physicalDefense.ToString();
            textPhysicalDefenseOrb.text = ToSignedString((int)_character.orbParameter.physicalDefense, true);
            textPhysicalDefenseEquipment.text = ToSignedString((int)_character.equipmentParameter.physicalDefense);

            textMagicAttack.text = (_character.Own && !_character.Has) ? "???" : _character.magicAttack.ToString();
            textMagicAttackBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.magicAttack.ToString();
            textMagicAttackOrb.text = ToSignedString((int)_character.orbParameter.magicAttack, true);
            textMagicAttackEquipment.text = ToSignedString((int)_character.equipmentParameter.magicAttack);

            textMagicDefense.text = (_character.Own && !_character.Has) ? "???" : _character.magicDefense.ToString();
            textMagicDefenseBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.magicDefense.ToString();
            textMagicDefenseOrb.text = ToSignedString((int)_character.orbParameter.magicDefense, true);
            textMagicDefenseEquipment.text = ToSignedString((int)_character.equipmentParameter.magicDefense);

            textAgility.text = (_character.Own && !_character.Has) ? "???" : _character.agility.ToString();
            textAgilityBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.agility.ToString();
            textAgilityOrb.text = ToSignedString((int)_character.orbParameter.agility, true);
            textAgilityEquipment.text = ToSignedString((int)_character.equipmentParameter.agility);

            textDodge.text = (_character.Own && !_character.Has) ? "???" : _character.dodge.ToString();
            textDodgeBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.dodge.ToString();
            textDodgeOrb.text = ToSignedString((int)_character.orbParameter.dodge, true);
            textDodgeEquipment.text = ToSignedString((int)_character.equipmentParameter.dodge);

            textHit.text = (_character.Own && !_character.Has) ? "???" :  _character.hit.ToString();
            textHitBase.text = (_character.Own && !_character.Has) ? "???" : _character.baseParameter.hit.ToString();
            textHitOrb.text = ToSignedString((int)_character.orbParameter.hit, true);
            textHitEquipment.text = ToSignedString((int)_character.equipmentParameter.hit);

            // バースト
            textBurstName.text = Skill.GetSkillName(_character.ultimeteSkillId);
            // The burst section reads ultimeteSkillId, while the special skill section below reads
            // actionSkill.skillId; both use the same three Skill calls for name, detail text and
            // icon.
            textBurstDescription.text = Skill.GetSkillDetail(_character.ultimeteSkillId);
            // The icon is applied by passing the Image itself to Skill.GetSkillIconSprite, not by
            // assigning a returned sprite here.
            Skill.GetSkillIconSprite(burstIcomImage, _character.ultimeteSkillId, null);

            // 必殺
            textSkillName.text = Skill.GetSkillName(_character.actionSkill.skillId);
            textSkillDescription.text = Skill.GetSkillDetail(_character.actionSkill.skillId);
            Skill.GetSkillIconSprite(skillIcomImage, _character.actionSkill.skillId, null);
        }

        /// <summary>
        /// Formats a bonus with an explicit sign. Negative numbers already carry their minus from
        /// ToString, and everything from zero up gets a leading plus, so 0 gives "+0", 7 gives "+7"
        /// and -7 gives "-7". With _isPercentage the percent sign goes after the digits, so 12
        /// gives "+12%".
        /// </summary>
        private string ToSignedString(int _value, bool _isPercentage = false)
        {
            string str;
            if (_value < 0)
            {
                str = _value.ToString();
            }
            else
            {
                str = "+" + _value.ToString();
            }
            if (_isPercentage)
            {
                str += "%";
            }
            return str;
        }
    }
}
