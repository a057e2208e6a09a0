/*
 * Holds the battle state of one character (HP, attack and skill charge timers, timed stat
 * modifiers, status ailments and the animation state) and turns each change into
 * IChangeParamListener calls for the attached view. Most changes exist twice: a local method
 * applies the change and queues a BattleCommand naming a [CommandMethod] counterpart, and that
 * counterpart applies the same change from its arguments without queuing again. A shared uniqueId
 * links the two copies of an effect or ailment. Effective stats are recomputed on demand from the
 * base Character data plus the summed modifiers, and ailments feed an ignore bit mask that the
 * IsEnable and IsInvalid checks read. Per-step upkeep runs through UpdateEffectParams and
 * UpdateStatusAilment, and the Update methods at the end rebuild state from the character's
 * connect parameters.
 */
namespace Saga
{
    using UnityEngine;
    using System.Collections.Generic;

    public class CharacterBaseModel : ActorModel
    {
        /// <summary>
        /// Union of the ignore flags of every active ailment plus any bits set through
        /// AddAilmentIgnore; each IsEnable and IsInvalid check tests one bit of it. Removing an
        /// ailment clears its bits and then ORs back the bits of the ailments that remain, so a bit
        /// carried only by AddAilmentIgnore is lost if a removed ailment's mask also held it.
        /// </summary>
        private SkillConst.Ignore ailmentIgnore;

        public int id;
        /// <summary>
        /// Starts at the total-parameter HP, and AddHp keeps it within 0..AffectHP(). The value -1
        /// is written only by ChangePhaseDefeat and makes IsDefeat true even when the state is not
        /// DEFEAT.
        /// </summary>
        public SafeValue.SafeInt currentHp = new SafeValue.SafeInt();
        /// <summary>
        /// Backing field of currentState; most writers copy the old value into prevState first, so
        /// prevState holds the state before the last transition.
        /// </summary>
        public CharacterConst.CharacterState _currentState;
        public CharacterConst.CharacterState prevState;
        public Character info;
        public int heavyPoint;
        /// <summary>
        /// Stored flag behind IsActionSkillEnable; the property combines it with IsEnableSkill on
        /// every read.
        /// </summary>
        bool isActionSkillEnable;

        /// <summary>
        /// Attack charge: actionDeltaTime grows toward actionInterval through AddAttackDelta and is
        /// capped there, and IsAttackFullCharge reports when it has arrived. SetAttackInterval sets
        /// both to the same value, so a new interval starts fully charged.
        /// </summary>
        public SafeValue.SafeFloat actionInterval = new SafeValue.SafeFloat();
        public SafeValue.SafeFloat actionDeltaTime = new SafeValue.SafeFloat();
        public BattleConst.CharacterMoveType moveType;
        public SafeValue.SafeFloat fieldGravity = new SafeValue.SafeFloat();
        int actionIndex;

        /// <summary>
        /// Loose flag store: the presence of the "preview" or "debug" key is the flag, and
        /// "dropMana" holds an integer. Dispose clears it and sets it to null.
        /// </summary>
        public Dictionary<string, object> parameter = new Dictionary<string, object>();
        /// <summary>
        /// Skill gauge in percent, 0..100, derived in AddSkillDelta as skillDeltaTime /
        /// skillInterval × 100, so these three fields have to change together; SetCharacterStatus
        /// and ResetSkillPoint are the other writers.
        /// </summary>
        public SafeValue.SafeFloat skillPoint = new SafeValue.SafeFloat();
        public SafeValue.SafeFloat skillInterval = new SafeValue.SafeFloat();
        public SafeValue.SafeFloat skillDeltaTime = new SafeValue.SafeFloat();
        /// <summary>
        /// Filled through AddTresureBoxId; Dispose sets it to null and the next add recreates it.
        /// </summary>
        public List<string> tresureBoxIds = new List<string>();
        public AttackInformation _atkInfo;
        /// <summary>
        /// Stays -1 until SetCharacterStatus receives a non-negative index.
        /// </summary>
        public int index = -1;

        /// <summary>
        /// Cleared whenever a COVER ailment is removed by any of the removal methods.
        /// </summary>
        string coverActorId = null;
        /// <summary>
        /// Timed or passive percentage modifiers, matched by uniqueId; GetEffectSum reads them for
        /// every Affect stat.
        /// </summary>
        List<EffectParams> effectParams = new List<EffectParams>();

        /// <summary>
        /// Active ailments; several entries may share an id, and then GetAilment and
        /// UpdateStatusAilment rank them by value.
        /// </summary>
        public List<Ailment> ailments = new List<Ailment>();

        bool _isChargeSkill = false;

        int _chargeSkillCount = 0;

        #region パブリック関数

        /// <summary>
        /// A null actor id switches the model to preview mode, which lets SetAnimation skip its
        /// state-priority check. HP starts from info.totalParameter.hp, while the HP property,
        /// AffectHP and the cap in AddHp read info.hp. The constructor then forces the idle state
        /// and resets the formation position to Vector3.one.
        /// </summary>
        public CharacterBaseModel (string _actorId, Character _info) : base (_actorId)
        {
            if (null == _actorId)
            {
                SetPreviewMode();
            }

            id = _info.characterId;
            info = _info;
            currentHp = info.totalParameter.hp;
            fieldGravity = 1.0f;

            SetAnimationIdle();
            ResetFormationPosition();

        }

        public bool IsIdle () {
            return (currentState == CharacterConst.CharacterState.IDLE);
        }

        public bool IsAttack () {
            return (currentState == CharacterConst.CharacterState.ATTACK);
        }

        public bool IsSkill () {
            return (currentState == CharacterConst.CharacterState.SKILL);
        }

        public bool IsMove () {
            return (currentState == CharacterConst.CharacterState.MOVE);
        }

        /// <summary>
        /// Defeat is either the DEFEAT state or the -1 HP marker written by ChangePhaseDefeat; an
        /// HP of 0 reached through AddHp does not count on its own.
        /// </summary>
        public bool IsDefeat () {
            return ((currentState == CharacterConst.CharacterState.DEFEAT) || (currentHp == -1));
        }

        /// <summary>
        /// Each of the four IsEnable checks fails when the character is defeated or when its one
        /// ignore bit is set in ailmentIgnore.
        /// </summary>
        public bool IsEnableSkill()
        {
            if (IsDefeat() || (0 != (ailmentIgnore & SkillConst.Ignore.SKILL)))
            {
                return false;
            }
            return true;
        }

        public bool IsEnableActionSkillCharge ()
        {
            if (IsDefeat() || (0 != (ailmentIgnore & SkillConst.Ignore.SKILL_CHARGE)))
            {
                return false;
            }
            return true;
        }

        public bool IsEnableMove()
        {
            if (IsDefeat() || (0 != (ailmentIgnore & SkillConst.Ignore.MOVE)))
            {
                return false;
            }
            return true;
        }

