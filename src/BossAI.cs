/*
 * Drives a boss character's decisions in an online battle: each RunBattleWaveMain call returns the
 * BattleCommand list for that step. A call refreshes the special-skill flag and advances skill and
 * attack charge. Then, by character state, it re-picks the targeted player after an attack ends,
 * posts a skill-create notification when the gauge is full, and selects an action once attack
 * charge is full. targetPlayerId is shared state: 0 means none chosen yet, and GetTargetPlayerId,
 * GetTargets and SetCurrentTargetPlayerId all read or replace it. When the battle model is not a
 * ConnectBattleModel, RunBattleWaveMain returns an empty list.
 */
namespace Saga
{

using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ボスの思考
/// </summary>
public class BossAI : CharacterAI
{
	/// <summary>
	/// Player whose characters the boss attacks; 0 means not chosen yet, and each reader falls back
	/// to the local player's id from GameManager.
	/// </summary>
	private int  targetPlayerId;
	/// <summary>
	/// Set while the state is ATTACK, so the first later call in IDLE, CHARGE or DAMAGE knows an
	/// attack just ended and re-draws the target exactly once.
	/// </summary>
	private bool isAttaking;

    //--------------------------------------------------------------------------------
	//  プロパティ
    //--------------------------------------------------------------------------------

    /// <summary>
    /// ターゲットプレイヤーId
    /// </summary>
	public int TargetPlayerId { get { return this.targetPlayerId; } set { this.targetPlayerId = value; } }

    //--------------------------------------------------------------------------------
	//  メソッド
    //--------------------------------------------------------------------------------

    /// <summary>
    /// コンストラクタ
    /// </summary>
	public BossAI( BattleModel _model, CharacterBaseModel _charaModel ) : base(_model, _charaModel)
	{
	}

    /// <summary>
    /// デストラクタ
    /// </summary>
	~BossAI()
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
		// A defeated boss emits nothing, and because this return comes before the charge updates,
		// no gauge advances after defeat.
		if ( model.IsDefeat() )
		{
			return commands;
		}

		// Read once and handed to both charge updates below as the amount to add.
		float time = model.GetTime();

		// Returning here also freezes skill and attack charge while the model forbids action.
		if ( !model.IsEnableAction() )
		{
			return commands;
		}

		// オンライン
		ConnectBattleModel connectBattle = battleModel as ConnectBattleModel;
		// Without an online battle model no charge is updated and no command is produced.
		if ( connectBattle == null )
		{
			return commands;
		}

		//　必殺スキルのゲージが使用可能か
		bool bOldActionSkillEnable = model.IsActionSkillEnable;
		// Recomputed every call, but the model flag is written only when the value actually
		// changes.
		bool bNewActionSkillEnable = IsActionSkillEnablePoint();

		if ( bOldActionSkillEnable != bNewActionSkillEnable )
		{
			model.IsActionSkillEnable = bNewActionSkillEnable;
		}

		// スキルチャージ
		UpdateSkillCharge( commands, time );

		// アクションチャージ
		UpdateActionCharge( commands, time );

		List<Actor> targets = null;

		// Only IDLE, CHARGE and DAMAGE reach targeting and skill logic; every other listed state
		// returns the commands gathered so far.
		switch ( model.currentState )
		{
			case CharacterConst.CharacterState.IDLE:
			case CharacterConst.CharacterState.CHARGE:
			case CharacterConst.CharacterState.DAMAGE:
			{
				// もし攻撃モーション直後なら
				if( isAttaking )
				{
					// The target is re-drawn only here, right after an attack, so hate changes
					// take effect between attacks rather than mid-swing.
					GetTargetPlayerId( commands );
					isAttaking	= false;
				}
				//	必殺技がフル使用可能
				if ( model.IsActionSkillPointFull() && model.IsActionSkillEnable && model.ChargeSkillCount == 0)
				{
					//	スキルをアクティブにしたらスキルが自動的に出る
					Skill actionSkill = model.info.GetActionSkill();
					// The skill is launched by posting GlobalNotifySkillCreate with the actor id
					// and skill, not by adding a command; this needs a full gauge, the enabled
					// flag and ChargeSkillCount equal to 0.
					object[] param = { actorId, actionSkill };
					Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreate", param);
                }

				// An action is chosen only once the attack gauge is full; targets come from the
				// current target player unless confusion or charm overrides them.
				if ( model.IsAttackFullCharge() )
				{
					targets = GetTargets();
					SelectAction( targets, commands );
				}
				break;
			}
			case CharacterConst.CharacterState.ATTACK:
			{
				// Marks the attack so the next idle-like state triggers GetTargetPlayerId.
				isAttaking = true;
				return commands; // 攻撃中ならここまで
			}
			case  CharacterConst.CharacterState.NONE:
			case CharacterConst.CharacterState.MOVE:
			case CharacterConst.CharacterState.SKILL:
			case CharacterConst.CharacterState.DAMAGE_HEAVY:
			case CharacterConst.CharacterState.DEFEAT:
			case CharacterConst.CharacterState.WIN:
			{
				return commands; // ここまで
			}
		}
		// Reached after the IDLE/CHARGE/DAMAGE branch, or for any state not listed in the switch.
		return commands;
	}

