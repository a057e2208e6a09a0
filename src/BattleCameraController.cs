/*
 * Shared battle camera logic. It keeps a queue of timed camera events keyed by EventPriority,
 * which Run advances each frame, and adds the wave-start move, attack reactions, automatic zoom,
 * recentering and the win camera path. Each event's action starts a tween on view and calls the
 * callback it receives when done; the event then stays queued for its endInterval and is removed.
 * Automatic events below CANCEL_BORDER are refused while any effect event is queued. WaveInit and
 * SetAttackEvent empty the whole queue with RemoveAllEvent before adding their own. Init must run
 * before Run, since model and the result cameras are set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Saga {

    public class BattleCameraController : CameraController {

        /// <summary>
        /// One queued camera action. action receives a callback it must call to mark the event END.
        /// startInterval is the delay in seconds before it starts, and endInterval is how many
        /// seconds it stays queued after ending; Run counts both down.
        /// </summary>
        public class CameraEvent {
            public UnityAction<UnityAction> action;
            public float startInterval;
            public float endInterval;
            public EventState state;
            public EventPriority priority;

            public CameraEvent( UnityAction<UnityAction> _action ) {
                action = _action;
            }

            public CameraEvent( float _startInterval, float _endInterval, UnityAction<UnityAction> _action ) {
                action = _action;
                startInterval = _startInterval;
                endInterval = _endInterval;
            }
        }

        /// <summary>
        /// Values below CANCEL_BORDER (1 to 3) are automatic camera moves, and values from 10 up
        /// are effects. VIEW_CONTROLL shares 10 with CANCEL_BORDER, so ATTACK is 11, running up to
        /// WAVE_INIT at 14. No member is 0, which AddEvent relies on.
        /// </summary>
        public enum EventPriority {
            //カメラ
            AUTO_ROTATION = 1,  //自動回転
            AUTO_UPDATE_CENTER,   //中心
            AUTO_UPDATE_DISTANCE, //ズーム

            //演出
            CANCEL_BORDER = 10,   //キャンセルボーダー
            VIEW_CONTROLL = CANCEL_BORDER,
            ATTACK,               //攻撃演出
            AUTO_SKILL,           //オートスキル演出
            ACTION_SKILL,         //アクションスキル演出
            WAVE_INIT             //ウェーブ開始カメラワーク
        }

        public enum EventState {
            WAIT,   //開始待ち
            EXEC,   //実行中
            END     //終了
        }
        public BattleModel model;
        protected GameObject resultTarget;
        protected Transform complianceView;

        public float waveInitTime = 0f;

        /// <summary>
        /// Keyed by priority, so at most one event of each kind is queued at a time.
        /// </summary>
        protected Dictionary<EventPriority, CameraEvent> eventList = new Dictionary<EventPriority, CameraEvent>();

        //結果画面カメラ
        protected CameraPathAnimator[] cameraPathAnimators = new CameraPathAnimator[2];
        //Bossカメラ用
        protected bool isStartEffectEnd = true;
        /// <summary>
        /// Exposes isStartEffectEnd, which starts true; BossCameraController sets it while its
        /// appearance effect runs and clears it when the effect ends.
        /// </summary>
        public bool IsStartEffectEnd {
            get {
                return isStartEffectEnd;
            }
        }

        //
        // Method
        //
        public virtual void Init( BattleModel _model ) {
            // GameObject.Find must return both result camera objects, because GetComponent is
            // called on the results directly. resultTarget may be missing, in which case
            // BattleWinEvent returns Vector3.zero.
            base.Init();
            model = _model;
            prevCameraType = QuestBattleSetting.GetCameraType();
            resultTarget = GameObject.Find( "ResultCameraTarget" );
            cameraPathAnimators[0] = GameObject.Find( "ResultCamera01" ).GetComponent<CameraPathAnimator>();
            cameraPathAnimators[1] = GameObject.Find( "ResultCamera02" ).GetComponent<CameraPathAnimator>();
        }

        protected bool AddEvent( EventPriority _priority, float _startInterval, float _endInterval, UnityAction<UnityAction> _action ) {
            // Returns false without queuing anything when the same priority is already present.
            if (eventList.ContainsKey( _priority )) {
                return false;
            }

            // List.Find returns default(EventPriority), which is 0, when nothing matches. A
            // nonzero result therefore means an effect event at 10 or above is queued, and the
            // automatic event is refused. Example: adding AUTO_ROTATION while ATTACK is queued
            // finds 11 and returns false.
            if (_priority < EventPriority.CANCEL_BORDER) {
                List<EventPriority> enabledEventList = new List<EventPriority>( eventList.Keys );
                EventPriority findPriority = enabledEventList.Find( x => { return x >= EventPriority.CANCEL_BORDER; } );
                if (findPriority != 0) {
                    return false;
                }
            }

            if (_priority < EventPriority.CANCEL_BORDER) {
                List<EventPriority> enabledEventList = new List<EventPriority>( eventList.Keys );
                EventPriority findPriority = enabledEventList.Find( x => { return x >= EventPriority.CANCEL_BORDER; } );
                if (findPriority != 0) {
                    return false;
                }
            }

            CameraEvent item = new CameraEvent( _startInterval, _endInterval, _action );
            eventList.Add( _priority, item );
            return true;
        }

        /// <summary>
        /// Overload whose event starts at once and is removed the first frame after it ends; it
        /// discards the acceptance result.
        /// </summary>
        protected void AddEvent( EventPriority _priority, UnityAction<UnityAction> _action ) {
            AddEvent( _priority, 0f, 0f, _action );
        }

        protected void RemoveEvent( EventPriority _priority ) {
            eventList.Remove( _priority );
        }

        /// <summary>
        /// Besides emptying the queue, this stops every iTween on the camera object and on the look
        /// target, so the tween of a dropped event does not keep moving the camera.
        /// </summary>
        public void RemoveAllEvent() {
            eventList.Clear();

            if (view.gameObject.GetComponent<iTween>() != null) {
                iTween.Stop( view.gameObject );
            }
            if (view.lookTarget != null) {
                if (view.lookTarget.GetComponent<iTween>() != null) {
                    iTween.Stop( view.lookTarget );
                }
            }
        }

        /// <summary>
        /// Events and auto rotation are processed only in the battle-wave, ultimate-burst,
        /// arena-start and tower-start phases. In any other phase, not even the camera update runs.
        /// </summary>
        public override void Run() {
            if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE &&
               model.currentPhase != BattleConst.QuestBattlePhase.ULTIMATE_BURST &&
               model.currentPhase != BattleConst.QuestBattlePhase.ARENA_BATTLE_START &&
               model.currentPhase != BattleConst.QuestBattlePhase.TOWER_BATTLE_START) {
                return;
            }

            view.MainCameraUpdate();

            // Iterates backwards over a snapshot of the keys, so entries can be removed from
            // eventList inside the loop. EXEC events are left alone until their callback sets END.
            // Example: an event with startInterval 0 and endInterval 1 starts on the first frame
            // and is removed about one second after its callback.
            List<EventPriority> enabledEventList = new List<EventPriority>( eventList.Keys );
            for (int i = enabledEventList.Count - 1; i >= 0; i--) {
                CameraEvent data = eventList[enabledEventList[i]];

                //カウンタ開始
                if (data.state == EventState.WAIT) {
                    data.startInterval -= Time.deltaTime;
                    if (data.startInterval <= 0f) {
                        data.startInterval = 0f;
                        data.state = EventState.EXEC;
                        if (data.action != null) {
                            data.action( () => {
                                //コールバックが呼ばれたら該当イベントを終了状態にする
                                data.state = EventState.END;
                            } );
                        }
                    }
                } else if (data.state == EventState.END) {
                    //終了
                    data.endInterval -= Time.deltaTime;
                    if (data.endInterval <= 0f) {
                        data.endInterval = 0f;
                        //リストから削除
                        eventList.Remove( enabledEventList[i] );
                    }
                }
            }

            //---------------------
            //カメラ自動制御
            //---------------------
            if (isDrag == false &&
                    model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START &&
                    model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE) {
                //回転
                AddEvent( EventPriority.AUTO_ROTATION, ( _endCallback ) => {
                    // Offered every frame while not dragging, once the wave-start phase is over.
                    // AddEvent refuses duplicates, so a new rotation starts only after the
                    // previous one is removed. Each rotation lasts 14 s and goes to a random
                    // whole-number pitch from 5 to 19. The yaw goes to 25 when it is currently
                    // negative, otherwise to -20.
                    int interval = 14;
                    float angley = Random.Range( 5, 20 );
                    Vector2 toRotate = new Vector2( angley, -20f );
                    if (view.Angle.y < 0f) {
                        toRotate = new Vector2( angley, 25f );
                    }
                    view.CameraRotation( toRotate, interval, "easeOutCubic", () => {
                        _endCallback();
                    } );
                } );
            }
        }

        /// <summary>
        /// The target keeps the current look target's y and z and takes x from the party average.
        /// The duration is distance over 20, times 5.5: a 10-unit gap gives 0.5, then 2.75 s. The
        /// first wave always takes 1 s, and waveInitTime publishes the duration.
        /// </summary>
        public virtual void WaveInit() {
            //カメラの目標位置を設定
            Vector3? averageVector = model.partyManager.GetUnitAverageVector( true );
            Vector3 targetPosition = averageVector.Value;

            float time = Vector3.Distance( view.GetLookTargetPosition(), targetPosition ) / 20f;

            Vector3 targetPos = view.GetLookTargetPosition();
            targetPosition.z = targetPos.z;
            targetPosition.y = targetPos.y;
            centerPosition = targetPosition;
            //5.5sec
            float oneTime = 5.5f * time;
            if (model.waveCount == 1) {
                oneTime = 1;
            }

            waveInitTime = oneTime;

            //ウェーブ開始時に他のカメライベントを全て削除
            RemoveAllEvent();
            // The event ends with whichever tween is longer. When the move takes 2 s or less, the
            // 2 s rotation ends it. Otherwise the move ends it, and the rotation uses a random yaw
            // of 25 or -25.
            AddEvent( EventPriority.WAVE_INIT, ( _endCallback ) => {
                if (oneTime <= 2f) {
                    view.CameraMove( targetPosition, oneTime, "linear" );
                    view.CameraRotation( new Vector2( 5f, 25f ), 2f, "linear", () => {
                        _endCallback();
                    } );
                } else {
                    int rotateY = Random.Range( 0, 2 ) == 0 ? 25 : -25;

                    view.CameraMove( targetPosition, oneTime, "linear", () => {
                        _endCallback();
                    } );

                    view.CameraRotation( new Vector2( 5f, rotateY ), 2f, "linear" );
                }
            } );
        }

        /// <summary>
        /// Default intro: starts a 1.5 s rotation and ends at once without waiting for it.
        /// </summary>
        public virtual IEnumerator RunBattleStartCamera() {
            view.CameraRotation( new Vector3( 23.5f, 0, 0 ), 1.5f, "easeOutSine" );
            yield break;
        }

        //
        //
        //
        public virtual void SetAttackEvent( Vector3 _newCameraPos, bool _isActionSkill = false ) {
            // Action skills always replace the queue; other attacks are ignored while any skill
            // event is queued.
            EventPriority eventPriority = (EventPriority)( _isActionSkill ? EventPriority.ACTION_SKILL : EventPriority.AUTO_SKILL );

            //アクションスキル以外の場合、すでにアクションスキル/オートスキル中の場合は演出を発生させない
            if (!_isActionSkill) {
                if (eventList.ContainsKey( EventPriority.ACTION_SKILL ) || eventList.ContainsKey( EventPriority.AUTO_SKILL ) ) {
                    return;
                }
            }

            // Clears automatic events and stops their tweens. The attack event then ends when its
            // 0.8 s rotation finishes and is removed a second later.
            RemoveAllEvent();

            AddEvent( eventPriority, 0, 1, ( _endCallback ) => {

                //回転
                Vector2 toRotate = view.Angle;
                // The yaw flips side: a yaw of 0 or more goes to -20, and a negative yaw goes to
                // 25. The pitch is a random whole number from 5 to 19.
                if (toRotate.y >= 0) {
                    toRotate.y = -20f;
                } else {
                    toRotate.y = 25f;
                }
                toRotate.x = Random.Range( 5, 20 );

                view.CameraRotation( toRotate, 0.8f, "easeOutCubic", () => {
                    _endCallback();
                } );

                //移動
                if (_newCameraPos != new Vector3()) {
                    // A zero vector means no move; otherwise the look target's current height is
                    // kept.
                    _newCameraPos.y = view.GetLookTargetPosition().y;
                    CameraMoveEvent( _newCameraPos );
                }
            } );
        }

        public virtual void UpdateCameraDistance() {
            // カメラのズーム可能状態を確認
            bool isCanZoomInOut = view.isZoom;
            // Skips the automatic zoom while view.isZoom is set.
            if (isCanZoomInOut) {
                return;
            }

            Camera mainCamera = view.GetComponent<Camera>();

            //ユニットの縦幅を取得
            float unitWidth = model.partyManager.GetUnitFarDistance();
            // The spread is padded by 30%, and a spread of zero or less stops here.
            unitWidth = unitWidth * 1.3f; //少し余裕を持たせる
            if (unitWidth <= 0.0f) {
                return;
            }

            //アスペクト比から視野角の調節
            float unitHeight = unitWidth / mainCamera.aspect;
            // カメラへの幅(0.5)をF値で割ることで想定距離を計算
            float calcDist = (unitHeight * 0.5f) / Mathf.Tan( mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad );

            // The distance is half the needed height over the tangent of half the vertical field
            // of view. Example: a spread of 15.8 becomes 20.54; over an aspect of 1.78 that gives
            // a height of 11.54, and with a 60-degree view, 5.77 / 0.577 is about 10. Only results
            // strictly between 9.5 and 11 are applied.
            if (calcDist >= 11f || calcDist <= 9.5f) {
                return;
            }

            //カメラとの距離を計算して移動
            float diffDist = Mathf.Abs( calcDist - view.Distance );
            // Zooms only when off by more than 1, taking half a second per unit: going from
            // distance 12 to 10 takes 1 s. AddEvent refuses the zoom while an effect event or
            // another zoom is queued.
            if (diffDist > 1f) {
                AddEvent( EventPriority.AUTO_UPDATE_DISTANCE, 0, 1, ( _endCallback ) => {
                    view.CameraZoomInOut( calcDist, diffDist * 0.5f, "linear", () => {
                        _endCallback();
                    } );
                } );
            }
        }
        /**
         * ウェーブカメラ中心点補正
         * BattleWaveStartManagerから開始直後とウェーブ終了直後に処理が流れる前提
         * これらなければ攻撃時などに随時呼ばれる
         */
        public virtual void MoveCameraCenter( bool _isUpdate = false ) {
            //ユニットたちを映す
            UpdateCameraDistance();

            //カメラの目標位置を設定
            //ユニット中間位置の返却化
            float average = model.partyManager.GetUnitAverage( _isUpdate );
            // A value of -1 stops the recentering, though the zoom check above has already run.
            if (average == -1) {
                return;
            }
            Vector3 targetPos = view.GetLookTargetPosition();

            float diffDist = Mathf.Abs( targetPos.x - average );
            // Gaps of 0.1 or less are ignored.
            if (diffDist <= 0.1f) {
                //移動の必要なし
                return;
            }

            Vector3 toPosition = targetPos;
            toPosition.x = average;
            //時間補正
            float time = diffDist * 3f;

            // Only x changes, at 3 s per unit of gap: a 2-unit gap takes 6 s. centerPosition is
            // updated only when the event is accepted, so it follows the target actually being
            // moved to.
            bool isAddEvent = AddEvent( EventPriority.AUTO_UPDATE_CENTER, 0, 1, ( _endCallback ) => {
                view.CameraMove( toPosition, time, "easeInOutCubic", () => {
                    _endCallback();
                } );
            } );

            if (isAddEvent) {
                centerPosition = toPosition;
            }
        }

        /// <summary>
        /// Needs a BoxCollider on the camera view when resultTarget exists. It places the result
        /// target under _lookTarget at height 0.7, then moves one of the two camera paths, picked
        /// at random, to _lookTarget and plays it. It returns the world position of that path's
        /// last point offset by _lookTarget, or Vector3.zero without resultTarget.
        /// </summary>
        public Vector3 BattleWinEvent( Vector3 _lookTarget ) {
            if (resultTarget != null) {
                BoxCollider boxCollider = view.GetComponent<BoxCollider>();
                boxCollider.size = new Vector3( 2.5f, 2.5f, 2.5f );

                //中央へ移動
                Vector3 startTarget = _lookTarget;
                startTarget.y = 0.7f;
                resultTarget.transform.position = startTarget;

                //左右どちらかので演出開始
                int startPathIndex = 0;
                if (Random.Range( 0, 2 ) != 0) {
                    startPathIndex = 1;
                }
                cameraPathAnimators[startPathIndex].gameObject.transform.position = _lookTarget;
                cameraPathAnimators[startPathIndex].Play();

                //アニメ終了位置にbattleのtargetを合わせる
                CameraPathPointList cameraPathPointList = cameraPathAnimators[startPathIndex].GetComponent<CameraPathPointList>();
                CameraPathPoint finishPoint = cameraPathPointList[cameraPathPointList.numberOfPoints - 1];

                return finishPoint.worldPosition + _lookTarget;
            }
            return Vector3.zero;
        }
    }
}
