/*
 * Copies a Character's level and exp, plus the ten stats of its base parameter, into a
 * CharacterParameter subclass that also exposes level and exp.
 */
namespace Saga
{
    public class CharacterParameterBeforeLevelUp : CharacterParameter
    {
        /// <summary>
        /// Leaves level and exp at 0 and the stats at the defaults set by the base constructor.
        /// </summary>
        public CharacterParameterBeforeLevelUp()
        {
        }

        /// <summary>
        /// The base parameterless constructor runs first; then each stat is read from
        /// _character.baseParameter and level and exp from the character itself.
        /// </summary>
        public CharacterParameterBeforeLevelUp(Character _character)
        {
            this.level = _character.level;
            this.exp = _character.exp;
            this.agility = _character.baseParameter.agility;
            this.critical = _character.baseParameter.critical;
            this.dodge = _character.baseParameter.dodge;
            this.heavy = _character.baseParameter.heavy;
            this.hit = _character.baseParameter.hit;
            this.hp = _character.baseParameter.hp;
            this.physicalAttack = _character.baseParameter.physicalAttack;
            this.physicalDefense = _character.baseParameter.physicalDefense;
            this.magicAttack = _character.baseParameter.magicAttack;
            this.magicDefense = _character.baseParameter.magicDefense;
        }

        public int level { get; protected set; }

        public int exp { get; protected set; }
    }
}
