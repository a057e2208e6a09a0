using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// 錬金に関わる定数クラス
    /// </summary>
    public static class BlacksmithConst
    {
        // 売却上限値
        public const int LIMIT_SELL_TARGET = 20;

        // 強化素材上限値
        public const int LIMIT_ENHANCE_MATERIAL = 5;

        // ボーナスレート
        public enum BonusRate
        {
            /// <summary>
            /// Numbering starts at 1, so default(BonusRate) is 0 and matches no member.
            /// </summary>
            NORMAL = 1,
            HYPER = 2,
            SUPER = 3,
            ULTRA = 4
        }
    }

    /// <summary>
    /// バージョン情報クラス
    /// </summary>
    public static class CurrentBundleVersion
    {
        // Freemium JP
        public const string version_jp = "3.7.5";
        /// <summary>
        /// The JP, WW and stand-alone sets sit side by side; version and build below pick one of
        /// them.
        /// </summary>
        public const int build_jp = 248;

        // Freemium US
        public const string version_ww = "3.0.12";
        public const int build_ww = 39;

        // Stand-alone
        public const string version_ralnotec = "3.0.7";
        public const int build_ralnotec = 200;

        /// <summary>
        /// version and build must point at the same set, or a version string gets paired with
        /// another set's build number. Being const, both are copied into every assembly that reads
        /// them at compile time, so dependents need a rebuild after a change.
        /// </summary>
        public const string version = version_ralnotec;
        public const int build = build_ralnotec;
    }

    /// <summary>
    /// エフェクト関連の定数クラス
    /// </summary>
    public static class EffectConst
    {
        // ヒットエフェクトとっかかり・前
        public const string HIT_FRONT = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0000";

        // ヒットエフェクトとっかかり・魔法
        public const string HIT_MAGIC = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0001";

        // ヒットエフェクトとっかかり・後
        public const string HIT_REAR = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0002";

        // 死亡エフェクト
        public const string DEATH_NORMAL001 = "Additional/Effects/Battle/Common/Prefab/death_normal001";

        // 回復エフェクト
        public const string HEAL_NORMAL001 = "Additional/Effects/Battle/ActionSkill/Prefab/EF_Battle_3008";

        // HP自然再生エフェクト
        public const string HEAL_NORMAL002 = "Additional/Effects/Battle/Common/Prefab/revival_normal001";

        // ダメージエフェクト
        public const string DAMAGE_EFFECT = "Localized/{LCID}/UI/Battle/Prefab/damage_text";

        // 移動土煙
        public const string MOVE_DUST = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0012";

        // スキルステートタグ-発動
        public const string SKILL_ACTION_START = "Additional/Effects/Battle/Common/Prefab/skill_start_effect";

        // スキルステートタグ-使用
        public const string SKILL_AUTO_START = "Additional/Effects/Battle/Common/Prefab/EF_Battle_AutoSkill_Start";

        // スキルステートタグ-パッシブ
        public const string SKILL_PASSIVE_START = "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1045";

        // スキルステートタグ-増加
        public const string SKILL_BUFF = "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1052";

        // スキルステートタグ-減少
        public const string SKILL_DEBUFF = "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1053";

        // ウルトバーストエフェクトパス
        public const string ULTIMATE_BURST_EFFECT = "Additional/Effects/Battle/UltimateBurst/Prefab/EF_Ultimateburst";

        // バーストエフェクトパス
        public const string BURST_EFFECT = "Additional/Effects/Battle/UltimateBurst/Prefab/EF_Burst";

        // ウルトバーストスキル名エフェクトパス
        public const string ULTIMATE_BURST_NAME = "Additional/Effects/Battle/UltimateBurst/Prefab/EF_BurstName";

        // ThrowAtk-射撃
        public const string THROW_ATK_BULLET = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0008";

        // ThrowAtk-羽根
        public const string THROW_ATK_FEATHER = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0010";

        // ThrowAtk-弓
        public const string THROW_ATK_ARROW = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0011";

        // ThrowAtk-光属性
        public const string THROW_ATK_MAGIC_LIGHT = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0004";

        // ThrowAtk-闇属性
        public const string THROW_ATK_MAGIC_DARK = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0005";

        // ThrowAtk-無属性
        public const string THROW_ATK_MAGIC = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0006";

        // ThrowAtk-火魔法
        public const string THROW_ATK_MAGIC_RED = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0015";

        // ThrowAtk-魔法剣
        public const string THROW_ATK_MAGIC_G_SWORD = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0016";

        // ThrowAtk-レーザー
        public const string THROW_ATK_MAGIC_LASER = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0017";

        // バフ・デバフエフェクトks
        public const string STATUS_EFFECT_PATH = "Additional/Effects/Battle/State/Prefab/EF_Battle_{0:0000}";
        /// <summary>
        /// STATUS_EFFECT_PATH pads its argument to four digits, e.g.
        /// string.Format(STATUS_EFFECT_PATH, 7) gives ".../EF_Battle_0007", and values above 9999
        /// print all their digits. This path is what that format yields for 2112.
        /// </summary>
        public const string STATUS_EFFECT_INVINCIBLE_PATH = "Additional/Effects/Battle/State/Prefab/EF_Battle_2112";

        // ThrowAtkエフェクトキー
        public const string THROW_ATTACK_PATH = "Additional/Effects/Battle/Common/Prefab/EF_Battle_{0:0000}";
        /// <summary>
        /// THROW_ATTACK_PATH pads the same way, e.g. 12 gives the same string as MOVE_DUST.
        /// Formatting this value would give EF_Battle_0000, the HIT_FRONT path, so it has to be
        /// tested for before a path is built.
        /// </summary>
        public const int THROW_ATTACK_NONE = 0;

        /// <summary>
        /// Tapエフェクトの場所
        /// </summary>
        public const string TAP = "Effects/TapEffect";

        //////////////////////////////////
        //
        // バトル合流
        //

        /// <summary>
        /// 合流時、パーティ登場エフェクトロード用
        /// </summary>
        public const string CONNECT_JOIN_PARTY = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0013";

        /// <summary>
        /// 合流時、キャラ登場エフェクトロード用
        /// </summary>
        public const string CONNECT_JOIN_CHARACTER = "Additional/Effects/Battle/Common/Prefab/EF_Battle_0014";
    }

    /// <summary>
    /// イベント関連の定数クラス
    /// </summary>
    public static class EventConst
    {
        //////////////////////////////////
        //
        // イベントカテゴリ
        //

        /// <summary>
        /// クエストバトル
        /// </summary>
        public const int EVENT_CATEGORY_QUEST_BATTLE = 0;

        /// <summary>
        /// 合流イベント
        /// </summary>
        public const int EVENT_CATEGORY_CONNECT_BATTLE = 1;

        /// <summary>
        /// EXP GET
        /// </summary>
        public const int EVENT_CATEGORY_EXP = 2;

        /// <summary>
        /// ORB GET
        /// </summary>
        public const int EVENT_CATEGORY_ORB = 3;

        /// <summary>
        /// タワーイベント
        /// </summary>
        public const int EVENT_CATEGORY_TOWER = 4;

        /// <summary>
        /// キップルイベント
        /// </summary>
        public const int EVENT_CATEGORY_CHARACTER_LIMIT = 5;

        /// <summary>
        /// シナリオクエスト
        /// </summary>
        public const int EVENT_CATEGORY_SCENARIO_QUEST = 6;

        //////////////////////////////////
        //
        // お知らせバッジ種別
        //

        /// <summary>
        /// バッチ:なし
        /// </summary>
        public const int EVENT_BADGE_NONE = 0;

        /// <summary>
        /// バッチ:クリア
        /// </summary>
        public const int EVENT_BADGE_CLEAR = 1;

        /// <summary>
        /// バッチ:ニュー
        /// </summary>
        public const int EVENT_BADGE_NEW = 2;

        //////////////////////////////////
        //
        // 合流モード
        //

        /// <summary>
        /// 合流モード：ソロ
        /// </summary>
        public const int EVENT_CONNECT_BATTLE_PLAYMODE_SOLO = 1;

        /// <summary>
        /// 合流モード：マルチ
        /// </summary>
        public const int EVENT_CONNECT_BATTLE_PLAYMODE_MULTI = 2;

        /// <summary>
        /// 合流モード：デフォルト
        /// </summary>
        public const int EVENT_CONNECT_BATTLE_PLAYMODE_DEFAULT = 3;
    }

    /// <summary>
    /// These are plain strings, so a misspelt key still compiles.
    /// </summary>
    public static class FeatureConst
    {
        /// <summary>
        /// ギルド
        /// </summary>
        public const string KEY_GUILD = "guild";

        /// <summary>
        /// イベント
        /// </summary>
        public const string KEY_EVENT = "event";

        /// <summary>
        /// ショップ
        /// </summary>
        public const string KEY_SHOP = "shop";

        /// <summary>
        /// アリーナ
        /// </summary>
        public const string KEY_ARENA = "arena";

        /// <summary>
        /// グランドアリーナ
        /// </summary>
        public const string KEY_GRAND_ARENA = "grand_arena";

        // 鍵付きクエスト専用チケット
        public const string LOCKED_QUEST_TICKET = "locked_quest_ticket";

        // 鍵付きクエスト
        public const string KEY_LOCKED_QUEST = "locked_quest";

        /// <summary>
        /// キャラクターランキング 
        /// </summary>
        public const string KEY_CHARACTER_RANKING = "character_ranking";

        /// <summary>
        /// 合流バトル 
        /// </summary>
        public const string KEY_SOLO_CONNECTBATTLE = "solo_connectbattle";

        /// <summary>
        /// 装備セット画面
        /// </summary>
        public const string KEY_EQUIPMENT_PRESET = "equipment_preset";

        /// <summary>
        /// 課金商品を購入ボタン
        /// </summary>
        public const string KEY_PURCHASE_TAB = "purchase_tab";

        /// <summary>
        /// 合流ゲームリトライ
        /// </summary>
        public const string KEY_CONNECTBATTLE_RETRY = "connectbattle_retry";
    }

    /// <summary>
    /// フィールド画面関連の定数クラス
    /// </summary>
    public static class FieldConst
    {
        /// <summary>
        /// フィールドID
        /// </summary>
        public enum Id
        {
            /// <summary>
            /// default(Id) is NONE, so a field never assigned reads as NONE.
            /// </summary>
            NONE = 0, ///< 未定義

            // テスト用
            TEST = 9001,
        }
    }

    /// <summary>
    /// フレンド画面関連の定数クラス
    /// </summary>
    public static class FriendConst
    {
        /// <summary>
        /// プレイヤー一覧表示順設定ファイル表示順フィールドキー
        /// </summary>
        public const string KEY_ORDER_FIELD = "friend_order_field";

        /// <summary>
        /// プレイヤー一覧表示順設定ファイル並び順キー
        /// </summary>
        public const string KEY_ORDER = "friend_order";

        // プレイヤー表示時のログイン経過日数制限(LsatLoginData)
        public const int DISPLAY_LOGIN_DATE_LIMIT = 14;

        /// <summary>
        /// ブロック最大数
        /// </summary>
        public const int LIMIT_BLOCK_MAX = 100;
    }

    /// <summary>
    /// Implementers also take on GameManager.IStateChange. HoldClass must be a reference type, so
    /// null is a possible result of Get.
    /// </summary>
    public interface IDataHolder<HoldClass, IdClass> : GameManager.IStateChange
        where HoldClass : class
    {
        /// <summary>
        /// データ取得
        /// </summary>
        HoldClass Get(IdClass _id);

        /// <summary>
        /// 全データ取得
        /// </summary>
        Dictionary<IdClass, HoldClass> Gets();

        /// <summary>
        /// A method here, while IMasterHolder exposes isInitialized as a property.
        /// </summary>
        bool IsInitialized();
    }

    /// <summary>
    /// 終了時に処理が呼ばれるコルーチンのコントローラー。
    /// </summary>
    /// <remarks>
    /// Coroutineの総称版独自実装。
    /// 既にコルーチン実装を終えたメソッドにCoroutineを使いたかった場合を想定して実装。
    /// </remarks>
    public interface IEndTask<TResult> : System.Collections.IEnumerator
    {
        /// <summary>
        /// Extending IEnumerator lets the task be yielded from a Unity coroutine, which keeps
        /// stepping it until MoveNext returns false.
        /// </summary>
        Exception Error { get; }

        /// <summary>
        /// OnComplete returns IEndTask&lt;TResult&gt;, so calls can be chained.
        /// </summary>
        bool IsError { get; }

        /// <summary>
        /// 終了イベント登録
        /// </summary>
        IEndTask<TResult> OnComplete(Action<Task<TResult>> _endTask);
    }

    /// <summary>
    /// Load returns an IEnumerator, so it has to be stepped, e.g. from a coroutine; if it is
    /// written with yield, calling Load alone runs none of its body.
    /// </summary>
    public interface IMasterHolder
    {
        /// <summary>
        /// マスターのロード
        /// </summary>
        System.Collections.IEnumerator Load();

        /// <summary>
        /// マスターのアンロード
        /// </summary>
        void Unload();

        /// <summary>
        /// Lower-case property, unlike the IsInitialized() method of IDataHolder; implementers must
        /// match this exact name.
        /// </summary>
        bool isInitialized { get; }
    }

    /// <summary>
    /// メッセージインターフェース
    /// </summary>
    /// <remarks>
    /// すべてのメッセージはこのインターフェースを実装することになります
    /// </remarks>
    public interface IMessage
    {
        /// <summary>
        /// パケット種別取得
        /// </summary>
        int PacketType { get; }

        /// <summary>
        /// パケットデータ取得
        /// </summary>
        byte[] PacketData { get; }

        /// <summary>
        /// メッセージデータ取得
        /// </summary>
        Dictionary<string, object> MessageData { get; }

        /// <summary>
        /// JSONメッセージ取得
        /// </summary>
        string JsonMessage { get; }

        /// <summary>
        /// JSONエンコードメッセージ取得
        /// </summary>
        string JsonEncoded { get; }

        /// <summary>
        /// エンコード済みパケットデータ取得
        /// </summary>
        byte[] Packet { get; }

        /// <summary>
        /// ステートコード取得
        /// </summary>
        int StateCode { get; }

        /// <summary>
        /// ステートコードが正しいかチェックします
        /// </summary>
        bool IsStateOK { get; }

        /// <summary>
        /// タイムアウト時間の取得
        /// </summary>
        int TimeOutSecond { get; }

        /// <summary>
        /// タイムアウト開始時間の取得
        /// </summary>
        DateTime TimeOutStartTime { get; }

        /// <summary>
        /// シーケンスID取得
        /// </summary>
        long SequenceID { get; }

        /// <summary>
        /// 送信状態取得、設定
        /// </summary>
        /// <remarks>
        /// 0:未送信、1:リクエスト送信中、2:レスポンス受信済み
        /// </remarks>
        int SendState { get; set; }
    }

    /// <summary>
    /// パーティ編成に関する今後の処理を記したインターフェースです。
    /// </summary>
    public interface IPartyFormationStrategy
    {
        /// <summary>
        /// 編成したパーティを保存する。
        /// </summary>
        System.Collections.IEnumerator StorePartyData(List<Character> _characters, OtherPlayer _otherPlayer, int _sort, int _slot);

        /// <summary>
        /// フレームワークからの更新時に行う処理。
        /// </summary>
        void OnUpdate();

        /// <summary>
        /// サーバーからのレスポンスパケット受信後に行う処理。
        /// </summary>
        /// <remarks>サーバーからレスポンスパケットを受信するたびに呼ばれる。</remarks>
        /// <param name="_msg">受信したパケット情報。</param>
        void ReceivePacket(IMessage _msg);

        /// <summary>
        /// パーティ編成画面が開かれたときに行う処理。
        /// </summary>
        void OnOpen();

        /// <summary>
        /// 一括で編成を保存するパーティのタイプかを返す。
        /// </summary>
        /// <returns>一括で編成を行うパーティタイプの場合はtrue。</returns>
        bool IsBulkSave();

        /// <summary>
        /// 選択されたアイコンの更新処理
        /// </summary>
        /// <param name="_characters">編成テーブルに配置するアイコン。</param>
        void UnitUpdated(List<PartyFormation2.PartyUnit> _characters);

        /// <summary>
        /// 各CharacterIconの更新処理
        /// </summary>
        /// <param name="_icon">各アイコンキャラクターの情報</param>
        void IconUpdate(CharacterIcon _icon);

        /// <summary>
        /// 傭兵のアイコン情報が更新された際に呼ばれる処理
        /// </summary>
        void MercenaryIconUpdate(CharacterIcon _icon);

        /// <summary>
        /// 傭兵システムが有効化された際に呼ばれるメソッド。
        /// </summary>
        /// <returns>
        /// 傭兵システムが有効か。
        /// true : 有効
        /// false: 無効
        /// </returns>
        bool IsMercenaryEnable();

        /// <summary>
        /// 傭兵未所持の際に追加でアリーナランクを加味した上で、傭兵システムの導入判定を行う処理です.
        /// </summary>
        /// <returns>true:傭兵を導入可能</returns>
        bool IsPossibleToRental();

        /// <summary>
        /// 傭兵システムが有効化された際に呼ばれるメソッド。
        /// </summary>
        void InitializeMercenary(int _eventId);

        /// <summary>
        /// 引数の値で傭兵システム中かを切り替える。
        /// </summary>
        /// <remarks>true: 傭兵システム開始。</remarks>
        /// <param name="_isMercenaryTab">
        /// 傭兵システム中の場合はtrue。</param>
        void SwitchMercenary(bool _isMercenaryTab);

        /// <summary>
        /// 傭兵を利用中の時にテキストを固定値、Mission情報で表示する際利用する
        /// </summary>
        void UpdateMercenaryText();

        /// <summary>
        /// キャラクターアイコンをソート。 
        /// </summary>
        void SortPlayerCharacterIcons(PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> _iconList, Dictionary<string, CharacterBattleData> _characterParams);

        /// <summary>
        /// 入力された引数のアイコンがアクティブ属性か判定を行う。
        /// </summary>
        /// <remarks>
        /// イベントの条件にキャラクター限定などが付いていた時に、
        /// 選択できないCharacterはグレーアウトするための判定を行う。
        /// </remarks>
        /// <param name="_icon">判定を行うアイコン。</param>
        /// <returns>true: 選択中かどうか</returns>
        bool IsActiveIcon(PartyListUIView.SelectableIcon _icon);

        /// <summary>
        /// チェンジスロットボタンが有効か 
        /// </summary>
        bool IsChangeSlotButtonEnable();

        /// <summary>
        /// アクティブ時に行う処理 
        /// </summary>
        void OnSelected(bool _isRestricted);

        /// <summary>
        /// リセット時に呼ばれる処理
        /// </summary>
        void Reset();
    }


    /// <summary>
    /// パーティタイプ別の処理をまとめているインターフェース。
    /// </summary>
    public interface IPartyTypeProcess
    {
        /// <summary>
        /// 編成したパーティを保存する。
        /// </summary>
        System.Collections.IEnumerator StorePartyData(System.Action<int> _callback);

        /// <summary>
        /// 後の処理。
        /// </summary>
        void BackScene();

        /// <summary>
        /// HOMEへ戻る際の処理
        /// </summary>
        void ReturnHome();

        /// <summary>
        /// フレームワークからの更新時に行う処理。
        /// このメソッドは全てのPartyTypeで必ず実装しなければならない。
        /// </summary>
        /// <remarks>Start()は画面が開かれた時に実行される。</remarks>
        /// <param name="_root">表示に必要なオブジェクトを作るための親オブジェクト。</param>
        void Start(Transform _root);

        /// <summary>
        /// 更新メソッド。
        /// </summary>
        /// <remarks>AppMain.Update内で呼ばれる。</remarks>
        int Update();

        /// <summary>
        /// 表示するキャラクター一覧を設定する。
        /// </summary>
        /// <param name="_characters">表示するキャラクター一覧。</param>
        void SetCharacterList(List<Character> _characters);

        /// <summary>
        /// 応援してくれているプレイヤー情報設定する。
        /// </summary>
        void SetMercenary(OtherPlayer _otherPlayer, int _sort);

        /// <summary>
        /// サーバーからのレスポンスパケット受信後に行う処理。
        /// </summary>
        /// <remarks>サーバーからレスポンスパケットを受信するたびに呼ばれる。</remarks>
        /// <param name="_msg">受信したパケット情報。</param>
        void ReceivePacket(IMessage _msg);

        /// <summary>
        /// 入力された引数のアイコンがアクティブ属性か判定を行う。
        /// </summary>
        /// <remarks>
        /// イベントの条件にキャラクター限定などが付いていた時に、
        /// 選択できないCharacterはグレーアウトするための判定を行う。
        /// </remarks>
        /// <param name="_icon">判定を行うアイコン。</param>
        /// <returns>true: 選択中かどうか</returns>
        bool IsActiveIcon(PartyListUIView.CharacterListSimpleIcon _icon);

        /// <summary>
        /// 選択されたアイコンの更新処理
        /// </summary>
        /// <param name="_icon">選択された Character or OtherPlayer </param>
        void IconUpdate(CharacterIcon _icon);
    }

    /// <summary>
    /// Inheriting NotifyHandler.INotifyListener lets implementers be the target type of
    /// SendNotify&lt;I&gt;.
    /// </summary>
    public interface IReceivePacketHandler
        : NotifyHandler.INotifyListener
    {
        void NotifyReceivePacket(IMessage _msg);
    }

    /// <summary>
    /// タスクを実行できること保障するインターフェイス。
    /// </summary>
    /// <remarks>
    /// ここで定義するメソッド名は必ずデータオーナーが関知すること。
    /// </remarks>
    public interface IScheduler
    {
        /// <summary>
        ///　更新処理。
        ///  </summary>
        void Run();
    }

    /// <summary>
    /// SessionManager 用の抽象化 I/F
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// サーバーに接続を開始します
        /// </summary>
        /// <param name="_url">接続先URL</param>
        void Connect(string _url);

        /// <summary>
        /// サーバーから切断を開始します
        /// </summary>
        void Disconnect();

        /// <summary>
        /// サーバーに対してメッセージを送信します
        /// </summary>
        /// <param name="_msg">送信するデータ</param>
        void Send(IMessage _msg);

        /// <summary>
        /// サーバーにコネクト済みかを返します
        /// </summary>
        bool IsConnected();
    }

    /// <summary>
    /// タスク処理結果の取得用インターフェース
    /// </summary>
    internal interface ITaskRoutineResult<TResult>
    {
        /// <summary>
        /// Internal, so no public member can expose this type in its signature.
        /// </summary>
        TResult Result { get; }
    }

    /// <summary>
    /// The parameter name "successfull" is part of the interface; callers using named arguments
    /// must spell it this way.
    /// </summary>
    public interface IUIGemShop
    {
        /// <summary>
        /// 初期化開始
        /// </summary>
        void StartInitialize();

        /// <summary>
        /// 初期化完了
        /// </summary>
        void FinishInitialize(bool successfull);

        /// <summary>
        /// 表示できるアイテムがない
        /// </summary>
        void SetNoItem();

        /// <summary>
        /// アイテムリスト設定
        /// </summary>
        void SetItemData(List<GemShopItem> itemList);

        /// <summary>
        /// タブ情報設定
        /// </summary>
        void SetTabInfo(List<GemShopTabInfo> tabList);

        /// <summary>
        /// 有効タブ
        /// </summary>
        void SetActiveTab(int tabId);

        /// <summary>
        /// 購入開始
        /// </summary>
        void StartPurchase();

        /// <summary>
        /// 商品情報取得完了
        /// </summary>
        void FinishGetProductInfo();

        /// <summary>
        /// 購入完了
        /// </summary>
        void FinishPurchase(bool successfull, bool isOwned);

        /// <summary>
        /// 再購入完了
        /// </summary>
        void FinishRestore(bool successfull);

        /// <summary>
        /// リストア開始
        /// </summary>
        void StartRestore();

        /// <summary>
        /// 商品を購入
        /// </summary>
        void SelectBuy(string productID);
    }

    /// <summary>
    /// ユニット一覧画面からフィルタする機能を持つユニットデータエリアに対して送る変更要求のインターフェース測です
    /// </summary>
    /// <remarks>2016/09/12時点では傭兵のみ実装がされており、前衛、魔法、後衛は画面は違うが最終的に作る予定のもの </remarks>
    public interface IUIUnitsListFilterable
    {
        /// <summary>
        /// 所持しているユニット一覧を表示する。
        /// </summary>
        void ShowAllUnits();

        /// <summary>
        /// 前衛ユニット一覧を表示する
        /// </summary>
        void ShowFrontUnits();

        /// <summary>
        /// 魔法ユニット一覧を表示する
        /// </summary>
        void ShowMagicUnits();

        /// <summary>
        /// 後衛ユニット一覧を表示する
        /// </summary>
        void ShowRearUnits();

        /// <summary>
        /// 傭兵ユニット一覧を表示する
        /// </summary>
        void ShowMercenaryArea();
    }

    /// <summary>
    /// 通知IDの定義クラス
    /// </summary>
    public static class NotifyConst
    {
        // ボスのHPが0になった
        public const string BOSS_HP_0 = "GlobalNotifyBossHp0";

        // ボスのHPが25%になった
        public const string BOSS_HP_25 = "GlobalNotifyBossHp25";

        // ボスのHPが50%になった
        public const string BOSS_HP_50 = "GlobalNotifyBossHp50";

        // ボスのHPが75%になった
        public const string BOSS_HP_75 = "GlobalNotifyBossHp75";

        // キャラクターの攻撃判定をチェックする
        public const string BATTLE_CHARACTER_ATTACK_HIT_CHECK = "GlobalNotifyAttackHitCheck";

        // キャラクターから攻撃判定を生成する
        public const string BATTLE_SKILL_CREATE = "GlobalNotifySkillCreate";

        // キャラクターから強制的に攻撃判定を生成する
        public const string BATTLE_SKILL_CREATE_COMMAND = "GlobalNotifySkillCreateCommand";

        // キャラクターの攻撃判定を削除する
        public const string BATTLE_SKILL_CANCEL = "GlobalNotifySkillCancel";

        // トレジャーを生成する
        public const string BATTLE_TRESURE_CREATE = "GlobalNotifyTresureCreate";

        // トレジャーを削除する
        public const string BATTLE_TRESURE_REMOVE = "GlobalNotifyTresureRemove";

        // 出現Waveの新たな矢印を出現させる
        public const string BATTLE_ARROW_CREATE = "GlobalNotifyArrowCreate";

        // Wave表示の消しきれていない矢印を削除する
        public const string BATTLE_ARROW_REMOVE = "GlobalNotifyArrowRemove";

        // ウルトバースト発動
        public const string BATTLE_ULTIMATE_BURST = "GlobalNotifyUltimateBurst";

        // ウルトバースト終了
        public const string BATTLE_ULTIMATE_BURST_END = "GlobalNotifyUltimateburstEnd";

        // ウルトバースト実行
        public const string BATTLE_ULTIMATE_BURST_EXECUTE = "GlobalNotifyUltimateburstExecute";

        // BATTLE_DEFEAT_CHARACTER:キャラ死亡時
        public const string BATTLE_DEFEAT_CHARACTER = "GlobalNotifyDefeatCharacter";

        // バトル対象プレイヤー検索成功時
        public const string BATTLE_TARGET_PLAYER = "GlobalNotifyTargetPlayer";

        // ダメージテキスト表示
        public const string SHOW_DAMAGE_TEXT = "GlobalNotifyShowDamageText";

        // トレジャーアイテム強制表示
        public const string SHOW_TRESURE_ITEM = "GlobalNotifyShowTresureItem";

        // キャラクター台詞表示
        public const string SHOW_CHARACTER_SERIF = "GlobalNotifyShowCharacterSerif";

        // ウルトボタン表示モード切り替え
        public const string CHANGE_ULTIMATE_BUTTON_MODE = "GlobalNotifyChangeUltimateButtonMode";

        // バースト数の表示
        public const string UPDATE_BURST_CONBO = "GlobalNotifyUpdateBurstCombo";

        // 異常状態付加
        public const string ADD_STATUS_AILMENT = "GlobalNotifyScenarioAddStatusAilment";

        // Camera-シェイク
        public const string CAMERA_SHAKE = "GlobalNotifyCameraShake";

        // Camera-ブラー
        public const string CAMERA_BLUR = "GlobalNotifyCameraBlur";

        // Camera-アルティメットバースト
        public const string CAMERA_ULTIMATE_BURST = "GlobalNotifyCameraUltimateburst";

        /** UIからの機能提供ではなく、各クエストがタイミングを見て通知するのはここに記述しない */

        // キャラクター編成画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_CHARACTER = "GlobalNotifyEnableOperationCharacter";

        // ガチャ画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_GACHA = "GlobalNotifyEnableOperationGacha";

        // ショップ画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_SHOP = "GlobalNotifyEnableOperationShop";

        // 錬金画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_BLACKSMITH = "GlobalNotifyEnableOperationBlackSmith";

        // ミッション画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_MISSION = "GlobalNotifyEnableOperationMission";

        // オプション画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_OPTION = "GlobalNotifyEnableOperationOption";

        // プレイヤー画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_PLAYER = "GlobalNotifyEnableOperationPlayer";

        // 情報ページ画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_INFO = "GlobalNotifyEnableOperationInfo";

        // プレゼントボックス画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_PRESENTBOX = "GlobalNotifyEnableOperationPresentBox";

        // ギルド画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_GUILD = "GlobalNotifyEnableOperationGuild";

        // アリーナ報酬受け取り画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_ARENA_REWARD = "GlobalNotifyEnableOperationArenaReward";

        // 傭兵報酬受け取り画面での処理を開始する際に、通知を受けて機能を再開する
        public const string ENABLE_OPERATION_RENTAL_REWARD = "GlobalNotifyEnableOperationRentalReward";

        // ログインボーナス演出-送受信終了時
        public const string SHOW_OBTAIN_LOGIN_BONUS = "GlobalNotifyShowObtainLoginBonus";

        // 結果画面に見送り状態のアチーブメント情報を伝播、アチーブメント情報一覧を更新する
        public const string UPDATE_ACHIEVEMENT_LIST = "GlobalNotifyUpdateAchievementList";
    }

    /// <summary>
    /// サーバーからのリザルトパケットがどのような要求を持つかのEnum
    /// </summary>
    public enum PacketResult
    {
        /// <summary>
        /// NONE is 0, the default of an unset PacketResult, and is distinct from SUCCESS. Every
        /// value is explicit, so adding members does not shift the existing codes.
        /// </summary>
        NONE = 0,
        SUCCESS = 1,

        /// <summary>
        /// 処理を止めて表示処理を開始する
        /// </summary>
        POPUP_FAILURE = 100,

        /// <summary>
        /// シーンリロードが必要なポップアップ
        /// </summary>
        POPUP_FAILURE_SCENE_RELOAD = 101,

        /// <summary>
        /// エラーポップアップ終了後にスタート画面に戻れという要求
        /// CanBack状態がfalseにしつつ、クエスト戻り以外のルート全終了負荷処理を行わせたい場合
        /// </summary>
        POPUP_FAILURE_JUMP_START = 102,

        /// <summary>
        /// APIのステータス名同期がとれていない状態
        /// 本来ならば存在してはならない
        /// </summary>
        NO_ACITON = 200
    }

    /// <summary>
    /// プレイヤーの設定情報の定義クラス
    /// </summary>
    public static class PlayerConfig
    {
        // NOTE: ギルド戦開始通知フラグ
        public const int GUILD_BATTLE_START_NOTIFICATION = 1;
    }

    /// <summary>
    /// クエスト関連の定数クラス
    /// </summary>
    public static class QuestConst
    {
        /// <summary>
        /// クエストタイプID
        /// </summary>
        public const int QUEST_TYPE_NONE = 0; // 新説定義なし
        public const int QUEST_TYPE_NORMAL = 1; // 旧：対人戦
        public const int QUEST_TYPE_ELITE = 2; // 旧：対ボス戦
        public const int QUEST_TYPE_RAID = 3; // 旧：レイド
        public const int QUEST_TYPE_CONNECT = 4; // 合流バトル
        public const int QUEST_TYPE_CHARACTER = 5; // キップル
        public const int QUEST_TYPE_SCENARIO = 6; // シナリオクエスト
        public const int QUEST_TYPE_LOCKED = 7; // 鍵付きクエスト

        public const int EVENT_QUEST_ID = 3; // イベントクエストのバトルID
        public const int SOZ_EVENT_QUEST_ID = 4; // 闇夜イベントクエストのバトルID

        /// <summary>
        /// The "before_type" of a converted drop.
        /// </summary>
        public enum DropType
        {
            ABNORMAL_SEED = 13, // 異象の種
        }

        public const int SUMMARY_ENEMIES_NUM = 5;

        /// <summary>
        /// クエスト大別ID
        /// </summary>
        public const int QUEST_TYPE_BATTLE = 0; // 新：戦闘クエスト(対ボス戦と統合)
        /// <summary>
        /// This second group reuses 0, 1 and 2: QUEST_TYPE_BATTLE equals QUEST_TYPE_NONE,
        /// QUEST_TYPE_STORY equals QUEST_TYPE_NORMAL and QUEST_TYPE_BOSS equals QUEST_TYPE_ELITE. A
        /// number alone does not say which group it came from, so never compare a value from one
        /// group against the other.
        /// </summary>
        public const int QUEST_TYPE_STORY = 1; // 新：ストーリークエスト(キップル,シナリオ統合)
        public const int QUEST_TYPE_BOSS = 2; // 新：対ボス戦

        /// <summary>
        /// シナリオクエストの種類
        /// </summary>
        public const int SCENARIO_QUEST_NORMAL = 1; // ノーマル
        /// <summary>
        /// Scenario difficulty runs 1 to 3 with no 0, so an unset int matches no difficulty.
        /// </summary>
        public const int SCENARIO_QUEST_HARD   = 2; // ハード
        public const int SCENARIO_QUEST_HELL   = 3; // ナイトメア
    }

    /// <summary>
    /// RSA鍵長のEnum
    /// </summary>
    public enum RsaKeyLength
    {
        /// <summary>
        /// Each value equals its key size in bits, so casting to int gives the length directly,
        /// e.g. (int)RsaKeyLength.BIT2048 is 2048.
        /// </summary>
        BIT1024 = 1024,
        BIT2048 = 2048,
        BIT4096 = 4096
    }

    public delegate void SendNotify<I>(I _listener)
        where I : NotifyHandler.INotifyListener;
}
