namespace Saga
{
	/// <summary>
	/// BattleConst.
	/// Battle系共通で使用するConst(定数)を定義するクラス
	/// 外部リソース読み込みで使用することがある
	/// </summary>
	public static class BattleConst
	{
		#region [定数定義クラス]
		/// <summary>
		/// バトル中に使うアシストとかのアイコンのパス
		/// </summary>
		public const string	AILMENT_ICON_PATH			= "Additional/Images/bufdebuf";
		public const string	ULTIMATE_ICON_PATH			= "Additional/Images/Ultimate/icon_burst";
		/// <summary>
		/// デバッグバトル用BattleID（※Unity内テストに使用）
		/// </summary>
		public const int	BATTLE_ID_TEST				= -1;
		/// <summary>
		/// デバッグバトル用BattleID（※ローカルサーバー通信に使用）
		/// </summary>
		public const int	BATTLE_ID_DEBUG				= -2;
		/// <summary>
		/// These are compile-time constants, so referencing assemblies keep the old value until
		/// they are rebuilt. Battle kind values skip 3, 4, 11 to 19 and 22 to 29, and test or debug
		/// kinds are negative, so a numeric range does not list all kinds.
		/// </summary>
		public const int	BATTLE_ID_NONE				= 0;
		/// <summary>
		/// クエストバトル
		/// </summary>
		public const int	BATTLE_ID_QUEST				= 1;
		/// <summary>
		/// クエストボスバトル
		/// </summary>
		public const int	BATTLE_ID_BOSS				= 2;
		/// <summary>
		/// アリーナバトル
		/// </summary>
		public const int	BATTLE_ID_ARENA				= 5;
		/// <summary>
		/// コネクトバトル
		/// </summary>
		public const int	BATTLE_ID_CONNECT			= 6;
		/// <summary>
		/// タワーバトル
		/// </summary>
		public const int	BATTLE_ID_TOWER				= 7;
		/// <summary>
		/// グランドアリーナバトル
		/// </summary>
		public const int	BATTLE_ID_GRAND_ARENA		= 8;
		/// <summary>
		/// ギルドバトル
		/// </summary>
		public const int	BATTLE_ID_GUILD_BATTLE		= 9;
		/// <summary>
		/// ギルドボスバトル
		/// </summary>
		public const int	BATTLE_ID_GUILD_BATTLE_BOSS	= 10;
		/// <summary>
		/// シナリオクエストバトル
		/// </summary>
		public const int	BATTLE_ID_SCENARIO_QUEST	= 20;
		/// <summary>
		/// シナリオクエストボスバトル
		/// </summary>
		public const int	BATTLE_ID_SCENARIO_QUEST_BOSS = 21;
		/// <summary>
		/// アンロッククエストバトル
		/// </summary>
		public const int	BATTLE_ID_LOCKED_QUEST		= 30;
		/// <summary>
		/// The battle ids under the names BattleModel reads them by.
		/// </summary>
		public enum BattleID
		{
			FIELD = BATTLE_ID_QUEST,
			PVP = BATTLE_ID_ARENA,
			GRAND_ARENA = BATTLE_ID_GRAND_ARENA,
			GUILD = BATTLE_ID_GUILD_BATTLE,
			STORY = BATTLE_ID_SCENARIO_QUEST,
			FIELD_NEXTSTAGE = BATTLE_ID_SCENARIO_QUEST,
			SCENARIO_EX = BATTLE_ID_SCENARIO_QUEST_BOSS,
		}
		/// <summary>
		/// グランドアリーナの対戦数(パーティ数)
		/// </summary>
		public const int	GRAND_ARENA_TRY_MAX			= 3;
		/// <summary>
		/// 最大行動ポイント
		/// </summary>
		public const int	MAX_SKILL_POINT				= 100;
		/// <summary>
		/// 最大必殺ポイント
		/// </summary>
		public const int	MAX_BURST_POINT				= 100;
		/// <summary>
		/// ポジションの前衛範囲
		/// </summary>
		public const float	RANGE_FRONT					= 1.4f;
		/// <summary>
		/// ポジションの中衛範囲
		/// </summary>
		public const float	RANGE_MAGIC					= 3.5f;
		/// <summary>
		/// ポジションの後衛範囲
		/// </summary>
		public const float	RANGE_REAR					= 5.5f;
		/// <summary>
		/// 1ゲームにおける最大ウェーブ数
		/// </summary>
		public const int	WAVE_MAX					= 3;

