/*
 * Drives the arena screen: a coroutine creates an Arena bound to this view, waits through two
 * server requests in turn, fills the ranking digits, reward, cooldown, group and rival panels,
 * then waits for two party types to load before drawing the defense party. Once IsInitialized is
 * set, Update counts the cooldown down from a start timestamp and re-enables the battle buttons
 * when it reaches zero. Button handlers forward to request methods on the same Arena. The public
 * Show and Set methods redraw widgets from a model they are given, or open popups and the party
 * formation panel, hiding this view while that panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	public class ArenaUIView : MonoBehaviour
	{
		[SerializeField]
		protected Transform UIRoot;
		[SerializeField]
		protected Image background;
		[SerializeField]
		protected StyledText cooldownTimeText;
		[SerializeField]
		protected Button cooldownResetButton;
		[SerializeField]
		protected StyledText cooldownResetPriceText;
		[SerializeField]
		protected Button receiveButton;
		[SerializeField]
		protected I18nText receiveButtonText;
		[SerializeField]
		protected StyledText medalAmount;
		[SerializeField]
		protected GameObject arenaMedal;
		[SerializeField]
		protected GameObject rewaedBadge;
		[SerializeField]
		protected StyledText hourRewardText;
		[SerializeField]
		protected Transform defensePartyPanel;
		[SerializeField]
		protected StyledText defensePartyPower;
		[SerializeField]
		protected GameObject groupMoveButton;
		[SerializeField]
		protected StyledText arenaGroupText;
		[SerializeField]
		protected GameObject slideButton;

		[SerializeField]
		protected GameObject arenaRewardBadge;
		[SerializeField]
		protected GameObject grandArenaRewardBadge;

		[SerializeField]
		protected GameObject arenaHistory;
		[SerializeField]
		protected GameObject labelNotHistory;
		[SerializeField]
		protected InfiniteScroll historyScroll;
		[SerializeField]
		protected GameObject historyArenaLabel;
		[SerializeField]
		protected GameObject historyGrandArenaLabel;

		[SerializeField]
		protected PartyFormation2 partyFormation;

		/// <summary>
		/// Digit images for the ranking, filled with the ones digit at index 0 and higher digits at
		/// later indices; SetRanking touches indices up to 4, so five entries are expected.
		/// </summary>
		[SerializeField]
		protected List<Image> rankingNumber = new List<Image>();
		/// <summary>
		/// SetRivalPlayers and ResetCoolDownTime both read indices 0 to 2, so the list needs three
		/// entries, though an entry may be null and is then skipped.
		/// </summary>
		[SerializeField]
		protected List<RivalPanel> rivalPanels = new List<RivalPanel>();
		/// <summary>
		/// Indexed directly by a decimal digit, so entries 0 to 9 must be present.
		/// </summary>
		[SerializeField]
		protected List<Sprite> numberSprites;

		[SerializeField]
		protected Sprite spriteEnableButton;
		[SerializeField]
		protected Sprite spriteDisableButton;

		/// <summary>
		/// Seconds passed since startTime, recomputed each frame by UpdateCoolDownTimer and zeroed
		/// whenever the timer is restarted.
		/// </summary>
		protected double elapsedTime;
		protected System.DateTime startTime;

		protected StyledText.COLORS colorStyleC = StyledText.COLORS.STYLE_C;
		protected StyledText.COLORS colorStyleE = StyledText.COLORS.STYLE_E;

		/// <summary>
		/// Stays false until Initialize finishes, which keeps Update from reading the arena before
		/// its data has arrived.
		/// </summary>
		[HideInInspector] public bool IsInitialized
		{
			get;
			protected set;
		}

		private Arena arena;

		private void Start()
		{
			StartCoroutine(Initialize());
		}

		private void Update()
		{
			UpdateCoolDownTimer();
		}

		/// <summary>
		/// The two requests share the IsWaiting flag, so each one is waited out before the next
		/// starts; skipping a wait would read Ranking, Reward and rivals before they are filled.
		/// </summary>
		public virtual IEnumerator Initialize(bool _initScene = true)
		{
			arena = new Arena(this);
			if (arena == null)
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
			}

			// 背景イメージ設定.
			string imagePath = "Additional/Images/Backgrounds/arena_bg";
			// The background loads through a callback and is not awaited, so it may appear after
			// the rest of the screen.
			Singleton<ResourceManager>.Instance.GetAssetBundle(imagePath, AssetType.SPRITE, false, (_res) =>
			{
				if (background != null)
				{
					background.gameObject.SetActive(true);
					background.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(imagePath);
					background.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			});

			
			// 最高順位チェック.
			arena.RequestCheckHighestRanking();

			while(arena.IsWaiting)
			{
				yield return null;
			}

			// アリーナ情報取得.
			arena.RequestArenaGetInfo();

			while(arena.IsWaiting)
			{
				yield return null;
			}
			
			// 順位.
			SetRanking(arena.Ranking);
			// 報酬.
			SetReward(arena.Reward, arena.HourReward);
			// クールダウンタイム.
			SetCoolDown(arena);
			// グループ名.
			SetGroup(arena.GroupNo, arena.IsEnableMoveGroup);

			if (arena.RewardNotice > 0)
			{
				grandArenaRewardBadge.SetActive(true);
			}

			// 対戦相手情報.
			SetRivalPlayers(arena);

			// 防衛パーティー情報取得.
			PartyHolder partyHolder = GameManager.Instance.partyHolder;
			// Both party types are requested if needed, but only the arena defense party is drawn
			// below; the loop waits until both report initialized.
			if (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_1))
			{
				GameManager.Instance.partyHolder.InitializeWithType(CommonConst.PARTY_ID_GRAND_ARENA_1);
			}
			if (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_ARENA_DEFENSE))
			{
				GameManager.Instance.partyHolder.InitializeWithType(CommonConst.PARTY_ID_ARENA_DEFENSE);
			}

			while (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_1) ||
				   !partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_ARENA_DEFENSE))
			{
				yield return null;
			}
			SetDefenceParty(arena, CommonConst.PARTY_ID_ARENA_DEFENSE);

			// Passing false refreshes the data without initializing the formation panel or fading
			// in.
			if (_initScene)
			{
				partyFormation.Initialize();

				LoadingManager.Instance.FadeIn(0.2f);
			}
			// Resetting the clock last means the countdown is measured from when the screen
			// finished loading, not from when Start ran.
			elapsedTime = 0.0d;
			startTime = TimeUtil.UtcNow;
			IsInitialized = true;
			yield break;
		}

		/// <summary>
		/// The digit count comes from log10: for 345, log10 gives about 2.54, plus one is 3.54,
		/// truncated to 3. Slots 5 down to 4 are then hidden, and the loop writes 5, 4, 3 into
		/// slots 0, 1, 2. For a ranking of 0 the count is 1, the while loop does not run, and slot
		/// 0 keeps whatever it showed before.
		/// </summary>
		protected void SetRanking(int _ranking)
		{
			int num = _ranking;
			int n = 1;
			if (num != 0)
			{
				n = (int)(Mathf.Log10((float)num) + 1.0f);
			}

			int o = 5;
			for (int x = o; x > n; x--)
			{
				rankingNumber[x - 1].sprite = numberSprites[0];
				rankingNumber[x - 1].gameObject.SetActive(false);
			}

			o = 1;
			while (num != 0)
			{
				int y = num % 10;
				num /= 10;
				rankingNumber[o - 1].sprite = numberSprites[y];
				rankingNumber[o - 1].gameObject.SetActive(true);
				o++;
			}
		}

		/// <summary>
		/// A positive reward gives the enabled look; otherwise a fresh grayscale material is
		/// instantiated for the medal. The amount and per-hour text are written in both cases.
		/// </summary>
		protected void SetReward(int _reward, int _hourReward)
		{
			if (_reward > 0)
			{
				receiveButtonText.SetColor(colorStyleC);
				medalAmount.SetColor(colorStyleC);
				arenaMedal.GetComponent<Image>().material = null;
				receiveButton.image.sprite = spriteEnableButton;
				rewaedBadge.SetActive(true);
			}
			else
			{
				receiveButtonText.SetColor(colorStyleE);
				medalAmount.SetColor(colorStyleE);
				arenaMedal.GetComponent<Image>().material = Instantiate(Resources.Load("QuestBattle/GrayScale")) as Material;
				receiveButton.image.sprite = spriteDisableButton;
				rewaedBadge.SetActive(false);
			}
			medalAmount.text = _reward.ToString();
			hourRewardText.text = string.Format(I18n.Instance.t("reward_per_hour"), _hourReward.ToString());
		}

		protected void SetGroup(int _groupNo, bool _enableMoveGroup)
		{
			// The group label is filled by a literal "{0}" replacement rather than string.Format.
			arenaGroupText.text = I18n.Instance.t("group").Replace("{0}", _groupNo.ToString());

			groupMoveButton.SetActive(_enableMoveGroup);
		}

		/// <summary>
		/// Shows the model's remaining cooldown; at zero or below it goes straight to the ready
		/// state, hiding the timer and the reset button.
		/// </summary>
		protected void SetCoolDown(ArenaModel _model)
		{
			TimeSpan ts = new TimeSpan(0, 0, _model.CoolDownSecond);
			cooldownTimeText.text = string.Format(I18n.Instance.t("cooldown") + " {0}", StringCommon.FormatTimeSpan(ts));

			cooldownResetPriceText.text = string.Format("{0}", _model.CoolDownResetPrice);
			if (_model.CoolDownSecond <= 0)
			{
				ResetCoolDownTime(_model);
			}
		}

		/// <summary>
		/// Clears the model's cooldown, hides the timer and reset button, and re-enables the battle
		/// button of each shown rival; panels past the rival count are hidden instead.
		/// </summary>
		protected void ResetCoolDownTime(ArenaModel _model)
		{
			_model.ResetCooldownSecond();
			cooldownTimeText.gameObject.SetActive(false);
			cooldownResetButton.gameObject.SetActive(false);
			for (int a = 0; a < 3; a++)
			{
				RivalPanel rivalPanel = rivalPanels[a];
				if (rivalPanel == null)
				{
					continue;
				}
				if (a >= _model.rivals.Count)
				{
					rivalPanel.panel.SetActive(false);
					continue;
				}
				rivalPanel.battleText.SetColor(colorStyleC);
				rivalPanel.battleImage.material = null;
				rivalPanel.battleButton.image.sprite = spriteEnableButton;
				rivalPanel.battleButton.interactable = true;
			}
		}

		public virtual void UpdateCoolDownTimer()
		{
			if (!IsInitialized)
			{
				return;
			}
			// The remaining time is derived from wall-clock time, not a per-frame decrement: with
			// CoolDownSecond 300 and 120.7 seconds elapsed, (int)120.7 is 120 and 180 seconds
			// show; the value is clamped at 0 so it never goes negative.
			if (arena.CoolDownSecond > 0)
			{
				elapsedTime = (TimeUtil.UtcNow - startTime).TotalSeconds;

				int remainingSeconds = Mathf.Max((int)(arena.CoolDownSecond - (int)elapsedTime), 0);

				TimeSpan ts = new TimeSpan(0, 0, remainingSeconds);
				cooldownTimeText.text = string.Format(I18n.Instance.t("cooldown") + " {0}", StringCommon.FormatTimeSpan(ts));

				if (remainingSeconds <= 0)
				{
					ResetCoolDownTime(arena);
				}
			}
		}

		/// <summary>
		/// Restarting startTime makes UpdateCoolDownTimer measure from now against whatever
		/// CoolDownSecond the given model holds.
		/// </summary>
		public void ResetCoolDown(ArenaModel _model)
		{
			elapsedTime = 0.0d;
			startTime = TimeUtil.UtcNow;

			TimeSpan ts = new TimeSpan(0, 0, _model.CoolDownSecond);
			cooldownTimeText.text = string.Format(I18n.Instance.t("cooldown") + " {0}", StringCommon.FormatTimeSpan(ts));

			if (_model.CoolDownSecond <= 0)
			{
				ResetCoolDownTime(_model);
			}
		}

		protected void SetDefenceParty(ArenaModel _model, int _partyId)
		{
			int iconCount = 0;
			int totalPower = 0;
			// Every child except the one named "Bg" is destroyed; Destroy takes effect at the end
			// of the frame, so removing children while iterating is allowed.
			foreach (Transform transform in defensePartyPanel)
			{
				if (transform.name.Equals("Bg"))
				{
					continue;
				}
				Destroy(transform.gameObject);
			}
			_model.defensePartyCharacterIds.Clear();
			Party party = GameManager.Instance.partyHolder.Get(_partyId);
			if (party == null)
			{
				// With no party the id list stays cleared and the power text keeps its previous
				// value.
				return;
			}
			if (GameManager.GetFeature().IsOpened("equipment_preset") && party.slotNum > 0)
			{
				GameManager.Instance.equipmentPresetHolder.ChangePreset(party.slotNum);
			}
			// This is the party's own list, so the zero slots are removed from it in place;
			// walking backwards keeps each RemoveAt from shifting unvisited entries.
			List<int> units = party.units;
			for (int index = units.Count - 1; index >= 0; index--)
			{
				if (units[index] == 0)
				{
					units.RemoveAt(index);
				}
			}
			for (int i = 0; i < units.Count; i++)
			{
				Character character = GameManager.Instance.charactersHolder.Get(units[i]);
				if (character == null)
				{
					continue;
				}
				// Only characters that get an icon are counted, so the stored ids and total power
				// always match the icons shown.
				CharacterRawIcon characterRawIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
				if (characterRawIcon != null)
				{
					characterRawIcon.ChangeScale(1.0f);
					characterRawIcon.gameObject.transform.SetParent(defensePartyPanel, false);
					// Icons are laid out right to left, 110 units apart: x is 330, 220, 110, 0,
					// then -110 for the fifth.
					characterRawIcon.gameObject.transform.localPosition = new Vector3(330 - 110 * iconCount, 0f, 0f);
					_model.defensePartyCharacterIds.Add(units[i]);
					totalPower += character.totalPower;
					iconCount++;
				}
			}
			defensePartyPower.text = totalPower.ToString();
		}

		public void SetRivalPlayers(ArenaModel _model, PlayerInformation.InformationType _type = PlayerInformation.InformationType.ARENA)
		{
			// 対戦相手情報設定.
			for (int b = 0; b < 3; b++)
			{
				RivalPanel rivalPanel = rivalPanels[b];
				if (rivalPanel == null)
				{
					continue;
				}
				if (b >= _model.rivals.Count)
				{
					rivalPanel.panel.SetActive(false);
					continue;
				}
				rivalPanel.panel.SetActive(true);
				rivalPanel.name.text = _model.rivals[b].info.name;
				rivalPanel.rank.text = _model.rivals[b].Ranking.ToString();
				rivalPanel.power.text = _model.rivals[b].info.totalPower.ToString();

				// The rival's index b is passed where the icon stores its player id, and the click
				// callback uses that stored value as an index into rivals to find the real player
				// id and info.
				AvatarIcon avatarIcon = AvatarHelper.CreateIcon(_model.rivals[b].info.iconId, _model.rivals[b].info.iconFrameId, b, delegate(AvatarIcon _icon) {
					SoundPlayer.Instance.PlayButtonOK();
					PlayerInformation.Show(_model.rivals[_icon.playerId].info.playerId, _type, UIRoot, _model.rivals[_icon.playerId].info);
				});
				if (avatarIcon != null)
				{
					_model.rivals[b].icon = avatarIcon;
					avatarIcon.SetNPC(_model.rivals[b].info.isNpcPlayer);
					avatarIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					avatarIcon.transform.SetParent(rivalPanel.emitter, false);
				}
				// While a cooldown is running the battle buttons are grayed and made
				// non-interactable; ResetCoolDownTime undoes this when the timer expires.
				if (_model.CoolDownSecond > 0)
				{
					rivalPanel.battleText.SetColor(colorStyleC);
					rivalPanel.battleImage.material = Instantiate(Resources.Load("QuestBattle/GrayScale")) as Material;
					rivalPanel.battleButton.image.sprite = spriteDisableButton;
					rivalPanel.battleButton.interactable = false;
				}
			}
		}

		/// <summary>
		/// Receives the model after a claim along with the amount just received: if no reward
		/// remains, the claim widgets and the badge for the given arena kind are disabled. The
		/// popup shows _reward, not the remaining balance, and appears only when the medal's master
		/// data is found.
		/// </summary>
		public void ShowGetArenaReward(ArenaModel _model, int _reward, bool _isArena)
		{
			if (_model.Reward <= 0)
			{
				receiveButtonText.SetColor(colorStyleE);
				medalAmount.SetColor(colorStyleE);
				arenaMedal.GetComponent<Image>().material = Instantiate(Resources.Load("QuestBattle/GrayScale")) as Material;
				receiveButton.image.sprite = spriteDisableButton;
				rewaedBadge.SetActive(false);

				if (_isArena)
				{
					arenaRewardBadge.SetActive(false);
				}
				else
				{
					grandArenaRewardBadge.SetActive(false);
				}
			}
			medalAmount.text = _model.Reward.ToString();
			hourRewardText.text = string.Format(I18n.Instance.t("reward_per_hour", "arena"), _model.HourReward.ToString());
			// 取得通知.
			MedalData dataByName = GameManager.Instance.master.ShopMaster.Data.GetMedalDataByName("TOKEN_ID_ARENA_MEDAL");
			if (dataByName != null)
			{
				ItemReceivedPopup.Show(new List<ReceivedItem>
				{
					new ReceivedItem(dataByName.medalId, _reward, 5, 0, 1)
				}, UIRoot, 1);
			}
		}

		public void ShowArenaNoReward()
		{
			RecommendPopup recommendPopup = RecommendPopup.Show(600f, 350f);
			recommendPopup.SetContents(RecommendPopup.Type.ARENA_INCREASES_OVER_TIME, null);
			recommendPopup.SetTransformParent(UIRoot);
		}

		public void ShowConfirmPurchaseGem()
		{
			RecommendPopup recommendPopup = RecommendPopup.Show(600f, 350f);
			recommendPopup.SetContents(RecommendPopup.Type.GEM, null);
			recommendPopup.SetTransformParent(UIRoot);
		}

		public void ShowArenaGroupList(List<ArenaGroupInfo> _groups, int _highestRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
		{
			ArenaGroupListPopup.Show(UIRoot, _groups, _highestRank, _arenaChangeTimeSinceLevelLoad, _groupType);
		}

		public void ShowArenaHistory(Dictionary<string, object> _data)
		{
			// Without history data the panel still opens with the empty label showing, and this
			// view is hidden just as it is in the filled case.
			if (_data == null || ! _data.ContainsKey("histories"))
			{
				historyArenaLabel.SetActive(true);
				historyGrandArenaLabel.SetActive(false);
				labelNotHistory.SetActive(true);
				arenaHistory.SetActive(true);
				slideButton.SetActive(false);
				gameObject.SetActive(false);
				return;
			}

			var jsonNode = JSON.Parse(_data["histories"].ToString());
			ArenaHistoryListUIView listUIView = arenaHistory.GetComponent<ArenaHistoryListUIView>();
			listUIView.SetArenaHistories(jsonNode);

			// The empty label is shown by default and hidden only when the parsed list has
			// entries.
			labelNotHistory.SetActive(true);
			if (jsonNode.Count > 0)
			{
				labelNotHistory.SetActive(false);
			}
			
			historyArenaLabel.SetActive(true);
			historyGrandArenaLabel.SetActive(false);
			arenaHistory.SetActive(true);
			// An already initialized scroll is reset first so that items from an earlier open are
			// not kept.
			if( historyScroll.isInitialized == true ) {
				historyScroll.ResetData();
			}
			historyScroll.Initialize(listUIView.ArenaHistories.Count, 0);
			int count = 0;
			// 要素が存在する場合.
			foreach (RectTransform rect in historyScroll.GetItemList()) {
				ItemArenaHistory item = rect.GetComponent<ItemArenaHistory>();

				if( item != null) {
					item.SetHistoryList(listUIView, ItemArenaHistory.HISTORY_TYPE_ARENA);
				}
				count++;
			}

			// The scroll is initialized a second time with the same count after each item has been
			// bound to the list view.
			historyScroll.Initialize(listUIView.ArenaHistories.Count, 0);

			slideButton.SetActive(false);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Every key read from _data must be present or the dictionary lookup throws; "questId" is
		/// passed through without conversion.
		/// </summary>
		public void SetArenaBattleParty(Dictionary<string, object> _data)
		{
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, new Dictionary<string, object>
			{
				{
					"type",
					5
				},
				{
					"ranking",
					_data["ranking"].ToInt()
				},
				{
					"playerId",
					_data["player_id"].ToInt()
				},
				{
					"playerName",
					_data["player_name"].ToString()
				},
				{
					"iconId",
					_data["icon_id"].ToInt()
				},
				{
					"frameId",
					_data["icon_frame_id"].ToInt()
				},
				{
					"interval",
					_data["time"].ToInt()
				},
				{
					"own_ranking",
					arena.Ranking
				},
				{
					"questId",
					_data["arena_quest_id"]
				},
				{
					"battleId",
					5
				}
			});
			// This view is hidden while the formation panel is open, and the close callback brings
			// it back.
			partyFormation.Open(delegate
			{
				gameObject.SetActive(true);
			});
			gameObject.SetActive(false);
		}

		public void SetVisible(bool _visible)
		{
			gameObject.SetActive(_visible);
			background.gameObject.SetActive(_visible);
		}

		/// <summary>
		/// Returns true only when the history panel was open over a visible background, restoring
		/// the slide button and this view. A false result tells the caller that nothing was closed.
		/// </summary>
		public bool CloseArenaHistory()
		{
			if (arenaHistory.activeSelf && background.gameObject.activeSelf)
			{
				slideButton.SetActive(true);
				gameObject.SetActive(true);
				arenaHistory.SetActive(false);
				return true;
			}
			return false;
		}

		public virtual void PressChangeGroupButton()
		{
			arena.RequestGetArenaGroupList();
		}

		public virtual void PressHistoryButton()
		{
			arena.RequestGetArenaHistoryList();
		}

		public virtual void PressRankingButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.RANKING, new Dictionary<string, object>
			{
				{
					"tabType",
					RankingUIView.TypeRankTabGroups.ARENA
				}
			});
		}

		public virtual void PressResetCoolDownButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			Player player = GameManager.GetPlayer();
			// The gem balance is checked before the confirmation popup, so the request is only
			// sent after the player confirms an affordable reset.
			if (player.gem < arena.CoolDownResetPrice)
			{
				ShowConfirmPurchaseGem();
				return;
			}
			ConfirmUseResourcePopup.Show(2, arena.CoolDownResetPrice, I18n.Instance.t("arena_reset_cooldown"), UIRoot, delegate
			{
				arena.RequestResetArenaCoolDownTime();
			});
		}

		public virtual void PressRewardButton()
		{
			// With nothing to claim, no request is sent and the same popup as ShowArenaNoReward is
			// shown.
			if (arena.Reward <= 0)
			{
				RecommendPopup recommendPopup = RecommendPopup.Show(600f, 350f);
				recommendPopup.SetContents(RecommendPopup.Type.ARENA_INCREASES_OVER_TIME, null);
				recommendPopup.SetTransformParent(UIRoot);
				return;
			}
			arena.RequestGetArenaReward();
		}

		public virtual void PressReloadRivalsButton()
		{
			arena.RequestResetArenaRivals();
		}

		public virtual void PressDefensePartyButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// The current defense ids are passed to the formation scene; these are the ones
			// SetDefenceParty last collected.
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, new Dictionary<string, object>
			{
				{
					"type",
					6
				},
				{
					"characterIds",
					arena.defensePartyCharacterIds
				}
			});
			// On close the defense party is redrawn from the party holder, so edits made in the
			// formation panel show up here.
			partyFormation.Open(delegate
			{
				gameObject.SetActive(true);
				SetDefenceParty(arena, CommonConst.PARTY_ID_ARENA_DEFENSE);
				LoadingManager.Instance.HideLoading();
			});
			gameObject.SetActive(false);
		}

		public virtual void PressBattleStart(int _index)
		{
			arena.RequestArenaBattleStartCheck(_index);
		}

		/// <summary>
		/// One rival slot's widgets, set in the inspector; panel is the root toggled when there are
		/// fewer rivals than slots.
		/// </summary>
		[Serializable]
		public class RivalPanel
		{
			[SerializeField]
			public StyledText name;
			[SerializeField]
			public StyledText rank;
			[SerializeField]
			public StyledText power;
			[SerializeField]
			public Transform emitter;
			[SerializeField]
			public Button battleButton;
			[SerializeField]
			public I18nText battleText;
			[SerializeField]
			public Image battleImage;
			[SerializeField]
			public GameObject panel;
		}
	}
}
