/*
 * Holds a character's ten integer stats as SafeValue.SafeInt properties and provides ways to fill,
 * read, combine and total them. Values come in through the constructors or from string-keyed
 * dictionaries through UpdateParameters, which can rename keys through an alias map, and the
 * indexer reads them back by name. Setters are protected, so outside code changes stats only
 * through UpdateParameters. Every operator and GetClone build a new instance, leaving their
 * operands unchanged. CalcTotalParameter layers percentage and flat bonuses over base stats, and
 * the two power methods reduce a set to one score.
 */
using System.Collections.Generic;

namespace Saga
{
    public class CharacterParameter
    {
        /// <summary>
        /// Gives every stat the default SafeInt value so each property is assigned; the
        /// ten-argument constructor chains here before overwriting them.
        /// </summary>
        public CharacterParameter()
        {
            this.agility = default(SafeValue.SafeInt);
            this.critical = default(SafeValue.SafeInt);
            this.dodge = default(SafeValue.SafeInt);
            this.heavy = default(SafeValue.SafeInt);
            this.hit = default(SafeValue.SafeInt);
            this.hp = default(SafeValue.SafeInt);
            this.physicalAttack = default(SafeValue.SafeInt);
            this.physicalDefense = default(SafeValue.SafeInt);
            this.magicAttack = default(SafeValue.SafeInt);
            this.magicDefense = default(SafeValue.SafeInt);
        }

        /// <summary>
        /// Argument order is agility, critical, dodge, heavy, hit, hp, physical attack and defense,
        /// then magic attack and defense; GetClone and every operator pass values in this order.
        /// </summary>
        public CharacterParameter(int _agility, int _critical, int _dodge, int _heavy, int _hit, int _hp, int _physicalAttack, int _physicalDefense, int _magicAttack, int _magicDefense) : this()
        {
            this.agility = _agility;
            this.critical = _critical;
            this.dodge = _dodge;
            this.heavy = _heavy;
            this.hit = _hit;
            this.hp = _hp;
            this.physicalAttack = _physicalAttack;
            this.physicalDefense = _physicalDefense;
            this.magicAttack = _magicAttack;
            this.magicDefense = _magicDefense;
        }

        public SafeValue.SafeInt agility { get; protected set; }

        public SafeValue.SafeInt critical { get; protected set; }

        public SafeValue.SafeInt dodge { get; protected set; }

        public SafeValue.SafeInt heavy { get; protected set; }

        public SafeValue.SafeInt hit { get; protected set; }

        public SafeValue.SafeInt hp { get; protected set; }

        public SafeValue.SafeInt physicalAttack { get; protected set; }

        public SafeValue.SafeInt physicalDefense { get; protected set; }

        public SafeValue.SafeInt magicAttack { get; protected set; }

        public SafeValue.SafeInt magicDefense { get; protected set; }

        /// <summary>
        /// Read-only lookup by stat name. The "magic_" and "magical_" prefixes reach the same
        /// stats, and an unknown name returns 0 instead of throwing. The defence keys here are
        /// spelled "defence", while UpdateParameters looks up "defense", so "magic_defense" returns
        /// 0 here.
        /// </summary>
        public int this[string _index]
        {
            get
            {
                switch (_index)
                {
                case "magic_attack":
                case "magical_attack":
                    return this.magicAttack;

                case "magic_defence":
                case "magical_defence":
                    return this.magicDefense;

                case "physical_attack":
                    return this.physicalAttack;

                case "physical_defence":
                    return this.physicalDefense;

                case "agility":
                    return this.agility;

                case "dodge":
                    return this.dodge;

                case "hit":
                    return this.hit;

                case "critical":
                    return this.critical;

                case "heavy":
                    return this.heavy;

                case "hp":
                    return this.hp;
                }

                return 0;
            }
        }