		/// <summary>
		/// ウェーブ制限時間
		/// </summary>
		public const int	WAVE_TIME					= 90;
		/// <summary>
		/// ゲーム開始時の配置修正マージン
		/// </summary>
		public const float	PARTY_GAME_START_MARGIN		= 5.5f;
		/// <summary>
		/// ウェーブ開始時の配置修正マージン
		/// </summary>
		public const float	PARTY_WAVE_START_MARGIN		= 1.5f;
		/// <summary>
		/// カメラの左側の移動限界値
		/// </summary>
		public const int	CAMERA_LEFT_MAX				= -20;
		/// <summary>
		/// カメラの右側の移動限界値
		/// </summary>
		public const int	CAMERA_RIGHT_MAX			= 25;
		/// <summary>
		/// カメラの奥の移動限界値
		/// </summary>
		public const int	CAMERA_TOP					= 30;
		/// <summary>
		/// カメラの手前移動限界値
		/// </summary>
		public const int	CAMERA_BOTTOM				= 5;
		/// <summary>
		/// カメラのY軸初期位置
		/// </summary>
		public const float	CAMERA_Y_DEFUALT			= 5;
		/// <summary>
		/// カメラのX軸初期位置
		/// </summary>
		public const float	CAMERA_X_DEFUALT			= 25;
		/// <summary>
		/// カメラの回転角度
		/// </summary>
		public const int	CAMERA_ROT_ANGLE			= 150;
		/// <summary>
		/// カメラのz軸初期位置（ズーム）
		/// </summary>
		public const float	CAMERA_ZOOM_DEFUALT			= 9.5f;
		/// <summary>
		/// カメラのz軸最小位置（ズーム）
		/// </summary>
		public const float	CAMERA_ZOOM_MIN				= 6.5f;
		/// <summary>
		/// カメラのz軸最大位置（ズーム）
		/// </summary>
		public const int	CAMERA_ZOOM_MAX				= 11;
		/// <summary>
		/// スロット内の表示キャラのtransform設定Y位置（上スロット）
		/// </summary>
		public const float	CAMERA_TARGET_Y_TOP			= 0.08f;
		/// <summary>
		/// スロット内の表示キャラのtransform設定Y位置（下スロット）
		/// </summary>
		public const float	CAMERA_TARGET_Y_BOTTOM		= 0.90f;
		/// <summary>
		/// Textプラス
		/// </summary>
		public const string	TEXT_PLUS					= ";";
		/// <summary>
		/// Textマイナス
		/// </summary>
		public const string	TEXT_MINUS					= ":";
		/// <summary>
		/// Text物理
		/// </summary>
		public const string	TEXT_PYSICAL				= "<";
		/// <summary>
		/// Text魔法
		/// </summary>
		public const string	TEXT_MAGIC					= "=";
		/// <summary>
		/// キャラ毎の最大パッシブバフ効果
		/// </summary>
		public const int	MAX_PASSIVE_BUFF			= 50;
		/// <summary>
		/// 味方の最大残存自己バフ効果（最大50）
		/// </summary>
		public const int	MAX_BUFF					= 50;
		/// <summary>
		/// 敵の最大残存デバフ効果（最小-50）
		/// </summary>
		public const int	MAX_DEBUFF					= -50;
		/// <summary>
		/// 相性の数値に対する補正値の範囲
		/// </summary>
		public const int	MAX_REVISION				= 100;
		/// <summary>
		/// チュートリアルのヘル (敵)
		/// </summary>
		public const string	TUTORIAL_HEL_ACTOR_ID		= "99999";
		/// <summary>
		/// コネクトバトルの結果用のバースト処理フェーズを記録する用途
		/// バースト開始
		/// </summary>
		public const int    CONNECT_ULTIMATEBURST_START     = 1;
		/// <summary>
		/// コネクトバトルの結果用のバースト処理フェーズを記録する用途
		/// バースト処理実行
		/// </summary>
		public const int    CONNECT_ULTIMATEBURST_EXECUTE   = 2;


        /// <summary>
        /// NONE, JOIN and REJOIN are consecutive from 0. FAILED stands apart at 99 so that it stays
        /// outside that sequence.
        /// </summary>
        public const int CONNECT_BATTLE_RESERVE_NONE = 0;
        public const int CONNECT_BATTLE_RESERVE_JOIN = 1;
        public const int CONNECT_BATTLE_RESERVE_REJOIN = 2;
		public const int CONNECT_BATTLE_RESERVE_FAILED = 99;

