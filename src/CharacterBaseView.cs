/*
 * Drives the scene side of one battle character. It builds the character object from a loaded
 * prefab, or in debug builds from a bare placeholder. Init then fills the component fields in
 * CreateComponent: controller, animator, face, shadow, life gauge and the CharacterEffect lists.
 * After that it reacts to model and notification calls. Init must run before nearly everything
 * else, because Update, the Notify handlers and the ailment methods read the fields it sets. Each
 * frame Update steps the character toward destination while the run loop plays and keeps the
 * shadow and shield or barrier effects on the hips. Colour and visibility changes fan out over
 * bodyList and characterWeapons, and Dispose destroys the extra objects before the GameObject
 * itself.
 */
namespace Saga {
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 戦闘キャラクタービュー
/// </summary>
public class CharacterBaseView : ActorView, CharacterBaseModel.IChangeParamListener, NotifyHandler.INotifyListener
{
    /// <summary>
    /// キャラの停止してと判定されるギリギリの位置
    /// </summary>
    protected const float stoppingDistance = 0.3f;

    /// <summary>
    /// 重力値
    /// </summary>
    protected const float GRAVITY = 9.8f;


    /// <summary>
    /// キャラクターモデル.
    /// </summary>
    [HideInInspector]
    protected CharacterBaseModel model;

    /// <summary>
    /// CharacterControllerコンポーネント.
    /// </summary>
    [HideInInspector]
    protected CharacterController characterController;

    /// <summary>
    /// Animatorコンポーネント.
    /// </summary>
    [HideInInspector]
    protected Animator animator;

    /// <summary>
    /// LifeCanvasコンポーネント.
    /// </summary>
    [HideInInspector]
    protected LifeCanvas lifeCanvas;

    /// <summary>
    /// LifeCanvas保持用.
    /// </summary>
    [HideInInspector]
    protected GameObject lifeCanvasParent;

    /// <summary>
    /// シャドウ.
    /// </summary>
    [HideInInspector]
    protected GameObject shadow;

    /// <summary>
    /// ダスト.
    /// </summary>
    [HideInInspector]
    protected GameObject moveDust;

    /// <summary>
    /// 腰.
    /// </summary>
    private Transform hips;

    /// <summary>
    /// ムーブエフェクト.
    /// </summary>
    [HideInInspector]
    public GameObject moveEffect;

    /// <summary>
    /// CharacterEffectを適用するレンダラーリスト.
    /// </summary>
    [HideInInspector]
    private List<CharacterEffect> bodyList;

    /// <summary>
    /// CharacterEffectを適用する武器リスト.
    /// </summary>
    [HideInInspector]
    private List<CharacterEffect> characterWeapons;

    /// <summary>
    /// 表情差分.
    /// </summary>
    private CharacterFace characterFace;

    /// <summary>
    /// データ格納用.
    /// </summary>
    private CharacterDefine defineData;
    /// <summary>
    /// Optional: when the prefab has no CharacterStepChangeDefine this stays null, and
    /// SetStepChangeMesh, SetStepChangeAnimation and the step-change branch of NotifyChangeHp do
    /// nothing.
    /// </summary>
    private CharacterStepChangeDefine characterStepChangeDefineData;

    /// <summary>
    /// Used only for the editor gizmo line. In debug builds NotifyAttack sets it to the attack
    /// target, and each UpdateMove resets it to the origin at the character's current height.
    /// OnDrawGizmos draws only while its magnitude is above zero.
    /// </summary>
    protected Vector3 targetPos;

    /// <summary>
    /// 状態異常エフェクト.
    /// </summary>
    protected Dictionary<SkillConst.StatusAilment, GameObject> ailmentsEffect = new Dictionary<SkillConst.StatusAilment,GameObject>();

    /// <summary>
    /// 目的地.
    /// </summary>
    [HideInInspector]
    protected Vector3 destination = Vector3.zero;

    /// <summary>
    /// 運動速度.
    /// </summary>
    [HideInInspector]
    protected Vector3 velocity = Vector3.zero;

    /// <summary>
    /// 歩く速さ.
    /// </summary>
    [HideInInspector]
    protected float walkSpeed = 4.0f;

    /// <summary>
    /// ヒットストップバックアップ用.
    /// </summary>
    [HideInInspector]
    protected Vector3 targetPosition = Vector3.zero;

    /// <summary>
    /// 衝突カウント.
    /// </summary>
    private float collisionTimer;

    /// <summary>
    /// ヒット中のLOD対策用.
    /// </summary>
    private Vector3 hipsStartPosition = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Looked up lazily in NotifyChangeHp, the first time a boss's HP changes, from the UIRoot
    /// object. If no UIRoot exists it stays null and the lookup is repeated on the next call.
    /// </summary>
    private BattleUIView uiView;

    /// <summary>
    /// 動作開始時の座標.
    /// </summary>
    private Vector3 backupPosition = Vector3.zero;

    /// <summary>
    /// 動作開始時の向き.
    /// </summary>
    private Quaternion backupRotation = Quaternion.identity;

    /// <summary>
    /// 死亡完了.
    /// </summary>
    public bool isDefeatEnd;


    /// <summary>
    /// キャラクターの生成.
    /// </summary>
    public static CharacterBaseView CreateCharacter(Character _info, bool _useCache)
    {
        // The prefab path comes from the character info. The resource manager is asked about its
        // loading state before anything is fetched.
        string path = Character.GetModelPrefabPath(_info);
        // With an UNKNOWN loading state no prefab can be fetched. Debug builds build a placeholder
        // instead, and other builds return null, which the caller has to handle.
        if (Singleton<ResourceManager>.Instance.GetLoadingState(path) == Frog.AssetBundles.AssetBundleManager.LoadingState.UNKNOWN) {
            if (Debug.isDebugBuild) {
                return DebugCreateCharacter(_info);
            } else {
                return null;
            }
        }

        // Fetch hands back the prefab asset, so a scene copy is instantiated from it.
        GameObject characterObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.Fetch<GameObject>(path)) as GameObject;

        // A prefab that already carries a CharacterBaseView, or a subclass of it, keeps that
        // component; otherwise a plain base view is added. The returned view's fields stay unset
        // until Init runs.
        CharacterBaseView charaView = characterObj.GetComponent<CharacterBaseView>();
        if( charaView == null) {
            charaView = characterObj.AddComponent<CharacterBaseView>();
        }

        return charaView;
    }

    /// <summary>
    /// デバッグ時に CharacterBaseView を生成する.
    /// </summary>
    public static CharacterBaseView DebugCreateCharacter(Character _info)
    {
        // The name is the character id and display level joined by an underscore, e.g. id 1001 at
        // level 5 gives 1001_5. The same string is shown on the floating label below.
        string name = string.Format("{0}_{1}", _info.characterId, _info.DisplayLevel);
        GameObject characterObj = new GameObject(name);

        // These are the components CreateComponent reads with GetComponent and
        // GetComponentInChildren, so the placeholder has a controller, renderer, animator and
        // CharacterDefine to find.
        characterObj.AddComponent<UnityEngine.CharacterController>();
        characterObj.AddComponent<UnityEngine.SkinnedMeshRenderer>();
        characterObj.AddComponent<UnityEngine.Animator>();
        TransformBillboardable billboardComponent = characterObj.AddComponent<TransformBillboardable>();
        billboardComponent.reverse = true;
        // Every anchor points at the placeholder's own transform, so all effects resolve to its
        // origin. bodyEmitter and hitEmitter are left unset, and BodyEmitter and HitEmitter then
        // fall back to emitter.
        CharacterDefine define = characterObj.AddComponent<CharacterDefine>();
        define.root = characterObj.transform;
        define.headEmitter = characterObj.transform;
        define.faceEmitter = characterObj.transform;
        define.emitter = characterObj.transform;
        // A small text canvas child shows the placeholder's name. It is scaled by 0.01 to turn
        // canvas units into world units.
        GameObject textObject = new GameObject("dummyName");
        UnityEngine.UI.Text text = textObject.AddComponent<UnityEngine.UI.Text>();
        text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        text.alignment = TextAnchor.MiddleCenter;
        text.fontSize = 20;
        text.color = Color.black;
        text.text = name;
        textObject.AddComponent<UnityEngine.Canvas>();
        text.transform.SetParent(characterObj.transform, false);
        textObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        CharacterBaseView charaView = characterObj.AddComponent<CharacterBaseView>();

        return charaView;
    }




    #region Public Methods

    /// <summary>
    /// CharacterBaseModel を返す.
    /// </summary>
    public CharacterBaseModel characterBaseModel { get { return model; } }

    /// <summary>
    /// CharacterController を返す.
    /// </summary>
    public CharacterController GetCharacterController { get { return characterController; } }

    /// <summary>
    /// LifeCanvasを返す.
    /// </summary>
    public LifeCanvas LifeCanvas { get { return lifeCanvas; } }

    /// <summary>
    /// 目標位置。.
    /// </summary>
    public Vector3 TargetPosition { get { return targetPosition; } set { targetPosition = value; } }

    /// <summary>
    /// ダストエフェクト.
    /// </summary>
    public GameObject MoveDust { get { return moveDust; } }


    #region Transforms

    /// <summary>
    /// エフェクト発声位置を返す.
    /// </summary>
    public Transform Emitter { get { return defineData.emitter; } }

    /// <summary>
    /// 足元を返す.
    /// </summary>
    public Transform Root { get { return defineData.root; } }

    /// <summary>
    /// 表情を返す.
    /// </summary>
    public Transform FaceEmitter { get { return defineData.faceEmitter; } }

    /// <summary>
    /// 頭の部分を返す.
    /// </summary>
    public Transform HeadEmitter {
        get { return defineData.headEmitter; }
    }

    /// <summary>
    /// 体の部分を返す.
    /// </summary>
    public Transform BodyEmitter {
        // Falls back to the general emitter when the prefab defines no body emitter. HitEmitter
        // below uses the same fallback; NotifyDamage reads it as the hit position.
        get { return defineData.bodyEmitter != null ? defineData.bodyEmitter : defineData.emitter; }
    }

