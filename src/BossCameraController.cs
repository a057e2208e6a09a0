/*
 * Replaces the wave camera with a scripted boss appearance and holds off other camera events while
 * it plays. SetBossCameraId, SetBossView and SetBossModel must be called before WaveInit, which
 * picks one of two effects. Each effect sets up the view, then runs a coroutine on view as a phase
 * machine, advanced when a tween callback or a timer increments phase. While the effect runs,
 * isStartEffectEnd blocks SetAttackEvent, and Run makes the look target follow the boss hips for
 * the NORMAL effect. The last phase returns to centerPosition and clears bossView and
 * isStartEffectEnd.
 */
using System.Collections;
using UnityEngine;

namespace Saga {
    public class BossCameraController : BattleCameraController {

        /// <summary>
        /// Step of the running appearance coroutine, advanced both inside the loop and by tween
        /// callbacks. timer accumulates clamped frame time for the timed steps.
        /// </summary>
        int phase;
        float timer;

        BattleConst.QuestBattleBossCameraId bossCameraId;
        CharacterBaseView bossView;
        CharacterBaseModel bossModel;

        public BossCameraController() {

        }

        public void SetBossCameraId( BattleConst.QuestBattleBossCameraId _id ) {
            bossCameraId = _id;
        }
        public void SetBossView( CharacterBaseView _view ) {
            bossView = _view;
        }
        public void SetBossModel( CharacterBaseModel _model ) {
            bossModel = _model;
        }

        /// <summary>
        /// After base.Init, overrides the view's distance, zoom range, angle limits and look-target
        /// heights with the boss defaults.
        /// </summary>
        public override void Init( BattleModel _model ) {
            base.Init( _model );

            // default
            view.Distance = 5.0f;
            view.ZoomMin = 10.0f;
            view.ZoomMax = 14.0f;
            view.Angle = new Vector2( 0, 50 );
            view.LimitAngle = new Rect( -20.0f, 30.0f, 40.0f, 0 );
            view.lookTargetYtop = 1.24f;
            view.lookTargetYbottom = 1.4f;
        }

        /// <summary>
        /// Ids other than the two handled leave the camera untouched, and the base wave move does
        /// not run.
        /// </summary>
        public override void WaveInit() {

            switch (bossCameraId) {
            case BattleConst.QuestBattleBossCameraId.MONSTAR_BIG:
                BossAppearedEvent01();
                break;
            case BattleConst.QuestBattleBossCameraId.NORMAL:
                BossAppearedEvent02();
                break;
            }
        }

        //ボス（0）印
        private void BossAppearedEvent02() {
            // Marks the appearance as running, which blocks SetAttackEvent until the coroutine's
            // last step.
            isStartEffectEnd = true;

            view.Angle = new Vector2( 0, 50 );
            view.Distance = 8.0f;
            view.lookTargetYtop = 0.08f;
            view.lookTargetYbottom = 0.9f;

            Vector3 modelPosition = bossView.FaceEmitter.position;
            float characterRadius = bossView.GetCharacterController.radius;

            // Aims at the face x plus 30% of the scaled controller radius: face x -10, scale 2 and
            // radius 0.5 give -9.7.
            float xOffsetValue = modelPosition.x + ( bossView.transform.localScale.x * characterRadius ) * 0.3f;
            complianceView = bossView.transform;

            Vector3 lookTarget = new Vector3( xOffsetValue, 1, 0 );

            view.SetLookTargetPosition( lookTarget );

            // Where the camera returns at the end of the effect.
            centerPosition = new Vector3( -12f, 0.9f, 1f );

            // Clears queued events and stops their tweens before the effect starts its own.
            RemoveAllEvent();

            bossModel.SetAnimation( CharacterConst.CharacterState.BURST );
            SoundPlayer.Instance.PlayCharacterVoice( bossModel.info.characterId, CharacterConst.VoiceType.BURST, false, bossView.gameObject );

            // Runs on view, so the coroutine belongs to the view's GameObject.
            view.StartCoroutine( BossAppearedEvent02Coroutine( characterRadius ) );
        }