        public const int CONNECT_BATTLE_DUMMY_PLAYER_ID = 70000;

		/// <summary>
		/// コネクトバトルボス最大難易度
		/// </summary>
		public const int	CONNECT_BATTLE_MAX_DIFFICULTY			= 10;

		/// <summary>
		/// コネクトバトルの通知時間
		/// </summary>
		public const int	CONNECT_BATTLE_NOTIFICATION_TIME		= 60;

			
			
		/// <summary>
		/// コネクトバトル一人プレイ
		/// </summary>
		public const int	CONNECT_BATTLE_SOLO_PLAY	= 1;					// コネクトバトルなし or 一人でプレイ

		/// <summary>
		/// コネクトバトル複数人プレイ
		/// </summary>
		public const int	CONNECT_BATTLE_MULTI_PLAY	= 2;
			
		/// <summary>
		/// スキル未使用
		/// </summary>
		public const int	SKILL_INVALID				= 0;

		/// <summary>
		/// ボススキルは 20*10000 で固定になっています。
		/// </summary>
		public const int	SKILL_BOSS					= 200000;

		#endregion
		#region [定数定義クラス　(内部利用)]

		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// ストーリー未発動
		/// </summary>
		public const int STORY_TYPE_NONE				= 0;
		/// <summary>
		/// バトルウェーブ1開始
		/// </summary>
		public const int STORY_TYPE_WAVE1_START		= 1;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ1終了
		/// </summary>
		public const int STORY_TYPE_WAVE1_END			= 2;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ2中
		/// </summary>
		public const int STORY_TYPE_WAVE2_RUN			= 3;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ2開始
		/// </summary>
		public const int STORY_TYPE_WAVE2_START		= 4;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ2終了
		/// </summary>
		public const int STORY_TYPE_WAVE2_END			= 5;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ3中
		/// </summary>
		public const int STORY_TYPE_WAVE3_RUN			= 6;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ3開始
		/// </summary>
		public const int STORY_TYPE_WAVE3_START		= 7;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// バトルウェーブ3終了
		/// </summary>
		public const int STORY_TYPE_WAVE3_END			= 8;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// ボス戦75%
		/// </summary>
		public const int STORY_TYPE_BOSS_75			= 9;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// ボス戦50%
		/// </summary>
		public const int STORY_TYPE_BOSS_50			= 10;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// ボス戦25%
		/// </summary>
		public const int STORY_TYPE_BOSS_25			= 11;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// ボス戦ラスト
		/// </summary>
		public const int STORY_TYPE_BOSS_0				= 12;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// チュートリアル戦用
		/// </summary>
		public const int STORY_TYPE_TUTORIAL			= 90;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：スキル時
		/// </summary>
		public const int STORY_TYPE_SKILL_MAX			= 13;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：必殺時
		/// </summary>
		public const int STORY_TYPE_ULTIMATE_MAX		= 15;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：味方が敵を倒した時
		/// </summary>
		public const int STORY_TYPE_DEFEAT_ENEMY		= 16;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：味方のHP残量が25%を下回った時
		/// </summary>
		public const int STORY_TYPE_HP_UNDER_25		= 17;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：味方のHP残量が0を下回った時
		/// </summary>
		public const int STORY_TYPE_HP_UNDER_0			= 18;
		/// <summary>
		/// ストーリー発動のためのカウンター制御用ステート
		/// 発動条件：味方がヒールを受けた時
		/// </summary>
		public const int STORY_TYPE_HEAL				= 19;
		/// <summary>
		/// キャラの行動ステート
		/// </summary>
		public const int CHARA_ACTION_START            = 0;

