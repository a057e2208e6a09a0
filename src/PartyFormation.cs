/*
 * Builds and saves a party of up to five characters for the formation screen. Start reads the
 * scene data (party type, restriction lists, battle hp and ac overrides) and picks an
 * IPartyTypeProcess from PartyId through CreateTypeProcess. It then runs Initialize as a
 * coroutine, which fills the own-character list, loads the saved party and selects its members;
 * OnEnable repeats the load through ResettingSelectUnit when the screen is shown again. Taps go
 * through SelectUnit, which places a copy in the party area at the index from
 * SearchInsertPosition, while RemoveUnit and RemoveAndSlidePartyUnitIcons take units out and close
 * the gaps; unitIcons is the shared record of the party that every step and UpdateTotalPower read.
 * Rental characters of other players are fetched only when the rental tab opens, and at most one
 * may join. PressStartButton hands the party to SceneTransition, and isInitialized holds back the
 * start and recommend actions until a load pass has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Task = Saga.Task<int>;
using Character = Saga.Character;

namespace Saga
{
    /// <summary>
    /// Singleton component for the formation screen; packets arriving through NotifyReceivePacket
    /// are passed on to the current type process.
    /// </summary>
    public class PartyFormation : MonoBehaviour, IReceivePacketHandler, NotifyHandler.INotifyListener
    {
        /// <summary>
        /// Asset path of the background sprite requested in Awake.
        /// </summary>
        private const string bgPath = "Additional/Images/Backgrounds/bg_party";

        /// <summary>
        /// インスタンス
        /// </summary>
        public static PartyFormation Instance;

        /// <summary>
        /// 表示中のユニットアイコンのエリア
        /// </summary>
        [SerializeField]
        private Transform partyUnitArea;
        /// <summary>
        /// 編成アイコンの配置座標リスト
        /// </summary>
        [SerializeField]
        private List<Transform> iconTransforms = new List<Transform>();
        /// <summary>
        /// キャラクター一覧
        /// </summary>
        private List<Character> characterList = new List<Character>();
        /// <summary>
        /// 表示中のユニットアイコン
        /// </summary>
        private List<PartyUnit> unitIcons = new List<PartyUnit>();
        /// <summary>
        /// タイトルを出すテキスト
        /// </summary>
        [SerializeField]
        private Text textTitle;
        /// <summary>
        /// 戦力用テキスト
        /// </summary>
        [SerializeField]
        private Text textTotalPower;

        /// <summary>
        /// ステータス表表示切り替え
        /// </summary>
        public static SubStatusViewType SubStatusView = SubStatusViewType.LEVEL;

        /// <summary>
        /// 外部制限用  性別
        /// </summary>
        private List<int> genderRestrictionsList = new List<int>();

        /// <summary>
        /// 外部制限用  種族
        /// </summary>
        private List<int> raceRestrictionsList = new List<int>();

        /// <summary>
        /// 外部制限用  属性
        /// </summary>
        private List<int> typeRestrictionsList = new List<int>();

        /// <summary>
        /// 外部制限用  編成可能キャラクターID
        /// </summary>
        private List<int> characterIdRestrictionsList = new List<int>();
        /// <summary>
        /// キャラパラメータ
        /// </summary>
        private Dictionary<string, CharacterBattleData> characterParams = new Dictionary<string, CharacterBattleData>();
        /// <summary>
        /// メルセナリーアイコンを生成する
        /// </summary>
        [SerializeField] private GameObject mercenaryTab;
        /// <summary>
        /// Shown together with mercenaryTab only when IsMercenaryEnable holds for the current party
        /// type.
        /// </summary>
        [SerializeField] private GameObject mercenaryButton;
        /// <summary>
        /// Rebuilds the rental list on tap; its listener is added in Initialize, and
        /// mercenaryCallback shows it only while the rental tab is active.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Button reloadButton;
        /// <summary>
        /// メルセナリーアイコン
        /// </summary>
        private PartyListUIView.CharacterListContent<PartyListUIView.CharacterListMercenaryIcon> mercenaryList = null;
        /// <summary>
        /// レンタルテキスト
        /// </summary>
        [SerializeField] private GameObject RentalText;
        /// <summary>
        /// レンタルが使用できない時のテキスト
        /// </summary>
        [SerializeField] private UnityEngine.UI.Text RentalLimitText;
        /// <summary>
        /// レンタル制限
        /// </summary>
        [SerializeField] private Text RentalLimitCountText = null;
        /// <summary>
        /// 選択できるキャラクター表示用テキスト
        /// </summary>
        [SerializeField] private Text NoBattleChacracterText = null;
        /// <summary>
        /// タワー救済ボタン
        /// </summary>
        [SerializeField] private StyledText RecoverIconText = null;
        /// <summary>
        /// Starts empty; the asset callback in Awake assigns the sprite and makes the color opaque
        /// white, and OnDestroy drops the sprite again.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Image background;

        /// <summary>
        /// レンタル探索ボタン
        /// </summary>
        [SerializeField] private GameObject goRecommendRental;

        /// <summary>
        /// フィルタの選択肢アイコン
        /// </summary>
        [SerializeField] private UnityEngine.UI.Toggle[] togglePartyButtons;

        /// <summary>
        /// 表示/非表示を切り替えるステータスタイプ
        /// </summary>
        [SerializeField] private Text StatusViewTypeText;

        /// <summary>
        /// バトルアイコン
        /// </summary>
        [SerializeField] private GameObject iconBattle;

        /// <summary>
        /// Looked up by child path in Start; Initialize scrolls it to the top after the list is
        /// built.
        /// </summary>
        private ScrollRect scrollRect;
        /// <summary>
        /// 初期情報化
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// 初期情報化
        /// </summary>
        public bool IsInitialized => isInitialized;
        /// <summary>
        /// 編成ID
        /// </summary>
        private int partyId;
        /// <summary>
        /// Party type id from the scene data; it selects the type process, the saved party slot and
        /// whether rentals are offered.
        /// </summary>
        public int PartyId
        {
            get
            {
                return this.partyId;
            }
            set
            {
                // Out-of-range ids fall back to 1: for example -3 or 100000 both store 1, while 0
                // and 99999 are kept as given.
                if (value < 0 || value > 99999)
                {
                    value = 1;
                }
                this.partyId = value;
            }
        }

        /// <summary>
        /// 救済タワー部隊編成で使う。
        /// </summary>
        private TowerMain towerMain = null;

        /// <summary>
        /// 生存しているキャラクターがいるかどうか。
        /// </summary>
        private bool isExistAlliveCharacter = false;

        /// <summary>
        /// キャラ表示用
        /// </summary>
        private PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> iconList = null;

        /// <summary>
        /// Action gauge used for own characters that have no entry in characterParams; replaced
        /// only when the scene data carries init_ac or after a tower recovery.
        /// </summary>
        private int initAc;

        /// <summary>
        /// Passed to the tower rental request; it keeps its earlier value when the scene data lacks
        /// event_id.
        /// </summary>
        private int eventId;

        /// <summary>
        /// 編成条件規定クラス
        /// </summary>
        private IPartyTypeProcess typeProcess = null;

        /// <summary>
        /// シーンが動作中か
        /// </summary>
        private bool isQuitting = false;

        /// <summary>
        /// 挑戦状から操作しているかどうか
        /// </summary>
        private bool isConnectJoin = false;
		
        /// <summary>
        /// When set, PressBackButton calls this instead of deactivating the screen, and
        /// SceneTransition calls it after a successful save for PartyId 6.
        /// </summary>
        protected UnityEngine.Events.UnityAction closeAction;

        /// <summary>
        /// ユニット情報
        /// </summary>
        private class PartyUnit
        {
            /// <summary>
            /// The copy shown in the party area, not the list icon it was made from.
            /// </summary>
            public CharacterIcon icon;
            /// <summary>
            /// Owner data of a rental unit; stays null for the player's own characters.
            /// </summary>
            public OtherPlayer otherPlayer;
            /// <summary>
            /// Rental ordering value from the party holder, passed to the type process together
            /// with otherPlayer.
            /// </summary>
            public int rentalSort;
            /// <summary>
            /// Total power of the icon's character, or 0 when no icon is set; UpdateTotalPower sums
            /// this over the party.
            /// </summary>
            public int power
            {
                get
                {
                    if (icon != null)
                    { return icon.character.totalPower; }
                    return 0;
                }
            }
        }
        /// <summary>
        /// 表示ステータスの種類
        /// </summary>
        public enum SubStatusViewType
        {
            /// <summary>レベルの表示</summary>
            LEVEL = 8,
            /// <summary>上限解放の表示</summary>
            LIMIT = 32768,
            /// <summary>レベル＋上限解放の表示</summary>
            ALL = 32776,
            /// <summary>表示なし</summary>
            NONE = 0,
        }

        /// <summary>
        /// Moves one icon toward a target with easing: each step covers a share of the remaining
        /// distance, and the icon snaps to the target once it is within one unit.
        /// </summary>
        private class IconAnimation
        {
            private CharacterIcon icon;
            private Vector3 endPos = new Vector3();
            private Vector3 speed = new Vector3();

            public IconAnimation(CharacterIcon _icon)
            {
                icon = _icon;
            }

            /// <summary>
            /// 移動開始
            /// </summary>
            /// <param name="_endPos">終端値.</param>
            public void MoveTo(Vector3 _endPos)
            {
                endPos = _endPos;
                // Speed is computed at once so the first MoveAnimation call already heads for the
                // new target.
                CalculateSpeed();
            }

            /// <summary>
            /// アニメーション更新
            /// </summary>
            /// <param name="_delta">delta.</param>
            public void MoveAnimation(float _delta)
            {
                if (IsEnd())
                { return; }

                // With speed at 3/5 of the gap and a delta of 1/30 s, one step covers 3/5 of what
                // is left: from x=0 toward 100 the icon moves to 60, then 84, then about 93.6.
                var newPos = icon.transform.localPosition + speed * _delta * 30;
                if (Math.Abs(newPos.x - endPos.x) <= 1)
                { newPos.x = endPos.x; }
                if (Math.Abs(newPos.y - endPos.y) <= 1)
                { newPos.y = endPos.y; }
                // If the step would leave the icon farther from the target on either axis than
                // before, as with a large delta, it jumps straight to the end position.
                if (Math.Abs(newPos.x - endPos.x) > Math.Abs(icon.transform.localPosition.x - endPos.x) ||
                    Math.Abs(newPos.y - endPos.y) > Math.Abs(icon.transform.localPosition.y - endPos.y))
                { newPos = endPos; }
                icon.transform.localPosition = newPos;
                // Recomputed from the new position, so the next step is again a fixed share of the
                // remaining distance.
                CalculateSpeed();
            }

            /// <summary>
            /// 速度を計算
            /// </summary>
            private void CalculateSpeed()
            {
                speed = (endPos - icon.transform.localPosition) * 3 / 5;
            }

            /// <summary>
            /// 移動が終了したか
            /// </summary>
            /// <returns><c>true</c> 移動終了.</returns>
            public bool IsEnd()
            {
                // A destroyed icon counts as finished, so callers stop animating it.
                if (icon == null || icon.gameObject == null)
                { return true; }

                var pos = icon.transform.localPosition;
                // Both axes must be within one unit, the same tolerance MoveAnimation uses when
                // snapping.
                if (Math.Abs(pos.x - endPos.x) <= 1 && Math.Abs(pos.y - endPos.y) <= 1)
                { return true; }
                return false;
            }

            public CharacterIcon GetIcon()
            {
                return icon;
            }
        }

        /// <summary>
        /// Only one screen stays alive: an earlier instance's object is destroyed immediately
        /// before this one takes its place.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                // インスタンスが二重生成された場合廃棄する。
                GameObject.DestroyImmediate(Instance.gameObject);
            }
            Instance = this;

            // タイトルは非表示にしとく(必要なら勝手に現れる)
            textTitle.transform.parent.gameObject.SetActive(false);

            {
                // 背景画像を非同期取得
                ResourceManager.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, (UnityEngine.Object _res) =>
                {
                    // The callback may run after this object is gone, so the image is checked
                    // first.
                    if (this.background != null)
                    {
                        this.background.sprite = _res as Sprite;
                        this.background.color = new Color(1f, 1f, 1f, 1f);
                    }
                });
            }

            //日本語版じゃなかったらバトルアイコンを表示する
            if(I18n.Instance.isJapanese)
                this.iconBattle.SetActive(false);
            else
                this.iconBattle.SetActive(true);
        }

        /// <summary>
        /// Reads the scene data, chooses the type process and starts the first load; OnEnable does
        /// the same on later returns.
        /// </summary>
        private void Start()
        {
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            // The scene data may be missing, in which case the fields keep their defaults and the
            // type process is chosen from the current PartyId.
            var param = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.PARTY) as Dictionary<string, object>;
            if (param != null)
            {
                if (param.ContainsKey("type"))
                { PartyId = Extensions.ToInt(param["type"]); }
                // Only the presence of is_join matters, not its value; it must be set before
                // CreateTypeProcess, which reads it for connect battles.
                if (param.ContainsKey("is_join"))
                { isConnectJoin = true; }
                else
                { isConnectJoin = false; }
                // Each restriction list is either replaced by the one passed in, which must be a
                // List<int> or the cast throws, or cleared; an empty list means no restriction of
                // that kind.
                if (param.ContainsKey("gender_restrictions_list") && param["gender_restrictions_list"] != null)
                {
                    genderRestrictionsList = (List<int>)param["gender_restrictions_list"];
                }
                else
                {
                    genderRestrictionsList.Clear();
                }
                if (param.ContainsKey("race_restrictions_list") && param["race_restrictions_list"] != null)
                {
                    raceRestrictionsList = (List<int>)param["race_restrictions_list"];
                }
                else
                {
                    raceRestrictionsList.Clear();
                }
                if (param.ContainsKey("type_restrictions_list") && param["type_restrictions_list"] != null)
                {
                    typeRestrictionsList = (List<int>)param["type_restrictions_list"];
                }
                else
                {
                    typeRestrictionsList.Clear();
                }
                if (param.ContainsKey("character_id_restrictions_list") && param["character_id_restrictions_list"] != null)
                {
                    characterIdRestrictionsList = (List<int>)param["character_id_restrictions_list"];
                }
                else
                {
                    characterIdRestrictionsList.Clear();
                }
                // tower_main is read only here; OnEnable does not refresh it, so a later return
                // keeps this value.
                if (param.ContainsKey("tower_main") && param["tower_main"] != null)
                {
                    towerMain = (TowerMain)param["tower_main"];
                }
                else
                {
                    towerMain = null;
                }
                // Keys are character ids as strings, and the value must be a Dictionary<string,
                // CharacterBattleData>.
                if (param.ContainsKey("character_params") && param["character_params"] != null)
                {
                    characterParams = (Dictionary<string, CharacterBattleData>)param["character_params"];
                }
                else
                {
                    characterParams.Clear();
                }
                // init_ac and event_id keep their previous values when the keys are absent.
                if (param.ContainsKey("init_ac"))
                { 
                    initAc = Extensions.ToInt(param["init_ac"]); 
                }
                if (param.ContainsKey("event_id"))
                    eventId = Extensions.ToInt(param["event_id"]);
            }

            // May reset PartyId to 1 for unknown types, so later checks such as IsMercenaryEnable
            // see the corrected id.
            CreateTypeProcess(param);

            // With false the && stops before iconList is read, which matters because iconList is
            // still null until Initialize builds it.
            SetRecommendRental(false);

            mercenaryTab.SetActive(IsMercenaryEnable());
            mercenaryButton.SetActive(IsMercenaryEnable());


            I18n.Instance.Load("quest_data");
            // Initialize uses this ScrollRect, so the child path must exist before the task
            // starts.
            scrollRect = transform.Find("ScrollUnitContainer/ScrollUnitArea").gameObject.GetComponent<ScrollRect>();

            // Started before the load task, so the process is running when Initialize calls
            // IsActiveIcon and IconUpdate on it.
            typeProcess.Start(this.transform);

            // The lambda receives the task's callback and passes it to Initialize, which never
            // invokes it; when the task reports an error, the player is sent home after the
            // message.
            IEndTask<int> task = new Task(CharacterData => Initialize(CharacterData)).OnComplete(t =>
            {

                // エラー発生時は再接続を促す
                if (t.IsError)
                {
                    MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                    {
                        SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                    }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                }
            });


            // Runs as a coroutine on this component, so it stops if the component's object is
            // destroyed or deactivated.
            StartCoroutine((IEnumerator)task);

        }

        /// <summary>シーンが破棄されたか</summary>
        void OnApplicationQuit()
        {
            // Lets Update and OnDestroy tell application shutdown apart from a normal scene
            // change.
            this.isQuitting = true;
        }

        void Update()
        {
            // Once shutdown has begun, the type process is no longer polled.
            if (isQuitting) { return; }
            // A result of 1 from the type process means its time limit ran out; any other value
            // needs nothing here.
            switch (typeProcess.Update())
            {
                case 1:
                    // A pending must-select dialog, named UnsetDialog by PressStartButton, is
                    // closed first so the time-limit message does not stack on it.
                    GameObject errorObject = GameObject.Find("UnsetDialog");
                    if (errorObject != null)
                    {
                        MessageBox messageBox = errorObject.GetComponent<MessageBox>();
                        if (messageBox != null)
                        {
                            messageBox.Close();
                        }
                    }

                    string timeLimitMessage = I18n.Instance.t("connectbattle_over_time_limit", string.Empty);
                    // PartyId 5 is the arena type in CreateTypeProcess; it uses its own message
                    // and leaves through PressBackButton, while other types go home.
                    if (PartyId == 5)
                    {
                        timeLimitMessage = I18n.Instance.t("arena_over_time_limit", string.Empty);
                    }

                    MessageBox.Show(timeLimitMessage, delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                    {
                        if (PartyId == 5)
                        {
                            PressBackButton();
                        }
                        else
                        {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                        }
                    }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    break;
                default:
                    // 処理なし
                    break;
            }

        }

        private void OnDestroy()
        {
            // Instance is kept during shutdown and cleared on any other destruction.
            if (!isQuitting)
            {
                Instance = null;
            }

            if (background != null)
            {
                // Releases the loaded sprite from the image.
                background.sprite = null;
            }

        }

        /// <summary>
        /// On the first activation isInitialized is still false, so nothing happens here and Start
        /// performs the load; each later activation after a finished load clears the party and
        /// reloads from fresh scene data.
        /// </summary>
        private void OnEnable()
        {
            if (isInitialized)
            {
                // 初期化済みのところに帰ってきた時は再初期化
                isInitialized = false;

                // 選択中のユニットを全て外す
                RemoveAllPartyUnit();

                // Same parsing as in Start, except that tower_main is not read.
                var param = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.PARTY) as Dictionary<string, object>;
                if (param != null)
                {
                    if (param.ContainsKey("type"))
                    { PartyId = Extensions.ToInt(param["type"]); }
                    if (param.ContainsKey("is_join"))
                    { isConnectJoin = true; }
                    else
                    { isConnectJoin = false; }
                    if (param.ContainsKey("gender_restrictions_list") && param["gender_restrictions_list"] != null)
                    { genderRestrictionsList = (List<int>)param["gender_restrictions_list"]; }
                    else { genderRestrictionsList.Clear(); }
                    if (param.ContainsKey("race_restrictions_list") && param["race_restrictions_list"] != null)
                    { raceRestrictionsList = (List<int>)param["race_restrictions_list"]; }
                    else { raceRestrictionsList.Clear(); }
                    if (param.ContainsKey("type_restrictions_list") && param["type_restrictions_list"] != null)
                    { typeRestrictionsList = (List<int>)param["type_restrictions_list"]; }
                    else { typeRestrictionsList.Clear(); }
                    if (param.ContainsKey("character_id_restrictions_list") && param["character_id_restrictions_list"] != null)
                    { characterIdRestrictionsList = (List<int>)param["character_id_restrictions_list"]; }
                    else { characterIdRestrictionsList.Clear(); }
                    if (param.ContainsKey("character_params") && param["character_params"] != null)
                    { characterParams = (Dictionary<string, CharacterBattleData>)param["character_params"]; }
                    else { characterParams.Clear(); }
                    if (param.ContainsKey("init_ac"))
                    { initAc = Extensions.ToInt(param["init_ac"]); }
                    if (param.ContainsKey("event_id"))
                        eventId = Extensions.ToInt(param["event_id"]);
                }

                // Runs after the fields are refreshed, so the new PartyId and is_join decide the
                // type process.
                CreateTypeProcess(param);


                //全てのtoggleをfalseにしたのちに、allのみをtrueに
                for (int i = 0; i < this.togglePartyButtons.Length; i++)
                {
                    this.togglePartyButtons[i].isOn = false;
                }
                // Index 0 must exist, so togglePartyButtons needs at least one entry.
                this.togglePartyButtons[0].isOn = true;




                // iconList exists from the earlier load by now, so the full condition can be
                // evaluated.
                SetRecommendRental(IsMercenaryEnable());

                // A new type process was just created, so it is started again with this transform.
                typeProcess.Start(this.transform);


                mercenaryTab.SetActive(IsMercenaryEnable());
                mercenaryButton.SetActive(IsMercenaryEnable());

                {
                    // Uses ResettingSelectUnit rather than Initialize because the icon lists
                    // already exist and only statuses and selections are redone.
                    IEndTask<int> task = new Task(CharacterData => ResettingSelectUnit(CharacterData)).OnComplete(t =>
                    {
                        // エラー発生時は再接続を促す
                        if (t.IsError)
                        {
                            MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                            {
                                SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                            }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                        }
                    });
                    StartCoroutine((IEnumerator)task);
                }
                // Registered only on this return path; PressBackButton removes it again.
                SceneManager.Instance.AddBackKeyActionEvent(this.PressBackButton);
            }
        }

        /// <summary>
        /// コールバック設定
        /// </summary>
        /// <param name="_action">コールバック</param>
        public void SetCloseAction(UnityEngine.Events.UnityAction _action )
        {
            // Replaces any earlier action; null brings back plain deactivation in PressBackButton.
            closeAction = _action;
        }

        /// <summary>
        /// Lets the type process leave the scene without the sound, back-key removal or closing
        /// that PressBackButton adds; does nothing before a type process exists.
        /// </summary>
        public void ChangeSceneAction()
        {
            if (typeProcess != null)
            {
                typeProcess.BackScene();
            }
        }

        /// <summary>
        /// バックボタン(戻る)を押した
        /// </summary>
        public void PressBackButton()
        {
            // Order: unregister the back key, play the cancel sound, let the type process go back,
            // then close this screen if it is still active, through closeAction when one is set.
            SceneManager.Instance.RemoveBackKeyActionEvent();
            SoundPlayer.Instance.PlayButtonCancel();
            typeProcess.BackScene();
            if (this.transform.gameObject.activeSelf)
            {
                if (closeAction != null)
                    closeAction();
                else
                    this.transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// スタートボタン(クエストへ)を押した
        /// </summary>
        public void PressStartButton()
        {
            // Ignored until a load pass has set isInitialized.
            if (isInitialized == false)
            { return; }

            // Any unit counts here, even a lone rental; SceneTransition rejects a party without an
            // own character.
            if (unitIcons.Count > 0)
            {
                LoadingManager.Instance.ShowLoading(1.0f);

                StartCoroutine(SceneTransition());
            }
            else
            {
                MessageBox messageBox = MessageBox.Show(
                    I18n.Instance.t("must_select_character", string.Empty),
                delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                {
                }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);

                if (messageBox != null)
                {
                    // The name lets Update find and close this dialog when a time limit ends.
                    messageBox.name = "UnsetDialog";
                }
            }

            // Plays for both outcomes, including the rejection.
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// 表示切替ボタンを押した
        /// </summary>
        public void PressChangeViewType()
        {
            // Switches between LEVEL and LIMIT and redraws every icon group.
            SetViewType(ToggleViewType());
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// 表示切り替え用のトグル処理
        /// </summary>
        /// <returns>切り替え後のステータスタイプ</returns>
        private SubStatusViewType ToggleViewType()
        {
            // Alternates LEVEL and LIMIT; ALL, NONE or any other value becomes LEVEL.
            switch (SubStatusView)
            {
                case SubStatusViewType.LEVEL:
                    return SubStatusViewType.LIMIT;
                case SubStatusViewType.LIMIT:
                default:
                    return SubStatusViewType.LEVEL;
            }
        }

        /// <summary>
        /// 表示切り替え用のタイプ設定
        /// </summary>
        /// <param name="type">設定するタイプ</param>
        private void SetViewType(SubStatusViewType type)
        {
            // Stored in the static field first, so it carries over to the next screen even when
            // the switch below returns early.
            SubStatusView = type;
            switch (SubStatusView)
            {
                case SubStatusViewType.LEVEL:
                    this.StatusViewTypeText.text = I18n.Instance.t("party_view_level", string.Empty);
                    break;
                case SubStatusViewType.LIMIT:
                    this.StatusViewTypeText.text = I18n.Instance.t("party_view_limit", string.Empty);
                    break;
                // ALL and NONE return before any icon is refreshed, leaving the label and the
                // icons as they were.
                default:
                    return;
            }

            if (iconList != null)
            {
                foreach (var icon in iconList.GetIcons())
                {
                    // ほんとはクリアしなくて良いけど再表示のタイミングもほとんど無いので念のため1回ずつ消す
                    var characterIcon = icon.GetCharacterIcon();
                    characterIcon.SetActives(false, CharacterRawIcon.DefineParts.ALL_STATUS);
                    // The enum values are used as DefineParts flags: ALL is LEVEL and LIMIT
                    // combined by bitwise OR (8 | 32768 = 32776), so the cast shows exactly the
                    // parts of the chosen view.
                    characterIcon.SetActives(true, (CharacterRawIcon.DefineParts)SubStatusView);
                }
            }

            if (mercenaryList != null)
            {
                foreach (var icon in mercenaryList.GetIcons())
                {
                    // ほんとはクリアしなくて良いけど再表示のタイミングもほとんど無いので念のため1回ずつ消す
                    var characterIcon = icon.GetCharacterIcon();
                    characterIcon.SetActives(false, CharacterRawIcon.DefineParts.ALL_STATUS);
                    characterIcon.SetActives(true, (CharacterRawIcon.DefineParts)SubStatusView);
                }

            }
            

            foreach (var icon in unitIcons)
            {
                // ほんとはクリアしなくて良いけど再表示のタイミングもほとんど無いので念のため1回ずつ消す
                var characterIcon = icon.icon;

                // Party icons also hide the DUPLICATE part, which list icons keep.
                characterIcon.SetActives(false, CharacterRawIcon.DefineParts.DUPLICATE | CharacterRawIcon.DefineParts.ALL_STATUS);
                characterIcon.SetActives(true, (CharacterRawIcon.DefineParts)SubStatusView);
            }
        }

        /// <summary>
        /// 通知を受け取った
        /// </summary>
        public void NotifyReceivePacket(IMessage _msg)
        {
            // Packets that arrive before CreateTypeProcess has run are dropped.
            if (typeProcess == null) { return; }

            typeProcess.ReceivePacket(_msg);
        }

        /// <summary>
        /// 指定のキャラクターが配置されているか
        /// </summary>
        /// <param name="_characterId">キャラクターID</param>
        /// <returns></returns>
        public bool IsExistUnitIcon(int _characterId)
        {
            // Compares characterId only, so a rental copy of a character the player already placed
            // counts as a duplicate.
            foreach (var unitIcon in unitIcons)
            {
                if (unitIcon.icon.character.characterId == _characterId)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the owner id of the first unit the player does not own, or 0 when every unit is
        /// the player's; callers treat any nonzero value as a rental already in the party.
        /// </summary>
        public int IsExistMercenaryUnitIcon()
        {
            int playerID = GameManager.GetPlayer().playerId;

            foreach (var unitIcon in unitIcons)
            {
                if(unitIcon.icon.character.ownerPlayerId != playerID)
                {
                    return unitIcon.icon.character.ownerPlayerId;
                }
            }

            return 0;
        }

        /// <summary>
        /// アイコンを更新する.
        /// </summary>
        public void IconUpdate()
        {
            // Lets the type process restyle every own-list icon; does nothing before Initialize
            // builds the list.
            if (iconList == null)
                return;
            foreach(var icon in iconList.GetIcons())
            {
                var characterIcon = icon.GetCharacterIcon();
                typeProcess.IconUpdate(characterIcon);
            }
        }

        /// <summary>
        /// タイトルテキストをセットする
        /// </summary>
        public void SetTitleText(string _text)
        {
            textTitle.text = _text;
            // The title's parent is shown only for non-empty text, so null or an empty string
            // hides it.
            textTitle.transform.parent.gameObject.SetActive(!(_text == null || _text == string.Empty));
        }

        /// <summary>
        /// メルセナリーを使用可能なバトル形態か
        /// </summary>
        /// <returns><c>true</c>, if mercenary enable was ised, <c>false</c> otherwise.</returns>
        private bool IsMercenaryEnable()
        {
            // Rentals are allowed for type 1 and for ids 15001–40000 or 50001–60000: 15000 and
            // 40001 give false, 15001 and 60000 give true.
            return partyId == 1
                || (15000 < partyId && partyId <= 20000)
                || (20000 < partyId && partyId <= 30000)
                || (30000 < partyId && partyId <= 40000)
                || (50000 < partyId && partyId <= 60000);
        }

        /// <summary>
        /// First load: sets up the tower extras, builds the own-character list, hooks up the rental
        /// tab and reload button, waits for the saved party and selects its members. It runs once,
        /// from Start.
        /// </summary>
        IEnumerator Initialize(System.Action<int> _callback)
        {
            // Tower parties read towerMain here, so their scene data must carry tower_main.
            if (typeProcess is TowerParty)
            {
                // 救済ボタンのアセットを取得する。
                bool isCreating = true;
                GameObject prefab = null;
                // The prefab arrives through a callback; the loop below yields each frame until
                // the callback has run.
                ResourceManager.Instance.GetAssetBundle("Additional/Tower/RecoverIcon", AssetType.COMMON, true, (UnityEngine.Object asset) =>
                {
                    prefab = asset as UnityEngine.GameObject;
                    isCreating = false;
                });
                while (isCreating) yield return null;

                // With a count of 2, for example, the key recover_sepcial_text_2 is looked up in
                // the tower table.
                if (RecoverIconText != null && towerMain.tower.AmountSpecialCharacters > 0)
                {
                    // 複数編成なら注意文もあわせて変更する。
                    RecoverIconText.text = I18n.Instance.t($"recover_sepcial_text_{towerMain.tower.AmountSpecialCharacters}", "tower");
                }

                GameObject unlockedGrid = GameObject.Find("UnlockCharacters");
                // Adds 20 to the list's top padding and to the grid's row spacing to make room for
                // the recover icon, and takes the same 20 off the rental grid's top padding below.
                int expand = 20;

                GameObject characterList = unlockedGrid.transform.parent.gameObject;

                VerticalLayoutGroup group = characterList.GetComponent<VerticalLayoutGroup>();
                RectOffset padding = group.padding;
                padding.top += expand;
                group.padding = padding;

                GridLayoutGroup gridGroup = unlockedGrid.GetComponent<GridLayoutGroup>();
                Vector2 spacing = gridGroup.spacing;
                spacing.y += expand;
                gridGroup.spacing = spacing;

                // モンスターの救済ボタン。
                GameObject instance = GameObject.Instantiate(prefab);
                // false keeps the prefab's local layout values as it joins the grid.
                instance.transform.SetParent(unlockedGrid.transform, false);
                TowerRecoverIcon towerRecoverIcon = null;
                towerRecoverIcon = instance.GetComponent<TowerRecoverIcon>();
                // Tapping the recover icon starts RecoverAllCharacters, which reloads the hp data
                // and redraws every icon.
                towerRecoverIcon.Initialize(towerMain, () =>
                {
                    StartCoroutine(RecoverAllCharacters());
                });

                GameObject mercenaryGrid = GameObject.Find("MercenaryCharacters");
                mercenaryGrid.GetComponent<GridLayoutGroup>().padding.top -= expand;
            }

            // キャラクター一覧を取得
            var characters = GameManager.Instance.charactersHolder.Gets();
            // Characters are appended to characterList, which is still empty because Initialize
            // runs only once, and then sorted with the Default comparer.
            foreach (var key in characters.Keys)
            {
                this.characterList.Add(characters[key]);
            }
            // ソートを行う
            this.characterList.Sort(Saga.Characters.HorizonScrollCharacters.CharacterSort.Default);

            // Guards the reload button: set when a reload starts and cleared when the rental fetch
            // task completes, so taps in between are ignored.
            bool isReload = false;
            // フィルタ系表示を行うリスナー
            var filterable = new UIUnitsListStandardFilter<PartyListUIView.CharacterListSimpleIcon>(null, (int _tabId) =>
            {
                // メルセナリーエリアを表示したタイミングで
                if (mercenaryList == null)
                {
                    // Fetches rentals only while mercenaryList is null: on the first opening of
                    // the tab, after a reload, or after an earlier fetch found none.
                    IEndTask<int> task = new Task(_dammy => CreateMercenaryIcons(_dammy)).OnComplete(t =>
                    {

                        // エラー発生時は再接続を促す
                        if (t.IsError)
                        {
                            MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                            {
                                SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                            }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                        }
                        // Cleared whether or not the fetch failed, so the reload button works
                        // again.
                        isReload = false;

                    });

                    StartCoroutine((IEnumerator)task);
                }
            });

            // The container reports tab switches through mercenaryCallback; _active is true while
            // the rental area is shown.
            var scrollFilter = this.transform.Find("ScrollUnitContainer").GetComponent<UIScrollUnitContainer>();
            scrollFilter.AddFilter(filterable);
            scrollFilter.mercenaryCallback = delegate(bool _active) {
                // The recover text belongs to the own-character tab, so it hides while rentals are
                // shown.
                if(RecoverIconText != null)
                {
                    RecoverIconText.gameObject.SetActive(!_active);
                }
                reloadButton.gameObject.SetActive(_active);

                if (_active)
                    
                {
                    if (typeProcess is TowerParty)
                    {
                        RentalText.SetActive(false);
                        RentalLimitText.gameObject.SetActive(true);
                        PartyHolder partyHolder = GameManager.Instance.partyHolder;
                        // Shows remaining rentals over the maximum: with a maximum of 3 and 1
                        // used, the text reads 2/3.
                        RentalLimitCountText.text = $"{partyHolder.MercenaryRentalMaxCount - partyHolder.MercenaryRentalCount}/{partyHolder.MercenaryRentalMaxCount}";

                        RentalLimitCountText.gameObject.SetActive(true);
                    }
                    else
                    {
                        RentalText.SetActive(true);
                        RentalLimitText.gameObject.SetActive(false);
                        RentalLimitCountText.gameObject.SetActive(false);
                    }
                }
                else
                {
                    RentalText.SetActive(false);
                    RentalLimitText.gameObject.SetActive(false);
                    RentalLimitCountText.gameObject.SetActive(false);
                }
                // The rental suggestion is offered only on the own-character tab.
                SetRecommendRental(!_active);
                // The empty-party notice appears only on the own tab, and only if no own character
                // was found with hp above 0.
                if(!_active && !isExistAlliveCharacter)
                {
                    NoBattleChacracterText.gameObject.SetActive(true);
                }
                else
                {
                    NoBattleChacracterText.gameObject.SetActive(false);
                }

            };
            // Clears both the shown rental list and the holder's rental data, then reopens the
            // area so the filter listener fetches a fresh list.
            reloadButton.onClick.AddListener(() => {
                if (isReload)
                    return;

                isReload = true;

                // メルセナリーエリアをクリア
                if (mercenaryList != null)
                {
                    mercenaryList.ClearMercenaryList();
                    mercenaryList = null;
                }
                GameManager.Instance.partyHolder.ClearMercenary();
                filterable.ShowMercenaryArea();
                SoundPlayer.Instance.PlayButtonOK();
            });

            // Built from the sorted characterList, so the list follows the Default sort.
            iconList = new PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon>(this.characterList);
            iconList.CreateList();

            // Applies the stored view type to the icons just created.
            SetViewType(SubStatusView);

            // The saved party is requested once per type; the holder's ready flag is awaited
            // either way.
            int type = PartyId;
            // 編成情報を取得
            if (!GameManager.Instance.partyHolder.IsInitializedWithType(type))
            {
                GameManager.Instance.partyHolder.InitializeWithType(type);
            }
            while (!GameManager.Instance.partyHolder.ready)
            { yield return null; }

            // 編成情報を取得
            Party party = GameManager.Instance.partyHolder.Get(type);
            // Order: statuses and tap handlers first, then the tower sort, then a refresh of
            // placed party icons, then selection of the saved members.
            SetPlayerCharacterIconStatus();

            SortPlayerCharacterIcons();

            SetUnitIconStatus();

            //自分のキャラをアイコンに設定
            foreach (var icon in iconList.GetIcons())
            {
                // 編成可能でないものからは追加しない
                if (!typeProcess.IsActiveIcon(icon)) { continue; }

                bool isRestrict = CheckRestrictions(icon.GetCharacterData());
                // party may be null and is checked; inactive or restricted members of the saved
                // party are skipped, so the shown party can be smaller than the saved one.
                if (party != null && party.units.Contains(icon.GetCharacterData().characterId) && !isRestrict)
                {
                    // teamに含まれるキャラだった場合に選択する
                    SelectUnit(icon as PartyListUIView.CharacterListSimpleIcon, false);
                }
            }
            // 1.0 is the top of a vertical ScrollRect.
            scrollRect.verticalNormalizedPosition = 1.0f;
            filterable.UpdateUnitsList(iconList);
            scrollFilter.ShowAllUnits();

            // Set last, so PressStartButton and OnRecommend wait until the saved party is
            // selected.
            isInitialized = true;
        }
        /// <summary>
        /// Fetches rental characters of other players and builds the rental list; the loading
        /// overlay is hidden on both the empty and the filled path.
        /// </summary>
        IEnumerator CreateMercenaryIcons(System.Action<int> _callback)
        {
            LoadingManager.Instance.ShowLoading(1.0f);

            // レンタルデータを取得
            var partyHolder = GameManager.Instance.partyHolder;

            if (typeProcess is TowerParty)
            {
                // Tower rentals are requested with the event id from the scene data; other types
                // use the general request.
                partyHolder.InitializeTowerMercenary(eventId);
            }
            else
            {
                partyHolder.InitializeMercenary();
            }

            // Waits until the holder reports that its rental data is in.
            while (!partyHolder.IsMercenary)
            { yield return null; }

            // 自分以外のレンタルキャラ
            var mercenarys = partyHolder.GetMercenary(0);

            // With no rentals, mercenaryList stays null, so opening the tab again triggers another
            // fetch.
            if (mercenarys.Count <= 0)
            {
                RentalText.SetActive(true);
                RentalText.GetComponent<Text>().text = I18n.Instance.t("rental_empty", string.Empty);
                RentalLimitText.gameObject.SetActive(false);
                RentalLimitCountText.gameObject.SetActive(false);
                LoadingManager.Instance.HideLoading();
                yield break;
            }

            // ソート
            mercenarys.Sort(Saga.Characters.HorizonScrollCharacters.CharacterSort.Standard);
            // Sorted with the Standard comparer, unlike the own list.
            mercenaryList = new PartyListUIView.CharacterListContent<PartyListUIView.CharacterListMercenaryIcon>(mercenarys);
            mercenaryList.CreateList();

            SetViewType(SubStatusView);

            // Must follow CreateList, since it colors and binds the icons just created.
            SetMercenaryIconStatus();

            LoadingManager.Instance.HideLoading();

            if (typeProcess is TowerParty)
            {
                RentalText.SetActive(false);
                RentalLimitText.gameObject.SetActive(true);
                RentalLimitCountText.text = $"{partyHolder.MercenaryRentalMaxCount - partyHolder.MercenaryRentalCount}/{partyHolder.MercenaryRentalMaxCount}";
                RentalLimitCountText.gameObject.SetActive(true);
            }
            else
            {
                // Outside towers only the wording of the rental text changes; its visibility stays
                // as mercenaryCallback left it.
                RentalText.GetComponent<Text>().text = I18n.Instance.t("rental_comment", string.Empty);
            }
        }

        /// <summary>
        /// Reload after a return to the screen: refreshes all icon statuses, takes out the units
        /// still placed, selects the saved party again and then sets isInitialized.
        /// </summary>
        IEnumerator ResettingSelectUnit(System.Action<int> _callback)
        {
            int type = PartyId;
            // 編成情報を取得
            if (!GameManager.Instance.partyHolder.IsInitializedWithType(type))
            {
                GameManager.Instance.partyHolder.InitializeWithType(type);
            }

            while (!GameManager.Instance.partyHolder.ready)
            { yield return null; }

            SetPlayerCharacterIconStatus();

            SortPlayerCharacterIcons();

            SetMercenaryIconStatus();

            SetUnitIconStatus();

            // 編成情報を取得
            Party party = GameManager.Instance.partyHolder.Get(type);

            // Ids are copied first because RemoveUnit removes entries from unitIcons, which a loop
            // over unitIcons would then skip past.
            var ids = new List<int>();

            for (var i = 0; i < unitIcons.Count; ++i)
            {
                ids.Add(unitIcons[i].icon.character.characterId);
            }

            for (var i = 0; i < ids.Count; ++i)
            {
                // Only ids found in the own-character list are removed here; any others are left
                // in place.
                var icon = iconList.GetIcon(ids[i]);
                if (icon != null)
                    RemoveUnit(icon);
            }
            // party comes from the holder after it reports ready; for a type with no saved party,
            // Get creates and stores an empty one, so party is never null.
            for (var i = 0; i < party.units.Count; ++i)
            {
                var icon = iconList.GetIcon(party.units[i]);
                if (icon != null)
                {
                    // Restricted members of the saved party stay unselected, as in Initialize.
                    bool isRestrict = CheckRestrictions(icon.GetCharacterData());
                    if (!isRestrict)
                    {
                        SelectUnit(icon as PartyListUIView.CharacterListSimpleIcon, false);
                    }
                }
            }
            isInitialized = true;
        }

        /// <summary>
        /// キャラアイコンのステータスを更新
        /// </summary>
        private void SetPlayerCharacterIconStatus()
        {
            // There is nothing to update before Initialize builds iconList.
            if (iconList == null) { return; }
            // キャラのアイコンのステータスを変更
            foreach (var icon in iconList.GetIcons())
            {
                // hp and action gauge default to the character's hp and initAc; an entry in
                // characterParams replaces hp only when it is 0 or more, while its ac is always
                // used. Example: hp -1 and ac 3 give the character's own hp with ac 3.
                int characterHp = icon.GetCharacterIcon().character.hp;
                int characterAc = initAc;

                if (characterParams.ContainsKey(icon.GetCharacterIcon().character.characterId.ToString()))
                {
                    CharacterBattleData data = characterParams[icon.GetCharacterIcon().character.characterId.ToString()];
                    if (data.hp >= 0)
                    {
                        characterHp = (int)data.hp;
                    }
                    else
                    {
                        characterHp = icon.GetCharacterIcon().character.hp;
                    }
                    characterAc = (int)data.ac;
                }
                icon.GetCharacterIcon().SetCharacterParams(characterHp, characterAc);
                // This flag is only ever set to true, here, once any own character has hp above 0.
                if (characterHp > 0)
                {
                    isExistAlliveCharacter = true;
                }

                typeProcess.IconUpdate(icon.GetCharacterIcon());

                CharacterRawIcon.DefineParts defParts = CharacterRawIcon.DefineParts.DUPLICATE
                    | CharacterRawIcon.DefineParts.ALL_STATUS;
                // Clears every status and duplicate part, then shows only the parts of the current
                // view type.
                icon.GetCharacterIcon().SetActives(false, defParts);
                icon.GetCharacterIcon().SetActives(true, (CharacterRawIcon.DefineParts)SubStatusView);

                // Icons the type process rejects keep their current color and get no tap or
                // long-press handlers from this pass.
                if (!typeProcess.IsActiveIcon(icon)) { continue; }

                bool isRestrict = CheckRestrictions(icon.GetCharacterData());
                if (isRestrict)
                {
                    // The second argument is true only once the icon is no longer loading.
                    icon.GetCharacterIcon().SetIconColor(Color.gray, !icon.GetCharacterIcon().isLoading);
                }
                else
                {
                    icon.GetCharacterIcon().SetIconColor(CharacterRawIcon.IconColors.NORMAL, !icon.GetCharacterIcon().isLoading);
                }

                // isRestrict is captured now, so a change in the restrictions takes effect only
                // when this method runs again.
                icon.Bind((UnitIconBase _icon) =>
                {
                    var localIcon = _icon as PartyListUIView.CharacterListSimpleIcon;
                    if (localIcon != null && !isRestrict)
                    {
                        SelectUnit(localIcon);
                    }
                });

                icon.BindLongPressAction((UnitIconBase _icon) => {

                    CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform);
                    SoundPlayer.Instance.PlayButtonOK();
                });
            }
        }
        /// <summary>
        /// メルセナリーのアイコンのステータスを更新
        /// </summary>
        private void SetMercenaryIconStatus()
        {
            // Nothing to do until CreateMercenaryIcons has built the list.
            if (mercenaryList == null) { return; }

            var partyHolder = GameManager.Instance.partyHolder;

            foreach (var icon in mercenaryList.GetIcons())
            {
                bool isRestrict = CheckRestrictions(icon.GetCharacterData());


                // In a tower (towerMain set), every rental turns gray once the used count reaches
                // the maximum; a tap still reaches SelectUnit, which then shows the limit message.
                if (isRestrict)
                {
                    icon.GetCharacterIcon().SetIconColor(Color.gray, !icon.GetCharacterIcon().isLoading);
                }
                else if (towerMain != null && partyHolder.MercenaryRentalMaxCount <= partyHolder.MercenaryRentalCount)
                {
                    icon.GetCharacterIcon().SetIconColor(Color.gray, !icon.GetCharacterIcon().isLoading);
                }
                else
                {
                    icon.GetCharacterIcon().SetIconColor(CharacterRawIcon.IconColors.NORMAL, !icon.GetCharacterIcon().isLoading);
                }

                // Only restrictions block the tap here; the rental limit and the one-rental rule
                // are checked in SelectUnit.
                icon.Bind((UnitIconBase _icon) =>
                {
                    var localIcon = _icon as PartyListUIView.CharacterListMercenaryIcon;
                    if (localIcon != null && !isRestrict)
                    {
                        SelectUnit(localIcon);
                    }
                });

                icon.BindLongPressAction((UnitIconBase _icon) => {

                    CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform);
                    SoundPlayer.Instance.PlayButtonOK();
                });

            }
        }
        /// <summary>
        /// ユニットアイコンのステータスを変更
        /// </summary>
        private void SetUnitIconStatus()
        {
            // Refreshes the gauges of own units already in the party, using the same hp and ac
            // rules as SetPlayerCharacterIconStatus; rental units are skipped.
            int playerID = GameManager.GetPlayer().playerId;
            foreach (var unitIcon in unitIcons)
            {
                Character character = unitIcon.icon.character;
                if(character.ownerPlayerId != playerID)
                {
                    continue;
                }
                int characterHp = character.hp;
                int characterAc = initAc;
                CharacterIcon icon = unitIcon.icon;

                if (characterParams.ContainsKey(character.characterId.ToString()))
                {
                    CharacterBattleData data = characterParams[character.characterId.ToString()];
                    if (data.hp >= 0)
                    {
                        characterHp = (int)data.hp;
                    }
                    else
                    {
                        characterHp = character.hp;
                    }
                    characterAc = (int)data.ac;
                }

                icon.SetCharacterParams(characterHp, characterAc);
                // Only the hp and skill gauge images are redrawn.
                icon.SetImages(CharacterRawIcon.DefineParts.HP_GAUGE | CharacterRawIcon.DefineParts.SKILL_GAUGE);
            }
        }

        public void SetRecommendRental(bool _bool)
        {
            // Shown only when requested, when rentals are allowed for the type and when the player
            // has fewer than 5 own characters; iconList must exist when _bool is true.
            goRecommendRental.SetActive(_bool && IsMercenaryEnable() && (iconList.GetIcons().Count < 5));
        }
        /// <summary>
        /// シーン遷移
        /// </summary>
        /// <returns>The transition.</returns>
        private IEnumerator SceneTransition()
        {
            // param collects the own units as character_id_N, N being the 1-based slot in the
            // party.
            var param = new Dictionary<string, object>();
            var characters = new List<Character>();

            PartyHolder partyHolder = GameManager.Instance.partyHolder;

            OtherPlayer otherPlayer = null;
            int rentalSort = 0;
            var unitIds = new List<int>();
            int _rentalPlayerId = 0;
            int _rentalCharacterId = 0;


            int playerID = GameManager.GetPlayer().playerId;

            // チームのキャラクターを保存
            for (int i = 0; i < unitIcons.Count; ++i)
            {
                var icon = unitIcons[i];
                characters.Add(icon.icon.character);

                // SelectUnit lets only one rental into the party, so the single match here is that
                // unit.
                if (icon.icon.character.ownerPlayerId != playerID)
                {
                    otherPlayer = icon.otherPlayer;
                    rentalSort = icon.rentalSort;
                }

                if (icon.icon.character.ownerPlayerId != playerID)
                {
                    _rentalPlayerId = icon.icon.character.ownerPlayerId;
                    _rentalCharacterId = icon.icon.character.characterId;
                }
                else
                {
                    // Slot numbers count the rental too: with the rental in the second slot, own
                    // units are saved as character_id_1, character_id_3 and so on.
                    param.Add("character_id_" + (i + 1), icon.icon.character.characterId);
                    // characters gets an entry on every pass, so characters[i] is this unit's
                    // character.
                    unitIds.Add(characters[i].characterId);
                }
            }

            // With no own character in the party, the overlay from PressStartButton is hidden and
            // the transition stops with an error message.
            if (param.Count <= 0)
            {
                LoadingManager.Instance.HideLoading();
                MessageBox.Show(I18n.Instance.t("rental_only_error", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                yield break;
            }
            // Waits for the holder before saving.
            while (! partyHolder.ready)
            { yield return null; }

            // 編成情報を保存
            partyHolder.SaveParty(PartyId, param);
            // レンタルを削除
            partyHolder.ClearMercenary();

            // 編成情報を保存
            Singleton<Quest>.Instance.SetPartyUnitIds(unitIds, _rentalPlayerId, _rentalCharacterId);

            // The type process receives the full list, rental included, plus the rental's owner
            // and sort value, before it stores the data.
            typeProcess.SetCharacterList(characters);
            typeProcess.SetMercenary(otherPlayer, rentalSort);

            // On success only the defence type, PartyId 6, closes through closeAction; other types
            // do nothing more here.
            IEndTask<int> task = new Task(_dammy => typeProcess.StorePartyData(_dammy)).OnComplete(t =>
            {

                // エラー発生時は再接続を促す
                if (t.IsError)
                {
                    MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate (System.Object sender, MessageBoxConst.MsgBoxResult result)
                    {
                        SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                    }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                }
                else
                {
                    //防衛編成なら閉じる
                    if(PartyId == 6)
                    {
                        if (closeAction != null)
                            closeAction();
                    }
                }
            });

            // Waits for the store task, so this coroutine ends together with it.
            yield return StartCoroutine((IEnumerator)task);

        }

        // ユニット系処理

        /// <summary>
        /// ユニットを選択した
        /// </summary>
        /// <param name="_icon">ユニットアイコン.</param>
        private void SelectUnit(PartyListUIView.SelectableIcon _icon, bool _animation = true)
        {
            // A tap on an unselected icon adds it while fewer than 5 units are placed; a tap on a
            // selected icon removes it; a tap on an unselected icon with 5 units placed does
            // nothing.
            if (!_icon.isSelected && unitIcons.Count < 5)
            {
                // チームに同一キャラが入っているかの判定
                if (IsExistUnitIcon(_icon.GetCharacterData().characterId))
                {// チームのキャラクターに同一キャラが存在するか確認

                    MessageBox.Show(I18n.Instance.t("not_chosen_same_character", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    return;
                }

                CharacterRawIcon.DefineParts defParts = _icon.GetCharacterIcon().defParts;
                // Rental characters face two more checks, the tower rental count and one rental
                // per party, and get the RENTAL part on their party icon.
                if (_icon.GetCharacterData().ownerPlayerId != GameManager.GetPlayer().playerId)
                {
                       
                    // レンタルスロットが最大数なら何もしない
                    PartyHolder partyHolder = GameManager.Instance.partyHolder;

                    // In towers, with a maximum of 3 and 3 already used, the rental is refused.
                    if (towerMain != null && partyHolder.MercenaryRentalMaxCount <= partyHolder.MercenaryRentalCount)
                    {
                        MessageBox.Show(I18n.Instance.t("rental_limit_message", "tower"), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                        return;
                    }
                    

                    //チームの中にマーセナリー作っていたら編成しない　一つ追加
                    if(IsExistMercenaryUnitIcon() != 0)
                    {
                        MessageBox.Show(I18n.Instance.t("rental_limit_message_only", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                        return;
                    }

                    defParts |= CharacterRawIcon.DefineParts.RENTAL;
                }

                // The party icon is a new icon with the list icon's hp and skill values, restyled
                // by the type process.
                CharacterIcon icon = CharacterHelper.CreateIcon(_icon.GetCharacterData(), defParts, false);
                icon.SetCharacterParams(_icon.GetCharacterIcon().characterHp, _icon.GetCharacterIcon().characterSkill);
                typeProcess.IconUpdate(icon);

                // アイコンを構築 # 一度消してから作ったほうが関数の再利用で来る…
                icon.ChangeScale(1.4f);
                icon.SetActives(false, CharacterRawIcon.DefineParts.DUPLICATE | CharacterRawIcon.DefineParts.ALL_STATUS);
                icon.SetActives(true, (CharacterRawIcon.DefineParts)SubStatusView);
                // Reparented with local values kept, then placed at the list icon's world position
                // so the move into its slot starts from there.
                icon.transform.SetParent(partyUnitArea, false);
                icon.transform.position = _icon.GetIconObject().transform.position;
                InsertPartyUnitIcon(icon, _animation);

                icon.notifyClicked = delegate (Character _chara)
                {
                    // Tapping the party icon removes the unit through the list icon it came from.
                    RemoveUnit(_icon);
                    SoundPlayer.Instance.PlayButtonCancel();
                };

                // 長押しに処理を付けてコールバックを詳細ページ表示に上書き
                icon.longPressedAction = (CharacterIcon _chara) =>
                {
                    CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform);
                    SoundPlayer.Instance.PlayButtonOK();
                };

                // Marks the list icon selected, so a second tap takes the unit out.
                _icon.Select(true);

                if (_animation)
                {
                    // The join voice plays only for taps; loads and recommendations pass false.
                    SoundPlayer.Instance.PlayCharacterVoice(icon.character.characterId, CharacterConst.VoiceType.PARTY_JOIN);
                }

            }
            else if (_icon.isSelected)
            {
                // 配置済みのユニットアイコンから外す
                RemoveUnit(_icon);

                SoundPlayer.Instance.PlayButtonCancel();
            }
        }

        /// <summary>
        /// ユニットを外す.
        /// </summary>
        /// <param name="_icon">ユニットアイコン.</param>
        private void RemoveUnit(PartyListUIView.SelectableIcon _icon)
        {
            // 配置中のユニットから外し、しっかり詰める
            RemoveAndSlidePartyUnitIcons(_icon.GetCharacterData().UniqueId());

            // リストアイコンの選択状態を解除する
            if (_icon.GetIconObject() != null)
            {
                // The list icon may already be gone, for example a rental list cleared by a
                // reload, so it is deselected only when its object exists.
                _icon.Select(false);
            }

            // Power is recomputed after every removal.
            UpdateTotalPower();
        }

        /// <summary>
        /// 配置中のユニットを外し、しっかり詰める
        /// </summary>
        /// <param name="_id">ユニットID.</param>
        private void RemoveAndSlidePartyUnitIcons(string _id)
        {
            var slide = false;
            for (var i = 0; i < unitIcons.Count; ++i)
            {
                if (slide)
                {
                    // Runs for the units after the removed one, tweening each to the slot that
                    // matches its new index.
                    iTween.MoveTo(unitIcons[i].icon.gameObject, iconTransforms[i].position, 0.2f);
                }

                if (unitIcons[i].icon.character.UniqueId() == _id)
                {
                    // コンポーネントを削除して、
                    var destroy = unitIcons[i].icon.gameObject;
                    // Stepping i back makes the unit that moved into this index get the slide on
                    // the next pass: with A, B, C and B removed, C tweens to slot 1.
                    unitIcons.Remove(unitIcons[i]);
                    Destroy(destroy);

                    slide = true;
                    i--;
                }
            }
        }

        /// <summary>
        /// 配置中のユニットをリストに戻す.
        /// </summary>
        private void RemoveAllPartyUnit()
        {
            // ++i and --i cancel, so i stays 0 and each pass removes the first unit until the list
            // is empty.
            for (var i = 0; i < unitIcons.Count; ++i, --i)
            {
                // コンポーネントを削除して、
                var destroy = unitIcons[i].icon.gameObject;

                // Own units are deselected in the own list, rentals in the rental list, which is
                // looked up by character and owner.
                if (unitIcons[i].icon.character.ownerPlayerId == GameManager.GetPlayer().playerId)
                {
                    if (iconList != null)
                    {
                        var icon = iconList.GetIcon(unitIcons[i].icon.character.characterId);
                        if (icon != null)
                        {
                            icon.Select(false);
                        }
                    }
                }
                else
                {
                    if (mercenaryList != null)
                    {
                        var icon = mercenaryList.GetIcon(unitIcons[i].icon.character.characterId, unitIcons[i].icon.character.ownerPlayerId);
                        if (icon != null)
                        {
                            icon.Select(false);
                        }
                    }
                }

                unitIcons.Remove(unitIcons[i]);
                Destroy(destroy);
            }
            UpdateTotalPower();
        }

        /// <summary>
        /// キャラクターが置かれるべき座標を探す
        /// </summary>
        /// <param name="_icon">Icon.</param>
        private int SearchInsertPosition(CharacterIcon _icon)
        {
            // Party order is by sort, then by characterId, both ascending; the result is the index
            // of the first unit that belongs after the new one, or the end of the list.
            if (unitIcons.Count == 0)
            {
                return 0;
            }

            var pos = 0;
            foreach (var unitIcon in unitIcons)
            {
                var comp = unitIcon.icon;
                // Example: sorts 10, 20, 30, the 20 held by id 7, and a new unit with sort 20 and
                // id 5 give index 1; with id 9 the result is 2. Equal sort and id go after the
                // existing unit.
                if (comp.character.sort > _icon.character.sort
                    || (comp.character.sort == _icon.character.sort
                    && comp.character.characterId > _icon.character.characterId))
                {
                    return pos;
                }
                pos++;
            }
            return pos;
        }

        /// <summary>
        /// 配置中のユニットアイコンを追加する
        /// </summary>
        /// <param name="_icon">ユニットアイコン.</param>
        private void InsertPartyUnitIcon(CharacterIcon _icon, bool _animation = true)
        {
            // Both branches give 0 for an empty party.
            var index = unitIcons.Count == 0 ? unitIcons.Count : SearchInsertPosition(_icon);
            var unitData = new PartyUnit();
            unitData.icon = _icon;

            if (_icon.character.ownerPlayerId != GameManager.GetPlayer().playerId)
            {
                // Rental units record their owner data and rental sort from the holder for
                // SceneTransition.
                unitData.otherPlayer = GameManager.Instance.partyHolder.GetMercenaryOwnerPlayer(_icon.character.ownerPlayerId);
                unitData.rentalSort = GameManager.Instance.partyHolder.GetMercenarySort(_icon.character.ownerPlayerId, unitData.icon.character.characterId);
            }

            // iconTransforms needs one entry per party slot, at least 5, because the index can
            // reach 4.
            unitIcons.Insert(index, unitData);
            if (_animation)
            {
                // Animated inserts tween in world space; instant ones copy the slot's local
                // position.
                iTween.MoveTo(_icon.gameObject, iconTransforms[index].position, 0.2f);
            }
            else
            {
                _icon.transform.localPosition = iconTransforms[index].localPosition;
            }
            // Every unit after the insertion point moves one slot to the right.
            for (var i = index + 1; i < unitIcons.Count; ++i)
            {
                if (_animation)
                {
                    iTween.MoveTo(unitIcons[i].icon.gameObject, iconTransforms[i].position, 0.2f);
                }
                else
                {
                    unitIcons[i].icon.transform.localPosition = iconTransforms[i].localPosition;
                }
            }

            UpdateTotalPower();
        }

        /// <summary>
        /// 戦力ゲージ更新.
        /// </summary>
        private void UpdateTotalPower()
        {
            // Each PartyUnit adds its character's total power, or 0 without an icon; an empty
            // party shows 0.
            var totalPower = 0;

            foreach (var unitIcon in unitIcons)
            {
                totalPower += unitIcon.power;
            }

            textTotalPower.text = totalPower.ToString();
        }

        /// <summary>
        /// Maps PartyId to a type process: below 10000, 1 is quest, 5 arena, 6 arena defence and
        /// any other id quest with PartyId set to 1; 10000–14999 connect battle; 15000–19999 tower;
        /// 60001–69999 scenario quest; the rest below 100000 quest; higher ids quest with PartyId
        /// 1.
        /// </summary>
        private void CreateTypeProcess(Dictionary<string, object> _data)
        {
            // 0 ～ 10,000未満の時はここに来る
            if (PartyId < 10000)
            {
                switch (PartyId)
                {
                    case 1:
                        typeProcess = new QuestBattleParty();
                        break;
                    case 5:
                        typeProcess = new ArenaParty(_data);
                        break;
                    case 6:
                        typeProcess = new ArenaDefenceParty(_data);
                        break;
                    default:
                        typeProcess = new QuestBattleParty();
                        PartyId = 1;
                        break;
                }
            }
            // 10,000 ～ 15,000未満の時はここに来る
            else if (PartyId < 15000)
            {
                // is_join from the scene data picks the joining variant.
                if (isConnectJoin)
                {
                    typeProcess = new ConnectBattleJoinParty(_data, this);
                }
                else
                {
                    typeProcess = new ConnectBattleParty(_data, this);
                }
            }

            // 15,000 ～ 20,000未満の時はここに来る
            else if (PartyId < 20000)
            {
                typeProcess = new TowerParty(_data);
            }
            // 60,000 ～ 70,000未満の時はここに来る
            else if (partyId > 60000 && partyId < 70000)
            {
                // 60000 itself fails the range check and falls through to the plain quest type.
                typeProcess = new ScenarioQuestBattleParty();
            }
            else if (partyId < 100000)
            {
                typeProcess = new QuestBattleParty();
            }
            else
            {
                typeProcess = new QuestBattleParty();
                PartyId = 1;
            }
        }

        /// <summary>
        /// 編成制限に該当するか
        /// </summary>
        /// <param name="_character">キャラクター</param>
        /// <returns><c>true</c> 編成できない.</returns>
        private bool CheckRestrictions(Character _character)
        {
            // Each list restricts only when non-empty, and then the character's value must be in
            // it: with a gender list of [1], gender 2 is restricted, while an empty list lets any
            // gender pass.
            if (genderRestrictionsList.Count > 0 && !genderRestrictionsList.Contains(Extensions.ToInt(_character.gender)))
            { return true; }
            if (raceRestrictionsList.Count > 0 && !raceRestrictionsList.Contains(Extensions.ToInt(_character.race)))
            { return true; }
            if (typeRestrictionsList.Count > 0 && !typeRestrictionsList.Contains(Extensions.ToInt(_character.type)))
            { return true; }
            if (characterIdRestrictionsList.Count > 0 && !characterIdRestrictionsList.Contains(Extensions.ToInt(_character.characterId)))
            { return true; }

            // 自分のキャラでHPが残っていないものは編成できない
            int playerID = GameManager.GetPlayer().playerId;
            // Battle hp applies only to the player's own characters. An entry of 0 makes the
            // character unusable; a negative entry (hp not overridden) or no entry is never
            // blocked by hp.
            if (_character.ownerPlayerId == playerID && characterParams != null)
            {
                string id = _character.characterId.ToString();
                if (characterParams.ContainsKey(id))
                {
                    CharacterBattleData data = characterParams[id];
                    if (data != null && (int)data.hp == 0)
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// おすすめ編成ボタンを押した
        /// </summary>
        public void OnRecommend()
        {
            SoundPlayer.Instance.PlayButtonOK();
            StartCoroutine(OnRecommendCoroutine());
        }

        /// <summary>
        /// おすすめ編成を行う
        /// </summary>
        private IEnumerator OnRecommendCoroutine()
        {
            // Waits for a load pass, so iconList and the type process are ready.
            while (!isInitialized)
            { yield return null; }

            // The first pass takes up to 2 FRONT, 2 MAGIC and 1 REAR characters in list order;
            // other formation types are never picked.
            var typeCount = new Dictionary<CharacterConst.FormationType, int>();
            typeCount.Add(CharacterConst.FormationType.FRONT, 0);
            typeCount.Add(CharacterConst.FormationType.MAGIC, 0);
            typeCount.Add(CharacterConst.FormationType.REAR, 0);

            // 配置タイプごとの上限
            var typeCountMax = new Dictionary<CharacterConst.FormationType, int>();
            typeCountMax.Add(CharacterConst.FormationType.FRONT, 2);
            typeCountMax.Add(CharacterConst.FormationType.MAGIC, 2);
            typeCountMax.Add(CharacterConst.FormationType.REAR, 1);

            // The current party is cleared first, so the picks start from an empty party.
            RemoveAllPartyUnit();

            var ids = new List<int>();
            foreach (var icon in iconList.GetIcons())
            {
                bool isRestrict = !typeProcess.IsActiveIcon(icon) || CheckRestrictions(icon.GetCharacterData());
                if (!isRestrict)
                {
                    var formationType = icon.GetFormationType();
                    if (!typeCount.ContainsKey(formationType))
                    { continue; }

                    if (typeCount[formationType] < typeCountMax[formationType])
                    {
                        SelectUnit(icon, false);
                        typeCount[formationType]++;
                        ids.Add(icon.GetCharacterData().characterId);
                    }
                }
            }

            // 足りない分は配置タイプを問わず埋める
            if (ids.Count < 5)
            {
                // The second pass fills up to 5 with any remaining allowed characters of the three
                // types, ignoring the per-type caps.
                foreach (var icon in iconList.GetIcons())
                {
                    bool isRestrict = !typeProcess.IsActiveIcon(icon) || CheckRestrictions(icon.GetCharacterData());
                    if (!isRestrict)
                    {
                        var formationType = icon.GetFormationType();
                        if (!typeCount.ContainsKey(formationType) || ids.Contains(icon.GetCharacterData().characterId))
                        { continue; }

                        SelectUnit(icon, false);
                        typeCount[formationType]++;
                        ids.Add(icon.GetCharacterData().characterId);
                    }
                    // Stops once 5 characters have been picked.
                    if (ids.Count >= 5)
                    { break; }
                }
            }
        }

        /// <summary>
        /// 条件に沿ったキャラクターを並び換える。
        /// </summary>
        private void SortPlayerCharacterIcons()
        {
            // Only towers reorder; other types keep the list order.
            if (iconList == null) { return; }

            // タワーならHPがあるキャラクターは左側に
            if (typeProcess is TowerParty)
            {
                var aliveIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
                var deadIcons = new List<PartyListUIView.CharacterListSimpleIcon>();
                // キャラのアイコンのステータスを変更
                foreach (var icon in iconList.GetIcons())
                {
                    var character = icon.GetCharacterIcon().character;
                    // hp comes from characterParams when the entry holds 0 or more, otherwise from
                    // the character; hp above 0 counts as alive.
                    var hp = character.hp;
                    var id = character.characterId.ToString();
                    if (characterParams.ContainsKey(id))
                    {
                        CharacterBattleData data = characterParams[id];
                        if (data.hp >= 0)
                        {
                            hp = (int)data.hp;
                        }
                    }
                    if (0 < hp)
                    {
                        aliveIcons.Add(icon);
                    }
                    else
                    {
                        deadIcons.Add(icon);
                    }
                }

                // Moving each alive icon and then each dead icon to the last sibling leaves the
                // alive ones first and the dead ones after, each group in its former order: alive
                // A, dead B, alive C ends as A, C, B.
                foreach (var icon in aliveIcons)
                {
                    var iconObject = icon.GetIconObject();
                    iconObject.transform.SetAsLastSibling();
                }

                foreach (var icon in deadIcons)
                {
                    var iconObject = icon.GetIconObject();
                    iconObject.transform.SetAsLastSibling();
                }
            }
        }

        /// <summary>
        /// Waits for the tower's recovery, reloads the hp and ac data, resets the used rental count
        /// to 0 and redraws every list and party icon.
        /// </summary>
        IEnumerator RecoverAllCharacters()
        {
            yield return towerMain.RecoverAllCharacters();

            // キャラパラメータ
            characterParams = towerMain.tower.GetCharacterParams();
            initAc = towerMain.tower.InitAc;
            // With the count at 0, SetMercenaryIconStatus below colors rentals normally again.
            GameManager.Instance.partyHolder.MercenaryRentalCount = 0;

            SetPlayerCharacterIconStatus();

            SortPlayerCharacterIcons();

            SetMercenaryIconStatus();

            SetUnitIconStatus();

            // The empty-party notice is hidden after every recovery.
            NoBattleChacracterText.gameObject.SetActive(false);
        }
    }
}
