/*
 * Shows a 3D model of the character selected in the character UI and drives its animations and
 * voices. OnSelect records the id and starts a coroutine that disposes the previous actor. It then
 * asks the ResourceManager for the model prefab bundle; the completion callback builds an Actor,
 * hooks the render camera and animator state callbacks, and schedules MoveCamera by name.
 * MoveCamera sets the colour, scale and framing and plays an opening animation through
 * CharacterAnimation. CharacterAnimation skips any state the character's standing-image offset
 * disables and plays the matching voice. characterActor and disposeAct are shared state:
 * disposeAct holds the unload of the loaded bundle, and CharacterDispose runs and clears it before
 * disposing the actor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga.Characters {
    public class Character3DModel : MonoBehaviour, CharactersUIViewModel.ISelectListener, CharactersUIViewModel.IRefreshListener {

        /// <summary>
        /// Set in the inspector; Init is given the new actor's view GameObject each time a model is
        /// built.
        /// </summary>
        [SerializeField]
        RenderCamera renderCamera;
        /// <summary>
        /// Id of the currently selected character, where 0 means none. The bundle callback compares
        /// against it to drop results for a selection that has since changed.
        /// </summary>
        int characterId;
        int characterStar;
        /// <summary>
        /// Prefab path of the last model requested. The EQUIPPED refresh compares against it to
        /// decide whether a reload is needed.
        /// </summary>
        string characterPrefabPath;
        /// <summary>
        /// Counts actor disposals. On the 15th, voice resources are cleared,
        /// Resources.UnloadUnusedAssets runs, and the count returns to 0.
        /// </summary>
        int unloadCount;
        const int MAX_LOAD_COUNT = 15;
        Actor characterActor;
        [SerializeField]
        Transform magicSquare;
        /// <summary>
        /// Extra scale fraction for the magic square. OnSelect sets it to 0.5 and Update decays it
        /// to 0.
        /// </summary>
        float scaleVelocity;


        /// <summary>
        /// Holds the bundle unload for the current actor. CreateCharacter appends to it, and
        /// CharacterDispose invokes it and then sets it to null.
        /// </summary>
        Action disposeAct;

        void Update() {
            if (magicSquare == null) return;
            // Spins the square 3 degrees per second around its Y axis.
            magicSquare.Rotate(0 , 3.0f * Time.deltaTime, 0);

            // Base scale is 0.3. Right after a selection, 0.3 × (1 + 0.5) = 0.45, and it falls
            // back to 0.3 after about 0.17 s at a decay of 3 per second.
            magicSquare.localScale = Vector3.one * 0.3f * (1.0f + scaleVelocity);
            if (0 < scaleVelocity) {
                scaleVelocity -= 3.0f * Time.deltaTime;
                // Clamped so the square never shrinks below its base scale of 0.3.
                if (scaleVelocity < 0.0f ) { scaleVelocity = 0.0f;}
            }
        }

        public void OnSelect(int _characterId) {
            // Re-selecting the same character neither reloads the model nor pulses the square.
            if (characterId == _characterId) return;
            characterId = _characterId;
            UpdateCharacterModel();
            scaleVelocity = 0.5f;
        }

        void UpdateCharacterModel() {
            StartCoroutine(UpdateCharacterModelCroutine());
        }

        IEnumerator UpdateCharacterModelCroutine() {
            // The old model is removed first, so selecting id 0 or an unknown id leaves the view
            // empty.
            CharacterDispose();
            if (characterId == 0)
                yield break;
            var chara = GameManager.Instance.charactersHolder.Get(characterId);
            if (chara == null) yield break;

            // The loading indicator is hidden by the callback passed to CreateCharacter once the
            // actor has been built.
            LoadingManager.Instance.ShowLoading(1);
            CreateCharacter(chara, () => {
                LoadingManager.Instance.HideLoading();
            });
        }

        /// <summary>
        /// Does nothing when no actor exists. Otherwise it unloads the actor's bundle through
        /// disposeAct, then disposes the actor.
        /// </summary>
        void CharacterDispose() {
            if (characterActor == null)
                return;
            disposeAct();
            disposeAct = null;
            characterActor.Dispose();
            characterActor = null;

            unloadCount++;
            if (unloadCount >= MAX_LOAD_COUNT) {
                // ここで声もアンロードさせる
                SoundPlayer.Instance.ClearVoiceResource();
                Resources.UnloadUnusedAssets();
                unloadCount = 0;
            }
        }

        /// <summary>
        /// Unloads every path in the given dictionary; only the keys are used.
        /// </summary>
        void UnloadCharacteResources(Dictionary<string, AssetType> _pathes) {
            foreach(var path in _pathes.Keys) {
                Singleton<ResourceManager>
                    .Instance.Unload(path, true);
            }
        }

        /// <summary>
        /// Loading is asynchronous: everything below runs in the bundle callback, possibly many
        /// frames after the call.
        /// </summary>
        void CreateCharacter(Character _character, Action _callback = null) {
            characterPrefabPath = Character.GetModelPrefabPath(_character);
            var paths = new Dictionary<string, AssetType>();
            paths.Add(characterPrefabPath, AssetType.COMMON);
            Singleton<ResourceManager>
                .Instance.GetAssetBundle(paths, false, (_pathes) => {
                        // Example: the user selects A, then B before A's bundle arrives. A's
                        // callback sees characterId == B, unloads A's bundle and stops.
                        if (characterId != (int)_character.characterId) {
                            UnloadCharacteResources(paths);
                            return;
                        }
                        // An earlier overlapping load may already have produced an actor;
                        // disposing it keeps only one on screen.
                        if (characterActor != null) {
                            CharacterDispose();
                        }

                        var actor = Actor.CreateCharacterBase(null, _character);
                        // Appended with +=, but CharacterDispose nulls disposeAct just above, so
                        // it normally holds only this unload.
                        disposeAct += () => {
                            UnloadCharacteResources(paths);
                        };
                        renderCamera.Init(actor.view.gameObject);

                        var controller = actor.controller as CharacterBaseController;
                        controller.model.SetPosition(0, 0, 0);
                        controller.view.SetShadowActive(false);
                        controller.view.GetCharacterController.enabled = false;


                        // The render camera is parked at x = 1000 until MoveCamera runs. Invoke
                        // looks MoveCamera up by its name string, so renaming that method stops
                        // this call.
                        var obj = GameObject.Find("CharacterRenderCamera");
                        obj.transform.position = new Vector3(1000, 0, 0);
                        Invoke("MoveCamera", 0.1f);

                        // Assigned only now; MoveCamera returns early while this is null.
                        characterActor = actor;

                        var model = (characterActor.model as CharacterBaseModel);
                        var view = (characterActor.view as CharacterBaseView);
                        var animator = view.gameObject.GetComponent<Animator>();

                        {
                            // Each time the home loop state is entered, the CHARA voice plays with
                            // a 1 in 3 chance: Range(0, 3) returns 0, 1 or 2, and only 0 passes.
                            // The last argument is true for characters of 5 or more stars.
                            var bh = animator.GetBehaviour<CharacterBaseStateHomeLoop>();
                            if (bh != null) {
                                bh.SetOnStateEnterAction(() => {
                                    var rand = UnityEngine.Random.Range(0, 3);
                                    if (rand <= 0) {
                                        SoundPlayer.Instance.PlayCharacterVoice(model.info.characterId, CharacterConst.VoiceType.CHARA, 5 <= model.info.star);
                                    }
                                });
                            }
                        }

                        {
                            // Time spent in the win loop is summed in the behaviour's timer. At 2
                            // s the model switches to IDLE and the timer resets.
                            var bh = animator.GetBehaviour<CharacterBaseStateWinLoop>();
                            if(bh != null) {
                                bh.SetOnStateUpdateAction(() => {
                                    bh.timer += Time.deltaTime;
                                    if(2 <= bh.timer) {
                                        model.SetAnimation(CharacterConst.CharacterState.IDLE);
                                        bh.timer = 0;
                                    }
                                });
                            }
                        }

                        // Only charge-skill characters get this hook. After 1.5 s in the skill
                        // loop they move to SKILL_LOOP_END.
                        if (model.IsChargeSkill) {
                            var bh = animator.GetBehaviour<CharacterBaseStateSkillLoop>();
                            if(bh != null) {
                                bh.SetOnStateUpdateAction(() => {
                                    bh.timer += Time.deltaTime;
                                    if(3/2.0f <= bh.timer) {
                                        model.SetAnimation(CharacterConst.CharacterState.SKILL_LOOP_END);
                                        bh.timer = 0;
                                    }
                                });
                            }
                        }
                        if (_callback != null)
                            _callback();
                    }, false);
        }

        /// <summary>
        /// Owned characters (info.Has) get the resume colour and others get the pause colour, both
        /// using the black-out multiplier. The model then faces the render camera, takes its scale
        /// from the offset master, and is framed by CameraMoveFront at 7.5.
        /// </summary>
        public void MoveCamera() {
            if (characterActor == null) return;

            var controller = characterActor.controller as CharacterBaseController;
            var obj = GameObject.Find("CharacterRenderCamera");
            if (controller.model.info.Has) {
                controller.view.SetResumeColor(CharacterEffect.MULCOLOR_BLACK_OUT);
            }
            else {
                controller.view.SetPauseColor(CharacterEffect.MULCOLOR_BLACK_OUT);
            }
            obj.SetActive(true);
            var temp = obj.transform.position;
            controller.model.SetLookAt(temp.x, temp.y, temp.z);
            controller.model.SetScale(GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(controller.model.id).CharactersModelScale);
            controller.view.CameraMoveFront(obj.GetComponent<Camera>(), controller.model.info.aviation, 7.5f);
            // SKILL is the default opening animation. If the offset disables SKILL_LOOP_RESTART,
            // the first of AUTO_01, AUTO_02 and WIN that is not disabled is used instead. Example:
            // with SKILL_LOOP_RESTART and AUTO_01 disabled, AUTO_02 plays. If all three are
            // disabled, SKILL remains.
            var anim = CharacterConst.CharacterState.SKILL;
            var co = Character.GetStandingImageOffset(controller.model.info.characterId);
            if (co != null
                    && co.disableCharacterAnimationStates != null
                    && co.disableCharacterAnimationStates.Count > 0
                    && co.disableCharacterAnimationStates.Contains((int)CharacterConst.CharacterState.SKILL_LOOP_RESTART)
            ) {
                foreach (var st in new CharacterConst.CharacterState[] {
                        CharacterConst.CharacterState.AUTO_01, CharacterConst.CharacterState.AUTO_02, CharacterConst.CharacterState.WIN
                }) {
                    if (co.disableCharacterAnimationStates.Contains((int)st)) continue;
                    anim = st;
                    break;
                }
            }
            // Plays after a 0.5 s delay and then requests the home wait.
            CharacterAnimation(anim, 0.5f, true);
            return;
        }

        public void CharacterAnimation(CharacterConst.CharacterState _charaState, float _delay = 0, bool _homeWait = false) {
            // Stops every coroutine on this component, so only the latest animation request runs.
            StopAllCoroutines();
            StartCoroutine(CharaAnimCroutine(_charaState, _delay, _homeWait));
        }

        /// <summary>
        /// The actor is checked again after the delay because it may have been disposed meanwhile.
        /// Disabled states end the coroutine before any animation or voice.
        /// </summary>
        IEnumerator CharaAnimCroutine(CharacterConst.CharacterState _charaState, float _delay, bool _homeWait) {
            if (0 < _delay) {
                yield return new WaitForSeconds(_delay);
            }
            if (characterActor == null)
                yield break;
            var controller = characterActor.controller as CharacterBaseController;
            var offset = Character.GetStandingImageOffset(controller.model.info.characterId);
            if (offset != null
                    && offset.disableCharacterAnimationStates != null
                    && offset.disableCharacterAnimationStates.Count > 0
                    && offset.disableCharacterAnimationStates.Contains((int)_charaState)) { // 停止ステートが指定されている
                yield break;
            }

            controller.model.SetAnimation(_charaState);
            switch (_charaState) {
            case CharacterConst.CharacterState.AUTO_01:
                SoundPlayer.Instance.PlayCharacterVoice(controller.model.info.characterId, CharacterConst.VoiceType.ATTACK);
                break;
            case CharacterConst.CharacterState.AUTO_02:
                SoundPlayer.Instance.PlayCharacterVoice(controller.model.info.characterId, CharacterConst.VoiceType.ATTACK);
                break;
            case CharacterConst.CharacterState.SKILL:
                SoundPlayer.Instance.PlayCharacterVoice(controller.model.info.characterId, CharacterConst.VoiceType.ACTION_SKILL);
                break;
            case CharacterConst.CharacterState.WIN:
                SoundPlayer.Instance.PlayCharacterVoice(controller.model.info.characterId, CharacterConst.VoiceType.WIN);
                break;
            }
            // With _homeWait, SetHomeWait(true) is called 0.5 s after the animation starts.
            if (_homeWait) {
                yield return new WaitForSeconds(0.5f);
                if (controller != null && controller.view != null) {
                    controller.view.SetHomeWait(true);
                }
            }
        }

        /// <summary>
        /// Picks at random from AUTO_01, AUTO_02, WIN and SKILL, after removing the states the
        /// character's offset disables.
        /// </summary>
        public void RandomCharacterAnimation() {
            if (characterActor == null) return;
            var list = new CharacterConst.CharacterState[] {
                CharacterConst.CharacterState.AUTO_01, CharacterConst.CharacterState.AUTO_02, CharacterConst.CharacterState.WIN, CharacterConst.CharacterState.SKILL
            };

            var controller = (characterActor.controller as CharacterBaseController);
            if (controller != null) {
                var offset = Character.GetStandingImageOffset(controller.model.info.characterId);
                if (offset != null
                        && offset.disableCharacterAnimationStates != null
                        && offset.disableCharacterAnimationStates.Count > 0) {
                    var arrayList = new List<CharacterConst.CharacterState>(list);
                    // Walks backwards so RemoveAt never shifts an element that has not been
                    // checked yet.
                    for (int i = arrayList.Count - 1; 0 <= i; i--) {
                        if (offset.disableCharacterAnimationStates.Contains((int)arrayList[i])) {
                            arrayList.RemoveAt(i);
                        }
                    }
                    list = arrayList.ToArray();
                }
            }
            CharacterAnimation(list[UnityEngine.Random.Range(0, list.Length)]);
        }

        /// <summary>
        /// Maps UI refresh events to reactions. Orb equip and grade-up play WIN, with grade-up also
        /// playing the evolution voice; enhancement plays AUTO_01; evolution rebuilds the model.
        /// </summary>
        public void OnRefresh(int _characterId, CharactersUIViewModel.RefreshOption _option) {
            switch (_option){
            case CharactersUIViewModel.RefreshOption.EQUIPPED_ORB:
                CharacterAnimation(CharacterConst.CharacterState.WIN);
                break;
            case CharactersUIViewModel.RefreshOption.GRADE_UP:
                SoundPlayer.Instance.PlayCharacterVoice(_characterId, CharacterConst.VoiceType.EVOLUSION);
                CharacterAnimation(CharacterConst.CharacterState.WIN);
                break;
            case CharactersUIViewModel.RefreshOption.ENHANCED:
                CharacterAnimation(CharacterConst.CharacterState.AUTO_01);
                break;
            case CharactersUIViewModel.RefreshOption.EVOLUTION:
                // On evolution the actor is disposed through CharacterDispose, so its disposeAct
                // entry runs before the new model is loaded.
                CharacterDispose();
                CreateCharacter(GameManager.Instance.charactersHolder.Get(_characterId), () => {
                        SoundPlayer.Instance.PlayCharacterVoice(_characterId, CharacterConst.VoiceType.EVOLUSION);
                });
                break;
            case CharactersUIViewModel.RefreshOption.EQUIPPED:
                if (_characterId == 0) {
                    break;
                }
                var chara = GameManager.Instance.charactersHolder.Get(_characterId);
                if (chara == null) {
                    break;
                }
                var path = Character.GetModelPrefabPath(chara);
                // Equipment triggers a reload only when it changes the model prefab path.
                if (path != characterPrefabPath) {
                    UpdateCharacterModel();
                }
                break;
            }
        }
    }
}
