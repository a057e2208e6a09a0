/*
 * Animates the result panel after an equipment item is enhanced or evolved, comparing the item
 * before and after. Initialize sets the level, the skill line and up to four parameter rows from
 * both items. For enhancement it creates a ResultExpGaugeAnimation, which Update advances each
 * frame: the experience bar fills from the old gauge rate, the shown level rises each time the bar
 * wraps, and it stops at the new level and rate. For evolution no gauge runs, and the before and
 * after maximum levels are shown instead. SkipAnimationEnd jumps the gauge to its final state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class EquipmentLevelUpUIView : MonoBehaviour 
	{
		/// <summary>
		/// Moves the gauge from the before item's level and rate to the after item's; end turns
		/// true on arrival, after which Update stops calling it.
		/// </summary>
		private class ResultExpGaugeAnimation
		{
			public bool end {get; private set;}
			
			private int currentLevel{ get; set; }
			private float toRate { get; set; }
			private float rate { get; set; }
			private float gaugeSpeed { get; set; }
			private EquipmentLevelUpUIView uiView {get; set; }

			public ResultExpGaugeAnimation()
			{
				end = false;
			}

			public void Initialize(EquipmentLevelUpUIView _uiView)
			{
				uiView = _uiView;
				currentLevel = uiView.beforeEquipment.level;
				// 後ステータスのゲージ割合を設定
				toRate = uiView.afterEquipment.levelUpGaugeRate;
				rate = uiView.beforeEquipment.levelUpGaugeRate;

				// The rate rises by 4/3 per second, so an empty bar fills in 0.75 seconds.
				gaugeSpeed = 4.0f / 3.0f;
			}
			
			public void update()
			{
				uiView.EnableGaugeEffect(true);
				rate += Time.deltaTime * gaugeSpeed;
				// 最終レベルまで到達していて
				if (currentLevel == uiView.afterEquipment.level && rate >= toRate)
				{
					// This is reached only at the after level: the bar is clamped to its final
					// rate and the flash turned off. Example: from level 3 at 0.5 to level 4 at
					// 0.25, the bar fills to 1 in 0.375 s, wraps to level 4, then ends on reaching
					// 0.25.
					uiView.EnableGaugeEffect(false);
					rate = toRate;
					end = true;
				}
				else
				{
					// ゲージが振りきてたらレベル変更
					if (rate >= 1f)
					{
						// The remainder is kept on a wrap, so a frame that pushes the rate to 1.02
						// starts the next level at 0.02.
						rate = rate % 1f;
						currentLevel++;
						uiView.ShowLevelUp(true);
						uiView.SetLevel(currentLevel);
						SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE01);
					}
				}
				
				uiView.SetExpBar(rate);
			}

			public bool SkipGauge(bool isAnim)
			{
				// Returns false when the gauge had already finished, so the caller can tell
				// whether anything was skipped.
				if (end)
				{
					return false;
				}

				uiView.EnableGaugeEffect(false);
				
				// 後ステータスのレベルまでレベルを変更
				if (currentLevel != uiView.afterEquipment.level)
				{
					// The level-up marker appears only if the skip crosses at least one level.
					uiView.ShowLevelUp(isAnim);
				}
				currentLevel = uiView.afterEquipment.level;
				
				// 後ステータスのゲージ割合を設定
				rate = toRate;
				end = true;

				uiView.SetExpBar(rate);
				uiView.SetLevel(currentLevel);
				
				return true;
			}
		}

        [SerializeField] private Text textLevel;
        [SerializeField] private Text textExpRate;
        [SerializeField] private RectTransform rectGauge;
        [SerializeField] private EquipmentLevelUpParamUIView paramBase;
		[SerializeField] private Text textSkillName;
		[SerializeField] private StyledText textSkillLevel;
        [SerializeField] private GameObject goSkillLevelUp;
        [SerializeField] private GameObject goLevelUp;
        [SerializeField] private GameObject goForEnhance;
        [SerializeField] private GameObject goForEvolution;
        [SerializeField] private Text textMaxLevelBefore;
        [SerializeField] private Text textMaxLevelAfter;
        [SerializeField] private Transform trnGaugeFlash;

		private float maskGaugeWidthOriginal;
		private List<EquipmentLevelUpParamUIView> levelUpParams = new List<EquipmentLevelUpParamUIView>();
        private BlacksmithEffectUIView.TYPE type;
        private Animator animLevelUp;

        private Equipment beforeEquipment;
        private Equipment afterEquipment;
		private ResultExpGaugeAnimation gaugeAnimation;

        /// <summary>
        /// Evolution has no gauge and always reports true; otherwise the result is SkipGauge's, or
        /// false when no gauge exists.
        /// </summary>
        public bool SkipAnimationEnd(BlacksmithEffectUIView.TYPE _type)
        {
            if (_type == BlacksmithEffectUIView.TYPE.EVOLUTION)
            {
                return true;
            }
            else
            {
                return gaugeAnimation != null ? gaugeAnimation.SkipGauge(true) : false;
            }
        }
		
		private void Update()
		{
			if (gaugeAnimation != null && !gaugeAnimation.end)
			{
				gaugeAnimation.update();
			}
		}
		
		public void Initialize(Equipment _beforeEquipment, Equipment _afterEquipment, BlacksmithEffectUIView.TYPE _type, float _expRate = 1)
		{    
			// The width is read only on the first call, because SetExpBar later resizes the gauge
			// and a later read would return the scaled width.
			if (maskGaugeWidthOriginal == 0)
			{
				maskGaugeWidthOriginal = rectGauge.rect.width;
			}
		
            type = _type;
            animLevelUp = this.GetComponent<Animator>();
            beforeEquipment = _beforeEquipment;
            afterEquipment = _afterEquipment;
		
			goLevelUp.SetActive(false);

            if (type != BlacksmithEffectUIView.TYPE.EVOLUTION)
            {
    			gaugeAnimation = new ResultExpGaugeAnimation();
    			gaugeAnimation.Initialize(this);
 
                float beforeRate = beforeEquipment.levelUpGaugeRate;
                SetExpBar(beforeRate);
                goForEnhance.SetActive(true);
                goForEvolution.SetActive(false);
            }
            else
            {
                gaugeAnimation = null;
                goForEnhance.SetActive(false);
                goForEvolution.SetActive(true);
                // 最大レベルをセット
                textMaxLevelBefore.text = beforeEquipment.maxLevel.ToString();
                textMaxLevelAfter.text = afterEquipment.maxLevel.ToString();
            }
   
			SetLevel(beforeEquipment.level);
            
            // パラメータ生成
			
			// ベースのパラメータは消す
			for (int i = 0; i < levelUpParams.Count; --i, ++i)
			{
				// The loop step does --i then ++i, so i stays 0 and each pass destroys and removes
				// the first row until rows from an earlier call are gone.
				Destroy(levelUpParams[i].gameObject);
				levelUpParams.RemoveAt(i);
			}
			// The template is made active so its clones start active; it is hidden again after the
			// loop.
			paramBase.gameObject.SetActive(true);

            // スキルUI制御
            var isExistSkillParam = afterEquipment.skillLevel != 0;
            // A skill level of 0 on the after item means no skill is shown; a skill at its maximum
            // level is drawn in light gold, others in orange.
            if (isExistSkillParam)
            {
                textSkillName.text = afterEquipment.skill.skillName;
                textSkillLevel.text = afterEquipment.skillLevel.ToString();
                textSkillLevel.gameObject.SetActive(true);
                textSkillLevel.SetColor(afterEquipment.skillLevel == afterEquipment.maxSkillLevel ? StyledText.COLORS.LIGHT_GOLD : StyledText.COLORS.ORANGE);
            }
            else
            {
                textSkillLevel.gameObject.SetActive(false);
            }
            // The skill level-up marker shows only when the skill level rose.
            goSkillLevelUp.SetActive(beforeEquipment.skillLevel < afterEquipment.skillLevel);

			for (int i = 0; i < 4; ++i)
			{
				// At most four rows are made, one per display parameter key, skipping indexes past
				// the key count.
				if (i >= beforeEquipment.displayParameterKeys.Count)
				{
					continue;
				}

				EquipmentLevelUpParamUIView paramInfo = GameObject.Instantiate(paramBase);
				paramInfo.transform.SetParent(paramBase.transform.parent, false);
                paramInfo.Initialize(I18n.Instance.t(beforeEquipment.displayParameterKeys[i]), beforeEquipment.GetDisplayParameter(i), afterEquipment.GetDisplayParameter(i));
				levelUpParams.Add(paramInfo);
			}
			paramBase.gameObject.SetActive(false);

            // キャンペーン「再鍛錬経験値UP中！」リソース修正対応
            if (_expRate <= 1)
            {
                // A rate of 1 or less means no bonus and hides the text; above 1 the rate is
                // formatted into the localized bonus string.
                textExpRate.gameObject.SetActive(false);
            }
            else
            {
                textExpRate.text = string.Format(I18n.Instance.t("equipment_exp_rate", "blacksmith"), _expRate);
                textExpRate.gameObject.SetActive(true);
            }
        }

        protected void ShowLevelUp(bool isAnimation)
        {
            goLevelUp.SetActive(true);
            if (isAnimation)
            {
                animLevelUp.SetTrigger("LevelUp");
            }
        }

		protected void SetExpBar(float _rate)
		{
			// The width is the original width times the rate, and the flash sits at the bar's end
			// measured from the center; with width 300 and rate 0.5 the bar is 150 wide and the
			// flash x is 0.
			rectGauge.sizeDelta = new Vector2(maskGaugeWidthOriginal * _rate, rectGauge.sizeDelta.y);
			trnGaugeFlash.localPosition = new Vector2(maskGaugeWidthOriginal * _rate - maskGaugeWidthOriginal / 2, trnGaugeFlash.localPosition.y);
		}

		protected void SetLevel(int _level)
		{
			textLevel.text = string.Format(I18n.Instance.t("lv_with_param"), _level);
		}
        
		protected void EnableGaugeEffect(bool _bool)
		{
			trnGaugeFlash.gameObject.SetActive(_bool);
		}

        public void Show()
        {
            transform.SetParent(transform.parent, false);
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
	}
}
