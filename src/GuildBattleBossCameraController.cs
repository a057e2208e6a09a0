/*
 * Camera controller for guild boss battles on top of BattleCameraController. Init widens the
 * distance and zoom limits and raises the target heights used by the pitch-based height rule. The
 * intro coroutine places the target in front of wave 0, applies pitch 15 and distance 11 at once,
 * plays the start sound and effect, then restores the pause button and sets IsFinished. During the
 * wave-start phase Run can make the target follow the boss's hips, and the base class's distance
 * updates and centering are switched off.
 */
using UnityEngine;
using System.Collections;

namespace Saga
{

	public class GuildBattleBossCameraController : BattleCameraController
	{

		/// <summary>
		/// カメラシーケンス
		/// </summary>
		CAMERAWORKSEQ workSeq;

		private enum CAMERAWORKSEQ
		{
			START,
			MOVE,
			END,
		}

		Vector3 defaultPosition;

		public override void Init( BattleModel _model ) 
		{
			base.Init(_model);

			// Needs an object named UIRoot with a BattleUIView; the intro plays its start effect.
			uiView = GameObject.Find("UIRoot").GetComponent<BattleUIView>();

			view.Distance = 11;
			view.ZoomMin = 10;
			view.ZoomMax = 14;
			view.LimitAngle = new Rect(-20,30,40,5);

			// With these values the target's height is pulled toward values between 1.74 and 1.9,
			// depending on pitch.
			view.lookTargetYtop = 1.74f;
			view.lookTargetYbottom = 1.9f;

		}

		bool isSkip = false;
		BattleUIView uiView;

		private void StopBattleStartCamera()
		{
			Vector3 movePos;
			view.Angle = new Vector2 (15, 0);
			movePos = model.GetWavePosition (0) + new Vector3 (0, 1, -5);
			view.SetLookTargetPosition (movePos);

			IsFinished = true;
		}


		public bool IsFinished = false;
		BattleConst.QuestBattleBossCameraId bossCameraId;

		public void SetBossCameraId(BattleConst.QuestBattleBossCameraId _id)
		{
			bossCameraId = _id;
		}

		CharacterBaseView bossView;
		public void SetBossView(CharacterBaseView _view)
		{
			this.bossView = _view;
		}

		public override IEnumerator RunBattleStartCamera()
		{
			isSkip = false;

			// ズームを先にセットしておかないと、終点が変わらないので
			defaultPosition = view.GetLookTargetPosition();

			view.Angle = new Vector2(15, 0);

			Vector3 movePos;
			movePos = model.GetWavePosition(0) + new Vector3(0, 1, -5);
			view.SetLookTargetPosition(movePos);

			//ズームの移動
			view.CameraRotation((Vector3)new Vector2(15, 0), 0);
			// Zero-time calls apply at once: the rotation also re-derives the target height, and
			// the zoom sets distance 11.
			view.CameraZoomInOut(11, 0);
			yield return new WaitForSeconds(0.05f);

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_START, null);

			uiView.battleEffect.Play("battle_start");
			yield return new WaitForSeconds(1.5f);

			//スタートまでの待機
			workSeq = CAMERAWORKSEQ.MOVE;
			while(workSeq == CAMERAWORKSEQ.START)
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
			
			GameObject pauseButton = GameObject.Find ("UIRoot/HeaderArea/ButtonPause");
			if (pauseButton != null)
				pauseButton.SetActive(true);	

			IsFinished = true;

		}

		public override void WaveInit()
		{
			Vector3 newPosition = model.GetNowWavePosition();

			// 現在の位置からどれくらい離れているか(setLookTargetPositionしたかどうかで変わるので毎回計算する )
			float distanceRate = Vector3.Distance(view.GetLookTargetPosition(), newPosition) / 20.0f;

			// カメラが動く都合上、Zは変えない
			Vector3 defPos = defaultPosition;
			newPosition.z = defPos.z;
			// Yもデフォルトから補正
			newPosition.y = defPos.y;

			centerPosition = newPosition;

			//カメラが動く移動量(20m)から、標準速度(5.5)算出した時間を
			//ターゲットとの位置から計算した移動割合倍する
			float time = 5.5f * distanceRate;
			// 20 units away takes 5.5 s and 10 units 2.75 s; when waveCount is 1 the move takes 1
			// s.
			if(model.waveCount == 1)
			{
				time = 1.0f;
			}

			view.CameraMove(newPosition , time , "linear" , () => {
				workSeq = CAMERAWORKSEQ.END;
			});
			view.CameraRotation((Vector3)new Vector2(5, 0), 2.0f);

		}

		public override void TouchPointerDown()
		{
			if(!isSkip)
			{
				isSkip = true;
			}
		}

		//カメラのアップデート
		public override void Run()
		{
			if(
				model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
				model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE )
			{
				// With the NORMAL camera id and a boss view set, the target tracks the boss hips
				// each frame but never goes below 0.6; hips at y 0.4 give a target at y 0.6.
				if( bossCameraId == BattleConst.QuestBattleBossCameraId.NORMAL && bossView != null )
				{
					Vector3 pos = bossView.Hips.position;
					pos.y = Mathf.Max(pos.y, 0.6f);
					view.lookTarget.transform.position = pos;
				}
				view.MainCameraUpdate();
			}
			else
			{
				base.Run();
			}
		}

		/// <summary>
		/// Left empty so the base class's distance update does not run for this battle.
		/// </summary>
		public override void UpdateCameraDistance()
		{
			// カメラの位置はターゲットとの距離で決まる
		}

		public override void MoveCameraCenter( bool _isUpdate = false )
		{
			// カメラのぶれるパターンはないです
		}
	}
}
