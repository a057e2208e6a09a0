/*
 * Represents one status effect on a character. Create picks the class by id: damage over time,
 * regen, revive, barrier, or the plain base class. It then copies the battle parameters onto the
 * effect and takes priority and ignore rules from SkillConst.statusAilmentParam when that table
 * has an entry. Each Run call counts actionCount down and reports the new count to
 * BattleLogicManager. When the count reaches zero, Run disposes the notifier and returns true.
 * Subclasses add their own commands before calling the base Run.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
		public class Ailment
		{
				// Constant
				public const string DOT_ACTOR = "1000000";
				public const string UNDEAD_ACTOR = "1000001";
				// Signiture
				public CharacterBaseModel model;
				public SkillConst.StatusAilment id;
				public int actionCount;
				public int value;
				/// <summary>
				/// Default used only when SkillConst.statusAilmentParam has no entry for the id;
				/// Create overwrites it otherwise.
				/// </summary>
				public int priority = 10;
				public BattleConst.AttackType attackType;
				public BattleConst.Element element;
				public BattleConst.EffectParamsType effectParamType = BattleConst.EffectParamsType.TEMPORARY;
				public NotifyHandler notify { get; private set; }
				public SkillConst.Ignore ignore;
				public string uniqueId = string.Empty;

				public Ailment (CharacterBaseModel _m, SkillConst.StatusAilment _id)
				{
						model = _m;
						id = _id;
						// Each instance gets a fresh GUID. It is the key sent with
						// UpdateStatusAilment commands, and the second Create overload replaces
						// it.
						uniqueId = System.Guid.NewGuid ().ToString ();
						notify = new NotifyHandler ();
				}

				/// <summary>
				/// Lets callers write if (ailment) as a null test.
				/// </summary>
				public static implicit operator bool (Ailment exists)
				{
						return(exists == null) ? false : true;
				}

				public static Ailment Create (CharacterBaseModel _m, SkillConst.StatusAilment _id, int _actionCount, int _value, BattleConst.AttackType _attackType, BattleConst.Element _element, BattleConst.EffectParamsType _type)
				{
						Ailment ailment = null;

						if (SkillConst.DOTGroup.Contains (_id)) {
								ailment = new StatusAilmentDOT (_m, _id);
						} else if (_id == SkillConst.StatusAilment.REGEN) {
								ailment = new StatusAilmentRegen (_m, _id);
						} else if (_id == SkillConst.StatusAilment.REVIVE) {
								ailment = new StatusAilmentRevive (_m, _id);
						} else if (SkillConst.BarrieGroup.Contains (_id)) {
								// The barrier gets _value in its constructor because it sizes its
								// absorb pool there, before value is assigned below.
								ailment = new StatusAilmentBarrie (_m, _id, _value);
						} else {
								ailment = new Ailment (_m, _id);
						}

						ailment.value = _value;
						ailment.actionCount = _actionCount;
						ailment.attackType = _attackType;
						ailment.element = _element;
						ailment.effectParamType = _type;

						if (SkillConst.statusAilmentParam.ContainsKey (_id)) {
								SkillConst.AilmentParam param = SkillConst.statusAilmentParam [_id];
								ailment.priority = param.priority;
								ailment.ignore = param.ignore;
						}

						return ailment;
				}

				public static Ailment Create (CharacterBaseModel _m, SkillConst.StatusAilment _id, int _actionCount, int _value, BattleConst.AttackType _attackType, BattleConst.Element _element, BattleConst.EffectParamsType _type, string _uniqueId)
				{
						Ailment ailment = Create (_m, _id, _actionCount, _value, _attackType, _element, _type);
						ailment.uniqueId = _uniqueId;
						return ailment;
				}

				public virtual int GetCount ()
				{
						return actionCount;
				}

				public virtual void Init (List<BattleCommand> _commands)
				{
				}

				public virtual void Dispose (List<BattleCommand> _commands)
				{
						// The null check makes a second Dispose harmless; afterwards notify is
						// null.
						if (notify != null) {
								notify.Dispose ();
								notify = null;
						}
				}

				public virtual bool Run (List<BattleCommand> _commands)
				{
						// パッシブの場合は持続カウントを減らさない
						if (effectParamType == BattleConst.EffectParamsType.PASSIVE) {
								return false;
						}

						// Example: actionCount 2 becomes 1 and the update is sent. The next call
						// brings it to 0, clamps it, disposes and returns true.
						actionCount--;

						if (actionCount <= 0) {
								actionCount = 0;
								Dispose (_commands);
								return true;
						} else {
								// 持続回数変化を送信
								Singleton<BattleLogicManager>.Instance.AddSendCommand (new BattleCommand (model.actorId,
										"UpdateStatusAilment",
										new List<object> () { uniqueId, actionCount }));
						}

						return false;
				}

				/// <summary>
				/// Listener contract for value changes; StatusAilmentBarrie calls NotifyValueUpdate
				/// with the id and the remaining hits.
				/// </summary>
				public interface IAilment : NotifyHandler.INotifyListener
				{
						void NotifyValueUpdate (int _id, int _count);
				}
		}
}
