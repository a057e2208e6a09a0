/*
 * Drives the arena intro camera and the wave camera for arena battles. RunBattleStartCamera runs
 * as a coroutine through three shots: the player side, the rival side, then the fight framing at
 * wave 0. Each shot ends when the completion callback of a CameraMove advances workSeq. A touch
 * sets isSkip, which the polling loops notice, and they then jump to StopBattleStartCamera.
 * SetUIData must run first for the name plates and effect to toggle. WaveInit later moves the
 * camera and, when the move finishes, sets workSeq to END, which is what lets MoveCameraCenter
 * recenter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {

    public class ArenaCameraController : BattleCameraController {

        //
        // 定数
        //
        private enum CAMERAWORKSEQ : int {
            PLAYER = 0,
            RIVAL = 1,
            ARENA = 2,
            MOVE = 3,
            END = 4
        }

        /// <summary>
        /// Shot sequence shared by the intro coroutine and WaveInit. Each polling loop waits while
        /// workSeq still holds its own shot value, and END is set only by the callback of
        /// WaveInit's move.
        /// </summary>
        private CAMERAWORKSEQ workSeq = CAMERAWORKSEQ.PLAYER;
        private Vector3 defaultPosition;

        private bool isSkip = false;

        //UIビュー
        GameObject fightEffect;
        GameObject playerName;
        GameObject rivalName;
        /// <summary>
        /// Set true by both the skip path and the normal end of the intro.
        /// </summary>
        public bool IsFinished = false;

        public ArenaCameraController() {

        }

        public override void Init(BattleModel _model) {
            base.Init(_model);
        }

        /// <summary>
        /// Each of the three named children must exist under uiRoot, because a null result from
        /// Find would make .gameObject throw. A null uiRoot leaves all three references null, and
        /// the toggles below are then skipped.
        /// </summary>
        public void SetUIData(Transform uiRoot) {
            if (uiRoot != null) {
                fightEffect = uiRoot.Find("Arenabattlefight").gameObject;
                playerName = uiRoot.Find("PlayerName").gameObject;
                rivalName = uiRoot.Find("RivalName").gameObject;
            }
        }

        //スキップ後終了
        private void StopBattleStartCamera() {
            // Puts the camera and UI straight into the state the fight shot ends in. It hides the
            // name plates and effect and shows the pause button, so a skip lands where a full play
            // would.
            if (playerName != null)
                playerName.SetActive( false );
            if (rivalName != null)
                rivalName.SetActive( false );

            if (fightEffect != null)
                fightEffect.SetActive( false );

            // The pause button is looked up by its scene path each time; if it is absent, nothing
            // is shown.
            GameObject pauseButton = GameObject.Find( "UIRoot/HeaderArea/ButtonPause" );
            if (pauseButton != null)
                pauseButton.SetActive( true );

            // Same angle and target as the fight shot: the wave 0 position raised 1 and pulled
            // back 5 on z.
            view.Angle = new Vector2( 5f, 0f );
            view.SetLookTargetPosition( model.GetWavePosition( 0 ) +
                new Vector3( 0f, 1f, -5f ) );

            IsFinished = true;
        }

        //初回
        public override IEnumerator RunBattleStartCamera() {
            // Clears any skip left from a previous run. Each of the three loops below checks
            // isSkip once per frame until its move callback advances workSeq. A skip during any
            // shot ends the coroutine through StopBattleStartCamera.
            isSkip = false;
            // Captured before the intro moves the look target; WaveInit reuses its y and z.
            defaultPosition = view.GetLookTargetPosition();
            if (playerName != null)
                playerName.SetActive( true );
            view.Angle = new Vector2( -3f, 270f );
            view.SetLookTargetPosition( new Vector3( -22.5f, 0.95f, -1.1f ) );

            Vector3 moveTo = new Vector3( -22.5f, 0.95f, -0.1f );
            view.CameraMove( moveTo, 1.5f, "linear", () => {
                workSeq = CAMERAWORKSEQ.RIVAL;
            } );

            while (workSeq == CAMERAWORKSEQ.PLAYER) {
                if (isSkip) {
                    StopBattleStartCamera();
                    yield break;
                }
                yield return null;
            }

            if (playerName != null)
                playerName.SetActive( false );
            if (rivalName != null)
                rivalName.SetActive( true );
            // Rival
            view.Angle = new Vector2( -3f, 90f );
            view.SetLookTargetPosition( new Vector3( 0f, 0.95f, -1.1f ) );

            moveTo = new Vector3( 0f, 0.95f, -0.1f );
            view.CameraMove( moveTo, 1.5f, "linear", () => {
                workSeq = CAMERAWORKSEQ.ARENA;
            } );

            while (workSeq == CAMERAWORKSEQ.RIVAL) {
                if (isSkip) {
                    StopBattleStartCamera();
                    yield break;
                }

                yield return null;
            }

            // Reached only when neither of the first two shots was skipped.
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_START, null);

            if (rivalName != null)
                rivalName.SetActive( false );
            // Fight
            view.Angle = new Vector2( 5f, 0f );
            // The same point serves as both look target and move destination, eased with
            // easeOutExpo over 1.5 s.
            moveTo = model.GetWavePosition( 0 ) + new Vector3( 0f, 1f, -5f );
            view.SetLookTargetPosition( moveTo );


            view.CameraMove( moveTo, 1.5f, "easeOutExpo", () => {
                workSeq = CAMERAWORKSEQ.MOVE;
            } );

            while (workSeq == CAMERAWORKSEQ.ARENA) {
                if (isSkip) {
                    StopBattleStartCamera();
                    yield break;
                }

                yield return null;
            }

            // Leaves the skip flag set after a full play; the next RunBattleStartCamera clears it.
            isSkip = true;
            if (fightEffect != null)
                fightEffect.SetActive( false );
            GameObject pauseButton = GameObject.Find( "UIRoot/HeaderArea/ButtonPause" );
            if (pauseButton != null)
                pauseButton.SetActive( true );
            IsFinished = true;

        }

        /// <summary>
        /// Unlike the base version, this moves the camera directly instead of queuing a WAVE_INIT
        /// event. x comes from the current wave position, while y and z come from defaultPosition.
        /// The duration is distance over 20, times 5.5: a 40-unit gap gives 2, then 11 s. The first
        /// wave always takes 1 s.
        /// </summary>
        public override void WaveInit() {
            Vector3 targetPosition = model.GetNowWavePosition();

            float time = Vector3.Distance( view.GetLookTargetPosition(), targetPosition ) / 20f;

            Vector3 targetPos = defaultPosition;
            targetPosition.z = targetPos.z;
            targetPosition.y = targetPos.y;
            centerPosition = targetPosition;
            float oneTime = 5.5f * time;
            if (model.waveCount == 1) {
                oneTime = 1f;
            }

            // Completion sets workSeq to END, which unlocks MoveCameraCenter.
            view.CameraMove( targetPosition, oneTime, "linear", () => {
                workSeq = CAMERAWORKSEQ.END;
            } );

            view.CameraRotation( new Vector2( 5f, 0f ), 2f, "linear" );
        }

        public override void TouchPointerDown() {
            if (isSkip == false) {
                isSkip = true;
            }
        }

        /// <summary>
        /// During the wave-start phase of a battle wave, only the camera update runs, so the base
        /// event queue and auto rotation are not processed.
        /// </summary>
        public override void Run() {
            if (model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
               model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE) {
                view.MainCameraUpdate();
            } else {
                base.Run();
            }
        }

        public override void MoveCameraCenter( bool _isUpdate = false ) {
            // Recenters only after WaveInit's move has finished and the wave-start phase is over.
            if (model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
                model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE &&
                workSeq == CAMERAWORKSEQ.END) {
                base.MoveCameraCenter( _isUpdate );
            }
        }
    }
}
