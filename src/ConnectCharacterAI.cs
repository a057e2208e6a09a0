/*
 * Drives a player-side character in online battles; each RunBattleWaveMain call returns that
 * step's commands. After the defeat and action checks it stops, clearing the special-skill flag,
 * once the enemy party is defeated. Otherwise it refreshes the skill flag and gauge display,
 * advances skill and attack charge through base-class methods, and when the attack gauge is full
 * selects an action on targets in range, falling back to the nearest target.
 */
namespace Saga
{

using System.Collections.Generic;

/// <summary>
/// オンラインキャラクターの思考
/// </summary>
public class ConnectCharacterAI : CharacterAI
{

    //--------------------------------------------------------------------------------
	//  メソッド
    //--------------------------------------------------------------------------------

    /// <summary>
    /// コンストラクタ
    /// </summary>
	public ConnectCharacterAI( BattleModel _model, CharacterBaseModel _charaModel ) : base(_model, _charaModel)
	{
	}

    /// <summary>
    /// デストラクタ
    /// </summary>
	~ConnectCharacterAI()
	{
		model = null;
	}

    /// <summary>
    /// バトル内ウェーブ処理の本体（積極的な攻撃などを行うならば派生クラスで上書きする）
    /// </summary>
	/// <returns>命令</returns>
	public override List<BattleCommand> RunBattleWaveMain()
	{
		var commands = new List<BattleCommand>();
		if ( model.IsDefeat() )
		{
			return commands;
		}

		float time = model.GetTime();

		if ( !model.IsEnableAction() )
		{
			return commands;
		}

        // Once every enemy is down the character stops acting, and the skill flag is cleared so no
        // special skill fires.
        if( battleModel.IsDefeatParty( CharacterConst.PartyType.ENEMY ) )
        {
            // この場合必殺技は使用しない
	        if ( model.IsActionSkillEnable )
	        {
		        model.IsActionSkillEnable = false;
	        }
			return commands;
        }

		//　必殺スキルのゲージが使用可能か
		bool bOldActionSkillEnable = model.IsActionSkillEnable;
		bool bNewActionSkillEnable = IsActionSkillEnablePoint();

		if ( bOldActionSkillEnable != bNewActionSkillEnable )
		{
			model.IsActionSkillEnable = bNewActionSkillEnable;
		}

        // Gauge display follows IsActionSkillGuageEnable, separately from the enabled flag set
        // just above.
        model.SkillGuageActive(IsActionSkillGuageEnable());

		// スキルチャージ
		UpdateSkillCharge( commands, time );

		// アクションチャージ
		UpdateActionCharge( commands, time );

		List<Actor> targets = null;

		switch ( model.currentState )
		{
			case CharacterConst.CharacterState.IDLE:
			case CharacterConst.CharacterState.CHARGE:
			case CharacterConst.CharacterState.DAMAGE:
			{
				if ( model.IsAttackFullCharge() )
				{
					targets = GetRangeTargets();
					// No target in range: fall back to the nearest one; if none exists either,
					// SelectAction gets an empty list.
					if ( targets.Count <= 0 )
					{
						Actor tg = GetNearTargets();
						if ( tg != null )
						{
							targets.Add( tg );
						}
					}

					SelectAction( targets, commands );
				}
				break;
			}
			case  CharacterConst.CharacterState.NONE:
			case CharacterConst.CharacterState.MOVE:
			case CharacterConst.CharacterState.ATTACK:
			case CharacterConst.CharacterState.SKILL:
			case CharacterConst.CharacterState.DAMAGE_HEAVY:
			case CharacterConst.CharacterState.DEFEAT:
			case CharacterConst.CharacterState.WIN:
			{
				return commands; // ここまで
			}
		}
		return commands;
    }

    /// <summary>
    /// 必殺技を使用できるか
    /// </summary>
	/// <returns>必殺技を使用できるか</returns>
    public override bool IsActionSkillEnablePoint()
    {
        bool bRet = false;
        // Same rule as the boss: exactly 100 skill points plus a valid action skill and skills
        // allowed.
        if (100 == model.skillPoint)
        {
            Skill skill = model.info.GetActionSkill();
            if (skill != null && skill.param != null && skill.skillId != 0 && model.IsEnableSkill())
            {
                bRet = true;
            }
        }
        return bRet;
    }
}
}
