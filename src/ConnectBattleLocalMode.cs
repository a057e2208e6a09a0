/*
 * Simulates boss transformation and break-gauge events locally by building notification packets
 * and handing them to ConnectBattleMain.ReceiveNotification as if a server had sent them.
 * Initialize must run before any event fires. Queued transformation packets are released one at a
 * time when the boss HP crosses a threshold. The break point counts down on player hits, turns
 * negative, counts back up on boss attacks, then refills and opens a seven-second break-out
 * window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Saga
{
	public class ConnectBattleLocalMode :MonoBehaviour, CharacterBaseModel.IChangeParamListener, NotifyHandler.INotifyListener
	{
		private ConnectBattleMain mainClass;
		/// <summary>
		/// Prebuilt transformation packets, released in insertion order.
		/// </summary>
		private Queue<PacketMessage> bossTransDataList = new Queue<PacketMessage>();
		public bool isBreakOut;

		public SafeValue.SafeInt resetBreakCount = 3;
		public SafeValue.SafeInt startBreakCount = 20;
		/// <summary>
		/// Positive means hits left before a break, and negative means boss attacks left before it
		/// resets. At zero, which it starts as until ResetBreakPoint runs, both attack handlers
		/// return early.
		/// </summary>
		public SafeValue.SafeInt currentbreakPoint = 0;

		/// <summary>
		/// Thresholds indexed by transformation step. It must be set before NotifyChangeHp runs,
		/// since that method iterates it.
		/// </summary>
		private List<int> transHp;

		/// <summary>
		/// Highest step reached so far. It only ever increases.
		/// </summary>
		public int BossTransStep = 0;

		public void Initialize( ConnectBattleMain main)
		{
			mainClass = main;
		}
		

		
		//-------------------------------------------------------
		// 以下bossトランスor破壊コード
		//-------------------------------------------------------
		
		//bossのトランスデータを設定
		public void SetBossTransHp(List<int> transHp)
		{
			this.transHp = transHp;
		}

		public void SetBossTransData(List<object> list)
		{
			foreach(object param in list)
			{
				var item = param as  Dictionary<string, object>;
				// Each entry becomes one packet marked state 1 and OK, so the receiver handles it
				// like a successful server notification.
				PacketMessage message = PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_BOSS_TRANS_NOTIFICATION, item);
				message.StateCode = 1;
				message.IsStateOK = true;
				bossTransDataList.Enqueue(message);
			}
		}

		public void SetBossBreakData(int startBreakCount, int resetBreakCount)
		{
			this.startBreakCount = startBreakCount;
			this.resetBreakCount = resetBreakCount;
		}


		public void ResetBreakPoint()
		{
			// Refills the countdown and cancels a running break-out window.
			currentbreakPoint = startBreakCount;
			StopAllCoroutines();
			isBreakOut = false;
		}

		public void OnDestroy()
		{
			StopAllCoroutines();

		}


		private IEnumerator StartBreakOut()
		{
			isBreakOut = true;

			yield return new WaitForSeconds(7f);

			isBreakOut = false;
		}

		public void OnBossDown()
		{
			// Guard so Dequeue is never called on an empty queue; extra threshold crossings after
			// the queue runs out do nothing.
			if(bossTransDataList.Count > 0)
			{
				SendTransNotification();
			}
		}


		

		public void OnAttackToBoss(string bossActorID, int attackPlayerID)
		{
			if(currentbreakPoint <= 0)
			{
				return;
			}

			// Hits landing during the break-out window do not count.
			if(isBreakOut)
			{
				return;
			}


			// With start 20 and reset 3, the 20th hit sends break_point 0, then the value becomes
			// -3, so three boss attacks are needed.
			currentbreakPoint --;
			SendBreakNotification(bossActorID, attackPlayerID);
			if(currentbreakPoint == 0)
			{
				// If resetBreakCount is 0 this stays 0, and both attack handlers then return
				// early.
				currentbreakPoint = -resetBreakCount;
			}
		}

		public void OnAttackFromBoss(string bossActorID)
		{

			if(currentbreakPoint >= 0)
			{
				return;
			}

			currentbreakPoint ++;
			// On reaching 0 it refills to startBreakCount and notifies with that refilled value
			// and no breaker id.
			if(currentbreakPoint == 0)
			{
				currentbreakPoint = startBreakCount;
				SendBreakNotification(bossActorID, 0);
				StartCoroutine(StartBreakOut());
			}
		}
		
		void SendTransNotification()
		{
			var packet = bossTransDataList.Dequeue();
			mainClass.ReceiveNotification(packet);
		}

		void SendBreakNotification(string actorID, int breakerPlayerID)
		{
			var param = new Dictionary<string,object>();
			param.Add("break_point", currentbreakPoint.value);
			// An empty actor id or a non-positive player id leaves its key out of the packet.
			if(!string.IsNullOrEmpty(actorID))
			{
				param.Add("actor_id", actorID);
			}

			if(breakerPlayerID > 0)
			{
				param.Add("breaker_player_id", breakerPlayerID);
			}
			
			PacketMessage message = PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_BREAK_NOTIFICATION,param);
			message.StateCode = 1;
			message.IsStateOK = true;
			mainClass.ReceiveNotification(message);
			
		}

		#region IChangeParamListener
		
		void CharacterBaseModel.IChangeParamListener.NotifyChangeHp( int _max, int _current, int _result, bool _isInstantly )
		{
			int step = 0;
			// Keeps the last index whose threshold is at or above the new HP. For thresholds
			// [100000, 60000, 30000] and HP 50000, indices 0 and 1 match, so step = 1.
			for(int i = 0; i < transHp.Count; i++)
			{
				if(_result <= transHp[i])
				{
					step = i;
				}
			}

			// Index 0 never triggers, because the step starts at 0. A jump of two steps in one
			// change dequeues only one packet.
			if(step > BossTransStep)
			{
				BossTransStep = step;
				OnBossDown();
			}
		}

		/// <summary>
		/// The remaining listener callbacks are intentionally empty.
		/// </summary>
		void CharacterBaseModel.IChangeParamListener.NotifyPartyType( CharacterConst.PartyType type ){}
		void CharacterBaseModel.IChangeParamListener.NotifyUpdatePosition( Vector3 _position ){}
		void CharacterBaseModel.IChangeParamListener.NotifyLookAt( Vector3 _position ){}
		void CharacterBaseModel.IChangeParamListener.NotifySlerpLookAt( Vector3 _position ){}
		void CharacterBaseModel.IChangeParamListener.NotifyStartMove( Vector3 _position, bool _isDust ){}
		void CharacterBaseModel.IChangeParamListener.NotifyStartAnimation(){}
		void CharacterBaseModel.IChangeParamListener.NotifyStartAnimationIdle(){}
		void CharacterBaseModel.IChangeParamListener.NotifyShowEffectEmitter( string _effectPath ){}
		void CharacterBaseModel.IChangeParamListener.NotifyShowEffectRoot( string _effectPath ){}
		void CharacterBaseModel.IChangeParamListener.NotifyAttack( Vector3 _position ){}
		
		void CharacterBaseModel.IChangeParamListener.NotifyDamage( string _effectPath, int _value, BattleConst.AttackType _attackType, bool _isCritical, BattleConst.Element _element, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter )
		{
		}
		void CharacterBaseModel.IChangeParamListener.NotifyHeal( HealInformation heal ){}
		void CharacterBaseModel.IChangeParamListener.NotifyDefeat(){}
		void CharacterBaseModel.IChangeParamListener.NotifyInitDefeat(){}
		void CharacterBaseModel.IChangeParamListener.NotifyRevive(){}
		void CharacterBaseModel.IChangeParamListener.NotifyScale( float _scale ){}
		void CharacterBaseModel.IChangeParamListener.NotifyShowText( BattleConst.DamageTextType _type, string _text ){}
		void CharacterBaseModel.IChangeParamListener.NotifyChangeSkillPoint( int _max, int _current ){}
		void CharacterBaseModel.IChangeParamListener.NotifyEnableSkill( bool isEnable, bool isSkillGuageMax ){}
		void CharacterBaseModel.IChangeParamListener.NotifyEnableSkillGuage( bool isEnable ){}
		void CharacterBaseModel.IChangeParamListener.NotifyDefeatEnemy(){}
		void CharacterBaseModel.IChangeParamListener.NotifyRemoveStatusAilment( Ailment _ailment ){}
		void CharacterBaseModel.IChangeParamListener.NotifyAddStatusAilment( Ailment _ailment ){}
		void CharacterBaseModel.IChangeParamListener.NotifyAddStatusEffect( CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type ){}
		void CharacterBaseModel.IChangeParamListener.NotifyRemoveStatusEffect( CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type ){}
		void CharacterBaseModel.IChangeParamListener.NotifyUpdateChargeSkillGuage( float _rate ){}
		

		#endregion // IChangeParamListener
	}
}
