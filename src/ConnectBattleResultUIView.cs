/*
 * Builds and runs the result screen shown after a connect battle. Callers pass the server reward
 * data through SetParamater, SetCurrentPlayerExp and SetServerInformation before Show, because the
 * win and failed setups read those fields to fill the level, experience, reward icons and MVP
 * badge. Show picks the win or failed setup from judge, starts the shake animation, then calls
 * GoToNextStep, a step machine that reveals player experience, level-up, characters and treasure
 * boxes in turn and reports completion through StepComplete. When the "solo_connectbattle" feature
 * is open and the battle is not multiplay, a damage ranking popup is built, and the data button
 * opens it instead of the room player popup.
 */
namespace Saga
{
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Saga;

    /// <summary>
    /// Connect-battle version of BattleResultUIView: it replaces the win and failed setup, the step
    /// order and the data button, and keeps the base class's shared widgets (menus, lists, buttons,
    /// animators).
    /// </summary>
    public class ConnectBattleResultUIView : BattleResultUIView
    {
        //プライベート変数
        private int playerExp = 0;
        /// <summary>
        /// Current experience set by SetCurrentPlayerExp; it is passed with playerExp to
        /// SetExpPlayerGuage, and stays 0 if that setter is never called.
        /// </summary>
        private int currentPlayerExp = 0;
        /// <summary>
        /// Raw reward entries from "reward_items". Each entry is expected to be a
        /// Dictionary&lt;string, object&gt;; while this is null, SetAcquisitionItemsList builds
        /// nothing.
        /// </summary>
        private List<object> items;
        /// <summary>
        /// serverId, roomId and roomCreatedAt are only stored here and passed on to
        /// ConnectBattlePlayerPopup by ShowBattleData.
        /// </summary>
        private int serverId;
        private int roomId;
        private string roomCreatedAt;
        /// <summary>
        /// Compared against each character's connectParameters.actorId on a win to decide which
        /// unit shows the MVP badge; stays empty unless the rewards carry "mvp_actor_id".
        /// </summary>
        private string mvpActorId = string.Empty;

        /// <summary>
        /// unitUIView, resultHolyBox and rewardTypeUIView are prefabs loaded once in Init and
        /// instantiated per unit or per reward.
        /// </summary>
        private GameObject unitUIView;
        private GameObject resultHolyBox;
        private GameObject rewardTypeUIView;
        /// <summary>
        /// Template cloned onto rewards with flag 0 or 1 when the solo feature is open; if it is
        /// left unassigned, that marker is skipped.
        /// </summary>
        public  GameObject rewardMultiPlayIcon;
        /// <summary>
        /// Indexed by reward flag (0 to 2) to pick the reward-type badge image; missing or null
        /// slots leave the badge's default image.
        /// </summary>
        public List<Sprite> rewardTypeSprites;

        /// <summary>
        /// Must run before Show, since the setup and list builders use the prefabs loaded here.
        /// </summary>
        public override void Init(BattleModel _model)
        {
            base.Init(_model);

            // ボタン登録
            var button = this.transform.Find("BtnData").GetComponent<Button>();
            if (button != null)
            {
                // Clearing the listeners first means a second Init does not attach ShowBattleData
                // twice.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    ShowBattleData();
                });
            }

