/*
 * Runs the ultimate burst sequence as a phase machine. SetNextPhase runs each phase's init at
 * once, and Run does the ongoing work of the cut-in and attack phases. Callers first call Init,
 * then SetUltimateburstId to pick the skill and gather the main actor plus allies sharing it, then
 * SetNextPhase(ULTIMATEBURST_START). The cut-in pauses the battle, moves actors and effects 1000
 * units below the field, and plays a camera path whose events place allies and finally start the
 * effect phase. That phase builds the skill AI, which Run advances until END restores the UI and
 * posts a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Saga.Tutorials;
using UnityEngine;

namespace Saga
{
	public class UltimateburstController : IScheduler, IDisposable
	{

		/// <summary>
		/// Builds the prefab path for an ultimate's effect from its id; for example, 12 gives a
		/// path ending in EF_Battle_12.
		/// </summary>
		public static string GetEffectPath(int _ultimateId)
		{
			return "Additional/Effects/Battle/UltimateBurst/Prefab/EF_Battle_" + _ultimateId;
		}

		/// <summary>
		/// currentPhase selects what Run does; nextPhase is only the target handed to ChangePhase.
		/// </summary>
		private Phase currentPhase;
		private Phase nextPhase;

		public BattleConst.QuestBattlePhase preGamePhase;

		public int ultimateId { get; private set; }

		public string mainActorId { get; private set; }
		public int mainCharaId { get; private set; }

		/// <summary>
		/// Sum of totalPower over the allies gathered by SetUltimateburstCharaIds.
		/// </summary>
		public int ultimateTotalParamater { get; private set; }

		public BattleModel model;
		/// <summary>
		/// Skill instances keyed by ultimate skill id, one per id, filled by AddSkillData.
		/// </summary>
		Dictionary<int, Skill> skills = new Dictionary<int, Skill>();

		/// <summary>
		/// Burst participants: index 0 holds the main actor, followed by allies sharing ultimateId.
		/// </summary>
		private List<CharacterBaseController> charaIds;

		ActorAI effectLogic;

		Camera burstCamera;
		GameObject burstCameraTarget;
		CameraPathAnimator burstCameraPathAnimator;
		Vector3 partyAreaPos = Vector3.zero;
		/// <summary>
		/// The fast, auto and ultimate buttons, hidden during the cut-in and shown again at the
		/// end.
		/// </summary>
		GameObject[] buttons = new GameObject[3];

		GameObject partyArea;
		GameObject damageArea;
		GameObject burstNameBase;
		UnityEngine.UI.Text burstName;
		GameObject lockDescription;
		GameObject burstEffect;

		/// <summary>
		/// Time since the burst name appeared; Run hides the name after 3 seconds.
		/// </summary>
		float burstNameTimer = 0;

		/// <summary>
		/// Caches scene objects by hierarchy path. GetComponent is called directly on the name
		/// text, camera path and burst camera lookups, so those objects must exist. Only player
		/// ultimates are preloaded here.
		/// </summary>
		public void Init(BattleModel _model)
		{
			model = _model;
			mainActorId = null;

			damageArea = GameObject.Find("UIRoot/DamageArea");
			buttons[0] = GameObject.Find("UIRoot/ButtonFast");
			buttons[1] = GameObject.Find("UIRoot/ButtonAuto");
			buttons[2] = GameObject.Find("UIRoot/UIUltimateButton");
			partyArea = GameObject.Find("UIRoot/PartyArea");
			burstNameBase = GameObject.Find("UIRoot/BurstName");
			burstName = GameObject.Find("UIRoot/BurstName/Name").GetComponent<UnityEngine.UI.Text>();
			lockDescription = GameObject.Find("UIRoot/UIPopupRoot/LockedDescription");

			if (burstNameBase != null) burstNameBase.SetActive(false);

			burstCameraPathAnimator = GameObject.Find("UltimateBurst").GetComponent<CameraPathAnimator>();
			burstCameraTarget = GameObject.Find("BurstCameraTarget");
			burstCamera = GameObject.Find("BurstCamera").GetComponent<Camera>();
			burstCamera.gameObject.SetActive(false);
			AddSkillData(CharacterConst.PartyType.PLAYER);
		}

		public void AddSkillData(CharacterConst.PartyType _type)
		{
			Actor actor = null;
			// Enemy ultimates can be added by a separate call with ENEMY.
			List<Actor> dataList = (_type == CharacterConst.PartyType.PLAYER) ? model.partyManager.playerParty : model.partyManager.enemyParty;

			for (int i = 0; i < dataList.Count; ++i)
			{
				actor = dataList[i];

				if (actor == null)
					continue;

				var charaModel = actor.model as CharacterBaseModel;
				var skillId = charaModel.info.ultimeteSkillId;
				if (skillId == 0)
					continue;

				// Duplicate ids keep the first Skill, so members sharing an ultimate share one
				// level-1 instance.
				if (!skills.ContainsKey(skillId))
				{
					var skill = new Skill();
					skill.SkillUpdate(skillId, 1, SkillConst.Type.TYPE_ULTIMATE);
					skills[skillId] = skill;
				}
			}
		}

		public void Dispose()
		{
			skills.Clear();
			if (charaIds != null)
			{
				charaIds.Clear();
				charaIds = null;
			}
			Singleton<Scheduler>.Instance.RemoveScheduler(this);
			Singleton<Scheduler>.Instance.RemoveUpdate();
		}

		/// <summary>
		/// Each init may itself call SetNextPhase, so phases can chain within one call.
		/// currentPhase takes nextPhase after the init returns, and because nested calls update
		/// nextPhase, it ends on the last phase requested. For example, START leads to CUTIN,
		/// leaving currentPhase at CUTIN. ATTACK has no init and only sets currentPhase.
		/// </summary>
		private void ChangePhase()
		{
			switch (nextPhase)
			{
				case Phase.ULTIMATEBURST_START:
					InitUltimateburstStart();
					break;
				case Phase.ULTIMATEBURST_CUTIN:
					InitUltimateburstCutIn();
					break;
				case Phase.ULTIMATEBURST_EFFECT:
					InitUltimateburstEffect();
					break;
				case Phase.ULTIMATEBURST_END:
					InitUltimateburstEnd();
					break;
			}
			currentPhase = nextPhase;
		}

		public void Run()
		{
			switch (currentPhase)
			{
				case Phase.ULTIMATEBURST_CUTIN:
					{
						// Puts back on the FieldObjectMask layer any participant life canvas that
						// has left it, skipping those already on it.
						var layer = LayerMask.NameToLayer("FieldObjectMask");
						for (var i = 0; i < charaIds.Count; i++)
						{
							if (charaIds[i].view.LifeCanvas.gameObject.layer == layer)
								continue;
							charaIds[i].view.LifeCanvas.gameObject.SetLayerRecursively(layer);
						}
					}
					break;
				case Phase.ULTIMATEBURST_ATTACK:
					// Feeds the skill AI's next output to the logic manager; effectLogic was
					// created as a BattleSkillAI in InitUltimateburstEffect.
					Singleton<BattleLogicManager>.Instance.AddRange(effectLogic.RunBattleWaveMain());
					BattleSkillAI ai = effectLogic as BattleSkillAI;
					if (ai.IsComplete())
					{
						SetNextPhase(Phase.ULTIMATEBURST_END);
					}

					burstNameTimer += Time.deltaTime;
					if (burstNameTimer >= 3.0f)
					{
						if (burstNameBase != null)
						{
							burstNameBase.SetActive(false);
						}
					}
					break;
				case Phase.ULTIMATEBURST_EFFECT:
					break;
			}
		}

		public void SetNextPhase(Phase _phase)
		{
			nextPhase = _phase;
			ChangePhase();
		}

		void InitUltimateburstStart()
		{
			Singleton<Scheduler>.Instance.AddScheduler(this);
			SetNextPhase(Phase.ULTIMATEBURST_CUTIN);
		}

		/// <summary>
		/// Jumps to END if the main actor is missing or defeated, or if no enemy is active.
		/// Otherwise it marks the participants to ignore SKILL-level pause and cancels their
		/// running skill AIs before pausing the model.
		/// </summary>
		void InitUltimateburstCutIn()
		{
			var actor = model.FindActor(charaIds[0].ActorId);

			if (actor == null)
			{
				SetNextPhase(Phase.ULTIMATEBURST_END);
				return;
			}
			var logicModel = actor.model as CharacterBaseModel;
			if (logicModel.IsDefeat())
			{
				SetNextPhase(Phase.ULTIMATEBURST_END);
				return;
			}
			if (model.GetActiveCount(CharacterConst.PartyType.ENEMY) <= 0)
			{
				SetNextPhase(Phase.ULTIMATEBURST_END);
				return;
			}
			for (int i = 0; i < charaIds.Count; ++i)
			{
				var chara = model.FindActor(charaIds[i].ActorId);
				if (chara != null)
				{
					chara.SetIgnorePause(Actor.PauseLevel.SKILL);

					var ai = chara.CurrentLogic as BattleSkillAI;
					if (ai != null)
					{
						ai.Cancel();
					}
				}
			}
			model.Pause(Actor.PauseLevel.SKILL);

			burstCamera.gameObject.SetActive(true);
			var logicView = actor.view as CharacterBaseView;
			logicView.HideLife();
			logicView.BackupCharacterLocation();
			// Moves the main actor 1000 units down, where the camera path, its target and the
			// burst effect are also placed, away from the field.
			logicView.transform.position = new Vector3(0, logicView.transform.position.y - 1000, 0);
			logicView.transform.rotation = Quaternion.identity;

			logicView.SetAilmentEffectLayer(LayerMask.NameToLayer("FieldObjectMask"));
			logicView.LifeCanvas.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObjectMask"));

			logicModel.SetAnimation(CharacterConst.CharacterState.BURST);

			// The camera target sits at -998.5, 1.5 above the -1000 base used for the path and the
			// effect.
			var pos = new Vector3(0, -998.5f, 0);
			burstCameraTarget.transform.position = pos;
			burstCameraPathAnimator.gameObject.transform.position = new Vector3(0, -1000);

			// Both handlers are removed again in NotifyUltimateBurstFinished.
			burstCameraPathAnimator.AnimationFinishedEvent += NotifyUltimateBurstFinished;
			burstCameraPathAnimator.AnimationCustomEvent += NotifyUltimateBurstEvent;
			burstCameraPathAnimator.Play();

			{
				var obj = Singleton<EffectManager>.Instance.Get("Additional/Effects/Battle/UltimateBurst/Prefab/EF_BurstName");
				if (obj != null)
				{
					var canvas = obj.GetComponent<Canvas>();
					if (canvas != null)
					{
						canvas.worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
					}
					obj.SetActive(true);
				}
			}

			burstEffect = Singleton<EffectManager>.Instance.Get("Additional/Effects/Battle/UltimateBurst/Prefab/EF_Ultimateburst");
			if (burstEffect != null)
			{
				// Up to 5 Tri_Chara slots: slot i shows participant i's standing material when
				// that participant exists, and is cleared and hidden otherwise. When BattleId is 6
				// or quality is low, all slots are hidden.
				for (int i = 0; i < 5; ++i)
				{
					var effectCharacter = burstEffect.transform.FindChild("Tri_Chara_" + i);
					if (effectCharacter != null)
					{
						if (model.BattleId == 6 || PerformanceSetting.IsLowQuality())
						{
							effectCharacter.gameObject.SetActive(false);
						}
						else
						{
							var obj = effectCharacter.gameObject;
							var renderer = obj.GetComponent<Renderer>();
							if (i < charaIds.Count)
							{
								var character = charaIds[i].model.info;
								Character.CreateStandingMaterial(character.characterId, character.DisplayLevel, null, renderer.material);
								obj.SetActive(true);
							}
							else
							{
								renderer.material.SetTexture(Shader.PropertyToID("_MainTex"), null);
								renderer.material.SetTexture(Shader.PropertyToID("_MaskTex"), null);
								obj.SetActive(false);
							}
						}
					}
				}
				burstEffect.transform.position = new Vector3(0, -1000);
				burstEffect.SetActive(true);
				burstEffect.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
			}

			// ボタン系をオフ
			for (int i = 0; i < 3; i++)
			{
				if(buttons[i] != null)
				{
					buttons[i].SetActive(false);
				}
			}

			// The position is saved so InitUltimateburstEnd can move the party area back from y =
			// 2000.
			partyAreaPos = partyArea.transform.position;
			partyArea.transform.position = new Vector3(0, 2000);
			damageArea.SetActive(false);

			if(lockDescription != null)
				lockDescription.SetActive(false);

			SoundPlayer.Instance.PlayCharacterVoice(logicModel.info.characterId, CharacterConst.VoiceType.BURST, false);
		}

		/// <summary>
		/// Shows damage again and builds and starts the skill AI for the main participant. It
		/// scales the combo by the enabled party members with the same ultimate, then swaps the
		/// burst effect for the name banner and enters ATTACK.
		/// </summary>
		void InitUltimateburstEffect()
		{
			damageArea.SetActive(true);
			if (model.GetActiveCount(CharacterConst.PartyType.ENEMY) <= 0)
			{
				SetNextPhase(Phase.ULTIMATEBURST_END);
				return;
			}
			if (!skills.ContainsKey(ultimateId))
			{
				return;
			}
			Skill skill = skills[ultimateId];
			if (skill == null || skill.param == null)
			{
				SetNextPhase(Phase.ULTIMATEBURST_END);
				return;
			}
			Actor actor1 = model.FindActor(this.charaIds[0].model.actorId);
			BattleSkillAI battleSkillAI = new BattleSkillAI(this.model, actor1, skill, true);
			this.effectLogic = battleSkillAI;
			Singleton<BattleLogicManager>.Instance.AddRange(this.effectLogic.RunBattleWaveMain());

			int aliveNum = 0;
			foreach (var i in this.model.partyManager.playerParty)
			{
				if (!i.controller.IsEnable()) continue;
				var memberController = i.controller as CharacterBaseController;
				memberController.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
				if (memberController.model.info.ultimeteSkillId == ultimateId) aliveNum++;
			}
			// The multiplier is 1 plus a tenth per enabled member sharing the ultimate, main actor
			// included, when there is more than one: three members give 1.3, one gives 1.0.
			if (aliveNum > 1) battleSkillAI.SetUltimateCombo(1.0f + ((float)aliveNum / 10f));
			else battleSkillAI.SetUltimateCombo(1.0f);

			if (this.burstEffect != null) this.burstEffect.SetActive(false);
			if (this.burstNameBase != null)
			{
				this.burstName.text = skill.skillName;
				this.burstNameBase.SetActive(true);
			}
			burstNameTimer = 0;
			SetNextPhase(Phase.ULTIMATEBURST_ATTACK);
		}

		/// <summary>
		/// Restores the buttons and party area, leaves the scheduler, and posts
		/// GlobalNotifyUltimateburstEnd with preGamePhase as its only argument.
		/// </summary>
		void InitUltimateburstEnd()
		{
			if (this.burstNameBase != null) this.burstNameBase.SetActive(false);

			// ボタン系オン
			for (int i = 0; i < 3; i++)
			{
				if(buttons[i] != null)
				{
					buttons[i].SetActive(true);
				}
			}
			if (this.partyArea != null)
				this.partyArea.transform.position = this.partyAreaPos; 

			Singleton<Scheduler>.Instance.RemoveScheduler(this);
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyUltimateburstEnd", new object[] { preGamePhase });
		}

		// ウルトのキャラ引いてくる
		public void SetUltimateburstCharaIds(string _mainActorId)
		{
			mainActorId = _mainActorId;
			// ultimateTotalParamater is reset on each call and excludes the main actor.
			ultimateTotalParamater = 0;
			charaIds = new List<CharacterBaseController>();

			var mainActor = model.FindActor(_mainActorId);
			var mainActorModel = mainActor.controller as CharacterBaseController;
			{
				if (mainActorModel != null)
					charaIds.Add(mainActorModel);
			}
			// The main actor's party decides whether allies come from the player list or the enemy
			// list.
			List<Actor> dataList = model.partyManager.playerParty;
			if (mainActorModel.model.partyType == CharacterConst.PartyType.ENEMY)
				dataList = model.partyManager.enemyParty;
			string actorId = null;
			for (int i = 0; i < dataList.Count; ++i)
			{
				actorId = dataList[i].ActorId;
				// Allies join only if they can use skills and their ultimate matches ultimateId.
				if (actorId.Equals(_mainActorId)) continue;

				var otherActor = model.FindActor(actorId);
				var otherActorModel = otherActor.controller as CharacterBaseController;
				if (!otherActorModel.model.IsEnableSkill()) continue;
				if (ultimateId == otherActorModel.model.info.ultimeteSkillId)
				{
					charaIds.Add(otherActorModel);
					ultimateTotalParamater += otherActorModel.model.info.totalPower;
				}
			}
		}

		/// <summary>
		/// Returns the participants' model ids in charaIds order, main actor first; charaIds must
		/// already be built.
		/// </summary>
		public List<int> GetUltimateburstCharaIds()
		{
			List<int> ids = new List<int>();
			{
				CharacterBaseController chara;
				for (var i = 0; i < charaIds.Count; i++)
				{
					chara = charaIds[i];
					ids.Add(chara.model.id);
				}
			}
			return ids;
		}

		public void SetUltimateburstId(int _ultimateId, int _characterId, string _actorId)
		{
			// ultimateId is stored before the participants are gathered, because the gathering
			// compares against it.
			ultimateId = _ultimateId;
			mainCharaId = _characterId;
			SetUltimateburstCharaIds(_actorId);
		}

		/// <summary>
		/// Runs when the camera path finishes or sends end. It stops the path, unsubscribes, hides
		/// the burst camera, and returns participants to their saved positions, idle animation and
		/// FieldObject layer. It then resumes the model and enters EFFECT.
		/// </summary>
		void NotifyUltimateBurstFinished()
		{
			burstCameraPathAnimator.Stop();
			burstCameraPathAnimator.AnimationFinishedEvent -= NotifyUltimateBurstFinished;
			burstCameraPathAnimator.AnimationCustomEvent -= NotifyUltimateBurstEvent;
			burstCamera.gameObject.SetActive(false);

			for (int i = 0; i < charaIds.Count; ++i)
			{
				var view = charaIds[i].view;
				view.RestoreCharacterLocation();
				charaIds[i].model.SetAnimationIdle();
				charaIds[i].view.SetAilmentEffectLayer(LayerMask.NameToLayer("FieldObject"));
				charaIds[i].view.LifeCanvas.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
			}
			model.Resume(Actor.PauseLevel.SKILL);

			SetNextPhase(Phase.ULTIMATEBURST_EFFECT);

			// チュートリアルでの考慮
			if (Tutorial.isAvailable)
			{
				var plAct = model.FindActor(string.Empty);
				if (plAct != null && plAct.model == null)
				{
					var pLogi = plAct.view as CharacterBaseView;
					pLogi.EnableAnimation(true);
				}
			}
		}

		/// <summary>
		/// Custom path events are either end or a participant index as text.
		/// </summary>
		void NotifyUltimateBurstEvent(string _value)
		{
			if (_value.Equals("end"))
			{
				NotifyUltimateBurstFinished();
			}
			else
			{
				int index = Extensions.ToInt(_value);
				if (index < charaIds.Count)
				{
					charaIds[index].view.BackupCharacterLocation();
					// Integer division groups indices by three. x is 1.8 for indices 0 to 2 and
					// 3.6 for 3 to 5, negated for even indices, and z goes from -0.5 to -1.0.
					// Index 1 gives (1.8, -0.5); index 4 gives (-3.6, -1.0).
					float x = 1.8f + 1.8f * (index / 3);
					if (index % 2 == 0)
						x *= -1f;
					float z = -0.5f - 0.5f * (index / 3);
					charaIds[index].view.transform.position = new Vector3(x, charaIds[index].view.transform.position.y - 1000, z);
					charaIds[index].view.transform.rotation = Quaternion.identity;
					charaIds[index].model.SetAnimation(CharacterConst.CharacterState.BURST);
					charaIds[index].view.SetAilmentEffectLayer(LayerMask.NameToLayer("FieldObjectMask"));
					charaIds[index].view.LifeCanvas.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObjectMask"));

					GameObject obj = Singleton<EffectManager>.Instance.Get("Additional/Effects/Battle/UltimateBurst/Prefab/EF_Burst");
					if (obj != null)
					{
						obj.transform.position = new Vector3(x, -1000, z);
						obj.SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// Phases advance START, CUTIN, EFFECT, ATTACK, END; checks in CUTIN and EFFECT can jump
		/// straight to END.
		/// </summary>
		public enum Phase
		{
			NONE,
			ULTIMATEBURST_START,
			ULTIMATEBURST_CUTIN,
			ULTIMATEBURST_EFFECT,
			ULTIMATEBURST_ATTACK,
			ULTIMATEBURST_END
		}
	}
}