        //ボス2演出
        private IEnumerator BossAppearedEvent02Coroutine( float radius ) {

            // Phases 1 and 3 wait for a tween callback; the loop ends once phase passes 5.
            while (phase <= 5) {
                switch (phase) {
                case 0:
                    view.CameraZoomInOut( 4.0f, 1.2f, "linear" );
                    view.CameraRotation( new Vector3( 0f, 50, 0 ), 1.2f, "easeOutSine", () => {
                        phase++;
                    } );

                    // Rolls the camera; phase 4 eases the roll back to 0.
                    view.AngleZ = 10;

                    // Moves to phase 1 now; the rotation callback after 1.2 s moves it to 2.
                    ++phase;
                    break;

                case 1:
                    //待機
                    break;

                case 2:
                    // The zoom scales with the boss radius: a radius of 0.6 gives 0.4 + 2.5 = 2.9.
                    view.CameraZoomInOut( ( radius / 0.6f ) * 0.4f + 2.5f, 0.2f, "spring", () => {
                        phase++;
                    } );
                    ++phase;
                    break;

                case 3:
                    //待機
                    break;

                case 4:
                    // Each frame adds at most 0.05 s, so a long frame does not skip the hold. At
                    // 30 fps the 0.5 s hold takes about 15 frames, and a 0.2 s hitch counts only
                    // 0.05.
                    timer += Mathf.Min( Time.smoothDeltaTime, 0.05f );
                    if (timer >= 0.5f) {
                        phase++;
                        view.CameraRotationZ( 0, 0.5f, "easeInSine" );
                    }
                    break;

                case 5:
                    // Clearing bossView stops Run from tracking the hips.
                    bossView = null;

                    view.CameraZoomInOut( 9.5f, 1, "easeOutSine" );
                    view.CameraRotation( new Vector2( 5, 25 ), 1, "easeOutSine" );
                    view.CameraMove( centerPosition, 1, "easeOutSine" );

                    phase++;
                    // Allows attack events again; phase is now 6, so the loop ends after this
                    // frame.
                    isStartEffectEnd = false;
                    break;
                }

                yield return null;
            }
        }

        //ボス（１）の印
        private void BossAppearedEvent01() {
            // Same setup as the NORMAL effect, but the look target sits at height 0.6 and depth
            // -1, and the coroutine moves the camera to toPos.
            isStartEffectEnd = true;

            view.Angle = new Vector2( 0, 30 );

            Vector3 modelPosition = bossView.FaceEmitter.position;
            float characterRadius = bossView.GetCharacterController.radius;

            float xOffsetValue = modelPosition.x + ( bossView.transform.localScale.x * characterRadius ) * 0.3f;

            Vector3 lookTarget = new Vector3( xOffsetValue, 0.6f, -1 );

            view.SetLookTargetPosition( lookTarget );

            RemoveAllEvent();

            centerPosition = new Vector3( -11f, 1.68f, 0 );


            Vector3 toPos = lookTarget;
            toPos.x = xOffsetValue;

            // For the character id checked here, the height is 0.4 above the face, otherwise 0.8
            // below, and never under 2.
            if (bossView.characterBaseModel.id == 107001) {
                toPos.y = Mathf.Max( 2, modelPosition.y + 0.4f );
            } else {
                toPos.y = Mathf.Max( 2, modelPosition.y - 0.8f );
            }

            view.Distance = 6;
            view.AngleZ = 5.0f;

            view.StartCoroutine( BossAppearedEvent01Coroutine( toPos, characterRadius ) );
        }

