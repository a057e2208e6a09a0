/*
 * Plays a full-screen character presentation over the current scene. Play optionally fades out,
 * swaps the caller's camera for the effect cameras, and loads the character. It then adds the UI
 * prefab and drives a CharacterEffectionCore subclass through PreEffect, each step of
 * EffectionCroutine, and PostEffect. Afterwards it fades out, restores the camera, disposes every
 * cached actor, runs the callback and fades back in. Actors are cached by model prefab path and
 * hidden rather than destroyed when swapped. CreateCharacter returns a predicate that coroutines
 * poll each frame until the actor is ready. CharacterEffectionEvolution uses this to show a
 * pre-evolution form, play particles, sound and a background effect, swap in the evolved form,
 * light the star icons, and wait for a tap or click.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters {

    public class CharacterEffection : MonoBehaviour {
        [SerializeField] public Camera effectionCamera;
        [SerializeField] public Camera effectionRenderCamera;
        [SerializeField] public Transform characterEmitter;
        [SerializeField] public Transform characterScaffold;
        [SerializeField] public Canvas canvas;
        [SerializeField] public Canvas frontCanvas;
        [SerializeField] public Image backGround;
        [SerializeField] public GameObject skipButton;
        /// <summary>
        /// Checked before each step of the effect enumeration. Once true, the remaining steps are
        /// skipped and the closing fade lasts 0.3 s instead of 0.2 s. Play resets it.
        /// </summary>
        public bool isSkip = false;

        public int characterId {
            get; protected set;
        }
        public bool isFade {
            get; protected set;
        }
        public Actor characterActor {
            get; protected set;
        }
        /// <summary>
        /// Keyed by model prefab path. Entries survive CharacterDispose(false), which only hides
        /// them, and are disposed only by CharacterDispose(true).
        /// </summary>
        Dictionary<String, Actor> actorCache = new Dictionary<String, Actor>();

        /// <summary>
        /// Loads the background sprite only when the Image has no sprite yet and the resource
        /// exists. The colour is set to white once the sprite arrives.
        /// </summary>
        public void Start() {
            string bgPath = "Additional/Gacha/Textures/bg_gacha";
            if (
                    this.backGround != null
                    && this.backGround.sprite == null
                    && Singleton<ResourceManager>.Instance.IsExist(bgPath)) {
                Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, true, (_ab)=>  {
                    this.backGround.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
                    this.backGround.color = Color.white;
                });
            }
        }

        /// <summary>
        /// characterId and isFade are set before the coroutine starts because PlayCroutine and
        /// PreEffect read them.
        /// </summary>
        public void Play(CharacterEffectionCore _effection, bool _isFade, Action _callback = null) {
            characterId = _effection.characterId;
            isFade = _isFade;
            effectionRenderCamera.gameObject.SetActive(true);
            this.isSkip = false;
            StartCoroutine(PlayCroutine(_effection, _callback));
        }

        IEnumerator PlayCroutine(CharacterEffectionCore _effection, Action _callback) {
            // Without a fade, cameras switch immediately. With a fade, the screen goes black for
            // 0.2 s first and the switch happens after loading, behind the black.
            if (!isFade) {
                EnableChangeCamera(_effection.currentCamera, false);
                effectionRenderCamera.gameObject.SetActive(true);
            }

            if (isFade) {
                LoadingManager.Instance.FadeOut(0.2f, true);
                yield return new WaitForSeconds(0.2f);
            }

            // A characterId of 0 skips the preload, leaving actor creation to the effect's own
            // steps.
            if (characterId != 0) {
                var isCompleteFunc = CreateCharacter(GameManager.Instance.charactersHolder.Get(_effection.characterId));
                while (false == isCompleteFunc()) {
                    yield return null;
                }
            }

            GameObject ui = null;
            if (_effection.uiPrefab != null) {
                ui = UnityEngine.Object.Instantiate(_effection.uiPrefab);
                ui.transform.SetParent(canvas.transform, false);
                // Sibling index 0 draws the UI behind the canvas's other children.
                ui.transform.SetSiblingIndex(0);
            }

            if (isFade) {
                EnableChangeCamera(_effection.currentCamera, false);
                effectionRenderCamera.gameObject.SetActive(true);
            }
            _effection.PreEffect(this, ui);
            // Each value the subclass yields, such as null or WaitForSeconds, is yielded on to
            // Unity, so the subclass's own waits apply here.
            foreach (var i in _effection.EffectionCroutine(this, ui)) {
                if (isSkip) {
                    break;
                }
                yield return i;
            }
            // PostEffect runs even when the steps were cut short by isSkip, so subclasses can tidy
            // up there.
            _effection.PostEffect(this, ui);

            var fadeTime = isSkip ? 0.3f : 0.2f;
            LoadingManager.Instance.FadeOut(fadeTime, true);
            yield return new WaitForSeconds(fadeTime);
            effectionRenderCamera.gameObject.SetActive(false);
            EnableChangeCamera(_effection.currentCamera, true);
            // Disposes every cached actor and empties the cache, not just the one on screen.
            this.CharacterDispose(true);
            if (ui != null) {
                UnityEngine.Object.Destroy(ui);
            }
            if (_callback != null)
                _callback();
            LoadingManager.Instance.FadeIn(0.2f, false);
        }

        /// <summary>
        /// For a cached path, the actor is shown and positioned at once, and the predicate turns
        /// true when its model reaches IDLE. Otherwise the actor is built through CacheCharacter,
        /// and the predicate turns true only after that callback accepts it.
        /// </summary>
        public Func<bool> CreateCharacter(Character _chara) {
            bool isComplete = false;
            characterId = (int)_chara.characterId;
            var path = Character.GetModelPrefabPath(_chara);
            if (actorCache.ContainsKey(path)) {
                // キャッシュされている
                var act = actorCache[path];
                SetActorActive(act, true);
                SetCharacterActor(act);

                var model = act.model as CharacterBaseModel;
                return () => {
                    return model.currentState == CharacterConst.CharacterState.IDLE;
                };
            }
            CacheCharacter(_chara, (_act) => {
                var model = _act.model as CharacterBaseModel;
                // A later CreateCharacter call changes characterId, so an older load arriving
                // afterwards is ignored and its predicate stays false.
                if(characterId != model.info.characterId) {
                    // キャラ変更が即入った場合はスルー
                    return;
                }
                // Hides the previously shown actor, which stays cached, before showing the new
                // one.
                CharacterDispose(false);
                SetCharacterActor(_act);
                SetActorActive(_act, true);
                isComplete = true;
            });

            return () => {
                return isComplete;
            };
        }

        public void CacheCharacter(Character _chara, Action<Actor> _callback) {
            var path = Character.GetModelPrefabPath(_chara);
            // When the path is already cached, this returns without invoking _callback.
            if (actorCache.ContainsKey(path)) {
                // キャッシュされている
                return;
            }

            // In debug builds, when the bundle does not exist, the actor is built directly and the
            // callback runs synchronously before this method returns.
            if (Debug.isDebugBuild &&
                false == Singleton<ResourceManager>.Instance.IsExist(path)) {
                var act = Actor.CreateCharacterBase(null, _chara);
                this.actorCache.Add(path, act);
                if (_callback != null)
                    _callback(act);
                var view = act.view as CharacterBaseView;
                view.GetCharacterController.enabled = false;
            }
            else {
                Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, (_ab) => {
                    Actor act;
                    // TryGetValue handles two requests for one path both reaching this callback;
                    // the second reuses the first actor instead of adding a duplicate key.
                    if (this.actorCache.TryGetValue(path, out act) == false) {
                        act = Actor.CreateCharacterBase(null, _chara);
                        this.actorCache.Add(path, act);
                        var view = act.view as CharacterBaseView;
                        view.GetCharacterController.enabled = false;
                    }
                    if (_callback != null)
                        _callback(act);
                });
            }
        }

        /// <summary>
        /// Places the actor at the emitter, turns it toward the render camera, and makes it the
        /// current actor.
        /// </summary>
        void SetCharacterActor(Actor _act) {
            var controller = _act.controller as CharacterBaseController;
            controller.model.SetPosition(characterEmitter.position.x, characterEmitter.position.y, characterEmitter.position.z);
            controller.model.SetLookAt(effectionRenderCamera.transform.position.x, effectionRenderCamera.transform.position.y, effectionRenderCamera.transform.position.z);
            var view = _act.view as CharacterBaseView;
            view.OnFadeWhiteEnd();
            this.characterActor = _act;
        }

        public void SetActorActive(Actor _act, bool _isActive) {
            var view = _act.view as CharacterBaseView;
            if (view != null) {
                view.SetActive(_isActive);
            }
        }

        public void SetActorActives(bool _isActive) {
            foreach (var entry in actorCache.Values){
                SetActorActive(entry, _isActive);
            }
        }
        /// <summary>
        /// true disposes and forgets every cached actor. false only hides: the current actor, or
        /// every cached one when there is no current actor. Either way characterActor becomes null.
        /// </summary>
        public void CharacterDispose( bool _clearCache) {
            if(_clearCache) {
                foreach (var entry in actorCache.Values){
                    entry.Dispose();
                }
                actorCache.Clear();
            }
            else if(this.characterActor == null) {
                SetActorActives(false);
            }
            else {
                SetActorActive(this.characterActor, false);
            }
            this.characterActor = null;
        }
        public void CharacterAnimation(CharacterConst.CharacterState _animation) {
            if (characterActor == null) return;
            var model = characterActor.model as CharacterBaseModel;
            model.SetAnimation(_animation);
        }

        /// <summary>
        /// The caller's camera and the effect camera are always set to opposite states: false
        /// disables the caller's camera and activates effectionCamera.
        /// </summary>
        void EnableChangeCamera(Camera _camera, bool _isEnable) {
            _camera.enabled = _isEnable;
            effectionCamera.gameObject.SetActive(!_isEnable);
        }

        public void SwitchSkipButton(bool isVisible) {
            skipButton.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Base for presentations run by CharacterEffection.Play. The default PreEffect fades in only
    /// when Play was started with a fade.
    /// </summary>
    public abstract class CharacterEffectionCore {
        public int characterId {
            get; private set;
        }
        public GameObject uiPrefab {
            get; private set;
        }
        public Camera currentCamera {
            get; private set;
        }

        public CharacterEffectionCore(int _characterId, Camera _currentCamera, GameObject _uiPrefab) {
            Initialize(_characterId, _currentCamera, _uiPrefab);
        }

        protected void Initialize(int _characterId, Camera _currentCamera, GameObject _uiPrefab) {
            characterId = _characterId;
            currentCamera = _currentCamera;
            uiPrefab = _uiPrefab;
        }

        #region 演出処理系
        public virtual void PreEffect(CharacterEffection _effection, GameObject uiInstance) {
            if (_effection.isFade) {
                LoadingManager.Instance.FadeIn(0.2f, false);
            }
        }
        public abstract System.Collections.IEnumerable EffectionCroutine(CharacterEffection _effection, GameObject uiInstance);
        public virtual void PostEffect(CharacterEffection _effection, GameObject uiInstance) {
        }
        #endregion
    }

    /// <summary>
    /// Passes 0 as the base id so Play does not preload an actor; the real id is kept in
    /// currentCharacterId for the steps below.
    /// </summary>
    public class CharacterEffectionEvolution : CharacterEffectionCore {
        GameObject evolutionParticle;
        int currentCharacterId;
        GameObject frontUiPrefab;
        GameObject froutUiInstance;
        public CharacterEffectionEvolution(int _characterId, Camera _currentCamera, GameObject _uiPrefab, GameObject _frontUiPrefab, GameObject _evolutionParticle) : base(0, _currentCamera, _uiPrefab) {
            this.evolutionParticle = _evolutionParticle;
            this.currentCharacterId = _characterId;
            this.frontUiPrefab = _frontUiPrefab;
        }

        public override IEnumerable EffectionCroutine(CharacterEffection _effection, GameObject _uiInstance) {
            var currentChara = GameManager.Instance.charactersHolder.Get(this.currentCharacterId);
            // The evolved form uses the current star and the pre-evolution form uses star - 1.
            // Example: a character now at 4 stars is first shown at 3, then at 4.
            var nextChara = Character.CreateFor3DModel((int)currentChara.characterId, currentChara.star, currentChara.initStar);
            bool isCached = false;
            _effection.CacheCharacter(nextChara, (Actor _actor) => {
                isCached = true;
            });
            // Waits until the evolved form is loaded and cached, so the later swap can take
            // CreateCharacter's cached branch.
            while (!isCached) {
                yield return null;
            }

            // 変身前のキャラ
            _effection.CharacterDispose(false);
            var chara = Character.CreateFor3DModel((int)currentChara.characterId, currentChara.star - 1 , currentChara.initStar);
            var isComplete = _effection.CreateCharacter(chara);
            while (!isComplete()) {
                yield return null;
            }

            // サウンドを先に読み込んでおく
            yield return SoundPlayer.Instance.PreloadSceneResource(null, new List<SoundPlayer.SE>(new SoundPlayer.SE[] {
                        SoundPlayer.SE.ULTIMATE_BURST_START, SoundPlayer.SE.GACHA_JINGLE03}));

            var controller = _effection.characterActor.controller as CharacterBaseController;

            var temp = _effection.effectionCamera.transform.position;
            controller.model.SetLookAt(temp.x, temp.y, temp.z);
            controller.model.SetScale(GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(controller.model.id).EffectionModelScale);
            controller.view.CameraMoveFront(_effection.effectionCamera, controller.model.info.aviation, 4.5f, new Vector3(0, 0.2f, 0));

            // The override of PreEffect does not fade, so the base fade-in runs here, after the
            // first form is loaded and framed.
            base.PreEffect(_effection, _uiInstance);

            yield return new WaitForSeconds(1.0f);

            var ps = evolutionParticle.GetComponent<ParticleSystem>();
            // The particle sits under the emitter at ground height (y = 0).
            evolutionParticle.transform.position = new Vector3(_effection.characterEmitter.position.x, 0, _effection.characterEmitter.position.z);
            ps.Play();

            yield return new WaitForSeconds(0.5f);

            var ui = _uiInstance;

            // 変身直前
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_START);
            yield return new WaitForSeconds(0.5f);

            _effection.CharacterDispose(false);
            {
                var eff = ui.transform.Find("EvolutionBackgroundEffect");
                eff.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(1.5f);
            // nextChara was cached at the start, so this call takes the cached branch and sets
            // characterActor immediately. That is why its predicate is not awaited.
            _effection.CreateCharacter(nextChara);
            var view = _effection.characterActor.view;
            var animator = view.gameObject.GetComponent<Animator>();
            // Update(0) evaluates the animator without advancing time, so the new model's pose is
            // applied before it is first drawn.
            animator.Update(0);
            var conba = _effection.characterActor.controller as CharacterBaseController;
            conba.model.SetScale(GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(conba.model.id).EffectionModelScale);

            yield return new WaitForSeconds(0.5f);

            _effection.CharacterAnimation(CharacterConst.CharacterState.WIN);

            var transformStarGrid = froutUiInstance.transform.Find("StarsGrid");
            // Fills five star slots. Slots below the current star get the plain star, the slot
            // equal to it gets the added-star icon, and higher slots are hidden. Example: at 4
            // stars, slots 1–3 are plain, 4 is added and 5 is hidden.
            for (int i = 0; i < 5; i++) {
                var starTrans = transformStarGrid.GetChild(i);
                var currentStar = currentChara.star;
                var starNum = i + 1;
                starTrans.gameObject.SetActive(true);
                if (starNum < currentStar) {
                    starTrans.Find("chara_evolution_star").gameObject.SetActive(true);
                }
                else if (starNum == currentStar){
                    starTrans.Find("chara_evolution_star_add").gameObject.SetActive(true);
                }
                else {
                    starTrans.gameObject.SetActive(false);
                }
            }

            yield return new WaitForSeconds(0.5f);

            var transformEvolutionEffect = froutUiInstance.transform.Find("chara_evolution_txt");
            transformEvolutionEffect.gameObject.SetActive(true);
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.GACHA_JINGLE03);
            yield return new WaitForSeconds(1.5f);

            // Waits for a finished first touch or, when no touch is present, a left mouse button
            // release.
            while (true) {
                if (0 < UnityEngine.Input.touchCount) {
                    if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Ended) {
                        break;
                    }
                }
                else if (UnityEngine.Input.GetMouseButtonUp(0)) {
                    break;
                }
                yield return null;
            }

            UnityEngine.Object.Destroy(froutUiInstance);
        }

        /// <summary>
        /// Hides the render camera and places the front UI under frontCanvas. Unlike the base
        /// PreEffect, this does not fade in.
        /// </summary>
        public override void PreEffect(CharacterEffection _effection, GameObject uiInstance) {
            //カメラを変更する
            _effection.effectionRenderCamera.gameObject.SetActive(false);
            froutUiInstance = UnityEngine.Object.Instantiate(frontUiPrefab);
            froutUiInstance.transform.SetParent(_effection.frontCanvas.transform, false);
        }

        /// <summary>
        /// Destroys the front UI if it still exists, which covers the case where a skip ended the
        /// steps early.
        /// </summary>
        public override void PostEffect(CharacterEffection _effection, GameObject uiInstance) {
            base.PostEffect(_effection, uiInstance);
            if (froutUiInstance != null) {
                UnityEngine.Object.Destroy(froutUiInstance);
                froutUiInstance = null;
            }
        }
    }
}
