/*
 * Shows the player's level-up panel: the before and after level, a stamina-recovery message, and
 * gain rows for max stamina, max character level and max equipments. StartAnimation plays a sound
 * and runs SetupNextData, which reads the player's beforeParameter. GoToNextStepLevelUp then moves
 * the step from WAIT through LEVEL_UP and UP_BASE to ANIMATION_END. The stat rows are built lazily
 * by whichever of Skip or UpBaseAnimation runs first. A tap at ANIMATION_END destroys the panel; a
 * tap earlier skips to the final state.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class LevelUpPlayerUIView : MonoBehaviour
    {
        protected enum STEP
        {
            WAIT,
            LEVEL_UP,
            UP_BASE,
            ANIMATION_END,
            FINISH,
        }

        [SerializeField] private Text   textLevelBefore;
        [SerializeField] private Text   textLevelAfter;
        [SerializeField] private Text   textStamina;
        [SerializeField] private Transform transformParams;

        [SerializeField] private GameObject paramBg;
        [SerializeField] private GameObject paramBase;

        [SerializeField] private Animator animator;


        protected List<LevelUpCharacterParamUIView> paramViews;

        /// <summary>
        /// Rows shown for the player, in this order; MAX_FRIENDS is not included.
        /// </summary>
        private List<LevelUpCharacterParamUIView.TYPE> orderParam = new List<LevelUpCharacterParamUIView.TYPE>(){
            LevelUpCharacterParamUIView.TYPE.MAX_STAMINA,
            LevelUpCharacterParamUIView.TYPE.MAX_CHARACTER_LEVEL,
            LevelUpCharacterParamUIView.TYPE.MAX_EQUIPMENTS,
        };

        protected List<int> levelupCharacterIds = new List<int>();
        protected STEP step = STEP.FINISH;

        public bool IsFinished()
        {
            return step == STEP.FINISH;
        }

        /// <summary>
        /// Makes the panel visible and hides the stamina message until the stat rows have been
        /// shown.
        /// </summary>
        public void Initialize()
        {
            step = STEP.FINISH;
            gameObject.SetActive(true);
            textStamina.gameObject.SetActive(false);
        }

        public void StartAnimation()
        {
            StartCoroutine(SetupNextData());
        }


        private System.Collections.IEnumerator SetupNextData()
        {
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE02);

            step = STEP.WAIT;
            // Clears "Action" and fires "Wait" so the animator starts from its waiting state; the
            // next GoToNextStepLevelUp call sets "Action" back to true.
            animator.SetBool("Action", false);
            animator.SetTrigger("Wait");
            yield return null;

            Player player = GameManager.GetPlayer();
            PlayerParameterBeforeLevelUp beforePlayer = player.beforeParameter;
            
            textLevelBefore.text = beforePlayer.level.ToString();
            textLevelAfter.text = player.level.ToString();

            // Stamina recovered across the level range. A result of zero or less leaves the
            // message empty; a positive result such as 30 is put into the localized
            // "recover_stamina_with_num" format.
            int addStamina = GameManager.GetPlayer().getAddStaminaBothLevel(beforePlayer.level, player.level);
            if (addStamina > 0)
            {
                textStamina.text = string.Format(I18n.Instance.t("recover_stamina_with_num"), addStamina);
            }
            else
            {
                textStamina.text = string.Empty;
            }

            GoToNextStepLevelUp();
        }

        /// <summary>
        /// At ANIMATION_END a tap removes the whole panel and plays the OK sound; before that, a
        /// tap jumps to the final state.
        /// </summary>
        public void OnClick()
        {
            if (step == STEP.ANIMATION_END)
            {
                Destroy(gameObject);
                SoundPlayer.Instance.PlayButtonOK();
            }
            else
            {
                Skip();
            }
        }

        /// <summary>
        /// Advances the animator by one length of its current clip. It builds the rows if
        /// UpBaseAnimation hasn't built them yet, so skipping early still shows the final values.
        /// </summary>
        public void Skip()
        {
            animator.SetTime(animator.GetTime() + animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);

            if (paramViews == null)
            {
                Player player = GameManager.GetPlayer();
                PlayerParameterBeforeLevelUp beforePlayer = player.beforeParameter;
                paramViews = new List<LevelUpCharacterParamUIView>();
                paramBg.SetActive(true);
                foreach (var type in orderParam)
                {
                    GameObject obj = Instantiate(paramBase);
                    LevelUpCharacterParamUIView paramUIView = obj.GetComponent<LevelUpCharacterParamUIView>();
                    paramUIView.InitializeForPlayer(type, player, beforePlayer);
                    obj.transform.SetParent(transformParams, false);
                    paramViews.Add(paramUIView);
                }
            }

            foreach (var view in paramViews)
            {
                view.Skip();
            }

            textStamina.gameObject.SetActive(true);
            step = STEP.ANIMATION_END;
        }

        /// <summary>
        /// Builds the rows with the same code as Skip when needed, shows each gain effect 0.05 s
        /// apart, then waits another 0.05 s before revealing the stamina message.
        /// </summary>
        protected System.Collections.IEnumerator UpBaseAnimation()
        {
            if (paramViews == null)
            {
                Player player = GameManager.GetPlayer();
                PlayerParameterBeforeLevelUp beforePlayer = player.beforeParameter;
                paramViews = new List<LevelUpCharacterParamUIView>();
                paramBg.SetActive(true);
                foreach (var type in orderParam)
                {
                    GameObject obj = Instantiate(paramBase);
                    LevelUpCharacterParamUIView paramUIView = obj.GetComponent<LevelUpCharacterParamUIView>();
                    paramUIView.InitializeForPlayer(type, player, beforePlayer);
                    obj.transform.SetParent(transformParams, false);
                    paramViews.Add(paramUIView);
                }
            }


            foreach (var view in paramViews)
            {
                if (view.IsUpBase())
                {
                    view.ShowUpBase();
                    yield return new WaitForSeconds(0.05f);
                }
            }

            yield return new WaitForSeconds(0.05f);
            textStamina.gameObject.SetActive(true);

            GoToNextStepLevelUp();
        }

        private void GoToNextStepLevelUp()
        {
            switch (step)
            {
                case STEP.WAIT:
                    step = STEP.LEVEL_UP;
                    animator.SetBool("Action", true);
                    break;
                case STEP.LEVEL_UP:
                    step = STEP.UP_BASE;
                    StartCoroutine(UpBaseAnimation());
                    break;
                // A running UpBaseAnimation calls this after a Skip, when the step is already
                // ANIMATION_END, and that case does nothing.
                case STEP.UP_BASE:
                    step = STEP.ANIMATION_END;
                    break;
                case STEP.ANIMATION_END:
                    break;
                default:
                    step = STEP.WAIT;
                    break;
            }
        }
    }
}