		/// <summary>
		/// アリーナバトルの結果用の処理
		/// 勝利
		/// </summary>
		public const int ARENA_BATTLE_RESULT_WIN            = 1;
		/// <summary>
		/// アリーナバトルの結果用の処理
		/// 敗北
		/// </summary>
		public const int ARENA_BATTLE_RESULT_LOSE          = 2;
		/// <summary>
		/// アリーナバトルの終了理由
		/// タイムアウト
		/// </summary>
		public const int ARENA_BATTLE_JUDGMENT_TIMEOUT      = 1;
		/// <summary>
		/// アリーナバトルの終了理由
		/// 正常終了
		/// </summary>
		public const int ARENA_BATTLE_DECISION_NORMAL      = 0;
		/// <summary>
		/// アリーナバトルの終了理由
		/// 勝利
		/// </summary>
		public const int ARENA_BATTLE_DECISION_WIN      = 1;
		/// <summary>
		/// アリーナバトルの終了理由
		/// 敗北
		/// </summary>
		public const int ARENA_BATTLE_DECISION_LOSE      = 2;
		#endregion
		#region 列挙型
		/// <summary>
		/// ALL is 0 and STEP1 to STEP3 are 1 to 3. STEP_MAX (4) equals the count of real steps plus
		/// ALL, so it marks the end rather than a step.
		/// </summary>
		public enum ActiveStep
		{
			ALL,
			STEP1,
			STEP2,
			STEP3,
			STEP_MAX,
		}
		/// <summary>
		/// NONE (0) gives no attack type, e.g. to match every type in a look-up. The element
		/// entries sit 3 above their Element counterparts (FIRE is 4 here and 1 in Element), so a
		/// plain cast between the two enums gives the wrong element.
		/// </summary>
		public enum AttackType
		{
			NONE = 0,			// 指定なし
			PHYSICAL = 1,		// 物理
			MAGIC ,				// 魔法
			ALL,				// 全体
			FIRE,				// 火
			WATER,				// 水
			EARTH,				// 地
			LIGHT,				// 光
			DARK,				// 闇
			PHYSICAL_MAGIC,		// 物理／魔法
			MAGIC_PHYSICAL ,	// 魔法／物理
			AVERAGE,			// 物理／魔法平均
		}

		/// <summary>
		/// Each flag is its own bit starting at 1 &lt;&lt; 1, so bit 0 is never used. Flags combine
		/// with bitwise OR: ELEMENT_STRONG | CRITICAL is 2 | 64 = 66. NORMAL (0) means no flag is
		/// set.
		/// </summary>
		public enum Bonus
		{
			NORMAL					= 0,		// 通常
			ELEMENT_STRONG			= 1 << 1,	// 属性優位
			ELEMENT_WEAK			= 1 << 2,	// 属性劣勢
			DAMAGE_UP				= 1 << 3,	// ダメージアップ
			DAMAGE_DOWN				= 1 << 4,	// ダメージダウン
			MIRROR					= 1 << 5,	// 鏡
			CRITICAL				= 1 << 6,	// クリティカル
		}

		/// <summary>
		/// Tests one bit only and ignores the others, so 66 (ELEMENT_STRONG | CRITICAL) returns
		/// true here. NORMAL returns false for every helper below.
		/// </summary>
		public static bool IsBonusElementStrong( Bonus _bonus )
		{
			return ( _bonus & Bonus.ELEMENT_STRONG ) != 0;
		}
		
		public static bool IsBonusElementWeak( Bonus _bonus )
		{
			return ( _bonus & Bonus.ELEMENT_WEAK ) != 0;
		}
		
		public static bool IsBonusDamageUp( Bonus _bonus )
		{
			return ( _bonus & Bonus.DAMAGE_UP ) != 0;
		}
		
		public static bool IsBonusDamageDown( Bonus _bonus )
		{
			return ( _bonus & Bonus.DAMAGE_DOWN ) != 0;
		}
		
		public static bool IsBonusMirror( Bonus _bonus )
		{
			return ( _bonus & Bonus.MIRROR ) != 0;
		}
		
		public static bool IsBonusCritical( Bonus _bonus )
		{
			return ( _bonus & Bonus.CRITICAL ) != 0;
		}

		/// <summary>
		/// NORMAL is 0, so an unset field reads as no counter.
		/// </summary>
		public enum COUNTER
		{
			NORMAL,				//通常
			PLAYER,				//プレイヤー反撃
			ENEMY,				//エネミー反撃
			NONE = NORMAL,
			GOOD = PLAYER,
			BAD = ENEMY,
		}

		/// <summary>
		/// Starts at 1, so default(CameraType) is 0 and matches no member.
		/// </summary>
		public enum CameraType
		{
			NONE = 0,			// 未設定
			ACTIVE = 1,			// 味方行動時
			ACTIVE2,			// ボス行動時
		}

