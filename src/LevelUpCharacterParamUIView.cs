/*
 * Shows one stat row on a level-up screen: a label, the new value, the gain, and two bar gauges
 * that fill toward the before and after values, scaled against a fixed cap. Initialize or
 * InitializeForPlayer sets the stat type and then fills the row through UpdateParams or
 * UpdateParamsForPlayer. Both of those start with Reset, so a reused row drops its old gauge
 * widths, rates and gain effect. The owning view then calls UpdateGauge once per frame until
 * IsFinished, and calls ShowUpBase when IsUpBase. Skip jumps straight to the final widths and to
 * the end of the gain animation.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;


    public class LevelUpCharacterParamUIView : MonoBehaviour
    {
        /// <summary>
        /// Gain effect object: Reset hides it, and ShowUpBase or Skip shows it.
        /// </summary>
        [SerializeField] private Animator animatorUpBase;
        [SerializeField] private Text   textLabel;
        [SerializeField] private Text   textParam;
        [SerializeField] private RectTransform transformGaugeBefore;
        [SerializeField] private RectTransform transformGaugeAfter;
        [SerializeField] private Text   textParamDiff;


        /// <summary>
        /// The first eight values are read from character data in UpdateParams, and MAX_STAMINA to
        /// MAX_FRIENDS from player data in UpdateParamsForPlayer. A type that the active method
        /// doesn't handle leaves an empty label and a before and after value of 0.
        /// </summary>
        public enum TYPE
        {
            HP,
            PHYSICAL_ATTACK,
            PHYSICAL_DEFENCE,
            MAGICAL_ATTACK,
            MAGICAL_DEFENCE,
            AGILITY,
            DODGE,
            HIT,
            MAX_STAMINA,
            MAX_CHARACTER_LEVEL,
            MAX_EQUIPMENTS,
            MAX_FRIENDS,
        }

        /// <summary>
        /// Full bar width in UI units, taken from the before gauge's width in Initialize; it stays
        /// 0 when that gauge is unassigned.
        /// </summary>
        protected float maxGaugeWidth;
        /// <summary>
        /// Animated fill fraction, rising from 0 until UpdateGauge caps it at toGaugeAfterRate.
        /// </summary>
        protected float currentGaugeRate;
        protected float toGaugeBeforeRate;
        protected float toGaugeAfterRate;
        protected float _gaugeSpeed = 0;
        /// <summary>
        /// Cached fill speed in fraction per second, set to toGaugeAfterRate / 0.3 so the after bar
        /// takes about 0.3 s to fill at any value. For example, a rate of 0.5 gives about 1.67 per
        /// second. When the rate is 0 the speed stays 0 and is recomputed on each read, but
        /// IsFinished is already true because both values are 0.
        /// </summary>
        protected float gaugeSpeed
        { 
            get
            {
                if (_gaugeSpeed == 0)
                {
                    _gaugeSpeed = toGaugeAfterRate / 0.3f;
                }
                return _gaugeSpeed;
            }
        }
        protected int upBase;
        protected TYPE type;
        /// <summary>
        /// Cap used to turn values into gauge fractions: 20000 for HP and 2000 for every other
        /// type. Rates aren't clamped, so a value over the cap gives a fraction above 1.
        /// </summary>
        protected int maxParam
        {
            get
            {
                return type == TYPE.HP ? 20000 : 2000; 
            }
        }

        /// <summary>
        /// The exact float comparison works because UpdateGauge and Skip assign toGaugeAfterRate
        /// itself once the gauge reaches or passes it.
        /// </summary>
        public bool IsFinished()
        {
            return currentGaugeRate == toGaugeAfterRate;
        }

        public void Initialize(TYPE _type, Character _character, CharacterParameterBeforeLevelUp _beforeCharacter)
        {
            type = _type;
            if (transformGaugeBefore != null)
            {
                // The width is read here, before UpdateParams calls Reset and shrinks the gauge to
                // zero width, so this order is needed to capture the full bar width.
                maxGaugeWidth = transformGaugeBefore.rect.width;
            }
            UpdateParams(_character, _beforeCharacter);
        }

        /// <summary>
        /// Returns the row to an empty state: both gauges get zero width, using the before gauge's
        /// height, and the rates, gain and cached speed are cleared so gaugeSpeed is recomputed for
        /// the new values.
        /// </summary>
        protected void Reset()
        {
            if (transformGaugeBefore != null && transformGaugeAfter != null)
            {
                transformGaugeBefore.sizeDelta = new Vector2(0, transformGaugeBefore.rect.height);
                transformGaugeAfter.sizeDelta = new Vector2(0, transformGaugeBefore.rect.height);
            }
            upBase = 0;
            currentGaugeRate = 0;
            toGaugeBeforeRate = 0;
            toGaugeAfterRate = 0;
            _gaugeSpeed = 0;

            animatorUpBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each stat is cast to int, which drops any fraction before it is displayed or turned into
        /// a gauge rate.
        /// </summary>
        public void UpdateParams(Character _character, CharacterParameterBeforeLevelUp _beforeCharacter)
        {
            Reset();

            string label = string.Empty;
            int beforeParam = 0;
            int afterParam = 0;

            switch (type)
            {
                case TYPE.HP:
                    label = I18n.Instance.t("hp");
                    beforeParam = (int)_beforeCharacter.hp;
                    afterParam = (int)_character.baseParameter.hp;
                    break;
                case TYPE.PHYSICAL_ATTACK:
                    label = I18n.Instance.t("physical_attack");
                    beforeParam = (int)_beforeCharacter.physicalAttack;
                    afterParam = (int)_character.baseParameter.physicalAttack;
                    break;
                case TYPE.PHYSICAL_DEFENCE:
                    label = I18n.Instance.t("physical_defence");
                    beforeParam = (int)_beforeCharacter.physicalDefense;
                    afterParam = (int)_character.baseParameter.physicalDefense;
                    break;
                case TYPE.MAGICAL_ATTACK:
                    label = I18n.Instance.t("magical_attack");
                    beforeParam = (int)_beforeCharacter.magicAttack;
                    afterParam = (int)_character.baseParameter.magicAttack;
                    break;
                case TYPE.MAGICAL_DEFENCE:
                    label = I18n.Instance.t("magical_defence");
                    beforeParam = (int)_beforeCharacter.magicDefense;
                    afterParam = (int)_character.baseParameter.magicDefense;
                    break;
                case TYPE.AGILITY:
                    label = I18n.Instance.t("agility");
                    beforeParam = (int)_beforeCharacter.agility;
                    afterParam = (int)_character.baseParameter.agility;
                    break;
                case TYPE.DODGE:
                    label = I18n.Instance.t("dodge");
                    beforeParam = (int)_beforeCharacter.dodge;
                    afterParam = (int)_character.baseParameter.dodge;
                    break;
                case TYPE.HIT:
                    label = I18n.Instance.t("hit");
                    beforeParam = (int)_beforeCharacter.hit;
                    afterParam = (int)_character.baseParameter.hit;
                    break;
            }

            textLabel.text = label;
            textParam.text = afterParam.ToString();
            // The gain is shown with a fixed "+" prefix, so a gain of 5 displays as "+5".
            upBase = afterParam - beforeParam;
            textParamDiff.text = "+" + upBase;

            // For example, HP going from 1500 to 1800 gives before and after rates of 1500/20000 =
            // 0.075 and 1800/20000 = 0.09.
            toGaugeBeforeRate = (float)beforeParam / maxParam;
            toGaugeAfterRate = (float)afterParam / maxParam;
        }

        public void InitializeForPlayer(TYPE _type, Player _player, PlayerParameterBeforeLevelUp _beforePlayer)
        {
            type = _type;
            UpdateParamsForPlayer(_player, _beforePlayer);
        }

        /// <summary>
        /// Mirror of UpdateParams for the player-level stats, using the same cap (2000 for these
        /// types) and the same text and gain rules.
        /// </summary>
        public void UpdateParamsForPlayer(Player _player, PlayerParameterBeforeLevelUp _beforePlayer)
        {
            Reset();

            string label = string.Empty;
            int beforeParam = 0;
            int afterParam = 0;

            switch (type)
            {
                case TYPE.MAX_STAMINA:
                    label = I18n.Instance.t("max_stamina");
                    beforeParam = _beforePlayer.staminaMax;
// tutorial
                    if (Saga.Tutorials.Tutorial.isAvailable)
                    {
                        // While Saga.Tutorials.Tutorial.isAvailable is true, the new maximum comes
                        // from GetStaminaMax() instead of the staminaMax field.
                        afterParam = _player.GetStaminaMax();
                    }
                    else
                    {
                        afterParam = _player.staminaMax;
                    }
                    break;
                case TYPE.MAX_CHARACTER_LEVEL:
                    label = I18n.Instance.t("max_character_level");
                    beforeParam = _beforePlayer.level;
                    afterParam = _player.level;
                    break;
                case TYPE.MAX_EQUIPMENTS:
                    label = I18n.Instance.t("max_equipments");
                    beforeParam = _beforePlayer.equipmentMax;
                    afterParam = _player.equipmentMax;
                    break;
                case TYPE.MAX_FRIENDS:
                    label = I18n.Instance.t("max_friends");
                    beforeParam = _beforePlayer.followLimit;
                    afterParam = _player.followLimit;
                    break;
            }

            textLabel.text = label;
            textParam.text = afterParam.ToString();
            upBase = afterParam - beforeParam;
            textParamDiff.text = "+" + upBase;

            toGaugeBeforeRate = (float)beforeParam / maxParam;
            toGaugeAfterRate = (float)afterParam / maxParam;
        }
        
        /// <summary>
        /// Advances the shared fraction by deltaTime times speed. The before bar follows that
        /// fraction until it reaches toGaugeBeforeRate and then holds there. The after bar keeps
        /// growing to toGaugeAfterRate, so the gap between the two bars shows the gain. With rates
        /// of 0.075 and 0.09, the speed is 0.3 per second, the before bar stops at 0.25 s and the
        /// after bar stops at 0.3 s.
        /// </summary>
        public void UpdateGauge()
        {
            if (transformGaugeBefore != null && transformGaugeAfter != null)
            {
                currentGaugeRate += Time.deltaTime * gaugeSpeed;
                if (currentGaugeRate > toGaugeBeforeRate)
                {
                    transformGaugeBefore.sizeDelta = new Vector2(maxGaugeWidth * toGaugeBeforeRate, transformGaugeBefore.rect.height);
                }
                else
                {
                    transformGaugeBefore.sizeDelta = new Vector2(maxGaugeWidth * currentGaugeRate, transformGaugeBefore.rect.height);
                }

                if (currentGaugeRate > toGaugeAfterRate)
                {
                    currentGaugeRate = toGaugeAfterRate;
                }
                transformGaugeAfter.sizeDelta = new Vector2(maxGaugeWidth * currentGaugeRate, transformGaugeAfter.rect.height);
            }
        }

        public void ShowUpBase()
        {
            animatorUpBase.gameObject.SetActive(true);
        }
        public bool IsUpBase()
        {
            return upBase > 0;
        }

        /// <summary>
        /// Sets the final widths and marks the gauge finished. It then shows the gain effect only
        /// when there is a positive gain, and advances its animator by the current clip's length so
        /// it appears at its end state.
        /// </summary>
        public void Skip()
        {
            if (transformGaugeBefore != null && transformGaugeAfter != null)
            {
                transformGaugeBefore.sizeDelta = new Vector2(maxGaugeWidth * toGaugeBeforeRate, transformGaugeAfter.rect.height);
                transformGaugeAfter.sizeDelta = new Vector2(maxGaugeWidth * toGaugeAfterRate, transformGaugeAfter.rect.height);
                currentGaugeRate = toGaugeAfterRate;
            }

            if (IsUpBase())
            {
                animatorUpBase.gameObject.SetActive(true);
                animatorUpBase.SetTime(animatorUpBase.GetCurrentAnimatorClipInfo(0)[0].clip.length);
            }
        }
    }
}
