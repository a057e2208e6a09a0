/*
 * Scripts the grand arena intro and wave camera on top of BattleCameraController.
 * RunBattleStartCamera is a coroutine that frames the player side, then the rival side, then the
 * arena; a CameraMove end callback advances workSeq at each stage, while isSkip is polled every
 * frame. A touch sets isSkip, and StopBattleStartCamera then jumps straight to the final framing.
 * Both paths restore the header UI and set IsFinished. WaveInit moves the target to each wave, and
 * base centering is allowed only after that move ends.
 */
using UnityEngine;
using System.Collections;
using Saga;

namespace Saga
{

	public class GrandArenaCameraController : BattleCameraController
	{

		/// <summary>
		/// カメラシーケンス
		/// </summary>
		CAMERAWORKSEQ workSeq;

		/// <summary>
		/// Stages advance only from CameraMove end callbacks; END is set by WaveInit's move and
		/// gates MoveCameraCenter.
		/// </summary>
		private enum CAMERAWORKSEQ
		{
			PLAYER = 0,
			RIVAL,
			ARENA,
			MOVE,
			END,
		}

		/// <summary>
		/// Target position captured at intro start; WaveInit keeps its y and z.
		/// </summary>
		UnityEngine.Vector3 defaultPosition;

		public override void Init( BattleModel _model ) 
		{
			base.Init(_model);
		}
		
		bool isSkip = false;

		/// <summary>
		/// UIカメラ外に表示物があるので
		/// ここからカメラが動いているかわかる用に取得
		/// </summary>
		GameObject fightEffect;
		GameObject playerName;
		GameObject rivalName;

		public void SetUIData(Transform uiRoot)
		{
			if (uiRoot != null)
			{
				fightEffect = uiRoot.Find("Arenabattlefight").gameObject;
				playerName = uiRoot.Find("PlayerName").gameObject;
				rivalName = uiRoot.Find("RivalName").gameObject;
			}
		}
		
		private void StopBattleStartCamera()
		{
			if (playerName != null)
				playerName.SetActive(false);
			if (rivalName != null)
				rivalName.SetActive(false);
			if (fightEffect != null)
				fightEffect.SetActive(false);
			
			GameObject pauseButton = GameObject.Find ("UIRoot/HeaderArea/ButtonPause");
			if (pauseButton != null)
				pauseButton.SetActive(true);	
			
			GameObject teamIcons = GameObject.Find ("UIRoot/HeaderArea/GrandArenaBattleTeamIcons");
			if (teamIcons != null)
				teamIcons.SetActive(true);	
			
			
			// Same framing as the end of the arena stage: pitch 5, yaw 0, target 1 up and 5 back
			// from wave 0's position.
			UnityEngine.Vector3 movePos;
			view.Angle = new UnityEngine.Vector2 (5, 0);
			movePos = model.GetWavePosition (0) + new UnityEngine.Vector3 (0, 1, -5);
			view.SetLookTargetPosition (movePos);
			
			IsFinished = true;
		}

		public bool IsFinished = false;

		public override IEnumerator RunBattleStartCamera()
		{
			isSkip = false;

			defaultPosition = view.GetLookTargetPosition();
			
			if (playerName != null)
				playerName.SetActive(true);
			
			// View は X, Y を入力した時に逆に見えるため逆に入れてある
			view.Angle = new Vector2 (-3, 270);
			view.SetLookTargetPosition (new Vector3 (-22.5f, 0.95f, -1.1f));

			UnityEngine.Vector3 moveTo = new UnityEngine.Vector3 (-22.5f, 0.95f, -0.1f);

			view.CameraMove (moveTo, 1.5f, "linear", () => {
				workSeq = CAMERAWORKSEQ.RIVAL;
			});
			
			// Waits frame by frame until the move callback changes workSeq; a skip ends the
			// coroutine here.
			while(workSeq == CAMERAWORKSEQ.PLAYER)
			{
				if (isSkip)
				{
					// スキップしたら直接パースごと移動
					StopBattleStartCamera();
					yield break;
				}
				yield return null;
			}

			if (playerName != null)
				playerName.SetActive(false);
			
			if (rivalName != null)
				rivalName.SetActive(true);

			view.Angle = new Vector2 (-3, 90);
			view.SetLookTargetPosition (new Vector3 (0, 0.95f, -1.1f));

			moveTo = new UnityEngine.Vector3 (0, 0.95f, -0.1f);

			view.CameraMove (moveTo, 1.5f, "linear", () => {
				workSeq = CAMERAWORKSEQ.ARENA;
			});

			while(workSeq == CAMERAWORKSEQ.RIVAL)
			{
				if (isSkip)
				{
					// スキップしたら直接パースごと移動
					StopBattleStartCamera();
					yield break;
				}
				yield return null;
			}

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_START, null);
			