		/// <summary>
		/// MOVE is given the same value as NONE, so both are 0, STOP_ARRIVED is 1 and
		/// STOP_COLLISION is 2. A test against NONE also matches MOVE, and a switch cannot list
		/// both as separate case labels.
		/// </summary>
		public enum CharacterMoveType					// キャラの移動状態
		{
			NONE = 0,
			MOVE = NONE,									// アニメ移動化或いはスクリプト移動中
			STOP_ARRIVED,									// 移動先に到着して停止
			STOP_COLLISION,									// 他のユニットとぶつかり停止
		}

		/// <summary>
		/// TIMEOUT (7) and DELAY (8) come after WIN (6), so the numeric order does not follow the
		/// order in which states are reached.
		/// </summary>
		public enum ConnectBattlePartyState
		{
			NONE,											// 初期状態
			ON_RESERVE,										// 予約中
			ON_BATTLE,										// バトル中
			DEFEAT,											// 敗北
			LEFT,											// バトル途中退室
			DISCONNECT,										// バトル途中通信接続切断
			WIN,											// 勝利
			TIMEOUT,                                        // タイムアウト
			DELAY,                                          // 通信遅延
		}

		public enum ConnectBattlePlayerState
		{
			NONE,											// 初期状態
			LOADING,										// ロード伝送待機中
			LOADING_READY,									// ロード伝送完了待機中
			STANDBY,                                        // 読み込み完了状態
			READY,											// 初期化完了状態
			ON_BATTLE										// バトル中
		}

        /// <summary>
        /// Values are fixed explicitly. Renumbering or reordering them changes what an existing
        /// number means.
        /// </summary>
        public enum ConnectBattleRewardType
        {
            DAMAGE = 0,                                     // 与ダメージ
            WIN = 1,                                        // 勝利報酬
            CREATOR = 2,                                    // ルーム作成者ボーナス
            FIRST_MEET = 3,                                 // 初見報酬
        }

		/// <summary>
		/// The "type" of a dropped reward: the content type of its item or equipment.
		/// </summary>
		public enum DropType
		{
			ITEM = CommonConst.CONTENT_TYPE_ITEM,
			EQUIPMENT = CommonConst.CONTENT_TYPE_EQUIPMENT,
		}

		public enum DamageTextType
		{
			NORMAL,	//通常ダメージ
			DAMAGE = NORMAL,
			HEAL,	//回復
			DODGE,	//回避
			MISS,	//ミス
			INVALID,//無効
			COVER,	//かばう
		}

		/// <summary>
		/// PASSIVE is 1 and TEMPORARY is 2. A zero value matches neither.
		/// </summary>
		public enum EffectParamsType
		{
			PASSIVE = 1,	// パッシブ
			TEMPORARY ,		// テンポラリ
		}

		/// <summary>
		/// NONE is 0 and DARK is 5. Adding 3 gives the matching AttackType value, for example WATER
		/// 2 becomes AttackType.WATER 5.
		/// </summary>
		public enum Element
		{
			NONE,
			FIRE,				// 火
			WATER,				// 水
			EARTH,				// 地
			LIGHT,				// 光
			DARK,				// 闇
		}

		public enum FinishType
		{
			NORMAL,			// 通常攻撃
			LIMIT,			// 必殺技
			ACTION_SKILL,	// 行動スキル
			AUTO_SKILL,		// 自動スキル
			DOT,			// 継続ダメージ
			DESTRUCT,		// 自爆
			UNDEAD,			// 不死系アビリティによるKO判定
		}

		/// <summary>
		/// NONE (0) is the default before any result. WIN is 1, FAILED 2, RETIRE 3 and TIMEOUT 4.
		/// </summary>
		public enum Judge
		{
			NONE,
			WIN ,			// 勝利
			FAILED,			// 敗北
			RETIRE,			// リタイア
			TIMEOUT			// 時間切れ
		}

		public enum QuestBattleBossCameraId
		{
			NONE,
			MONSTAR_BIG,			// モンスター大
			NORMAL,					// 通常
			FENRIR,					// フェンリル
		}

		/// <summary>
		/// PLAY_STORY is 10, after the arena and tower start phases. New phases appended here keep
		/// existing values unchanged.
		/// </summary>
		public enum QuestBattlePhase
		{
			NONE,
			START = NONE,
			BATTLE_WAVE,			// バトル中
			ULTIMATE_BURST,			// 必殺
			ACTION_SKILL,			// 行動スキル
			PAUSE,					// ポーズ中
			RESUME,					// ポーズからの復帰
			BATTLE_WIN,				// 勝利（敵死亡完了）
			BATTLE_LOSE,			// 敗北（味方死亡完了）
			ARENA_BATTLE_START,		// アリーナバトル開始中
			TOWER_BATTLE_START,		// タワーバトル開始中
			PLAY_STORY,				// ストーリー演出中

		}