        /// <summary>
        /// Overwrites only the stats whose key is present and leaves the rest as they were, so a
        /// partial dictionary acts as a patch. When _alias has an entry for a stat name, that
        /// entry's value is the key looked up in _parameters. For example, alias {"hp": "max_hp"}
        /// with parameters {"max_hp": 500} sets hp to 500 and changes nothing else.
        /// </summary>
        public void UpdateParameters(Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null)
        {
            if (this.ContainsKey("agility", _parameters, _alias))
            {
                this.agility = this.GetValue("agility", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("critical", _parameters, _alias))
            {
                this.critical = this.GetValue("critical", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("dodge", _parameters, _alias))
            {
                this.dodge = this.GetValue("dodge", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("heavy", _parameters, _alias))
            {
                this.heavy = this.GetValue("heavy", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("hit", _parameters, _alias))
            {
                this.hit = this.GetValue("hit", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("hp", _parameters, _alias))
            {
                this.hp = this.GetValue("hp", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("magic_attack", _parameters, _alias))
            {
                this.magicAttack = this.GetValue("magic_attack", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("magic_defense", _parameters, _alias))
            {
                this.magicDefense = this.GetValue("magic_defense", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("physical_attack", _parameters, _alias))
            {
                this.physicalAttack = this.GetValue("physical_attack", _parameters, _alias).ToInt();
            }

            if (this.ContainsKey("physical_defense", _parameters, _alias))
            {
                this.physicalDefense = this.GetValue("physical_defense", _parameters, _alias).ToInt();
            }
        }

        /// <summary>
        /// Resolves the alias the same way GetValue does, so the presence check and the read always
        /// use the same key; the alias value is turned into a key with ToString.
        /// </summary>
        private bool ContainsKey(string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
        {
            if (_alias != null && _alias.ContainsKey(_key))
            {
                _key = _alias[_key].ToString();
            }

            return _params.ContainsKey(_key);
        }

        private object GetValue(string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
        {
            if (_alias != null && _alias.ContainsKey(_key))
            {
                _key = _alias[_key].ToString();
            }

            // The dictionary indexer throws KeyNotFoundException for a missing key, which is why
            // every caller checks ContainsKey first.
            return _params[_key];
        }

        /// <summary>
        /// Builds a plain CharacterParameter with the same ten values; cloning a subclass such as
        /// CharacterParameterBeforeLevelUp drops its level and exp.
        /// </summary>
        public CharacterParameter GetClone()
        {
            return new CharacterParameter(
                agility,
                critical,
                dodge,
                heavy,
                hit,
                hp,
                physicalAttack,
                physicalDefense,
                magicAttack,
                magicDefense);
        }

        /// <summary>
        /// Computes (hp / 20 truncated + physicalAttack + physicalDefense + (agility + dodge + hit)
        /// / 2) × (1 + skillLevel / 10), then truncates to int. For example, hp 400, attack 50,
        /// defense 30 and agility 10, dodge 6, hit 4 at level 1 give (20 + 50 + 30 + 10) × 1.1 =
        /// 121. Level 0 leaves the sum unscaled.
        /// </summary>
        public int CalcPhysicalTotalPower(int _skillLevel = 1)
        {
            var _rate = (1.0 + ((double)_skillLevel / 10.0));

            var _total = 0;

            _total = (int)(((int)((int)this.hp / 20.0) + this.physicalAttack + this.physicalDefense + (this.agility + this.dodge + this.hit) / 2) * _rate);

            return _total;
        }

        /// <summary>
        /// Uses the same formula as CalcPhysicalTotalPower with the magic pair in place of the
        /// physical pair; the hp and speed terms are shared.
        /// </summary>
        public int CalcMagicTotalPower(int _skillLevel = 1)
        {
            var _rate = (1.0 + ((double)_skillLevel / 10.0));

            var _total = 0;

            _total = (int)(((int)((int)this.hp / 20.0) + this.magicAttack + this.magicDefense + (this.agility + this.dodge + this.hit) / 2) * _rate);

            return _total;
        }

        /// <summary>
        /// Each operator works stat by stat across all ten fields and returns a new instance.
        /// </summary>
        public static CharacterParameter operator +(CharacterParameter _a, CharacterParameter _b)
        {
            return new CharacterParameter(
                _a.agility + _b.agility,
                _a.critical + _b.critical,
                _a.dodge + _b.dodge,
                _a.heavy + _b.heavy,
                _a.hit + _b.hit,
                _a.hp + _b.hp,
                _a.physicalAttack + _b.physicalAttack,
                _a.physicalDefense + _b.physicalDefense,
                _a.magicAttack + _b.magicAttack,
                _a.magicDefense + _b.magicDefense);
        }

        /// <summary>
        /// The int overloads apply the same scalar to every stat, hp included.
        /// </summary>
        public static CharacterParameter operator +(CharacterParameter _a, int _b)
        {
            return new CharacterParameter(
                _a.agility + _b,
                _a.critical + _b,
                _a.dodge + _b,
                _a.heavy + _b,
                _a.hit + _b,
                _a.hp + _b,
                _a.physicalAttack + _b,
                _a.physicalDefense + _b,
                _a.magicAttack + _b,
                _a.magicDefense + _b);
        }

        public static CharacterParameter operator *(CharacterParameter _a, CharacterParameter _b)
        {
            return new CharacterParameter(
                _a.agility * _b.agility,
                _a.critical * _b.critical,
                _a.dodge * _b.dodge,
                _a.heavy * _b.heavy,
                _a.hit * _b.hit,
                _a.hp * _b.hp,
                _a.physicalAttack * _b.physicalAttack,
                _a.physicalDefense * _b.physicalDefense,
                _a.magicAttack * _b.magicAttack,
                _a.magicDefense * _b.magicDefense);
        }

        public static CharacterParameter operator *(CharacterParameter _a, int _b)
        {
            return new CharacterParameter(
                _a.agility * _b,
                _a.critical * _b,
                _a.dodge * _b,
                _a.heavy * _b,
                _a.hit * _b,
                _a.hp * _b,
                _a.physicalAttack * _b,
                _a.physicalDefense * _b,
                _a.magicAttack * _b,
                _a.magicDefense * _b);
        }

        public static CharacterParameter operator -(CharacterParameter _a, CharacterParameter _b)
        {
            return new CharacterParameter(
                _a.agility - _b.agility,
                _a.critical - _b.critical,
                _a.dodge - _b.dodge,
                _a.heavy - _b.heavy,
                _a.hit - _b.hit,
                _a.hp - _b.hp,
                _a.physicalAttack - _b.physicalAttack,
                _a.physicalDefense - _b.physicalDefense,
                _a.magicAttack - _b.magicAttack,
                _a.magicDefense - _b.magicDefense);
        }

        public static CharacterParameter operator -(CharacterParameter _a, int _b)
        {
            return new CharacterParameter(
                _a.agility - _b,
                _a.critical - _b,
                _a.dodge - _b,
                _a.heavy - _b,
                _a.hit - _b,
                _a.hp - _b,
                _a.physicalAttack - _b,
                _a.physicalDefense - _b,
                _a.magicAttack - _b,
                _a.magicDefense - _b);
        }

        public static CharacterParameter operator /(CharacterParameter _a, CharacterParameter _b)
        {
            return new CharacterParameter(
                _a.agility / _b.agility,
                _a.critical / _b.critical,
                _a.dodge / _b.dodge,
                _a.heavy / _b.heavy,
                _a.hit / _b.hit,
                _a.hp / _b.hp,
                _a.physicalAttack / _b.physicalAttack,
                _a.physicalDefense / _b.physicalDefense,
                _a.magicAttack / _b.magicAttack,
                _a.magicDefense / _b.magicDefense);
        }

        public static CharacterParameter operator /(CharacterParameter _a, int _b)
        {
            return new CharacterParameter(
                _a.agility / _b,
                _a.critical / _b,
                _a.dodge / _b,
                _a.heavy / _b,
                _a.hit / _b,
                _a.hp / _b,
                _a.physicalAttack / _b,
                _a.physicalDefense / _b,
                _a.magicAttack / _b,
                _a.magicDefense / _b);
        }

        /// <summary>
        /// For each stat, computes (base × (100 + orb) / 100 + equipment) × (100 + coordinate) /
        /// 100 and truncates to int, so orb and coordinate act as percentages and equipment as a
        /// flat amount added between them. For example, base 200, orb 10, equipment 30 and
        /// coordinate 20 give 200 × 1.1 = 220, plus 30 = 250, times 1.2 = 300. Zero orb and
        /// coordinate give base plus equipment.
        /// </summary>
        public static CharacterParameter CalcTotalParameter(CharacterParameter _base, CharacterParameter _orb, CharacterParameter _equipment, CharacterParameter _coordinate)
        {
            return new CharacterParameter(
                (int)((_base.agility * (((_orb.agility + 100) / 100F)) + _equipment.agility) * (((_coordinate.agility + 100) / 100F))),
                (int)((_base.critical * (((_orb.critical + 100) / 100F)) + _equipment.critical) * (((_coordinate.critical + 100) / 100F))),
                (int)((_base.dodge * (((_orb.dodge + 100) / 100F)) + _equipment.dodge) * (((_coordinate.dodge + 100) / 100F))),
                (int)((_base.heavy * (((_orb.heavy + 100) / 100F)) + _equipment.heavy) * (((_coordinate.heavy + 100) / 100F))),
                (int)((_base.hit * (((_orb.hit + 100) / 100F)) + _equipment.hit) * (((_coordinate.hit + 100) / 100F))),
                (int)((_base.hp * (((_orb.hp + 100) / 100F)) + _equipment.hp) * (((_coordinate.hp + 100) / 100F))),
                (int)((_base.physicalAttack * (((_orb.physicalAttack + 100) / 100F)) + _equipment.physicalAttack) * (((_coordinate.physicalAttack + 100) / 100F))),
                (int)((_base.physicalDefense * (((_orb.physicalDefense + 100) / 100F)) + _equipment.physicalDefense) * (((_coordinate.physicalDefense + 100) / 100F))),
                (int)((_base.magicAttack * (((_orb.magicAttack + 100) / 100F)) + _equipment.magicAttack) * (((_coordinate.magicAttack + 100) / 100F))),
                (int)((_base.magicDefense * (((_orb.magicDefense + 100) / 100F)) + _equipment.magicDefense) * (((_coordinate.magicDefense + 100) / 100F))));
        }
    }
}
