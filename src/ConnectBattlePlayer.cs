/*
 * Models one participant of a connected battle: its identity, its party, its actors and their
 * pooled HP, plus the ultimate gauge and automatic actions for a local or NPC player. Actors are
 * kept in a map by id and mirrored into an array that Actors, Update and AutoPlay iterate. Each
 * frame Update advances the state from READY to ON_BATTLE, fills the ultimate gauge and runs actor
 * logic. AutoPlay then decides whether a local or NPC player fires an ultimate burst or an action
 * skill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga 
{
	public class ConnectBattlePlayer {
		private int playerIdField = -1;
		private string nameField = string.Empty;
		private int levelField = 1;
		private int placementField = 0;
		private int iconIdField = -1;
		private int frameIdField = -1;
		/// <summary>
		/// Starts as LOADING or LOADING_READY from the constructor; Update treats every state
		/// ordered below READY as still loading.
		/// </summary>
		private BattleConst.ConnectBattlePlayerState stateField;

		public readonly bool IsLocal;

		protected List<Character> characters = new List<Character>();
		protected Dictionary<string, Actor> actors = new Dictionary<string, Actor>();
		/// <summary>
		/// Array snapshot of the actor map, rebuilt whenever an actor is added; the loops read it
		/// instead of the dictionary.
		/// </summary>
		protected Actor[] actorListCopy = new Actor[0];
		private int maxHp = 1;
		private int currentHp = 0;
		private int totalPower = 0;

		private bool isNpc = false;

		private int usingSkillCount = 0;

#region PLAY_ONLY
		private IEnumerator autoSkillIntervalCoroutime;
		public float autoUltimateCounter = 0f;
		public float autoSkillCounter = 0f;

		/// <summary>
		/// NPC ultimate gauge from 0 to 100, derived by CalcNpcUltimateDelta from the seconds
		/// gathered in ultimateDeltaTime against ultimateInterval.
		/// </summary>
		private SafeValue.SafeInt ultimatePoint = default(SafeValue.SafeInt);
		private SafeValue.SafeFloat ultimateInterval = default(SafeValue.SafeFloat);
		private SafeValue.SafeFloat ultimateDeltaTime = default(SafeValue.SafeFloat);
#endregion

		public ConnectBattlePlayer(
			bool _isLocal,
			int _playerId,
			string _name,
			int _level,
			int _placement,
			int _iconId,
			int _frameId,
			bool _isReady,
			bool _isNpc = false)
		{
			IsLocal = _isLocal;
			playerIdField = _playerId;
			nameField = _name;
			levelField = _level;
			placementField = _placement;
			iconIdField = _iconId;
			frameIdField = _frameId;
			if (_isReady) {
				stateField = BattleConst.ConnectBattlePlayerState.LOADING_READY;
			}
			else {
				stateField = BattleConst.ConnectBattlePlayerState.LOADING;
			}
			isNpc = _isNpc;
			usingSkillCount = 0;
		}

		public int PlayerId
		{
			get { return playerIdField; }
		}
		public string Name
		{
			get { return nameField; }
		}
		public int Level
		{
			get { return levelField; }
		}
		public int Placement
		{
			get { return placementField; }
		}
		public int IconId
		{
			get { return iconIdField; }
		}
		public int IconFrameId
		{
			get { return frameIdField; }
		}
		public Actor[] Actors
		{
			get { return actorListCopy; }
		}
		public int ActorCount
		{
			get {
				if (Actors != null) {
					return Actors.Length;
				}
				
				return 0;
			}
		}
		public int MaxHP 
		{
			get { return maxHp; }
		}
		public int CurrentHP
		{
			get { return currentHp; }
		}
		public int TotalPower 
		{
			get { return totalPower; }
			set 
			{
				totalPower = value;
				// Setting the power also refreshes the time the gauge needs to fill.
				ultimateInterval = CalculateBattle.UltimateburstChageTime();
			}
		}
		public bool IsReady
		{
			get { return stateField == BattleConst.ConnectBattlePlayerState.READY; }
		}
		public bool OnBattle
		{
			get { return stateField == BattleConst.ConnectBattlePlayerState.ON_BATTLE; }
		}
		public BattleConst.ConnectBattlePlayerState State
		{
			get { return stateField; }
		}
		public int UsingSkillCount
		{
			get { return usingSkillCount; }
			set { usingSkillCount = value; }
		}
		public int UltimatePoint 
		{
			get { return ultimatePoint; }
			set { ultimatePoint = value; }
		}
		public List<Character> Party
		{
			get { return characters; }
		}
		public bool IsNpc
		{
			get { return isNpc; }
		}

		public void ChangeState(BattleConst.ConnectBattlePlayerState _state)
		{
			stateField = _state;
		}

		// 編成キャラクターの登録
		public void AddNewCharacter(Character _character)
		{
			if (_character != null) {
				characters.Add(_character);
			}
		}

		// Actorの登録
		public void AddNewActor(string _actorId, Actor _actor)
		{
			// A duplicate id is ignored, so the first actor registered under an id stays.
			if (!actors.ContainsKey(_actorId)) {
				actors[_actorId] = _actor;
				RebuildActorListCopies();
			}
		}

		private void RebuildActorListCopies()
		{
			actorListCopy = new Actor[actors.Count];
			actors.Values.CopyTo(actorListCopy, 0);
		}

		public Actor GetActor(string _actorId)
		{
			if (actors != null) {
				if (actors.ContainsKey(_actorId)) {
					return actors[_actorId];
				}
			}
			return null;
		}

		public void RemoveAllActor()
		{
			for (int i = 0; i < actorListCopy.Length; i++) {
				Actor actor = actorListCopy[i];
				if (actor != null) {
					actor.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Sums max and current HP over actors whose model is a CharacterBaseModel and stores the
		/// totals, returning true only when either total changed; actors at 80/100 and 150/150 give
		/// 230 of 250.
		/// </summary>
		public bool CalcPlayerLife()
		{
			int currentHpTmp = 0;
			int maxHpTmp = 0;

			for (int i = 0; i < actorListCopy.Length; ++i)
			{
				CharacterBaseModel model = actorListCopy[i].model as CharacterBaseModel;
				if(model != null)
				{
					maxHpTmp += model.AffectHP();
					currentHpTmp += (int)model.currentHp;
				}
			}

			if(this.maxHp != maxHpTmp || this.currentHp != currentHpTmp)
			{
				this.maxHp = maxHpTmp;
				this.currentHp = currentHpTmp;
				return true;
			}

			return false;
		}

		public void Update(ConnectBattleModel _model)
		{
			// During the ultimate burst phase the local player's gauge and actor logic are frozen.
			if (IsLocal && _model.currentPhase == BattleConst.QuestBattlePhase.ULTIMATE_BURST) {
				return;
			}

			if (State < BattleConst.ConnectBattlePlayerState.READY) {
				return;
			}

			// READY lasts only until the next Update, which moves the player into ON_BATTLE and
			// then runs the rest of this frame.
			if (State == BattleConst.ConnectBattlePlayerState.READY) {
				stateField = BattleConst.ConnectBattlePlayerState.ON_BATTLE;
			}

			// The local gauge lives in the battle model and an NPC's gauge in this object; other
			// remote players get no gauge here.
			if (IsLocal) {
				_model.AddUltimateDelta(Time.deltaTime);
			}
			else if (IsNpc) {
				CalcNpcUltimateDelta(Time.deltaTime);
			}

			for (int i = 0; i < ActorCount; i++) {
				Actor actor = Actors[i];
				if (actor != null) {
					// Local and NPC actors run their AI and queue the resulting logic on the
					// BattleLogicManager; other players' actors only run their skill logic.
					if (IsLocal || IsNpc) {
						ActorAI logic = actor.CurrentLogic;
						if (logic != null) {
							Singleton<BattleLogicManager>.Instance.AddRange(logic.RunBattleWaveMain());
						}
					}
					else {
						if (actor.skillLogic != null) {
							actor.skillLogic.RunBattleWaveMain();
						}
					}
				}
			}
		}

		private IEnumerator AutoSkillInterval()
		{
			// AutoPlay advances this coroutine by hand through MoveNext, so the counter drops by
			// one frame's delta per AutoPlay call, starting with the call that created it.
			while (autoSkillCounter > 0f) {
				autoSkillCounter -= Time.deltaTime;
				yield return null;
			}
			autoSkillCounter = 0f;
		}

		public void AutoPlay(ConnectBattleController _controller, ConnectBattleModel _model)
		{
			if (IsLocal) {
				if (!_model.autoPlay) {
					return;
				}
				if (_model.currentPhase == BattleConst.QuestBattlePhase.ULTIMATE_BURST) {
					return;
				}
				// A full gauge starts a one-second countdown; the burst itself fires in the block
				// below when the countdown runs out.
				if (autoUltimateCounter == 0f && (int)_model.ultimatePoint >= 100) {
					_controller.AutoUltimateMode();
					autoUltimateCounter = 1f;
				}
			}
			else if (IsNpc) {
				if (autoUltimateCounter == 0f && (int)ultimatePoint >= 100) {
					autoUltimateCounter = 1f;
				}
			}
			else {
				return;
			}

			if (autoUltimateCounter > 0f) {
				autoUltimateCounter -= Time.deltaTime;
				if (autoUltimateCounter <= 0f) {
					_controller.AutoUltimateBurst(this);
					autoUltimateCounter = 0f;
				}
			}
			else if (autoSkillCounter <= 0f) {
				// Picks the first enabled actor whose skill points are full, whose action skill is
				// enabled and that has no charge pending. It sends that actor's skill and starts a
				// one-second pause before the next automatic skill.
				for (int i = 0; i < ActorCount; i++) {
					Actor actor = Actors[i];
					if (actor == null) {
						continue;
					}
					if (!actor.controller.IsEnable()) {
						continue;
					}

					CharacterBaseModel model = actor.model as CharacterBaseModel;
					if (model == null) {
						continue;
					}
					if (model.IsActionSkillPointFull() && model.IsActionSkillEnable && model.ChargeSkillCount == 0) {
						Skill skill = model.info.GetActionSkill();
						if (skill == null) {
							continue;
						}
						_controller.GlobalNotifySkillCreate(model.actorId, skill);
						autoSkillIntervalCoroutime = AutoSkillInterval();
						autoSkillCounter = 1f;
						break;
					}
				}
			}
			
			if (autoSkillIntervalCoroutime != null) {
				bool isContinue = autoSkillIntervalCoroutime.MoveNext();
				if (!isContinue) {
					autoSkillIntervalCoroutime = null;
				}
			}
		}

		public void ResetNpcUltimatePoint()
		{
			ultimatePoint = 0;
			ultimateDeltaTime = 0f;
		}

		public void SetNpcUltimatePoint()
		{
			// Turns the current point back into seconds and adds them to the accumulator: with a
			// 20 s interval and a point of 40 this adds 8 s, which from a zero accumulator
			// recomputes 40.
			CalcNpcUltimateDelta((float)ultimateInterval / 100f * (int)ultimatePoint);
		}

		private void CalcNpcUltimateDelta(float _deltaTime)
		{
			ultimateDeltaTime += _deltaTime;
			// Clamping the accumulator at the interval stops the gauge at 100; 5 s gathered
			// against a 20 s interval gives a point of 25.
			if (ultimateInterval <= ultimateDeltaTime) {
				ultimateDeltaTime = ultimateInterval;
			}

			int point = (int)((ultimateDeltaTime / ultimateInterval) * 100);
			if (100 <= point) {
				point = 100;
			}
			else if (point <= 0) {
				point = 0;
			}
			if (ultimatePoint != point) {
				ultimatePoint = point;
			}
		}
	}
}