		public enum QuestBattleWavePhase
		{
			NONE,
			BATTLE_WAVE_START,			// ウェーブ開始
			BATTLE_WAVE_MAIN,			// ウェーブ中
			BATTLE_WAVE_END,			// ウェーブ終了
		}

		/// <summary>
		/// ON_STANDBY was placed after ON_FINISH, so its value 8 is above every finish state. A
		/// range test such as "&gt;= ON_FINISH_WIN" also catches ON_STANDBY.
		/// </summary>
		public enum RoomState
		{
			NONE,					// 初期状態
			ON_READY,				// 準備中
			ON_BATTLE,				// 戦闘中
			ON_FINISH_WIN,			// 勝利（終了状態 = 終了状態詳細）
			ON_FINISH_DEFEAT,		// 敗北（同上）
			ON_FINISH_TIMEOUT,		// 時間制限（同上）
			ON_FINISH_FORCE,		// 非常終了（同上）
			ON_FINISH,				// 終了
			ON_STANDBY,             // 準備完了
		}

		public enum Target
		{
			ONESELF,				// 自分
			PLAYER,					// プレイヤー
			ENEMY,					// 敵
			PREV_TARGET,			// 前回の検索対象
		}

		/// <summary>
		/// MAX_1 is 0, so each MAX_n holds n - 1 (MAX_3 is 2). RANDOM is 5 and CONNECT_ALL is 6.
		/// </summary>
		public enum TargetCount
		{
			MAX_1,				// 最大1体
			MAX_2,				// 最大2体
			MAX_3,				// 最大3体
			MAX_4,				// 最大4体
			MAX_5,				// 最大5体
			RANDOM,				// ランダム
            CONNECT_ALL,        // コネクト参加者全員
		}

		/// <summary>
		/// Numbering starts at 1. From AGILITY_ASC (6) onward every ascending entry is even and its
		/// descending partner is the next odd value, ending at RESIST_DARK_DESC = 31. Inserting a
		/// member shifts every later value.
		/// </summary>
		public enum TargetSort
		{
			SORT_ASC = 1,			// 昇順
			SORT_DESC,				// 降順
			RANDOM,					// ランダム
			RANGE_NEAR,				// 範囲・近
			RANGE_FAR,				// 範囲・遠
			AGILITY_ASC,			// 素早さ・昇順
			AGILITY_DESC,			// 素早さ・降順
			DODGE_ASC,				// 回避率・昇順
			DODGE_DESC,				// 回避率・降順
			HIT_ASC,				// 命中率・昇順
			HIT_DESC,				// 命中率・降順
			HP_ASC,					// 体力・昇順
			HP_DESC,				// 体力・降順
			PHYSICAL_ATTACK_ASC,	// 物理攻撃力・昇順
			PHYSICAL_ATTACK_DESC,	// 物理攻撃力・降順
			PHYSICAL_DEFENSE_ASC,	// 物理防御力・昇順
			PHYSICAL_DEFENSE_DESC,	// 物理防御力・降順
			MAGIC_ATTACK_ASC,		// 魔法攻撃力・昇順
			MAGIC_ATTACK_DESC,		// 魔法攻撃力・降順
			MAGIC_DEFENSE_ASC,		// 魔法防御力・昇順
			MAGIC_DEFENSE_DESC,		// 魔法防御力・降順
			RESIST_FIRE_ASC,		// 火属性耐性・昇順
			RESIST_FIRE_DESC,		// 火属性耐性・降順
			RESIST_WATER_ASC,		// 水属性耐性・昇順
			RESIST_WATER_DESC,		// 水属性耐性・降順
			RESIST_EARTH_ASC,		// 地属性耐性・昇順
			RESIST_EARTH_DESC,		// 地属性耐性・降順
			RESIST_LIGHT_ASC,		// 光属性耐性・昇順
			RESIST_LIGHT_DESC,		// 光属性耐性・降順
			RESIST_DARK_ASC,		// 闇属性耐性・昇順
			RESIST_DARK_DESC,		// 闇属性耐性・降順
		}
		#endregion
	}
}
