/*
 * Plays a level-up presentation for a queue of character ids, one character at a time. Callers
 * record each character's pre-level-up stats with the static AddCharactersParamBeforeResult, queue
 * ids with AddLevelUpCharacterId, and then call StartAnimation. SetupNextData takes the first
 * queued id, fills in the name, the levels, the portrait and one LevelUpCharacterParamUIView row
 * per stat. Each call to GoToNextStepLevelUp then moves the step from WAIT through LEVEL_UP, GAUGE
 * and UP_BASE to ANIMATION_END. OnClick skips to ANIMATION_END, or from there moves on to the next
 * character or to FINISH. Finalized clears the recorded pre-level-up values.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;


    public class LevelUpCharacterUIView : MonoBehaviour
    {

        protected enum STEP
        {
            WAIT,
            LEVEL_UP,
            GAUGE,
            UP_BASE,
            ANIMATION_END,
            FINISH,
        }


        [SerializeField] private Text   textName;
        [SerializeField] private Text   textLevelBefore;
        [SerializeField] private Text   textLevelAfter;
        [SerializeField] private Image  imageCharacter;
        [SerializeField] private Image  imageCharacterForEffect;
        [SerializeField] private Transform transformParams;

        [SerializeField] private GameObject paramBase;

        [SerializeField] private Animator animator;


        protected List<LevelUpCharacterParamUIView> paramViews;

        /// <summary>
        /// Top-to-bottom order of the stat rows; the rows are created once from this list and then
        /// reused for later characters.
        /// </summary>
        private List<LevelUpCharacterParamUIView.TYPE> orderParam = new List<LevelUpCharacterParamUIView.TYPE>(){
            LevelUpCharacterParamUIView.TYPE.HP,
            LevelUpCharacterParamUIView.TYPE.PHYSICAL_ATTACK,
            LevelUpCharacterParamUIView.TYPE.MAGICAL_ATTACK,
            LevelUpCharacterParamUIView.TYPE.PHYSICAL_DEFENCE,
            LevelUpCharacterParamUIView.TYPE.MAGICAL_DEFENCE,
            LevelUpCharacterParamUIView.TYPE.AGILITY,
            LevelUpCharacterParamUIView.TYPE.DODGE,
            LevelUpCharacterParamUIView.TYPE.HIT,
        };



        protected List<int> levelupCharacterIds = new List<int>();
        /// <summary>
        /// Starts at FINISH, so with an empty queue IsFinished is true before any animation runs.
        /// </summary>
        protected STEP step = STEP.FINISH;

        public bool IsFinished()
        {
            return levelupCharacterIds.Count == 0 && step == STEP.FINISH;
        }

        /// <summary>
        /// Starts a new empty queue and resets the step; any stat rows already built are kept and
        /// refilled later.
        /// </summary>
        public void Initialize()
        {
            step = STEP.FINISH;
            levelupCharacterIds = new List<int>();
        }

        public void AddLevelUpCharacterId(int _characterId)
        {
            levelupCharacterIds.Add(_characterId);
        }

        /// <summary>
        /// With an empty queue nothing starts and the step stays as it was.
        /// </summary>
        public void StartAnimation()
        {
            if (levelupCharacterIds.Count == 0)
            {
                return;
            }
            StartCoroutine(SetupNextData());
        }


        /// <summary>
        /// Base vertical position of the portrait; the per-character standing-image offset is added
        /// to it once the material is ready.
        /// </summary>
        private float defaultImagePositionY = -57.0f;
        private System.Collections.IEnumerator SetupNextData()
        {
            // The "Stanby" trigger is set and one frame passes before the queue is checked, so the
            // animator returns to standby even when the queue turns out to be empty and the view
            // moves to FINISH.
            step = STEP.WAIT;
            animator.SetTrigger("Stanby");
            yield return null;
            if (levelupCharacterIds.Count <= 0)
            {
                step = STEP.FINISH;
                yield break;
            }


            // Both lookups use the id before it is removed from the queue, so the before and after
            // data belong to the same character.
            Character character = GameManager.Instance.charactersHolder.Get(levelupCharacterIds[0]);
            CharacterParameterBeforeLevelUp beforeCharacter = GetCharacterBeforeResult(levelupCharacterIds[0]);
            levelupCharacterIds.RemoveAt(0);

            textName.text = character.characterName;
            textLevelBefore.text = beforeCharacter.level.ToString();
            textLevelAfter.text = character.level.ToString();
            imageCharacter.gameObject.SetActive(false);
            imageCharacterForEffect.gameObject.SetActive(false);
            // Both portrait images stay hidden until the material callback runs. The null check
            // relies on Unity's == override, which also reports a destroyed component as null, so
            // the callback does nothing if the view is gone.
            imageCharacter.material = Character.CreateStandingMaterial(
                character.characterId,
                character.DisplayLevel,
                () =>
                    {
                        if (imageCharacter == null)
                        {
                            return;
                        }
                        RectTransform rt = imageCharacter.rectTransform;
                        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, defaultImagePositionY + Character.GetStandingImageOffset(character.characterId).LevelUpCharacterImageOffset);
                        imageCharacter.gameObject.SetActive(true);
                        imageCharacterForEffect.material = imageCharacter.material;
                        imageCharacterForEffect.gameObject.SetActive(true);
                    });

            // The rows are instantiated for the first character only; later characters reuse them
            // through UpdateParams, which resets each row first.
            if (paramViews == null)
            {
                paramViews = new List<LevelUpCharacterParamUIView>();

                foreach (var type in orderParam)
                {
                    GameObject obj = Instantiate(paramBase);
                    LevelUpCharacterParamUIView paramUIView = obj.GetComponent<LevelUpCharacterParamUIView>();
                    paramUIView.Initialize(type, character, beforeCharacter);
                    obj.transform.SetParent(transformParams, false);
                    paramViews.Add(paramUIView);
                }
            }
            else
            {
                foreach (var paramUIView in paramViews)
                {
                    paramUIView.UpdateParams(character, beforeCharacter);
                }
            }

            // The step is WAIT here, so this call moves it to LEVEL_UP and fires the "Action"
            // trigger.
            GoToNextStepLevelUp();
        }

        private void PlayLevelUpSE()
        {
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE01);
        }

        /// <summary>
        /// A tap at ANIMATION_END moves on to the next character, or to FINISH when the queue is
        /// empty; a tap at any other step skips the current character's animation.
        /// </summary>
        public void OnClick()
        {
            if (step == STEP.ANIMATION_END)
            {
                if (levelupCharacterIds.Count != 0)
                {
                    StartCoroutine(SetupNextData());
                }
                else
                {
                    step = STEP.FINISH;
                }
            }
            else
            {
                Skip();
            }
        }

        public void Skip()
        {
            // Moves the main animator forward by one length of its current clip so it reaches that
            // clip's end.
            animator.SetTime(animator.GetTime() + animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);

            if (paramViews != null)
            {
                foreach (var view in paramViews)
                {
                    view.Skip();
                }
            }

            // Coroutines that are still running later call GoToNextStepLevelUp, which does nothing
            // at ANIMATION_END, so they don't move the step past the skip.
            step = STEP.ANIMATION_END;
        }


        /// <summary>
        /// Each pass updates every row, but end keeps only the last row's IsFinished result.
        /// Because every row fills in about 0.3 s, the loop ends roughly when all rows are full.
        /// </summary>
        protected System.Collections.IEnumerator GaugeAnimation()
        {
            bool end = false;
            while (!end)
            {
                foreach (var paramView in paramViews)
                {
                    paramView.UpdateGauge();
                    end = paramView.IsFinished();
                }
                yield return null;
            }
            GoToNextStepLevelUp();
        }

        /// <summary>
        /// Rows with a gain show their effect 0.05 s apart; rows without a gain add no delay.
        /// </summary>
        protected System.Collections.IEnumerator UpBaseAnimation()
        {
            foreach (var paramView in paramViews)
            {
                if (paramView.IsUpBase())
                {
                    paramView.ShowUpBase();
                    yield return new WaitForSeconds(0.05f);
                }
            }

            GoToNextStepLevelUp();
        }

        private void GoToNextStepLevelUp()
        {
            switch (step)
            {
                case STEP.WAIT:
                    step = STEP.LEVEL_UP;
                    animator.SetTrigger("Action");
                    break;
                case STEP.LEVEL_UP:
                    step = STEP.GAUGE;
                    StartCoroutine(GaugeAnimation());
                    break;
                case STEP.GAUGE:
                    step = STEP.UP_BASE;
                    StartCoroutine(UpBaseAnimation());
                    break;
                case STEP.UP_BASE:
                    animator.SetTrigger("Wait");
                    step = STEP.ANIMATION_END;
                    break;
                case STEP.ANIMATION_END:
                    break;
                // FINISH falls here, so a call made at FINISH restarts the sequence at WAIT.
                default:
                    step = STEP.WAIT;
                    break;
            }
        }


        #region generate cache

        /// <summary>
        /// Static helpers over charactersHolder's cache of pre-level-up stats. A character must be
        /// recorded before its stats change, or GetCharacterBeforeResult will have no before values
        /// to compare with.
        /// </summary>
        public static void AddCharactersParamBeforeResult(int _characterId)
        {
            GameManager.Instance.charactersHolder.AddCharactersParamBeforeResult(_characterId);
        }
        public static void AddCharactersParamBeforeResult(Character _chara)
        {
            GameManager.Instance.charactersHolder.AddCharactersParamBeforeResult(_chara);
        }
        public static CharacterParameterBeforeLevelUp GetCharacterBeforeResult(int _characterId)
        {
            return GameManager.Instance.charactersHolder.GetCharacterBeforeResult(_characterId);
        }
        public static void Finalized()
        {
            GameManager.Instance.charactersHolder.ClearCharactersParamBeforeResult();
        }

        #endregion
    }
}
