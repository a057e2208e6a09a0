/*
 * Compile-time settings for one build: app identity, region, platform and store ids, server
 * endpoints, UI reference sizes and screen layer values. The identity is chosen by aliasing one of
 * several per-store name and bundle pairs. The region, store type and URL scheme likewise point at
 * the CN and RALNOTEC set. Server URLs are built from host constants plus fixed ports, and only
 * AUTH_URL is a static field rather than a const.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// Most members are const, so their values are copied into the reading code when it compiles;
    /// after changing one, rebuild everything that uses it.
    /// </summary>
    public class SystemConst
    {
        #region 非公開リリース コード

        public const string Switch_Url = "http://verctrl.syzh.example";
        public const string VerCtrl_Url = "https://webpatch.syzh.example/ver_ctrl.json";

        
#region ●UniWebView用の起動スキーマ
		public const string URL_SCHEME_JP = "";
		public const string URL_SCHEME_WW = "sample scheme";
		/// <summary>
		/// URL_SCHEME further down holds this same value, consistent with APP_REGION being CN.
		/// </summary>
		public const string URL_SCHEME_CN = "examplevalkyrie";
#endregion
        
        // パスの後ろに "/" を付けること
        public const string MASTER_PATH = "Additional/Masters/";
        public const string MASTER_PATH_JP = "Localized/ja/Masters/";
        /// <summary>
        /// LOCALIZED_MASTER_PATH further down has the same text as this global path.
        /// </summary>
        public const string MASTER_PATH_WW = "Localized/global/Masters/";

        public const string START_SCENE_NAME = "Start";

        public const string APP_PRODUCT_NAME_JP = "ヴァルコネ";	// application name (product)
        
        public const string APP_BUNDLE_ID_JP = 	"";				// application id(bundle id)
        
        public const string APP_PRODUCT_NAME_WW = "Valkyrie";
        
        public const string APP_BUNDLE_ID_WW =	"com.sample.bundleid";
        
        public const string APP_PRODUCT_NAME_WW_AMAZON = "Valkyrie";
        
        public const string APP_BUNDLE_ID_WW_AMAZON =	"";
        
        public const string APP_PRODUCT_NAME_WW_RALNOTEC = "神域召唤";
        
        public const string APP_BUNDLE_ID_WW_RALNOTEC =	"com.ralnotec.valkyrie";

        /// <summary>
        /// The build identity is taken from the RALNOTEC entries. Change APP_PRODUCT_NAME and
        /// APP_BUNDLE_ID together so name and bundle id belong to the same store.
        /// </summary>
        public const string APP_PRODUCT_NAME = APP_PRODUCT_NAME_WW_RALNOTEC;

        /// <summary>
        /// Both aliases reference the RALNOTEC constants instead of literals, so editing
        /// APP_BUNDLE_ID_WW_RALNOTEC changes APP_BUNDLE_ID as well.
        /// </summary>
        public const string APP_BUNDLE_ID = APP_BUNDLE_ID_WW_RALNOTEC;


		// ビルドターゲット
		public const int PLATFORM_UNKNOWN				=	99;
		/// <summary>
		/// Known targets are numbered 0 to 3, and unknown sits apart at 99.
		/// </summary>
		public const int PLATFORM_SIMULATER				=	0;
		public const int PLATFORM_IOS					=	1;
		public const int PLATFORM_ANDROID				=	2;
		public const int PLATFORM_AMAZON				=	3;


		// アプリストアタイプ
		public const int STORE_TYPE_NONE				=	0;		// Android以外用
		public const int STORE_TYPE_GOOGLE_PLAY			=	1;		// Google Play
		public const int STORE_TYPE_APPLE_APPSTORE		=	2;		// Apple AppStore
		public const int STORE_TYPE_AMAZON_APPSTORE		=	3;		// Amazon App Store
        public const int STORE_TYPE_MYCARD				=	4;		// 台湾版MyCard
	    /// <summary>
	    /// Value 5 is what SAGA_STORE_TYPE selects for this build.
	    /// </summary>
	    public const int STORE_TYPE_RALNOTEC	= 5;		// 神域召唤（中国版）

        public const string REGION_JP = "JP";						// 日本版
        public const string REGION_WW = "WW";						// 海外版
		public const string REGION_CN = "CN";						// 中国版

		// saga_platformの値
		// [0:”ipad”, 1:”iphone_ipod”, 2:”android”, 3:”web”、4:「amazon」
        public const string SAGA_PLATFORM_NAME = "android";
        /// <summary>
        /// Index 2 is "android" in the saga_platform list above, which matches SAGA_PLATFORM_NAME.
        /// </summary>
        public const int SAGA_PLATFORM_ID = 2;
        
        // store_typeの値
		// [0:"ios"、1:"android"、3:"amazon"、99:"Windows"]
        public const int SAGA_STORE_TYPE = STORE_TYPE_RALNOTEC;
        
        // レビューURL
        public const string SAGA_STORE_URL = "";
        
        // Scheme
        public const string JAM_URL_SCHEME = "";
        
        // レビューURL
        public const string JAM_STORE_URL = "";

        /// <summary>
        /// Const bools, so any branch on IS_PROD or USE_RES_VERSION_CHECK is fixed when the code
        /// compiles.
        /// </summary>
        public const bool IS_PROD = true;

        public const string CLIENT_ID = "";

        public const bool USE_RES_VERSION_CHECK = true;
        #endregion


        #region 非公開リリースコードここまで
        
        /// <summary>
        /// Private hosts, combined into URLs only inside this class.
        /// </summary>
        private const string SERVER_HOST = "auth.qa2.syzh.example";
        
        private const string GAME_HOST = "";
        private const string CONNECT_HOST = "";
        private const string ATEAMID_HOST = "";
        
        public static string AUTH_URL = "ws://" + SERVER_HOST + ":9003";
        
        public const string ATEAMID_URL = "";
        public const string ATEAMID_HOME_URL = "";
        public const string WWW_URL = "http://203.0.113.87/web/saga";
        
        public const string URL_SCHEME = "examplevalkyrie";

		// デザイン対応
		public const string APP_REGION = REGION_CN;

        // Masterパス情報
        public const string LOCALIZED_MASTER_PATH = "Localized/global/Masters/";

		//********** Mobile App Tracking用 - Start - **********
		public const string MAT_ADVERTISE_ID	= "";
		public const string MAT_CONVERSION_KEY	= "";
		//********** Mobile App Tracking - End - **********
		
		// Google認証
		public const string GOOGLE_LICENSE_KEY = "";


        //***************************************************
        // サーバアドレス

        // リソースサーバ
        public const string RES_URL = "";
        // ゲームサーバ
        public const string GAME_URL = "ws://"+GAME_HOST+":9004";
        /// <summary>
        /// Each server has its own port: 9003 for auth, 9004 for game and 9006 for connect battle.
        /// </summary>
        public const string CONNECTBATTLE_URL = "ws://"+CONNECT_HOST+":9006";

        /// <summary>
        /// Server ids 1 to 3 identify servers; they are separate from the port numbers in the URLs.
        /// </summary>
        public const int GAME_SERVER		= 1;	// ゲームサーバ
        public const int CONNECTBATTLE_SERVER = 2;	// バトルサーバ
        public const int AUTH_SERVER		= 3;	// 認証サーバ

        /// <summary>
        /// Three distinct auth outcomes starting at 1, so 0 is none of them.
        /// </summary>
        public const int AUTH_RESULT_SUCCESS	= 1;
        public const int AUTH_RESULT_FAILURE	= 2;
        public const int AUTH_RESULT_REDIRECT	= 3;
        
        //***************************************************

         
        //***************************************************
        // UI制御

        // 基準画面幅
        public const  short UI_SCREEN_WIDTH     = 1280;
        // 基準画面高さ
        public const  short UI_SCREEN_HEIGHT    = 720;
        
        // 長押しの判定時間
		// NoteKeyも一定時間押し続けていると長押しと見なされるのでなるべく同じ時間にしておく
        public const float LONG_PRESS_TRIGGER_TIME = 0.6f;

        /// <summary>
        /// Values rise from DEFAULT at 0 through CHAT_WINDOW at 70, LOADING at 90 and MESSAGE_BOX
        /// at 95, up to INPUT_CANVAS at 1000.
        /// </summary>
        public enum ScreenLayer
        {
            DEFAULT = 0,
            CHAT_WINDOW = 70,
            LOADING = 90,
            MESSAGE_BOX = 95,
            INPUT_CANVAS = 1000,
        }

        public const int	DEVELOPER_MODE_TOUCH_COUNT	= 50;


		// NCMB関連 //
		public const string NCMB_APPLICATION_KEY = "";
		public const string NCMB_CLIENT_KEY = "";
		public const string NCMB_ANDROID_SENDER_ID = "";

        #endregion
    }
}