        public bool IsEnableAttack()
        {
            if (IsDefeat() || (0 != (ailmentIgnore & SkillConst.Ignore.ATTACK)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks only at the strongest CHARM entry (highest value, via GetAilment), and counts it
        /// only while that entry still has action count left; a weaker entry with counts left does
        /// not make this true.
        /// </summary>
        public bool IsCharm()
        {
            Ailment data = GetAilment(SkillConst.StatusAilment.CHARM);
            if (null != data && 0 < data.actionCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as IsCharm, applied to the strongest CONFUSION entry.
        /// </summary>
        public bool IsConfusion()
        {
            Ailment data = GetAilment(SkillConst.StatusAilment.CONFUSION);
            if (null != data && 0 < data.actionCount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads in the opposite sense to its neighbours: true when the ANIMATION bit is clear.
        /// With the bit set, SetAnimation turns every requested phase except DEFEAT into CHARGE.
        /// </summary>
        public bool IsEnableAnimation ()
        {
            return (0 == (ailmentIgnore & SkillConst.Ignore.ANIMATION)) ? true : false;
        }

        /// <summary>
        /// The IsInvincible and IsInvalid checks below are true when their bit is set in
        /// ailmentIgnore.
        /// </summary>
        public bool IsInvincible ()
        {
            return (0 == (ailmentIgnore & SkillConst.Ignore.INVINCIBLE)) ? false : true;
        }

        public bool IsInvalidBuff ()
        {
            return (0 == (ailmentIgnore & SkillConst.Ignore.BUFF)) ? false : true;
        }

        /// <summary>
        /// Debuff immunity has two sources: any INVALID_DEBUFF ailment, whatever its value, or the
        /// DEBUFF ignore bit.
        /// </summary>
        public bool IsInvalidDebuff ()
        {
            Ailment a = GetAilment(SkillConst.StatusAilment.INVALID_DEBUFF);
            if (a != null)
            {
                return true;
            }
            return (0 == (ailmentIgnore & SkillConst.Ignore.DEBUFF)) ? false : true;
        }

        public bool IsInvalidKnockBack()
        {
            return (0 == (ailmentIgnore & SkillConst.Ignore.KNOCK_BACK)) ? false : true;
        }

        /// <summary>
        /// Only defeat blocks action here; no ailment bit is consulted.
        /// </summary>
        public bool IsEnableAction ()
        {
            return !(IsDefeat());
        }

        public bool IsInvalidTarget ()
        {
            return (0 == (ailmentIgnore & SkillConst.Ignore.TARGET)) ? false : true;
        }

        public bool IsInvalidBarrie()
        {
            return !(0 == (ailmentIgnore & SkillConst.Ignore.BARRIE));
        }

        /// <summary>
        /// Maps an ailment to its matching INVALID_ resist ailment; ids not listed stay NONE. The
        /// strongest resist blocks only when its value exceeds a draw from BattleRandom.Next(0,
        /// 100). Example: a resist of value 30 blocks on draws 0..29 and lets the ailment through
        /// on 30 or more.
        /// </summary>
        public bool IsInvalidStatusAliment(SkillConst.StatusAilment _statusAliment)
        {
            SkillConst.StatusAilment id = SkillConst.StatusAilment.NONE;
            switch (_statusAliment)
            {
                case SkillConst.StatusAilment.DOT_POISON:           id = SkillConst.StatusAilment.INVALID_POISON;                       break;
                case SkillConst.StatusAilment.CHARM:                id = SkillConst.StatusAilment.INVALID_CHARM;                        break;
                case SkillConst.StatusAilment.PERTIFICATION:        id = SkillConst.StatusAilment.INVALID_PERTIFICATION;                break;
                case SkillConst.StatusAilment.DOT_FIRE:             id = SkillConst.StatusAilment.INVALID_DOT_FIRE;                     break;
                case SkillConst.StatusAilment.SLEEP:                id = SkillConst.StatusAilment.INVALID_SLEEP;                        break;
                case SkillConst.StatusAilment.DOT_FROZEN:           id = SkillConst.StatusAilment.INVALID_DOT_FROZEN;                   break;
                case SkillConst.StatusAilment.CONFUSION:            id = SkillConst.StatusAilment.INVALID_CONFUSION;                    break;
                case SkillConst.StatusAilment.MUTE:                 id = SkillConst.StatusAilment.INVALID_MUTE;                         break;
                case SkillConst.StatusAilment.BLIND:                id = SkillConst.StatusAilment.INVALID_BLIND;                        break;
                case SkillConst.StatusAilment.CURSE:                id = SkillConst.StatusAilment.INVALID_CURSE;                        break;
                case SkillConst.StatusAilment.FEAR:                 id = SkillConst.StatusAilment.INVALID_FEAR;                         break;
                case SkillConst.StatusAilment.PARALYZE:             id = SkillConst.StatusAilment.INVALID_PARALYZE;                     break;
                case SkillConst.StatusAilment.DOT_DARKNESS:         id = SkillConst.StatusAilment.INVALID_DOT_DARKNESS;                 break;
                case SkillConst.StatusAilment.HASTE:                id = SkillConst.StatusAilment.INVALID_HASTE;                        break;
                case SkillConst.StatusAilment.SLOW:                 id = SkillConst.StatusAilment.INVALID_SLOW;                         break;
                case SkillConst.StatusAilment.FIELD_GRAVITY:        id = SkillConst.StatusAilment.INVALID_FIELD_GRAVITY;                break;
                case SkillConst.StatusAilment.FIELD_CHAOS:          id = SkillConst.StatusAilment.INVALID_FIELD_CHAOS;                  break;
                case SkillConst.StatusAilment.FIELD_HOLY:           id = SkillConst.StatusAilment.INVALID_FIELD_HOLY;                   break;
                case SkillConst.StatusAilment.FIELD_FLARE:          id = SkillConst.StatusAilment.INVALID_FIELD_FLARE;                  break;
                case SkillConst.StatusAilment.FIELD_AQUA:           id = SkillConst.StatusAilment.INVALID_FIELD_AQUA;                   break;
                case SkillConst.StatusAilment.FIELD_FOREST:         id = SkillConst.StatusAilment.INVALID_FIELD_FOREST;                 break;
                case SkillConst.StatusAilment.FIELD_PAIN:           id = SkillConst.StatusAilment.INVALID_FIELD_PAIN;                   break;
                case SkillConst.StatusAilment.DISABLED_BARRIE:      id = SkillConst.StatusAilment.INVALID_DISABLED_BARRIE;              break;
                case SkillConst.StatusAilment.UNDEAD:               id = SkillConst.StatusAilment.INVALID_UNDEAD;                       break;
                case SkillConst.StatusAilment.INCREASE_NON_ATTRIBUTE_DAMAGE:    id = SkillConst.StatusAilment.INVALID_INCREASE_NON_ATTRIBUTE_DAMAGE;    break;
                case SkillConst.StatusAilment.INCREASE_FIRE_ATTRIBUTE_DAMAGE:   id = SkillConst.StatusAilment.INVALID_INCREASE_FIRE_ATTRIBUTE_DAMAGE;   break;
                case SkillConst.StatusAilment.INCREASE_WATER_ATTRIBUTE_DAMAGE:  id = SkillConst.StatusAilment.INVALID_INCREASE_WATER_ATTRIBUTE_DAMAGE;  break;
                case SkillConst.StatusAilment.INCREASE_EARTH_ATTRIBUTE_DAMAGE:  id = SkillConst.StatusAilment.INVALID_INCREASE_EARTH_ATTRIBUTE_DAMAGE;  break;
                case SkillConst.StatusAilment.INCREASE_LIGHT_ATTRIBUTE_DAMAGE:  id = SkillConst.StatusAilment.INVALID_INCREASE_LIGHT_ATTRIBUTE_DAMAGE;  break;
                case SkillConst.StatusAilment.INCREASE_DARK_ATTRIBUTE_DAMAGE:   id = SkillConst.StatusAilment.INVALID_INCREASE_DARK_ATTRIBUTE_DAMAGE;   break;
                case SkillConst.StatusAilment.HEAL_RESTRICTION:     id = SkillConst.StatusAilment.INVALID_HEAL_RESTRICTION;             break;
                case SkillConst.StatusAilment.FIELD_MIST:           id = SkillConst.StatusAilment.INVALID_FIELD_MIST;                   break;
                case SkillConst.StatusAilment.DODGER:               id = SkillConst.StatusAilment.INVALID_DODGER;                       break;
                case SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY: id = SkillConst.StatusAilment.INVALID_DOT_LIGHT_NO_RECOVERY;         break;
                case SkillConst.StatusAilment.DEFENSELESS:          id = SkillConst.StatusAilment.INVALID_DEFENSELESS;                  break;
            }

            // INVALID_ALL is only a fallback, so any specific resist, even a weak one, is used in
            // its place.
            Ailment a = GetAilment(id);
            if (null == a)
            {
                a = GetAilment(SkillConst.StatusAilment.INVALID_ALL);
            }

            if (null != a && a.value > BattleRandom.Next(0, 100))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Private setter; it changes only through the SetPartyType command, which also notifies
        /// the view.
        /// </summary>
        public CharacterConst.PartyType partyType {
            get;
            private set;
        }

        /// <summary>
        /// Vector3.one after construction or ResetFormationPosition.
        /// </summary>
        public Vector3 formationPos {
            get;
            private set;
        }

        public CharacterConst.CharacterState currentState {
            get {
                return _currentState;
            }
            set {
                _currentState = value;
            }
        }

        /// <summary>
        /// Reads as enabled only when the stored flag is set and IsEnableSkill also passes, so an
        /// ailment with the SKILL bit hides the flag without changing it. The setter notifies
        /// listeners with the combined value and whether skillPoint is exactly 100.
        /// </summary>
        public bool IsActionSkillEnable {
            get {
                return isActionSkillEnable && IsEnableSkill();
            }
            set {
                isActionSkillEnable = value;
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyEnableSkill(IsActionSkillEnable, (100 == skillPoint));
                });
            }
        }

        /// <summary>
        /// Only forwards the flag to listeners; no model state changes.
        /// </summary>
        public void SkillGuageActive(bool _isActive)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyEnableSkillGuage(_isActive);
            });
        }

        /// <summary>
        /// AddSkillDelta caps skillPoint at 100, so this is true only when the gauge is full.
        /// </summary>
        public bool IsActionSkillPointFull()
        {
            return (100.0f <= skillPoint);
        }

        /// <summary>
        /// Written only by the SetNextAction command.
        /// </summary>
        public int ActionIndex {
            get {
                return actionIndex;
            }
        }

        public AttackInformation atkInfo
        {
            get
            {
                return _atkInfo;
            }
            set
            {
                _atkInfo = value;
            }
        }


        public string CoverActorId {
            get {
                return coverActorId;
            }
            set {
                coverActorId = value;
            }
        }

        /// <summary>
        /// Recreates the list if Dispose has set it to null, so an add after Dispose still works.
        /// </summary>
        public void AddTresureBoxId(string _actorId)
        {
            if (null == tresureBoxIds)
            {
                tresureBoxIds = new List<string>();
            }
            tresureBoxIds.Add(_actorId);
        }

        public bool IsChargeSkill
        {
            get { return _isChargeSkill;}
            set {_isChargeSkill = value;}
        }

        public int ChargeSkillCount
        {
            get { return _chargeSkillCount; }
            set { _chargeSkillCount = value; }
        }

        /// <summary>
        /// Per-step countdown of modifiers. Every entry's Run lowers non-passive counts; entries at
        /// zero that are not passive are then collected and removed through RemoveEffectParam,
        /// which also queues the removal and re-clamps HP or intervals. Without a list argument it
        /// works on this character's own effectParams, and an empty list returns at once.
        /// </summary>
        public void UpdateEffectParams(List<BattleCommand> commands, List<EffectParams> _effectParams = null)
        {
            if (null == _effectParams)
            {
                _effectParams = effectParams;
            }

            if (0 >= _effectParams.Count)
            {
                return;
            }

            EffectParams data = null;
            for (int i = 0; i < _effectParams.Count; i++)
            {
                data = _effectParams[i];
                data.Run(actorId);
            }

            // Collecting with FindAll before removing keeps the removals from disturbing the list
            // being scanned; passive entries never count down in Run and are excluded, so they
            // stay until removed explicitly.
            List<EffectParams> deletes = _effectParams.FindAll((EffectParams x) => { return (x.actionCount <= 0 && x.type != BattleConst.EffectParamsType.PASSIVE); });
            for (int i = 0; i < deletes.Count; i++)
            {
                data = deletes[i];
                RemoveEffectParam(data.uniqueId);
            }
        }


        /// <summary>
        /// Returns the live list, not a copy; callers that change it change this character's
        /// modifiers without any notification or command.
        /// </summary>
        public List<EffectParams> GetEffectParams()
        {
            return effectParams;
        }

        /// <summary>
        /// FindAll builds a new list, but the entries in it are the same objects held here.
        /// </summary>
        public List<EffectParams> GetEffectParams(System.Predicate<EffectParams> match)
        {
            return effectParams.FindAll(match);
        }

        /// <summary>
        /// Local entry point for a stat modifier. It is rejected when the character is defeated,
        /// when a debuff meets debuff immunity, when a buff meets buff immunity, and for an HP
        /// modifier on a boss during CONNECT_BATTLE. Otherwise same-id, same-type entries of the
        /// opposite sign are dropped, the new entry gets a fresh GUID, is applied, queued as
        /// AddStatusEffectParam with that id, and announced.
        /// </summary>
        public void AddEffectParam(CharacterConst.Parameter _id, BattleConst.EffectParamsType _type, int _value, int _count)
        {
            if (IsDefeat())
            {
                return;
            }

            // A value of 0 passes both immunity checks.
            if (IsInvalidDebuff() && 0 > _value)
            {
                return;
            }

            if (IsInvalidBuff() && 0 < _value)
            {
                return;
            }

            if (_id == CharacterConst.Parameter.HP && info.IsBoss && (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE)) {
                return;
            }

            List<EffectParams> removeDatas = effectParams.FindAll((EffectParams x) => { return x.id == _id && x.type == _type;});
            if (null != removeDatas)
            {
                for (int i = (removeDatas.Count - 1); 0 <= i; i--)
                {
                    // The product of the two values is positive only when the signs match.
                    // Example: an existing +20 and a new -10 give -200, so the +20 is removed; an
                    // existing +20 and a new +10 give 200, so both stay and GetEffectSum adds them
                    // to 30.
                    if (0 < (_value * removeDatas[i].value))
                    {
                        continue;
                    }
                    RemoveEffectParam(removeDatas[i].uniqueId);
                }
            }

            EffectParams data = new EffectParams(_id, _type, _count, _value);
            effectParams.Add(data);
            // An HP modifier also moves current HP at once by that percentage of base HP. Example:
            // base HP 1000 and value 20 add 200; value -20 takes 200 away. The entry is already in
            // the list, so the AffectHP() passed to the listener is the new maximum.
            if (_id == CharacterConst.Parameter.HP) {
                int resultHp = currentHp + (HP * _value) / 100;
                    notify.Notify<IChangeParamListener>((listener) => {
                        listener.NotifyChangeHp(AffectHP(), currentHp, resultHp, false);
                    });
                currentHp = resultHp;
            }

            // Agility changes both charge times. SetAttackInterval also resets actionDeltaTime to
            // the full interval, so the old delta is saved and put back to keep the current attack
            // charge; the skill interval is replaced without touching skillDeltaTime.
            if (_id == CharacterConst.Parameter.AGILITY) {
                SafeValue.SafeFloat bk = actionDeltaTime;
                float attackInterval = CalculateCharacterBase.AttackChageTime(this);
                SetAttackInterval(attackInterval);
                actionDeltaTime = bk;

                float skillInterval = CalculateCharacterBase.SkillChageTime(this);
                SetSkillInterval(skillInterval);
            }

            // Queued with the generated uniqueId so the counterpart builds an entry with the same
            // id, which later removals match on.
            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "AddStatusEffectParam",
                new List<object>() {
                    data.id,
                    data.type,
                    data.value,
                    data.actionCount,
                    data.uniqueId
                }
            ));

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyAddStatusEffect(data.id, data.value, data.type);
            });
        }

