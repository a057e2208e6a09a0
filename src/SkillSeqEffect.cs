/*
 * Shows one effect prefab, or one per target, when Init runs. ParentType chooses how: attached to
 * a point of the owner's CharacterBaseView, placed in the world from EffectManager at a position
 * given beforehand through SetPosition or SetAllPosition, or launched as an ultimate between the
 * two parties. Init then sets the effect's layer and turns any child camera on or off. IsFinished
 * decides completion from the base timing rules and, for ultimates, from the EffectCore on the
 * effect. Cancel hides whatever was shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSeqEffect : SkillSequence
	{
		public ParentType type;
		public string effectPath = string.Empty;
		public string bonePath = string.Empty;
		public Vector3 addPosition;
		public int targetSequenceId = -1;

		/// <summary>
		/// Decides whether a Camera under the effect stays active; Init clears it for an ultimate
		/// cast by a non-player actor when BattleId is 6.
		/// </summary>
		private bool isEnableCamra = true;

		public enum ParentType
		{
			CHARA_ROOT,
			CHARA_EMITTER,
			CHARA_HIPS,
			CHARA_PATH,
			SKILL_ACTOR_ROOT,
			/// <summary>
			/// WORLD is pinned to 6, so TARGET_ROOT is 7 and the later members count on from there;
			/// no member has the value 5.
			/// </summary>
			WORLD = 6,
			TARGET_ROOT,
			ULTIMATE_1,
			CHARA_HEAD,
			CHARA_BODY,
			CHARA_HEAD_HIPS,
			CHARA_FACE_HIPS,
			CHARA_ROOT_HIPS,
			CHARA_EMITTER_HIPS,
			CHARA_BODY_HIPS,
			TARGET_ROOT_ALL,
		}

		public bool EnableCamera
		{
			get { return isEnableCamra; }
			set { isEnableCamra = value; }
		}

		/// <summary>
		/// Fallback world position for placed effects, used when no target object was supplied.
		/// </summary>
		Vector3 position;
		GameObject targetObject;
		List<GameObject> targetAllObject;
		[HideInInspector]
		List<GameObject> effectList;
		// 戻し用
		[HideInInspector]
		public GameObject effect;

		/// <summary>
		/// Needed before Init for SKILL_ACTOR_ROOT, WORLD and TARGET_ROOT; a non-null object's
		/// position overrides _pos.
		/// </summary>
		public void SetPosition(Vector3 _pos, GameObject _gameObject)
		{
			position = _pos;
			targetObject = _gameObject;
		}

		/// <summary>
		/// The list is copied, so later changes to the caller's list don't change which targets get
		/// an effect.
		/// </summary>
		public void SetAllPosition(Vector3 _pos, List<GameObject> _gameObjects)
		{
			position = _pos;
			targetAllObject = new List<GameObject>();
			targetAllObject.AddRange(_gameObjects);
		}

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			// The cast throws InvalidCastException if _base is not a SkillSeqEffect.
			SkillSeqEffect copy = (SkillSeqEffect)_base;
			// An empty source path leaves this instance's path unchanged.
			if(!string.IsNullOrEmpty(copy.effectPath)) {
				this.effectPath = string.Copy(copy.effectPath);
			}
			if(!string.IsNullOrEmpty(copy.bonePath)) {
				this.bonePath = string.Copy(copy.bonePath);
			}
			this.addPosition = new Vector3(copy.addPosition.x, copy.addPosition.y, copy.addPosition.z);
			this.type = copy.type;
			// Only the fallback position is copied; the target objects must be set again on the
			// copy.
			this.position = new Vector3(copy.position.x, copy.position.y, copy.position.z);
			this.targetSequenceId = copy.targetSequenceId;
		}

		public override string GetEffectPath()
		{
			return effectPath;
		}

		public override void Cancel()
		{
			// effectを非表示にする
			if(effect != null) {
				effect.SetActive(false);
			}
			if(effectList != null) {
				for(int loop = 0; loop < effectList.Count; ++loop) {
					if(effectList[loop] == null) {
						continue;
					}
					effectList[loop].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Set only by ULTIMATE_1; it makes IsFinished also wait for the effect's EffectCore to
		/// end.
		/// </summary>
		private bool isWaitEffectEnd;

		public override void Init(List<BattleCommand> _commandList)
		{
			// Without a path or an owner nothing is shown and the effect field is left as it was.
			if(string.IsNullOrEmpty(effectPath) || ownerActor == null) {
				return;
			}
			string path = effectPath;

			CharacterBaseView view = ownerActor.view as CharacterBaseView;
			if(view == null) {
				return;
			}

			// エフェクト表示用画面中央のカメラを設置する
			bool effectCamera = true;

			switch(type) {
			case ParentType.CHARA_ROOT:
				effect = view.ShowEffect(CharacterConst.EffectType.ROOT, path, addPosition);
				break;
			case ParentType.CHARA_EMITTER:
				effect = view.ShowEffect(CharacterConst.EffectType.EMITTER, path, addPosition);
				break;
			case ParentType.CHARA_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.HIPS, path, addPosition);
				break;
			case ParentType.CHARA_PATH:
				effect = view.ShowEffect(CharacterConst.EffectType.BONE, path, addPosition, bonePath);
				break;
			case ParentType.CHARA_HEAD:
				effect = view.ShowEffect(CharacterConst.EffectType.HEAD, path, addPosition);
				break;
			case ParentType.CHARA_BODY:
				effect = view.ShowEffect(CharacterConst.EffectType.BODY, path, addPosition);
				break;
			case ParentType.CHARA_HEAD_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.HEAD_HIPS, path, addPosition);
				break;
			case ParentType.CHARA_FACE_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.FACE_HIPS, path, addPosition);
				break;
			case ParentType.CHARA_ROOT_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.ROOT_HIPS, path, addPosition);
				break;
			case ParentType.CHARA_EMITTER_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.EMITTER_HIPS, path, addPosition);
				break;
			case ParentType.CHARA_BODY_HIPS:
				effect = view.ShowEffect(CharacterConst.EffectType.BODY_HIPS, path, addPosition);
				break;
			case ParentType.SKILL_ACTOR_ROOT:
			case ParentType.WORLD:
			case ParentType.TARGET_ROOT:
				effectCamera = false;
				effect = EffectManager.Instance.Get(path);
				if(effect != null) {
					Vector3 pos = position;
					if(targetObject != null) {
						pos = targetObject.transform.position;
					}
					effect.transform.position = pos + addPosition;
					Vector3 me = Vector3.zero;
					if(ownerActor != null) {
						CharacterBaseController controller = ownerActor.controller as CharacterBaseController;
						if(controller != null) {
							me = controller.Position;
						}
					}
						// Z方向にパーティクルの位置に向ける
					Vector3 eulerAngles = Quaternion.LookRotation(effect.transform.position - me).eulerAngles; 
			        eulerAngles.x = 0f;
			        eulerAngles.z = 0f;
			        effect.transform.rotation = Quaternion.Euler(eulerAngles);
				}
				break;
			case ParentType.TARGET_ROOT_ALL:
				effectCamera = false;
				// Entries line up with targetAllObject by index; an entry is null when
				// EffectManager returns null, and Cancel skips those.
				effectList = new List<GameObject>();
				if(targetAllObject != null) {
					for(int loop = 0; loop < targetAllObject.Count; ++loop) {
						effectList.Add(EffectManager.Instance.Get(path));
						if(effectList[loop] != null) {
							Vector3 pos = position;
							if(targetAllObject[loop] != null) {
								pos = targetAllObject[loop].transform.position;
							}
							effectList[loop].transform.position = pos + addPosition;
							Vector3 me = Vector3.zero;
							if(ownerActor != null) {
								CharacterBaseController controller = ownerActor.controller as CharacterBaseController;
								if(controller != null) {
									me = controller.Position;
								}
							}
								// Z方向にパーティクルの位置に向ける
							Vector3 eulerAngles = Quaternion.LookRotation(effectList[loop].transform.position - me).eulerAngles; 
					        eulerAngles.x = 0f;
					        eulerAngles.z = 0f;
					        effectList[loop].transform.rotation = Quaternion.Euler(eulerAngles);
						}
					}
				}
				break;
			case ParentType.ULTIMATE_1:
				CharacterBaseModel ownerModel = null;
				if(ownerActor != null) {
					ownerModel = ownerActor.model as CharacterBaseModel;
				}
				if(ownerModel == null) {
					return;
				}
				// Start and target are the average positions of the owner's party and of the
				// opposing party.
				Vector3 startPos = battleModel.partyManager.GetPartyUnitAverage(ownerModel.partyType);
				Vector3 teragetPos = battleModel.partyManager.GetPartyUnitAverage(CharacterConst.GetTargetType(ownerModel.partyType));

					// 常に待つ
				effect = EffectManager.Instance.Get(path);
				if(effect != null) {
					// When BattleId is 6 and the model is a ConnectBattleModel with a boss, the
					// target height is replaced by the boss's y.
					if(battleModel.BattleId == 6) {
						ConnectBattleModel conModel = battleModel as ConnectBattleModel;
						if(conModel != null) {
							Actor boss = conModel.GetBossActor();
							if(boss != null) {
								CharacterBaseController controller = boss.controller as CharacterBaseController;
								if(controller != null) {
									teragetPos.y = controller.Position.y;
								}
							}
						}
					}

					effect.transform.position = teragetPos + addPosition;
					if(battleModel.BattleId == 6 && !battleModel.partyManager.playerParty.Contains(ownerActor)) {
						isEnableCamra = false;
					}

						// Z方向にパーティクルの位置に向ける
					Vector3 eulerAngles = Quaternion.LookRotation(teragetPos - startPos).eulerAngles; 
			        effect.transform.rotation = Quaternion.Euler(eulerAngles);

					// 必殺技の発動をView側に設定
					battleModel.NotifyExecuteUltimateburst(path, effect.transform.position, effect.transform.rotation);
				}

				// Set even when no effect was obtained; with effect null, IsFinished then uses
				// only the base rules.
				isWaitEffectEnd = true;
				break;
			}

			// TARGET_ROOT_ALL never assigns effect, so the layer and camera handling below does
			// not reach effectList.
			if(effect != null) {

					// エフェクト表示用カメラがある場合
				int effectLayer = LayerMask.NameToLayer("FieldObject");

				if(effectCamera && view != null) {
					// Character-attached effects take the CutIn layer when the view is on it;
					// every other case uses FieldObject.
					if(view.gameObject.layer == LayerMask.NameToLayer("CutIn")) {
						effectLayer = LayerMask.NameToLayer("CutIn");
					}
				}

				effect.gameObject.SetLayerRecursively(effectLayer);

					// カメラのOFF/ON
					var effectCam  = effect.GetComponentInChildren<Camera>(true);
					if(effectCam != null) {
						effectCam.gameObject.SetActive(isEnableCamra);
					}
			}
		}

		/// <summary>
		/// TIME hides and releases the effect once the base time passes. An ultimate also needs
		/// EffectCore to report finish or lifetime disabled. Everything else follows the base rules
		/// alone.
		/// </summary>
		public override bool IsFinished(float _totalDelta)
		{
			if(effect != null) {
				EffectCore eCore = effect.GetComponent<EffectCore>();
				if(finishType == FinishType.TIME) {
					if(base.IsFinished(_totalDelta)) {
						effect.SetActive(false);
						eCore.Release();
						return true;
					}
					return false;
				}
				if(isWaitEffectEnd) {
					if(base.IsFinished(_totalDelta)) {
						if(eCore.isFinish || eCore.isLifetimeDesable) {
							return true;
						}
					}
				}else {
					// 終了時間が指定済みの場合
					if(base.IsFinished(_totalDelta)) {
						return true;
					}
				}
				return false;
			}
			// With no single effect, which includes TARGET_ROOT_ALL, only the base rules apply.
			return base.IsFinished(_totalDelta);
		}

		public override void Run(List<BattleCommand> _commandList)
		{
			base.Run(_commandList);
		}

		public override void Dispose()
		{
		}
	}
}
