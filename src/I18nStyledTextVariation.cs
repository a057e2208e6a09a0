/*
 * Applies per-locale styling, configured in the Inspector, to a StyledText on the same object.
 * Start picks the first style whose localeCode enum name equals the current locale code. It then
 * overrides only the properties whose isOverride flag is set, or hides the text when the style is
 * marked invisible. Unless isDestroy is off, the component removes itself afterwards, so the
 * styling runs once.
 */
using UnityEngine;

using System;

namespace Saga
{
    public class I18nStyledTextVariation : MonoBehaviour
    {
        [SerializeField]
        I18nStyle[] styles;

        [SerializeField]
        bool isDestroy = true;

        void Start()
        {
            Init();
        }

        void Init()
        {
            int count = styles.Length;
            if (count > 0)
            {
                bool found = false;
                int i = 0;
                for (; i < count; i++)
                {
                    // The enum's name is compared as text, so LocaleCode.zh_CN becomes "zh_CN" and
                    // matches only a code spelled exactly that way. With no match, nothing
                    // changes.
                    if (I18n.Instance.localeCode == styles[i].localeCode.ToString())
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    SetStyle(styles[i]);
                }
            }

            if (isDestroy)
            {
                Destroy(this);
            }
        }

        void SetStyle(I18nStyle _style)
        {
            StyledText styledText = GetComponent<StyledText>();
            if (_style == null || styledText == null)
            {
                return;
            }

            // An invisible style empties and disables the text and skips every other override.
            if (_style.invisible)
            {
                styledText.text = string.Empty;
                styledText.enabled = false;
                return;
            }

            // Each override wrapper pairs a value with a flag, so unchecked properties keep the
            // values set on the component.
            if (_style.overrideFontSize.isOverride)
            {
                styledText.fontSize = _style.overrideFontSize.overrideValue;
            }
            if (_style.overrideHorizontalOverflow.isOverride)
            {
                styledText.horizontalOverflow = _style.overrideHorizontalOverflow.overrideValue;
            }
            if (_style.overrideVerticalOverflow.isOverride)
            {
                styledText.verticalOverflow = _style.overrideVerticalOverflow.overrideValue;
            }
            if (_style.overrideAlignment.isOverride)
            {
                styledText.alignment = _style.overrideAlignment.overrideValue;
            }
            if (_style.overrideBestFit.isOverride)
            {
                styledText.resizeTextForBestFit = _style.overrideBestFit.overrideValue;
            }
            // The size is written to sizeDelta, which equals the rect's actual size only when its
            // anchors do not stretch.
            if (_style.overrideRectSize.isOverride)
            {
                RectTransform rectTransform = GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    rectTransform.sizeDelta = new Vector2(_style.overrideRectSize.overrideX, _style.overrideRectSize.overrideY);
                }
            }
        }

        /// <summary>
        /// Settings for one locale. Later array entries with the same localeCode are never reached,
        /// because the search stops at the first match.
        /// </summary>
        [Serializable]
        class I18nStyle
        {
            [SerializeField]
            public bool invisible;
            [SerializeField]
            public OverrideInt overrideFontSize;
            [SerializeField]
            public OverrideHorizontalWrapMode overrideHorizontalOverflow;
            [SerializeField]
            public OverrideVerticalWrapMode overrideVerticalOverflow;
            [SerializeField]
            public OverrideTextAnchor overrideAlignment;
            [SerializeField]
            public OverrideBool overrideBestFit;
            [SerializeField]
            public OverrideVector2 overrideRectSize;
            /// <summary>
            /// New entries start as en in the Inspector.
            /// </summary>
            [SerializeField]
            public LocaleCode localeCode = LocaleCode.en;

            [Serializable]
            public class OverrideInt
            {
                [SerializeField]
                public bool isOverride;
                [SerializeField]
                public int overrideValue;
            }

            [Serializable]
            public class OverrideBool
            {
                [SerializeField]
                public bool isOverride;
                [SerializeField]
                public bool overrideValue;
            }

            [Serializable]
            public class OverrideHorizontalWrapMode
            {
                [SerializeField]
                public bool isOverride;
                [SerializeField]
                public HorizontalWrapMode overrideValue;
            }

            [Serializable]
            public class OverrideVerticalWrapMode
            {
                [SerializeField]
                public bool isOverride;
                [SerializeField]
                public VerticalWrapMode overrideValue;
            }

            [Serializable]
            public class OverrideTextAnchor
            {
                [SerializeField]
                public bool isOverride;
                /// <summary>
                /// A new alignment override starts at MiddleCenter instead of the enum's first
                /// value.
                /// </summary>
                [SerializeField]
                public TextAnchor overrideValue = TextAnchor.MiddleCenter;
            }

            [Serializable]
            public class OverrideVector2
            {
                [SerializeField]
                public bool isOverride;
                [SerializeField]
                public float overrideX;
                [SerializeField]
                public float overrideY;
            }

            /// <summary>
            /// Members are compared by name against I18n's locale codes, so renaming one changes
            /// which locale it matches. Unity stores enum fields as these numbers, so the numbers
            /// tie saved assets to members.
            /// </summary>
            public enum LocaleCode
            {
                ja = 0,
                en = 1,
                fr = 2,
                de = 3,
                zh_CN = 4,
                zh_TW = 5,
                it = 6,
                es = 7,
                ko = 8,
                pt = 9,
                th = 10,
            }
        }
    }
}
