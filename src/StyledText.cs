/*
 * A UI Text subclass that applies named color presets and can shorten the text it reports. Each
 * preset sets the text color and may add or remove outline components and add gradient and shadow
 * components on the same object. A static font, loaded once from an asset bundle by
 * LoadAssetBundleFont, replaces the serialized font in Awake unless DisabledChangeFont was called
 * first. Awake then applies the serialized preset. The text getter clips by measured width or by
 * character count, while the setter stores the full string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace Saga
{
    public class StyledText : Text
    {
        /// <summary>
        /// Preset keys for SetColor. NONE has no entry in colorFormat, so SetColor(NONE) changes no
        /// visuals and only records the type.
        /// </summary>
        public enum COLORS
        {
            NONE,
            NORMAL,     //2C220064
            GRAY,       //32323264
            RED,        //B4000064
            YELLOW,     //FFFF00 
            WHITE,      //FFFFFF
            LIGHT_BROWN,//643F06
            LIGHT_GOLD, //FFF5CB
            WHEAT,      //EDE6B0
            ORANGE,//F84701

            CHAT_WORLD,                 //43392A
            CHAT_WORLD_POPUP,           //FFFFFF
            CHAT_WORLD_INFO,            //10A3FF
            CHAT_GUILD,                 //006D24
            CHAT_GUILD_POPUP,           //00D546
            CHAT_MESSAGE,               //A10700
            CHAT_MESSAGE_POPUP,         //DC0D00
            CHAT_CONNECT,               //43392A
            CHAT_CONNECT_POPUP,         //FFFFFF
            CHAT_GET_RARE_POPUP,        //10a3ff

            /** カラー定数 */
            PARAM_ORANGE, //DF6600
            STYLE_A,    //281905
            STYLE_B,    //46280A
            STYLE_C,    //FFFFFF
            STYLE_D,    //281905
            STYLE_E,    //D2D2D2
            STYLE_F,    //B40000
            STYLE_G,    //FFEB00
            STYLE_UP,   //DC6400
            STYLE_DOWN, //005982
            GUILD_RED,
            GUILD_YELLOW,
            GUILD_BLUE,
            DEVELOPER,  // 3c1905
            BREAK_LOG,  //ffff00 - 2d2d2d

            STYLE_MAX,
            TEAL,       //008080 (after STYLE_MAX so serialized values of the others stay)
        }

        /// <summary>
        /// One preset: a text color plus optional outline, gradient-bottom and shadow colors. A
        /// null optional makes SetColor skip that effect, or, for the outline, remove an existing
        /// one.
        /// </summary>
        protected class ColorStyle
        {
            public Color color { get; private set; }
            public Color? outlineColor { get; private set; }
            public Color? gradientColor { get; private set; }
            public Color? shadowColor { get; private set; }

            public ColorStyle(
                Color _color,
                Color? _outlineColor = null,
                Color? _gradientColor = null,
                Color? _shadowColor = null
                )
            {
                this.color = _color;
                this.outlineColor = _outlineColor;
                this.gradientColor = _gradientColor;
                this.shadowColor = _shadowColor;
            }
        }

        /// <summary>
        /// Preset table shared by every instance. Entries with one color change only the text
        /// color, and a second color adds an outline. The GUILD entries also set a gradient bottom
        /// and a shadow. Any key missing here is ignored by SetColor.
        /// </summary>
        protected static Dictionary<COLORS, ColorStyle>  colorFormat = new Dictionary<COLORS, ColorStyle>()
        {
        //                                       title_color         outline_color   gradient_color     shadow_color
		    { COLORS.NORMAL, 		        new ColorStyle( Utility.RGB(44,34,0,100)) },   
		    { COLORS.LIGHT_BROWN,	        new ColorStyle( Utility.RGB(100,63,6,100)  ) },   
		    { COLORS.GRAY,		            new ColorStyle( Utility.RGB(50,50,50,100)  ) },   
		    { COLORS.RED,                   new ColorStyle( Utility.RGB(180,0,0,100)  ) },    
		    { COLORS.YELLOW,		        new ColorStyle( Color.yellow  ) },    
		    { COLORS.WHITE,	                new ColorStyle( Color.white  ) },    
		    { COLORS.WHEAT,	                new ColorStyle( Utility.RGB(237,230,176,100)  ) },    
		    { COLORS.LIGHT_GOLD,	        new ColorStyle( Utility.RGB(255,245,203,100)  ) },    
		    { COLORS.ORANGE,	            new ColorStyle( Utility.RGB(248,71,1,100)  ) },     

		    { COLORS.CHAT_WORLD,	        new ColorStyle( Utility.RGB(67,57,42,100)	)},    
		    { COLORS.CHAT_WORLD_POPUP,	    new ColorStyle( Utility.RGB(255,255,255,100)	)},    
            { COLORS.CHAT_WORLD_INFO,       new ColorStyle( Utility.RGB(16,163,255,100)  ) },   

            { COLORS.CHAT_GUILD,	        new ColorStyle( Utility.RGB(0,109,36,100)	)},    
		    { COLORS.CHAT_GUILD_POPUP,	    new ColorStyle( Utility.RGB(0,213,70,100)	)},    

		    { COLORS.CHAT_MESSAGE,		    new ColorStyle( Utility.RGB(161,7,0,100)	)},    
		    { COLORS.CHAT_MESSAGE_POPUP,	new ColorStyle( Utility.RGB(220,13,0,100)	)},   

		    { COLORS.CHAT_CONNECT,		    new ColorStyle( Utility.RGB(67,57,42,100)	)},    
		    { COLORS.CHAT_CONNECT_POPUP,	new ColorStyle( Utility.RGB(255,255,255,100)	)},     
            { COLORS.CHAT_GET_RARE_POPUP,   new ColorStyle( Utility.RGB(16,163,255,100))},     

		    { COLORS.PARAM_ORANGE,	        new ColorStyle( Utility.RGB(223,102,0,100)	)},    

            /** カラー定数 */
		    { COLORS.STYLE_A,		        new ColorStyle( Utility.RGB(40,25,5,100)	, Color.white			)},   
		    { COLORS.STYLE_B,               new ColorStyle( Utility.RGB(70,40,10,100)	, Color.white			)},   
		    { COLORS.STYLE_C,		        new ColorStyle( Color.white				, Utility.RGB(40,25,5,100)	)},   
		    { COLORS.STYLE_D,	            new ColorStyle( Utility.RGB(40,25,5,100)	, Utility.RGB(190,160,130,100))}, 
		    { COLORS.STYLE_E,	            new ColorStyle( Utility.RGB(210,210,210,100), Utility.RGB(45,45,45,100)	)},  
		    { COLORS.STYLE_F,               new ColorStyle( Utility.RGB(180,0,0,100), Color.white			        )}, 
		    { COLORS.STYLE_G,       	    new ColorStyle( Utility.RGB(255,235,0,100), Utility.RGB(40,25,5,100)	        )}, 
		    { COLORS.STYLE_UP,   	        new ColorStyle( Utility.RGB(220,100,0,100), Color.white		)}, 
		    { COLORS.STYLE_DOWN,		    new ColorStyle( Utility.RGB(0,89,130,100), Color.white			)},	
            { COLORS.GUILD_RED,			    new ColorStyle( Color.white                                 , Utility.RGB(118,0,0	,100)	,	Utility.RGB(246,9,9,100)    , Utility.RGB(0,0,0,50)		)},
            { COLORS.GUILD_YELLOW,		    new ColorStyle( Color.white			                        , Utility.RGB(125,87,19	,100)	,	Utility.RGB(244,238,23,100) , Utility.RGB(0,0,0,50)		)},
            { COLORS.GUILD_BLUE,		    new ColorStyle( Color.white			                        , Utility.RGB(0,30,118	,100)	,	Utility.RGB(23,171,244,100) , Utility.RGB(0,0,0,50)		)},
           
            { COLORS.DEVELOPER,             new ColorStyle( Utility.RGB(60,25,5,100),Color.white) },
            { COLORS.BREAK_LOG,             new ColorStyle( Color.yellow,Utility.RGB(45,45,45,100)) },
            { COLORS.STYLE_MAX,             new ColorStyle( Utility.RGB(220,0,0,100),Color.white) },
            { COLORS.TEAL,                  new ColorStyle( Utility.RGB(0,128,128,100) ) },
	    };
        /// <summary>
        /// Used as the offset for both the outline and the shadow effects.
        /// </summary>
        protected static Vector2 OUTLINE_DISTANCE = new Vector2(2, -2);

        /// <summary>
        /// Serialized preset that Awake applies. After that it holds the last value passed to
        /// SetColor, even one with no table entry.
        /// </summary>
        public COLORS colorType = COLORS.NONE;
        /// <summary>
        /// When true, SetColor removes any Outline8 instead of adding or updating one, even for
        /// presets that have an outline color.
        /// </summary>
        public bool ignoreOutline = false;

        /// <summary>
        /// Shared by all instances and set only by the LoadAssetBundleFont callback. While it is
        /// null, Awake keeps each component's serialized font.
        /// </summary>
        static Font useFont = null;
        /// <summary>
        /// Starts at the dummy path, which marks that no bundle has been loaded. The path is
        /// compared to skip reloading and to decide whether a previous bundle must be unloaded.
        /// </summary>
        static string useFontPath = I18n.DUMMY_FONT_PATH;

        /// <summary>
        /// Character limit used by the text getter. 0 turns count clipping off. The length check
        /// uses Saga.Utility.GetStringNum, while the cut keeps the first clippingNum chars of
        /// base.text and appends "...".
        /// </summary>
        public int clippingNum = 0;
        /// <summary>
        /// Width clipping is tested before count clipping in the getter, so when both are set and
        /// the text is too wide, the width result is returned.
        /// </summary>
        public bool clippingWidth = false; // preferredWidthがrectTransformのだと変更する

        /// <summary>
        /// Static, so one DisabledChangeFont call affects every StyledText awakened after it.
        /// </summary>
        static bool isChangeFont = true;

        // ローカルのフォントの文字が足りない場合、指定したフォントにかえるか設定する
        public static void DisabledChangeFont()
        {
            isChangeFont = false;
        }

        /// <summary>
        /// colorType is reset to NONE before SetColor because SetColor skips all work when the
        /// requested preset equals the current one. Without the reset, the serialized preset would
        /// be recorded but its color and effects would never be applied.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (useFont != null && isChangeFont)
            {
                font = useFont;
            }
            COLORS initColor = colorType;
            colorType = COLORS.NONE;
            SetColor(initColor);
        }

        /// <summary>
        /// Coroutine that returns at once when the requested font path is already loaded and is not
        /// the dummy. Otherwise it requests the bundle from ResourceManager and yields one frame at
        /// a time until the callback has run. The callback unloads the previous font bundle,
        /// records the new path and fetches the font. Awake is the only place here that assigns
        /// useFont to a component, so the font reaches components awakened after loading completes.
        /// </summary>
        public static IEnumerator LoadAssetBundleFont()
        {
            string fontPathResult = I18n.Instance.fontPath;

            // Cleared by the load callback. The wait loop below polls it so the caller can yield
            // on this coroutine until the font is ready.
            bool firstLoading = true;
            if (useFontPath == fontPathResult &&
                useFontPath != I18n.DUMMY_FONT_PATH)
            {
                yield break;
            }

            ResourceManager.Instance.GetAssetBundle(fontPathResult, AssetType.COMMON, false,
                (_pathes) =>
                {
                    // The old bundle is released before useFontPath is overwritten, because
                    // afterwards its path would no longer be known.
                    if (useFontPath != I18n.DUMMY_FONT_PATH)
                    {
                        ResourceManager.Instance.Unload(useFontPath);
                    }

                    useFontPath = fontPathResult;

                    useFont = ResourceManager.Instance.Fetch(fontPathResult) as Font;

                    firstLoading = false;
                }
            );

            while (firstLoading == true)
            {
                yield return null;
            }

        }

        /// <summary>
        /// Applies the preset only when it has a table entry and differs from colorType. In either
        /// case colorType is set to the requested value at the end. When applied, it sets the base
        /// text color, then adds or updates the outline, or removes it when the preset has none or
        /// ignoreOutline is set. Gradient and shadow are only added or updated. This method removes
        /// neither, so they stay from an earlier preset.
        /// </summary>
        public void SetColor(COLORS _color)
        {
            if (colorFormat.ContainsKey(_color) &&
                colorType != _color)
            {

                var style = colorFormat[_color];
                this.color = style.color;
                //outline
                if (style.outlineColor != null && !ignoreOutline)
                {
                    Outline8 outline = GetComponent<Outline8>();
                    if (outline == null)
                    {
                        outline = this.gameObject.AddComponent<Outline8>();
                    }
                    outline.effectColor = style.outlineColor.Value;
                    outline.effectDistance = OUTLINE_DISTANCE;
                    outline.useGraphicAlpha = false;
                }
                else
                {
                    Outline8 outline = GetComponent<Outline8>();
                    if (outline != null)
                    {
                        Utility.Destroy(outline);
                    }
                }

                //gradient
                if (style.gradientColor != null)
                {
                    Gradient gradient = GetComponent<Gradient>();
                    if (gradient == null)
                    {
                        gradient = this.gameObject.AddComponent<Gradient>();
                    }
                    gradient.SetBottomColor(style.gradientColor.Value);
                }
                //shadow
                if (style.shadowColor != null)
                {

                    // GetComponents<Shadow> also returns subclasses such as Unity's Outline. The
                    // exact type check keeps an outline from being recolored as the shadow. If
                    // several plain Shadows exist, the last one found is updated.
                    var shadows = GetComponents<Shadow>();
                    Shadow shadow = null;
                    foreach (var _shadow in shadows)
                    {
                        if (typeof(Shadow) == _shadow.GetType())
                        {
                            shadow = _shadow;
                        }
                    }
                    if (shadow == null)
                    {
                        shadow = this.gameObject.AddComponent<Shadow>();
                    }
                    shadow.effectColor = style.shadowColor.Value;
                    shadow.effectDistance = OUTLINE_DISTANCE;
                }
            }

            colorType = _color;
        }

        /// <summary>
        /// Finds the longest prefix that still fits the rect width once "..." is appended. It tries
        /// Length-1 characters first and counts down, stopping at the first fit. The measured width
        /// is divided by scaleFactor so it compares in rect units. Prefixes shorter than 5
        /// characters are never tried. If none fits, the full text is returned. Example: for
        /// "abcdefgh" it tries "abcdefg...", "abcdef..." and last "abcde...".
        /// </summary>
        private string ClipString()
        {
            var setting = GetGenerationSettings(rectTransform.sizeDelta);
            var generator = new TextGenerator();

            var clippingStr = "...";
            float width = rectTransform.sizeDelta.x;
            string result = base.text;
            for (int i = base.text.Length - 1; i > 4; i--)
            {
                var clippingText = base.text.Substring(0, i) + clippingStr;
                float clippingTextWidth = generator.GetPreferredWidth(clippingText, setting);
                if (setting.scaleFactor != 0)
                {
                    clippingTextWidth /= setting.scaleFactor;
                }

                if (width > clippingTextWidth)
                {
                    result = clippingText;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The getter returns a shortened string, while base.text keeps the full value that the
        /// setter writes unchanged. Example with count clipping: clippingNum 5 and text "abcdefgh"
        /// give "abcde..." when GetStringNum reports more than 5.
        /// </summary>
        public override string text
        {
            get
            {
                if (clippingWidth)
                {
                    if (preferredWidth > rectTransform.sizeDelta.x)
                    {
                        return ClipString();
                    }
                }

                if (clippingNum != 0 && Saga.Utility.GetStringNum(base.text) > clippingNum)
                {
                    return base.text.Substring(0, clippingNum) + "...";
                }

                return base.text;
            }
            set
            {
                base.text = value;
            }
        }
    }//class




}// namespace