        /// <summary>
        /// Counterpart of AddEffectParam: it adds the entry with the supplied uniqueId and has the
        /// same HP and agility side effects. It skips every rejection check, the removal of
        /// opposite-sign entries and the command queue. UpdateEffects also uses it to rebuild
        /// modifiers from connect parameters.
        /// </summary>
        [CommandMethod]
        public void AddStatusEffectParam(CharacterConst.Parameter _id, BattleConst.EffectParamsType _type, int _value, int _count, string _uniqueId)
        {
            EffectParams data = new EffectParams(_id, _type, _count, _value, _uniqueId);
            effectParams.Add(data);

            if (_id == CharacterConst.Parameter.HP) {
                int resultHp = currentHp + (HP * _value) / 100;
                    notify.Notify<IChangeParamListener>((listener) => {
                        listener.NotifyChangeHp(AffectHP(), currentHp, resultHp, false);
                    });
                    currentHp = resultHp;
            }

            if (_id == CharacterConst.Parameter.AGILITY) {
                SafeValue.SafeFloat bk = actionDeltaTime;
                float attackInterval = CalculateCharacterBase.AttackChageTime(this);
                SetAttackInterval(attackInterval);
                actionDeltaTime = bk;

                float skillInterval = CalculateCharacterBase.SkillChageTime(this);
                SetSkillInterval(skillInterval);
            }

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyAddStatusEffect(data.id, data.value, data.type);
            });
        }

        /// <summary>
        /// Removes one modifier by uniqueId; it does nothing when the character is defeated or the
        /// id is unknown. After removal it recomputes agility-based intervals, queues
        /// RemoveStatusEffectParam, notifies, and lowers current HP to the new maximum for an HP
        /// modifier. Example: base 1000 with +20% gives a maximum of 1200; at 1150 HP, removing the
        /// modifier caps HP at 1000.
        /// </summary>
        public void RemoveEffectParam(string _uniqueId)
        {
            if (IsDefeat())
            {
                return;
            }

            EffectParams data = effectParams.Find((EffectParams x) => { return (x.uniqueId == _uniqueId); });
            if (null == data)
            {
                return;
            }

            effectParams.Remove(data);

            if (data.id == CharacterConst.Parameter.AGILITY) {
                SafeValue.SafeFloat bk = actionDeltaTime;
                float attackInterval = CalculateCharacterBase.AttackChageTime(this);
                SetAttackInterval(attackInterval);
                actionDeltaTime = bk;

                float skillInterval = CalculateCharacterBase.SkillChageTime(this);
                SetSkillInterval(skillInterval);
            }

            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "RemoveStatusEffectParam",
                new List<object>() {
                    data.uniqueId
                }
            ));

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyRemoveStatusEffect(data.id, data.value, data.type);
            });

            // Runs after the entry is gone, so AffectHP() already leaves it out; HP below the new
            // maximum is not raised.
            if (CharacterConst.Parameter.HP == data.id && currentHp > AffectHP()) {
                currentHp = AffectHP();
            }
        }

        /// <summary>
        /// Counterpart of RemoveEffectParam without the defeat guard and without queuing a command.
        /// </summary>
        [CommandMethod]
        public void RemoveStatusEffectParam(string _uniqueId)
        {
            EffectParams data = effectParams.Find((EffectParams x) => { return (x.uniqueId == _uniqueId); });
            if (null == data)
            {
                return;
            }

            effectParams.Remove(data);

            if (data.id == CharacterConst.Parameter.AGILITY) {
                SafeValue.SafeFloat bk = actionDeltaTime;
                float attackInterval = CalculateCharacterBase.AttackChageTime(this);
                SetAttackInterval(attackInterval);
                actionDeltaTime = bk;

                float skillInterval = CalculateCharacterBase.SkillChageTime(this);
                SetSkillInterval(skillInterval);
            }

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyRemoveStatusEffect(data.id, data.value, data.type);
            });

            if (CharacterConst.Parameter.HP == data.id && currentHp > AffectHP()) {
                currentHp = AffectHP();
            }
        }

        /// <summary>
        /// Walks backwards because each RemoveEffectParam call deletes from effectParams during the
        /// loop. Passing false keeps passive entries. Every removal goes through RemoveEffectParam,
        /// so nothing is removed while the character is defeated, and each removal is queued
        /// separately.
        /// </summary>
        [CommandMethod]
        public void RemoveAllEffectParam(bool _isPassiveRemove = true)
        {
            for (int i = (effectParams.Count - 1); 0 <= i; i--)
            {
                if (false == _isPassiveRemove && effectParams[i].type == BattleConst.EffectParamsType.PASSIVE)
                {
                    continue;
                }
                RemoveEffectParam(effectParams[i].uniqueId);
            }
        }

        /// <summary>
        /// Sums one stat's modifier percentages in two pools: passive entries capped at +50 with no
        /// lower limit, and all other entries clamped to -50..+50. The two pools are then added, so
        /// the result is at most +100. Example: passives 30 and 40 give 70, capped to 50; temporary
        /// +20 and -90 give -70, clamped to -50; the result is 0.
        /// </summary>
        public int GetEffectSum(CharacterConst.Parameter _id)
        {
            int sum = 0; // 強化・弱体
            int passive = 0; // パッシブ
            List<EffectParams> datas = effectParams.FindAll((EffectParams x) => { return (_id == x.id);});
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].type == BattleConst.EffectParamsType.PASSIVE)
                {
                    passive += datas[i].value;
                }
                else
                {
                    sum += datas[i].value;
                }
            }
            if (passive > 50)
            {
                passive = 50;
            }
            if (sum > 50)
            {
                sum = 50;
            }
            if (sum < -50)
            {
                sum = -50;
            }
            return passive + sum;
        }

        public CharacterConst.FormationType Type
        {
            get
            {
                return info.type;
            }
        }

        /// <summary>
        /// Builds a parameter snapshot with modifiers applied to every stat except Critical and
        /// Heavy, which come straight from base data.
        /// </summary>
        public CharacterParameter AffectParameter ()
        {
            return new CharacterParameter(
                AffectAgility(), Critical, AffectDodge(), Heavy, AffectHit(), AffectHP(),
                AffectPhysicalAttack(), AffectPhysicalDefense(), AffectMagicAttack(), AffectMagicDefense());
        }

        public int HP {
            get
            {
                return info.hp;
            }
        }

        /// <summary>
        /// Each Affect stat is base + base × GetEffectSum / 100 in integer arithmetic, truncated
        /// toward zero. Example: base 200 with +25 gives 250; base 7 with +10 stays 7, because 70 /
        /// 100 is 0.
        /// </summary>
        public int AffectHP ()
        {
            return info.hp + ((info.hp * GetEffectSum(CharacterConst.Parameter.HP)) / 100);
        }

        public int Heavy
        {
            get
            {
                return info.heavy;
            }
        }

        public int PhysicalAttack
        {
            get
            {
                return info.physicalAttack;
            }
        }

        public int AffectPhysicalAttack()
        {
            return info.physicalAttack + ((info.physicalAttack * GetEffectSum(CharacterConst.Parameter.PHYSICAL_ATK)) / 100);
        }

        public int PhysicalDefense
        {
            get
            {
                return info.physicalDefense;
            }
        }

        public int AffectPhysicalDefense()
        {
            return info.physicalDefense + ((info.physicalDefense * GetEffectSum(CharacterConst.Parameter.PHYSICAL_DEF)) / 100);
        }

        public int MagicAttack
        {
            get
            {
                return info.magicAttack;
            }
        }

        public int AffectMagicAttack ()
        {
            return info.magicAttack + ((info.magicAttack * GetEffectSum(CharacterConst.Parameter.MAGIC_ATK)) / 100);
        }

        public int MagicDefense
        {
            get
            {
                return info.magicDefense;
            }
        }

        public int AffectMagicDefense()
        {
            return info.magicDefense + ((info.magicDefense * GetEffectSum(CharacterConst.Parameter.MAGIC_DEF)) / 100);
        }

                public int Agility
        {
            get
            {
                return info.agility;
            }
        }

        public int AffectAgility ()
        {
            return info.agility + ((info.agility * GetEffectSum(CharacterConst.Parameter.AGILITY)) / 100);
        }

        public int Dodge
        {
            get
            {
                return info.dodge;
            }
        }

        public int AffectDodge()
        {
            return info.dodge + ((info.dodge * GetEffectSum(CharacterConst.Parameter.DODGE)) / 100);
        }

        public int Hit
        {
            get
            {
                return info.hit;
            }
        }

        public int AffectHit()
        {
            return info.hit + ((info.hit * GetEffectSum(CharacterConst.Parameter.HIT)) / 100);
        }

        public int Critical
        {
            get
            {
                return info.critical;
            }
        }

        public int RevisionNone
        {
            get
            {
                return info.revisionAttrNone;
            }
        }

        /// <summary>
        /// Unlike the stat methods, the modifier sum is added as a flat amount rather than as a
        /// percentage of the base, with no clamp beyond GetEffectSum's own.
        /// </summary>
        public int AffectRevisionNone ()
        {
            return info.revisionAttrNone + GetEffectSum(CharacterConst.Parameter.REVISION_NONE);
        }

        public int RevisionFire
        {
            get
            {
                return info.revisionAttrFire;
            }
        }

        /// <summary>
        /// Element resistance: the base value plus the values of all INVALID_FIRE ailments, summed
        /// rather than only the strongest, then clamped to -100..100. Example: base 30 with
        /// ailments of 50 and 40 gives 120, which is clamped to 100. The water, earth, dark and
        /// light versions below follow the same pattern with their own ailment ids.
        /// </summary>
        public int AffectRevisionFire()
        {
            int val = info.revisionAttrFire;
            List<Ailment> datas = ailments.FindAll((Ailment x) => { return (x.id == SkillConst.StatusAilment.INVALID_FIRE);});
            foreach (Ailment data in datas)
            {
                val += data.value;
            }

            if (val > 100)
            {
                val = 100;
            }
            else if (val < -100)
            {
                val = -100;
            }
            return val;
        }

        public int RevisionWater
        {
            get
            {
                return info.revisionAttrWater;
            }
        }

        public int AffectRevisionWater()
        {
            int val = info.revisionAttrWater;
            List<Ailment> datas = ailments.FindAll((Ailment x) => { return (x.id == SkillConst.StatusAilment.INVALID_WATER);});
            foreach (Ailment data in datas)
            {
                val += data.value;
            }

            if (val > 100)
            {
                val = 100;
            }
            else if (val < -100)
            {
                val = -100;
            }
            return val;
        }

        public int RevisionEarth
        {
            get
            {
                return info.revisionAttrEarth;
            }
        }

        public int AffectRevisionEarth ()
        {
            int val = info.revisionAttrEarth;
            List<Ailment> datas = ailments.FindAll((Ailment x) => { return (x.id == SkillConst.StatusAilment.INVALID_EARTH);});
            foreach (Ailment data in datas)
            {
                val += data.value;
            }

            if (val > 100)
            {
                val = 100;
            }
            else if (val < -100)
            {
                val = -100;
            }
            return val;
        }

        public int RevisionDark
        {
            get
            {
                return info.revisionAttrDark;
            }
        }

        public int AffectRevisionDark ()
        {
            int val = info.revisionAttrDark;
            List<Ailment> datas = ailments.FindAll((Ailment x) => { return (x.id == SkillConst.StatusAilment.INVALID_DARK);});
            foreach (Ailment data in datas)
            {
                val += data.value;
            }

            if (val > 100)
            {
                val = 100;
            }
            else if (val < -100)
            {
                val = -100;
            }
            return val;
        }

        public int RevisionLight
        {
            get
            {
                return info.revisionAttrLight;
            }
        }

        public int AffectRevisionLight()
        {
            int val = info.revisionAttrLight;
            List<Ailment> datas = ailments.FindAll((Ailment x) => { return (x.id == SkillConst.StatusAilment.INVALID_LIGHT);});
            foreach (Ailment data in datas)
            {
                val += data.value;
            }

            if (val > 100)
            {
                val = 100;
            }
            else if (val < -100)
            {
                val = -100;
            }
            return val;
        }

        /// <summary>
        /// Picks the resistance for one element. The non-attribute value is computed first, and
        /// NONE or any element not listed falls back to it.
        /// </summary>
        public int GetRevisionAttr(BattleConst.Element _element)
        {
            int result = AffectRevisionNone();

            switch (_element)
            {
                case BattleConst.Element.FIRE:      result = AffectRevisionFire();      break;
                case BattleConst.Element.DARK:      result = AffectRevisionDark();      break;
                case BattleConst.Element.LIGHT:     result = AffectRevisionLight();     break;
                case BattleConst.Element.WATER:     result = AffectRevisionWater();     break;
                case BattleConst.Element.EARTH:     result = AffectRevisionEarth();     break;
            }

            return result;
        }

        /// <summary>
        /// For NONE through DARK it returns the ailment id at a fixed base plus the element's
        /// integer value, so it depends on those element values lining up with consecutive ailment
        /// ids; any other element returns NONE.
        /// </summary>
        public SkillConst.StatusAilment GetIncreaseAttributeDamageId(BattleConst.Element _element)
        {
            SkillConst.StatusAilment result = SkillConst.StatusAilment.NONE;

            switch (_element)
            {
                case BattleConst.Element.NONE:
                case BattleConst.Element.FIRE:
                case BattleConst.Element.WATER:
                case BattleConst.Element.EARTH:
                case BattleConst.Element.LIGHT:
                case BattleConst.Element.DARK:
                    result = (SkillConst.StatusAilment)(2144 + (int)_element);
                    break;
            }

            return result;
        }

        #endregion

        #region 状態異常

        /// <summary>
        /// Per-step ailment upkeep. An id held once simply runs and is removed if Run says so. When
        /// several entries share an id, they are ranked by value, highest first: only rank 0 runs,
        /// or ranks 0..4 for ids in DOTGroup, while lower non-passive entries only lose one action
        /// count and are disposed and removed at zero. Example: SLOW entries of 30, 20 and 10, so
        /// the 30 runs and the others each drop one count.
        /// </summary>
        public void UpdateStatusAilment(List<BattleCommand> _commandList, List<Ailment> _ailments = null)
        {
            if (null == _ailments)
            {
                _ailments = ailments;
            }

            int i, ailmentCount = _ailments.Count;
            if (0 >= ailmentCount)
            {
                return;
            }

            for (i = 0; i < _ailments.Count; i++)
            {
                Ailment current = _ailments[i];
                // Grouping is recomputed for every entry, so ranks reflect removals made earlier
                // in the same pass.
                List<Ailment> checkAils = _ailments.FindAll((Ailment x) => x.id == _ailments[i].id);
                if (checkAils.Count == 1)
                {
                    bool remove = _ailments[i].Run(_commandList);
                    if (remove)
                    {
                        RemoveAilment(_ailments[i].uniqueId);
                    }
                }
                else if (checkAils.Count > 1)
                {
                    // b.value - a.value sorts in descending order of value.
                    checkAils.Sort((Ailment a, Ailment b) => { return b.value - a.value; });
                    int index = checkAils.IndexOf(_ailments[i]);
                    int activeIndex = 0;
                    if (SkillConst.DOTGroup.Contains(_ailments[i].id))
                    {
                        activeIndex = 4;
                    }
                    if (activeIndex < index)
                    {
                        if (_ailments[i].effectParamType != BattleConst.EffectParamsType.PASSIVE)
                        {
                            _ailments[i].actionCount--;
                            if (_ailments[i].actionCount <= 0)
                            {
                                _ailments[i].actionCount = 0;
                                _ailments[i].Dispose(_commandList);
                                RemoveAilment(_ailments[i].uniqueId);
                            }
                        }
                    }
                    else
                    {
                        bool remove = _ailments[i].Run(_commandList);
                        if (remove)
                        {
                            RemoveAilment(_ailments[i].uniqueId);
                        }
                    }
                }
                // When the current entry was removed, the next one has shifted into slot i, and
                // stepping back keeps it from being skipped. If RemoveAilment declined because the
                // character is defeated, the entry stays and the index moves on normally.
                if (!_ailments.Contains(current))
                {
                    i--;
                }
            }

        }

        /// <summary>
        /// Local entry point for an ailment; the order of checks decides what is blocked or
        /// replaced. It returns early when defeated, for DOT_DARKNESS on a boss in CONNECT_BATTLE
        /// or with a scale above 1, when a BusStatusGroup ailment is resisted, and for a barrier
        /// while barriers are blocked. Shields and barriers replace each other, and an id in an
        /// exclusive group evicts the group's other non-passive members before the new entry is
        /// created.
        /// </summary>
        public void AddAilment(SkillConst.StatusAilment _id, int _actionCount, int _value, BattleConst.AttackType _attackType, BattleConst.Element _element, BattleConst.EffectParamsType _type)
        {
            if (IsDefeat())
            {
                return;
            }

            if (SkillConst.StatusAilment.DOT_DARKNESS == _id && info.IsBoss)
            {
                if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE || info.scale > 1.0f)
                {
                    notify.Notify<IChangeParamListener>((listener) => {
                        listener.NotifyShowText(BattleConst.DamageTextType.INVALID, string.Empty);
                    });
                    return;
                }
            }

            // A resist shows INVALID text on the view and adds nothing; the random roll in
            // IsInvalidStatusAliment happens once per attempt.
            if (SkillConst.BusStatusGroup.Contains(_id) && IsInvalidStatusAliment(_id))
            {
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyShowText(BattleConst.DamageTextType.INVALID, string.Empty);
                });
                return;
            }

            // Barrier membership is computed once because it drives both the block check and the
            // shield/barrier replacement.
            bool isBarrie = SkillConst.BarrieGroup.Contains(_id);

            if (isBarrie && IsInvalidBarrie())
            {
                return;
            }

            // Adding any shield or barrier first removes every shield and barrier, including
            // existing entries of the same id, so the new one replaces whatever protection was
            // there.
            if (SkillConst.ShieldsGroup.Contains(_id) || isBarrie)
            {
                for (int i = 0; i < SkillConst.ShieldsGroup.Count; i++)
                {
                    RemoveAilment(SkillConst.ShieldsGroup[i]);
                }
                for (int i = 0; i < SkillConst.BarrieGroup.Count; i++)
                {
                    RemoveAilment(SkillConst.BarrieGroup[i]);
                }
            }

            // In each exclusive group, a new member evicts the other members but not earlier
            // entries of its own id, and passive entries survive because RemoveTempAilment skips
            // them.
            if (SkillConst.BuffDebuffGroup.Contains(_id))
            {
                for (int i = 0; i < SkillConst.BuffDebuffGroup.Count; i++)
                {
                    if (_id == SkillConst.BuffDebuffGroup[i])
                    {
                        continue;
                    }
                    RemoveTempAilment(SkillConst.BuffDebuffGroup[i]);
                }
            }

            if (SkillConst.CharmConfusionGroup.Contains(_id))
            {
                for (int i = 0; i < SkillConst.CharmConfusionGroup.Count; i++)
                {
                    if (_id == SkillConst.CharmConfusionGroup[i])
                    {
                        continue;
                    }
                    RemoveTempAilment(SkillConst.CharmConfusionGroup[i]);
                }
            }

            if (SkillConst.HasteSlowGroup.Contains(_id))
            {
                for (int i = 0; i < SkillConst.HasteSlowGroup.Count; i++)
                {
                    if (_id == SkillConst.HasteSlowGroup[i])
                    {
                        continue;
                    }
                    RemoveTempAilment(SkillConst.HasteSlowGroup[i]); 
                }
            }

            if (SkillConst.EnableDisableSkillGroup.Contains(_id))
            {
                for (int i = 0; i < SkillConst.EnableDisableSkillGroup.Count; i++)
                {
                    if (_id == SkillConst.EnableDisableSkillGroup[i])
                    {
                        continue;
                    }
                    RemoveTempAilment(SkillConst.EnableDisableSkillGroup[i]);
                }
            }

            // Create may return null, and then nothing is added, sent or announced. BREAK gets
            // priority 10.
            Ailment data = Ailment.Create(this, _id, _actionCount, _value, _attackType, _element, _type);
            if (data != null)
            {
                if (data.id == SkillConst.StatusAilment.BREAK)
                {
                    data.priority = 10;
                }

                ailments.Add(data);
                // The new entry's ignore bits are merged before any notification, so listeners
                // already see the new blocks.
                ailmentIgnore |= data.ignore;
            }

            if (null == data)
            {
                return;
            }

            // An ailment that blocks skills posts a global skill cancel for this actor.
            if (0 != (data.ignore & SkillConst.Ignore.SKILL))
            {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCancel", new object[] { actorId });
            }

            // Queued with the entry's uniqueId so AddStatusAilment can match or create the same
            // entry.
            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "AddStatusAilment",
                new List<object>() {
                    data.id,
                    data.actionCount,
                    data.value,
                    data.attackType,
                    data.element,
                    data.effectParamType,
                    data.uniqueId
                }
            ));
            
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyAddStatusAilment(data);
            });
            
            // An ailment that blocks buffs strips existing positive non-passive modifiers, walking
            // backwards because each removal shrinks the list.
            if (0 != (data.ignore & SkillConst.Ignore.BUFF))
            {
                for (int i = (effectParams.Count - 1); 0 <= i; i--)
                {
                    if (effectParams[i].type == BattleConst.EffectParamsType.PASSIVE)
                    {
                        continue;
                    }

                    if (effectParams[i].value > 0)
                    {
                        RemoveEffectParam(effectParams[i].uniqueId);
                    }
                }
            }

            // INVALID_DEBUFF strips every negative modifier, passive ones included.
            if (SkillConst.StatusAilment.INVALID_DEBUFF == data.id)
            {
                for (int i = (effectParams.Count - 1); 0 <= i; i--)
                {
                    if (0 > effectParams[i].value)
                    {
                        RemoveEffectParam(effectParams[i].uniqueId);
                    }
                }
            }

            // An animation block forces CHARGE, and BREAK then forces DAMAGE_HEAVY; both bypass
            // SetAnimation's priority rules and keep the old state in prevState.
            if (0 != (data.ignore & SkillConst.Ignore.ANIMATION))
            {
                prevState = currentState;
                currentState = CharacterConst.CharacterState.CHARGE;
            }

            if (SkillConst.StatusAilment.BREAK == data.id)
            {
                prevState = currentState;
                currentState = CharacterConst.CharacterState.DAMAGE_HEAVY;
                notify.Notify<IChangeParamListener>((listener) => {
                        listener.NotifyStartAnimation();
                });
            }

            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyUpdateBurstCombo", new object[] { actorId });


            // The scenario notification is posted only for alliance characters and carries the
            // requested id as an int.
            if (CharacterConst.PartyType.ALLIANCE == partyType)
            {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyScenarioAddStatusAilment", new object[] { (int)_id });
            }
        }

        /// <summary>
        /// Counterpart of AddAilment. An existing entry with the same uniqueId is updated in place
        /// with the new value and count, so applying the same command twice leaves one entry. No
        /// resist, group eviction or command queuing happens here; the steps after creation match
        /// AddAilment except for the burst combo and scenario notifications.
        /// </summary>
        [CommandMethod]
        public void AddStatusAilment(SkillConst.StatusAilment _id, int _actionCount, int _value, BattleConst.AttackType _attackType, BattleConst.Element _element, BattleConst.EffectParamsType _type, string _uniqueId)
        {
            Ailment data = GetAilments().Find((Ailment x) => { return (x.uniqueId == _uniqueId); });
            if (data == null)
            {
                data = Ailment.Create(this, _id, _actionCount, _value, _attackType, _element, _type, _uniqueId);
                if (data != null)
                {
                    if (data.id == SkillConst.StatusAilment.BREAK)
                    {
                        data.priority = 10;
                    }

                    ailments.Add(data);
                    ailmentIgnore |= data.ignore;
                }
            }
            else
            {
                data.value = _value;
                data.actionCount = _actionCount;
            }

            if (null == data)
            {
                return;
            }

            if (0 != (data.ignore & SkillConst.Ignore.SKILL))
            {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCancel", new object[] { actorId });
            }

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyAddStatusAilment(data);
            });


            if (0 != (data.ignore & SkillConst.Ignore.BUFF))
            {
                for (int i = (effectParams.Count - 1); 0 <= i; i--)
                {
                    if (effectParams[i].type == BattleConst.EffectParamsType.PASSIVE)
                    {
                        continue;
                    }

                    if (effectParams[i].value > 0)
                    {
                        RemoveEffectParam(effectParams[i].uniqueId);
                    }
                }
            }

            if (SkillConst.StatusAilment.INVALID_DEBUFF == data.id)
            {
                for (int i = (effectParams.Count - 1); 0 <= i; i--)
                {
                    if (0 > effectParams[i].value)
                    {
                        RemoveEffectParam(effectParams[i].uniqueId);
                    }
                }
            }

            if (0 != (data.ignore & SkillConst.Ignore.ANIMATION))
            {
                prevState = currentState;
                currentState = CharacterConst.CharacterState.CHARGE;
            }

            if (SkillConst.StatusAilment.BREAK == data.id)
            {
                prevState = currentState;
                currentState = CharacterConst.CharacterState.DAMAGE_HEAVY;
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyStartAnimation();
                });
            }
        }

        /// <summary>
        /// Sets ignore bits directly and queues AddStatusAilmentIgnore. These bits belong to no
        /// ailment, so an ailment removal whose mask shares them can clear them.
        /// </summary>
        public void AddAilmentIgnore(SkillConst.Ignore _ignore)
        {
            ailmentIgnore |= _ignore;

            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "AddStatusAilmentIgnore",
                new List<object>() {
                    _ignore
                }
            ));
        }

        [CommandMethod]
        public void AddStatusAilmentIgnore(SkillConst.Ignore _ignore)
        {
            ailmentIgnore |= _ignore;
        }

        /// <summary>
        /// Clears the bits even while an active ailment still carries them; they return only when a
        /// later ailment removal rebuilds the mask.
        /// </summary>
        public void RemoveAilmentIgnore(SkillConst.Ignore _ignore)
        {
            ailmentIgnore &= ~_ignore;

            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "RemoveStatusAilmentIgnore",
                new List<object>() {
                    _ignore
                }
            ));
        }

        [CommandMethod]
        public void RemoveStatusAilmentIgnore(SkillConst.Ignore _ignore)
        {
            ailmentIgnore &= ~_ignore;
        }

        /// <summary>
        /// Removes every entry of one id, passive ones included, through RemoveAilment(string), so
        /// each goes out as its own command; nothing happens while the character is defeated.
        /// </summary>
        public void RemoveAilment(SkillConst.StatusAilment _id)
        {
            List<Ailment> datas = GetAilments();
            List<Ailment> removeDatas = datas.FindAll((Ailment x) => { return (x.id == _id);});
            if (removeDatas.Count <= 0)
            {
                return;
            }

            for (int i = (removeDatas.Count - 1); i >= 0; i--)
            {
                RemoveAilment(removeDatas[i].uniqueId);
            }
        }

        /// <summary>
        /// Same as removing by id but leaves passive entries in place; AddAilment uses it to evict
        /// group members.
        /// </summary>
        public void RemoveTempAilment(SkillConst.StatusAilment _id)
        {
            List<Ailment> datas = GetAilments();
            List<Ailment> removeDatas = datas.FindAll((Ailment x) => { return (x.id == _id);});
            if (removeDatas.Count <= 0)
            {
                return;
            }

            for (int i = (removeDatas.Count - 1); i >= 0; i--)
            {
                if (removeDatas[i].effectParamType == BattleConst.EffectParamsType.PASSIVE)
                {
                    continue;
                }
                RemoveAilment(removeDatas[i].uniqueId);
            }
        }

        /// <summary>
        /// Removes every entry with the uniqueId, clears their ignore bits and clears CoverActorId
        /// for COVER. Because several ailments can share a bit, it then ORs back the bits of every
        /// remaining entry and re-announces each of them. Example: two ailments carry SKILL,
        /// removing one clears SKILL, and the rebuild sets it again from the other. It does nothing
        /// while defeated, but otherwise queues the removal even when no entry matched.
        /// </summary>
        public void RemoveAilment(string _uniqueId)
        {
            if (IsDefeat())
            {
                return;
            }

            // Walking backwards keeps RemoveAt from shifting entries that are still to be checked.
            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                if (ailments[i].uniqueId != _uniqueId)
                {
                    continue;
                }
                ailmentIgnore &= ~ailments[i].ignore;

                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyRemoveStatusAilment(ailments[i]);
                });

                if (SkillConst.StatusAilment.COVER == ailments[i].id)
                {
                    CoverActorId = null;
                }
                ailments.RemoveAt(i);
            }

            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                ailmentIgnore |= ailments[i].ignore;

                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyAddStatusAilment(ailments[i]);
                });
            }

            Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                actorId,
                "RemoveStatusAilment",
                new List<object>() {
                    _uniqueId
                }
            ));

            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyUpdateBurstCombo", new object[] { actorId });
        }

        /// <summary>
        /// Counterpart of RemoveAilment(string) without the defeat guard, the command or the burst
        /// combo notification.
        /// </summary>
        [CommandMethod]
        public void RemoveStatusAilment(string _uniqueId)
        {
            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                if (ailments[i].uniqueId != _uniqueId)
                {
                    continue;
                }
                ailmentIgnore &= ~ailments[i].ignore;

                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyRemoveStatusAilment(ailments[i]);
                });

                if (SkillConst.StatusAilment.COVER == ailments[i].id)
                {
                    CoverActorId = null;
                }
                ailments.RemoveAt(i);
            }

            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                ailmentIgnore |= ailments[i].ignore;

                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyAddStatusAilment(ailments[i]);
                });
            }
        }

        /// <summary>
        /// Removes all entries, or all but passive ones when passed false, walking backwards, then
        /// rebuilds the mask from the entries that stay. Unlike RemoveAilment it does not
        /// re-announce the survivors.
        /// </summary>
        [CommandMethod]
        public void RemoveAllAilment(bool _isPassiveRemove = true)
        {
            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                if (false == _isPassiveRemove && ailments[i].effectParamType == BattleConst.EffectParamsType.PASSIVE)
                {
                    continue;
                }
                ailmentIgnore &= ~ailments[i].ignore;

                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyRemoveStatusAilment(ailments[i]);
                });

                if (SkillConst.StatusAilment.COVER == ailments[i].id)
                {
                    CoverActorId = null;
                }

                ailments.RemoveAt(i);
            }

            for (int i = (ailments.Count - 1); 0 <= i; i--)
            {
                ailmentIgnore |= ailments[i].ignore;
            }
        }

        /// <summary>
        /// Command form of removing every entry of one id.
        /// </summary>
        [CommandMethod]
        public void EraseAilment(SkillConst.StatusAilment _id)
        {
            RemoveAilment(_id);
        }

        /// <summary>
        /// Removes only the barrier that GetBarrie finds first.
        /// </summary>
        [CommandMethod]
        public void BreakBarrier()
        {
            StatusAilmentBarrie barrie = GetBarrie();
            if (null != barrie)
            {
                RemoveAilment(barrie.uniqueId);
            }
        }

        [CommandMethod]
        public void BreakShield()
        {
            Ailment shield = GetShields();
            if (null != shield)
            {
                RemoveAilment(shield.uniqueId);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<Ailment> GetAilments()
        {
            return ailments;
        }

        /// <summary>
        /// Returns the highest-value entry of the id, optionally limited to one attack type, or
        /// null. Example: DOT_POISON entries of 5 and 12 return the 12. Sorting a filtered copy
        /// leaves the order of ailments unchanged.
        /// </summary>
        public Ailment GetAilment(SkillConst.StatusAilment _id, BattleConst.AttackType _attackType = BattleConst.AttackType.NONE)
        {
            List<Ailment> datas = null;
            if (_attackType == BattleConst.AttackType.NONE)
            {
                datas = ailments.FindAll((Ailment x) => { return (x.id == _id); });
                if (0 == datas.Count)
                {
                    return null;
                }
                datas.Sort((Ailment a, Ailment b) => { return b.value - a.value; });
                return datas[0];
            }
            else
            {
                datas = ailments.FindAll((Ailment x) => { return (x.id == _id && x.attackType == _attackType); });
                if (0 == datas.Count)
                {
                    return null;
                }
                datas.Sort((Ailment a, Ailment b) => { return b.value - a.value; });
                return datas[0];
            }
        }

        /// <summary>
        /// Checks barrier ids in BarrieGroup order and returns the first match. A match that is not
        /// a StatusAilmentBarrie gives null for that id, and the search goes on.
        /// </summary>
        public StatusAilmentBarrie GetBarrie()
        {
            StatusAilmentBarrie ailment = null;
            for (int i = 0; i < SkillConst.BarrieGroup.Count; i++)
            {
                SkillConst.StatusAilment barrieId = SkillConst.BarrieGroup[i];
                ailment = ailments.Find((Ailment x) => { return (barrieId == x.id); }) as StatusAilmentBarrie; ;
                if (null != ailment)
                {
                    break;
                }
            }
            return ailment;
        }

        /// <summary>
        /// Same search over ShieldsGroup, returning any Ailment type.
        /// </summary>
        public Ailment GetShields()
        {
            Ailment ailment = null;
            for (int i = 0; i < SkillConst.ShieldsGroup.Count; i++)
            {
                SkillConst.StatusAilment shieldId = SkillConst.ShieldsGroup[i];
                ailment = ailments.Find((Ailment x) => { return (shieldId == x.id); });
                if (null != ailment)
                {
                    break;
                }
            }
            return ailment;
        }

        public bool IsAilment(SkillConst.StatusAilment _id)
        {
            return (null != ailments.Find((Ailment x) => { return (x.id == _id); }));
        }

        /// <summary>
        /// Returns the strongest KILLER ailment value for the target race, or 0 when the race has
        /// no mapping or no such ailment is held.
        /// </summary>
        public int IsKiller(CharacterConst.Race _race)
        {
            SkillConst.StatusAilment id = SkillConst.StatusAilment.NONE;
            switch (_race)
            {
                case CharacterConst.Race.DWARF:        id = SkillConst.StatusAilment.KILLER_DWARF;        break;
                case CharacterConst.Race.ELF:          id = SkillConst.StatusAilment.KILLER_ELF;          break;
                case CharacterConst.Race.GIANT:        id = SkillConst.StatusAilment.KILLER_GIANT;        break;
                case CharacterConst.Race.GOD:          id = SkillConst.StatusAilment.KILLER_GOD;          break;
                case CharacterConst.Race.HUMAN:        id = SkillConst.StatusAilment.KILLER_HUMAN;        break;
                case CharacterConst.Race.MONSTER:      id = SkillConst.StatusAilment.KILLER_MONSTER;      break;
                case CharacterConst.Race.THERIANTHROPY:id = SkillConst.StatusAilment.KILLER_THERIANTHROPY;break;
            }

            if (SkillConst.StatusAilment.NONE != id)
            {
                Ailment ailment = GetAilment(id);
                if (null != ailment)
                {
                    return ailment.value;
                }
            }

            return 0;
        }

        #endregion

        #region 飛行属性

        /// <summary>
        /// True only when info.aviation is AVIATION.
        /// </summary>
        public bool aviation
        {
            get
            {
                return info.aviation == CharacterConst.Aviation.AVIATION;
            }
        }

        #endregion // 飛行属性


        #region ネットワーク対応

        /// <summary>
        /// Clears and drops only the parameter dictionary and the treasure list; ailments and
        /// modifiers stay.
        /// </summary>
        public override void Dispose()
        {
            if (null != parameter)
            {
                parameter.Clear();
                parameter = null;
            }
            if (null != tresureBoxIds)
            {
                tresureBoxIds.Clear();
                tresureBoxIds = null;
            }
        }

        /// <summary>
        /// Registers the view with notify so it receives the IChangeParamListener calls made in
        /// this class.
        /// </summary>
        public override void Init(ActorView _view)
        {
            notify.AddListener(_view);
        }

        public void ResetFormationPosition()
        {
            formationPos = Vector3.one;
        }

        public void SetFormationPosition(Vector3 _pos)
        {
            formationPos = _pos;
        }

        public bool IsBoss()
        {
            return info.IsBoss;
        }

        /// <summary>
        /// The key's presence is the flag, whatever value is stored under it.
        /// </summary>
        public void SetPreviewMode()
        {
            parameter["preview"] = true;
        }

        public bool isPreviewMode()
        {
            return parameter.ContainsKey("preview");
        }

        /// <summary>
        /// Debug mode always turns on preview mode as well.
        /// </summary>
        public void SetDebugMode()
        {
            SetPreviewMode();
            parameter["debug"] = true;
        }

        public bool isDebugMode()
        {
            return parameter.ContainsKey("debug");
        }

        public void SetParamMana(int mana)
        {
            parameter["dropMana"] = mana;
        }

        /// <summary>
        /// Returns 0 when no mana has been set.
        /// </summary>
        public int getParamMana()
        {
            int mana = 0;
            if ( parameter.ContainsKey("dropMana")) {
                mana = parameter["dropMana"].ToInt();
            }
            return mana;
        }

        /// <summary>
        /// Frame time scaled by this character's speed ailments: HASTE doubles it, SLOW halves it,
        /// and FIELD_GRAVITY multiplies it by its strongest value / 100. Example: 0.02 s with HASTE
        /// and gravity 50 gives 0.02 × 2 × 0.5 = 0.02 s; HASTE and SLOW together cancel out.
        /// </summary>
        public float GetTime()
        {
            float _deltaTime = Time.deltaTime;

            Ailment haste = GetAilment(SkillConst.StatusAilment.HASTE);
            if (null != haste)
            {
                _deltaTime *= 2.0f;
            }

            Ailment slow = GetAilment(SkillConst.StatusAilment.SLOW);
            if (null != slow)
            {
                _deltaTime *= 0.5f;
            }

            Ailment gravity = GetAilment(SkillConst.StatusAilment.FIELD_GRAVITY);
            if (null != gravity)
            {
                float rate = ((float)gravity.value / 100f);
                _deltaTime *= rate;
            }

            return _deltaTime;
        }

        [CommandMethod]
        public void SetPartyType(CharacterConst.PartyType _type)
        {
            partyType = _type;
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyPartyType(partyType);
            });
        }

        [CommandMethod]
        public void SetSkillInterval(float _time)
        {
            skillInterval = _time;
        }

        /// <summary>
        /// Setting the attack interval also fills the charge; callers that need to keep progress
        /// put actionDeltaTime back afterwards, as the agility handling does.
        /// </summary>
        [CommandMethod]
        public void SetAttackInterval(float _time)
        {
            actionInterval = _time;
            actionDeltaTime = actionInterval;
        }

        /// <summary>
        /// Animation changes follow the order of the state enum's integer values. Except for
        /// DEFEAT, an animation block turns any request into CHARGE. Outside preview mode, a
        /// request equal to the current state or with a lower value is ignored unless it is SKILL.
        /// Bosses turn DAMAGE into IDLE after that check. Leaving SKILL for anything but SKILL or
        /// SKILL_LOOP_END posts a skill cancel before the state is stored and the view is told to
        /// animate.
        /// </summary>
        [CommandMethod]
        public void SetAnimation(CharacterConst.CharacterState _phase)
        {
            if (CharacterConst.CharacterState.DEFEAT != _phase)
            {
                if (false == IsEnableAnimation())
                {
                    prevState = currentState;
                    currentState = CharacterConst.CharacterState.CHARGE;
                    return;
                }
            }

            if (false == isPreviewMode())
            {
                if (CharacterConst.CharacterState.SKILL != _phase)
                {
                    if (currentState == _phase || (int)_phase < (int)currentState)
                    {
                        return;
                    }
                }
            }

            if (IsBoss() && CharacterConst.CharacterState.DAMAGE == _phase)
            {
                _phase = CharacterConst.CharacterState.IDLE;
            }

            if (CharacterConst.CharacterState.SKILL == currentState && CharacterConst.CharacterState.SKILL != _phase && CharacterConst.CharacterState.SKILL_LOOP_END != _phase)
            {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCancel", new object[] { actorId });
            }

            prevState = currentState;
            currentState = _phase;
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyStartAnimation();
            });
        }

        /// <summary>
        /// Forces IDLE without the priority check, except that a defeated character stays in
        /// DEFEAT; leaving SKILL posts a skill cancel.
        /// </summary>
        [CommandMethod]
        public void SetAnimationIdle()
        {
            if (CharacterConst.CharacterState.DEFEAT == currentState)
            {
                return;
            }

            if (CharacterConst.CharacterState.SKILL == currentState)
            {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCancel", new object[] { actorId });
            }

            prevState = currentState;
            currentState = CharacterConst.CharacterState.IDLE;
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyStartAnimationIdle();
            });
        }

        /// <summary>
        /// Returns to IDLE like SetAnimationIdle, but without the defeat guard or the skill cancel
        /// notification.
        /// </summary>
        public void MoveSkillCancel()
        {
            prevState = currentState;
            currentState = CharacterConst.CharacterState.IDLE;
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyStartAnimationIdle();
            });
        }

        [CommandMethod]
        public void SetPosition(float _x, float _y, float _z)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyUpdatePosition(new Vector3(_x, _y, _z));
            });
        }

        [CommandMethod]
        public void SetScale(float _scale)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyScale(_scale);
            });
        }

        [CommandMethod]
        public void SetLookAt(float _x, float _y, float _z)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                Vector3 lookAt = new Vector3(_x, _y, _z);
                listener.NotifyLookAt(lookAt);
            });
        }

        [CommandMethod]
        public void SetSlerpLookAt(float _x, float _y, float _z)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                Vector3 lookAt = new Vector3(_x, _y, _z);
                listener.NotifySlerpLookAt(lookAt);
            });
        }

        [CommandMethod]
        public void ChangePhaseMove(float _x, float _y, float _z)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyStartMove(new Vector3(_x, _y, _z), false);
            });
        }

        /// <summary>
        /// Both states are reset to IDLE before the move, so the next SetAnimation compares against
        /// IDLE; the view receives true where ChangePhaseMove passes false.
        /// </summary>
        [CommandMethod]
        public void ChangePhaseWaveMove(float _x, float _y, float _z)
        {
            currentState = CharacterConst.CharacterState.IDLE;
            prevState = CharacterConst.CharacterState.IDLE;
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyStartMove(new Vector3(_x, _y, _z), true);
            });
        }

        /// <summary>
        /// The defeat sequence runs once, because a defeated character returns at once. AddHp
        /// drives HP to 0 first, which empties the skill gauge and can post the boss HP-0
        /// notification. The -1 marker follows, then the DEFEAT animation, which SetAnimation
        /// accepts even under an animation block. An Enemy with drops posts a treasure notification
        /// with its drop count, and the defeat is posted with attacker, victim and finish type.
        /// </summary>
        [CommandMethod]
        public void ChangePhaseDefeat(string _attackActorId, int _finishType)
        {
            if (IsDefeat())
            {
                return;
            }

            AddHp(-(int)currentHp);

            currentHp = -1;
            SetAnimation(CharacterConst.CharacterState.DEFEAT);
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyDefeat();
            });

            object[] obj;
            if (info is Enemy) {
                Enemy enemy = (info as Enemy);
                if (enemy.dropItems.Count > 0) {
                    obj = new object[] {actorId, enemy.dropItems.Count,};
                    Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyTresureCreate", obj);
                }
            }
            obj = new object[] {_attackActorId, actorId, _finishType};
            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyDefeatCharacter", obj);

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyChangeHp(AffectHP(), 0, 0, false);
            });
        }

        /// <summary>
        /// Revive by hit: HP is set straight to _resultHp without clamping, and then the hit is
        /// handled as in ChangePhaseDamage (damage animation, counter flag, skill points, waking
        /// from SLEEP, damage notice). A heal notice with the revival effect and a return to IDLE
        /// follow.
        /// </summary>
        [CommandMethod]
        public void ChangePhaseRevive(int _damageHp, int _recoverHp, int _resultHp, string _actorId, bool _isCritical, int _attackType, string _effectPath, bool _isHeavy, float _skillPoint, int _element, int _bonus)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyChangeHp(AffectHP(), currentHp, _resultHp, false);
            });
            currentHp = _resultHp;

            BattleConst.COUNTER counter = BattleConst.COUNTER.NORMAL;

            // No damage animation plays when the attacker id equals this fixed string.
            if (_actorId != "1000000") {
                if (_isHeavy && false == IsInvalidKnockBack())
                {
                    SetAnimation(CharacterConst.CharacterState.DAMAGE_HEAVY);
                }
                else
                {
                    SetAnimation(CharacterConst.CharacterState.DAMAGE);
                }

            }

            // A mirror bonus marks the hit BAD when this character is an enemy and GOOD otherwise;
            // any other bonus stays NORMAL.
            if (BattleConst.IsBonusMirror((BattleConst.Bonus)_bonus))
            {
                counter = (partyType == CharacterConst.PartyType.ENEMY) ? BattleConst.COUNTER.BAD : BattleConst.COUNTER.GOOD;
            }

            AddSkillPoint(_skillPoint);

            // Taking a hit wakes a sleeping character.
            if (IsAilment(SkillConst.StatusAilment.SLEEP)) {
                RemoveAilment(SkillConst.StatusAilment.SLEEP);
            }

            notify.Notify<IChangeParamListener>((listener) =>{
                listener.NotifyDamage(_effectPath, _damageHp, (BattleConst.AttackType)_attackType, _isCritical, (BattleConst.Element)_element, (BattleConst.Bonus)_bonus, counter);
                });

            HealInformation _healInfo = new HealInformation();
            _healInfo.SetEffect ("Additional/Effects/Battle/Common/Prefab/revival_normal001");
            _healInfo.SetActorId (string.Empty);
            _healInfo.value = _recoverHp;

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyHeal(_healInfo);
            });

            SetAnimationIdle();
        }

        /// <summary>
        /// atkInfo is filled before the ATTACK animation starts, so anything reacting to the
        /// animation or to NotifyAttack can read the targets and the critical flag. The attack type
        /// comes from the character's actionType.
        /// </summary>
        [CommandMethod]
        public void ChangePhaseAttack(float _x, float _y, float _z, List<string> _targets, bool _isCritical)
        {
            AttackInformation _info = new AttackInformation();
            _info.targets = _targets;
            _info.IsCritical = _isCritical;
            _info.SetActorId (actorId);
            _info.parameter = null;
            _info.SetAttackType ((BattleConst.AttackType)(info.actionType));

            atkInfo = _info;

            SetAnimation(CharacterConst.CharacterState.ATTACK);
            
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyAttack(new Vector3(_x, _y, _z));
            });
        }

        /// <summary>
        /// While the CURSE or DOT_LIGHT_NO_RECOVERY check holds, the heal becomes 0 from no source,
        /// so HP stays put and no serif is posted. A heal from another actor posts a HEAL serif for
        /// this character; a self-heal does not.
        /// </summary>
        [CommandMethod]
        public void Heal(string _actorId, int _value)
        {
            if (GetAilment(SkillConst.StatusAilment.CURSE)
                || GetAilment(SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY))
            {
                _actorId = string.Empty;
                _value = 0;
            }

            HealInformation _healInfo = new HealInformation();
            _healInfo.SetActorId (_actorId);
            _healInfo.value = _value;

            AddHp(_value);
            
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyHeal(_healInfo);
            });

            if (!string.IsNullOrEmpty(_healInfo.actorId))
            {
                if (0 != _healInfo.actorId.CompareTo(actorId))
                {
                    object[] objs = new object[] { (int)CharacterSerifType.HEAL, false, actorId };
                    Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowCharacterSerif", objs);
                }
            }
        }

        /// <summary>
        /// Applies a hit: DAMAGE_HEAVY only for heavy hits when knock-back is not blocked, then the
        /// value is subtracted through AddHp, the skill points gained are added, SLEEP is removed
        /// and the view is notified. The animation goes through SetAnimation, so a hit during a
        /// higher-ranked state may leave the state unchanged.
        /// </summary>
        [CommandMethod]
        public void ChangePhaseDamage(string _actorId, int _value, bool _isCritical, int _attackType, string _effectPath, bool _isHeavy, float _skillPoint, int _element, int _bonus)
        {
            BattleConst.COUNTER counter = BattleConst.COUNTER.NORMAL;

            if (_actorId != "1000000") {
                if (_isHeavy && false == IsInvalidKnockBack())
                {
                    SetAnimation(CharacterConst.CharacterState.DAMAGE_HEAVY);
                }
                else
                {
                    SetAnimation(CharacterConst.CharacterState.DAMAGE);
                }
            }

            if (BattleConst.IsBonusMirror((BattleConst.Bonus)_bonus))
            {
                counter = (partyType == CharacterConst.PartyType.ENEMY) ? BattleConst.COUNTER.BAD : BattleConst.COUNTER.GOOD;
            }

            AddHp(_value * -1);

            AddSkillPoint(_skillPoint);

            if (IsAilment(SkillConst.StatusAilment.SLEEP)) {
                RemoveAilment(SkillConst.StatusAilment.SLEEP);
            }

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyDamage(_effectPath, _value, (BattleConst.AttackType)_attackType, _isCritical, (BattleConst.Element)_element, (BattleConst.Bonus)_bonus, counter);
            });
        }

        /// <summary>
        /// The effect is skipped at quality setting 0, except in CONNECT_BATTLE.
        /// </summary>
        [CommandMethod]
        public void ShowEffectRoot(string _effectPath)
        {
            if ((SceneManager.Instance.CurrentScene != SceneManager.SceneId.CONNECT_BATTLE) && 0 == PerformanceSetting.GetQuality()) {
                return ;
            }

            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyShowEffectRoot(_effectPath);
            });
        }

        /// <summary>
        /// Clamps the new HP to 0..AffectHP(), and reaching 0 also empties the skill gauge. For a
        /// boss, at most one threshold notification is posted per call, checked in the order 0, 25,
        /// 50 and 75 percent, so a large hit posts only the lowest threshold it crosses. Example:
        /// max 1000 and HP falling from 800 to 400 crosses 75% and 50% but posts only
        /// GlobalNotifyBossHp50.
        /// </summary>
        [CommandMethod]
        public void AddHp(int _value)
        {
            int resultHp = currentHp + _value;
            int maxHp = AffectHP();
            if (maxHp < resultHp)
            {
                resultHp = maxHp;
            }
            else if (0 >= resultHp)
            {
                resultHp = 0;
                ResetSkillPoint();
            }

            if (currentHp != resultHp)
            {
                if (IsBoss())
                {
                    if (0 < (int)currentHp && resultHp <= 0)
                    {
                        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyBossHp0");
                    }
                    else if (currentHp > maxHp * 0.25f && resultHp <= maxHp * 0.25f)
                    {
                        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyBossHp25");
                    }
                    else if (currentHp > maxHp * 0.50f && resultHp <= maxHp * 0.50f)
                    {
                        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyBossHp50");
                    }
                    else if (currentHp > maxHp * 0.75f && resultHp <= maxHp * 0.75f)
                    {
                        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyBossHp75");
                    }
                }

                // The listener is told before HP is stored, so it receives both the old and the
                // new value.
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyChangeHp(maxHp, currentHp, resultHp, false);
                });

                currentHp = resultHp;
            }
        }

        /// <summary>
        /// Adds charge time and caps it at the interval; a negative input is not floored.
        /// </summary>
        [CommandMethod]
        public void AddAttackDelta(float _deltaTime)
        {
            actionDeltaTime += _deltaTime;

            if (actionInterval <= actionDeltaTime)
            {
                actionDeltaTime = actionInterval;
            }
        }

        [CommandMethod]
        public void ResetAttackDelta()
        {
            actionDeltaTime = 0.0f;
            moveType = BattleConst.CharacterMoveType.NONE;
        }

        public void SetAttackDeltaMax()
        {
            actionDeltaTime = actionInterval;
        }

        /// <summary>
        /// False while the interval is 0, so an unset interval never counts as charged.
        /// </summary>
        public bool IsAttackFullCharge ()
        {
            return (actionInterval != 0 && ((float)actionDeltaTime >= (float)actionInterval) ? true : false);
        }

        /// <summary>
        /// Turns gauge percent into charge time. Example: a 20 s skill interval and 10 points add 2
        /// s of delta. Zero is ignored.
        /// </summary>
        [CommandMethod]
        public void AddSkillPoint(float _point)
        {
            if (_point == 0.0f)
            {
                return;
            }
            AddSkillDelta((skillInterval / 100) * _point);
        }

        /// <summary>
        /// Gaining charge is refused while skill charge is blocked, but losses still apply. The
        /// delta is clamped to 0..skillInterval and turned into a 0..100 percentage, and listeners
        /// are told only when that changes. Example: 15 s of a 20 s interval gives 75.
        /// </summary>
        [CommandMethod]
        public void AddSkillDelta(float _deltaTime)
        {
            if (!IsEnableActionSkillCharge() && 0 < _deltaTime)
            {
                return;
            }

            skillDeltaTime += _deltaTime;

            if (skillDeltaTime < 0)
            {
                skillDeltaTime = 0.0f;
            }

            if (skillInterval <= skillDeltaTime)
            {
                skillDeltaTime = skillInterval;
            }

            float _tmpSkillPoint = ((float)skillDeltaTime / (float)skillInterval) * 100;
            if (100.0f < _tmpSkillPoint)
            {
                _tmpSkillPoint = 100.0f;
            }
            else if (0.0f >= _tmpSkillPoint)
            {
                _tmpSkillPoint = 0.0f;
            }

            if (skillPoint != _tmpSkillPoint)
            {
                skillPoint = _tmpSkillPoint;
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyChangeSkillPoint(100, (int)(float)skillPoint);
                });
            }
        }

        /// <summary>
        /// Acts only when there is charge to clear, and then also disables the action skill through
        /// the property setter, which notifies listeners.
        /// </summary>
        [CommandMethod]
        public void ResetSkillPoint()
        {
            if (0 < skillPoint)
            {
                skillPoint = 0.0f;
                skillDeltaTime = 0.0f;
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyChangeSkillPoint(100, (int)(float)skillPoint);
                });
                IsActionSkillEnable = false;
            }
        }

        /// <summary>
        /// Packs player id, actor id and skill id, in that order, into the global notification.
        /// </summary>
        [CommandMethod]
        public void CreateSkillNotification(int _playerId, int _skillId)
        {
            object[] param = new object[3];
            param[0] = (int)_playerId;
            param[1] = (string)actorId;
            param[2] = (int)_skillId;
            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreateCommand", param);
        }

        [CommandMethod]
        public void SetNextAction(int _actionIndex)
        {
            this.actionIndex = _actionIndex;
        }

        [CommandMethod]
        public virtual void SetTargetPlayer(int _targetPlayerId) {
            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyTargetPlayer", new object[] {_targetPlayerId});
        }

        /// <summary>
        /// Replaces the count with _count rather than adding to it.
        /// </summary>
        [CommandMethod]
        public void AddChargeSkillCount(int _count)
        {
            ChargeSkillCount = _count;
        }

        public void UpdateChargeSkillGuage(float _rate)
        {
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyUpdateChargeSkillGuage(_rate);
            });
        }

        public void DefeatEnemy()
        {
            notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyDefeatEnemy();
            });
            object[] objs = new object[] { (int)CharacterSerifType.DEFEAT_ENEMY, false, actorId };
            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowCharacterSerif", objs);
        }

        /// <summary>
        /// Restores saved status. A non-negative index is copied, HP is only ever lowered, never
        /// raised, and a positive skill point is restored by recomputing the skill interval and
        /// deriving the matching delta. Example: a 30 s interval and 40 points give a 12 s delta. A
        /// null status does nothing.
        /// </summary>
        public void SetCharacterStatus(BattleCharacterStatus _status)
        {
            if (null != _status)
            {
                if (0 <= _status.index)
                {
                    index = _status.index;
                }
                if (0 <= _status.currentHp && _status.currentHp < currentHp)
                {
                    currentHp = _status.currentHp;
                }
                if (0.0f < _status.skillPoint)
                {
                    float interval = CalculateCharacterBase.SkillChageTime(this);
                    SetSkillInterval(interval);
                    skillDeltaTime = (_status.skillPoint * skillInterval)/ 100.0f;
                    skillPoint = _status.skillPoint;
                }
            }
        }

        /// <summary>
        /// Picks a boss mesh level from the HP percentage: the last index in bossStepInfo whose
        /// ratio is at or above it, since the loop does not stop at the first match. Example:
        /// ratios 100, 60 and 30 with HP at 45% give index 1. Without step info the level is 0.
        /// </summary>
        public int GetStepChangeMeshLevel(int _max, int _current)
        {
            int result = 0;

            //現在の割合
            int per = ((_current * 100) / _max);
            if (null != info.bossStepInfo)
            {
                //テーブルから適用するメッシュレベルを取得
                for (int i = 0; i < info.bossStepInfo.Length; i++)
                {
                    if (per <= info.bossStepInfo[i].ratio)
                    {
                        result = i;
                    }
                }
            }

            return result;
        }

        private void Log(string str) {
        }


        /// <summary>
        /// Takes HP directly from the connect parameters and tells the view to show it at once,
        /// using base HP as the maximum. Returns true after an initial-defeat notice when that HP
        /// is 0 or less, and false when it is positive or no connect parameters exist.
        /// </summary>
        public bool UpdateCharacterHP() {
            if (null==info.connectParameters) {
                return false;
            }

            currentHp = info.connectParameters.hp;
            notify.Notify<IChangeParamListener>((listener) => {
                listener.NotifyChangeHp(info.hp, currentHp, currentHp, true);
            });
            if (currentHp<=0) {
                notify.Notify<IChangeParamListener>((listener) => {
                    listener.NotifyInitDefeat();
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes the skill interval, then adds the stored points as charge on top of the
        /// current gauge rather than replacing it.
        /// </summary>
        public void UpdateCharacterSkillPoint () {
            if (null==info.connectParameters) {
                return;
            }

            skillInterval = CalculateCharacterBase.SkillChageTime(this);
            AddSkillPoint(info.connectParameters.skillPoint);
        }

        /// <summary>
        /// Rebuilds modifiers from the connect parameters through the command form, so no rejection
        /// check runs and no command is queued. A missing unique_id becomes an empty string, and
        /// null entries are skipped.
        /// </summary>
        public void UpdateEffects() {
            if (null==info.connectParameters) {
                return;
            }
            if (null==info.connectParameters.effects) {
                return;
            }

            for (int i=0; i<info.connectParameters.effects.Count; i++) {
                Dictionary<string,object> d = info.connectParameters.effects[i];
                if (null==d) {
                    continue;
                }

                string unique_id = string.Empty;
                if (d.ContainsKey ("unique_id")) {
                    unique_id = d["unique_id"].ToString();
                }

                AddStatusEffectParam (
                    (CharacterConst.Parameter)d["id"].ToInt(),
                    (BattleConst.EffectParamsType)d["type"].ToInt(),
                    d["value"].ToInt(),
                    d["count"].ToInt(),
                    unique_id);

            }
        }

        /// <summary>
        /// Rebuilds ailments the same way through AddStatusAilment. INVINCIBLE is skipped for
        /// characters owned by the local player, and a missing effect_type defaults to TEMPORARY.
        /// </summary>
        public void UpdateAilments() {
            if (null==info.connectParameters) {
                return;
            }
            if (null==info.connectParameters.ailments) {
                return;
            }

            for (int i=0; i<info.connectParameters.ailments.Count; i++) {
                Dictionary<string,object> d = info.connectParameters.ailments[i];
                if (null==d) {
                    continue;
                }

                string unique_id = string.Empty;
                if (d.ContainsKey ("unique_id")) {
                    unique_id = d["unique_id"].ToString();
                }
                if (d.ContainsKey ("id")) {
                    SkillConst.StatusAilment id = (SkillConst.StatusAilment)d["id"].ToInt();
                    if (id == SkillConst.StatusAilment.INVINCIBLE && info.ownerPlayerId == GameManager.GetPlayer().playerId) {
                        continue;
                    }
                }

                BattleConst.EffectParamsType effect_type = BattleConst.EffectParamsType.TEMPORARY;
                if (d.ContainsKey ("effect_type")) {
                    effect_type = (BattleConst.EffectParamsType)d["effect_type"].ToInt();
                }

                AddStatusAilment (
                    (SkillConst.StatusAilment)d["id"].ToInt(),
                    d["action_count"].ToInt(),
                    d["value"].ToInt(),
                    (BattleConst.AttackType)d["attack_type"].ToInt(),
                    (BattleConst.Element)d["element"].ToInt(),
                    effect_type,
                    unique_id);
            }
        }

        #endregion // ネットワーク対応

        /// <summary>
        /// One percentage modifier on a stat. The four-argument constructor gives it a fresh GUID
        /// for local creation; the five-argument one takes the id sent with a command, so both
        /// copies match.
        /// </summary>
        public class EffectParams {
            public CharacterConst.Parameter id;
            public BattleConst.EffectParamsType type;
            public int actionCount;
            public int value;
            public string uniqueId = string.Empty;

            public EffectParams(CharacterConst.Parameter _id, BattleConst.EffectParamsType _type, int _count, int _value)
            {
                id = _id;
                type = _type;
                actionCount = _count;
                value = _value;
                uniqueId = System.Guid.NewGuid().ToString();
            }

            public EffectParams(CharacterConst.Parameter _id, BattleConst.EffectParamsType _type, int _count, int _value, string _uniqueId)
            {
                id = _id;
                type = _type;
                actionCount = _count;
                value = _value;
                uniqueId = _uniqueId;
            }

            /// <summary>
            /// Lowers the count by one for non-passive entries, never below 0, and queues
            /// UpdateStatusEffectParam with the new count while some remains. An entry that reaches
            /// 0 is left for UpdateEffectParams to remove.
            /// </summary>
            public void Run(string _actorId)
            {
                if (BattleConst.EffectParamsType.PASSIVE == type)
                {
                    return;
                }

                actionCount -= 1;
                if (0 > actionCount)
                {
                    actionCount = 0;
                }

                if (0 < actionCount)
                {
                    Singleton<BattleLogicManager>.Instance.AddSendCommand(new BattleCommand(
                        _actorId,
                        "UpdateStatusEffectParam",
                        new List<object>() {
                            uniqueId,
                            actionCount
                        }
                    ));
                }
            }
        }

        /// <summary>
        /// Callback set the view implements; model changes reach the view through these calls via
        /// notify.Notify.
        /// </summary>
        public interface IChangeParamListener : NotifyHandler.INotifyListener
        {
            void NotifyPartyType(CharacterConst.PartyType type);
            void NotifyUpdatePosition(Vector3 _position);
            void NotifyLookAt(Vector3 _position);
            void NotifySlerpLookAt(Vector3 _position);
            void NotifyStartMove(Vector3 _position, bool _isDust);
            void NotifyStartAnimation();
            void NotifyStartAnimationIdle();
            void NotifyShowEffectEmitter(string _effectPath);
            void NotifyShowEffectRoot(string _effectPath);
            void NotifyChangeHp(int _max, int _current, int _result, bool _isInstantly);
            void NotifyAttack(Vector3 _position);
            void NotifyDamage(string _effectPath, int _value, BattleConst.AttackType _attackType, bool _isCritical, BattleConst.Element _element, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter);
            void NotifyHeal(HealInformation heal);
            void NotifyDefeat();
            void NotifyInitDefeat();
            void NotifyRevive();
            void NotifyScale(float _scale);
            void NotifyShowText(BattleConst.DamageTextType _type, string _text);
            void NotifyChangeSkillPoint(int _max, int _current);
            void NotifyEnableSkill(bool isEnable, bool isSkillGuageMax);
            void NotifyEnableSkillGuage(bool isEnable);
            void NotifyUpdateChargeSkillGuage(float _rate);
            void NotifyDefeatEnemy();
            void NotifyRemoveStatusAilment(Ailment _ailment);
            void NotifyAddStatusAilment(Ailment _ailment);
            void NotifyAddStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type);
            void NotifyRemoveStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type);
        }
    }
}