    /// <summary>
    /// スキルチャージの更新
    /// </summary>
	/// <param name="_commands">命令</param>
	/// <param name="_time">時間</param>
	public override void UpdateSkillCharge(List<BattleCommand> _commands, float _time)
	{
		// スキルチャージがなければ再計算
		if ( model.skillInterval == 0 )
		{
			// スキルチャージ時間を計算
			float time = CalculateCharacterBase.SkillChageTime(model);
			// A zero interval means none computed yet; the time is sent as a SetSkillInterval
			// command instead of being written to the model, and no delta is added on this call.
			_commands.Add( new BattleCommand( actorId, "SetSkillInterval", new List<object>{ time } ) );
		}
		else
		{
			// スキルチャージ更新
			model.AddSkillDelta(_time);
		}
	}

    /// <summary>
    /// アクションチャージの更新
    /// </summary>
	/// <param name="_commands">命令</param>
	/// <param name="_time">時間</param>
	public override void UpdateActionCharge( List<BattleCommand> _commands, float _time)
	{
        // Attack charge advances only in IDLE, CHARGE or MOVE; in ATTACK, DAMAGE and other states
        // this method does nothing.
        CharacterConst.CharacterState state = model.currentState;
        if (state == CharacterConst.CharacterState.IDLE     ||
            state == CharacterConst.CharacterState.CHARGE   ||
            state == CharacterConst.CharacterState.MOVE)
        {
            if (model.actionInterval == 0)
            {
                float time = CalculateCharacterBase.AttackChageTime(model);
                _commands.Add(new BattleCommand(actorId, "SetAttackInterval", new List<object> { time }));
            }
            else
            {
                // Buffered ailments and effects are applied to the model and then cleared just
                // before charge advances, so each buffered entry is applied once.
                if (0 < ailmentsBackup.Count)
                {
                    model.UpdateStatusAilment(_commands, ailmentsBackup);
                    ailmentsBackup.Clear();
                }
                if (0 < statusEffectBackup.Count)
                {
                    model.UpdateEffectParams(_commands, statusEffectBackup);
                    statusEffectBackup.Clear();
                }
                // Adds the step's time to the attack gauge that IsAttackFullCharge later tests.
                model.AddAttackDelta(_time);
            }
        }
	}

    /// <summary>
    /// ターゲットプレイヤー番号を取得
    /// </summary>
	/// <param name="_commands">命令</param>
	private void GetTargetPlayerId( List<BattleCommand> _commands )
	{
		// 移動不能ならターゲット変更しない
		if ( !model.IsEnableMove() )
		{
			// A boss that cannot move keeps its current target and emits no commands.
			return;
		}

		// １回目
		if ( targetPlayerId == 0 )
		{
			// First use: default to the local player.
			targetPlayerId = GameManager.GetPlayer().playerId;	// 自分をターゲット
		}

		// オンライン
		ConnectBattleModel connectBattle = battleModel as ConnectBattleModel;
		if ( connectBattle == null )
		{
			return;
		}

		// ヘイトを調べ、もし変わっていればそれに変更する
		int nextPlayerId = connectBattle.LotteryTargetPlayer( targetPlayerId, model.info.characterName );
		if ( nextPlayerId != targetPlayerId )
		{
			targetPlayerId = nextPlayerId;

			// コマンド追加
			_commands.Add( new BattleCommand( actorId, "SetTargetPlayer", new List<object>{targetPlayerId} ) );

			// ターゲットのプレイヤーを探す
			var connectModel = battleModel as ConnectBattleModel;
			if ( null != connectModel )
			{
				// Asks for at most one actor of that player in ascending order; the boss turns
				// toward its x, y, z position.
				List<Actor> findTarget = connectModel.GetTargetsInPlayer( targetPlayerId, actorId, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1 );
				if ( findTarget.Count > 0 )
				{   // 見つかった 向きを変える
					_commands.Add( new BattleCommand( actorId, "SetLookAt", new List<object> { findTarget[0].controller.Position.x, findTarget[0].controller.Position.y, findTarget[0].controller.Position.z } ) );
				}
			}
		}
	}