            unitUIView = Resources.Load<GameObject>("UI/ResultUnitUIView");
            resultHolyBox = Resources.Load<GameObject>("UI/Battle/ResultHolybox");
            rewardTypeUIView = Resources.Load<GameObject>("ConnectBattle/RewardTypeUIView");
        }

        /// <summary>
        /// リザルトに表示情報をセット（プレイヤーのレベル, 取得経験値, 獲得アイテム）
        /// </summary>
        public void SetParamater(Dictionary<string, object> _rewards)
        {
            // A null dictionary leaves every earlier value in place.
            if (_rewards == null)
            {
                return;
            }

            // Each key is optional, and a missing key keeps the field's previous value;
            // playerLevel stays 0 or lower when it is absent, so the setups fall back to the
            // stored player level.
            if (_rewards.ContainsKey("level"))
            {
                playerLevel = _rewards["level"].ToInt();
            }

            if (_rewards.ContainsKey("reward_exp"))
            {
                playerExp = _rewards["reward_exp"].ToInt();
            }

            if (_rewards.ContainsKey("mvp_actor_id"))
            {
                mvpActorId = _rewards["mvp_actor_id"].ToString();
            }

            if (_rewards.ContainsKey("reward_items"))
            {
                // The as cast yields null for any other type, so no reward icons appear in that
                // case.
                items = _rewards["reward_items"] as List<object>;
            }
        }

        /// <summary>
        /// リザルトに表示情報をセット（プレイヤーの現在経験値）
        /// </summary>
        /// <param name="_currentExp">現在の経験値</param>
        public void SetCurrentPlayerExp(int _currentExp)
        {
            currentPlayerExp = _currentExp;
        }

        /// <summary>
        /// サーバー情報セット
        /// </summary>
        /// <param name="_serverId"></param>
        /// <param name="_roomId"></param>
        /// <param name="_createdAt"></param>
        public void SetServerInformation(int _serverId, int _roomId, string _createdAt)
        {
            serverId = _serverId;
            roomId = _roomId;
            roomCreatedAt = _createdAt;
        }
        
        /// <summary>
        /// 勝利時
        /// </summary>
        protected override void SetUpWin()
        {
            winMenu.SetActive(true);

            //プレイヤーレベル設定
            if (playerLevel <= 0)
            {
                //更新するので、再表示は不要
                SetPlayerLevel(GameManager.GetPlayer().level);
            }
            else
            {
                //レベルアップするので、再表示する
                SetPlayerLevel(playerLevel);
            }
            // The earned experience is shown as a number and also fed to the gauge together with
            // the current value.
            SetExpPlayer(playerExp);
            SetExpPlayerGuage(currentPlayerExp, playerExp);
            SetExpCharacter(0);
            SetMana(0);

            // The icons are built while the list's parent is still active; the parent is hidden
            // just below and shown again in the SHOW_CHARACTERS_LEVELUP step.
            SetAcquisitionItemsList();

            stars.SetActive(false);
            victory.SetActive(true);

            // Read by Show, which fires this trigger on shakeAnimator right after setup.
            shakeAnimatorTrigger   = "win";

            playerStatus.SetActive(false);
            resultUnitList.gameObject.SetActive(false);

            // 使用しないボタンを非表示
            btnNext = transform.Find("Win/ButtnNext").gameObject;
            // The Next and Retry buttons are looked up by path on each setup and hidden, so this
            // screen is left through other means.
            btnNext.gameObject.SetActive(false);
            btnRetry = transform.Find("ButtnRetry").gameObject;
            btnRetry.gameObject.SetActive(false);
            btnData.gameObject.SetActive(false);

            // 報酬表示の兼ね合いで、SliceユニティのScrollRectの制御に干渉しないよう、スクロールの無効化を行う
            resultItemList.parent.gameObject.SetActive(false);
            resultItemLine.SetActive(false);
            rewardScrollRect = transform.Find("Win/ItemList").gameObject.GetComponent<ScrollRect>();
            // Turning off the ScrollRect stops the reward list from scrolling while the boxes are
            // laid out.
            rewardScrollRect.enabled = false;

            // Collects the local player's actor models; actors whose model is not a
            // CharacterBaseModel are left out, so the unit list can be shorter than Actors.
            List<CharacterBaseModel> models = new List<CharacterBaseModel>();
            ConnectBattlePlayer localPlayer = ((ConnectBattleModel)model).localPlayer;
            for (int i = 0; i < localPlayer.Actors.Length; i++)
            {
                // Casting to object first lets the as test work whatever the static type of model
                // is.
                CharacterBaseModel cm = (object)localPlayer.Actors[i].model as CharacterBaseModel;
                if (cm != null)
                {
                    models.Add(cm);
                }
            }

            // ソロ協力バトルなら、合計与ダメ表示
            if (GameManager.GetFeature().IsOpened("solo_connectbattle"))
            {
                ConnectBattleModel cbm = model as ConnectBattleModel;
                // Only solo (not multiplay) connect battles get the damage ranking.
                if (cbm != null && !cbm.IsMultiPlay)
                {
                    Dictionary<CharacterConst.PartyType, AttackValuesTotalize> attackDict =
                        model.GetAttackValues();

                    // Every party's totals get character info before the ranking is created from
                    // them.
                    foreach (var key in attackDict.Keys)
                    {
                        attackDict[key].SetCharacterInfo(model);
                    }

                    if (totalAttackValuesPopup != null)
                    {
                        // true marks the ranking as built for a win; the failed setup passes
                        // false.
                        totalAttackValuesPopup.CreateRanking(attackDict, true);
                    }
                }
            }

            // true lets SetResultCharacters show the MVP badge.
            SetResultCharacters(models,true);
        }
        /// <summary>
        /// 敗北時
        /// </summary>
        /// <param name="_judge"></param>
        protected override void SetUpFailed(BattleConst.Judge _judge)
        {
            failedMenu.SetActive(true);

            // A timeout shows the time-over banner; every other judge shows the plain failed
            // banner.
            if (_judge == BattleConst.Judge.TIMEOUT)
            {
                timeOver.SetActive(true);
            }
            else
            {
                failed.SetActive(true);
            }
            
            shakeAnimatorTrigger = "failed";

            //プレイヤーレベル設定
            if (playerLevel <= 0)
            {
                //更新するので、再表示は不要
                SetPlayerLevel(GameManager.GetPlayer().level);
            }
            else
            {
                //レベルアップするので、再表示する
                SetPlayerLevel(playerLevel);
            }
            SetExpPlayer(playerExp);
            SetExpPlayerGuage(currentPlayerExp, playerExp);
            SetMana(0);

            playerStatus.SetActive(false);
            resultUnitList.gameObject.SetActive(false);

            btnNext = transform.Find("Failed/ButtnNext").gameObject;
            btnNext.gameObject.SetActive(false);
            btnRetry = transform.Find("ButtnRetry").gameObject;
            btnRetry.gameObject.SetActive(false);
            btnData.gameObject.SetActive(false);
            // resultItemList is pointed at the failed menu's scroll content before
            // SetAcquisitionItemsList runs, so reward icons land under the failed panel.
            resultItemList = this.transform.Find("Failed/ItemList/Scroll").transform;
            resultItemList.parent.gameObject.SetActive(false);
            resultItemLine.SetActive(false);

            rewardScrollRect = transform.Find("Failed/ItemList").gameObject.GetComponent<ScrollRect>();
            rewardScrollRect.enabled = false;

            // Unlike the win path, the list is built after its parent has been hidden; it is
            // revealed later by GoToNextStep.
            SetAcquisitionItemsList();

            List<CharacterBaseModel> models = new List<CharacterBaseModel>();
            ConnectBattlePlayer localPlayer = ((ConnectBattleModel)model).localPlayer;
            for (int i = 0; i < localPlayer.Actors.Length; i++)
            {
                CharacterBaseModel cm = (object)localPlayer.Actors[i].model as CharacterBaseModel;
                if (cm != null)
                {
                    models.Add(cm);
                }
            }
            // Starting here makes Show's GoToNextStep call go straight to the player experience
            // animation. The win setup leaves step as it was, so there a starting NONE first only
            // moves on to SHOW_PLAYER_EXP.
            step = STEP.SHOW_PLAYER_EXP;

            // ソロ協力バトルなら、合計与ダメ表示
            if (GameManager.GetFeature().IsOpened("solo_connectbattle"))
            {
                ConnectBattleModel cbm = model as ConnectBattleModel;
                if (cbm != null && !cbm.IsMultiPlay)
                {
                    Dictionary<CharacterConst.PartyType, AttackValuesTotalize> attackDict =
                        model.GetAttackValues();

                    foreach (var key in attackDict.Keys)
                    {
                        attackDict[key].SetCharacterInfo(model);
                    }

                    if (totalAttackValuesPopup != null)
                    {
                        // false marks the ranking as built for a defeat.
                        totalAttackValuesPopup.CreateRanking(attackDict, false);
                    }
                }
            }

            SetResultCharacters(models,false);
        }

        /// <summary>
        /// Creates one ResultUnitUIView per model under resultUnitList, with an experience bar, an
        /// icon and, on a win, the MVP badge.
        /// </summary>
        private void SetResultCharacters(List<CharacterBaseModel> _models, bool _isResultWin)
        {
            foreach (CharacterBaseModel cm in _models)
            {

                // 1体分のUI
                GameObject unit = null;

                // If the prefab from Init is missing, it is loaded again here; if the clone is
                // still null, that unit is skipped.
                if(unitUIView != null)
                {
                    unit = GameObject.Instantiate(unitUIView);
                }
                else
                {
                    unit = GameObject.Instantiate(Resources.Load<GameObject>("UI/ResultUnitUIView"));
                }
                if (unit == null)
                {
                    continue;
                }

                ResultUnitUIView ruiv = unit.GetComponent<ResultUnitUIView>();
                ruiv.transform.SetParent(resultUnitList.transform, false);

                // 次のレベルアップまでの経験値
                int nextLevelExp = Character.GetToNextLevelExp(cm.info.level);
                float gaugeValue = 0.0f;

                //経験値バー
                if (nextLevelExp > 0)
                {
                    // The ratio is capped at 1 so the bar never overflows. For example, 150 of 300
                    // gives 0.5, and 400 of 300 gives 1.0. When nextLevelExp is 0 or less, the bar
                    // stays at 0 and no division takes place.
                    gaugeValue = Mathf.Min((float)cm.info.GetCurrentExp(cm.info.exp, cm.info.level) / (float)nextLevelExp, 1.0f);
                }
                ruiv.SetExpBar(gaugeValue);

                // 汎用キャラアイコン
                CharacterRawIcon.DefineParts defineParts = CharacterRawIcon.DefineParts.BASIC_ICON;

                // キャラが死亡しているなら、キャラアイコン表示にDEFEATを足す
                if (cm.IsDefeat())
                {
                    // The flags are combined with OR, so the icon keeps its basic parts and adds
                    // the defeat look.
                    defineParts |= CharacterRawIcon.DefineParts.DEFEAT;
                }

                CharacterRawIcon icon = CharacterHelper.CreateIcon(cm.info, defineParts);
                // Enlarges the generic icon to fill the unit's icon area.
                icon.ChangeScale(1.4f);
                icon.gameObject.transform.SetParent(ruiv.iconArea, false);
                ruiv.Icon = icon;

                // 取得経験値の表示を初期化
                ruiv.SetExp(0);

                // MVPのバッジを勝利時のみ表示
                if (_isResultWin)
                {
                    // The badge appears only on the unit whose actorId equals mvpActorId; the
                    // others get EnableMvp(false).
                    ruiv.EnableMvp(mvpActorId.Equals(cm.info.connectParameters.actorId));
                }

                // ゲージエフェクト
                ruiv.EnableGaugeEffect(false);
            }
        }

        /// <summary>
        /// アイテムリスト作成
        /// </summary>
        private void SetAcquisitionItemsList()
        {
            // Turns each reward entry into an icon under resultItemList and wraps the first
            // entries in animated treasure boxes for OpenHolyboxes.
            if (items == null)
            {
                return;
            }

            for (int i = 0; i < items.Count; i++)
            {
                // Entries that are not dictionaries are skipped without an icon.
                Dictionary<string, object> dic = items[i] as Dictionary<string, object>;
                if (dic == null)
                {
                    continue;
                }

                // amount, reward_flag, content_type and item_id are read with the indexer, so each
                // entry must carry them; star is optional and defaults to 1. Entries with an
                // amount of 0 or less are not shown.
                int amount = dic["amount"].ToInt();
                if (amount <= 0)
                {
                    continue;
                }

                // 報酬付与フラグ
                int rewardFlag = dic["reward_flag"].ToInt();
                // Only reward flags up to 2 go on; higher flags are dropped here, before any icon
                // is made.
                if (rewardFlag > 2)
                {
                    continue;
                }

                int contentType = dic["content_type"].ToInt();
                int itemId = dic["item_id"].ToInt();
                int star = 1;
                if (dic.ContainsKey("star"))
                {
                    star = dic["star"].ToInt();
                }

                Item item = null;
                ItemIcon itemIcon = null;
                EquipmentIcon equipIcon = null;

                // 装備品は別で表示する
                if (contentType == CommonConst.CONTENT_TYPE_ITEM)
                {
                    item = Item.Create(itemId, amount);
                    itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.AMOUNT_FRAME, NotifyClickedItemIcon);
                    itemIcon.name = "ItemIcon";
                    itemIcon.transform.SetParent(resultItemList, false);
                }
                else if (contentType == CommonConst.CONTENT_TYPE_EQUIPMENT)
                {
                    // The equipment is built only from its id and star count, for display.
                    Equipment equipmentItem = Equipment.Create
                    (
                        new Dictionary<string, object>
                        {
                            {"equipment_id", itemId},
                            {"star", star}
                        }
                    );

                    equipIcon = EquipmentHelper.CreateIcon(equipmentItem, EquipmentIcon.DefineParts.SIMPLE_ICON, _isPopup:false);
                    equipIcon.notifyClicked = NotifyClickedEquipmentIcon;
                    equipIcon.EnableChangeScale(false);
                    // Automatic scaling is turned off so this 0.7 size stays fixed beside the item
                    // icons.
                    equipIcon.ChangeScale(0.7f);

                    equipIcon.transform.SetParent(resultItemList, false);
                }
                else
                {
                    // Token-type rewards open ItemInformationPopup through NotifyClickedTokenIcon
                    // when clicked.
                    itemIcon = ItemHelper.CreateIcon(contentType, itemId, amount, ItemIcon.DefineParts.AMOUNT_FRAME, false, NotifyClickedTokenIcon);
                itemIcon.name = "ItemIcon";
                    itemIcon.transform.SetParent(resultItemList, false);
                }

                // With the solo feature open, only the multiplay marker is added; otherwise the
                // reward-type badge below is used.
                if (GameManager.GetFeature().IsOpened("solo_connectbattle"))
                {
                    if (rewardMultiPlayIcon != null)
                    {
                        // 共通報酬と戦果報酬の報酬には、マルチアイコンを表示
                        if (rewardFlag == 0 || rewardFlag == 1)
                        {
                            GameObject multiIcon = GameObject.Instantiate(rewardMultiPlayIcon);

                            if (multiIcon != null)
                            {
                                if (itemIcon != null)
                                {
                                    multiIcon.transform.SetParent(itemIcon.transform, false);
                                    // Places the marker at the icon's top-left corner, 35 units
                                    // from its center.
                                    multiIcon.transform.localPosition = new Vector3(-35f, 35f, 0f);
                                }
                                else if (equipIcon != null)
                                {
                                    multiIcon.transform.SetParent(equipIcon.transform, false);
                                    multiIcon.transform.localPosition = new Vector3(-35f, 35f, 0f);
                                }
                                // 報酬タイプの表示が出来ないので、マルチアイコンは破棄
                                else
                                {
                                    GameObject.Destroy(multiIcon);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reward-type badge chosen by flag, used when the solo feature is closed.
                    GameObject rewardType = GameObject.Instantiate(rewardTypeUIView);

                    if (rewardType != null)
                    {
                        RewardTypeUIView rtuiv = rewardType.GetComponent<RewardTypeUIView>();

                        // Negative flags fall back to slot 0.
                        if (rewardFlag < 0 || rewardFlag > 2)
                        {
                            rewardFlag = 0;
                        }

                        // The count check keeps a short sprite list from being indexed out of
                        // range.
                        if (rewardTypeSprites.Count > rewardFlag && rewardTypeSprites[rewardFlag] != null)
                        {
                            rtuiv.SetRewardTypeImage(rewardTypeSprites[rewardFlag]);
                        }

                        if (itemIcon != null)
                        {
                            rewardType.transform.SetParent(itemIcon.transform, false);
                            rewardType.transform.localPosition = new Vector3(0f, 40f, 0f);
                        }
                        else if (equipIcon != null)
                        {
                            rewardType.transform.SetParent(equipIcon.transform, false);
                            // 装備アイテムのアイコンサイズが小さいので、大きめにスケ－ル設定
                            rewardType.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                            // Raised higher than the 40-unit offset used for items, to match the
                            // enlarged badge.
                            rewardType.transform.localPosition = new Vector3(0f, 56f, 0f);
                        }
                        // アイテムのアイコン等なければリスト外なので破棄
                        else
                        {
                            GameObject.Destroy(rewardType);
                        }
                    }

                }

                // 先頭8個までは宝箱に入れて表示する
                if (i <= 7)
                {
                    // i counts every entry, including ones skipped by the continues above, so
                    // boxes go to entries at list positions 0 through 7. The icon moves into the
                    // box's "Item" child, and the box itself then takes the icon's place in
                    // resultItemList.
                    GameObject obj = GameObject.Instantiate(resultHolyBox);
                    if (itemIcon != null)
                    {
                        itemIcon.transform.SetParent(obj.transform.Find("Item").transform, false);
                    }
                    else
                    {
                        equipIcon.transform.SetParent(obj.transform.Find("Item").transform, false);
                    }
                    // Each box's Animator is collected so OpenHolyboxes can play their opening
                    // animation.
                    resultHolyboxAnimators.Add(obj.GetComponent<Animator>());
                    obj.transform.SetParent(resultItemList, false);
                }
            }
        }

        /// <summary>
        /// Click handler for token icons: the popup is queued through PopupManager, placed under
        /// the popup root, filled from the clicked icon and returned as a GameObject.
        /// </summary>
        private void NotifyClickedTokenIcon(ItemIcon _icon)
        {
            // The root is looked up at click time, so "UIRoot/UIPopupRoot" must exist when the
            // icon is clicked.
            Transform UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;

            PopupManager.Instance.AddImmediately(() =>
            {
                ItemInformationPopup popup = ItemInformationPopup.Show(570f, 620f);
                popup.transform.SetParent(UIRoot.transform, false);
                popup.SetContents(_icon.item, _icon.contents);

                // 選択した時に音
                SoundPlayer.Instance.PlayButtonOK();

                return popup.gameObject;
            });
        }

        //ポップアップ
        public override void Show ()
        {
            // judge decides which setup runs; anything other than WIN goes to the failed setup.
            if (judge == BattleConst.Judge.WIN)
            {
                SetUpWin();
            }
            else
            {
                SetUpFailed(judge);
            }

            this.gameObject.SetActive(true);

            // The trigger was set by the setup that just ran.
            shakeAnimator.SetTrigger(shakeAnimatorTrigger);

            // Starts the step sequence; later steps run when GoToNextStep is called again.
            GoToNextStep();
        }
        /// <summary>
        /// Opens the damage ranking in solo connect battles and returns early; in every other case
        /// it opens the room player popup.
        /// </summary>
        protected override void ShowBattleData()
        {
            SoundPlayer.Instance.PlayButtonOK();

            bool _isOpen = false;

            if (GameManager.GetFeature().IsOpened("solo_connectbattle"))
            {
                ConnectBattleModel cbm = model as ConnectBattleModel;
                if (cbm != null && !cbm.IsMultiPlay && totalAttackValuesPopup != null)
                {
                    totalAttackValuesPopup.Open();
                    _isOpen = true;
                }
            }

            if (_isOpen)
            {
                return;
            }

            // Uses the server values from SetServerInformation; the close callback does nothing.
            ConnectBattlePlayerPopup.Show
            (
                    serverId,
                    roomId,
                    roomCreatedAt,
                    5506,
                    GameObject.Find("UIRoot/UIPopupRoot").transform,
                    () =>
                    {
                    }
            );
        }

        /// <summary>
        /// Waits 0.3 seconds before advancing, so each character-level step has a short pause.
        /// </summary>
        public IEnumerator ShowCharacter ()
        {
            yield return new WaitForSeconds(0.3f);
            GoToNextStep();
        }

        /// <summary>
        /// Each call moves step forward one state and starts that state's display. The order is
        /// NONE, SHOW_PLAYER_EXP, SHOW_RESULT, SHOW_CHARACTERS, SHOW_CHARACTERS_LEVELUP, then
        /// SHOW_ITEMS.
        /// </summary>
        protected override void GoToNextStep()
        {
            switch (step)
            {
                case STEP.NONE:
                    step = STEP.SHOW_PLAYER_EXP;
                    break;
                case STEP.SHOW_PLAYER_EXP:
                    playerStatus.SetActive(true);
                    step = STEP.SHOW_RESULT;
                    // step is already SHOW_RESULT when the animation starts, so the next advance
                    // handles the level-up check.
                    StartCoroutine(PlayerExpAnimation());

                    break;
                case STEP.SHOW_RESULT:
                    step = STEP.SHOW_CHARACTERS;
                    //レベルアップ画面遷移
                    if (resultPlayerExp.text.ToInt() > 0)
                    {
                        if (sceneMain != null)
                        {
                            // The level-up check runs only when the shown earned experience is
                            // above 0 and a sceneMain exists.
                            isLevelUp = sceneMain.CheckAndShowPlayerLevelup();
                        }
                    }
                    break;
                case STEP.SHOW_CHARACTERS:
                    step = STEP.SHOW_CHARACTERS_LEVELUP;
                    StartCoroutine(ShowCharacter());
                    break;
                case STEP.SHOW_CHARACTERS_LEVELUP:
                    // Reveals the reward list hidden during setup and starts opening the boxes.
                    resultItemList.parent.gameObject.SetActive(true);
                    resultItemLine.SetActive(true);
                    step = STEP.SHOW_ITEMS;
                    StartCoroutine(OpenHolyboxes());
                    break;
                case STEP.SHOW_RESULT_EMERGENCY_CUTIN:
                    // step is left unchanged here, so repeated calls in this state start the
                    // cut-in again.
                    StartCoroutine(OpenEmergencyCutin());
                    break;
                default:
                    // Every other state, including SHOW_ITEMS, resets to NONE, which is what
                    // StepComplete checks.
                    step = STEP.NONE;
                    break;
            }
        }

        /// <summary>
        /// Reports true once GoToNextStep has wrapped step back to NONE.
        /// </summary>
        public bool StepComplete()
        {
            return (step == STEP.NONE);
        }
    }
}