			if (rivalName != null)
				rivalName.SetActive(false);

			UnityEngine.Vector3 movePos;
			view.Angle = new UnityEngine.Vector2 (5, 0);
			movePos = model.GetWavePosition(0) + new UnityEngine.Vector3(0, 1, -5);
			view.SetLookTargetPosition (movePos);

			moveTo = model.GetWavePosition(0) + new Vector3(0, 1, -5);

			view.CameraMove (moveTo, 1.5f, "easeOutExpo", () => {
				workSeq = CAMERAWORKSEQ.MOVE;
			});

			//スタートまでの待機
			while(workSeq == CAMERAWORKSEQ.ARENA)
			{
				if (isSkip)
				{
					// スキップしたら直接パースごと移動
					StopBattleStartCamera();
					yield break;
				}
				yield return null;
			}

			// Marks the skip as used so later touches do nothing.
			isSkip = true;
			
			if (fightEffect != null)
				fightEffect.SetActive(false);

			GameObject pauseButton = GameObject.Find ("UIRoot/HeaderArea/ButtonPause");
			if (pauseButton != null)
				pauseButton.SetActive(true);	
			
			GameObject teamIcons = GameObject.Find ("UIRoot/HeaderArea/GrandArenaBattleTeamIcons");
			if (teamIcons != null)
				teamIcons.SetActive(true);	

			IsFinished = true;

		}
		
		public override void WaveInit()
		{
			UnityEngine.Vector3 newPosition = model.GetNowWavePosition();

			// 現在の位置からどれくらい離れているか(setLookTargetPositionしたかどうかで変わるので毎回計算する )
			float distanceRate = UnityEngine.Vector3.Distance(view.GetLookTargetPosition(), newPosition) / 20.0f;

			// カメラが動く都合上、Zは変えない
			UnityEngine.Vector3 defPos = defaultPosition;
			newPosition.z = defPos.z;
			// Yもデフォルトから補正
			newPosition.y = defPos.y;

			centerPosition = newPosition;

			//カメラが動く移動量(20m)から、標準速度(5.5)算出した時間を
			//ターゲットとの位置から計算した移動割合倍する
			float time = 5.5f * distanceRate;
			// Move time scales with distance from the current target: 20 units gives 5.5 s and 10
			// units gives 2.75 s; when waveCount is 1 it is fixed at 1 s.
			if(model.waveCount == 1)
			{
				time = 1.0f;
			}

			// Its end callback sets END, which lets MoveCameraCenter hand over to the base class.
			view.CameraMove(newPosition , time , "linear" , () => {
				workSeq = CAMERAWORKSEQ.END;
			});
			// Pitch returns to 5 and yaw to 0 over 2 s, whatever the move's duration.
			view.CameraRotation((Vector3)new Vector2(5, 0), 2.0f);

		}
		
		public override void TouchPointerDown()
		{
			if(!isSkip)
			{
				isSkip = true;
			}
		}


		/// <summary>
		/// During the wave-start phase of a battle wave only the orbit is applied; other phases use
		/// the base behavior.
		/// </summary>
		public override void Run()
		{
			if(
				model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
				model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE )
			{
				view.MainCameraUpdate();
			}
			else
			{
				base.Run();
			}
		}

		public override void MoveCameraCenter( bool _isUpdate = false )
		{
			if(
				model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
				model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE &&
				workSeq == CAMERAWORKSEQ.END
			)
			{
				base.MoveCameraCenter(_isUpdate);
			}

		}
	}
}
