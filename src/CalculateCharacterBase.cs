/*
 * Computes a character's combat numbers and turns one hit into a list of BattleCommand objects for
 * the battle flow. Static helpers supply wait times, hit and critical rolls, skill points and raw
 * damage. GetDamage chains CalculateBaseDamage, CalculateAilmentDamageCorrection and the race, air
 * and attack-rate bonuses. Damage makes the dodge roll and handles cover, then passes the final
 * number to CreateDamageCommands. CreateDamageCommands applies counters, barriers, drain, revive
 * and defeat, and can call Damage again for a counterattack. Several steps write into the shared
 * AttackInformation, the Bonus flags and ailment objects, so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using Saga.Tutorials;

namespace Saga
{

    /// <summary>
    /// キャラクターベースクラス.
    /// </summary>
    public class CalculateCharacterBase
    {
        //--------------------------------------
        //メソッド(状態取得)
        //--------------------------------------
        /// <summary>
        /// 通常攻撃の攻撃可能になるまでの時間.
        /// </summary>
        public static float AttackChageTime(CharacterBaseModel _m)
        {
            // Wait before a normal attack, from agility: max - min*spd/(spd+b) + spd^c, plus
            // BattleRandom.Next(0, 0.3). With spd 1500 that is 4.1 - 1.45 + about 0.864, or about
            // 3.51 before the random part. With spd 1 it is about 5.1, so more agility gives a
            // shorter wait.
            float max = 4.100f;
            float min = 2.900f;
            float b = 1500.000f;
            float c = -0.0200f;

            float spd = _m.AffectAgility();
            // Agility of zero or less is raised to 1. Math.Pow(0, c) with the negative exponent c
            // would give infinity.
            if (spd <= 0)
            {
                spd = 1;
            }

            // The first term falls toward max - min as agility grows. The small positive Pow term
            // adds at most 1, and only at spd 1.
            return max - (min * spd / (spd + b)) + (float)Math.Pow(spd, c) + BattleRandom.Next(0, 0.300f);
        }

        /// <summary>
        /// スキルの発動可能になるまでの時間.
        /// </summary>
        public static float SkillChageTime(CharacterBaseModel _m)
        {

            // Skill wait is a*(spd+b)/spd + c. With spd 700 it is 4*1400/700 + 17 = 25. It falls
            // toward a + c = 21 as agility grows and rises sharply for low agility.
            float a = 4f;
            float b = 700;
            float c = 17f;

            int spd = _m.AffectAgility();
            if (spd <= 0)
            {
                spd = 1;
            }

            // spd is an int but b is a float, so this is float division and nothing is truncated.
            return a * (spd + b) / spd + c;
        }


        //--------------------------------------
        //メソッド(ダメージ)
        //--------------------------------------
        /// <summary>
        /// ダメージの演出判定.
        /// </summary>
        public static bool IsDamageAnimation(CharacterBaseModel _defensive, int  _damage)
        {
            // Adds each hit's damage to the defender's running heavyPoint. It reports true once
            // the total reaches the Heavy threshold. With Heavy 100, hits of 60 and then 50 give
            // false and then true.
            bool b = false;

            _defensive.heavyPoint += _damage;
            if (_defensive.Heavy <= _defensive.heavyPoint)
            {
                b = true;
                // The counter resets to zero rather than keeping the overflow. In the example
                // above, the extra 10 points from 110 are dropped.
                _defensive.heavyPoint = 0;
            }

            return b;
        }

        /// <summary>
        /// スキルポイントの基本値の計算.
        /// </summary>
        public static float GetDamageSkillPointBase(CharacterParameter _defParam, int _damage)
        {

            // Skill points are the damage as a percent of max HP, divided by 0.75. For 150 damage
            // on 1000 HP: 150/1000/0.75*100 = 20.
            float skillFine = 0.75f;

            float maxHp = (int)_defParam.hp;
            // A max HP of zero or less returns 0, which avoids dividing by zero. maxHp is a float,
            // so the int damage is divided as a float.
            if (maxHp <= 0) { return 0; }
            return _damage / maxHp / skillFine * 100f;
        }

        /// <summary>
        /// 討伐時のスキルポイントの増加値.
        /// </summary>
        public static float GetDefeatBonus()
        {
            // CreateDamageCommands grants this fixed amount to the attacker when a hit defeats its
            // target.
            return 30;
        }

        /// <summary>
        /// クリティカル判定.
        /// </summary>
        public static bool IsCritical(CharacterBaseModel _model, int _ratio = 0)
        {
            // The critical chance is cri/(cri+150)*50 percent, which approaches 50 but never
            // reaches it. The _ratio parameter plays no part in the result.
            int cri = _model.Critical;

            float d = 150;
            float e = 50;

            // cri is an int, but d is a float, so the division is not truncated. With cri 150 the
            // result is 150/300*50 = 25, so the roll succeeds when the random value in 0..100 is
            // below 25.
            float f = (cri / (cri + d)) * e;

            return f > BattleRandom.Next(0, 100);
        }

        /// <summary>
        /// 攻撃判定.
        /// </summary>
        public static BattleConst.DamageTextType JudgeHitType(CharacterBaseModel _atkModel, CharacterBaseModel _defModel
    , CharacterParameter _atkParam, CharacterParameter _defParam, bool _isCritical = false)
        {

            // Rolls whether an attack connects. It returns NORMAL on a hit, and otherwise DODGE or
            // MISS depending on the attacker's ailments.
            float a = 49;
            float b = 39;
            float c = 95;

            // A critical attack gets a hit rate of at least 51, applied through Math.Max below,
            // whatever the hit-to-dodge ratio is.
            float criRate = _isCritical ? 51 : 0;

            int dodge = (int)_defParam.dodge;
            if (dodge <= 0)
            {
                // Dodge of zero or less is raised to 1 so the hit formula never divides by zero.
                dodge = 1;
            }

            // The failure text is DODGE unless an attacker ailment below changes it to MISS.
            BattleConst.DamageTextType ailmentDodger = BattleConst.DamageTextType.DODGE;

            // Base hit rate is 49*hit/dodge + 39, capped at 95. With equal hit and dodge it is 88.
            // With hit 200 and dodge 100 it would be 137, which is capped to 95.
            float hitRate = Math.Max(criRate, (a * ((int)_atkParam.hit) / dodge) + b);
            hitRate = Math.Min(hitRate, c);

            Ailment defailment = _defModel.GetAilment(SkillConst.StatusAilment.DODGER);
            if (defailment != null)
            {
                // A DODGER ailment on the defender caps the rate at 50 after the 95 cap.
                hitRate = Math.Min(hitRate, 50);
            }

            Ailment atkailment = _atkModel.GetAilment(SkillConst.StatusAilment.BLIND);
            if (atkailment != null)
            {
                // BLIND on the attacker cuts the rate to 30% and truncates it. An 88 becomes 26,
                // and a failure then shows MISS.
                ailmentDodger = BattleConst.DamageTextType.MISS;
                hitRate = (int)(hitRate * 0.3f);
            }

            Ailment fieldailment = _atkModel.GetAilment(SkillConst.StatusAilment.FIELD_MIST);
            if (fieldailment != null)
            {
                ailmentDodger = BattleConst.DamageTextType.MISS;
                // FIELD_MIST is read from the attacker's ailments and scales the rate by its value
                // as a percent. It runs after BLIND, so both reductions stack.
                hitRate = (int)(hitRate * (fieldailment.value / 100f));
            }

            // The attack hits when the final rate is above the random roll in 0..100.
            if (hitRate > BattleRandom.Next(0f, 100f))
            {
                return BattleConst.DamageTextType.NORMAL;
            }
            return ailmentDodger;
        }

        /// <summary>
        /// 対象のタイプが技の属性にヒットしているか判定.
        /// </summary>
        private static bool JudgeBarrierAndShieldType(BattleConst.AttackType _barrierType, BattleConst.AttackType _attackType, BattleConst.Element _element)
        {

            // Reports whether a barrier or shield of type _barrierType covers an incoming attack.
            // An ALL barrier covers every attack.
            if (_barrierType == BattleConst.AttackType.ALL) { return true; }

            switch (_barrierType)
            {
                // PHYSICAL and MAGIC_PHYSICAL barriers each cover both PHYSICAL and MAGIC_PHYSICAL
                // attacks. The MAGIC pair below works the same way for MAGIC and PHYSICAL_MAGIC.
                case BattleConst.AttackType.PHYSICAL:
                case (BattleConst.AttackType.MAGIC_PHYSICAL):
                    if (_attackType == BattleConst.AttackType.PHYSICAL || _attackType == (BattleConst.AttackType.MAGIC_PHYSICAL)) { return true; }
                    break;
                case BattleConst.AttackType.MAGIC:
                case BattleConst.AttackType.PHYSICAL_MAGIC:
                    if (_attackType == BattleConst.AttackType.MAGIC || _attackType == BattleConst.AttackType.PHYSICAL_MAGIC) { return true; }
                    break;
                // Element barriers compare against the attack's element, not its attack type. A
                // FIRE barrier therefore stops any attack whose element is FIRE.
                case BattleConst.AttackType.FIRE:
                    if (_element == BattleConst.Element.FIRE) { return true; }
                    break;
                case BattleConst.AttackType.WATER:
                    if (_element == BattleConst.Element.WATER) { return true; }
                    break;
                case BattleConst.AttackType.EARTH:
                    if (_element == BattleConst.Element.EARTH) { return true; }
                    break;
                case BattleConst.AttackType.LIGHT:
                    if (_element == BattleConst.Element.LIGHT) { return true; }
                    break;
                case BattleConst.AttackType.DARK:
                    if (_element == BattleConst.Element.DARK) { return true; }
                    break;

            }

            // Any other barrier type, and AVERAGE attacks against non-ALL barriers, fall through
            // to false.
            return false;
        }

        /// <summary>
        /// 攻撃者、防御者、攻撃情報によるダメージを計算する.
        /// </summary>
        /// <returns>The base damage.</returns>
        /// <param name="_attacker">攻撃者.</param>
        /// <param name="_defensive">防御者.</param>
        /// <param name="_atkInfo">攻撃情報.</param>
        public static float CalculateBaseDamage(CharacterBaseModel _attacker, CharacterBaseModel _defensive, AttackInformation _atkInfo)
        {
            // Raw damage before ailments, element and bonuses. It is called from GetDamage. It
            // reads the defender's current parameters.
            CharacterParameter defParam = _defensive.AffectParameter();
            // An AttackInformation with its own parameter snapshot is used instead of the
            // attacker's live parameters.
            CharacterParameter atkParam = _atkInfo.parameter != null ? _atkInfo.parameter : _attacker.AffectParameter();

            // These constants shape the two terms of the formula below. A and B scale the
            // attack-versus-defense term, and C and D scale the term that depends only on attack.
            float resolveA = 2200;
            float resolveB = 1300;
            float resolveC = 1100;
            float resolveD = 1800;

            //ダメージ補正
            float correction = BattleRandom.Next(0.9f, 1.1f);

            // A critical hit multiplies the final damage by 1.3.
            float criRate = _atkInfo.IsCritical ? 1.3f : 1.0f;

            float atkPower = 0;
            float deffence = 0;

            switch (_atkInfo.attackType)
            {
                case BattleConst.AttackType.PHYSICAL:
                    atkPower = (int)atkParam.physicalAttack;
                    deffence = (int)defParam.physicalDefense;
                    break;
                case BattleConst.AttackType.MAGIC:
                    atkPower = (int)atkParam.magicAttack;
                    deffence = (int)defParam.magicDefense;
                    break;
                case BattleConst.AttackType.PHYSICAL_MAGIC:
                    atkPower = (int)atkParam.physicalAttack;
                    deffence = (int)defParam.magicDefense;
                    break;
                case BattleConst.AttackType.MAGIC_PHYSICAL:
                    atkPower = (int)atkParam.magicAttack;
                    deffence = (int)defParam.physicalDefense;
                    break;
                case BattleConst.AttackType.AVERAGE:
                    // Both sums are ints, so the averages are truncated: attacks of 101 and 100
                    // average to 100.
                    atkPower = ((int)atkParam.physicalAttack + (int)atkParam.magicAttack) / 2;
                    deffence = ((int)defParam.physicalDefense + (int)defParam.magicDefense) / 2;
                    break;
                // Any other attack type, such as an element type, leaves atkPower at 0, so the
                // method returns 0 below.
                default:
                    break;
            }

            Ailment deAilment = _defensive.GetAilment(SkillConst.StatusAilment.DEFENSELESS);
            if (deAilment != null)
            {
                // DEFENSELESS lowers defense by the absolute value of its value, as a percent.
                // With defense 500 and value 40 (or -40), defense becomes 300.
                deffence -= deffence * (UnityEngine.Mathf.Abs(deAilment.value) / 100f);
            }

            //ダメージ算出
            if (atkPower <= 0) { return 0; }
            // Defense is raised to at least 1 for the division. Attack of zero or less has already
            // returned 0.
            if (deffence <= 0) { deffence = 1; }
            // Worked example with attack 1000 and defense 500: 1000/3200*1300*1000/500 = 812.5,
            // plus 1000/2100*1800 ≈ 857.1, for about 1669.6. That total is then multiplied by the
            // random 0.9–1.1 correction and by 1.3 on a critical.
            return ((atkPower / (atkPower + resolveA) * resolveB * atkPower / deffence)
                + (atkPower / (atkPower + resolveC) * resolveD)) * correction * criRate;
        }

        /// <summary>
        /// 状態異常・属性によるダメージ補正.
        /// </summary>
        private static float CalculateAilmentDamageCorrection(CharacterBaseModel _charaModel, float _damage, AttackInformation _atkInfo, ref BattleConst.Bonus _bonus)
        {
            // Applies the modifiers held by _charaModel, which is the defender in GetDamage and
            // the victim in GetDotDamage. It also sets Bonus flags through the ref argument.
            if (_atkInfo.IsCritical)
            {
                _bonus |= BattleConst.Bonus.CRITICAL;
            }

            if (_atkInfo.isAttributeRate)
            {
                // The element revision is looked up on the model being hit, for the attack's
                // element.
                int revAttr = _charaModel.GetRevisionAttr(_atkInfo.element);
                _damage = AttribureDamage(revAttr, _atkInfo, ref _bonus, _damage);
            }

            Ailment ailment = null;

            //属性ダメージ弱体
            var incAttrID = _charaModel.GetIncreaseAttributeDamageId(_atkInfo.element);
            // Only ids in IncreaseAttributeDamageGroup count. A matching ailment adds its value as
            // a percent, so 1000 damage with value 20 becomes 1200.
            if (SkillConst.IncreaseAttributeDamageGroup.Contains(incAttrID))
            {
                ailment = _charaModel.GetAilment(incAttrID);
                if (ailment != null)
                {
                    _damage += (int)(_damage * (ailment.value / 100f));
                }
            }

            //与ダメージ増減
            ailment = _charaModel.GetAilment(SkillConst.StatusAilment.BREAK);
            if (ailment != null)
            {
                // BREAK replaces the damage with value% of it rather than adding to it. Value 100
                // leaves damage unchanged and value 150 gives 1.5 times.
                _damage = (int)(_damage * (ailment.value / 100f));
            }
            
            ailment = _charaModel.GetShields();
            //被ダメージ減
            if (ailment != null)
            {
                // A shield applies only when its type covers this attack. It removes value% of the
                // damage, so 1000 with value 30 becomes 700.
                if (JudgeBarrierAndShieldType(ailment.attackType, _atkInfo.attackType, _atkInfo.element))
                {
                    _damage = (int)(_damage * ((100 - ailment.value) / 100f));
                }
            }

            return _damage;
        }

        /// <summary>
        /// ダメージの取得.
        /// </summary>
        public static int GetDamage(CharacterBaseModel _attacker, CharacterBaseModel _defensive, AttackInformation _atkInfo, ref BattleConst.Bonus _bonus)
        {
            // Full damage against _defensive. The steps are the base formula, the defender's
            // ailment and element corrections, race killer bonus, a tutorial override, the air or
            // ground bonus, invincibility, debug damage, and finally the atkRate multiplier.
            float baseDamage = CalculateBaseDamage(_attacker, _defensive, _atkInfo);

            //属性効果差分の算出
            baseDamage = CalculateAilmentDamageCorrection(_defensive, baseDamage, _atkInfo, ref _bonus);

            // The killer percent comes from the attacker against the defender's race. A
            // skill-specific raceRate adds to it when the skill targets that race.
            int killer = _attacker.IsKiller(_defensive.info.race);

            //種族依存
            if (_atkInfo.raceType == _defensive.info.race && _atkInfo.raceRate != 0)
            {
                killer = killer + _atkInfo.raceRate;
            }

            if (killer > 0)
            {
                // With killer 20, 1000 damage becomes 1200 and the DAMAGE_UP flag is set. Killer
                // values of zero or less skip this step entirely.
                baseDamage += (int)(baseDamage * killer / 100);
                _bonus |= BattleConst.Bonus.DAMAGE_UP;
            }

            // When the tutorial targets this defender with a nonzero scripted value, that value is
            // returned at once. It skips the aviation bonus, the invincibility check and atkRate.
            if (Tutorial.isAvailable && Tutorial.QuestInterruptTargetId == _defensive.id)
            {
                var qid = Tutorial.QuestInterruptDamage;
                if(qid != 0)
                {
                    return qid;
                }
            }

            //対空陸
            if (_atkInfo.aviationRate != 0)
            {
                CharacterConst.Aviation aviation = _defensive.info.aviation;

                // MOVE_AVIATION and ODIN defenders are matched as GROUND for the aviation bonus.
                if (aviation == CharacterConst.Aviation.MOVE_AVIATION || aviation == CharacterConst.Aviation.ODIN)
                {
                    aviation = CharacterConst.Aviation.GROUND;
                }

                if (_atkInfo.aviationType == aviation)
                {
                    // A negative aviationRate lowers damage and sets DAMAGE_DOWN. For example, -50
                    // halves 1000 to 500.
                    baseDamage += (int)(baseDamage * _atkInfo.aviationRate / 100);
                    if (_atkInfo.aviationRate > 0)
                    {
                        _bonus |= BattleConst.Bonus.DAMAGE_UP;
                    }
                    else if (_atkInfo.aviationRate < 0)
                    {
                        _bonus |= BattleConst.Bonus.DAMAGE_DOWN;
                    }
                }
            }

            // Invincibility is checked after every modifier, so an invincible defender always
            // receives 0 here.
            if (_defensive.IsInvincible())
            {
                return 0;
            }

            if (QuestBattleSetting.GetDebugDamage1() == 1)
            {
                return 1;
            }

            // atkRate is a multiplier applied last; for example, a counter uses value/100. The
            // float result is then truncated to int.
            baseDamage = baseDamage * _atkInfo.atkRate;

            return (int)baseDamage;
        }

        /// <summary>
        /// 毒などのSkillExeを介さないダメージの攻撃に対応.
        /// </summary>
        public static int GetDotDamage(CharacterBaseModel _charaModel, float _damage, BattleConst.AttackType _attackType, BattleConst.Element _element)
        {
            // Damage outside a skill execution runs only the ailment and element correction on an
            // already-known value. A throwaway AttackInformation is built for that, with the fixed
            // actor id "1000000".
            AttackInformation atkinv = new AttackInformation();
            atkinv.SetActorId("1000000");
            atkinv.element = _element;
            atkinv.SetAttackType(_attackType);

            BattleConst.Bonus bonus = BattleConst.Bonus.NORMAL;

            if (Singleton<Saga.BattleLogicManager>.Instance.model != null)
            {
                // When the battle logic manager has a model, the element rate comes from it;
                // otherwise it stays at the AttackInformation default.
                atkinv.attributeRate = Singleton<Saga.BattleLogicManager>.Instance.model.attributeRate;
            }

            // The Bonus flags collected here are local and are not returned to the caller.
            _damage = CalculateAilmentDamageCorrection(_charaModel, _damage, atkinv, ref bonus);

            if (_charaModel.IsInvincible())
            {
                return 0;
            }

            if (QuestBattleSetting.GetDebugDamage1() == 1)
            {
                return 1;
            }
            return (int)_damage;
        }

        /// <summary>
        /// 属性倍率による与えるダメージの算出.
        /// </summary>
        private static float AttribureDamage(int revAttr, AttackInformation _atkInfo, ref BattleConst.Bonus _bonus, float damage)
        {

            // Sets ELEMENT_WEAK for a negative revision and ELEMENT_STRONG for a positive one. It
            // then scales the damage.
            if (revAttr < 0)
            {
                _bonus |= BattleConst.Bonus.ELEMENT_WEAK;
            }
            else if (revAttr > 0)
            {
                _bonus |= BattleConst.Bonus.ELEMENT_STRONG;
            }

            // The multiplier is 1 - revAttr/100 * attributeRate. With rate 1, revAttr -50 gives
            // 1.5, revAttr 50 gives 0.5, and revAttr 0 leaves damage unchanged.
            float revAttrhAavy = 1 - revAttr / 100f * _atkInfo.attributeRate;

            damage *= revAttrhAavy;

            return damage;
        }

        /// <summary>
        /// ダメージ.
        /// </summary>
        public static List<BattleCommand> Damage(BattleModel _model, Actor _defensiveActor, AttackInformation _atkInfo, bool _isBarrie = true, BattleConst.Bonus _bonus = BattleConst.Bonus.NORMAL)
        {

            // Builds the commands for one hit of _atkInfo on _defensiveActor. It handles the dodge
            // roll and any cover, then passes the resulting damage to CreateDamageCommands. An
            // empty list means nothing happens.
            List<BattleCommand> commands = new List<BattleCommand>();

            //防御者のアクセス
            if (_defensiveActor == null) { return commands; }
            CharacterBaseModel dm = _defensiveActor.model as CharacterBaseModel;
            if (dm == null) { return commands; }
            // A missing, non-character, defeated or invincible defender, or an attacker actor that
            // cannot be found, ends the hit with no commands.
            if (dm.IsDefeat() || dm.IsInvincible()) { return commands; }

            //攻撃者のアクセス
            Actor am = _model.FindActor(_atkInfo.actorId);
            if (am == null) { return commands; }
            CharacterBaseModel cm = am.model as CharacterBaseModel;

            CharacterParameter dp = dm.AffectParameter();
            // dp and ap are the defender's and attacker's effective parameters, used for the hit
            // roll and for skill points.
            CharacterParameter ap = _atkInfo.parameter != null ? _atkInfo.parameter : cm.AffectParameter();

            //ダメージ補正
            Ailment ailment = dm.GetAilment(SkillConst.StatusAilment.SLEEP);
            if (ailment != null)
            {
                // A sleeping defender turns the attack into a critical. This changes the shared
                // _atkInfo, which raises the damage and gives a hit-rate floor of 51.
                _atkInfo.IsCritical = true;
            }

            ailment = dm.GetAilment(SkillConst.StatusAilment.DODGER);
            // DODGER forces a dodge roll for every attack type except passive skills.
            if (ailment != null && _atkInfo.attackSkillType != SkillConst.Type.TYPE_PASSIVE)
            {
                _atkInfo.enableDodge = true;
            }

            //通常時の処理
            if (_atkInfo.enableDodge && dm.IsEnableMove())
            {
                // Only a defender that can move gets the dodge roll; otherwise the hit always goes
                // through.
                var judge = CalculateCharacterBase.JudgeHitType(cm, dm, ap, dp, _atkInfo.IsCritical);
                if (judge == BattleConst.DamageTextType.DODGE || judge == BattleConst.DamageTextType.MISS)
                {
                    CharacterBaseController dContoller = _defensiveActor.controller as CharacterBaseController;
                    dContoller.view.NotifyShowText(judge, string.Empty);

                    if (judge == BattleConst.DamageTextType.DODGE)
                    {
                        // On a DODGE, the defender gains skill points as if hit for half the
                        // computed damage; on a MISS, it gains nothing. GetDamage here can also
                        // add flags to _bonus.
                        int val = CalculateCharacterBase.GetDamage(cm, dm, _atkInfo, ref _bonus) / 2;

                        _atkInfo.skillPoint = CalculateCharacterBase.GetDamageSkillPointBase(dp, val);

                        commands.Add(new BattleCommand(dm.actorId, "AddSkillPoint", new List<object> { _atkInfo.skillPoint }));
                    }
                    return commands;
                }
            }

            //被ダメージ計算
            int damage = 0;

            // coverFlag records that a protector took part of the hit. The remaining damage then
            // goes to the defender without being recomputed.
            bool coverFlag = false;

            StatusAilmentBarrie barrie = dm.GetBarrie();

            //自分自身の攻撃では庇わない.
            if (!"1000000".Equals(am.ActorId))
            {
                //かばう.
                ailment = dm.GetAilment(SkillConst.StatusAilment.COVER);
                // Cover applies only while the COVER ailment still has actions left and the actor
                // named by CoverActorId exists and is not defeated.
                if (ailment != null && ailment.actionCount > 0)
                {
                    Actor coverActor = _model.FindActor(dm.CoverActorId);
                    if (coverActor != null)
                    {
                        CharacterBaseModel coverModel = coverActor.model as CharacterBaseModel;
                        if (coverModel != null && !coverModel.IsDefeat())
                        {
                            StatusAilmentBarrie coverBarrie = coverModel.GetBarrie();
                            if (coverBarrie != null)
                            {
                                // A matching mirror barrier on the protector turns off the element
                                // rate for the protector's damage calculation.
                                if (coverBarrie.IsMirror() && JudgeBarrierAndShieldType(coverBarrie.attackType, _atkInfo.attackType, _atkInfo.element))
                                {
                                    _atkInfo.isAttributeRate = false;
                                }
                            }

                            damage = GetDamage(cm, coverModel, _atkInfo, ref _bonus);

                            // The protector takes value% of damage computed against the protector.
                            // With 1000 damage and value 60, it takes 600 and the defender takes
                            // the remaining 400. If the percent truncates to 0, the protector
                            // takes all of it.
                            int coverDamage = (int)(damage * (ailment.value / 100f));
                            if (damage > 0 && coverDamage <= 0)
                            {
                                coverDamage = damage;
                            }
                            // The protector's share goes through the full barrier, counter, drain
                            // and defeat pipeline.
                            commands.AddRange(CreateDamageCommands(_model, coverActor, _atkInfo, coverDamage, _isBarrie, _bonus));

                            BattleConst.DamageTextType covDamTxtType = BattleConst.DamageTextType.COVER;

                            CharacterBaseController dContoller = _defensiveActor.controller as CharacterBaseController;
                            dContoller.view.NotifyShowText(covDamTxtType, string.Empty);

                            // When nothing is left over, the original defender receives no
                            // commands.
                            damage = damage - coverDamage;
                            if (damage <= 0)
                            {
                                return commands;
                            }
                            coverFlag = true;
                        }
                    }
                }
            }

            if (!coverFlag)
            {

                //ミラーバリア.
                if (barrie != null)
                {
                    if (barrie.IsMirror() && JudgeBarrierAndShieldType(barrie.attackType, _atkInfo.attackType, _atkInfo.element))
                    {
                        _atkInfo.isAttributeRate = false;
                    }
                }

                // The battle's element rate is copied into _atkInfo here before GetDamage, which
                // happens only when the hit is not covered.
                _atkInfo.attributeRate = _model.attributeRate;
                damage = GetDamage(cm, dm, _atkInfo, ref _bonus);
            }

            // A covered hit arrives here with only the leftover damage.
            commands.AddRange(CreateDamageCommands(_model, _defensiveActor, _atkInfo, damage, _isBarrie, _bonus));
            return commands;
        }

        /// <summary>
        /// ダメージ.
        /// </summary>
        private static List<BattleCommand> CreateDamageCommands(BattleModel _model, Actor _defensiveActor, AttackInformation _atkInfo, int _damage, bool _isBarrie, BattleConst.Bonus _bonus)
        {

            // Turns a final damage number into the commands for the defender. It also applies
            // counterattack, barrier, drain, revive, defeat and the battle statistics. The guards
            // repeat those in Damage because a protector can also arrive here.
            List<BattleCommand> commands = new List<BattleCommand>();

            //防御者のアクセス
            if (_defensiveActor == null) { return commands; }
            CharacterBaseModel dm = _defensiveActor.model as CharacterBaseModel;
            if (dm == null) { return commands; }
            if (dm.IsDefeat() || dm.IsInvincible()) { return commands; }

            //攻撃者のアクセス
            Actor am = _model.FindActor(_atkInfo.actorId);
            if (am == null) { return commands; }

            CharacterBaseModel cm = am.model as CharacterBaseModel;

            CharacterParameter dp = dm.AffectParameter();
            CharacterParameter ap = _atkInfo.parameter != null ? _atkInfo.parameter : cm.AffectParameter();

            //反撃
            if (_isBarrie)
            {
                // The counter is built from the defender's COUNTER_ATTACK ailment and sent through
                // Damage against the attacker. Passing false for _isBarrie means the counter
                // cannot trigger another counter, a barrier or drain, which ends the recursion.
                Ailment ailment = dm.GetAilment(SkillConst.StatusAilment.COUNTER_ATTACK);
                if (ailment != null)
                {
                    AttackInformation counterAtkInfo = new AttackInformation();
                    counterAtkInfo.SetActorId(dm.actorId);
                    counterAtkInfo.element = ailment.element;
                    counterAtkInfo.SetAttackType(ailment.attackType);
                    counterAtkInfo.atkRate = ailment.value / 100f;
                    counterAtkInfo.enableDodge = false;

                    BattleConst.Bonus counterBonus = BattleConst.Bonus.NORMAL;
                    counterBonus |= BattleConst.Bonus.MIRROR;

                    // Counter commands come before this hit's own damage commands in the returned
                    // list.
                    commands.AddRange(Damage(_model, am, counterAtkInfo, false, counterBonus));
                }

                //バリアー
                StatusAilmentBarrie barrier = dm.GetBarrie();
                // A barrier acts only while its barrieHp is above 0 and its type covers this
                // attack.
                if (barrier != null && barrier.barrieHp > 0)
                {
                    if (JudgeBarrierAndShieldType(barrier.attackType, _atkInfo.attackType, _atkInfo.element))
                    {
                        CharacterBaseController dController = _defensiveActor.controller as CharacterBaseController;

                        // Invalid and count barriers take the hit in full and show 0. When
                        // AddDamage returns false, the barrier ailment is removed.
                        if (barrier.IsInvalid() || barrier.IsCount())
                        {
                            if (!barrier.AddDamage(_damage))
                            {
                                dm.RemoveAilment(barrier.id);
                            }
                            dController.view.NotifyShowText(BattleConst.DamageTextType.NORMAL, "0");
                            return commands;
                        }
                        else if (barrier.IsAbsorb())
                        {
                            //吸収
                            float barrierHp = barrier.barrieHp;
                            // An absorb barrier caps the absorbed amount at its remaining HP. With
                            // 500 damage and 300 barrier HP, 300 is absorbed.
                            if (_damage > barrierHp)
                            {
                                _damage = (int)barrierHp;
                            }

                            //HP回復
                            Ailment undeadAilment = dm.GetAilment(SkillConst.StatusAilment.UNDEAD);
                            // An undead defender takes the absorbed heal as damage instead, scaled
                            // by the UNDEAD value and sent through CreateDotDamageCommands with
                            // the UNDEAD finish type.
                            if (undeadAilment != null)
                            {
                                commands.AddRange(CreateDotDamageCommands(dm, (int)(_damage * undeadAilment.value / 100f), BattleConst.AttackType.AVERAGE, BattleConst.Element.NONE, BattleConst.FinishType.UNDEAD));
                            }
                            else if (dm.GetAilment(SkillConst.StatusAilment.CURSE) || dm.GetAilment(SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY))
                            {
                                // CURSE or DOT_LIGHT_NO_RECOVERY still sends a Heal command, but
                                // for 0.
                                commands.Add(new BattleCommand(dm.actorId, "Heal", new List<object> { string.Empty, 0 }));
                            }
                            else
                            {
                                int healDamage = _damage;
                                Ailment hl = dm.GetAilment(SkillConst.StatusAilment.HEAL_RESTRICTION);
                                if (hl != null)
                                {
                                    healDamage = (int)(healDamage * hl.value / 100f);
                                }

                                commands.Add(new BattleCommand(dm.actorId, "Heal", new List<object> { string.Empty, healDamage }));
                            }

                            // The capped amount is charged to the barrier. Either way the hit
                            // returns here, without damage commands, skill points or statistics.
                            if (!barrier.AddDamage(_damage))
                            {
                                dm.RemoveAilment(barrier.id);
                            }

                            dController.view.NotifyShowText(BattleConst.DamageTextType.NORMAL, "0");

                            return commands;
                        }
                        else if (barrier.IsMirror())
                        {
                            //属性によりダメージ変わる
                            int revAttr = cm.GetRevisionAttr(_atkInfo.element);
                            // A mirror barrier recomputes damage with the attacker's element
                            // revision, since the attacker is about to be hit, and the hit never
                            // triggers the heavy animation.
                            _damage = (int)AttribureDamage(revAttr, _atkInfo, ref _bonus, _damage);

                            _atkInfo.isHeavy = false;

                            float barrierHp = barrier.barrieHp;

                            // The barrier is charged the full reflected damage before the damage
                            // is capped to its HP below.
                            if (!barrier.AddDamage(_damage))
                            {
                                dm.RemoveAilment(barrier.id);
                            }

                            if (_damage > barrierHp)
                            {
                                _damage = (int)barrierHp;
                            }
                            dController.view.NotifyShowText(BattleConst.DamageTextType.NORMAL, "0");

                            // Swapping models, actors and parameters makes the rest of this method
                            // apply the reflected damage to the original attacker, with the
                            // barrier holder counted as the source.
                            CharacterBaseModel tmpModel = cm;
                            cm = dm;
                            dm = tmpModel;

                            Actor tmpActor = am;
                            am = _defensiveActor;
                            _defensiveActor = tmpActor;

                            CharacterParameter tmpParam = ap;
                            ap = dp;
                            dp = tmpParam;

                            _bonus |= (BattleConst.Bonus.MIRROR);
                            _atkInfo.enableDodge = false;
                            // Reflected hits carry no drain rate of their own. Any DRAIN ailment
                            // on cm, which is now the barrier holder, is still checked below.
                            _atkInfo.drainRate = 0;
                        }
                    }
                }

                // An explicit drainRate on the attack wins; otherwise the attacker's DRAIN ailment
                // value is used.
                int drainRate = _atkInfo.drainRate;
                if (_atkInfo.drainRate == 0)
                {
                    Ailment drainAilment = cm.GetAilment(SkillConst.StatusAilment.DRAIN);
                    if (drainAilment != null)
                    {
                        drainRate = drainAilment.value;
                    }
                }

                // The heal is drainRate% of the damage, so 400 damage with a rate of 25 heals 100.
                if (drainRate != 0)
                {
                    //回復
                    int healValue = (int)(_damage * (drainRate / 100f));

                    // An undead attacker is damaged by the drained amount instead of healed.
                    Ailment undeadAilment = cm.GetAilment(SkillConst.StatusAilment.UNDEAD);
                    if (undeadAilment != null)
                    {
                        commands.AddRange(CreateDotDamageCommands(cm, (int)(healValue * undeadAilment.value / 100f), BattleConst.AttackType.AVERAGE, BattleConst.Element.NONE, BattleConst.FinishType.UNDEAD));

                    }
                    else
                    {
                        // Curse or no-recovery turns the heal to 0 but still sends the Heal
                        // command; HEAL_RESTRICTION scales it by its value.
                        if (cm.IsAilment(SkillConst.StatusAilment.CURSE) || cm.IsAilment(SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY))
                        {
                            healValue = 0;
                        }
                        else
                        {
                            Ailment hl = cm.GetAilment(SkillConst.StatusAilment.HEAL_RESTRICTION);
                            if (hl != null)
                            {
                                healValue = (int)(healValue * hl.value / 100f);
                            }
                        }

                        commands.Add(new BattleCommand(cm.actorId, "Heal", new List<object> { string.Empty, healValue }));
                    }
                }

            }

            // Skill points use dp, the defender's parameters, which after a mirror swap belong to
            // the original attacker.
            _atkInfo.skillPoint = CalculateCharacterBase.GetDamageSkillPointBase(dp, _damage);

            _atkInfo.value = _damage;

            // An attack already marked heavy resets the defender's counter; otherwise the damage
            // adds to it through IsDamageAnimation.
            if (!_atkInfo.isHeavy)
            {
                _atkInfo.isHeavy = CalculateCharacterBase.IsDamageAnimation(dm, _damage);
            }
            else
            {
                dm.heavyPoint = 0;
            }

            // When the attack has no effect path, a default is chosen from the attacker's
            // formation type.
            if (_atkInfo.effectPath == null || _atkInfo.effectPath.Length <= 0)
            {
                if (cm.info.type == CharacterConst.FormationType.FRONT)
                {
                    _atkInfo.SetEffect("Additional/Effects/Battle/Common/Prefab/EF_Battle_0000");
                }
                else if (cm.info.type == CharacterConst.FormationType.MAGIC)
                {
                    _atkInfo.SetEffect("Additional/Effects/Battle/Common/Prefab/EF_Battle_0001");
                }
                else
                {
                    _atkInfo.SetEffect("Additional/Effects/Battle/Common/Prefab/EF_Battle_0002");
                }
            }

            // The order of this payload is the layout ChangePhaseDamage receives;
            // CreateDotDamageCommands builds the same order.
            List<object> parameters = new List<object> { _atkInfo.actorId, _atkInfo.value, _atkInfo.IsCritical, (int)_atkInfo.attackType
                                        , _atkInfo.effectPath, _atkInfo.isHeavy, _atkInfo.skillPoint, (int)_atkInfo.element
                                        , (int)_bonus };

            // Damage that brings current HP to 0 or below counts as lethal, and the REVIVE check
            // follows.
            if ((int)dm.currentHp - _damage <= 0)
            {
                //復活
                Ailment ailment = dm.GetAilment(SkillConst.StatusAilment.REVIVE);
                if (ailment != null && ailment.value > 0)
                {
                    // The revive payload adds the damage and two HP amounts in front of the usual
                    // fields. Each amount is value% of max HP: with 2000 HP and value 50, both are
                    // 1000.
                    parameters = new List<object> { _atkInfo.value, (int)((int)dp.hp * ailment.value / 100f), (int)((int)dp.hp * ailment.value / 100f), _atkInfo.actorId, _atkInfo.IsCritical, (int)_atkInfo.attackType, _atkInfo.effectPath, _atkInfo.isHeavy, _atkInfo.skillPoint, (int)_atkInfo.element, (int)_bonus };

                    commands.Add(new BattleCommand(dm.actorId, "ChangePhaseRevive", parameters));

                    // The ailment is removed and zeroed, and all ailments and effect parameters
                    // are cleared, so the revived character starts without buffs.
                    dm.RemoveAilment(ailment.id);

                    commands.Add(new BattleCommand(dm.actorId, "RemoveAllAilment", new List<object> { false }));
                    commands.Add(new BattleCommand(dm.actorId, "RemoveAllEffectParam", new List<object> { false }));

                    //一度リバイブした時のためにValueを削除しておく
                    ailment.value = 0;
                }
                else
                {
                    //dotなら自分
                    BattleConst.FinishType fin = _atkInfo.finishType;
                    // When the source actor is the defender itself, the defeat is reported as
                    // DESTRUCT instead of the attack's finish type.
                    if (_atkInfo.actorId == dm.actorId)
                    {
                        fin = BattleConst.FinishType.DESTRUCT;
                    }

                    // Without a revive, the damage command is queued before the defeat command, so
                    // damage plays first.
                    commands.Add(new BattleCommand(dm.actorId, "ChangePhaseDamage", parameters));
                    commands.Add(new BattleCommand(dm.actorId, "ChangePhaseDefeat", new List<object> { _atkInfo.actorId, (int)fin }));

                    //撃破状態にする
                    cm.DefeatEnemy();

                    //はじめから登場していないキャラには、スキルポイント加算のmateの処理を実行
                    CharacterBaseController aContoller = am.controller as CharacterBaseController;

                    // The attacker gains the fixed defeat bonus through a queued AddSkillPoint
                    // command.
                    float skillPoint = CalculateCharacterBase.GetDefeatBonus();

                    commands.Add(new BattleCommand(cm.actorId, "AddSkillPoint", new List<object> { skillPoint }));
                    // An attacker actor with no logic but with a character controller also gets
                    // the bonus applied directly on its controller.
                    if (am.logic == null && aContoller != null)
                    {
                        aContoller.ExecuteCommand("AddSkillPoint", new List<object> { skillPoint });
                    }
                }
            }
            else
            {
                commands.Add(new BattleCommand(dm.actorId, "ChangePhaseDamage", parameters));
            }

            // Every hit that reaches this point is recorded for the attacker, and ultimate-skill
            // damage is flagged separately in the battle values.
            _model.AddAttackValues(cm.partyType, cm.info.characterId, cm.actorId, _damage);
            _model.AddBattleValuesDamage(cm.actorId, dm.info.characterId + "_" + dm.actorId, _damage, _atkInfo.attackSkillType == SkillConst.Type.TYPE_ULTIMATE);
            return commands;
        }

        /// <summary>
        /// Builds damage commands for a fixed value with no attacker model, used for undead heal
        /// reversal and similar effects. It skips barriers, drain, skill points, defeat bonus and
        /// statistics.
        /// </summary>
        public static List<BattleCommand> CreateDotDamageCommands(CharacterBaseModel _charaModel, int _value, BattleConst.AttackType _attackType, BattleConst.Element _element, BattleConst.FinishType _finishType)
        {

            // The source id is "1000001" for the UNDEAD finish type and "1000000" otherwise,
            // including DOT.
            string actorId = "1000000";
            if (_finishType == BattleConst.FinishType.DOT)
            {
                actorId = "1000000";
            }
            else if (_finishType == BattleConst.FinishType.UNDEAD)
            {
                actorId = "1000001";
            }

            List<BattleCommand> commands = new List<BattleCommand>();

            // Same field order as CreateDamageCommands, with no critical, no heavy animation, 0
            // skill points, 0 bonus flags and a fixed effect path.
            var parameters = new List<object> {
                actorId
                ,_value
                ,false
                ,(int)_attackType
                ,"Additional/Effects/Battle/Common/Prefab/EF_Battle_0000"
                ,false
                ,0
                ,(int)_element
                ,0 };

            // Unlike CreateDamageCommands, a lethal value always queues ChangePhaseDamage first,
            // before either the revive or the defeat command.
            if ((int)_charaModel.currentHp - _value <= 0)
            {
                commands.Add(new BattleCommand(_charaModel.actorId, "ChangePhaseDamage", parameters));
                //復活
                Ailment ailment = _charaModel.GetAilment(SkillConst.StatusAilment.REVIVE);
                if (ailment != null && ailment.value > 0)
                {
                    // Revive HP is value% of AffectHP(). With 3000 HP and value 30, both amounts
                    // are 900.
                    parameters = new List<object> { _value, (int)(_charaModel.AffectHP() * ailment.value / 100f), (int)(_charaModel.AffectHP() * ailment.value / 100f), actorId,false, (int)_attackType,"Additional/Effects/Battle/Common/Prefab/EF_Battle_0000",false,0,(int)_element, 0 };

                    commands.Add(new BattleCommand(_charaModel.actorId, "ChangePhaseRevive", parameters));

                    _charaModel.RemoveAilment(ailment.id);

                    commands.Add(new BattleCommand(_charaModel.actorId, "RemoveAllAilment", new List<object> { false }));
                    commands.Add(new BattleCommand(_charaModel.actorId, "RemoveAllEffectParam", new List<object> { false }));

                    //一度リバイブした時のためにValueを削除しておく
                    ailment.value = 0;
                }
                else
                {
                    // The defeat command carries the caller's finish type, and no defeat bonus is
                    // granted.
                    commands.Add(new BattleCommand(_charaModel.actorId, "ChangePhaseDefeat", new List<object> { actorId, (int)_finishType}));
                }
            }
            else
            {
                commands.Add(new BattleCommand(_charaModel.actorId, "ChangePhaseDamage", parameters));
            }
            return commands;
        }
    }
}
