/*
 * Runs the opening camera work and wave transitions on top of BattleCameraController. The
 * RunBattleStartCamera coroutine stores the starting look target, zooms toward the first wave,
 * plays the start sound and effect, then waits for the zoom callback or a touch skip. Both routes
 * hide fightEffect when present, show the pause button and set IsFinished. workSeq moves to MOVE
 * in the zoom callback and to END in the wave move callback; MoveCameraCenter acts only at END.
 * WaveInit depends on defaultPosition, which the opening coroutine stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Saga {

	// カメラ制御クラス
	public class TowerCameraController : BattleCameraController {
        /// <summary>
        /// Stages of the scripted camera work; the value stays at TOWER until the opening zoom's
        /// callback fires.
        /// </summary>
        private enum CAMERAWORKSEQ
        {
            TOWER = 0,
            MOVE,
            END
        };
        private CAMERAWORKSEQ workSeq = CAMERAWORKSEQ.TOWER;

        private UnityEngine.Vector3 defaultPosition;
        /// <summary>
        /// Set by a touch; the opening loop checks it every frame to abandon the zoom.
        /// </summary>
        private bool isSkip = false;
        private BattleUIView uiView;
        /// <summary>
        /// Optional effect object, hidden when the opening ends or is skipped; every use checks it
        /// for null.
        /// </summary>
        private GameObject fightEffect;
        /// <summary>
        /// True once the opening camera is done or skipped; nothing here clears it.
        /// </summary>
        public bool IsFinished = false;

        public TowerCameraController() {
        }

        //
        // Initメソッド
        // 引数：なし
        // 戻値：なし
        // 概要：このコントローラーが管理するビューとモデルを初期化
        public override void Init(BattleModel _model) {
            base.Init(_model);

            // Cached once for playing the battle start effect in the opening coroutine.
            uiView = GameObject.Find("UIRoot").GetComponent<BattleUIView>();
            return;
        }

        /// <summary>
        /// Puts the camera directly at the zoom's intended angle and first-wave target, so skipping
        /// ends in the same framing as finishing.
        /// </summary>
        private void StopBattleStartCamera() {
            if (fightEffect != null) {
                fightEffect.SetActive(false);
            }
            view.Angle = new UnityEngine.Vector2(5.0f, 0);
            view.SetLookTargetPosition(model.GetWavePosition(0) + new UnityEngine.Vector3(0, 1.0f, -5.0f));
            GameObject pauseButton = GameObject.Find("UIRoot/HeaderArea/ButtonPause");
            if (pauseButton != null) {
                pauseButton.SetActive(true);
            }
            IsFinished = true;
            return;
        }

        // 戻値：コルーチン
        // 概要：バトル開始時のカメラワークを実行
        public override IEnumerator RunBattleStartCamera() {
            {
                isSkip = false;

                //カメラ情報の変更
                defaultPosition = view.GetLookTargetPosition();
                view.Angle = new UnityEngine.Vector2(5.0f, 0);
                // Target point is 1 unit up and 5 units back (−z) from the first wave's position.
                UnityEngine.Vector3 moveTo = model.GetWavePosition(0) + new UnityEngine.Vector3(0,1.0f,-5.0f);

                view.SetLookTargetPosition(moveTo);
                //ズームイン
                view.CameraMove(moveTo, 1.5f, "easeOutExpo",
                    delegate() {
                        workSeq = CAMERAWORKSEQ.MOVE;
                    });
                yield return new WaitForSeconds(0.05f);

                //バトルスタート
                SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_START);
                uiView.battleEffect.Play("battle_start");

                // Exits when the zoom callback sets MOVE, or earlier through the skip branch.
                while (workSeq != CAMERAWORKSEQ.MOVE)
                {
                    if (isSkip) {
                        StopBattleStartCamera();
                        yield break;
                    }
                    yield return null;
                }

                // From here on, touches leave isSkip as it is.
                isSkip = true;

                if (fightEffect != null) {
                    fightEffect.SetActive(false);
                }

                GameObject pauseButton = GameObject.Find("UIRoot/HeaderArea/ButtonPause");
                if( pauseButton != null ) {
                    pauseButton.SetActive(true);
                }
                IsFinished = true;
            }
        }

        //
        // WaveInitメソッド
        // 引数：なし
        // 戻値：なし
        // 概要：ウェーブ開始時にカメラ位置を更新する
        public override void WaveInit()
        {
            // Only x is kept from the wave position; y and z are copied from the opening look
            // target, so the move is a sideways slide.
            UnityEngine.Vector3 moveTo = model.GetNowWavePosition();
            // 移動する時間
            // カメラの移動位置までの距離から速度を算出
            float moveTime = Vector3.Distance(view.GetLookTargetPosition(), moveTo) / 20.0f;

            UnityEngine.Vector3 basePos = defaultPosition;
            moveTo.z = basePos.z;
            moveTo.y = basePos.y;
            centerPosition = moveTo;

            float successMoveTime = 5.5f * moveTime;
            // The first wave is fixed at 1 second, regardless of distance.
            if (model.waveCount == 1)
            {
                successMoveTime = 1.0f;
            }
            // Reaching END here is what enables MoveCameraCenter.
            view.CameraMove(moveTo, successMoveTime, "linear", delegate() {
                workSeq = CAMERAWORKSEQ.END;
            });
            // Rotates to 5° pitch over 2 s alongside the move.
            view.CameraRotation(new UnityEngine.Vector2(5f, 0), 2, "linear");

            return;
        }

        //
        // TouchPointerDownメソッド
        // 引数：なし
        // 戻値：なし
        // 概要：タッチした時の処理
        //
        public override void TouchPointerDown() {
            if (!isSkip) {
                isSkip = true;
            }
        }
        
        //
        // Runメソッド
        // 引数：なし
        // 戻値：なし
        // 概要：フレーム更新時にカメラの位置を更新。この関数がコントローラーの更新ループ
        //
        public override void Run() {
            // While the battle-wave phase is at its wave start, only the view is updated and
            // base.Run is skipped, leaving the scripted move in control.
            if ((model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START) &&
                (model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE))
            {
                view.MainCameraUpdate();
                return;
            }

            base.Run();
        }

        //
        // MoveCameraCenterメソッド
        // 引数：なし
        // 戻値：なし
        // 概要：キャラクター位置が変わったのでカメラ位置を更新する。
        //
        public override void MoveCameraCenter(bool _isUpdate = false) {
            // Does nothing unless the wave start is over, the phase is the battle wave, and the
            // wave move has finished (END).
            if ((model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START) &&
                (model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE) &&
                workSeq == CAMERAWORKSEQ.END)
            {
                base.MoveCameraCenter(_isUpdate);
            }
        }
    }
}
