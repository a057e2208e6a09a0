/*
 * Runs the end-of-battle result screen as a chain of steps held in the step field. Init caches
 * child objects by fixed paths and SetUp stores the judge and scene, then Show calls GoToNextStep
 * from STEP.NONE. Each case of GoToNextStep sets the next step and then does its work: it fills
 * and reveals part of the screen, starts a coroutine, or opens a popup whose callback calls
 * GoToNextStep again. The win and failed setups fill player exp, rewards and character rows ahead
 * of the animations that reveal them. Update drives the per-character exp gauges during
 * SHOW_CHARACTERS and advances once every gauge has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.UI;
using Saga.Tutorials;

namespace Saga
{

	/// <summary>
	/// Dispose drops the model and destroys the spawned item and unit rows, but leaves this
	/// component and its other cached references in place.
	/// </summary>
	public class BattleResultUIView : MonoBehaviour, System.IDisposable
	{
		/// <summary>
		/// Asset path of a tab-separated tips table that ShowResultTips parses; every line needs at
		/// least three fields.
		/// </summary>
		private const string RESULT_FILE_TIPS = "Localized/global/Masters/result_tips";
		/// <summary>
		/// GoToNextStep never increments these values: each case assigns its successor explicitly,
		/// so the numeric order here only mirrors the usual sequence. SHOW_ITEMS has no case of its
		/// own; it is left by OpenHolyboxes assigning a new step before it advances.
		/// </summary>
		public enum STEP : int
		{
			NONE = 0,

			SHOW_GRAND_ARENA_RESULT,

			SHOW_RESULT,
			SHOW_SCENARIO_SUB_MISSION_COMP,
			SHOW_SCENARIO_MAP_CLEAR,
			SHOW_SCENARIO_SUB_MISSION_FULL_COMP,
			SHOW_PLAYER_EXP,
			SHOW_CHARACTERS,
			SHOW_CHARACTERS_LEVELUP,
			SHOW_ITEMS,
			SHOW_RESULT_EMERGENCY_CUTIN,

			/// <summary>
			/// SHOW_END falls into the default case, which resets step to NONE; a later
			/// GoToNextStep would then start the sequence again from the top.
			/// </summary>
			SHOW_END = 9999,
		}
		protected SceneMainBase sceneMain;

		protected GameObject winMenu;
		protected GameObject failedMenu;

		protected GameObject resultStatus;
		protected GameObject failed;
		protected GameObject timeOver;
		protected GameObject resultUnitList;

		protected GameObject	playerStatus;
		protected Text			resultPlayerLevel;
		protected Text			resultPlayerExp;
		protected Slider		resultPlayerExpGuage;
		protected Text			resultMana;

		protected Transform		resultItemList;
		protected GameObject	resultItemLine;

		/// <summary>
		/// Root object of the three stars or gems picked by SetStarGameObjects; shown only when the
		/// model reports a star result.
		/// </summary>
		protected GameObject	stars;
		protected GameObject	victory;
		protected GameObject	btnData;
		protected GameObject	btnNext;
		protected GameObject	btnRetry;
		protected GameObject	tips;
		protected Image			tipsImage;
		protected StyledText	tipsText;
		protected GameObject	tipsButton;
		protected StyledText	tipsButtonText;
		/// <summary>
		/// Animator on this object, fired by StartShakeProcess with shakeAnimatorTrigger and
		/// switched off by CheckStarNumFromAnimation.
		/// </summary>
		protected Animator		shakeAnimator;

		protected BattleModel model;

		/// <summary>
		/// Holds exactly three entries, index 0 to 2, filled by SetStarGameObjects; SetUpWin
		/// indexes it by star number or by scenario submission position.
		/// </summary>
		protected List<GameObject> star = new List<GameObject>();

		/// <summary>
		/// Set to "star", "win" or "failed" by the setups, or to null for a scenario win with no
		/// cleared submission. Null skips the shake entirely; null or "failed" also makes
		/// GoToNextStep continue at once instead of waiting for CheckStarNumFromAnimation.
		/// </summary>
		protected string shakeAnimatorTrigger = string.Empty;

		/// <summary>
		/// Number of stars earned: taken from the model, or counted from cleared submissions in a
		/// scenario quest; CheckStarNumFromAnimation and StartShakeProcess compare against it.
		/// </summary>
		private int resultStar = 0;

		/// <summary>
		/// Level shown when the exp gauge starts; PlayerExpAnimation raises it by one each time the
		/// gauge wraps.
		/// </summary>
		protected int playerLevel = 1;
		/// <summary>
		/// Set in the SHOW_RESULT step from sceneMain.CheckAndShowPlayerLevelup, only when some
		/// player exp was gained and a scene was given.
		/// </summary>
		public bool isLevelUp { get; protected set; }

		protected BattleConst.Judge judge;

		/// <summary>
		/// Shared cursor for GoToNextStep, UpdateResultExpGauge and the coroutines; each reads it
		/// to decide what happens next.
		/// </summary>
		private STEP _step;
		public STEP step
		{
			get { return _step; }
			set { _step = value; }
		}

		protected GameObject levelUpCharacter;
		/// <summary>
		/// Must be assigned in the inspector, because Init dereferences it without a null check.
		/// </summary>
		[SerializeField] private LevelUpCharacterUIView levelUpCharacterUIView;

		protected GameObject blockingUI;
		public TotalAttackValuesPopup totalAttackValuesPopup;

		protected ScrollRect rewardScrollRect;

		private bool isInitedAdditionalPrefab;
		public bool IsInitedAdditionalPrefab
		{
			get { return isInitedAdditionalPrefab; }
		}

		/// <summary>
		/// Animates one character's exp bar across any number of level-ups. rate is the fill inside
		/// the current level (0 to 1), upLevelNum counts level-ups still to show, and toRate is the
		/// fill to stop at in the final level.
		/// </summary>
		private class ResultExpGaugeAnimation
		{
			public int upLevelNum;
			public int currentLevel;
			public float toRate;
			public float rate;

			public bool isMax;

			public ResultUnitUIView uiView;

			public CharacterRawIcon icon;

			public ResultExpGaugeAnimation()
			{
				end = false;
			}

			public bool end { get; private set; }

			private float _gaugeSpeed;
			/// <summary>
			/// Levels per second needed to cover the whole distance in 0.75 s. Example: upLevelNum
			/// 2, rate 0.5, toRate 0.25 gives (2 + 0.25 - 0.5) / 0.75 ≈ 2.33. It is cached on first
			/// use, so later decrements of upLevelNum do not change the speed.
			/// </summary>
			private float gaugeSpeed
			{
				get
				{
					if (_gaugeSpeed == 0f)
					{
						_gaugeSpeed = ((float)upLevelNum + toRate - rate) / 0.75f;	// 0.75f: anim Time.
					}
					return _gaugeSpeed;
				}
			}

			/// <summary>
			/// Called once per frame from UpdateResultExpGauge until end is true. A character at
			/// max level jumps straight to its final level. Otherwise the bar stops at toRate after
			/// the last level-up, or wraps at 1 and shows a level-up. Example: rate 0.5, speed 2.33
			/// and a 0.25 s frame give 1.08, which wraps to 0.08 with one level-up fewer left.
			/// </summary>
			public void update()
			{
				uiView.EnableGaugeEffect(true);
				rate += Time.deltaTime * gaugeSpeed;

				if (isMax)
				{
					icon.dummyLevel = currentLevel + upLevelNum;
					icon.SetImages(CharacterRawIcon.DefineParts.LEVEL);
					upLevelNum = 0;
					end = true;
				}
				else if (upLevelNum == 0 && rate >= toRate)
				{
					rate = toRate;
					end = true;
				}
				else if (rate >= 1f)
				{
					// Keeping the overshoot instead of resetting to zero keeps the visible speed
					// steady across the wrap.
					rate = rate % 1f;
					icon.dummyLevel = ++currentLevel;

					uiView.SetLevel(icon.dummyLevel);
					uiView.ShowLevelUp();
					upLevelNum = upLevelNum - 1;

					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE01);
				}
				// The bar is written on every call, including the one that sets end, so the final
				// fill is drawn.
				uiView.SetExpBar(rate);
			}
		}

		/// <summary>
		/// Filled by SetResultCharacters, one entry per own character; entries are removed once
		/// finished, and an empty list lets the step advance.
		/// </summary>
		private List<ResultExpGaugeAnimation> resultExpGaugeAnimations = new List<ResultExpGaugeAnimation>();

		/// <summary>
		/// One parsed line of the tips table: a text id, an image resource id and a scheme for the
		/// optional button.
		/// </summary>
		private class ResultTips
		{
			public ResultTips(int _textId, int _resourceId, string _schema)
			{
				textId = _textId;
				resourceId = _resourceId;
				urlSchema = _schema;
			}

			public int textId { get; private set; }
			public int resourceId { get; private set; }
			public string urlSchema { get; private set; }
		}

		/// <summary>
		/// Animators of the holybox wrappers, in the order the rewards were added; OpenHolyboxes
		/// triggers them one by one.
		/// </summary>
		protected List<Animator> resultHolyboxAnimators = new List<Animator>();


		/// <summary>
		/// Init.
		/// </summary>
		public virtual void Init(BattleModel _model)
		{
			// Must run before Show, SetUp or any setup method. Required children are looked up by
			// fixed paths, and a missing one makes the .gameObject access throw. Only Tips and its
			// text children, BtnRetry and TotalAttackValuesPopup are checked for null.
			winMenu = transform.Find("Win").gameObject;
			failedMenu = transform.Find("Failed").gameObject;

			resultStatus = transform.Find("Status").gameObject;
			failed = transform.Find("Failed/Failed").gameObject;
			timeOver = transform.Find("Failed/Timeover").gameObject;
			resultUnitList = transform.Find("UnitList").gameObject;

			// playerStatus and resultStatus point at the same "Status" object: one is shown and
			// hidden per step, the other is used as a parent and position anchor.
			playerStatus = transform.Find("Status").gameObject;
			resultPlayerLevel = transform.Find("Status/Lv").gameObject.GetComponent<Text>();
			resultPlayerExp = transform.Find("Status/Exp").gameObject.GetComponent<Text>();
			resultPlayerExpGuage = transform.Find("Status/ExpGuage").gameObject.GetComponent<Slider>();
			resultMana = transform.Find("Status/Mana").gameObject.GetComponent<Text>();

			// Cached here because the event-score load callback shifts this rect; SetUpWin looks
			// it up again.
			rewardScrollRect = transform.Find("Win/ItemList").gameObject.GetComponent<ScrollRect>();

			resultItemList = transform.Find("Win/ItemList/Scroll").transform;
			resultItemLine = transform.Find("Win/LineReward").gameObject;

			// The tips block is optional; when it is missing, tips stays null and ShowResultTips
			// and OpenHolyboxes skip it.
			Transform tipsTransform = transform.Find("Failed/Tips");
			if (tipsTransform != null)
			{
				tips = tipsTransform.gameObject;
				tipsImage = transform.Find("Failed/Tips/ImgTips").gameObject.GetComponent<Image>();
				Transform textTransform = transform.Find("Failed/Tips/TxtTips");
				if (textTransform != null)
				{
					tipsText = textTransform.gameObject.GetComponent<StyledText>();
				}
				tipsButton = transform.Find("Failed/Tips/BtnTips").gameObject;
				textTransform = transform.Find("Failed/Tips/BtnTips/Text");
				if (textTransform != null)
				{
					tipsButtonText = textTransform.gameObject.GetComponent<StyledText>();
				}
			}

			btnData = transform.Find("BtnData").gameObject;
			if (transform.Find("BtnRetry") != null)
			{
				btnRetry = transform.Find("BtnRetry").gameObject;
			}

			// Has to follow the winMenu lookup, since the scenario gem prefab is parented under
			// winMenu, and has to precede stars.SetActive below, which needs the root it assigns.
			SetStarGameObjects(_model);
			// Starts an asynchronous load; its callback reads the field model, which is only
			// assigned at the end of this method.
			SetResultEventScore(_model);

			victory = transform.Find("Win/Victory").gameObject;
			shakeAnimator = transform.GetComponent<Animator>();

			// Opens the single attack-value popup; grand arena parties get their own per-party
			// buttons in SetResultParty.
			transform.Find("BtnData").GetComponent<Button>().onClick.AddListener(() => { ShowBattleData(); });
			Transform popupTransform = transform.Find("TotalAttackValuesPopup");
			if (popupTransform != null)
			{
				totalAttackValuesPopup = popupTransform.gameObject.GetComponent<TotalAttackValuesPopup>();
			}

			levelUpCharacter = levelUpCharacterUIView.gameObject;
			levelUpCharacterUIView.Initialize();

			blockingUI = transform.Find("BlockingUI").gameObject;

			// Everything starts hidden; later steps and setups reveal each part in turn.
			winMenu.SetActive(false);
			failedMenu.SetActive(false);
			failed.SetActive(false);
			timeOver.SetActive(false);

			stars.SetActive(false);
			victory.SetActive(false);
			blockingUI.SetActive(false);

			if (tips != null)
			{
				tips.SetActive(false);
				if (tipsButton != null)
				{
					tipsButton.SetActive(false);
				}
			}

			playerStatus.SetActive(false);
			btnData.SetActive(false);
			if (btnRetry != null)
			{
				btnRetry.SetActive(false);
			}

			model = _model;
			isLevelUp = false;
		}

		/// <summary>
		/// Chooses which three objects act as stars. A scenario quest with end data uses the gem
		/// prefab, placed under Win as a clone named "Dias(Clone)". Any other battle expects a
		/// prebuilt Win/Stars holding star0 to star2.
		/// </summary>
		private void SetStarGameObjects(BattleModel _model)
		{
			string starRootName = null;
			string starPrefix = null;
			if (_model.IsScenarioQuest() && _model.scenarioQuestEndData != null)
			{
				// シナリオハードの★を生成
				ResultDiaEffect resultDiaEffect = _model.scenarioResult.WinDiaPrefab.GetComponent<ResultDiaEffect>();
				resultDiaEffect.Initialize(_model.scenarioQuestEndData.Difficulty, _model.scenarioResult.ScenarioQuestAtlas);
				_model.scenarioResult.WinDiaPrefab.transform.SetParent(winMenu.transform, false);

				starRootName = "Win/Dias(Clone)";
				starPrefix = "Win/Dias(Clone)/gem_base_";
			}
			else
			{
				// ★は付いている前提で行く
				starRootName = "Win/Stars";
				starPrefix = "Win/Stars/star";
			}

			//	★の数は0～3の4つ。消す必要はない
			for (int i = 0; i <= 2; ++i)
			{
				// Both layouts must provide children suffixed 0, 1 and 2; a missing one throws on
				// .gameObject.
				star.Add(transform.Find(starPrefix + i).gameObject);
			}
			stars = transform.Find(starRootName).gameObject;
		}

		/// <summary>
		/// Adds an event score banner only when the model carries an event score. The prefab path
		/// embeds eventSummaryId.
		/// </summary>
		private void SetResultEventScore(BattleModel _model)
		{
			if (_model.resultEventScore == null)
			{
				return;
			}

			string prefabPath = string.Format("Additional/Event/Battle/ResultEventScore_{0}", _model.resultEventScore.eventSummaryId);
			Singleton<ResourceManager>.Instance.GetAssetBundle(prefabPath, AssetType.COMMON, true,
				(asset) =>
				{
					GameObject prefab = Singleton<ResourceManager>.Instance.Fetch(prefabPath) as GameObject;
					if (prefab != null)
					{
						GameObject go = GameObject.Instantiate(prefab) as GameObject;
						if (go != null && resultStatus != null)
						{
							I18nText text = go.GetComponent<I18nText>();
							if (text != null)
							{
								// The prefab text is used as a format string: {0} becomes the
								// score and {1} the total.
								text.text = string.Format(text.text, model.resultEventScore.score, model.resultEventScore.total);
							}

							go.transform.SetParent(resultStatus.transform, false);

							RectTransform rectTransform = resultUnitList.GetComponent<RectTransform>();
							if (rectTransform != null)
							{
								// The unit list moves down 30 units and the reward line and scroll
								// down 25, to make room for the banner. The shifts are added to
								// the current position, so they stack if this runs more than once.
								rectTransform.localPosition += new Vector3(0.0f, -30.0f, 0.0f);
							}

							rectTransform = resultItemLine.GetComponent<RectTransform>();
							if (rectTransform != null)
							{
								rectTransform.localPosition += new Vector3(0.0f, -25.0f, 0.0f);
							}

							rectTransform = rewardScrollRect.GetComponent<RectTransform>();
							if (rectTransform != null)
							{
								rectTransform.localPosition += new Vector3(0.0f, -25.0f, 0.0f);
							}
						}
					}
				}, false);
		}

		// Clear.
		public void Dispose()
		{
			// Object.Destroy takes effect after the current frame, so each child loop still visits
			// every child. The holybox animator and gauge animation lists are not cleared here.
			model = null;

			levelUpCharacter = null;

			if (resultItemList != null)
			{
				foreach (Transform parts in resultItemList)
				{
					GameObject.Destroy(parts.gameObject);
				}
			}

			if (resultUnitList != null)
			{
				foreach (Transform parts in resultUnitList.transform)
				{
					GameObject.Destroy(parts.gameObject);
				}
			}
		}

		/// <summary>
		/// Unity calls this every frame while the object is active; it only does work in the
		/// SHOW_CHARACTERS step.
		/// </summary>
		public void Update()
		{
			UpdateResultExpGauge();
		}

		public virtual void Show()
		{
			// With step at NONE this activates the object and begins the sequence; Init and SetUp
			// must already have run.
			GoToNextStep();
		}

		public virtual void SetActiveBlockingUI(bool _flag)
		{
			blockingUI.SetActive(_flag);
		}

		/// <summary>
		/// _scene may be null. The player level-up check then never runs, and the scene casts in
		/// OpenHolyboxes and SHOW_CHARACTERS_LEVELUP find nothing.
		/// </summary>
		public void SetUp(BattleConst.Judge _judge, SceneMainBase _scene = null)
		{
			judge = _judge;
			sceneMain = _scene;
		}

		protected virtual void SetUpWin()
		{
			// If the player levelled up, the displayed level starts from prevLevel so
			// PlayerExpAnimation can count up to the new one.
			Player player = GameManager.GetPlayer();
			winMenu.SetActive(true);

			resultStar = model.GetResultStar();
			SetExpPlayer(model.RewardExpPlayer);
			SetExpPlayerGuage(model.CurrentExpPlayer, model.RewardExpPlayer);
			if (player.isLevelup)
			{
				playerLevel = player.prevLevel;
			}
			else
			{
				playerLevel = player.level;
			}
			SetPlayerLevel(playerLevel);
			SetExpCharacter(model.RewardExpCharacter);
			SetMana(model.RewardMana);
			// Both reward sources append to the same item list. Each call keeps its own counter,
			// so each can wrap up to seven icons in holyboxes.
			if (model.RewardItems != null)
			{
				SetGetItems(model.RewardItems);
			}
			List<object> results = model.GetGuildBattleResults();
			if (results != null)
			{
				SetGetItems(results);
			}

			if (model.IsResultStar)
			{
				stars.SetActive(true);
				victory.SetActive(false);

				if (model.IsScenarioQuest())
				{
					// シナリオクエストの場合はサブミッション情報から達成数を求める
					resultStar = 0;
					if (model.scenarioQuestEndData != null)
					{
						for (int i = 0; i < model.scenarioQuestEndData.ClearScenarioSubmissions.Length; ++i)
						{
							if (model.scenarioQuestEndData.ClearScenarioSubmissions[i] == 1)
							{
								star[i].SetActive(true);
								resultStar++;
							}
							else
							{
								star[i].SetActive(false);
							}
						}
					}

					shakeAnimatorTrigger = resultStar == 0 ? null : "star";
				}
				else
				{
					for (int i = 0; i <= 2; ++i)
					{
						// Stars fill from the left: resultStar 2 shows star0 and star1 and hides
						// star2.
						star[i].SetActive(i < resultStar);
					}
					shakeAnimatorTrigger = "star";
				}
			}
			else
			{
				stars.SetActive(false);
				victory.SetActive(true);
				shakeAnimatorTrigger = "win";
			}

			// These parts are hidden now and revealed by the later steps: status in
			// SHOW_PLAYER_EXP, units in SHOW_CHARACTERS, buttons in OpenHolyboxes.
			playerStatus.SetActive(false);
			resultUnitList.gameObject.SetActive(false);

			// Win and Failed each have their own next button, so btnNext is looked up by whichever
			// setup runs.
			btnNext = transform.Find("Win/ButtnNext").gameObject;
			btnNext.gameObject.SetActive(false);
			if (btnRetry != null)
			{
				btnRetry.gameObject.SetActive(false);
			}
			btnData.gameObject.SetActive(false);

			resultItemList.parent.gameObject.SetActive(false);
			resultItemLine.SetActive(false);

			rewardScrollRect = transform.Find("Win/ItemList").gameObject.GetComponent<ScrollRect>();
			// Scrolling stays off until OpenHolyboxes enables it, after the reveal animation.
			rewardScrollRect.enabled = false;

			// The popups TotalAttackValuesPopup1.. and rows party1.. used here are created by
			// ShowGrandArenaResultCoroutine, which runs before this setup for grand arena battles.
			// Tries with judge NONE get no ranking.
			if (model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
			{
				for (int i = 0; i < BattleConst.GRAND_ARENA_TRY_MAX; ++i)
				{
					if (model.GetGrandArenaJudge(i) == BattleConst.Judge.NONE)
					{
						continue;
					}
					GameObject popup = transform.Find("TotalAttackValuesPopup" + (1 + i)).gameObject;
					popup.GetComponent<TotalAttackValuesPopup>().CreateRanking(model.GetGrandArenaAttackValues(i), false);
				}

				for (int battle_idx = 0; battle_idx < BattleConst.GRAND_ARENA_TRY_MAX; battle_idx++)
				{
					SetResultParty(battle_idx, model.GetGrandArenaJudge(battle_idx),
								   model.GetGrandArenaPartyUnits(battle_idx), model.GetGrandArenaAttackValues(battle_idx),
								   BattleConst.Judge.WIN == model.GetGrandArenaJudge(battle_idx));
				}
			}
			else
			{
				// Character info is attached to every party total before the ranking and the rows
				// are built from it; true marks the result as a win, which enables MVP marks.
				Dictionary<CharacterConst.PartyType, AttackValuesTotalize> rankingData = model.GetAttackValues();
				foreach (CharacterConst.PartyType type in rankingData.Keys)
				{
					rankingData[type].SetCharacterInfo(model);
				}
				totalAttackValuesPopup.CreateRanking(rankingData, true);
				SetResultCharacters(model.PartyUnits, rankingData, true);
			}
		}

		/// <summary>
		/// Unlike the win setup, this starts from the current level and shows zero mana, but still
		/// shows the reward exp and fills the gauge.
		/// </summary>
		protected virtual void SetUpFailed(BattleConst.Judge _judge)
		{
			failedMenu.SetActive(true);

			playerLevel = GameManager.GetPlayer().level;
			SetPlayerLevel(playerLevel);
			SetExpPlayer(model.RewardExpPlayer);
			SetExpPlayerGuage(model.CurrentExpPlayer, model.RewardExpPlayer);
			SetMana(0);
			if (_judge == BattleConst.Judge.TIMEOUT)
			{
				timeOver.SetActive(true);
			}
			else
			{
				failed.SetActive(true);
			}
			// "failed" makes GoToNextStep continue straight away while the shake plays.
			shakeAnimatorTrigger = "failed";

			btnNext = transform.Find("Failed/ButtnNext").gameObject;
			playerStatus.SetActive(false);
			resultUnitList.gameObject.SetActive(false);

			btnNext.gameObject.SetActive(false);
			btnData.gameObject.SetActive(false);
			if (btnRetry != null)
			{
				btnRetry.gameObject.SetActive(false);
			}

			resultItemList.parent.gameObject.SetActive(false);
			resultItemLine.SetActive(false);

			// Tips appear only outside the tutorial and outside grand arena.
			if (!Saga.Tutorials.Tutorial.isAvailable && (model.BattleId != BattleConst.BATTLE_ID_GRAND_ARENA))
			{
				ShowResultTips();
			}

			if (model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
			{
				for (int i = 0; i < BattleConst.GRAND_ARENA_TRY_MAX; ++i)
				{
					if (model.GetGrandArenaJudge(i) == BattleConst.Judge.NONE)
					{
						continue;
					}
					GameObject popup = transform.Find("TotalAttackValuesPopup" + (1 + i)).gameObject;
					popup.GetComponent<TotalAttackValuesPopup>().CreateRanking(model.GetGrandArenaAttackValues(i), false);
				}
				for (int battle_idx = 0; battle_idx < BattleConst.GRAND_ARENA_TRY_MAX; battle_idx++)
				{
					// Per-party win flags still come from each try's own judge, so a won try in a
					// lost grand arena can show its MVP.
					SetResultParty(battle_idx, model.GetGrandArenaJudge(battle_idx),
								   model.GetGrandArenaPartyUnits(battle_idx), model.GetGrandArenaAttackValues(battle_idx),
								   BattleConst.Judge.WIN == model.GetGrandArenaJudge(battle_idx));
				}
			}
			else
			{
				Dictionary<CharacterConst.PartyType, AttackValuesTotalize> rankingData = model.GetAttackValues();
				foreach (CharacterConst.PartyType type in rankingData.Keys)
				{
					rankingData[type].SetCharacterInfo(model);
				}
				// false suppresses MVP marks and shows zero character exp in SetResultCharacters.
				totalAttackValuesPopup.CreateRanking(rankingData, false);
				SetResultCharacters(model.PartyUnits, rankingData, false);
			}
		}

		protected void SetPlayerLevel(int _level)
		{
			// The shown level is capped at the player's max level: with max 100, a value of 101
			// shows "100".
			resultPlayerLevel.text = Mathf.Min(GameManager.GetPlayer().maxLevel, _level).ToString();
		}

		protected void SetExpPlayer(int _exp)
		{
			// The SHOW_RESULT step parses this text back to tell whether any player exp was
			// gained.
			resultPlayerExp.text = "+" + _exp;
		}

		/// <summary>
		/// Works out how far the gauge travels, counted in levels from prevLevel, from the total
		/// current plus reward exp. Example: with 100 exp to the next level, then 120, current 80
		/// and reward 50 give 130: one full level (1.0), then 10/120 ≈ 0.08, so about 1.08.
		/// </summary>
		protected void SetExpPlayerGuage(int _current, int _reward)
		{
			Player player = GameManager.GetPlayer();

			float rate = 0f;
			int exp = _current + _reward;

			int toNextExp = 0;
			int level = player.prevLevel;

			while (exp > 0)
			{
				toNextExp = player.toNextExp(level);
				// Zero or negative exp to the next level stops the count, so a level without a
				// threshold adds nothing.
				if (toNextExp <= 0)
				{
					break;
				}

				if (player.isMaxLevel(level) && exp > (player.toNextExp(level) - 1))
				{
					// At max level the exp is capped one below the threshold, so the gauge stops
					// just short of a full bar.
					exp = player.toNextExp(level) - 1;
				}

				if (exp >= toNextExp)
				{
					rate += 1f;
				}
				else
				{
					rate += (float)exp / (float)toNextExp;
				}
				exp = exp - toNextExp;
				level++;
			}

			float nextExp = player.toNextExp(0);
			// The starting fill divides _current by player.toNextExp(0). A non-positive divisor
			// gives 0, and a negative result is raised to 0.
			resultPlayerExpCurrent = nextExp > 0 ? _current / nextExp : 0f;
			if (resultPlayerExpCurrent < 0f)
			{
				resultPlayerExpCurrent = 0f;
			}
			resultPlayerExpNext = rate;
			resultPlayerExpGuage.value = resultPlayerExpCurrent;
		}
		/// <summary>
		/// Fill inside the displayed level, from 0 to 1; PlayerExpAnimation advances it.
		/// </summary>
		protected float resultPlayerExpCurrent = 0f;
		/// <summary>
		/// Remaining travel in levels; PlayerExpAnimation takes one off each time the gauge wraps.
		/// </summary>
		protected float resultPlayerExpNext = 0f;

		protected void SetMana(int _mana)
		{
			resultMana.text = "+" + _mana;
		}

		protected void SetExpCharacter(int _exp)
		{

		}

		/// <summary>
		/// Merges duplicate ids into one stacked item: [5, 5, 7] gives item 5 with amount 2
		/// (created with 1, then 1 added) and item 7 with amount 1.
		/// </summary>
		protected void SetGetItems(List<int> _itemIds)
		{
			Dictionary<int, Item> items = new Dictionary<int, Item>();
			foreach (int id in _itemIds)
			{
				if (!items.ContainsKey(id))
				{
					Item item = Item.Create(id, 1);
					items.Add(id, item);
				}
				else
				{
					items[id].Add(1);
				}
			}

			int num = 0;
			GameObject holyboxPrefab = Resources.Load<GameObject>("UI/Battle/ResultHolybox");
			foreach (KeyValuePair<int, Item> item in items)
			{
				Item i = item.Value;
				ItemIcon icon = ItemHelper.CreateIcon(i, ItemIcon.DefineParts.AMOUNT_FRAME, NotifyClickedItemIcon);
				icon.name = "ItemIcon";

				// Only the first seven icons (num 0 to 6) are wrapped in an animated holybox; the
				// rest go straight into the list and are not part of the opening animation.
				if (num <= 6)
				{
					GameObject holybox = GameObject.Instantiate(holyboxPrefab) as GameObject;
					icon.transform.SetParent(holybox.transform.Find("Item").transform, false);
					resultHolyboxAnimators.Add(holybox.GetComponent<Animator>());

					holybox.transform.SetParent(resultItemList, false);
				}
				else
				{
					icon.transform.SetParent(resultItemList, false);
				}

				num++;
			}
		}

		/// <summary>
		/// Each entry must be a dictionary with "type", "id" and "amount". Entries of any other
		/// kind are skipped without counting toward the holybox limit, while entries whose icon
		/// could not be built still count.
		/// </summary>
		private void SetGetItems(List<object> _results)
		{
			int num = 0;
			GameObject holyboxPrefab = Resources.Load<GameObject>("UI/Battle/ResultHolybox");

			for (int i = 0; i < _results.Count; ++i)
			{
				Dictionary<string, object> data = _results[i] as Dictionary<string, object>;
				if (data == null)
				{
					continue;
				}

				int type = Extensions.ToInt(data["type"]);
				int id = Extensions.ToInt(data["id"]);
				int amount = Extensions.ToInt(data["amount"]);

				Transform icon = null;
				if (type == CommonConst.CONTENT_TYPE_ITEM)
				{
					Item item = Item.Create(id, amount);

					ItemIcon ItemRuneIcon = ItemHelper.CreateIcon(item,
						ItemIcon.DefineParts.AMOUNT_FRAME, NotifyClickedItemIcon);

					if (ItemRuneIcon != null)
					{
						icon = ItemRuneIcon.transform;
					}
				}
				else if (type == CommonConst.CONTENT_TYPE_EQUIPMENT)
				{
					// Equipment without a star value defaults to 1 star.
					int star = 1;
					if (data.ContainsKey(Equipment.PARAM_STAR))
					{
						star = Extensions.ToInt(data[Equipment.PARAM_STAR]);
					}

					Dictionary<string, object> equipData = new Dictionary<string, object>()
					{
						{ Equipment.PARAM_EQUIPMENT_ID, id },
						{ Equipment.PARAM_STAR, star },
					};
					Equipment equipment = Equipment.Create(equipData, null);

					EquipmentIcon icon_ = EquipmentHelper.CreateIcon(equipment,
						EquipmentIcon.DefineParts.SIMPLE_ICON);

					if (icon_ != null)
					{
						icon_.notifyClicked = NotifyClickedEquipmentIcon;
						icon = icon_.transform;
					}
				}
				else
				{
					// Every other content type gets a generic icon with no click handler.
					ItemIcon itemIcon = ItemHelper.CreateIcon(type, id, amount, ItemIcon.DefineParts.AMOUNT_FRAME);
					if (itemIcon != null)
					{
						icon = itemIcon.transform;
					}
				}

				if (icon != null)
				{
					icon.name = "ItemIcon";

					if (num <= 6)
					{
						// アニメーションコンポーネントとして使用
						GameObject holybox = GameObject.Instantiate(holyboxPrefab) as GameObject;
						icon.SetParent(holybox.transform.Find("Item").transform, false);
						resultHolyboxAnimators.Add(holybox.GetComponent<Animator>());

						holybox.transform.SetParent(resultItemList, false);
					}
					else
					{
						icon.SetParent(resultItemList, false);
					}
				}

				num++;
			}
		}

		/// <summary>
		/// Fills one grand arena party row named party1, party2, and so on; the rows are built by
		/// ShowGrandArenaResultCoroutine. A try with judge NONE shows neither icon and no data
		/// button.
		/// </summary>
		private void SetResultParty(int battle_index, BattleConst.Judge _judge, List<Character> _characters,
									Dictionary<CharacterConst.PartyType, AttackValuesTotalize> _rankingData, bool _isResultWin)
		{
			Transform party = transform.Find(string.Format("party{0}", 1 + battle_index));
			GrandArenaResultPartyUIView gAResultPartyIView = party.GetComponent<GrandArenaResultPartyUIView>();

			gAResultPartyIView.winIcon.SetActive((_judge == BattleConst.Judge.WIN));
			gAResultPartyIView.loseIcon.SetActive((_judge == BattleConst.Judge.FAILED));
			gAResultPartyIView.textNo.text = "" + (1 + battle_index);

			gAResultPartyIView.btnData.gameObject.SetActive(BattleConst.Judge.NONE != _judge);

			int playerMaxDealChrId = 0;
			if (_rankingData != null && _rankingData.ContainsKey(CharacterConst.PartyType.PLAYER))
			{
				List<AttackValuesTotalize.AttackValueParams> orderList = _rankingData[CharacterConst.PartyType.PLAYER].GetForRanking(true);
				if (0 < orderList.Count)
				{
					// The MVP is the first entry of the player ranking, matched to characters by
					// characterId; 0 means no MVP.
					playerMaxDealChrId = orderList[0].characterId;
				}
			}

			foreach (Character character in _characters)
			{
				GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("UI/ResultUnitUIView")) as GameObject;
				ResultUnitUIView view = go.GetComponent<ResultUnitUIView>();

				view.transform.SetParent(gAResultPartyIView.UnitList.transform, false);

				CharacterRawIcon.DefineParts defines = CharacterRawIcon.DefineParts.BASIC_ICON;
				CharacterRawIcon icon = CharacterHelper.CreateIcon(character, defines);
				icon.ChangeScale(1.4f);

				// The icon is enlarged 1.4 times and the row is shrunk by 1/1.4 ≈ 0.714, which
				// makes the icon larger relative to the rest of the row.
				float scale = 1f / 1.4f;
				view.transform.localScale = new Vector3(scale, scale, scale);

				icon.gameObject.transform.SetParent(view.iconArea, false);

				view.Icon = icon;
				view.EnableExp(false);
				view.SetExp(0);

				if (_isResultWin)
				{
					view.EnableMvp(playerMaxDealChrId == character.characterId);
				}

				view.EnableGaugeEffect(false);
			}
			// A listener is added on every call, so the button must come from a fresh row.
			gAResultPartyIView.btnData.onClick.AddListener(() => { ShowPartyBattleData(battle_index); });

		}

		/// <summary>
		/// Builds one row per party character and queues its exp gauge animation. It flags defeated
		/// and rental characters, adds a tower HP bar, and records characters that levelled up for
		/// the level-up screen.
		/// </summary>
		private void SetResultCharacters(List<Character> _characters,
										 Dictionary<CharacterConst.PartyType, AttackValuesTotalize> _rankingData, bool _isResultWin)
		{
			int playerMaxDealChrId = 0;
			if (_rankingData.ContainsKey(CharacterConst.PartyType.PLAYER))
			{
				List<AttackValuesTotalize.AttackValueParams> orderList = _rankingData[CharacterConst.PartyType.PLAYER].GetForRanking(true);
				if (0 < orderList.Count)
				{
					AttackValuesTotalize.AttackValueParams param = orderList[0];
					// The MVP id comes from the top actor's model id, which is compared below
					// against each character's characterId.
					Actor a = model.FindActor(param.actorId);
					CharacterBaseModel chaModel = a.model as CharacterBaseModel;
					playerMaxDealChrId = chaModel.id;
				}
			}

			List<int> defeatedChaList = new List<int>();
			for (int i = 0; i < model.partyManager.playerParty.Count; ++i)
			{
				Actor a = model.partyManager.playerParty[i];
				CharacterBaseController controller = a.controller as CharacterBaseController;
				// Characters whose controller reports not enabled are treated as defeated and get
				// the DEFEAT icon part.
				if (controller != null && !controller.IsEnable())
				{
					defeatedChaList.Add(controller.model.id);
				}
			}

			int playerId = GameManager.GetPlayer().playerId;
			foreach (Character character in _characters)
			{
				GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("UI/ResultUnitUIView")) as GameObject;
				ResultUnitUIView view = go.GetComponent<ResultUnitUIView>();

				view.transform.SetParent(resultUnitList.transform, false);

				CharacterRawIcon.DefineParts defines = CharacterRawIcon.DefineParts.BASIC_ICON;
				if (defeatedChaList.Contains(character.characterId))
				{
					defines |= CharacterRawIcon.DefineParts.DEFEAT;
				}
				if (character.ownerPlayerId != playerId)
				{
					defines |= CharacterRawIcon.DefineParts.RENTAL;
				}

				// 塔の場合はバーを表示する為、気持ち大きく表示する。
				if (character.ownerPlayerId == playerId && model.BattleId == BattleConst.BATTLE_ID_TOWER)
				{
					// 塔は結果の葉ページで特性が被って表示されてしまうの消す。
					view.SetTowerLayout();
				}

				CharacterRawIcon charaIcon = CharacterHelper.CreateIcon(character, defines);
				charaIcon.ChangeScale(1.4f);

				if (character.ownerPlayerId == playerId && model.BattleId == BattleConst.BATTLE_ID_TOWER)
				{
					int currentHp = 0;
					// If no party controller matches, the bar uses current 0 over character.hp; a
					// match clamps current HP into 0..max.
					int maxHp = character.hp;
					for (int i = 0; i < model.partyManager.playerParty.Count; ++i)
					{
						Actor a = model.partyManager.playerParty[i];
						CharacterBaseController controller = a.controller as CharacterBaseController;
						if (controller == null || character.characterId != controller.model.info.characterId)
						{
							continue;
						}
						currentHp = (int)controller.model.currentHp;
						maxHp = controller.model.AffectHP();

						if (currentHp < 0)
						{
							currentHp = 0;
						}
						else if (maxHp < currentHp)
						{
							currentHp = maxHp;
						}
						break;
					}

					string hpBarPath = "Additional/Tower/HPBar";
					Singleton<ResourceManager>.Instance.GetAssetBundle(hpBarPath, AssetType.COMMON, true,
						(_res) =>
						{
							if (charaIcon != null)
							{
								GameObject res = Singleton<ResourceManager>.Instance.Fetch<GameObject>(hpBarPath);
								GameObject effectGo = (GameObject)GameObject.Instantiate(res);
								effectGo.transform.SetParent(charaIcon.gameObject.transform, false);

								Image hpBar = effectGo.transform.FindChild("HPBar/Value").gameObject.GetComponent<Image>();
								// The callback runs after loading; the fill is current over max,
								// e.g. 350 / 1000 = 0.35.
								hpBar.fillAmount = (float)currentHp / (float)maxHp;
							}
						}, false);
				}

				charaIcon.gameObject.transform.SetParent(view.iconArea, false);

				view.Icon = charaIcon;

				// Rental characters get no exp display and no gauge animation.
				if (character.ownerPlayerId != playerId)
				{
					view.EnableExp(false);
					continue;
				}

				CharacterParameterBeforeLevelUp characterBefore = LevelUpCharacterUIView.GetCharacterBeforeResult(character.characterId);

				int toNextExp = Character.GetToNextLevelExp(characterBefore.level);

				// スキップ時後の見た目調整
				if (Tutorial.isTutorialQuesting)
				{
					// In a tutorial quest, characters whose exp did not change get no gauge.
					if (characterBefore.exp == character.exp)
					{
						view.EnableExp(false);
						continue;
					}
				}

				float currentRate = 0f;
				if (toNextExp > 0)
				{
					// 経験値ゼロ時の1f対策
					currentRate = System.Math.Min((float)character.GetCurrentExp(characterBefore.exp, characterBefore.level) / (float)toNextExp, 1f);
				}

				view.SetExpBar(currentRate);
				charaIcon.SetLevel(characterBefore.level);
				int exp = model.RewardExpCharacter;
				if (_isResultWin)
				{
					view.SetExp(exp);
				}
				else
				{
					view.SetExp(0);
				}

				if (_isResultWin)
				{
					view.EnableMvp(playerMaxDealChrId == character.characterId);
				}

				view.EnableGaugeEffect(false);

				// Level-ups to animate are the new level minus the level before the battle.
				int upLevelNum = character.level - characterBefore.level;
				float toRate = 0f;

				int restExp = character.GetCurrentExp();
				int nextOfLevel = character.level;
				// Sums the fill in the final level the same way as the player gauge, starting at
				// the current level with the exp held inside it. Example: 30 exp toward 120 gives
				// toRate 0.25.
				while (restExp > 0)
				{
					toNextExp = Character.GetToNextLevelExp(nextOfLevel);
					if (restExp >= toNextExp)
					{
						toRate += 1f;
					}
					else
					{
						toRate += (float)restExp / (float)toNextExp;
					}

					restExp = restExp - toNextExp;
					nextOfLevel++;
				}

				// A target of a whole level or more beyond the counted level-ups is held at 0.99,
				// so the bar cannot wrap into a level-up that did not happen.
				if (toRate >= 1f && upLevelNum < toRate)
				{
					toRate = 0.99f;
				}

				ResultExpGaugeAnimation anim = new ResultExpGaugeAnimation
				{
					icon = charaIcon,
					upLevelNum = upLevelNum,
					currentLevel = characterBefore.level,
					uiView = view,
					rate = currentRate,
					toRate = toRate,
					isMax = toNextExp <= 0,
				};

				resultExpGaugeAnimations.Add(anim);


				if (upLevelNum > 0)
				{
					levelUpCharacterUIView.AddLevelUpCharacterId(character.characterId);
				}
			}
		}

		/// <summary>
		/// Does nothing while any popup is open, such as a level-up popup raised by SHOW_RESULT.
		/// SHOW_RESULT sets the step to SHOW_CHARACTERS without advancing, so this per-frame check
		/// takes over: it shows the list, runs the gauges, and calls GoToNextStep on the first
		/// frame with no animations left.
		/// </summary>
		public void UpdateResultExpGauge()
		{
			if (PopupManager.Instance.isShowing)
			{
				return;
			}

			if (step == STEP.SHOW_CHARACTERS)
			{
				resultUnitList.gameObject.SetActive(true);

				if (resultExpGaugeAnimations.Count > 0)
				{
					for (int i = 0; i < resultExpGaugeAnimations.Count; i++)
					{
						resultExpGaugeAnimations[i].update();

						if (resultExpGaugeAnimations[i].end)
						{
							resultExpGaugeAnimations[i].uiView.EnableGaugeEffect(false);
							resultExpGaugeAnimations.RemoveAt(i);
						}
					}
					return;
				}

				GoToNextStep();
			}
		}

		protected virtual void ShowBattleData()
		{
			totalAttackValuesPopup.Open();
			SoundPlayer.Instance.PlayButtonOK();
		}
		/// <summary>
		/// Opens the cloned popup that matches the party, named TotalAttackValuesPopup1 and up.
		/// </summary>
		protected virtual void ShowPartyBattleData(int battle_index)
		{
			GameObject popup = transform.Find("TotalAttackValuesPopup" + (1 + battle_index)).gameObject;
			popup.GetComponent<TotalAttackValuesPopup>().Open();
			SoundPlayer.Instance.PlayButtonOK();
		}

		/// <summary>
		/// Started by the SHOW_PLAYER_EXP step. The speed covers the whole target in 0.75 s.
		/// Example: a target of 1.25 moves at about 1.67 per second; at 1 the fill resets, the
		/// target drops to 0.25 and the level rises by one, and the loop ends when the fill reaches
		/// 0.25.
		/// </summary>
		public IEnumerator PlayerExpAnimation()
		{
			yield return (new WaitForSeconds(0.1f));

			float speed = resultPlayerExpNext / 0.75f; //0.75fは経験値ゲージアニメーション時間

			// With no exp to show, it waits briefly and moves on to SHOW_RESULT.
			if (speed <= 0f)
			{
				yield return new WaitForSeconds(0.3f);
				GoToNextStep();
				yield break;
			}

			int level = GameManager.GetPlayer().prevLevel;
			while (resultPlayerExpCurrent < resultPlayerExpNext)
			{
				if (resultPlayerExpCurrent >= 1f)
				{
					resultPlayerExpNext--;
					resultPlayerExpCurrent = 0f;
					++level;
					SetPlayerLevel(level);
				}

				resultPlayerExpCurrent += Time.deltaTime * speed;
				// Capping at the remaining target stops the last frame from overshooting.
				resultPlayerExpCurrent = Mathf.Min(resultPlayerExpCurrent, resultPlayerExpNext);

				// 切り捨て対策
				if (resultPlayerExpCurrent >= 1f)
				{
					resultPlayerExpCurrent = 0f;
					resultPlayerExpNext--;
					++playerLevel;
					SetPlayerLevel(playerLevel);
				}
				else if (resultPlayerExpCurrent > resultPlayerExpNext)
				{
					resultPlayerExpCurrent = resultPlayerExpNext;
				}

				resultPlayerExpGuage.value = resultPlayerExpCurrent;

				yield return (null);
			}

			yield return new WaitForSeconds(0.3f);
			// After a short pause this moves on to the SHOW_RESULT case.
			GoToNextStep();
		}

		/// <summary>
		/// Runs in SHOW_ITEMS. It opens each holybox 0.3 s apart, shows converted resources, and
		/// tells a quest battle scene that the result has ended. For event quests it waits for an
		/// event check to decide whether retry is allowed. Then it reveals the buttons and chooses
		/// either the cutin step or the end.
		/// </summary>
		protected IEnumerator OpenHolyboxes()
		{
			yield return new WaitForSeconds(0.3f);

			foreach (Animator animator in resultHolyboxAnimators)
			{
				animator.SetTrigger("Open");
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_RESULT_GET);
				yield return new WaitForSeconds(0.3f);
			}

			yield return new WaitForSeconds(0.3f);

			// タブで表示したアイテムをフッターに表示するように変更
			GameManager.GetConvertResourceInfo().ShowConvertList();

			// Scene.
			QuestBattleScene scene = sceneMain as QuestBattleScene;
			if (scene != null)
			{
				var ctrl = scene.controller;
				if (ctrl != null)
				{
					ctrl.BattleResultEnd(null);
				}
			}

			// レトライ表示条件が以下の場合は情報を再取得する
			// ・イベントクエスト
			bool isActiveRetry = true;
			if (Singleton<Quest>.Instance.IsEventQuest())
			{
				EventCheck ec = new EventCheck();
				ec.SendRequest();
				while (ec.waiting)
				{
					yield return null;
				}
				isActiveRetry = ec.IsCheckEventEnable(Singleton<Quest>.Instance.eventId.ToInt());
				ec.Dispose();
			}

			btnNext.gameObject.SetActive(true);

			// A ConnectBattleModel gets separate button rules: retry needs a created room and the
			// feature to be open, and the data button is shown only online.
			ConnectBattleModel connectModel = model as ConnectBattleModel;
			if (connectModel == null)
			{
				if (model.BattleId != BattleConst.BATTLE_ID_GRAND_ARENA)
				{
					btnData.gameObject.SetActive(true);
				}

				ShowRetryButton(isActiveRetry);
				if (rewardScrollRect != null)
				{
					rewardScrollRect.enabled = true;
				}
				// The tips button is revealed only if ShowResultTips has already shown the tips
				// block.
				if (tips != null && tips.activeSelf)
				{
					if (tipsButton != null)
					{
						tipsButton.SetActive(true);
					}
				}
			}
			else
			{
				// 挑戦者は挑戦ルームを立てていない場合はリトライは出来ない
				if (!connectModel.IsCreateRoom)
				{
					isActiveRetry = false;
				}

				if (btnRetry != null && GameManager.GetFeature().IsOpened(FeatureConst.KEY_CONNECTBATTLE_RETRY))
				{
					btnRetry.gameObject.SetActive(isActiveRetry);
				}
				if (!connectModel.IsOffline)
				{
					// オフラインだとAPIが存在しないので呼び出してはならないAPIとしてる
					// アプリ終了時にホストが落ちた直後リトライすると該当APIをHttp
					// Postしてしまうのでアプリ終了させるとかの対処が必要になる
					btnData.gameObject.SetActive(true);
				}
				if (rewardScrollRect != null)
				{
					rewardScrollRect.enabled = true;
				}
			}

			// A non-zero cutin resource id routes through OpenEmergencyCutin; otherwise SHOW_END
			// resets the step through the default case.
			if (model.resultCutin.resource_id != 0)
			{
				step = STEP.SHOW_RESULT_EMERGENCY_CUTIN;
			}
			else
			{
				step = STEP.SHOW_END;
			}
			GoToNextStep();
		}

		/// <summary>
		/// Runs first for grand arena battles. It shows the per-battle result and waits for it to
		/// finish, then stores this battle's attack values in the model. If another battle follows,
		/// it moves to the next scene without advancing the step. Otherwise it builds the party
		/// rows and popup copies that SetUpWin and SetUpFailed look up by name.
		/// </summary>
		protected IEnumerator ShowGrandArenaResultCoroutine()
		{
			ResourceRequest req = Resources.LoadAsync("UI/Arena/GrandArenaResult");
			yield return req;
			UnityEngine.Object prefab = req.asset;

			GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.transform.SetParent(transform, false);
			GrandArenaResultUIView grandArenaResultUIView = go.GetComponent<GrandArenaResultUIView>();

			grandArenaResultUIView.SetUp(model.BattleCount, judge, model.IsNextBattleExist(), model.GetRestNextBattleSecond());
			grandArenaResultUIView.Show();

			while (!grandArenaResultUIView.IsFinished)
			{
				yield return null;
			}

			Dictionary<CharacterConst.PartyType, AttackValuesTotalize> attackValuesTotals = model.GetAttackValues();
			foreach (CharacterConst.PartyType type in attackValuesTotals.Keys)
			{
				attackValuesTotals[type].SetCharacterInfo(model);
			}
			model.AddGrandArenaAttackValues();

			if (model.IsNextBattleExist())
			{
				(sceneMain as QuestBattleScene).controller.NextScene();
				yield break;
			}


			ResourceRequest req1 = Resources.LoadAsync("UI/Arena/GrandArenaResultParty");
			yield return req1;
			UnityEngine.Object prefab1 = req1.asset;

			int index = resultUnitList.transform.GetSiblingIndex();
			for (int battle_idx = 0; battle_idx < BattleConst.GRAND_ARENA_TRY_MAX; battle_idx++)
			{
				GameObject party = UnityEngine.Object.Instantiate(prefab1) as GameObject;
				party.name = string.Format("party{0}", 1 + battle_idx);
				party.transform.SetParent(resultUnitList.transform.parent, false);
				// Rows are inserted right after the unit list in sibling order and placed at y =
				// 100, 0, -100 and so on.
				party.transform.SetSiblingIndex(++index);
				party.GetComponent<RectTransform>().anchoredPosition = new Vector2(party.GetComponent<RectTransform>().anchoredPosition.x, 100 - (100 * (battle_idx)));
			}

			Transform totalAttackValues = transform.Find("TotalAttackValuesPopup");
			for (int popup_idx = 0; popup_idx < BattleConst.GRAND_ARENA_TRY_MAX; popup_idx++)
			{
				GameObject popupCopy = UnityEngine.Object.Instantiate(totalAttackValues.gameObject) as GameObject;
				popupCopy.name = "TotalAttackValuesPopup" + (1 + popup_idx);
				popupCopy.transform.SetParent(totalAttackValues.parent, false);
			}

			resultStatus.GetComponent<RectTransform>().anchoredPosition = new Vector2(resultStatus.GetComponent<RectTransform>().anchoredPosition.x, 190);

			// Advances to the SHOW_GRAND_ARENA_RESULT case, which runs the win or failed setup.
			GoToNextStep();
		}

		protected IEnumerator OpenEmergencyCutin()
		{
			// Returns without advancing when no cutin is set; OpenHolyboxes only routes here when
			// the id is non-zero.
			if (model.resultCutin.resource_id == 0)
			{
				yield break;
			}

			// 他のポップアップを遮断
			while (PopupManager.Instance.isShowing)
			{
				yield return null;
			}

			// 演出表示
			bool isLoading = false;
			ConnectEmergencyEffection.Show(transform, model.resultCutin.resource_id,
				(ConnectEmergencyEffection effection) =>
				{
					effection.Play(model.resultCutin.event_id);
					isLoading = true;
				});

			while (isLoading)
			{
				yield return null;
			}

			step = STEP.SHOW_END;
			GoToNextStep();
		}

		/// <summary>
		/// Visibility and enabled state are decided separately: visibility comes from the battle
		/// kind and the star result, and enabled comes from _active after the play-count, stamina
		/// and key checks.
		/// </summary>
		private void ShowRetryButton(bool _active)
		{
			if (btnRetry == null)
			{
				return;
			}

			// チュートリアル中はリトライボタンを表示しない
			if (Saga.Tutorials.Tutorial.isAvailable)
			{
				btnRetry.gameObject.SetActive(false);
				return;
			}

			// イベント（闇夜除く）、挑戦、塔はリトライ機能無効とする
			if (model.BattleId == QuestConst.EVENT_QUEST_ID || model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA ||
				model.BattleId == BattleConst.BATTLE_ID_TOWER || model.BattleId == BattleConst.BATTLE_ID_CONNECT || model.BattleId == QuestConst.SOZ_EVENT_QUEST_ID)
			{
				btnRetry.gameObject.SetActive(false);
				return;
			}

			// 星で判定。非イベントの場合は0以上を常に表示。
			btnRetry.gameObject.SetActive(model.IsResultStar);

			// 各クエストの残り挑戦回数取得
			if (Singleton<Quest>.Instance.IsCharacterQuest())
			{
				if (model.BattleId == BattleConst.BATTLE_ID_LOCKED_QUEST)
				{
					// 施錠クエストはリトライ経由でまた扉を開けることが出来る仕様なのでリトライ対象
					btnRetry.gameObject.SetActive(true);
				}
				else
				{
					QuestMap.QuestInformation information = Singleton<Quest>.Instance.questMap.GetQuestInformation(Singleton<Quest>.Instance.questId);
					if (judge == BattleConst.Judge.WIN)
					{
						// A win is counted into the local play count before the check. Example: a
						// maximum of 3 with 2 earlier plays becomes 3, leaving 0 chances, so retry
						// is disabled.
						information.AddPlayCount(1);
					}

					if ((GameManager.Instance.master.CommonMaster.Data.QUEST_CHANCES_LEFT_MAX - information.playCount) <= 0)
					{
						_active = false;
					}
				}
			}

			// スタミナ消費量
			if (model.spendStamina > GameManager.GetPlayer().stamina)
			{
				_active = false;
			}

			// 施錠クエストのキー数確認
			if (model.BattleId == BattleConst.BATTLE_ID_LOCKED_QUEST)
			{
				// For locked quests _active is reset to false, so the earlier checks do not carry
				// over; only the key supply decides.
				_active = false;
				int totalKeyAmount = Singleton<Quest>.Instance.SpendKeys.KeyAmount + Singleton<Quest>.Instance.SpendKeys.SuperKeyAmount;

				Item keyItem = GameManager.Instance.itemHolder.Get(Singleton<Quest>.Instance.SpendKeys.KeyId);
				if (keyItem.amount >= totalKeyAmount)
				{
					Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation(keyItem.id, totalKeyAmount, 0);
					_active = true;
				}
				else
				{
					// Super keys cover any shortfall in normal keys. Example: 3 keys needed and 1
					// held means 2 super keys are needed, and the split is recorded for the retry.
					int subKeyAmount = totalKeyAmount - keyItem.amount;
					int superKeyItemId = GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID;
					Item superKeyItem = GameManager.Instance.itemHolder.Get(superKeyItemId);
					if (superKeyItem.amount >= subKeyAmount)
					{
						Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation(keyItem.id, keyItem.amount, subKeyAmount);
						_active = true;
					}
				}
			}

			RetryButtonUIView retryButtonUIView = btnRetry.GetComponent<RetryButtonUIView>();
			retryButtonUIView.SetEnable(_active);
		}

		/// <summary>
		/// Started by the SHOW_CHARACTERS case after every gauge has finished. It waits for the
		/// level-up view, finalizes it, and moves on to the reward reveal.
		/// </summary>
		private IEnumerator ShowCharactersLevelup()
		{
			levelUpCharacter.SetActive(true);
			levelUpCharacterUIView.StartAnimation();
			while (!levelUpCharacterUIView.IsFinished())
			{
				yield return null;
			}

			LevelUpCharacterUIView.Finalized();
			levelUpCharacter.SetActive(false);
			GoToNextStep();
		}

		/// <summary>
		/// Advances only when the given count equals resultStar, and then stops the shake animator.
		/// </summary>
		private void CheckStarNumFromAnimation(int _num)
		{
			if (resultStar == _num)
			{
				shakeAnimator.enabled = false;
				GoToNextStep();
			}
		}

		private void PlayStarSE()
		{
			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_GET);
		}

		/// <summary>
		/// Every case assigns the next step before it does its work, because that work can call
		/// back into this method at once or from a callback; doing it the other way round would
		/// repeat a step.
		/// </summary>
		protected virtual void GoToNextStep()
		{
			switch (step)
			{
				case STEP.NONE:
					{
						step = STEP.SHOW_GRAND_ARENA_RESULT;

						gameObject.SetActive(true);

						if (model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
						{
							StartCoroutine(ShowGrandArenaResultCoroutine());
						}
						else
						{
							GoToNextStep();
						}
					}
					break;
				case STEP.SHOW_GRAND_ARENA_RESULT:
					{
						if (model.IsScenarioQuest())
						{
							step = STEP.SHOW_SCENARIO_SUB_MISSION_COMP;
						}
						else
						{
							step = STEP.SHOW_PLAYER_EXP;
						}

						// Grand arena uses the overall judge across tries, and any outcome other
						// than a win is shown as FAILED.
						if (model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
						{
							if (model.GetGrandArenaTotalJudge() == BattleConst.Judge.WIN)
							{
								SetUpWin();
							}
							else
							{
								SetUpFailed(BattleConst.Judge.FAILED);
							}
						}
						else if (judge == BattleConst.Judge.WIN)
						{
							SetUpWin();
						}
						else
						{
							SetUpFailed(judge);
						}

						if (shakeAnimatorTrigger != null)
						{
							StartCoroutine(StartShakeProcess());
						}

						// Star and win results wait for CheckStarNumFromAnimation; failed and
						// star-less scenario results continue straight away.
						if (shakeAnimatorTrigger == null || shakeAnimatorTrigger.Equals("failed"))
						{
							GoToNextStep();
						}
					}
					break;
				case STEP.SHOW_SCENARIO_SUB_MISSION_COMP:
					{
						step = STEP.SHOW_SCENARIO_MAP_CLEAR;
						// サブミッション３つクリア表示
						if (model.IsScenarioQuest() && model.IsResultStar && resultStar >= 3 && model.scenarioQuestEndData != null
							&& model.scenarioQuestEndData.SubMissionCompItem != null)
						{
							GameObject popupRoot = GameObject.Find("UIRoot/UIPopupRoot");
							model.scenarioResult.ScenarioQuestMissionClearPrefab.Initialize(model.scenarioQuestEndData.SubMissionCompItem, model.scenarioResult.ScenarioQuestAtlas, popupRoot.transform,
							() =>
							{
								GoToNextStep();
							});
							model.scenarioResult.ScenarioQuestMissionClearPrefab.gameObject.SetActive(true);
						}
						else
						{
							GoToNextStep();
						}
					}
					break;
				case STEP.SHOW_SCENARIO_MAP_CLEAR:
					{
						step = STEP.SHOW_SCENARIO_SUB_MISSION_FULL_COMP;
						// シナリオマップ制覇
						if (model.scenarioQuestEndData != null && model.IsScenarioQuest() && model.scenarioQuestEndData.MapclearState > 0)
						{
							Transform popupRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;
							model.scenarioResult.ScenarioQuestMapClearPrefab.gameObject.SetActive(true);
							model.scenarioResult.ScenarioQuestMapClearPrefab.Initialize(model.scenarioQuestEndData.Difficulty, model.scenarioResult.ScenarioQuestAtlas, popupRoot.transform,
							() =>
							{
								GoToNextStep();
							});
						}
						else
						{
							GoToNextStep();
						}
					}
					break;
				case STEP.SHOW_SCENARIO_SUB_MISSION_FULL_COMP:
					{
						step = STEP.SHOW_PLAYER_EXP;
						// サブミッション全制覇
						if (model.scenarioQuestEndData != null && model.IsScenarioQuest() && model.scenarioQuestEndData.IsSubMissionFullComplete)
						{
							Transform popupRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;
							ScenarioRewardComplete reward = ScenarioRewardComplete.Show(model.scenarioQuestEndData.Difficulty, model.scenarioQuestEndData.SubMissionFullCompItem.id,
																			model.scenarioQuestEndData.SubMissionFullCompItem.type, model.scenarioQuestEndData.SubMissionFullCompItem.amount,
																			model.scenarioQuestEndData.SubMissionFullCompItem.star, model.scenarioQuestEndData.SubMissionFullCompItem.equipmentType, model.scenarioResult.ScenarioQuestAtlas,
							() =>
							{
								GoToNextStep();
							});
							reward.transform.SetParent(popupRoot, false);
						}
						else
						{
							GoToNextStep();
						}
					}
					break;

				case STEP.SHOW_PLAYER_EXP:
					{
						playerStatus.SetActive(true);
						step = STEP.SHOW_RESULT;
						StartCoroutine(PlayerExpAnimation());
					}
					break;

				// Only moves the step on; UpdateResultExpGauge starts the character gauges on a
				// later frame.
				case STEP.SHOW_RESULT:
					{
						step = STEP.SHOW_CHARACTERS;

						if (Extensions.ToInt(resultPlayerExp.text) > 0 && sceneMain != null)
						{
							isLevelUp = sceneMain.CheckAndShowPlayerLevelup();
						}
					}
					break;

				case STEP.SHOW_CHARACTERS:
					{
						step = STEP.SHOW_CHARACTERS_LEVELUP;
						StartCoroutine(ShowCharactersLevelup());
					}
					break;

				case STEP.SHOW_CHARACTERS_LEVELUP:
					{
						resultItemList.parent.gameObject.SetActive(true);
						resultItemLine.SetActive(true);

						QuestBattleScene scene = sceneMain as QuestBattleScene;
						if (scene != null)
						{
							// この二種類はレアドロップを発生させない。
							if(model.BattleId == QuestConst.EVENT_QUEST_ID ||
							   model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
							{
								resultItemLine.SetActive(false);
							}
						}

						step = STEP.SHOW_ITEMS;
						StartCoroutine(OpenHolyboxes());
					}
					break;

				case STEP.SHOW_RESULT_EMERGENCY_CUTIN:
					{
						StartCoroutine(OpenEmergencyCutin());
					}
					break;

				// Also catches SHOW_ITEMS and SHOW_END, returning the step to NONE.
				default:
					{
						step = STEP.NONE;
					}
					break;
			}
		}

		/// <summary>
		/// Waits before firing the shake trigger, depending on which submissions were cleared: 0.5
		/// s when the first two were missed, 0.3 s when only the first was missed, 0.1 s for two
		/// stars with the second missed, and none otherwise. In a scenario quest, resultStar above
		/// zero can only come from SetUpWin's submission count, which ran only when end data
		/// existed.
		/// </summary>
		private IEnumerator StartShakeProcess()
		{
			// 【サブミッション中継実装】中継ステップではなくし直し
			if (model.IsScenarioQuest() && model.IsResultStar && resultStar > 0)
			{
				if (model.scenarioQuestEndData.ClearScenarioSubmissions[0] == 0 && model.scenarioQuestEndData.ClearScenarioSubmissions[1] == 0)
				{
					// 3連続
					yield return new WaitForSeconds(0.5f);
				}
				else if (model.scenarioQuestEndData.ClearScenarioSubmissions[0] == 0)
				{
					// 2連続
					yield return new WaitForSeconds(0.3f);
				}
				else if (resultStar == 2 && model.scenarioQuestEndData.ClearScenarioSubmissions[1] == 0)
				{
					// 3つめは遅延なし
					yield return new WaitForSeconds(0.1f);
				}
			}
			shakeAnimator.SetTrigger(shakeAnimatorTrigger);
		}

		/// <summary>
		/// Orbs open through a coroutine that waits for the popup to initialise; every other item
		/// opens an information popup through PopupManager.
		/// </summary>
		public void NotifyClickedItemIcon(Item _item)
		{
			Transform UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;

			//オーブ覚醒がきちんと機能してないのでなんとかする
			if (_item.category.Equals(ItemConst.Category.ORB_AND_CORE) && _item.orbCategory == ItemConst.OrbCategory.ORB)
			{
				StartCoroutine(ShowOrbPopupCoroutine(_item));
			}
			else
			{
				PopupManager.Instance.AddImmediately(() =>
				{
					ItemInformationPopup popup = ItemInformationPopup.Show(570f, 620f);
					popup.transform.SetParent(UIRoot, false);
					popup.SetContents(_item, null);
					SoundPlayer.Instance.PlayButtonOK();
					return popup.gameObject;
				});
			}
		}

		/// <summary>
		/// A loading overlay is shown while the equipment details are fetched, and the popup opens
		/// from the fetch callback.
		/// </summary>
		public void NotifyClickedEquipmentIcon(Equipment _equipment)
		{
			LoadingManager.Instance.ShowLoading(1f);

			Transform UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;

			_equipment.GetInformation(_equipment.equipmentId, delegate (Equipment _equip)
			{
				LoadingManager.Instance.HideLoading();

				PopupManager.Instance.AddImmediately(() =>
				{
					EquipmentDetailPopup popup = EquipmentDetailPopup.Show(null);
					popup.transform.SetParent(UIRoot, false);
					popup.SetContents(_equip, null, true, true);
					SoundPlayer.Instance.PlayButtonOK();
					return popup.gameObject;
				});
			});
		}

		/// <summary>
		/// The popup is created and parented straight away, but it is handed to PopupManager only
		/// once isInitialized is true.
		/// </summary>
		private IEnumerator ShowOrbPopupCoroutine(Item _item)
		{
			LoadingManager.Instance.ShowLoading(1f);

			Transform UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;
			OrbInformationPopup popup = OrbInformationPopup.Show(570f, 620f);
			popup.SetContents(_item);
			popup.transform.SetParent(UIRoot, false);

			SoundPlayer.Instance.PlayButtonOK();

			while (!popup.isInitialized)
			{
				yield return null;
			}

			PopupManager.Instance.AddImmediately(() =>
			{
				return popup.gameObject;
			});

			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// Loads the tips table asynchronously, picks one random line, and fills the text, the
		/// optional button and the image. The block is shown only after the image loads. Each line
		/// is split on tabs: field 0 is the button scheme, field 1 the text id and field 2 the
		/// image resource id.
		/// </summary>
		private void ShowResultTips()
		{
			TextAsset file = null;
			if (tips == null)
			{
				return;
			}

			tips.SetActive(false);
			Singleton<ResourceManager>.Instance.GetAssetBundle(RESULT_FILE_TIPS, AssetType.COMMON, true, (UnityEngine.Object _ab) =>
			{
				file = _ab as TextAsset;
				List<ResultTips> tipsList = new List<ResultTips>();

				StringReader reader = new StringReader(file.text);
				while (reader.Peek() > -1)
				{
					string line = reader.ReadLine();
					string[] values = line.Split('\t');

					ResultTips input = new ResultTips(values[1].ToInt(), values[2].ToInt(), values[0]);
					tipsList.Add(input);
				}

				if (tipsList.Count > 0)
				{
					// Random.Range with ints excludes the upper bound, so every index is valid.
					// The local tips shadows the field, which is reached as this.tips.
					ResultTips tips = tipsList[UnityEngine.Random.Range(0, tipsList.Count)];
					if (tips != null && this.tips != null)
					{
						if (tipsText != null)
						{
							tipsText.text = I18n.Instance.t(tips.textId.ToString(), "resulttips");
						}

						if (tipsButton != null)
						{
							// An empty scheme hides the button; otherwise the button is labelled
							// and its click loads the scene for that scheme. OpenHolyboxes reveals
							// it later.
							if (string.IsNullOrEmpty(tips.urlSchema))
							{
								tipsButton.SetActive(false);
							}
							else
							{
								if (tipsButtonText != null)
								{
									tipsButtonText.text = I18n.Instance.t(tips.textId.ToString(), "resulttipsbutton");
								}

								tipsButton.GetComponent<Button>().onClick.AddListener(() =>
								{
									SoundPlayer.Instance.PlayButtonOK();
									SceneManager.Instance.LoadSceneByScheme(tips.urlSchema);
								});
							}
						}

						string imagePath = (new StringBuilder())
							.Append("Additional/Images/ResultTips/img_result_tips_")
							.Append(string.Format("{0:D" + 3 + "}", tips.resourceId.ToInt()))
							.ToString();
						// For languages other than Japanese, a localised image is used when one
						// exists, otherwise the default image.
						if (!I18n.Instance.isJapanese)
						{
							string i18nPath = I18n.GetI18nPath((new StringBuilder())
								.Append("Localized/{LCID}/Image/ResultTips/img_result_tips_")
								.Append(string.Format("{0:D" + 3 + "}", tips.resourceId.ToInt()))
								.ToString());
							if (Singleton<ResourceManager>.Instance.IsExist(i18nPath))
							{
								imagePath = i18nPath;
							}
						}
						Singleton<ResourceManager>.Instance.GetAssetBundle(imagePath, AssetType.SPRITE, false, (asset) =>
						{
							if (tipsImage != null)
							{
								tipsImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(imagePath);
								tipsImage.color = new Color(1f, 1f, 1f, 1f);
							}
							this.tips.SetActive(true);
						}, false);
					}
				}
			}, false);
		}
	}

}