        //ボス1演出
        private IEnumerator BossAppearedEvent01Coroutine( Vector3 _toPos, float radius ) {
            // Phase 0 starts a 2 s move whose callback increments phase. Separately, phase 1 waits
            // 1 s of clamped time before playing the burst animation and voice.
            while (phase <= 6) {
                switch (phase) {
                case 0:
                    view.CameraRotation( new Vector3( -10, 40 ), 2f, "easeInCirc" );
                    view.CameraMove( _toPos, 2f, "easeOutSine", () => {
                        phase++;
                    } );
                    ++phase;
                    timer = 0;
                    break;

                case 1:
                    timer += Mathf.Min( Time.smoothDeltaTime, 0.05f );
                    if (timer >= 1) {
                        ++phase;
                        bossModel.SetAnimation( CharacterConst.CharacterState.BURST );
                        SoundPlayer.Instance.PlayCharacterVoice( bossModel.info.characterId, CharacterConst.VoiceType.BURST, false, bossView.gameObject );
                    }
                    break;

                case 2:
                    //待機
                    break;

                case 3:
                    // The shake's callback moves phase from 4 to 5.
                    view.CameraShake( 0.5f, 0.5f, 1, 0, "easeOutSine", () => {
                        phase++;
                    } );
                    view.CameraRotationZ( 0, 0.2f, "easeOutSine" );
                    view.CameraRotation( new Vector3( 0, 40 ), 0f, "easeInCirc" );
                    view.CameraZoomInOut( 3.5f, 0.2f, "easeOutSine" );
                    ++phase;
                    timer = 0;
                    break;

                case 4:
                    //待機
                    break;

                case 5:
                    timer += Mathf.Min( Time.smoothDeltaTime, 0.05f );
                    // timer was reset in phase 3 and only grows, so this check passes on its first
                    // frame.
                    if (timer >= 0) {
                        phase++;
                    }
                    break;

                case 6:
                    view.CameraZoomInOut( 11, 1, "easeOutSine" );
                    view.CameraRotation( new Vector3( 0, 20, 0 ), 1, "easeOutSine" );
                    view.CameraMove( centerPosition, 1, "easeOutSine" );
                    // Stops the hips tracking and reopens attack events; phase becomes 7, which
                    // ends the loop.
                    bossView = null;

                    phase++;
                    isStartEffectEnd = false;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// During the wave-start phase of a battle wave, the event queue is bypassed; otherwise
        /// base.Run handles events and auto rotation.
        /// </summary>
        public override void Run() {
            if (model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE &&
                model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START) {
                //ボス演出時はボスの位置でカメラを動かす
                if (bossCameraId == BattleConst.QuestBattleBossCameraId.NORMAL && bossView != null) {
                    // Only the NORMAL effect follows the hips, with the height held at 0.6 or
                    // more, until bossView is cleared.
                    Vector3 pos = bossView.Hips.position;
                    pos.y = Mathf.Max( pos.y, 0.6f );
                    view.lookTarget.transform.position = pos;
                }
                view.MainCameraUpdate();
            } else {
                base.Run();
            }
        }

        /// <summary>
        /// Like the base version but without the camera move, so _newCameraPos is ignored; nothing
        /// is queued while the appearance runs.
        /// </summary>
        public override void SetAttackEvent( Vector3 _newCameraPos, bool _isActionSkill = false ) {
            //ボス登場演出中はイベント禁止
            if (isStartEffectEnd) {
                return;
            }

            //親クラスと同じ処理
            EventPriority eventPriority = (EventPriority)( _isActionSkill ? EventPriority.ACTION_SKILL : EventPriority.AUTO_SKILL );

            //アクションスキル以外の場合、すでにアクションスキル/オートスキル中の場合は演出を発生させない
            if (!_isActionSkill) {
                if (eventList.ContainsKey( EventPriority.ACTION_SKILL ) || eventList.ContainsKey( EventPriority.AUTO_SKILL ) ) {
                    return;
                }
            }

            RemoveAllEvent();

            AddEvent( eventPriority, 0, 1, ( _endCallback ) => {

                //回転
                Vector2 toRotate = view.Angle;
                if (toRotate.y >= 0) {
                    toRotate.y = -20f;
                } else {
                    toRotate.y = 25f;
                }
                toRotate.x = Random.Range( 5, 20 );

                view.CameraRotation( toRotate, 0.8f, "easeOutCubic", () => {
                    _endCallback();
                } );
            } );
        }

        /// <summary>
        /// No intro camera for boss waves; the coroutine ends at once.
        /// </summary>
        public override IEnumerator RunBattleStartCamera() {
            yield break;
        }

        /// <summary>
        /// Empty, so the automatic zoom does nothing for this controller.
        /// </summary>
        public override void UpdateCameraDistance() {
        }

        /// <summary>
        /// Empty, so recentering does nothing here, and the zoom check the base version runs first
        /// is skipped as well.
        /// </summary>
        public override void MoveCameraCenter( bool _isUpdate = false ) {
        }
    }
}