    /// <summary>
    /// 攻撃対象を取得
    /// </summary>
	/// <returns>ターゲット</returns>
	private List<Actor> GetTargets()
	{
		// オンライン
		ConnectBattleModel connectBattle = battleModel as ConnectBattleModel;
		if ( connectBattle == null )
		{
			// Outside an online battle there is nothing to target.
			return new List<Actor>();
		}

		// 混乱なら自分を対象にする
		if ( model.IsConfusion() )
		{
			// Confusion makes the boss its own only target.
			Actor self = battleModel.FindActor( actorId );
			return new List<Actor>{ self };
		}

		// 誘惑
		if ( model.IsCharm() )
		{
			List<Actor> charmTargets = battleModel.GetTargets( actorId, model.partyType, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1 );	// 仲間に対して攻撃
			// A charmed boss attacks its own party; with two or more results the boss itself is
			// removed, while a lone result is returned as is.
			if ( charmTargets.Count >= 2 )
			{
				// 自分は除外
				Actor self = battleModel.FindActor( actorId );
				charmTargets.Remove( self );
			}
			return charmTargets;
		}

		// １回目
		if ( targetPlayerId == 0 )
		{
			// First use: default to the local player, the same fallback as GetTargetPlayerId.
			targetPlayerId = GameManager.GetPlayer().playerId;
		}

		// Normal case: at most one actor belonging to the current target player.
		return connectBattle.GetTargetsInPlayer( targetPlayerId, actorId, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1 );
	}

    /// <summary>
    /// 現在のターゲットプレイヤー番号をセット（相性値によって別プレイヤーが選ばれてしまうためプレイヤー自身から指定したい際に使用）
    /// </summary>
	/// <param name="_playerId">ターゲットプレイヤー番号</param>
	public void SetCurrentTargetPlayerId( int _playerId )
	{
        // Requesting the current target emits no commands.
        if( targetPlayerId == _playerId )
        {
            return;
        }

		// 移動不能ならターゲット変更しない
		if (model.currentState == CharacterConst.CharacterState.IDLE ||
            model.currentState == CharacterConst.CharacterState.CHARGE ||
            model.currentState == CharacterConst.CharacterState.MOVE)
		{
			// The change is accepted only in IDLE, CHARGE or MOVE; otherwise the request is
			// dropped, not queued for later.
			targetPlayerId = _playerId;

			// There is no command list here, so SetTargetPlayer and SetLookAt go straight to
			// BattleLogicManager.
			Singleton<BattleLogicManager>.Instance.AddCommand(new BattleCommand(actorId, "SetTargetPlayer", new List<object> { targetPlayerId }));
			// ターゲットのプレイヤーを探す
			var connectModel = battleModel as ConnectBattleModel;
			if ( null != connectModel )
			{
				List<Actor> findTarget = connectModel.GetTargetsInPlayer( targetPlayerId, actorId, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1 );
				if ( findTarget.Count > 0 )
				{   // 見つかった 向きを変える
					Singleton<BattleLogicManager>.Instance.AddCommand(new BattleCommand( actorId, "SetLookAt", new List<object> { findTarget[0].controller.Position.x, findTarget[0].controller.Position.y, findTarget[0].controller.Position.z } ) );
				}
			}
		}
	}

    /// <summary>
    /// ターゲットプレイヤー番号を取得
    /// </summary>
	/// <returns>ターゲットプレイヤー番号</returns>
	public int GetCurrentTargetPlayerId()
	{
		// The fallback is returned but not stored, so targetPlayerId stays 0 until something
		// assigns it.
		if ( targetPlayerId == 0 )
		{
			return GameManager.GetPlayer().playerId;
		}
		
		return targetPlayerId;
	}

    /// <summary>
    /// 必殺技を使用できるか
    /// </summary>
	/// <returns>必殺技を使用できるか</returns>
    public override bool IsActionSkillEnablePoint()
    {
        bool bRet = false;
        // The gauge must equal exactly 100; any other value, including above 100, leaves the skill
        // disabled.
        if (100 == model.skillPoint)
        {
            Skill skill = model.info.GetActionSkill();
            // The action skill also needs its param present, a nonzero skillId, and the model
            // allowing skills.
            if (skill != null && skill.param != null && skill.skillId != 0 && model.IsEnableSkill())
            {
                bRet = true;
            }
        }
        return bRet;
    }
}
}
