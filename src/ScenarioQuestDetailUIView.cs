/*
 * Builds the detail panel for one scenario quest from a QuestMap.QuestInformation and a sprite
 * dictionary supplied by the caller, and starts that quest through party formation.
 * SetupDetailScenarioQuest first clears the icons left by an earlier call. It then picks a
 * large-quest layout (clear reward icon, sub-mission list and stars) or a small-quest layout, with
 * frame sizes that depend on assetBundleVersion. QuestStart reads the questInformation and
 * questMaps stored during setup, so setup must run first. The stamina and chance overrides are
 * empty and replace the base class header updates with nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Saga
{
    /**
 * シナリオクエストの詳細画面.
 */
    public class ScenarioQuestDetailUIView : QuestDetailUIView
    {
        // UIパート定義.
        [SerializeField]
        private RectTransform detail;

        [SerializeField]
        private GameObject goClearDetail;

        [SerializeField]
        private GameObject goClearRewardIcon;

        [SerializeField]
        private GameObject goMissionDetail;

        [SerializeField]
        private GameObject goMissionContents;

        [SerializeField]
        private GameObject goMissionList;

        [SerializeField]
        private GameObject goBaseLine;

        /// <summary>
        /// Selects between two layouts. A value of 2 or more moves and resizes the detail rect and
        /// toggles goBaseLine. A lower value, including the default 1, only changes the detail
        /// width and keeps its height and position.
        /// </summary>
        [SerializeField]
        private int assetBundleVersion = 1;

        /// <summary>
        /// リセット.
        /// </summary>
        protected override void Reset()
        {
            // Icons created by the previous setup are destroyed here so that repeated setups do
            // not stack rewards or missions. Unity's Destroy takes effect at the end of the frame,
            // so the old children are still present while the new ones are added in the same
            // frame.
            base.Reset();
            foreach (Transform item in goMissionList.transform)
            {
                Destroy(item.gameObject);
            }
            foreach (Transform item in goClearRewardIcon.transform)
            {
                Destroy(item.gameObject);
            }
        }
        /// <summary>
        ///   詳細画面のセットアップ.
        /// </summary>
        public void SetupDetailScenarioQuest(QuestMap.QuestInformation _questInformation, Dictionary<string, Sprite> _scenarioQuestResourceSprites)

        {
            // Must run before anything is added to goMissionList or goClearRewardIcon, or the
            // previous quest's icons would stay next to the new ones.
            Reset();
            questInformation = _questInformation;

            // Cached for QuestStart (module and event ids) and for choosing the difficulty sprite
            // below.
            questMaps = questInformation.questMap.questMaps;

            // Scenario quests show no remaining-chance counter, so both the label and the value
            // are hidden for every quest.
            chancesLeftLabelText.gameObject.SetActive(false);
            chancesLeftText.gameObject.SetActive(false);

            // 敵専用の入手可能アイテムかどうかを見る.
            PlacementEnemiesIcon(questInformation.GetEnemies());
            // アイテム.
            PlacementItemsIcon(questInformation.GetItems());

            // Large quests show the clear reward, the sub-missions and the stars. Small quests
            // hide all three and use a smaller frame.
            if (questInformation.large)
            {
                //大クエスト
                goClearDetail.SetActive(true);
                goMissionDetail.SetActive(true);
                star.gameObject.SetActive(true);
                // With version 2 or later the frame becomes 1190x620 and the detail rect is placed
                // at (640, -50) with size 520x544.
                if (assetBundleVersion >= 2)
                {
                    rectFrame.sizeDelta = new Vector2(1190, 620);
                    rectFrame.localPosition = new Vector2(rectFrame.localPosition.x, -20);
                    detail.anchoredPosition = new Vector2(640, -50);
                    detail.sizeDelta = new Vector2(520, 544);
                    goBaseLine.SetActive(true);
                }
                else
                {
                    // Older layout: same frame size, but only the detail width changes to 580 and
                    // its height is kept.
                    rectFrame.sizeDelta = new Vector2(1190, 620);
                    rectFrame.localPosition = new Vector2(rectFrame.localPosition.x, -20);
                    detail.sizeDelta = new Vector2(580, detail.sizeDelta.y);
                }

                //報酬アイテムの作成
                if (questInformation.fullCompReward != null)
                {
                    // Only the ITEM, TOKEN, STONE, COIN and MATERIAL cases assign tmpReward.
                    // Character, equipment and EXP icons are parented directly and skip the scale
                    // and amount step below.
                    ItemIcon tmpReward = null;
                    QuestMap.RewardItem rewardItem = questInformation.fullCompReward;
                    // ContentType is cast to the enum. A value that matches no case produces no
                    // reward icon.
                    switch ((QuestConstants.QuestRewardType)rewardItem.ContentType)
                    {
                        case QuestConstants.QuestRewardType.CHARACTER:
                            Character tmpChara = Character.Create(new Dictionary<string, object>()
                                                {
                                                        { "character_id", rewardItem.ContentId }
                                                        ,{ "star", rewardItem.ContentStar }
                                                    });
                            CharacterRawIcon rewardIconC = CharacterHelper.CreateIcon(tmpChara, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
                            rewardIconC.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.EQUIPMENT:
                            Equipment tmpEquip = Equipment.Create(new Dictionary<string, object>()
                                                {
                                                        { "equipment_id", rewardItem.ContentId }
                                                        ,{ "equipment_type", rewardItem.EquipmentType }
                                                        ,{ "star", rewardItem.ContentStar }
                        }, null);
                            EquipmentIcon rewardIconE = EquipmentHelper.CreateIcon(tmpEquip, EquipmentIcon.DefineParts.SIMPLE_ICON, NotifyClickedEquipmentIcon, false);

                            rewardIconE.transform.SetParent(goClearRewardIcon.transform, false);
                            // The equipment icon is forced to 100x100 after parenting.
                            rewardIconE.ChangeSize(new Vector2(100.0f, 100.0f));
                            break;
                        case QuestConstants.QuestRewardType.ITEM:
                            Item tmpItem = Item.Create(rewardItem.ContentId, rewardItem.ContentAmount);
                            tmpReward = ItemHelper.CreateIcon(tmpItem, ItemIcon.DefineParts.AMOUNT_FRAME);
                            tmpReward.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.TOKEN:
                            tmpReward = ItemHelper.CreateIcon(ItemConstants.ItemType.TOKEN, rewardItem.ContentId, rewardItem.ContentAmount, ItemIcon.DefineParts.FRAME, false, NotifyClickedTokenIcon);
                            tmpReward.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.STONE:
                            // STONE, COIN and MATERIAL pass 0 as the content id. Only the amount
                            // from the reward is used.
                            tmpReward = ItemHelper.CreateIcon(ItemConstants.ItemType.STONE, 0, rewardItem.ContentAmount, ItemIcon.DefineParts.FRAME);
                            tmpReward.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.COIN:
                            tmpReward = ItemHelper.CreateIcon(ItemConstants.ItemType.COIN, 0, rewardItem.ContentAmount, ItemIcon.DefineParts.FRAME);
                            tmpReward.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.MATERIAL:
                            tmpReward = ItemHelper.CreateIcon(ItemConstants.ItemType.MATERIAL, 0, rewardItem.ContentAmount, ItemIcon.DefineParts.FRAME);
                            tmpReward.transform.SetParent(goClearRewardIcon.transform, false);
                            break;
                        case QuestConstants.QuestRewardType.EXP:
                            // The EXP icon prefab is loaded from Resources and instantiated. It is
                            // attached to the reward container only if it carries an
                            // AchievementExpIcon component.
                            GameObject objExpIcon = Resources.Load<GameObject>("UI/Common/ExpIcon");
                            GameObject goExpIcon = GameObject.Instantiate(objExpIcon);
                            AchievementExpIcon expIcon = goExpIcon.GetComponent<AchievementExpIcon>();
                            if (expIcon != null)
                            {
                                expIcon.Initialize(rewardItem.ContentAmount, AchievementExpIcon.DefineParts.FRAME);
                                expIcon.transform.SetParent(goClearRewardIcon.transform, false);
                            }
                            break;
                    }

                    if (tmpReward != null)
                    {
                        tmpReward.ChangeScale(new Vector3(1, 1, 1));
                        // The count is written only for amounts above 1. For example, amount 5
                        // shows "5" and amount 1 sets no amount text here.
                        if (rewardItem.ContentAmount > 1)
                        {
                            tmpReward.SetAmountText(rewardItem.ContentAmount);
                        }
                    }
                }

                // The difficulty is formatted to two digits. For example, difficulty 3 gives
                // "img_sq_result_03". If the dictionary lacks that key, the name falls back to
                // "img_sq_result_01".
                string spriteName = string.Format("img_sq_result_{0:d2}", questMaps.scenarioQuestDifficulty);
                //とりあえずこれでしか存在しない
                if(_scenarioQuestResourceSprites != null && !_scenarioQuestResourceSprites.ContainsKey(spriteName))
                {
                    spriteName = "img_sq_result_01";
                }

                // With a null dictionary the clear sprite is null. Otherwise the indexer throws
                // KeyNotFoundException if even the fallback name is absent, so a non-null
                // dictionary must contain "img_sq_result_01" whenever the difficulty-specific key
                // is missing.
                Sprite clearSprite = _scenarioQuestResourceSprites != null ? _scenarioQuestResourceSprites[spriteName] : null;
                //ミッションクリアアイコン
                if (questInformation.subMissionInfos != null)
                {
                    // Entry i of subMissionInfos also drives ClearStars[i], so ClearStars must
                    // have at least as many entries as there are sub-missions.
                    for (int i = 0; i < questInformation.subMissionInfos.Count; i++)
                    {
                        QuestMap.SubMissionInfo info = questInformation.subMissionInfos[i];
                        // goMissionContents is a template that is cloned for each mission. The
                        // template must have children named "Text" and "Check".
                        GameObject objMissionContents = GameObject.Instantiate(goMissionContents);
                        Text missionText = objMissionContents.transform.FindChild("Text").GetComponent<Text>();
                        // The localization key is "mission_" followed by the sub-mission id,
                        // looked up in the scenario_quest_submission_data table.
                        missionText.text = I18n.Instance.t(string.Format("mission_{0}",info.id), "scenario_quest_submission_data");
                        Image missionClear = objMissionContents.transform.FindChild("Check").GetComponent<Image>();
                        missionClear.sprite = clearSprite;
                        missionClear.gameObject.SetActive(info.isClear);
                        objMissionContents.transform.SetParent(goMissionList.transform, false);
                        objMissionContents.SetActive(true);

                        // The star uses the same clear sprite as the check mark and is shown only
                        // for cleared missions.
                        ClearStars[i].SetActive(info.isClear);
                        Image starImage = ClearStars[i].GetComponent<Image>();
                        starImage.sprite = clearSprite;
                    }
                }
            }
            else
            {
                //小クエスト
                star.gameObject.SetActive(false);
                goClearDetail.SetActive(false);
                goMissionDetail.SetActive(false);
                if (assetBundleVersion >= 2)
                {
                    // With version 2 or later the small frame is 1020x530 and the detail rect sits
                    // at (30, -50) with size 760x444. The older layout uses a 1020x440 frame and
                    // changes only the detail width.
                    rectFrame.sizeDelta = new Vector2(1020, 530);
                    rectFrame.localPosition = new Vector2(rectFrame.localPosition.x, -20);
                    detail.anchoredPosition = new Vector2(30, -50);
                    detail.sizeDelta = new Vector2(760, 444);
                    goBaseLine.SetActive(false);
                }
                else
                {
                    rectFrame.sizeDelta = new Vector2(1020, 440);
                    rectFrame.localPosition = new Vector2(rectFrame.localPosition.x, -20);
                    detail.sizeDelta = new Vector2(760, detail.sizeDelta.y);
                }
            }

            // The title and stamina cost are set for both quest sizes after the layout branch.
            titleText.text = I18n.Instance.t("title_" + questInformation.questId, "scenario_quest_data");
            staminaText.text = questInformation.spendStamina.ToString();

            // Only large quests get a detail message, looked up as "detail_" plus the quest id in
            // the i18nName table. Small quests clear the text.
            string detailMessage = (questInformation.large) ? I18n.Instance.t("detail_" + questInformation.questId, i18nName) : string.Empty;
            detailText.text = detailMessage;
        }

        /// <summary>
        /// クエスト開始.
        /// </summary>
        public override void QuestStart()
        {
            // The button sound plays before any check, so every press is heard even when the start
            // is refused.
            SoundPlayer.Instance.PlayButtonOK();
            // クエスト解放条件が一致しない場合、エラー表示.
            if (!ready)
            {
                MessageBox.Show(I18n.Instance.t("cannot_play_by_max_count", string.Empty));
                return;
            }

            // スタミナが足りるかチェック.
            if (questInformation.spendStamina > GameManager.GetPlayer().stamina)
            {
                // 足りない.
                RecommendPopup recPopup = RecommendPopup.Show(600, 350);
                recPopup.SetContents(RecommendPopup.Type.STAMINA_NOT_ENOUGH);
                recPopup.SetTransformParent(transformUIRoot);
            }
            else
            {
                // The module id is stored as "type" for the PARTY scene before the formation
                // opens, so it is available when that scene reads its data.
                SceneManager.Instance.StoreSceneData(
                    SceneManager.SceneId.PARTY,
                    new Dictionary<string, object>{
                            { "type", questMaps.scenarioQuestModuleId},
                        }
                );

                // The cancel callback reactivates the map and the detail panel, which are hidden
                // right after Open returns.
                partyFormation.Open(
                    delegate
                    {
                        // キャンセル時はマップに戻す.
                        questMap.SetActive(true);
                        questDetail.SetActive(true);
                    },
                    I18n.Instance.t("title_" + questInformation.questId, "scenario_quest_data"),
                    false,
                    questMaps.scenarioQuestEventId
                );
                questMap.SetActive(false);
                questDetail.SetActive(false);
            }
        }

        /// <summary>
        /// The four overrides below are empty, so stamina and chance changes never update this
        /// screen's header.
        /// </summary>
        public override void ChangeStamina(int _param)
        {
            // 挑戦回数のみのUI表示の場合は頭部表示しません.
        }
        /// <summary>
        /// スタミナ最大値.
        /// </summary>
        public override void ChangeStaminaMax(int _param)
        {
            // 挑戦回数のみのUI表示の場合は頭部表示しません.
        }
        /// <summary>
        /// 挑戦回数の取得.
        /// </summary>
        protected override void UpdateRaidAndChanceNum()
        {
            // 挑戦回数のみのUI表示の場合は頭部表示しません.
        }
        /// <summary>
        /// スタミナ以外での周回数の表示.
        /// </summary>
        protected override void ChangeRaidSeveralTimesText()
        {
            // 挑戦回数のみのUI表示の場合は頭部表示しません.
        }

    }
}