    /// <summary>
    /// 被弾の部分を返す.
    /// </summary>
    public Transform HitEmitter {
        get { return defineData.hitEmitter != null ? defineData.hitEmitter : defineData.emitter; }
    }

    /// <summary>
    /// ヒット中のLOD対策用.
    /// </summary>
    public Transform Hips { get {return hips; }}

    #endregion Transforms

    /// <summary>
    /// 目的地.
    /// </summary>
    public Vector3 Destination { get { return destination; } set { destination = value; } }

    /// <summary>
    /// Nullable because a hierarchy with no SkinnedMeshRenderer has no bounds to report. Otherwise
    /// it gives the world-space bounds of the first renderer GetComponentInChildren finds.
    /// </summary>
    public Bounds? bounds {
        get {
            SkinnedMeshRenderer skinned = GetComponentInChildren<SkinnedMeshRenderer>();
            if(skinned == null) {
                return null;
            }
            return skinned.bounds;
        }
    }

    #endregion Public Methods




    #region Overrided

    /// <summary>
    /// Stores the model and builds the components; it must run once after creation. With a null
    /// model the object keeps its name, and CreateComponent stops before the flying-effect and
    /// life-gauge steps.
    /// </summary>
    public override void Init(ActorModel _model, ActorController _contoller) {

        base.Init(_model, _contoller);
        if (_model != null) {
            model = _model as CharacterBaseModel;
            // Renames the object to chr, id, star and actor id, e.g. id 12, star 3 and actor A1
            // give chr12_3_A1.
            name = "chr" + model.id + "_" + model.info.star + "_" + model.actorId;
        }

        // Runs after the model is stored, because CreateComponent reads model.info.
        CreateComponent();
    }

    /// <summary>
    /// Both overloads return a point on the character's current horizontal plane. Any given y is
    /// replaced by transform.position.y, so the _y argument has no effect.
    /// </summary>
    protected Vector3 CharacterVector3(float _x, float _y, float _z) {
        return new Vector3(_x, transform.position.y, _z);
    }

    protected Vector3 CharacterVector3(Vector3 _position) {
        return new Vector3(_position.x, transform.position.y, _position.z);
    }

    /// <summary>
    /// The target is flattened to the character's own height, so the character turns only around
    /// the vertical axis and never tilts.
    /// </summary>
    protected void CharacterLookAt(Vector3 _position) {
        transform.LookAt(CharacterVector3(_position));
    }

    /// <summary>
    /// Saves position and rotation for RestoreCharacterLocation. Before the first backup, a restore
    /// moves the character to the field defaults: the origin with identity rotation.
    /// </summary>
    public void BackupCharacterLocation() {
        backupPosition = transform.position;
        backupRotation = transform.rotation;
    }

    public void RestoreCharacterLocation() {
        transform.position = backupPosition;
        transform.rotation = backupRotation;
    }

    #endregion Overrided

    /// <summary>
    /// With worldPositionStays false the local position, rotation and scale are kept, so the
    /// character takes the same local offset under the new parent.
    /// </summary>
    public void SetParent(Transform _paernt) {
        transform.SetParent(_paernt, false);
    }

    /// <summary>
    /// Takes a dust effect from EffectManager and attaches it at the feet (Root) with zero offset.
    /// It stays hidden until SetDust(true). Root reads defineData, so CreateComponent must have
    /// run.
    /// </summary>
    public void SetDust() {
        moveDust = Singleton<EffectManager>.Instance.Get("Additional/Effects/Battle/Common/Prefab/EF_Battle_0012");
        if(moveDust != null) {
            moveDust.transform.SetParent(Root);
            moveDust.transform.localPosition = Vector3.zero;
            moveDust.SetActive(false);
        }
    }

