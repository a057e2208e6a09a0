/*
 * Barrier status effect that absorbs hits from a pool, barrieHp, set at construction. For counter
 * barriers _value is a number of hits; otherwise it is a percentage of the model's AffectHP.
 * AddDamage drains the pool and reports whether the barrier still holds, and the Is methods
 * classify the id by range.
 */
namespace Saga
{
		public class StatusAilmentBarrie : Ailment
		{
				public float barrieHp;

				public StatusAilmentBarrie (CharacterBaseModel _m, SkillConst.StatusAilment _id, int _value)
						: base (_m, _id)
				{
						// Example: _value 30 with AffectHP 1000 gives a 300-point pool, while a
						// counter barrier with _value 3 absorbs three hits.
						if (IsCount ()) {
								// ダメージ数値式(吸収回数)
								barrieHp = _value;
						} else {
								// ダメージ数値式(HP% : %は何パーセントにより計算)
								barrieHp = _m.AffectHP () * (_value / 100f);
						}
				}

				public override int GetCount ()
				{
						return IsCount () ? (int)barrieHp : actionCount;
				}

				public bool AddDamage (int _damage)
				{
						// A counter barrier loses one hit per call whatever the damage and
						// notifies IAilment listeners; 1 hit left becomes 0 and false is returned.
						if (IsCount ()) {
								// 回数吸収バリア
								barrieHp -= 1;
								if (barrieHp < 1) {
										barrieHp = 0;
								}

								// 局所通知
								notify.Notify<IAilment> (delegate(IAilment _listener) {
										_listener.NotifyValueUpdate ((int)id, (int)barrieHp);
								});

								return barrieHp > 0;
						}

						// A point pool loses the damage, with anything below 1 floored to 0: 300
						// minus 120 leaves 180 (true), and another 400 leaves 0 (false).
						barrieHp -= _damage;
						if (barrieHp < 1) {
								barrieHp = 0;
						}
						return barrieHp > 0;
				}

				/// <summary>
				/// Each kind covers its base id through base plus ShieldsType.ALL.
				/// </summary>
				public bool IsAbsorb ()
				{
						return (int)SkillConst.StatusAilment.BARRIE_ABSORB <= (int)id && (int)id <= (int)SkillConst.StatusAilment.BARRIE_ABSORB + (int)SkillConst.ShieldsType.ALL;
				}

				public bool IsInvalid ()
				{
						return (int)SkillConst.StatusAilment.BARRIE_INVALID <= (int)id && (int)id <= (int)SkillConst.StatusAilment.BARRIE_INVALID + (int)SkillConst.ShieldsType.ALL;
				}

				public bool IsMirror ()
				{
						return (int)SkillConst.StatusAilment.BARRIE_MIRROR <= (int)id && (int)id <= (int)SkillConst.StatusAilment.BARRIE_MIRROR + (int)SkillConst.ShieldsType.ALL;
				}

				/// <summary>
				/// カウント式バリアか
				/// </summary>
				public bool IsCount ()
				{
						return (int)SkillConst.StatusAilment.BARRIE_COUNTER <= (int)id && (int)id <= (int)SkillConst.StatusAilment.BARRIE_COUNTER + (int)SkillConst.ShieldsType.ALL;
				}
		}
}