    /// <summary>
    /// コンポーネント生成.
    /// ここでModelの状態やパラメーターから必要なコンポーネントを組み込む.
    /// </summary>
    private void CreateComponent() {
        // Components are looked up on this object only. The animator, controller and
        // CharacterDefine are used without null checks, so the prefab must carry all three.
        characterController = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        characterFace = GetComponent<CharacterFace>();
        defineData = GetComponent<CharacterDefine>();
        characterStepChangeDefineData = GetComponent<CharacterStepChangeDefine>();

        // Update and the pause logic test animator.speed, so the character starts unpaused with
        // its controller active.
        animator.speed = 1.0f;
        characterController.enabled = true;

        SetCharacterFace(CharacterConst.Face.NORMAL);

        CharacterPattern pattern = GetComponent<CharacterPattern>();
        if (pattern != null) {
            // The texture pattern comes from the model info, so a prefab with a CharacterPattern
            // needs a model here.
            pattern.SetPattern(model.info.texturePattern);
        }

        if (defineData.weaponPairs != null) {
            for (int i = 0; i < defineData.weaponPairs.Length; i++) {
                defineData.weaponPairs[i].EqipWeapon();
            }
        }

        //----------------------------------------
        // CharacterEffect
        //----------------------------------------
        // Body.
        bodyList = new List<CharacterEffect>();
        // Only the first SkinnedMeshRenderer in the hierarchy gets a CharacterEffect, so bodyList
        // ends up with exactly one entry. The prefab must contain at least one such renderer.
        SkinnedMeshRenderer skinned = GetComponentInChildren<SkinnedMeshRenderer>();
        CharacterEffect bodyEffect = skinned.gameObject.GetComponent<CharacterEffect>();
        if (bodyEffect == null) {
            bodyEffect = skinned.gameObject.AddComponent<CharacterEffect>();
        }
        if (bodyEffect != null) {
            bodyList.Add(bodyEffect);
        }

        // Weapon.
        characterWeapons = new List<CharacterEffect>();
        // Weapons get their own CharacterEffect, so colour, fade, fog and ailment changes reach
        // them as well. Null pairs and pairs without a weapon object are skipped, so this list can
        // be shorter than weaponPairs.
        WeaponPair[] weaponPalrs = defineData.weaponPairs;
        if (weaponPalrs != null) {
            for (int i = 0; i < weaponPalrs.Length; i++) {
                WeaponPair weaponPair = weaponPalrs[i];
                if (weaponPair == null || weaponPair.weapon == null) {
                    continue;
                }
                CharacterEffect characterEffect = weaponPair.weapon.GetComponent<CharacterEffect>();
                if (characterEffect == null) {
                    characterEffect = weaponPair.weapon.AddComponent<CharacterEffect>();
                }
                characterWeapons.Add(characterEffect);
            }
        }
        // Fog is cleared once both lists exist; EnableFog returns early while bodyList is still
        // null.
        EnableFog(false);

        // 腰のあたりを探す.
        hips = this.transform.FindChild("Reference/Hip");
        if (hips == null) {
            // アバター.
            this.hips = this.transform.FindChild("Reference/Hips");
            if (hips == null) {
                this.hips = this.transform;
            }
        }

        // The rest position is read after a 0.1 s delay, not now. Until then hipsStartPosition
        // stays zero, so UpdateAilmentEffect uses the hips' full local offset during that time.
        StartCoroutine(SetHipsStartPosition());

        // 影の生成.
        shadow = GameObject.Instantiate(Resources.Load<GameObject>("Characters/CharacterShadow")) as GameObject;
        shadow.transform.localPosition = Vector3.zero;
        UpdateShadow();
        // The shadow's width follows the collider radius divided by 0.6. A radius of 0.3 gives
        // scale 0.5 on x and z; a radius of 0.6 gives 1.
        float scale = characterController.radius / (0.6f);
        shadow.transform.localScale = new Vector3(scale, 1.0f, scale);
        shadow.transform.SetParent(this.transform, false);

        // SetActive(true) also hooks the animator's wait-state callback, which happens only when a
        // model is present.
        SetActive(true);
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].DefualtColor();
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].DefualtColor();
        }

        // OnControllerColliderHit counts only objects on this layer as blocking characters.
        // NotifyDefeat moves a character off it and NotifyRevive moves it back.
        gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));

        // A step-change character starts at level 0: only the first tagged mesh is shown and the
        // first controller is used.
        SetStepChangeMesh(0);
        SetStepChangeAnimation(0);

        if (model == null) {
            return;
        }
        //空を飛ぶキャラクター描画
        if (model.info.aviation == CharacterConst.Aviation.ODIN) {
            // For ODIN aviation, an existing child effect becomes moveEffect. UpdateMove shows it
            // while running and Update hides it when the move stops.
            Transform moveEffectTransform = transform.Find("EF_Battle_3015");
            if(moveEffectTransform != null) {
                moveEffect = moveEffectTransform.gameObject;
            }
        }

        //LifeCanvasを作成する
        lifeCanvasParent = new GameObject("LifeCanvas");
        lifeCanvasParent.transform.SetParent(transform, false);
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Characters/LifeCanvas/LifeCanvas")) as GameObject;
        lifeCanvas = obj.GetComponent<LifeCanvas>();
        lifeCanvas.Init(model.id);
        lifeCanvas.SetHp(1.0f);
        lifeCanvas.SetParent(lifeCanvasParent.transform);
        // The gauge height defaults to the controller height. When a head emitter exists it
        // becomes that emitter's world y plus 0.4, e.g. a head at y 1.5 gives 1.9. The result is
        // written as the holder's world position, with x 0 and z 0.1.
        float charaPos = characterController.height;
        if (defineData.headEmitter != null) {
            charaPos = defineData.headEmitter.position.y +0.4f;
        }

        lifeCanvasParent.transform.position = new Vector3(0.0f, charaPos, 0.1f);

        //charge loopを持っているキャラクターはIsChargeSkillフラグをオンにする
        model.IsChargeSkill = false;
        AnimationClip[] anims = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < anims.Length; i++) {
            if (anims[i].name.Contains("skill_loop")) {
                model.IsChargeSkill = true;
            }
        }
    }

    /// <summary>
    /// Coroutine started by CreateComponent; hips is already non-null by then.
    /// </summary>
    private IEnumerator SetHipsStartPosition() {
        yield return new WaitForSeconds(0.1f);
        hipsStartPosition = hips.transform.localPosition;
    }

    /// <summary>
    /// Activating also installs a callback that runs whenever the animator enters the wait state. A
    /// defeated character is forced back into the down clip; otherwise the state parameter, model
    /// state and face return to idle. The local animator shadows the field, and the down branch
    /// uses the field. Deactivating only hides the object.
    /// </summary>
    public void SetActive(bool _isActive) {
        gameObject.SetActive(_isActive);
        if(_isActive == true && model != null) {
            Animator animator = GetComponent<Animator>();
            CharacterBaseStateWait wait = animator.GetBehaviour<CharacterBaseStateWait>();
            if(wait != null) {
                wait.SetOnStateEnterWaitAction(
                    delegate
                    {
                        if (model == null) {
                            return;
                        }
                        if (model.currentState == CharacterConst.CharacterState.DEFEAT) {
                            this.animator.Play("down");
                        } else {
                            animator.SetInteger("state", (int)AnimationState.WAIT);
                            model.currentState = CharacterConst.CharacterState.IDLE;
                            SetCharacterFace(CharacterConst.Face.NORMAL);
                        }
                    }
                );
            }
        }
    }

    /// <summary>
    /// Hides the object before the base cleanup and drops the model, so Update and the
    /// model-checking handlers stop. It then resets colours, destroys the shadow, gauge and
    /// effects, and finally the GameObject.
    /// </summary>
    public override void Dispose() {
        gameObject.SetActive(false);
        base.Dispose();

        model = null;

        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].DefualtColor();
        }
        bodyList = null;
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].DefualtColor();
        }
        characterWeapons = null;

        animator = null;


        defineData = null;

        DestroyAdditionalGameObjects();

        if (gameObject != null) {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Each frame this returns at once without a model, during hit stop (the model disallows
    /// animation), or while paused (animator speed 0). Movement runs only outside the motion-test
    /// scene and while the model reports moving.
    /// </summary>
    private void Update() {
        if (model == null) {
            return;
        }



        // ヒットストップ中は停止.
        if (model.IsEnableAnimation() == false) {
            return;
        }

        if (animator.speed == 0.0f) {
            return;
        }

        // 移動更新.
        if (SceneManager.Instance.CurrentScene != SceneManager.SceneId.TEST_MOTION &&
            model.IsMove() == true) {
            BattleConst.CharacterMoveType move = UpdateMove();
            // Arrival or a collision stop ends the move. The previous state is saved, the state
            // becomes IDLE, and the animator switches to wait before moveType records why the move
            // stopped.
            if (move == BattleConst.CharacterMoveType.STOP_ARRIVED || move == BattleConst.CharacterMoveType.STOP_COLLISION) {
                model.prevState = model.currentState;
                model.currentState = CharacterConst.CharacterState.IDLE;
                StartAnimation();
                model.moveType = move;
                //エフェクトがあるキャラだけに絞る
                if (model.info.aviation == CharacterConst.Aviation.ODIN && moveEffect != null) {
                    moveEffect.SetActive(false);
                }
            }
        }

        // The shadow and ailment effects follow the hips on every unpaused frame, whether or not
        // the character is moving.
        UpdateShadow();
        UpdateAilmentEffect();
    }

    /// <summary>
    /// 表情を設定します.
    /// </summary>
    /// <param name="_face">表情状態.</param>
    private void SetCharacterFace(CharacterConst.Face _face) {
        if (characterFace == null) {
            return;
        }

        characterFace.SetFaceState(_face);
    }

    #region Overrided
    /// <summary>
    /// Both pause-colour methods pass the state to every body and weapon effect. They return early
    /// if called before CreateComponent has built bodyList.
    /// </summary>
    public override void SetPauseColor(int _state) {
        if (bodyList == null) {
            return;
        }
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnBlackOut(_state);
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnBlackOut(_state);
        }
    }

    public override void SetResumeColor(int _state) {
        if (bodyList == null) {
            return;
        }
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnBlackOutEnd(_state);
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnBlackOutEnd(_state);
        }
    }
    #endregion Overrited

    /// <summary>
    /// Unlike the pause-colour methods there is no list check, so CreateComponent must have run
    /// before this is called.
    /// </summary>
    public void SetNormalColor() {
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].DefualtColor();
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].DefualtColor();
        }
    }

    /// <summary>
    /// The completion callback goes only to the body effects, so it fires from the single body
    /// entry and never from the weapons.
    /// </summary>
    public void OnFadeWhite(float _duration, System.Action _callback) {
        if (bodyList == null) {
            return;
        }
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnFadeWhite(_duration, _callback);
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnFadeWhite(_duration, null);
        }
    }

    public void OnFadeWhiteEnd() {
        if (bodyList == null) {
            return;
        }
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnFadeWhiteEnd();
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnFadeWhiteEnd();
        }
    }
    
    /// <summary>
    /// 一時停止開始.
    /// </summary>
    public override void OnPause() {
        // A defeated character is not paused. A view without a model is paused.
        if (model != null) {
            if (model.IsDefeat()) {
                return;
            }
        }
        EnableAnimation(false);
    }

    /// <summary>
    /// 一時停止終了.
    /// </summary>
    public override void OnResume() {
        // Resuming restores the model's own animation flag instead of forcing speed 1, so a
        // character whose model still disallows animation, such as during hit stop, stays frozen
        // after the pause.
        if (model == null) {
            return;
        }
        if (model.IsDefeat()) {
            return;
        }

        EnableAnimation(model.IsEnableAnimation());
    }



    /// <summary>
    /// Like CameraMoveFront, but the camera is pulled back when the mesh would overflow the allowed
    /// share of the view height.
    /// </summary>
    public void CameraMoveFrontCorrection(Camera _camera, CharacterConst.Aviation _aviation, float _distance = 4.5f, float _limitFillRate = 0.8f, Vector3? _offset = null) {
        SkinnedMeshRenderer skin = GetComponentInChildren<SkinnedMeshRenderer>();
        float add = 0.0f;
        float baseDitance = _distance;
        // The check compares the half view height at _distance, times _limitFillRate plus 0.8,
        // with the mesh's local top. With fov 60, 4.5 and 0.8 the limit is 4.5 × 0.577 × 0.8 + 0.8
        // ≈ 2.88. A mesh top of 4.0 exceeds it, so the distance becomes (4.0 − 0.8) / 0.577 / 0.8
        // ≈ 6.93. add then becomes (6.93 − 4.5) × 0.25 ≈ 0.61.
        if (_distance * Mathf.Tan(_camera.fieldOfView * 0.50f * Mathf.Deg2Rad) * _limitFillRate + 0.8f < skin.sharedMesh.bounds.max.y) {
            _distance = (skin.sharedMesh.bounds.max.y - 0.8f) / Mathf.Tan(_camera.fieldOfView * 0.50f * Mathf.Deg2Rad) / _limitFillRate;
            add = (_distance - baseDitance) * 0.25f;
        }

        // The camera goes _distance in front along the character's yaw only. Flying characters get
        // the renderer's world bounds centre as height; others get 0.8 above the feet plus add,
        // then any offset. The look target is the character's x and z at that same height, so the
        // view stays level.
        Vector3 pos = Quaternion.Euler(0.0f, transform.eulerAngles.y, 0.0f) * new Vector3(0.0f, 0.0f, _distance);
        pos.x += transform.position.x;
        pos.z += transform.position.z;
        if (_aviation == CharacterConst.Aviation.AVIATION) {
            pos.y += skin.bounds.center.y;
        }
        else {
            pos.y += 0.8f + transform.position.y;
            if (add != 0.0f) {
                pos.y += add;
            }
        }

        if (_offset != null) {
            pos += (Vector3)_offset;
        }

        _camera.transform.position = pos;
        pos.x = transform.position.x;
        pos.z = transform.position.z;

        _camera.transform.LookAt(pos);
    }

    /// <summary>
    /// Same placement as CameraMoveFrontCorrection without the fill check. The renderer is looked
    /// up only for AVIATION characters.
    /// </summary>
    public void CameraMoveFront(Camera _camera, CharacterConst.Aviation _aviation, float _distance = 4.5f, Vector3? _offset = null) {
        Vector3 pos = Quaternion.Euler(0.0f, transform.eulerAngles.y, 0.0f) * new Vector3(0.0f, 0.0f, _distance);
        pos.x += transform.position.x;
        pos.z += transform.position.z;
        if (_aviation == CharacterConst.Aviation.AVIATION) {
            SkinnedMeshRenderer skin = GetComponentInChildren<SkinnedMeshRenderer>();
            pos.y += skin.bounds.center.y;
        }
        else {
            pos.y += 0.8f + transform.position.y;
        }

        if (_offset != null) {
            pos += (Vector3)_offset;
        }

        _camera.transform.position = pos;
        pos.x = transform.position.x;
        pos.z = transform.position.z;

        _camera.transform.LookAt(pos);

    }

    #region AnimationMethod

    /// <summary>
    /// アニメーション開始.
    /// </summary>
    public virtual void StartAnimation() {
        // Maps the model's current state to the animator's integer state and a face. Nothing
        // happens while the animator object is inactive. Every state except DEFEAT first clears
        // onDefeat.
        if(animator == null || !animator.gameObject.activeSelf) {
            return;
        }

        if(model.currentState != CharacterConst.CharacterState.DEFEAT) {
            if(animator.GetBool("onDefeat")) {
                animator.SetBool("onDefeat", false);
            }
        }
        switch (model.currentState) {
            case CharacterConst.CharacterState.IDLE:
            case CharacterConst.CharacterState.CHARGE:
                animator.SetInteger("state", (int)AnimationState.WAIT);
                SetCharacterFace(CharacterConst.Face.NORMAL);
                break;
            case CharacterConst.CharacterState.MOVE:
                animator.SetInteger("state", (int)AnimationState.RUN);
                SetCharacterFace(CharacterConst.Face.NORMAL);
                break;
            case CharacterConst.CharacterState.ATTACK:
                animator.SetInteger("state", (int)AnimationState.ATTACK_SLASH);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            case CharacterConst.CharacterState.DAMAGE:
                animator.SetInteger("state", (int)AnimationState.DAMAGE);
                SetCharacterFace(CharacterConst.Face.SAD);
                break;
            case CharacterConst.CharacterState.DAMAGE_HEAVY:
                animator.SetInteger("state", (int)AnimationState.DAMAGE_HEAVY);
                SetCharacterFace(CharacterConst.Face.SAD);
                break;
            // DEFEAT plays the down clip directly instead of setting the state integer. It also
            // schedules OnDefeatEnd 0.5 s later, which destroys the ailment effects.
            case CharacterConst.CharacterState.DEFEAT:
                animator.Play("down");
                animator.SetBool("onDefeat", true);
                SetCharacterFace(CharacterConst.Face.SAD);
                Invoke("OnDefeatEnd", 0.5f);
                break;
            case CharacterConst.CharacterState.WIN:
                animator.SetInteger("state", (int)AnimationState.WIN);
                SetCharacterFace(CharacterConst.Face.GLAD);
                break;
            case CharacterConst.CharacterState.SKILL:
                animator.SetInteger("state", (int)AnimationState.ATTACK_SKILL_START);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            case CharacterConst.CharacterState.SKILL_LOOP_END:
                animator.SetInteger("state", (int)AnimationState.ATTACK_SKILL_END);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            case CharacterConst.CharacterState.AUTO_01:
                animator.SetInteger("state", (int)AnimationState.ATTACK_AUTO_01);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            case CharacterConst.CharacterState.AUTO_02:
                animator.SetInteger("state", (int)AnimationState.ATTACK_AUTO_02);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            case CharacterConst.CharacterState.BURST:
                animator.SetInteger("state", (int)AnimationState.ATTACK_BURST);
                SetCharacterFace(CharacterConst.Face.ANGLY);
                break;
            default:
                break;
        }

        // Dust is hidden for every state except MOVE and MOVE_LOOP. MOVE_LOOP has no case in the
        // switch above, so it leaves the animator state as it is.
        if (model.currentState != CharacterConst.CharacterState.MOVE &&
            model.currentState != CharacterConst.CharacterState.MOVE_LOOP) {
            SetDust(false);
        }
    }

    public void SetHomeWait(bool _isHome) {
        // waitBlend is 1 for the home wait pose and 0 otherwise.
        animator.SetFloat("waitBlend", _isHome == true ? 1.0f : 0.0f);
    }

    /// <summary>
    /// 空気ダスト.
    /// </summary>
    public void SetDust(bool _isShow) {
        // Applies only to ground (NORMAL aviation) characters outside debug mode that have a dust
        // object. The dust is switched on only when a show is asked for and it is off; every other
        // case, including a show request while it is already on, switches it off.
        if (model.info.aviation == CharacterConst.Aviation.NORMAL && moveDust != null && !model.isDebugMode()) {
            if (!moveDust.activeSelf && _isShow) {
                moveDust.SetActive(true);
            }
            else {
                moveDust.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the thrown attack effect path only when CharacterDefine names one and its id is
    /// non-zero. Otherwise it returns null, which OnAttackHit reads as having no projectile.
    /// </summary>
    public string GetAttackEffectPath() {
        if(defineData != null) {
            if (defineData.throwAttackEffect != null &&
                defineData.throwAttackEffectId != 0 ) {
                return defineData.throwAttackEffect;
            }
        }
        return null;
    }

    #endregion AnimationMethod

    /// <summary>
    /// HPゲージ更新.
    /// </summary>
    private void DispLife(int _maxHp, int _currentHp) {
        // The gauge fill is current / max, e.g. 300 of 1200 gives 0.25. It is updated only while
        // the gauge reports itself active. A max of 0 gives a non-finite ratio.
        if (lifeCanvas != null) {
            if (lifeCanvas.IsActive()) {
                lifeCanvas.SetHp((float)_currentHp / (float)_maxHp);
                lifeCanvas.LifeCanvasIn();
            }
        }

    }

    /// <summary>
    /// The gauge is only told to play its out step; it is not destroyed.
    /// </summary>
    public void HideLife() {
        if (lifeCanvas != null) {
            lifeCanvas.LifeCanvasOut();
        }
    }

    /// <summary>
    /// 移動更新.
    /// </summary>
    public virtual BattleConst.CharacterMoveType UpdateMove() {

        // Moves one step per call toward destination. In debug builds the gizmo target is first
        // reset to the origin at the character's height.
        if (Debug.isDebugBuild) {
            targetPos = CharacterVector3(Vector3.zero);
        }
        BattleConst.CharacterMoveType type = BattleConst.CharacterMoveType.NONE;

        UnityEngine.AnimatorStateInfo animlayer = animator.GetCurrentAnimatorStateInfo(0);
        // Returns NONE without moving unless the base layer is in the run loop state, so movement
        // waits until the run transition reaches its loop. Without an assigned controller this
        // check is skipped.
        if (animator.runtimeAnimatorController != null && Animator.StringToHash("Base Layer.Run.run_loop") != animlayer.fullPathHash) {
            return type;
        }

        //エフェクトがあるキャラだけに絞る
        if (model.info.aviation == CharacterConst.Aviation.ODIN && moveEffect != null && moveEffect.activeSelf == false) {
            moveEffect.SetActive(true);
        }

        // The loop body runs at most once per call; every path leaves through a break.
        while (true) {
            Vector3 diff = destination - this.transform.position;
            Vector3 direction = diff.normalized;
            
            // Arrival uses squared distance: below 0.09, within 0.3 units (stoppingDistance),
            // destination snaps to the current position and STOP_ARRIVED is returned. E.g. 0.25
            // away gives 0.0625 and counts as arrived; 0.35 away gives 0.1225 and keeps moving.
            float dis = (this.transform.position - destination).sqrMagnitude;

            //見る方向を更新する.
            if (direction.sqrMagnitude != 0.0f) {
                Vector3 lookDirection = Quaternion.LookRotation(direction).eulerAngles;
                lookDirection.x = 0;
                lookDirection.z = 0;
                transform.rotation = Quaternion.Euler(lookDirection);
            }

            //誤差範囲を求める.
            if (dis < 0.09f) {
                destination = this.transform.position;
                type = BattleConst.CharacterMoveType.STOP_ARRIVED;
                break;
            }

            if (type != BattleConst.CharacterMoveType.NONE) {
                velocity = Vector3.zero;
            }
            else {
                velocity = direction * walkSpeed;
            }

            //重力を追加.
            velocity.y = 0.0f;
            // Frame time is smoothed and capped at 0.05 s, so one call moves at most 4.0 × 0.05 =
            // 0.2 units horizontally.
            float deltaTime = Mathf.Min(Time.smoothDeltaTime, 0.05f);

            // 重力 + y軸方向への減速をざっくり加算
            Vector3 yMove = Vector3.zero;
            // Ground characters also get gravity of 9.8 × dt and a flat 1-unit downward push on
            // every call, which keeps the controller on the ground. Flying characters move only
            // horizontally.
            if (model.aviation == false) {
                velocity += Vector3.down * GRAVITY * deltaTime;
                yMove = Vector3.down;
            }
            characterController.Move(velocity * deltaTime + yMove);
            break;
        }

        return type;
    }

    /// <summary>
    /// Unity calls this when characterController.Move touches a collider. Only other characters on
    /// the FieldObject layer count, and a same-party character that is also moving is ignored.
    /// </summary>
    public void OnControllerColliderHit(ControllerColliderHit hit) {
        if (model == null) {
            return;
        }
        int dataLayer = LayerMask.NameToLayer("FieldObject");
        int layer = hit.gameObject.layer;
        if (layer != dataLayer) {
            return;
        }
        CharacterBaseView chara = hit.gameObject.GetComponent<CharacterBaseView>();
        if (chara == null) {
            return;
        }
        if (chara.model.IsMove() == true &&
            chara.model.partyType == model.partyType) {
            //両方移動しているなら影響しないものとして扱う.
            return;
        }

        // Contact time adds up across calls until a stop, and NotifyStartMove resets it. A blocked
        // step (moveLength 0.07 or less) or 0.5 s of total contact ends the move.
        collisionTimer += Time.deltaTime;
        if (hit.moveLength <= 0.07f ||
            collisionTimer >= 0.5f) {
            collisionTimer = 0.0f;
            destination = this.transform.position;
            // Setting destination to the current position means a later UpdateMove reports arrival
            // straight away. moveType marks this stop as a collision.
            model.SetAnimationIdle();
            model.moveType = BattleConst.CharacterMoveType.STOP_COLLISION;
        }
    }

    /// <summary>
    /// 衝突駅もでサークルシャドウ表示座標を計算.
    /// </summary>
    private void UpdateShadow() {
        // Places the shadow under the hips horizontally and at the Root's height, so it follows
        // the body when animations move the hips. In connect battles a Root above 0 puts the
        // shadow at y 0 instead.
        if(shadow == null) {
            return;
        }

        if(hips == null || defineData == null || Root == null) {
            return;
        }
        Vector3 pos = hips.transform.position;
        Transform t = shadow.transform;
        Vector3 shadowPos = t.position;
        shadowPos.x = pos.x;
        shadowPos.z = pos.z;
        shadowPos.y = Root.position.y;
        //連戦バトルは舞台0を基準に地形情報から高さを決定させる
        if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
            if (Root.position.y > 0) {
                shadowPos.y = 0;
            }
        }
        
        t.position = shadowPos;
    }

    /// <summary>
    /// Only shield and barrier group effects are moved here; others stay where ShowEffect parented
    /// them. The position is the body emitter's world position plus how far the hips moved locally
    /// from their start. E.g. start (0,1,0), now (0.2,0.9,0), emitter at (5,1.2,3) gives
    /// (5.2,1.1,3).
    /// </summary>
    private void UpdateAilmentEffect() {
        if (ailmentsEffect == null || ailmentsEffect.Count <= 0) {
            return;
        }
        if (hips == null || BodyEmitter == null) {
            return;
        }
        Vector3 emitter = hips.transform.localPosition - hipsStartPosition + BodyEmitter.transform.position;
        foreach (KeyValuePair<SkillConst.StatusAilment, GameObject> keyValue in ailmentsEffect) {
            if (SkillConst.ShieldsGroup.Contains(keyValue.Key) || SkillConst.BarrieGroup.Contains(keyValue.Key)) {
                if (keyValue.Value == null) {
                    continue;
                }
                Transform t = keyValue.Value.transform;
                Vector3 pos = emitter;
                t.position = pos;
            }
        }
    }

    /// <summary>
    /// StepChangeクリーチャー タグ付けしてるオブジェクトの設定
    /// </summary>
    /// <param name="lv"></param>
    public void SetStepChangeMesh(int lv) {
        // Shows only the mesh whose index equals lv. An lv outside the array hides all of them.
        if (characterStepChangeDefineData != null) {
            for (int i = 0; i < characterStepChangeDefineData.meshes.Length; ++i) {
                characterStepChangeDefineData.meshes[i].gameObject.SetActive(i == lv);
            }
        }
    }

    /// <summary>
    /// StepChangeクリーチャー タグ付けしてるコントローラーに差し替える(idleとかの動作は変わらない)
    /// </summary>
    /// <param name="lv"></param>
    public void SetStepChangeAnimation(int lv) {
        // lv is checked against meshes.Length, so controllers must have at least as many entries
        // as meshes.
        if (characterStepChangeDefineData != null &&
            ( 0 <= lv && lv < characterStepChangeDefineData.meshes.Length )) {
            this.animator.runtimeAnimatorController = characterStepChangeDefineData.controllers[lv];
        }
    }

    /// <summary>
    /// Spawns a new instance at the character's position, unparented. It reads
    /// characterStepChangeDefineData without a check, so it needs a step-change character.
    /// </summary>
    public void PlayStepChangeEffect() {
        if (characterStepChangeDefineData.effectPrefab != null) {
            GameObject obj = GameObject.Instantiate(characterStepChangeDefineData.effectPrefab) as GameObject;
            obj.transform.position = transform.position;
        }
    }

    public void SetAilmentEffectLayer(int _layer) {
        if (ailmentsEffect == null || ailmentsEffect.Count <= 0) {
            return;
        }
        foreach (KeyValuePair<SkillConst.StatusAilment, GameObject> keyValue in ailmentsEffect) {
            if (keyValue.Value != null) {
                // Ailment effects follow the character's layer changes through this.
                keyValue.Value.SetLayerRecursively(_layer);
            }
        }
    }

    /// <summary>
    /// waitSpeed is a multiplier scaled by the field gravity factor. At gravity 150 (factor 1.5),
    /// slow gives 0.75, haste gives 3.0 and cleared gives 1.5. Turning either one off writes the
    /// plain factor, which also cancels the other.
    /// </summary>
    public void StatusAilmentSlow(bool _isEnable) {
        if (_isEnable) {
            // 重い..
            animator.SetFloat("waitSpeed", 0.5f * (float)model.fieldGravity);
        }
        else {
            animator.SetFloat("waitSpeed", 1.0f * (float)model.fieldGravity);
        }
    }

    public void StatusAilmentHaste(bool _isEnable) {
        if (_isEnable) {
            // 速い..
            animator.SetFloat("waitSpeed", 2.0f * (float)model.fieldGravity);
        }
        else {
            animator.SetFloat("waitSpeed", 1.0f * (float)model.fieldGravity);
        }
    }

    /// <summary>
    /// Stores the gravity percent as a factor, so 100 becomes 1.0, and then reapplies waitSpeed
    /// with it. An active SLOW wins over HASTE, and with neither active waitSpeed returns to the
    /// plain factor. An ailment counts as active when its actionCount is above zero.
    /// </summary>
    public void StatusAilmentGravity(int _gravity) {
        if (model != null) {
            model.fieldGravity = _gravity/100f;
            // 重さと速さはやや優先...
            Ailment slow = model.GetAilment(SkillConst.StatusAilment.SLOW, BattleConst.AttackType.NONE);
            if (slow != null && slow.actionCount > 0) {
                StatusAilmentSlow(true);
            }
            else {
                Ailment haste = model.GetAilment(SkillConst.StatusAilment.HASTE, BattleConst.AttackType.NONE);
                if (haste != null && haste.actionCount > 0) {
                    StatusAilmentHaste(true);
                }
                else {
                    StatusAilmentSlow(false);
                    StatusAilmentHaste(false);
                }
            }
        }
    }

    /// <summary>
    /// Petrification swaps the shader on every body and weapon effect, and false swaps it back.
    /// </summary>
    public void StatusAilmentPertification(bool _isEnable) {
        if (_isEnable) {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].SetShader(true);
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].SetShader(true);
            }
        }
        else {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].SetShader(false);
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].SetShader(false);
            }
        }
    }

    /// <summary>
    /// Frozen is turned on and off on every body and weapon effect.
    /// </summary>
    public void StatusAilmentFrozen(bool _isEnable) {
        if (_isEnable) {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].OnFrozen();
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].OnFrozen();
            }
        }
        else {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].OnFrozenEnd();
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].OnFrozenEnd();
            }
        }
    }

    /// <summary>
    /// Darkness hides the body and weapon objects. Through EnableModel it also restarts the idle
    /// animation each time.
    /// </summary>
    public void StatusAilmentDarkness(bool _isEnable) {
        EnableModel(_isEnable == false);
    }

    /// <summary>
    /// Removes the gauge icon and hides any recorded effect. The effect is moved to the character's
    /// parent and handed back to EffectManager before its entry is dropped, and then the
    /// per-ailment visual is undone. FIELD_GRAVITY returns to 100, factor 1. An id with no entry
    /// still gets the icon and undo steps.
    /// </summary>
    public void RemoveAilmentEffect(Ailment _ailment) {
        int lifeCanvasType = 0;

        //機能アイコンのフェードアニメーション開始
        lifeCanvas.RemoveAilment(_ailment.id, _ailment.effectParamType, lifeCanvasType);

        if (ailmentsEffect.ContainsKey(_ailment.id) && ailmentsEffect[_ailment.id] != null) {
            ailmentsEffect[_ailment.id].SetActive(false);
            ailmentsEffect[_ailment.id].transform.SetParent(this.transform.parent,false);
            Singleton<EffectManager>.Instance.Release(ailmentsEffect[_ailment.id]);
        }
        ailmentsEffect.Remove(_ailment.id);

        if (_ailment.id == SkillConst.StatusAilment.PERTIFICATION) {
            StatusAilmentPertification(false);
        }
        if (_ailment.id == SkillConst.StatusAilment.DOT_DARKNESS) {
            StatusAilmentDarkness(false);
        }
        if (_ailment.id == SkillConst.StatusAilment.DOT_FROZEN) {
            StatusAilmentFrozen(false);
        }
        if(_ailment.id == SkillConst.StatusAilment.HASTE) {
            StatusAilmentHaste(false);
        }
        if(_ailment.id == SkillConst.StatusAilment.SLOW) {
            StatusAilmentSlow(false);
        }
        if (_ailment.id == SkillConst.StatusAilment.FIELD_GRAVITY) {
            StatusAilmentGravity(100);
        }
    }

    /// <summary>
    /// Ignored when an effect for this id is already recorded. Otherwise the gauge icon and
    /// per-ailment visual are applied first, so they take effect even when the effect object is
    /// suppressed below.
    /// </summary>
    public void AddStatusAilmentEffect(Ailment _ailment) {
        if (ailmentsEffect.ContainsKey(_ailment.id)) {
            return;
        }

        int lifeCanvasType = 0;

        //機能アイコンのフェードアニメーション開始
        BuffFlipAnimation animation = lifeCanvas.AddAilment(_ailment.id, _ailment.effectParamType, lifeCanvasType);

        if (_ailment.id == SkillConst.StatusAilment.PERTIFICATION) {
            StatusAilmentPertification(true);
        }
        if (_ailment.id == SkillConst.StatusAilment.DOT_FROZEN) {
            StatusAilmentFrozen(true);
        }
        if (_ailment.id == SkillConst.StatusAilment.DOT_DARKNESS) {
            StatusAilmentDarkness(true);
        }
        if (_ailment.id == SkillConst.StatusAilment.HASTE) {
            StatusAilmentHaste(true);
        }
        if (_ailment.id == SkillConst.StatusAilment.SLOW) {
            StatusAilmentSlow(true);
        }
        if (_ailment.id == SkillConst.StatusAilment.FIELD_GRAVITY) {
            StatusAilmentGravity(_ailment.value);
        }

        // 上位が存在する場合は発生させない.
        if (_ailment.priority != 0) {
            Ailment higherOrder = model.ailments.Find ((Ailment x) => {
                return _ailment.priority > x.priority; 
            });
            if (higherOrder != null) {
                if (ailmentsEffect.ContainsKey(_ailment.id)) {
                    if (ailmentsEffect[_ailment.id] != null) {
                        ailmentsEffect[_ailment.id].SetActive(false);
                    }
                    ailmentsEffect.Remove(_ailment.id);
                }
                return;
            }
        }
        // The effect path comes from the static per-ailment table. An entry is recorded only for a
        // non-empty path with a successful ShowEffect, so an ailment without one leaves no entry
        // and is not blocked by the check at the top later.
        if (SkillConst.statusAilmentParam.ContainsKey(_ailment.id)) {
            SkillConst.AilmentParam ailmentParam = SkillConst.statusAilmentParam[_ailment.id];
            if (string.IsNullOrEmpty(ailmentParam.effectPath) == false) {
                GameObject effectObject = ShowEffect(ailmentParam.effectType, ailmentParam.effectPath);
                if (effectObject != null) {
                    ailmentsEffect.Add(_ailment.id, effectObject);
                    effectObject.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
                }
            }
        }
    }


    #region State

    /// <summary>
    /// Restarts the idle animation from wait_switch before changing visibility. It then shows or
    /// hides every body renderer object and every non-null weapon.
    /// </summary>
    public void EnableModel(bool _isEnable) {
        NotifyStartAnimationIdle();
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].gameObject.SetActive(_isEnable);
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            if (characterWeapons[i] == null) {
                continue;
            }
            characterWeapons[i].gameObject.SetActive(_isEnable);
        }
    }

    /// <summary>
    /// Pausing works through animator.speed: 0 stops animation and Update's movement, and 1 resumes
    /// them. Blinking follows the same switch.
    /// </summary>
    public void EnableAnimation(bool _isEnable) {
        if (_isEnable) {
            animator.speed = 1.0f;
            if (characterFace != null) {
                characterFace.EnableBlink(true);
            }
        }
        else {
            animator.speed = 0.0f;
            if (characterFace != null) {
                characterFace.EnableBlink(false);
            }
        }
    }

    /// <summary>
    /// Disabling fog applies a rate of 0 and ignores _rate.
    /// </summary>
    public void EnableFog(bool _isEnable, float _rate = 0.0f) {
        if (bodyList == null) {
            return;
        }
        if (_isEnable) {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].OnApplyFog(_rate);
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].OnApplyFog(_rate);
            }
        }
        else {
            for (int i = 0; i < bodyList.Count; i++) {
                bodyList[i].OnApplyFog(0.0f);
            }
            for (int i = 0; i < characterWeapons.Count; i++) {
                characterWeapons[i].OnApplyFog(0.0f);
            }
        }
    }

    /// <summary>
    /// Destroys what this view created or took from managers. The shadow goes immediately, then the
    /// gauge and its holder, every ailment effect, the dust and the move effect. References are set
    /// to null so a second call skips them, and the ailment dictionary is cleared.
    /// </summary>
    public void DestroyAdditionalGameObjects() {
        if (shadow != null) {
            DestroyImmediate(shadow);
            shadow = null;
        }
        if (lifeCanvas != null) {
            lifeCanvas.Dispose();
            lifeCanvas.SetParent(null);
            Destroy(lifeCanvas.gameObject);
            if (lifeCanvasParent != null) {
                lifeCanvasParent.transform.SetParent(null);
                Destroy(lifeCanvasParent);
            }
            lifeCanvas = null;
            lifeCanvasParent = null;
        }
        foreach (KeyValuePair<SkillConst.StatusAilment, GameObject> keyValue in ailmentsEffect) {
            Destroy(keyValue.Value);
            Destroy(keyValue.Value);
        }
        ailmentsEffect.Clear();

        if (moveDust != null) {
            Destroy(moveDust);
            moveDust = null;
        }

        if (moveEffect != null) {
            Destroy(moveEffect);
            moveEffect = null;
        }
    }

    public void SetShadowActive(bool _isActive) {
        if(shadow == null) {
            return;
        }
        shadow.SetActive(_isActive);
    }

    /// <summary>
    /// 連戦バトルのみ、キャラ（味方・ボス）の足元の影を透明にする
    /// </summary>
    public void SetConnectBattleShadowActive() {
        // Shows the shadow, then hides it again when CharacterDefine flags this character to hide
        // its shadow in connect battles. The shadow ends up shown unless that flag is set.
        if (shadow == null) {
            return;
        }
        shadow.SetActive(true);
        if (defineData.isConnectBattleHideShadow) {
            shadow.SetActive(false);
        }
    }

    /// <summary>
    /// Both overloads return false when no life canvas exists, as for a view initialised without a
    /// model. Otherwise the canvas's result is passed through.
    /// </summary>
    public bool ShowSerifText(int _key, bool _isOnePlay = false) {
        if (lifeCanvas == null) {
            return false;
        }
        return lifeCanvas.ShowSerifText(_key, _isOnePlay);
    }

    public bool ShowSerifText(int _type, string _text) {
        if (lifeCanvas == null) {
            return false;
        }
        return lifeCanvas.ShowSerifText(_type, _text);
    }

    public void RemoveSerifText(int _key) {
        // Unlike ShowSerifText there is no canvas check, so this needs a view with a model.
        lifeCanvas.RemoveSerifText(_key);
    }

    #endregion State
    #region Effect

    /// <summary>
    /// Shortcut for placement with a zero extra offset.
    /// </summary>
    public GameObject ShowEffect(CharacterConst.EffectType _type, string _effectPath, string _rootPath=null) {
        return ShowEffect(_type, _effectPath, Vector3.zero, _rootPath);
    }
    /// <summary>
    /// Returns null for a null path or one the resource manager does not know. Otherwise it returns
    /// the effect from EffectManager, placed according to _type. When no case changes it, the
    /// effect is parented to this object at local _pos.
    /// </summary>
    public GameObject ShowEffect(CharacterConst.EffectType _type, string _effectPath, Vector3 _pos, string _rootPath=null) {
        if(_effectPath == null) {
            return null;
        }

        if(!Singleton<ResourceManager>.Instance.IsExist(_effectPath)) {
            return null;
        }


        GameObject effect = Singleton<EffectManager>.Instance.Get(_effectPath);
        if (effect == null) {
            return effect;
        }
        if (gameObject == null) {
            return effect;
        }

        Transform parent = gameObject.transform;

        // 発動位置の補正(Inspecter側の追加調整)
        switch (_type) {
            // ROOT, EMITTER, HIPS and BONE only change the parent. BODY, HEAD and FACE keep this
            // object as parent and add the emitter's local offset, e.g. a head emitter at local
            // (0,1.6,0) with a zero _pos gives (0,1.6,0). All of these then fall through to the
            // shared parenting at the end.
            case CharacterConst.EffectType.ROOT:
                parent = Root;
                break;
            // ROOT_ROTATION parents and places the effect here and copies the character's local
            // rotation. It then still reaches the shared code, which parents and positions it
            // again with the same values while keeping that rotation.
            case CharacterConst.EffectType.ROOT_ROTATION:
                effect.transform.SetParent(parent,false);
                effect.transform.localPosition = _pos;
                effect.transform.localRotation = transform.localRotation;
                break;
            case CharacterConst.EffectType.EMITTER:
                parent = Emitter;
                break;
            case CharacterConst.EffectType.HIPS:
                parent = hips;
                break;
            // _rootPath is searched below Root; a path that is not found falls back to Root
            // itself.
            case CharacterConst.EffectType.BONE:
                Transform rootBone = Root.transform;
                Transform target = rootBone.FindChild(_rootPath);
                if(target != null) {
                    parent = target;
                }
                else {
                    parent = rootBone;
                }

                break;
            case CharacterConst.EffectType.BODY:
                _pos = _pos + BodyEmitter.localPosition;

                break;
            case CharacterConst.EffectType.HEAD:
                _pos = _pos + defineData.headEmitter.transform.localPosition;
                break;
            case CharacterConst.EffectType.FACE:
                _pos = _pos + defineData.faceEmitter.transform.localPosition;
                break;

            // The HIPS-suffixed types compute a world position from the named emitter plus _pos,
            // then parent to hips and keep that world position. The effect starts at the emitter
            // but afterwards moves with the hips. These cases return early and skip the shared
            // code.
            case CharacterConst.EffectType.HEAD_HIPS:
                parent = hips;
                _pos = _pos + defineData.headEmitter.transform.position;
                effect.transform.position = _pos;
                effect.transform.SetParent(parent,true);
                return effect;
            case CharacterConst.EffectType.FACE_HIPS:
                parent = hips;
                _pos = _pos + defineData.faceEmitter.transform.position;
                effect.transform.position = _pos;
                effect.transform.SetParent(parent, true);
                return effect;
            case CharacterConst.EffectType.ROOT_HIPS:
                parent = hips;
                _pos = _pos + Root.transform.position;
                effect.transform.position = _pos;
                effect.transform.SetParent(parent, true);
                return effect;
            case CharacterConst.EffectType.EMITTER_HIPS:
                parent = hips;
                _pos = _pos + Emitter.transform.position;
                effect.transform.position = _pos;
                effect.transform.SetParent(parent, true);
                return effect;
            case CharacterConst.EffectType.BODY_HIPS:
                parent = hips;
                if (defineData.bodyEmitter != null) {
                    _pos = _pos + defineData.bodyEmitter.transform.position;
                } else {
                    _pos = _pos + Emitter.transform.position;
                }
                effect.transform.position = _pos;
                effect.transform.SetParent(parent, true);
                return effect;
        }

        effect.transform.SetParent(parent, false);
        effect.transform.localPosition = _pos;
        
        return effect;
    }

    #endregion Effect

    /// <summary>
    /// 遠距離のヒットタイミング.
    /// </summary>
    public void OnAttackHit() {
        // Runs at a ranged attack's hit timing; without a model it does nothing.
        if (model == null) {
            return;
        }
        string effectPath = GetAttackEffectPath();
        
        // Characters without a thrown effect, and bosses, post the hit check with the attack info.
        // A boss with a thrown effect in a scene listed in useLongRangeAttackEffectSettingBoss
        // creates an arrow instead, like ordinary ranged characters. An arrow needs at least one
        // target; the actor id and the first target are posted.
        if (effectPath == null || model.IsBoss()) {
            if (effectPath != null && defineData.useLongRangeAttackEffectSettingBoss != null && defineData.useLongRangeAttackEffectSettingBoss.Contains(SceneManager.Instance.CurrentScene)) {
                if (model.atkInfo.targets.Count <= 0) {
                    return;
                }
                object[] args = new object[2] { model.actorId, model.atkInfo.targets[0] };
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyArrowCreate", args);
            }
            else {
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[] { model.atkInfo });
            }
            return;
        }
        else {
            if (model.atkInfo.targets.Count <= 0) {
                return;
            }
            object[] args = new object[2] { model.actorId, model.atkInfo.targets[0] };
            Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyArrowCreate", args);
        }
    }

    /// <summary>
    /// ダメージモーションが終わってからステート変更。
    /// </summary>
    public void OnDamageEnd() {
        if (model == null) {
            return;
        }
        // Only DAMAGE returns to idle here; DAMAGE_HEAVY and all other states are left alone.
        if (model.currentState != CharacterConst.CharacterState.DAMAGE) {
            return;
        }
        model.currentState = CharacterConst.CharacterState.IDLE;
        StartAnimation();
    }

    /// <summary>
    /// ダウン終了時のフェードアウト.
    /// </summary>
    public void OnDownFade(){
        // 死んだときのエフェクトを発生
        GameObject effectObj = Singleton<EffectManager>.Instance.Get("Additional/Effects/Battle/Common/Prefab/death_normal001");
        // The death effect goes at the hips' x and z on the character's ground height and is
        // tagged Finish. The fade-out starts whether or not an effect was available.
        if (effectObj != null) {
            Vector3 vec = hips.transform.position;
            effectObj.transform.position = new Vector3(vec.x, transform.position.y, vec.z);
            effectObj.tag = "Finish";
        }
        // 終了後, 削除
        CharacterFadeOut();
    }

    /// <summary>
    /// キャラクターフェードアウト
    /// </summary>
    public void CharacterFadeOut() {
        // Fades every renderer over 0.5 s. Only the body fades carry the callback, so the object
        // is deactivated and isDefeatEnd is set once, when the single body fade ends.
        System.Action callback = delegate
        {
            SetActive(false);
            isDefeatEnd = true;
        };

        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnFadeOut(0.5f, callback);
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnFadeOut(0.5f, null);
        }
    }

    /// <summary>
    /// ダウン終了.
    /// </summary>
    public void OnDefeatEnd() {
        // Invoked 0.5 s after StartAnimation enters DEFEAT. It destroys the ailment effect objects
        // and clears the dictionary, so later adds for the same ids are not blocked.
        foreach (KeyValuePair<SkillConst.StatusAilment, GameObject> keyValue in ailmentsEffect) {
            Destroy(keyValue.Value);
        }
        ailmentsEffect.Clear();
    }

    /// <summary>
    /// リバイブ終了.
    /// </summary>
    public void OnReviveEnd()
    {
        // Clears onDefeat and reactivates the object, which reinstalls the wait callback. Rebind
        // then resets the animator to its default state. Only the weapons are faded in here.
        animator.SetBool("onDefeat", false);
        SetActive(true);
        Animator reviveAnimator = GetComponent<Animator>();
        reviveAnimator.Rebind();

        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnFadeIn(1f, null);
        }
    }




    #region INotifyListener
    
    /// <summary>
    /// Sets the gauge style and the initial facing, and does nothing without a gauge.
    /// CharacterLookAt treats the vector as a world point, so an enemy at (5,0,3) turns toward
    /// (−1,0,0). That direction lies along the x axis only near the origin.
    /// </summary>
    public void NotifyPartyType(CharacterConst.PartyType type) {
        if (lifeCanvas == null)
        {
            return;
        }
        if (CharacterConst.IsPartyTypePlayer(type) == false) {
            //相手側パーティ
            lifeCanvas.SetType(Saga.LifeCanvas.Type.ENEMY);
            CharacterLookAt(Vector3.left);

        } else {
            //自分側パーティ
            lifeCanvas.SetType(Saga.LifeCanvas.Type.PLAYER);
            CharacterLookAt(Vector3.right);
        }
    }
    
    public void NotifyUpdatePosition(Vector3 _position) {
        // The argument's y is ignored; the character keeps its current height.
        transform.position = CharacterVector3(_position);
    }

    public void NotifyLookAt(Vector3 _position) {
        CharacterLookAt(_position);
    }

    /// <summary>
    /// Turns 10% of the way toward the target per call on the horizontal plane, so repeated calls
    /// close in on the target direction.
    /// </summary>
    public void NotifySlerpLookAt(Vector3 _position) {
        _position.y = 0;
        Vector3 from = new Vector3(transform.position.x, 0.0f, transform.position.z);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_position - from), 0.1f);
    }

    /// <summary>
    /// Orders within √0.1 ≈ 0.32 units of the current destination are ignored, so near-identical
    /// orders do not restart the run. Otherwise this sets a level destination, resets collision
    /// time, switches the model to MOVE and clears moveType.
    /// </summary>
    public void NotifyStartMove(Vector3 _position, bool _isDust) {
        Vector3 newDestination = CharacterVector3(_position);
        if((newDestination-destination).sqrMagnitude <= 0.1f) {
            return;
        }
        destination = newDestination;
        destination.y = transform.position.y;
        collisionTimer = 0.0f;
        model.SetAnimation(CharacterConst.CharacterState.MOVE);
        model.moveType = BattleConst.CharacterMoveType.NONE;
        SetDust(_isDust);
    }

    public void NotifyStartAnimation() {
        StartAnimation();
    }

    public void NotifyStartAnimationIdle() {
        // Forces the wait_switch clip before reapplying the state parameter, so the idle restarts
        // even if the state integer is unchanged.
        animator.Play( "wait_switch" );
        StartAnimation();
    }

    //------------------------------------------
    // エフェクト再生
    //------------------------------------------
    public void NotifyShowEffectEmitter(string _effectPath) {
        ShowEffect(CharacterConst.EffectType.EMITTER, _effectPath);
    }

    public void NotifyShowEffectRoot(string _effectPath) {
        ShowEffect(CharacterConst.EffectType.ROOT, _effectPath);
    }


    /// <summary>
    /// Connect-battle characters skip everything here. A step-change character swaps mesh and
    /// controller and plays the effect when the old and new HP map to different levels.
    /// </summary>
    public void NotifyChangeHp(int _max, int _current, int _result, bool _isInstantly) {
        if(model.info.connectParameters != null) {
            //for connect battle
            return;
        }
        if (characterStepChangeDefineData != null) {
            int current = model.GetStepChangeMeshLevel(_max, _current);
            int result = model.GetStepChangeMeshLevel(_max, _result);
            if (current != result) {
                SetStepChangeMesh(result);
                SetStepChangeAnimation(result);
                PlayStepChangeEffect();
            }
        }

        // A boss first tries the battle UI's boss gauge; when that returns true the floating gauge
        // is not updated.
        if(model.IsBoss() == true &&
            model.info.connectParameters == null)
        {
            if (uiView == null)
            {
                GameObject uiRoot = GameObject.Find("UIRoot");
                if (uiRoot != null) {
                    uiView = uiRoot.GetComponent<BattleUIView>();
                }
            }
            if (uiView != null)
            {
                if (uiView.UpdateBossHP(_max,_result))
                {
                    return;
                }
            }

        }

        DispLife(_max, _result);
    }

    /// <summary>
    /// Faces the attack target and stores it. In debug builds it also becomes the gizmo target.
    /// </summary>
    public void NotifyAttack(Vector3 _position) {
        CharacterLookAt(_position);
        targetPosition = _position;
        if(Debug.isDebugBuild) {
            targetPos = _position;
        }
    }

    /// <summary>
    /// ダメージなどはおこらないが数字を表示したい際.
    /// </summary>
    public void NotifyShowText(BattleConst.DamageTextType _textType, string _text) {
        // The text position depends on who is shown. A boss in a connect battle gets its own
        // position with a wide random spread plus the face emitter's world y. Other bosses get the
        // face emitter with a small upward spread, and everyone else the head emitter.
        // NotifyDamage and NotifyHeal use the same rule.
        Vector3 vec = Vector3.one;
        
        if (model.IsBoss()) {
            if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
                vec = this.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f),
                        UnityEngine.Random.Range(-1.0f, 1.0f),
                        0);
                vec.y = vec.y + defineData.faceEmitter.transform.position.y;
            } else {
                vec = defineData.faceEmitter.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f),
                        UnityEngine.Random.Range(0.0f, 0.5f),
                        0);
            }
        } else {
            vec = HeadEmitter.position + new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f),
                    UnityEngine.Random.Range(-0.2f, 0.15f),
                    0);
        }

        // The argument order is position, text, type, element, bonus, counter, the same layout
        // NotifyDamage and NotifyHeal post.
        object[] args = new object[] {
            vec,
            _text,
            _textType,
            BattleConst.Element.NONE,
            BattleConst.Bonus.NORMAL,
            BattleConst.COUNTER.NORMAL
        };
        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowDamageText", args);
    }

    public void NotifyDamage(string _effectPath, int _value, BattleConst.AttackType _attackType, bool _isCritical, BattleConst.Element _element, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter) {
        // The hit effect is offset from the hit emitter's world position by x within ±0.2 and z
        // between 0.1 and stoppingDistance (0.3), with y unchanged. It is turned to the
        // character's yaw.
        Vector3 vec = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f),
                                  0,
                                  UnityEngine.Random.Range(0.1f, stoppingDistance));

        // Ends the blackout colour for state 32 before the damage flash starts on every body and
        // weapon effect.
        SetResumeColor(32);
        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnDamage();
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnDamage();
        }

        Vector3 center = HitEmitter.position;

        if (_effectPath != null && _effectPath.Length > 0) {
            GameObject effect = Singleton<EffectManager>.Instance.Get(_effectPath);
            if (effect != null) {

                effect.gameObject.SetActive(true);
                effect.transform.localScale = new Vector3(1f, 1f, 1f);
                effect.transform.position = center + vec;
                effect.transform.rotation = Quaternion.Euler(0.0f, transform.eulerAngles.y, 0.0f);
            }
        }

        Vector3 damageTextPosition = Vector3.one;
        if (model.IsBoss()) {
            if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
                damageTextPosition = this.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f),
                        UnityEngine.Random.Range(-1.0f, 1.0f),
                        0);
                damageTextPosition.y = damageTextPosition.y + defineData.faceEmitter.transform.position.y;
            } else {
                damageTextPosition = defineData.faceEmitter.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f),
                        UnityEngine.Random.Range(0.0f, 0.5f),
                        0);
            }
        } else {
            damageTextPosition = HeadEmitter.position + new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f),
                    UnityEngine.Random.Range(-0.2f, 0.15f),
                    0);
        }

        // The damage string gets a one-character prefix by attack type. Physical and
        // magic-physical share one prefix, magic and physical-magic another, and other types get
        // none. E.g. a PHYSICAL hit of 250 gives <250.
        string damageText = string.Empty;

        switch (_attackType) {
            case BattleConst.AttackType.PHYSICAL:
            case BattleConst.AttackType.MAGIC_PHYSICAL:
                damageText = "<";
                break;
            case BattleConst.AttackType.MAGIC:
            case BattleConst.AttackType.PHYSICAL_MAGIC:
                damageText = "=";
                break;
        }

        damageText += _value.ToString();


        BattleConst.DamageTextType textType = BattleConst.DamageTextType.NORMAL;

        object[] args = new object[] {
            damageTextPosition,
            damageText,
            textType,
            _element,
            _bonus,
            _counter,
        };
        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowDamageText", args);

        // Critical hits play their own sound, attached to this object.
        if (_isCritical) {
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.DAMAGE_CRITICAL, this.gameObject);
        } else {
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.DAMAGE, this.gameObject);
        }
    }

    public void NotifyHeal(HealInformation _healInfo) {
        // Heal text is prefixed with ';' and sent with the HEAL type. The heal effect uses the
        // default prefab unless the heal info names a non-empty path, and it is placed at the
        // feet.
        SetResumeColor(32);
        
        Vector3 emitterPosition = Vector3.one;
        if (model.IsBoss()) {
            if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.CONNECT_BATTLE) {
                emitterPosition = this.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f),
                        UnityEngine.Random.Range(-1.0f, 1.0f),
                        0);
                emitterPosition.y = emitterPosition.y + defineData.faceEmitter.transform.position.y;
            } else {
                emitterPosition = defineData.faceEmitter.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f),
                        UnityEngine.Random.Range(0.0f, 0.5f),
                        0);
            }
        } else {
            emitterPosition = HeadEmitter.position + new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f),
                    UnityEngine.Random.Range(-0.2f, 0.15f),
                    0);
        }
        
        object[] args = new object[] {
            emitterPosition,
            ";" + _healInfo.value.ToString(),
            BattleConst.DamageTextType.HEAL,
            BattleConst.Element.NONE,
            BattleConst.Bonus.NORMAL,
            BattleConst.COUNTER.NORMAL
        };

        Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowDamageText", args);

        SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_HEAL, null);

        string effectPath = "Additional/Effects/Battle/ActionSkill/Prefab/EF_Battle_3008";
        if (!string.IsNullOrEmpty(_healInfo.effectPath)) {
            effectPath = _healInfo.effectPath;
        }
        ShowEffect(CharacterConst.EffectType.ROOT, effectPath);
    }

    public void NotifyDefeat() {
        // The whole hierarchy moves to the CI_Image layer, which also drops it from
        // OnControllerColliderHit's FieldObject check. The gauge is hidden, slow, haste and
        // petrification are undone, the model is shown again and animation runs at normal speed.
        gameObject.SetLayerRecursively(LayerMask.NameToLayer("CI_Image"));
        if (lifeCanvas != null) {
            lifeCanvas.SetActive(false);
        }
        StatusAilmentSlow(false);
        StatusAilmentHaste(false);
        StatusAilmentPertification(false);
        EnableModel(true);
        EnableAnimation(true);
        SoundPlayer.Instance.PlaySE(SoundPlayer.SE.DEAD, this.gameObject);
    }

    public void NotifyInitDefeat() {
        // Puts the character straight into the defeated state without any animation: layer change,
        // hidden object, state DEFEAT.
        gameObject.SetLayerRecursively( LayerMask.NameToLayer("CI_Image") );
        if (gameObject) {
            SetActive(false);
        }
        model.currentState = CharacterConst.CharacterState.DEFEAT;
    }

    public void NotifyRevive() {
        // Back on FieldObject, the character counts in collisions again. The face is reset and the
        // revive effect plays at the feet before OnReviveEnd reactivates and rebinds the animator.
        gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
        SetCharacterFace(CharacterConst.Face.NORMAL);
        ShowEffect(CharacterConst.EffectType.ROOT, "Additional/Effects/Battle/ActionSkill/Prefab/EF_Battle_3008");
        OnReviveEnd();
    }

    public void NotifyScale(float _scale) {
        // Uniform scale; the shadow, gauge holder and attached effects are children, so they scale
        // with the character.
        transform.localScale = new Vector3(_scale, _scale, _scale);
    }

    public void NotifyAddStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type) {
        // Adds the buff or debuff icon and flashes every body and weapon effect. Unless quality is
        // low it also shows a positive or a negative value effect, and a value of 0 counts as
        // negative.
        lifeCanvas.AddStatusEffect(_id, _value, _type, model.IsBoss());

        if (PerformanceSetting.GetQuality() != PerformanceSetting.QUALITY_LOW) {
            string effectPath = _value > 0 ? "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1052" : "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1053";
            // A child named after the prefab's last path segment is reused, so repeated buffs
            // reactivate one instance per kind instead of adding more. A new instance gets that
            // name and is parented at the local origin.
            string[] splits = effectPath.Split('/');
            Transform effect = transform.Find(splits[splits.Length - 1]);

            if (effect == null) {
                GameObject newEffect = Singleton<EffectManager>.Instance.Get(effectPath);
                if (newEffect == null) {
                    return;
                }
                else {
                    effect = newEffect.transform;
                }
            }
            effect.gameObject.name = splits[splits.Length - 1];
            effect.gameObject.SetActive(true);
            effect.transform.SetParent(transform, false);
            effect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        for (int i = 0; i < bodyList.Count; i++) {
            bodyList[i].OnBuffDebuff();
        }
        for (int i = 0; i < characterWeapons.Count; i++) {
            characterWeapons[i].OnBuffDebuff();
        }
    }

    public void NotifyRemoveStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type) {
        // Like the add call, this uses the gauge without a null check.
        lifeCanvas.RemoveStatusEffect(_id, _value, _type);
    }

    // Add StatusAilment.
    public void NotifyAddStatusAilment(Ailment _ailment) {
        // Ignored for a missing model or a defeated character. After the visual is added,
        // animation speed is synced again with the model's IsEnableAnimation.
        if (model == null || model.IsDefeat()) {
            return;
        }
        AddStatusAilmentEffect(_ailment);
        EnableAnimation(model.IsEnableAnimation());
    }

    // Remove StatusAilment.
    public void NotifyRemoveStatusAilment(Ailment _ailment) {
        // Same checks and resync as adding, for removal.
        if (model == null || model.IsDefeat()) {
            return;
        }
        RemoveAilmentEffect(_ailment);
        EnableAnimation(model.IsEnableAnimation());
    }

    /// <summary>
    /// 永久支援スキル演出で状態異常・バフアイコン表示用オブジェクトを返す.
    /// </summary>
    public GameObject GetAilmentIcons() {
        // Returns the gauge's Ailment child, or null when there is no gauge or no such child.
        if(lifeCanvas == null) {
            return null;
        }
        Transform t = lifeCanvas.transform.Find("Ailment");
        if(t == null) {
            return null;
        }
        return t.gameObject;
    }

    /// <summary>
    /// This and the following listener callbacks have no visual work in this view.
    /// </summary>
    public void NotifyChangeSkillPoint(int _max, int _current) {

    }

    public void NotifyDefeatEnemy() {

    }

    public void NotifyEnableSkill(bool isEnable, bool isSkillGuageMax) {

    }

    public void NotifyEnableSkillGuage(bool isEnable) {
    }

    public void NotifyUpdateChargeSkillGuage(float _rate) {
    }

    // Debug.
    private void OnDrawGizmosSelected() {
        if (model == null) {
            return;
        }
        if (model.isPreviewMode()) {
            return;
        }
    }

    /// <summary>
    /// Editor gizmo: a line from 1 unit above the character to a point 0.5 above the target. For
    /// enemies the end is lowered back to the target's own height and drawn yellow; for the player
    /// side it is drawn white.
    /// </summary>
    private void OnDrawGizmos() {
        if(model == null) {
            return;
        }

        if (model.isPreviewMode()) {
            return;
        }

        if(targetPos.magnitude > 0) {
            Vector3 pos = new Vector3(this.transform.position.x, this.transform.position.y + 1, this.transform.position.z);
            Vector3 target = new Vector3(targetPos.x, targetPos.y + 0.5f, targetPos.z);
            if (!CharacterConst.IsPartyTypePlayer(model.partyType)) {
                Gizmos.color = Color.yellow;
                target.y -= 0.5f;
            } else {
                Gizmos.color = Color.white;
            }
            Gizmos.DrawLine(pos, target);
        }
    }

    public void OnMouseDown() {
        // Unity calls this when the character's collider is clicked. The actor id is forwarded to
        // IHomeAnimationListener listeners through notify.
        notify.Notify<IHomeAnimationListener>(delegate(IHomeAnimationListener _listener) {
            _listener.NotifyTapCharacter(model.actorId);
        });
    }

    #endregion INotifyListener

#region INotifyListener
    /// <summary>
    /// アニメーション制御リスナーのインターフェースです.
    /// </summary>
    public interface IAnimationListener : NotifyHandler.INotifyListener {
        /// <summary>
        /// 移動終了.
        /// </summary>
        void NotifyMoveEnd(BattleConst.CharacterMoveType type);
        /// <summary>
        /// ヒットのタイミング.
        /// </summary>
        void NotifyAttackHit();
        /// <summary>
        /// スキル発動演出終了.
        /// </summary>
        void NotifySkillStartEffectEnd();

        void NotifyDefeatEnd();

        void NotifyReviveEnd();

        void NotifySkillCancel(SkillConst.Type _type);
    }

    /// <summary>
    /// Receiver for OnMouseDown's tap, keyed by the tapped character's actor id.
    /// </summary>
    public interface IHomeAnimationListener : NotifyHandler.INotifyListener {
        void NotifyTapCharacter(string actorId);
    }

    #endregion INotifyListener
}
}
