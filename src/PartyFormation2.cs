/*
 * Runs the party formation screen: Open reads the PARTY scene data, picks an
 * IPartyFormationStrategy in CreateTypeProcess from the party id, and then OpenProcess waits for
 * the background, the party data and the optional character ranking before filling the party. The
 * player's characters live in iconList, and rental characters live in mercenaryList, which is
 * built on demand. Tapping an icon goes through SelectUnit, which copies it into unitIcons, the
 * party row of up to five icons. The strategy typeProcess is consulted at most steps and finishes
 * the flow in SceneTransition. Restriction lists decide which icons are greyed and unselectable.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Saga.Characters.HorizonScrollCharacters;
using Saga.Tutorials;

namespace Saga
{
	public class PartyFormation2 : MonoBehaviour, IReceivePacketHandler, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Swaps GameObject names so that the pair shown under the equipment preset feature carries
		/// the names StartButton and Button, and the other pair carries the NoUse names. Only the
		/// two start buttons are null-checked, so both auto-select buttons must be assigned
		/// whenever both start buttons are.
		/// </summary>
		private void Awake()
		{
			if ((startButton != null) && (usePresetStartButton != null))
			{
				if (GameManager.GetFeature().IsOpened("equipment_preset"))
				{
					startButton.name           = "NoUseStartButton";
					usePresetStartButton.name  = "StartButton";
					autoSelectButton.name      = "NoUseAutoSelectButton";
					presetAutoSelectButton.name= "Button";
				}
				else
				{
					startButton.name           = "StartButton";
					usePresetStartButton.name  = "NoUseStartButton";
					autoSelectButton.name      = "Button";
					presetAutoSelectButton.name = "NoUseAutoSelectButton";
				}
			}
		}

		public int EventId
		{
			get
			{
				return this.eventId;
			}
		}

		public bool isExistAlliveCharacter
		{
			get;
			private set;
		}

		public List<int> DisableCharacterIdList
		{
			get { return this.disableCharacterIdList; }
		}

		public UnityEngine.Events.UnityAction CloseAction
		{
			get
			{
				return this.closeAction;
			}
		}

		public bool IsInitialized
		{
			get { return this.isInitialized; }
		}

		/// <summary>
		/// The setter turns any value outside 0..99999 into 1, so for example 123456 becomes party
		/// 1 and CreateTypeProcess then builds a normal quest strategy.
		/// </summary>
		public int PartyId
		{
			get { return this.partyId; }
			set
			{
				if ((value < 0) || (value > 99999))
				{
					value = 1;
				}

				this.partyId = value;
			}
		}

		public List<Character> CharacterList
		{
			get
			{
				return this.characterList;
			}
		}

		public void Initialize()
		{
			this.Initialize(0);
		}

		/// <summary>
		/// Runs once per instance; later calls, including every call Open makes, return at once.
		/// The character list is built from the event id given here, and Open may overwrite the
		/// eventId field afterwards from scene data.
		/// </summary>
		public void Initialize(int _eventId)
		{
			if (this.isInitialized)
			{
				return;
			}

			this.eventId = _eventId;

			ResourceManager rMgr = Singleton<ResourceManager>.Instance;
			// The sprite arrives asynchronously; isBackgroundLoaded is what OpenProcess polls
			// before it hides the loading overlay and shows the screen.
			rMgr.GetAssetBundle(BG_PATH, AssetType.SPRITE, false, (UnityEngine.Object _res) =>
			{
				if (this.background == null)
				{
					return;
				}
				this.background.sprite = _res as Sprite;
				this.background.color = new Color(1f, 1f, 1f, 1f);
				this.isBackgroundLoaded = true;
			});

			Dictionary<int, Character> charas =
				GameManager.Instance.charactersHolder.Gets(true, this.eventId);
			foreach (int key in charas.Keys)
			{
				this.characterList.Add(charas[key]);
			}
			this.characterList.Sort(CharacterSort.Default);

			// The tab callback creates rental icons only while mercenaryList is null, so switching
			// tabs again reuses the existing list until Close or PressReloadButton nulls it.
			this.filterable = new UIUnitsListStandardFilter<PartyListUIView.CharacterListSimpleIcon>(null, (int _tabId) =>
			{
				if (this.mercenaryList == null)
				{
					StartCoroutine(this.CreateMercenaryIcons());
				}
			}, this.unlockedGrid, this.mercenaryGrid);
			this.scrollFilter.AddFilter(this.filterable);

			// Runs when the filter switches between own and rental tabs; typeProcess may still be
			// null here because it is only created in Open, which is why it is null-checked. The
			// rental suggestion only appears on the own tab, when rentals are allowed and fewer
			// than five own icons exist.
			this.scrollFilter.mercenaryCallback = (_active) => 
			{
				RentalText.gameObject.SetActive(false);
				RentalLimitText.gameObject.SetActive(false);
				RentalLimitCountText.gameObject.SetActive(false);
				if (_active == false && typeProcess != null && iconList != null)
				{
					goRecommendRental.SetActive(this.typeProcess.IsMercenaryEnable() && this.iconList.GetIcons().Count < 5);
				}
				else
				{
					goRecommendRental.SetActive(false);
				}
				reloadButton.gameObject.SetActive(_active);
				NoBattleChacracterText.gameObject.SetActive(!_active && !this.isExistAlliveCharacter);
				if (typeProcess != null && typeProcess.IsMercenaryEnable())
				{
					typeProcess.SwitchMercenary(_active);
				}
			};

			this.iconList = new PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon>(this.characterList);
			this.iconList.CreateList(this.unlockedGrid);
			this.SetViewType(PartyFormation2.SubStatusView);

			this.scrollRect.verticalNormalizedPosition = 1f;
			this.filterable.UpdateUnitsList(this.iconList);
			// isPlaySE is turned off around ShowAllUnits so the programmatic tab reset does not
			// play the selection sound.
			this.scrollFilter.isPlaySE = false;
			this.scrollFilter.ShowAllUnits();
			this.scrollFilter.isPlaySE = true;

			if (this.RentalText != null)
			{
				// The 15-unit downward shift is applied once, because Initialize returns early on
				// every later call.
				RectTransform rTra = this.RentalText.transform as RectTransform;
				rTra.anchoredPosition = new Vector2(rTra.anchoredPosition.x, rTra.anchoredPosition.y - 15.0f);
			}

			this.isInitialized = true;

			// 言語毎に攻略事例の表示切替
			if (I18n.Instance.isJapanese)
			{
				this.iconBattle.SetActive(false);
			}
			else
			{
				this.iconBattle.SetActive(true);
			}

			if (this.buttonCharacterRanking != null)
			{
				this.buttonCharacterRanking.SetActive(false);
			}

			this.characterRankingTarget = null;
			this.characterRankingDatas = null;
		
			if (this.changePresetButton != null)
			{
				this.changePresetButton.SetActive(GameManager.GetFeature().IsOpened("equipment_preset"));
			}
		}

		/// <summary>
		/// A negative argument reuses the stored eventId, but a non-negative one is not stored, so
		/// later reloads without an argument go back to the old event. The rebuilt icons carry none
		/// of the bindings, colours or restriction greying that SetPlayerCharacterIconStatus
		/// applies.
		/// </summary>
		public void Reload(int _eventId = -1)
		{
			if (this.isInitialized == false)
			{
				return;
			}

			this.characterList.Clear();
			List<PartyListUIView.CharacterListSimpleIcon> icons = this.iconList.GetIcons();
			for (int i = 0; i < icons.Count; i++)
			{
				// Only the character icon GameObjects are destroyed; the old iconList object is
				// then replaced wholesale.
				Destroy(icons[i].GetCharacterIcon().gameObject);
			}

			if (_eventId < 0)
			{
				_eventId = this.eventId;
			}
			Dictionary<int, Character> charas =
				GameManager.Instance.charactersHolder.Gets(true, _eventId);
			foreach (int key in charas.Keys)
			{
				this.characterList.Add(charas[key]);
			}
			this.characterList.Sort(CharacterSort.Default);

			this.iconList = new PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon>(this.characterList);
			this.iconList.CreateList(this.unlockedGrid);
			this.SetViewType(PartyFormation2.SubStatusView);
			this.filterable.UpdateUnitsList(this.iconList);
			this.scrollFilter.isPlaySE = false;
			this.scrollFilter.ShowAllUnits();
			this.scrollFilter.isPlaySE = true;
		}

		private void Update()
		{
			// Needs typeProcess, which only CreateTypeProcess sets during Open; it is called every
			// frame while this component is active.
			this.typeProcess.OnUpdate();
		}

		private void OnDestroy()
		{
			if (this.background != null)
			{
				this.background.sprite = null;
			}
		}

		/// <summary>
		/// Each visible element comes in a normal and a preset variant, and exactly one of each
		/// pair is shown. The change-slot button also needs typeProcess to allow it.
		/// </summary>
		private void SetEquipmentPresetUI(bool _usePresetLayout = false)
		{
			if (this.usePresetStartButton != null && this.startButton != null)
			{
				// プリセット使用時：プリセットボタンを使う
				this.usePresetStartButton.SetActive(_usePresetLayout);
				this.startButton.SetActive(!_usePresetLayout);
			}
			
			if (this.usePresetTotalPower != null && this.totalPower != null)
			{
				this.usePresetTotalPower.SetActive(_usePresetLayout);
				this.totalPower.SetActive(!_usePresetLayout);
			}
			
			if (this.changePresetButton != null)
			{
				// プリセット使用時：切り替えボタン有効化
				this.changePresetButton.SetActive(_usePresetLayout && typeProcess.IsChangeSlotButtonEnable());
			}
			
			if (this.autoSelectButton != null && this.presetAutoSelectButton != null)
			{
				// プリセット使用時：プリセットボタンを使う
				this.autoSelectButton.SetActive(!_usePresetLayout);
				this.presetAutoSelectButton.SetActive(_usePresetLayout);
			}
			
			// presetTotalPowerIconImage is not checked here, yet the load callback passes it to
			// SetLoadedImages, so it must be assigned whenever the three checked images are.
			if (this.changePresetButtonIconImage != null && this.changePresetButtonImage && this.countDownBaseImage)
			{
				if (Singleton<ResourceManager>.Instance.IsExist(preseticonPath) && Singleton<ResourceManager>.Instance.IsExist(presetButtonPath))
				{
					// OpenProcess keeps yielding while this flag is true, so the screen only
					// appears once the preset sprites are set; if either asset path is missing,
					// the flag stays false and nothing waits.
					waitingPresetImages = true;
					var assetPaths = new Dictionary<string, AssetType>();
					assetPaths.Add(preseticonPath, AssetType.SPRITESHEET);
					assetPaths.Add(presetButtonPath, AssetType.SPRITESHEET);
					Singleton<ResourceManager>.Instance.GetAssetBundle(assetPaths, true, (string[] _res) =>
					{
						waitingPresetImages = false;
						
						SetLoadedImages(preseticonPath, "equipment_set_icon", "icon_equipment_m", this.changePresetButtonIconImage);
						SetLoadedImages(presetButtonPath, "equipment_set_organization", "base_time", this.countDownBaseImage);
						SetLoadedImages(presetButtonPath, "equipment_set_organization", "btn_generic_white_s_arrow", this.changePresetButtonImage);
						SetLoadedImages(presetButtonPath, "equipment_set_organization", "icon_attack", this.presetTotalPowerIconImage);
					}, false);
				}
			}
		}
		
		/// <summary>
		/// Hides the target first, so it stays hidden when the sheet or the named sprite is absent.
		/// The sprite is matched by exact object name among the sheet's sub-assets, and the method
		/// returns true only when one was found and applied.
		/// </summary>
		private bool SetLoadedImages(string _path, string _fileName, string _spriteName, Image _targetImage)
		{
			_targetImage.enabled = false;
			
			var loadSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(_path, _fileName);
			if (loadSprites != null)
			{
				Sprite sprite = (Sprite)Array.Find<UnityEngine.Object>(loadSprites, (UnityEngine.Object item)=>{ return (item.name == _spriteName); });
				if (sprite != null)
				{
					_targetImage.sprite = sprite;
					_targetImage.enabled = true;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Party ids map to strategies by range: below 10000 the exact EntryType is matched,
		/// 10000–14999 is connect battle (joining or hosting by isConnectJoin), 15000–19999 is
		/// tower, 60001–69999 is scenario, and every other id below 100000 is a normal quest. For
		/// example, 60000 and 25000 both fall through to QuestPartyFormation with the id unchanged.
		/// </summary>
		private void CreateTypeProcess(Dictionary<string, object> _data)
		{
			if (this.PartyId < 10000)
			{
				switch (this.PartyId)
				{
				case (int)Party.EntryType.NORMAL_QUEST:
					this.typeProcess = new QuestPartyFormation(_data, this);
					break;

				case (int)Party.EntryType.ARENA:
					this.typeProcess = new ArenaPartyFormation(_data, this);
					break;

				case (int)Party.EntryType.ARENA_DEFENSE:
					this.typeProcess = new ArenaDefensePartyFormation(_data, this);
					break;

				case (int)Party.EntryType.GRANDARENA:
				case (int)Party.EntryType.GRANDARENA1:
				case (int)Party.EntryType.GRANDARENA2:
					this.typeProcess = new GrandArenaPartyFormation(_data, this);
					break;

				case (int)Party.EntryType.GRANDARENA_DEFENSE:
				case (int)Party.EntryType.GRANDARENA_DEFENSE1:
				case (int)Party.EntryType.GRANDARENA_DEFENSE2:
					this.typeProcess = new GrandArenaDefensePartyFormation(_data, this);
					break;

				case (int)Party.EntryType.GUILD_BATTLE:
					this.typeProcess = new GuildBattlePartyFormation(_data, this);
					break;

				case (int)Party.EntryType.GUILD_BATTLE_DEFENSE:
					this.typeProcess = new GuildBattleDefensePartyFormation(_data, this);
					break;

				case (int)Party.EntryType.NORMAL_QUEST_ADMISSION:
					this.typeProcess = new LockedQuestPartyFormation(_data, this);
					break;

				// An unknown id below 10000 gets the quest strategy and is reset to party 1, so
				// saving writes to the normal quest party.
				default:
					this.typeProcess = new QuestPartyFormation(_data, this);
					this.PartyId = 1;
					break;
				}
			}
			else if (this.PartyId < 15000)
			{
				// isConnectJoin comes from the mere presence of the "is_join" key in the scene
				// data during Open.
				if (this.isConnectJoin)
				{
					this.typeProcess = new ConnectBattleJoinPartyFormation(_data, this);
				}
				else
				{
					this.typeProcess = new ConnectBattlePartyFormation(_data, this);
				}
			}
			// 塔
			else if (this.PartyId < 20000)
			{
				this.typeProcess = new TowerPartyFormation(_data, this);
			}
			// シナリオ
			else if (this.PartyId > 60000 && this.PartyId < 70000)
			{
				this.typeProcess = new ScenarioQuestPartyFormation(_data, this);
			}
			// クエスト
			else if (this.PartyId < 100000)
			{
				this.typeProcess = new QuestPartyFormation(_data, this);
			}
			else
			{
				this.typeProcess = new QuestPartyFormation(_data, this);
				this.PartyId = 1;
			}
		}

		/// <summary>
		/// With _reOpen false, a second Open while the screen is already open does nothing; with
		/// true, it runs again and re-reads the scene data. The screen object is only activated at
		/// the end of OpenProcess.
		/// </summary>
		public void Open(UnityEngine.Events.UnityAction _action = null, string _titleText = null, bool _reOpen = false, int _eventId = 0)
		{
			if (!_reOpen && isOpen == true)
			{
				return;
			}
			
			isOpen = true;
			
			// バックボタン処理
			SceneManager.Instance.AddBackKeyActionEvent(PressBackButton);
			
			this.Initialize(_eventId);

			this.characterRankingTarget = null;
			this.characterRankingDatas = null;

			// When no scene data exists, PartyId, the restriction lists and the params keep their
			// previous values, and CreateTypeProcess receives null.
			Dictionary<string, object> data = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.PARTY) as Dictionary<string, object>;
			if (data != null)
			{
				if (data.ContainsKey("type"))
				{
					this.PartyId = data["type"].ToInt();
				}
				if (data.ContainsKey("is_join"))
				{
					this.isConnectJoin = true;
				}
				else
				{
					this.isConnectJoin = false;
				}

				if (data.ContainsKey("gender_restrictions_list") && data["gender_restrictions_list"] != null)
				{
					// The field now holds the scene data's own list object, so a later Open
					// without this key clears that object in place. The same holds for the other
					// lists and characterParams below.
					this.genderRestrictionsList = (List<int>)data["gender_restrictions_list"];
				}
				else
				{
					this.genderRestrictionsList.Clear();
				}
				if (data.ContainsKey("race_restrictions_list") && data["race_restrictions_list"] != null)
				{
					this.raceRestrictionsList = (List<int>)data["race_restrictions_list"];
				}
				else
				{
					this.raceRestrictionsList.Clear();
				}
				if (data.ContainsKey("type_restrictions_list") && data["type_restrictions_list"] != null)
				{
					this.typeRestrictionsList = (List<int>)data["type_restrictions_list"];
				}
				else
				{
					this.typeRestrictionsList.Clear();
				}
				if (data.ContainsKey("character_id_restrictions_list") && data["character_id_restrictions_list"] != null)
				{
					this.characterIdRestrictionsList = (List<int>)data["character_id_restrictions_list"];
				}
				else
				{
					this.characterIdRestrictionsList.Clear();
				}
				if (data.ContainsKey("used_character_ids") && data["used_character_ids"] != null)
				{
					this.disableCharacterIdList = (List<int>)data["used_character_ids"];
				}
				else
				{
					this.disableCharacterIdList.Clear();
				}
				if (data.ContainsKey("character_params") && data["character_params"] != null)
				{
					this.characterParams = (Dictionary<string, CharacterBattleData>)data["character_params"];
				}
				else
				{
					this.characterParams.Clear();
				}
				// init_ac and event_id overwrite the stored values only when present; otherwise
				// the values from a previous Open or SetInitAc stay.
				if (data.ContainsKey("init_ac"))
				{
					this.initAc = data["init_ac"].ToInt();
				}
				if (data.ContainsKey("event_id"))
				{
					this.eventId = data["event_id"].ToInt();
				}

				if (data.ContainsKey("party"))
				{
					this.selectedParty = (Party)data["party"];
				}
				else
				{
					this.selectedParty = null;
				}

				if (data.ContainsKey("character_ranking_target"))
				{
					this.characterRankingTarget = (CharacterRankingData.TargetData)data["character_ranking_target"];
				}
			}

			// typeProcess is replaced on every Open, and the calls below depend on it being set.
			this.CreateTypeProcess(data);

			// 閉じる時のアクションをセットしておく
			this.closeAction = _action;

			this.textTitle.text = _titleText;
			this.textTitle.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(_titleText));

			this.mercenaryButton.SetActive(this.typeProcess.IsMercenaryEnable());
			this.mercenaryTab.SetActive(this.typeProcess.IsMercenaryEnable());

			if (this.buttonCharacterRanking != null)
			{
				this.buttonCharacterRanking.SetActive(this.characterRankingTarget != null && GameManager.GetFeature().IsOpened("character_ranking"));
			}

			// Started on GameManager because a coroutine cannot be started on an inactive object,
			// and this screen may still be inactive until OpenProcess activates it.
			GameManager.Instance.StartCoroutine(this.OpenProcess());
		}

		/// <summary>
		/// Steps run in a fixed order: party data requested, background and party data awaited
		/// (tutorial mode skips both waits), ranking fetched, list icons prepared and sorted, the
		/// party row rebuilt from the chosen party, preset UI set up, preset images awaited, and
		/// only then typeProcess.OnOpen and activation.
		/// </summary>
		private IEnumerator OpenProcess()
		{
			// パーティ情報が未取得の場合は呼び出し
			if (!GameManager.Instance.partyHolder.IsInitializedWithType(this.PartyId))
			{
				GameManager.Instance.partyHolder.InitializeWithType(this.PartyId);
			}

			while (!this.isBackgroundLoaded && !Tutorial.isAvailable)
			{
				if (!LoadingManager.Instance.IsShowLoading)
				{
					LoadingManager.Instance.ShowLoading(1f);
				}

				yield return null;
			}

			while (!GameManager.Instance.partyHolder.ready && !Tutorial.isAvailable)
			{
				yield return null;
			}

			if (this.characterRankingTarget != null && GameManager.GetFeature().IsOpened("character_ranking"))
			{
				using (PKCharacterRankingGetRanking pk = new PKCharacterRankingGetRanking(this.characterRankingTarget))
				{
					pk.Send();
					// Yielding the packet suspends until the ranking response arrives; pk.rankings
					// is read only after that.
					yield return pk;

					this.characterRankingDatas = pk.rankings;
				}
			}

			// Ranking marks are placed before the icon status and sort steps, and they sit as
			// children of the list icons.
			yield return GameManager.Instance.StartCoroutine(this.SetCharacterIconRankingMark());

			this.SetPlayerCharacterIconStatus();
			this.SetUnitIconStatus();

			this.typeProcess.SortPlayerCharacterIcons(this.iconList, this.characterParams);

			this.scrollFilter.isPlaySE = false;
			for (int i = 0; i < this.togglePartyButtons.Length; i++)
			{
				this.togglePartyButtons[i].isOn = false;
			}
			// togglePartyButtons must hold at least one toggle; the first one is always left
			// selected.
			this.togglePartyButtons[0].isOn = true;
			this.scrollFilter.isPlaySE = true;

			// Clears any party left from an earlier opening before ResettingSelectUnit fills the
			// row again.
			this.RemoveAllPartyUnit();

			// 初期パーティのセット
			Party party;
			if (this.selectedParty != null)
			{
				party = this.selectedParty;
			}
			else
			{
				party = GameManager.Instance.partyHolder.Get(this.PartyId);
			}
			this.ResettingSelectUnit(party);

			bool presetOpen = GameManager.GetFeature().IsOpened("equipment_preset");
			this.SetEquipmentPresetUI(presetOpen);

			if (presetOpen)
			{
				// Runs after ResettingSelectUnit, so the slot change recomputes total power for
				// the units just placed.
				this.SetDefaultSlot(party);
			}

			while (waitingPresetImages)
			{
				yield return null;
			}

			this.typeProcess.OnOpen();

			if (LoadingManager.Instance.IsShowLoading)
			{
				LoadingManager.Instance.HideLoading();
			}

			this.gameObject.SetActive(true);
		}

		public void SetCloseAction(UnityEngine.Events.UnityAction _action)
		{
			this.closeAction = _action;
		}

		/// <summary>
		/// Sets a one-shot flag that makes the next preset-enabled OpenProcess keep currentSlotNum
		/// instead of taking the party's stored slot.
		/// </summary>
		public void SetSaveSlot()
		{
			isSaveLastSlot = true;
		}

		private void SetDefaultSlot(Party _party)
		{
			if (isSaveLastSlot)
			{
				// 保存されている場合はリセットする
				isSaveLastSlot = false;
				// ChangePresets acts only when the slot differs, so passing the current slot
				// leaves the preset, label and total power as they are.
				ChangePresets(currentSlotNum);
			}
			else
			{
				// スロットが決められなければデフォルト(1)
				Dictionary<int, string> presets = GameManager.Instance.equipmentPresetHolder.GetPresets();
				// The party's slot is used only when presets exist and it lies in 1..GetNumSlot;
				// for example, with 3 slots, slotNum 2 selects slot 2, while 0 or 4 selects
				// DEFAULT_PRESET_SLOT.
				if (presets != null && _party.slotNum > 0 && _party.slotNum <= GameManager.Instance.equipmentPresetHolder.GetNumSlot())
				{
					ChangePresets(_party.slotNum);
				}
				else
				{
					ChangePresets(DEFAULT_PRESET_SLOT);
				}
			}
		}

		public void PressBackButton()
		{
			if (isOpen == false)
			{
				return;
			}
			SoundPlayer.Instance.PlayButtonCancel();
			this.Close();
		}

		public void PressCharacterRankingButton()
		{
			if (isOpen == false)
			{
				return;
			}

			if (this.characterRankingDatas != null && this.characterRankingTarget != null)
			{
				SoundPlayer.Instance.PlayButtonOK();
				CharacterRankingPopup.Show(this.transform.parent, this.characterRankingDatas, this.characterRankingTarget.difficulty);
			}
		}

		/// <summary>
		/// Does not check isOpen and needs typeProcess, so it relies on Open having run. The order
		/// matters: the rental list and cache are cleared and the strategy reset before the screen
		/// hides, and closeAction runs last, after the object is inactive.
		/// </summary>
		public void Close()
		{
			this.isOpen = false;
			
			// バック処理終了
			SceneManager.Instance.RemoveBackKeyActionEvent();
			
			if (this.typeProcess.IsMercenaryEnable())
			{
				if (this.mercenaryList != null)
				{
					this.mercenaryList.ClearMercenaryList(this.mercenaryGrid);
					this.mercenaryList = null;
				}
				GameManager.Instance.partyHolder.ClearMercenary();
			}

			this.typeProcess.Reset();

			this.gameObject.SetActive(false);

			if (this.closeAction != null)
			{
				this.closeAction();
			}
		}

		/// <summary>
		/// The six grand arena entry types add an alert key to the preset popup; every other party
		/// passes an empty alert. The popup calls ChangePresets with the slot picked.
		/// </summary>
		public void PressChangePresetButton()
		{
			bool isGrandArenaParty = false;
			switch (partyId)
			{
			case (int)Party.EntryType.GRANDARENA:
			case (int)Party.EntryType.GRANDARENA1:
			case (int)Party.EntryType.GRANDARENA2:
			case (int)Party.EntryType.GRANDARENA_DEFENSE:
			case (int)Party.EntryType.GRANDARENA_DEFENSE1:
			case (int)Party.EntryType.GRANDARENA_DEFENSE2:
				isGrandArenaParty = true;
				break;
			default:
				break;
			}

			SoundPlayer.Instance.PlayButtonOK();

			string alert = string.Empty;
			if (isGrandArenaParty)
			{
				alert = "select_preset_popup_grand_arena_alert";
			}

			EquipmentPresetsPopup.Show(GameObject.Find("UIRoot").transform, currentSlotNum, ChangePresets, string.Empty, alert);
		}

		/// <summary>
		/// currentSlotNum starts at 0, so the first call with any real slot always applies;
		/// repeating the current slot is a no-op.
		/// </summary>
		public void ChangePresets(int _slotNum)
		{
			if (_slotNum != currentSlotNum)
			{
				currentSlotNum = _slotNum;
				this.changePresetButtonText.text = currentSlotNum.ToString();
				GameManager.Instance.equipmentPresetHolder.ChangePreset(currentSlotNum);

				this.UpdateTotalPower();
			}
		}

		public void PressStartButton()
		{
			if (this.isInitialized == false)
			{
				return;
			}

			// Scenario-style bulk-save strategies may start with an empty party; others need at
			// least one unit. The OK sound plays in both branches.
			if (this.typeProcess.IsBulkSave() == false 
			    && this.unitIcons.Count <= 0)
			{
				MessageBox.Show(I18n.Instance.t("must_select_character"));
			}
			else
			{
				this.StartCoroutine(this.SceneTransition());
			}

			SoundPlayer.Instance.PlayButtonOK();
		}

		/// <summary>
		/// The party is sent as character_id_N keys, where N is the unit's position in the row, so
		/// rental slots leave gaps: units own, rental, own give character_id_1 and character_id_3.
		/// Rentals are passed separately through otherPlayer, rentalSort and the rental ids.
		/// </summary>
		private IEnumerator SceneTransition()
		{
			LoadingManager.Instance.ShowLoading(1);

			Dictionary<string, object> param = new Dictionary<string, object>();
			List<Character> characters = new List<Character>();

			PartyHolder partyHolder = GameManager.Instance.partyHolder;

			OtherPlayer       otherPlayer            = null;
			int               rentalSort             = 0;
			List<int>         unitIds                = new List<int>();
			int               _rentalPlayerId        = 0;
			int               _rentalCharacterId     = 0;

			int ownerPlayerId = GameManager.GetPlayer().playerId;
			for (int i = 0; i < this.unitIcons.Count; i++)
			{
				PartyUnit unitIcon = this.unitIcons[i];
				characters.Add(unitIcon.icon.character);

				// SelectUnit allows at most one rental, so the rental fields end up describing
				// that single unit.
				if (unitIcon.icon.character.ownerPlayerId != ownerPlayerId)
				{
					otherPlayer = unitIcon.otherPlayer;
					rentalSort = unitIcon.rentalSort;
				}

				if (unitIcon.icon.character.ownerPlayerId != ownerPlayerId)
				{
					_rentalPlayerId    = unitIcon.icon.character.ownerPlayerId;
					_rentalCharacterId = unitIcon.icon.character.characterId;
				}
				else
				{
					param.Add("character_id_" + (i + 1), unitIcon.icon.character.characterId);
					unitIds.Add(characters[i].characterId);
				}
			}

			// param holds only own characters at this point, so a party made of a rental alone
			// fails here unless the strategy bulk-saves.
			if (this.typeProcess.IsBulkSave() == false 
			    && param.Count <= 0)
			{
				LoadingManager.Instance.HideLoading();
				MessageBox.Show(I18n.Instance.t("rental_only_error"));
				yield break;
			}

			// 装備プリセットの機能が開放されている場合
			if (GameManager.GetFeature().IsOpened("equipment_preset"))
			{
				param.Add("slot", currentSlotNum);
			}

			while (partyHolder.ready == false)
			{
				yield return null;
			}

			// シナリオ以外はパーティ上書き
			if (this.typeProcess.IsBulkSave() == false)
			{
				partyHolder.SaveParty(this.PartyId, param);
				while (partyHolder.ready == false)
				{
					yield return null;
				}
			}
			
			partyHolder.ClearMercenary();
			Singleton<Quest>.Instance.SetPartySlot(currentSlotNum);
			Singleton<Quest>.Instance.SetPartyUnitIds(unitIds, _rentalPlayerId, _rentalCharacterId);
			yield return StartCoroutine(typeProcess.StorePartyData(characters, otherPlayer, rentalSort, currentSlotNum));
		}

		/// <summary>
		/// With mercenaryList null and the holder's rental cache cleared, the next
		/// CreateMercenaryIcons requests rentals afresh; ShowMercenaryArea redisplays the rental
		/// area.
		/// </summary>
		public void PressReloadButton()
		{
			if (this.mercenaryList != null)
			{
				this.mercenaryList.ClearMercenaryList(this.mercenaryGrid);
				this.mercenaryList = null;
			}
			GameManager.Instance.partyHolder.ClearMercenary();
			if (this.filterable != null)
			{
				this.filterable.ShowMercenaryArea();
			}

			SoundPlayer.Instance.PlayButtonOK();
		}

		public void PressChangeViewType()
		{
			this.SetViewType(this.ToggleViewType());
			SoundPlayer.Instance.PlayButtonOK();
		}

		/// <summary>
		/// LEVEL becomes LIMIT, and LIMIT or any other value becomes LEVEL.
		/// </summary>
		private PartyFormation2.SubStatusViewType ToggleViewType()
		{
			switch (PartyFormation2.SubStatusView)
			{
			case PartyFormation2.SubStatusViewType.LEVEL:
				return PartyFormation2.SubStatusViewType.LIMIT;

			case PartyFormation2.SubStatusViewType.LIMIT:
			default:
				return PartyFormation2.SubStatusViewType.LEVEL;
			}
		}

		public void SetInitAc(int _initAc)
		{
			this.initAc = _initAc;
		}

		public int GetInitAc()
		{
			return this.initAc;
		}

		/// <summary>
		/// SubStatusView is static, so the choice carries over to every later instance. NONE and
		/// ALL are stored and then return before any label or icon changes. LEVEL and LIMIT are
		/// cast straight to DefineParts to pick which icon part to show.
		/// </summary>
		private void SetViewType(PartyFormation2.SubStatusViewType _type)
		{
			PartyFormation2.SubStatusView = _type;
			switch (PartyFormation2.SubStatusView)
			{
			case PartyFormation2.SubStatusViewType.LEVEL:
				this.StatusViewTypeText.text = I18n.Instance.t("party_view_level"); // レベル表示
				break;

			case PartyFormation2.SubStatusViewType.LIMIT:
				this.StatusViewTypeText.text = I18n.Instance.t("party_view_limit"); // リミット表示
				break;

			default:
				return;
			}

			if (this.iconList != null)
			{
				foreach (PartyListUIView.CharacterListSimpleIcon icon in this.iconList.GetIcons())
				{
					CharacterIcon chara = icon.GetCharacterIcon();
					chara.SetActives(false, CharacterRawIcon.DefineParts.VIEW_TYPE);
					chara.SetActives(true, (CharacterRawIcon.DefineParts)PartyFormation2.SubStatusView);
				}
			}

			if (this.mercenaryList != null)
			{
				foreach (PartyListUIView.CharacterListMercenaryIcon icon in this.mercenaryList.GetIcons())
				{
					CharacterIcon chara = icon.GetCharacterIcon();
					chara.SetActives(false, CharacterRawIcon.DefineParts.VIEW_TYPE);
					chara.SetActives(true, (CharacterRawIcon.DefineParts)PartyFormation2.SubStatusView);
				}
			}

			// Party row icons hide their PARTY parts rather than VIEW_TYPE parts before showing
			// the chosen one.
			foreach (PartyUnit unit in this.unitIcons)
			{
				CharacterIcon unitIcon = unit.icon;
				unitIcon.SetActives(false, CharacterRawIcon.DefineParts.PARTY);
				unitIcon.SetActives(true, (CharacterRawIcon.DefineParts)PartyFormation2.SubStatusView);
			}
		}

		#region INotifyListener implementation

		/// <summary>
		/// Packets that arrive before the first Open, while typeProcess is still null, are dropped.
		/// </summary>
		public void NotifyReceivePacket(IMessage _msg)
		{
			if (this.typeProcess == null)
			{
				return;
			}

			this.typeProcess.ReceivePacket(_msg);
		}

		#endregion

		/// <summary>
		/// Matches by character id only, so a rental sharing an id with one of the player's
		/// characters counts as already in the party.
		/// </summary>
		public bool IsExistUnitIcon(int _characterId)
		{
			foreach (PartyUnit unit in this.unitIcons)
			{
				if (unit.icon.character.characterId == _characterId)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the owner id of the first unit the player does not own, or 0 when every unit is
		/// the player's own; callers treat non-zero as a rental being present.
		/// </summary>
		public int IsExistMercenaryUnitIcon()
		{
			int ownerPlayerId = GameManager.GetPlayer().playerId;
			foreach (PartyUnit unit in this.unitIcons)
			{
				if (unit.icon.character.ownerPlayerId != ownerPlayerId)
				{
					return unit.icon.character.ownerPlayerId;
				}
			}
			return 0;
		}

		/// <summary>
		/// Asks the strategy to fetch rentals only when the holder has none cached, then polls
		/// until they arrive.
		/// </summary>
		private IEnumerator CreateMercenaryIcons()
		{
			LoadingManager.Instance.ShowLoading(1);

			PartyHolder partyHolder = GameManager.Instance.partyHolder;
			if (partyHolder.IsMercenary == false)
			{
				this.typeProcess.InitializeMercenary(this.eventId);
			}

			while (partyHolder.IsMercenary == false)
			{
				yield return null;
			}

			List<Character> mercenarys = partyHolder.GetMercenary(0);
			
			// 無い場合はメッセージを出して抜ける
			if (mercenarys.Count <= 0)
			{
				this.RentalText.gameObject.SetActive(true);
				this.RentalText.text = I18n.Instance.t("rental_empty");
				LoadingManager.Instance.HideLoading();
				yield break;
			}

			mercenarys.Sort(CharacterSort.Standard);
			this.mercenaryList = new PartyListUIView.CharacterListContent<PartyListUIView.CharacterListMercenaryIcon>(mercenarys);
			this.mercenaryList.CreateList(null, this.mercenaryGrid, this.eventId);
			
			this.SetViewType(PartyFormation2.SubStatusView);
			this.SetMercenaryIconStatus();

			this.RentalText.gameObject.SetActive(true);
			this.RentalText.GetComponent<Text>().text = I18n.Instance.t("rental_comment");
			 
			this.typeProcess.UpdateMercenaryText();

			if (this.characterRankingDatas != null)
			{
				// ランキングマーク作成
				for (int i = 0; i < this.rankingMarks.Count; i++)
				{
					Destroy(this.rankingMarks[i]);
				}
				this.rankingMarks.Clear();

				ResourceLoadRequest load = new ResourceLoadRequest("Additional/CharacterRanking/CharacterRankingRankInMark", AssetType.COMMON);
				yield return load;
				
				// Find returns null when no ranking matches the target, and the loop below then
				// reads nothing.
				CharacterRankingData ranking = this.characterRankingDatas.Find((CharacterRankingData x) =>
				{
                  	return CharacterRankingData.TargetData.Compare(x.targetData, this.characterRankingTarget);
				});

				var rankIn = new HashSet<int>();
				for (int i = 0; ranking != null && i < ranking.rankDatas.Count; i++)
				{
					// A character is marked when its rank is at or above the recommended cutoff,
					// for example ranks 1 to 3 when recommendRank is 3.
					if (ranking.rankDatas[i].rank <= ranking.recommendRank)
					{
						rankIn.Add(ranking.rankDatas[i].characterId);
					}
				}

				var icons = this.mercenaryList.GetIcons();
				for (int i = 0; i < icons.Count; i++)
				{
					CharacterIcon chara = icons[i].GetCharacterIcon();
					if (rankIn.Contains(chara.character.characterId))
					{
						GameObject go = Instantiate((GameObject)load.loadObject);
						go.transform.SetParent(chara.transform, false);
						this.rankingMarks.Add(go);
					}
				}
			}

			LoadingManager.Instance.HideLoading();
		}
		
		public void ResettingSelectUnit()
		{
			Party party;
			if (this.selectedParty != null)
			{
				party = this.selectedParty;
			}
			else
			{
				party = GameManager.Instance.partyHolder.Get(this.PartyId);
			}
			this.ResettingSelectUnit(party);
		}
		
		/// <summary>
		/// Ids are copied first because RemoveUnit removes entries from unitIcons during the loop.
		/// Lookups go through the player's own list, so a selected rental whose id matches no own
		/// icon stays in the row. Party units that are restricted or missing from the list are
		/// skipped, and units are added without animation.
		/// </summary>
		private void ResettingSelectUnit(Party party)
		{
			var removeCharacter = new List<int>();
			for (int i = 0; i < this.unitIcons.Count; i++)
			{
				removeCharacter.Add(this.unitIcons[i].icon.character.characterId);
			}
			
			for (int i = 0; i < removeCharacter.Count; i++)
			{
				var removeIcon = this.iconList.GetIcon(removeCharacter[i]);
				if (removeIcon != null)
				{
					this.RemoveUnit(removeIcon);
				}
			}
			for (int i = 0; i < party.units.Count; i++)
			{
				PartyListUIView.CharacterListSimpleIcon chara = this.iconList.GetIcon(party.units[i]);
				if (chara != null)
				{
					bool isRestrict = this.CheckRestrictions(chara.GetCharacterData());
					if (!isRestrict)
					{
						this.SelectUnit(chara, false);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Recomputes each own icon's displayed hp and AC, colour, tap and long-press bindings, and
		/// isExistAlliveCharacter in one pass.
		/// </summary>
		public void SetPlayerCharacterIconStatus()
		{
			if (this.iconList == null)
			{
				return;
			}

			this.isExistAlliveCharacter = false;

			foreach (PartyListUIView.CharacterListSimpleIcon icon in this.iconList.GetIcons())
			{
				// アバターアイコンの初期状態をセット
				
				int hp = icon.GetCharacterIcon().character.hp;
				// A stored param replaces AC outright, while hp is replaced only when it is 0 or
				// more. For example, with initAc 3 and params {"12": hp -1, ac 5}, character 12
				// keeps its own hp and shows AC 5; characters without params show their own hp and
				// AC 3.
				int ac = this.initAc;
				if (this.characterParams.ContainsKey(icon.GetCharacterIcon().character.characterId.ToString()))
				{
					var param = this.characterParams[icon.GetCharacterIcon().character.characterId.ToString()];
					if (param.hp >= 0)
					{
						hp = (int)param.hp;
					}
					else
					{
						hp = icon.GetCharacterIcon().character.hp;
					}
					ac =(int)param.ac;
				}
				icon.GetCharacterIcon().SetCharacterParams(hp, ac);
				
				this.typeProcess.IconUpdate(icon.GetCharacterIcon());
				
				// アイコンのレイアウトを戻す
				icon.GetCharacterIcon().SetActives(false, CharacterRawIcon.DefineParts.PARTY);
				icon.GetCharacterIcon().SetActives(true, (CharacterRawIcon.DefineParts)PartyFormation2.SubStatusView);
				
				// 選択不可条件のチェック
				bool isRestrict = this.CheckRestrictions(icon.GetCharacterData());
				if (isRestrict)
				{
					icon.GetCharacterIcon().SetIconColor(Color.gray, icon.GetCharacterIcon().isLoading == false);
				}
				else
				{
					icon.GetCharacterIcon().SetIconColor(CharacterRawIcon.IconColors.NORMAL, icon.GetCharacterIcon().isLoading == false);
				}

				// isRestrict is captured at bind time, so a restriction change needs this method
				// to run again before the tap behaviour follows it. Restricted taps still reach
				// typeProcess.OnSelected with true.
				icon.Bind((UnitIconBase _icon) =>
				{
					PartyListUIView.CharacterListSimpleIcon chara = _icon as PartyListUIView.CharacterListSimpleIcon;
					if (chara != null)
					{
						if (!isRestrict)
						{
							this.SelectUnit(chara);
						}
						this.typeProcess.OnSelected(isRestrict);
					}
				});

				icon.BindLongPressAction((UnitIconBase _icon) =>
				{
					// With the preset feature on, the detail popup appears only if the current
					// slot exists in the presets; otherwise nothing opens, although the OK sound
					// still plays.
					if (GameManager.GetFeature().IsOpened("equipment_preset"))
					{
						// プリセットを使用する場合
						if (GameManager.Instance.equipmentPresetHolder.GetPresets().ContainsKey(this.currentSlotNum))
						{
							// プリセットを使用する場合にプリセットの情報を渡す
							CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform, null, false, false, false, this.currentSlotNum);
						}
					}
					else
					{
						CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform, null, false, false, false, 0);
					}
					SoundPlayer.Instance.PlayButtonOK();
				});

				// The flag becomes true for any unrestricted character with positive hp, and it
				// drives NoBattleChacracterText.
				if (!isRestrict && hp > 0)
				{
					this.isExistAlliveCharacter = true;
				}
			}

		}

		/// <summary>
		/// Rental icons get the same restriction greying and tap rule as own icons, but selection
		/// passes _isMercenary true so their detail popups use slot 0.
		/// </summary>
		public void SetMercenaryIconStatus()
		{
			if (this.mercenaryList == null)
			{
				return;
			}

			foreach (PartyListUIView.CharacterListMercenaryIcon icon in this.mercenaryList.GetIcons())
			{
				// 選択不可条件のチェック
				bool isRestrict = this.CheckRestrictions(icon.GetCharacterData());
				if (isRestrict)
				{
					icon.GetCharacterIcon().SetIconColor(Color.gray, icon.GetCharacterIcon().isLoading == false);
				}
				else
				{
					icon.GetCharacterIcon().SetIconColor(CharacterRawIcon.IconColors.NORMAL, icon.GetCharacterIcon().isLoading == false);
				}

				this.typeProcess.MercenaryIconUpdate(icon.GetCharacterIcon());

				icon.Bind((UnitIconBase _icon) =>
				{
					PartyListUIView.CharacterListMercenaryIcon chara = _icon as PartyListUIView.CharacterListMercenaryIcon;
					if (chara != null && !isRestrict)
					{
						this.SelectUnit(chara, true, true);
					}
				});

				icon.BindLongPressAction((UnitIconBase _icon) =>
				{
					CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform, null, false, false, false, 0);
					SoundPlayer.Instance.PlayButtonOK();
				});
			}
		}

		/// <summary>
		/// Only units the player owns get their hp and AC from characterParams, using the same rule
		/// as SetPlayerCharacterIconStatus; rental units keep the values copied at selection.
		/// </summary>
		public void SetUnitIconStatus()
		{
			// エリアに表示されているキャラクターアイコンのステータスを更新
			int ownerPlayerId = GameManager.GetPlayer().playerId;
			foreach (PartyUnit unit in this.unitIcons)
			{
				// 自分の所有キャラの場合
				if (unit.icon.character.ownerPlayerId == ownerPlayerId)
				{
					Character c = unit.icon.character;

					CharacterIcon unitIcon = unit.icon;
					int hp = c.hp;
					int ac = this.initAc;
					if (this.characterParams.ContainsKey(c.characterId.ToString()))
					{
						var param = this.characterParams[c.characterId.ToString()];
						if (param.hp >= 0)
						{
							hp = (int)param.hp;
						}
						else
						{
							hp = c.hp;
						}
						ac =(int)param.ac;
					}
					unitIcon.SetCharacterParams(hp, ac);
					unitIcon.SetImages(CharacterRawIcon.DefineParts.HP_VALUE|CharacterRawIcon.DefineParts.AC_VALUE);
				}
			}
		}

		/// <summary>
		/// Does nothing without ranking data. Otherwise it removes old marks, loads the mark
		/// prefab, and adds one mark to each own list icon whose character ranks within the
		/// recommended cutoff of the ranking matching characterRankingTarget.
		/// </summary>
		private IEnumerator SetCharacterIconRankingMark()
		{
			if (this.characterRankingDatas == null)
			{
				yield break;
			}

			for (int i = 0; i < this.rankingMarks.Count; i++)
			{
				Destroy(this.rankingMarks[i]);
			}
			this.rankingMarks.Clear();

			ResourceLoadRequest load = new ResourceLoadRequest("Additional/CharacterRanking/CharacterRankingRankInMark", AssetType.COMMON);
			yield return load;
			
			CharacterRankingData ranking = this.characterRankingDatas.Find((CharacterRankingData x) =>
			{
              	return CharacterRankingData.TargetData.Compare(x.targetData, this.characterRankingTarget);
			});
			for (int i = 0; ranking != null && i < ranking.rankDatas.Count; i++)
			{
				// ランキングマークを表示するキャラクターを探す
				if (ranking.rankDatas[i].rank <= ranking.recommendRank)
				{
					PartyListUIView.CharacterListSimpleIcon chara = this.iconList.GetIcon(ranking.rankDatas[i].characterId);
					if (chara != null)
					{
						// マークを作成
						GameObject go = Instantiate((GameObject)load.loadObject);
						go.transform.SetParent(chara.GetCharacterIcon().transform, false);

						this.rankingMarks.Add(go);
					}
				}
			}
		}

		/// <summary>
		/// An unselected icon is added only while fewer than five units are in the row; at five
		/// nothing happens. A selected icon is removed instead. The strategy may veto through
		/// IsActiveIcon, and rentals also through IsPossibleToRental.
		/// </summary>
		private void SelectUnit(PartyListUIView.SelectableIcon _icon, bool _animation = true, bool _isMercenary = false)
		{
			if (_icon.isSelected == false && this.unitIcons.Count < 5)
			{
				// キャラクター選択時チェック
				if (this.typeProcess.IsActiveIcon(_icon) == false)
				{
					return;
				}

				// 同じキャラは選べないぜー
				if (this.IsExistUnitIcon(_icon.GetCharacterData().characterId) == true)
				{
					MessageBox.Show(I18n.Instance.t("not_chosen_same_character"));
					return;
				}

				// The party icon copies the list icon's parts without AREA, and adds RENTAL for
				// characters the player does not own.
				CharacterRawIcon.DefineParts defParts = _icon.GetCharacterIcon().defParts;
				// エリア表示は除く
				defParts &= ~CharacterRawIcon.DefineParts.AREA;
				if (_icon.GetCharacterData().ownerPlayerId != GameManager.GetPlayer().playerId)
				{
					PartyHolder partyHolder = GameManager.Instance.partyHolder;
					// 派遣固有の処理
					if (this.typeProcess.IsPossibleToRental() == false)
					{
						return;
					}

					// レンタルキャラが既に入っていれば選ばせない
					if (this.IsExistMercenaryUnitIcon() != 0)
					{
						MessageBox.Show(I18n.Instance.t("rental_limit_message_only"));
						return;
					}
					defParts |= CharacterRawIcon.DefineParts.RENTAL;
				}

				// パーティアイコンに追加
				CharacterIcon partyIcon = CharacterHelper.CreateIcon(_icon.GetCharacterData(), defParts, false);
				partyIcon.SetImages(defParts, this.eventId);
				partyIcon.SetCharacterParams(_icon.GetCharacterIcon().characterHp, _icon.GetCharacterIcon().characterSkill);
				this.typeProcess.IconUpdate(partyIcon);
				partyIcon.ChangeScale(1.4f);
				partyIcon.SetActives(false, CharacterRawIcon.DefineParts.PARTY);
				partyIcon.SetActives(true, (CharacterRawIcon.DefineParts)PartyFormation2.SubStatusView);
				partyIcon.transform.SetParent(this.partyUnitArea, false);
				partyIcon.transform.position = _icon.GetIconObject().transform.position;

				// 挿入
				this.InsertPartyUnitIcon(partyIcon, _animation);

				// コスト計算
				this.typeProcess.UnitUpdated(this.unitIcons);

				// コールバック
				partyIcon.notifyClicked = delegate (Character _chara)
				{
					this.RemoveUnit(_icon);
					SoundPlayer.Instance.PlayButtonCancel();
				};

				// 詳細ダイヤログ
				partyIcon.longPressedAction = (CharacterIcon _chara) =>
				{
					if (!_isMercenary)
					{
						CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform, null, false, false, false, this.currentSlotNum);
					}
					else
					{
						CharacterDetailPopup.Show(_icon.GetCharacterData(), GameObject.Find("UIRoot").transform, null, false, false, false, 0);
					}
					SoundPlayer.Instance.PlayButtonOK();
				};

				// アイコンの選択状態の更新
				_icon.Select(true);
				this.typeProcess.IconUpdate(_icon.GetCharacterIcon());

				if (_animation)
				{
					SoundPlayer.Instance.PlayCharacterVoice(partyIcon.character.characterId, CharacterConst.VoiceType.PARTY_JOIN);
				}
			}
			else if (_icon.isSelected)
			{
				// 削除
				this.RemoveUnit(_icon);
				SoundPlayer.Instance.PlayButtonCancel();
			}
		}

		/// <summary>
		/// Removes by UniqueId, so the right unit is removed even when a rental and an own
		/// character share a character id. The list icon may already be destroyed, for example
		/// after the rental list is cleared, hence the null check before deselecting it.
		/// </summary>
		private void RemoveUnit(PartyListUIView.SelectableIcon _icon)
		{
			// リストから削除
			this.RemoveAndSlidePartyUnitIcons(_icon.GetCharacterData().UniqueId());
			this.typeProcess.UnitUpdated(this.unitIcons);

			// 選択ボタンの状態を更新
			if (_icon.GetIconObject() != null)
			{
				_icon.Select(false);
				this.typeProcess.IconUpdate(_icon.GetCharacterIcon());
			}
			this.UpdateTotalPower();
		}

		/// <summary>
		/// After a match, i is stepped back so the element that moved into that index is visited
		/// next and slid to its new slot. For example, removing B from A, B, C moves C to slot 1.
		/// </summary>
		private void RemoveAndSlidePartyUnitIcons(string _id)
		{
			bool isAfterRemoving = false;

			for (int i = 0; i < this.unitIcons.Count; i++)
			{
				if (isAfterRemoving)
				{
					iTween.MoveTo(this.unitIcons[i].icon.gameObject, this.iconTransforms[i].position, 0.2f);
				}
				if (this.unitIcons[i].icon.character.UniqueId() == _id)
				{
					GameObject destroyObject = this.unitIcons[i].icon.gameObject;
					this.unitIcons.Remove(this.unitIcons[i]);
					Destroy(destroyObject);
					isAfterRemoving = true;

					i--;
				}
			}
		}

		private void RemoveAllPartyUnit()
		{
			var iconColors = new List<CharacterIcon>();

			// The step i--, i++ leaves i at 0, so each pass handles the first entry; removing it
			// shrinks the list until Count reaches 0.
			for (int i = 0; i < this.unitIcons.Count; i--, i++)
			{
				GameObject destroyObject = this.unitIcons[i].icon.gameObject;

				if (this.unitIcons[i].icon.character.ownerPlayerId == GameManager.GetPlayer().playerId)
				{
					if (this.iconList != null)
					{
						PartyListUIView.CharacterListSimpleIcon icon = this.iconList.GetIcon(this.unitIcons[i].icon.character.characterId);
						if (icon != null)
						{
							icon.Select(false);
							iconColors.Add(icon.GetCharacterIcon());
						}
					}
				}
				else
				{
					if (this.mercenaryList != null)
					{
						PartyListUIView.CharacterListMercenaryIcon icon = this.mercenaryList.GetIcon(this.unitIcons[i].icon.character.characterId, this.unitIcons[i].icon.character.ownerPlayerId);
						if (icon != null)
						{
							icon.Select(false);
							iconColors.Add(icon.GetCharacterIcon());
						}
					}
				}
				this.unitIcons.Remove(this.unitIcons[i]);

				Destroy(destroyObject);
			}

			// IconUpdate runs on the deselected list icons only after the strategy has seen the
			// empty row.
			this.typeProcess.UnitUpdated(this.unitIcons);
			
			this.UpdateTotalPower();
			
			for (int i = 0; i < iconColors.Count; i++)
			{
				this.typeProcess.IconUpdate(iconColors[i]);
			}
		}

		/// <summary>
		/// Returns the index of the first unit that orders after the new icon, by sort and then by
		/// character id, or the end of the row. For example, with sorts 1, 3, 5 and a new sort of
		/// 3, it returns 2; with sorts 1 and 3 (id 20) and a new sort 3 with id 10, it returns 1.
		/// </summary>
		private int SearchInsertPosition(CharacterIcon _icon)
		{
			if (this.unitIcons.Count == 0)
			{
				return 0;
			}

			int ret = 0;
			foreach (PartyUnit unit in this.unitIcons)
			{
				CharacterIcon unitIcon = unit.icon;
				if (unitIcon.character.sort > _icon.character.sort
				    || (unitIcon.character.sort == _icon.character.sort && unitIcon.character.characterId > _icon.character.characterId))
				{
					return ret;
				}
				
				ret++;
			}
			
			return ret;
		}

		private void InsertPartyUnitIcon(CharacterIcon _icon, bool _animation = true)
		{
			// 挿入位置の検索
			int pos = (this.unitIcons.Count == 0) ? this.unitIcons.Count : this.SearchInsertPosition(_icon);
			
			// リストに挿入
			PartyUnit partyUnit = new PartyUnit { icon = _icon };

			int ownerPlayerId = GameManager.GetPlayer().playerId;
			PartyHolder partyHolder = GameManager.Instance.partyHolder;

			// Rental units carry their owner player and rental order from the holder;
			// SceneTransition passes these on.
			if (_icon.character.ownerPlayerId != ownerPlayerId)
			{
				partyUnit.otherPlayer = partyHolder.GetMercenaryOwnerPlayer(_icon.character.ownerPlayerId);
				partyUnit.rentalSort = partyHolder.GetMercenarySort(_icon.character.ownerPlayerId, partyUnit.icon.character.characterId);
			}

			this.unitIcons.Insert(pos, partyUnit);

			// スライド移動
			if (_animation)
			{
				// iconTransforms must hold a slot for each of the five possible positions; the
				// animated path uses world positions and the instant path uses local ones.
				iTween.MoveTo(_icon.gameObject, this.iconTransforms[pos].position, 0.2f);
			}
			else
			{
				_icon.transform.localPosition = this.iconTransforms[pos].localPosition;
			}

			// Every unit after the insertion point moves one slot right.
			for (int i = pos + 1; i < this.unitIcons.Count; i++)
			{
				if (_animation)
				{
					iTween.MoveTo(this.unitIcons[i].icon.gameObject, this.iconTransforms[i].position, 0.2f);
				}
				else
				{
					this.unitIcons[i].icon.transform.localPosition = this.iconTransforms[i].localPosition;
				}
			}

			this.UpdateTotalPower();
		}

		/// <summary>
		/// Sums each unit's character totalPower; the preset feature decides which of the two
		/// labels receives it.
		/// </summary>
		private void UpdateTotalPower()
		{
			// パーティの合計戦闘力
			int totalPower = 0;
			foreach (PartyUnit unit in this.unitIcons)
			{
				totalPower += unit.power;
			}
			if (GameManager.GetFeature().IsOpened("equipment_preset"))
			{
				this.usePresetTotalPowerText.text = totalPower.ToString();
			}
			else
			{
				this.textTotalPower.text = totalPower.ToString();
			}
		}

		public void AddDisableCharacter(int _characterId)
		{
			if (!this.disableCharacterIdList.Contains(_characterId))
			{
				this.disableCharacterIdList.Add(_characterId);
			}
		}

		/// <summary>
		/// A non-null list is kept as is, so later AddDisableCharacter calls add to the caller's
		/// list.
		/// </summary>
		public void SetDisableCharacter(List<int> _disableCharacter)
		{
			if (_disableCharacter != null)
			{
				this.disableCharacterIdList = _disableCharacter;
			}
			else
			{
				this.disableCharacterIdList.Clear();
			}
		}

		/// <summary>
		/// Returns true when the character is blocked. An empty list imposes no limit; a non-empty
		/// gender, race, type or id list requires membership, while the used-ids list excludes its
		/// members.
		/// </summary>
		public bool CheckRestrictions(Character _character)
		{
			// 性別
			if (this.genderRestrictionsList.Count > 0 && !this.genderRestrictionsList.Contains(_character.gender.ToInt()))
			{
				return true;
			}

			// 種族
			if (this.raceRestrictionsList.Count > 0 && !this.raceRestrictionsList.Contains(_character.race.ToInt()))
			{
				return true;
			}

			// 属性
			if (this.typeRestrictionsList.Count > 0 && !this.typeRestrictionsList.Contains(_character.type.ToInt()))
			{
				return true;
			}

			// キャラクターID
			if (this.characterIdRestrictionsList.Count > 0 && !this.characterIdRestrictionsList.Contains(_character.characterId.ToInt()))
			{
				return true;
			}

			// 使用済みキャラクターID
			if (this.disableCharacterIdList.Count > 0 && this.disableCharacterIdList.Contains(_character.characterId.ToInt()))
			{
				return true;
			}

			int playerId = GameManager.GetPlayer().playerId;
			// Only owned characters with stored params of hp 0 are blocked; a negative hp (hp not
			// overridden) is not, and rentals are not checked for hp.
			if (_character.ownerPlayerId == playerId && this.characterParams != null)
			{
				string charaId = _character.characterId.ToString();
				if (this.characterParams.ContainsKey(charaId))
				{
					CharacterBattleData param = this.characterParams[charaId];
					if (param != null && (int)param.hp == 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void OnRecommend()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.OnRecommendProgress();
		}

		/// <summary>
		/// Clears the row, then picks characters in order of special type (high first), totalPower
		/// (high first) and character id (low first). The first pass caps formation types at 2
		/// FRONT, 2 MAGIC and 1 REAR. If fewer than five are added, a second pass fills up from any
		/// allowed character not yet taken, so three strong FRONT characters can end up together.
		/// </summary>
		public void OnRecommendProgress()
		{
			if (!this.isInitialized)
			{
				return;
			}

			var currentTypeCount = new Dictionary<CharacterConst.FormationType, int>
			{
				{ CharacterConst.FormationType.FRONT, 0 },
				{ CharacterConst.FormationType.MAGIC, 0 },
				{ CharacterConst.FormationType.REAR, 0 }
			};
			var maxTypeCount = new Dictionary<CharacterConst.FormationType, int>
			{
				{ CharacterConst.FormationType.FRONT, 2 },
				{ CharacterConst.FormationType.MAGIC, 2 },
				{ CharacterConst.FormationType.REAR, 1 }
			};

			this.RemoveAllPartyUnit();
			var addCharacter = new List<int>();
			var list = new List<PartyListUIView.CharacterListSimpleIcon>();
			list = this.iconList.GetIcons();
			
			list.Sort((PartyListUIView.CharacterListSimpleIcon a, PartyListUIView.CharacterListSimpleIcon b) =>
			          {
				if (a.GetCharacterData().GetSpecialType(this.eventId) != b.GetCharacterData().GetSpecialType(this.eventId))
				{
					return b.GetCharacterData().GetSpecialType(this.eventId) - a.GetCharacterData().GetSpecialType(this.eventId);
				}
				if (a.GetCharacterData().totalPower != b.GetCharacterData().totalPower)
				{
					return b.GetCharacterData().totalPower - a.GetCharacterData().totalPower;
				}
				return a.GetCharacterData().characterId - b.GetCharacterData().characterId;
			});

			for (int i = 0; i < list.Count; i++)
			{
				PartyListUIView.CharacterListSimpleIcon chara = list[i];
				CharacterConst.FormationType formation = chara.GetFormationType();
				bool isRestrict = this.CheckRestrictions(chara.GetCharacterData())	||
					!this.typeProcess.IsActiveIcon(chara);
				// Characters whose formation type is not FRONT, MAGIC or REAR are skipped in both
				// passes.
				if (isRestrict || !currentTypeCount.ContainsKey(formation))
				{
					continue;
				}

				if (currentTypeCount[formation] < maxTypeCount[formation])
				{
					this.SelectUnit(chara, false);
					currentTypeCount[formation]++;
					addCharacter.Add(chara.GetCharacterData().characterId);
					// addCharacter counts attempts, even if SelectUnit declines one, so the
					// five-unit stop can come before five units are actually in the row.
					if (addCharacter.Count >= 5)
					{
						break;
					}
				}
			}
			
			if (addCharacter.Count < 5)
			{
				for (int i = 0; i < list.Count; i++)
				{
					PartyListUIView.CharacterListSimpleIcon chara = list[i];
					CharacterConst.FormationType formation = chara.GetFormationType();
					bool isRestrict = this.CheckRestrictions(chara.GetCharacterData())	||
						!this.typeProcess.IsActiveIcon(chara);
					if (isRestrict || !currentTypeCount.ContainsKey(formation) ||
					    	addCharacter.Contains(chara.GetCharacterData().characterId))
					{
						continue;
					}

					this.SelectUnit(chara, false);
					currentTypeCount[formation]++;
					addCharacter.Add(chara.GetCharacterData().characterId);
					if (addCharacter.Count >= 5)
					{
						break;
					}
				}
			}
		}

		public void SetUnitListOffset(int _offset)
		{
			this.scrollFilter.offsetTop = _offset;
		}

		/// <summary>
		/// Values 1 to 3 show the number badge with only the matching On object; any other value
		/// hides the badge. The Off objects are not touched.
		/// </summary>
		public void SetPartyNumber(int _number)
		{
			switch (_number)
			{
			case 1:
				this.partyNumber.SetActive(true);
				this.party1On.SetActive(true);
				this.party2On.SetActive(false);
				this.party3On.SetActive(false);
				break;
				
			case 2:
				this.partyNumber.SetActive(true);
				this.party1On.SetActive(false);
				this.party2On.SetActive(true);
				this.party3On.SetActive(false);
				break;

			case 3:
				this.partyNumber.SetActive(true);
				this.party1On.SetActive(false);
				this.party2On.SetActive(false);
				this.party3On.SetActive(true);
				break;
				
			default:
				this.partyNumber.SetActive(false);
				break;
			}
		}
		
		/// <summary>
		/// Passing true instantiates a new icon as the first child of unlockedGrid each time,
		/// without destroying one made by an earlier call; passing false destroys the last one and
		/// returns null.
		/// </summary>
		public PartyRecoverIcon SetPartyRecoverIcon(bool _isActive)
		{
			if (!_isActive)
			{
				if (this.partyRecoverIcon != null)
				{
					Destroy(this.partyRecoverIcon.gameObject);
				}
				return null;
			}
			this.partyRecoverIcon = Instantiate(this.partyRecoverIconPrefab);
			this.partyRecoverIcon.transform.SetParent(this.unlockedGrid.transform, false);
			this.partyRecoverIcon.transform.SetAsFirstSibling();
			return this.partyRecoverIcon;
		}

		public void SortCharacterIcons()
		{
			if (this.iconList != null)
			{
				this.typeProcess.SortPlayerCharacterIcons(this.iconList, this.characterParams);
				this.NoBattleChacracterText.gameObject.SetActive(!this.isExistAlliveCharacter);

				// Turning the grid off and on again makes its layout run once more, so the new
				// sort order shows.
				this.unlockedGrid.SetActive(false);
				this.unlockedGrid.SetActive(true);
			}
		}

		[SerializeField]
		private Transform partyUnitArea;

		[SerializeField]
		private UIScrollUnitContainer scrollFilter;

		[SerializeField]
		private UnityEngine.UI.ScrollRect scrollRect;

		[SerializeField]
		private GameObject unlockedGrid;

		[SerializeField]
		private GameObject mercenaryGrid;

		[SerializeField]
		private UnityEngine.UI.Text textTitle;

		[SerializeField]
		private UnityEngine.UI.Text textTotalPower;

		[SerializeField]
		private GameObject mercenaryTab;

		[SerializeField]
		private GameObject mercenaryButton;

		[SerializeField]
		private UnityEngine.UI.Button reloadButton;

		[SerializeField]
		private GameObject goRecommendRental;

		[SerializeField]
		private UnityEngine.UI.Text RentalText;

		[SerializeField]
		private UnityEngine.UI.Text RentalLimitText;

		[SerializeField]
		private UnityEngine.UI.Text RentalLimitCountText;

		[SerializeField]
		private UnityEngine.UI.Text NoBattleChacracterText;

		[SerializeField]
		private UnityEngine.UI.Image background;

		[SerializeField]
		private UnityEngine.UI.Toggle[] togglePartyButtons;

		[SerializeField]
		private UnityEngine.UI.Text StatusViewTypeText;

		[SerializeField]
		private GameObject partyNumber;

		[SerializeField]
		public GameObject party1Off;

		[SerializeField]
		private GameObject party1On;

		[SerializeField]
		public GameObject party2Off;

		[SerializeField]
		private GameObject party2On;

		[SerializeField]
		public GameObject party3Off;

		[SerializeField]
		private GameObject party3On;

		[SerializeField]
		private GameObject iconBattle;

		[SerializeField]
		private GameObject buttonCharacterRanking;

		[SerializeField]
		private PartyRecoverIcon partyRecoverIconPrefab;

		/// <summary>
		/// Slot anchors for the party row, indexed by position in unitIcons.
		/// </summary>
		[SerializeField]
		private List<Transform> iconTransforms = new List<Transform>();

		[SerializeField]
		private GameObject startButton;
		[SerializeField]
		private GameObject usePresetStartButton;
		
		[SerializeField]
		private GameObject autoSelectButton;
		[SerializeField]
		private GameObject presetAutoSelectButton;

		[SerializeField]
		private GameObject totalPower;
		
		[SerializeField]
		private GameObject usePresetTotalPower;

		[SerializeField]
		private StyledText usePresetTotalPowerText;
		
		[SerializeField]
		private GameObject changePresetButton;
		[SerializeField]
		private StyledText changePresetButtonText;
		[SerializeField]
		private Image changePresetButtonImage;
		[SerializeField]
		private Image changePresetButtonIconImage;
		[SerializeField]
		private Image countDownBaseImage;
		[SerializeField]
		private Image presetTotalPowerIconImage;

		private const string preseticonPath = "Additional/Images/EquipmentPreset/equipment_set_icon";
		private const string presetButtonPath = "Additional/Images/EquipmentPreset/equipment_set_organization";
		/// <summary>
		/// True between starting the preset sprite load and its callback; OpenProcess waits on it.
		/// </summary>
		private bool waitingPresetImages = false;

		private UIUnitsListStandardFilter<PartyListUIView.CharacterListSimpleIcon> filterable;

		private PartyListUIView.CharacterListContent<PartyListUIView.CharacterListSimpleIcon> iconList;

		private PartyListUIView.CharacterListContent<PartyListUIView.CharacterListMercenaryIcon> mercenaryList;

		private bool isInitialized;

		private bool isBackgroundLoaded;

		private bool isOpen;

		private int partyId;

		private bool isConnectJoin;

		private int eventId;

		/// <summary>
		/// Party from scene data that overrides the holder's stored party when the row is rebuilt.
		/// </summary>
		private Party selectedParty;

		private PartyRecoverIcon partyRecoverIcon;

		private const string BG_PATH = "Additional/Images/Backgrounds/bg_party";

		/// <summary>
		/// Default AC shown for own characters without stored params.
		/// </summary>
		private int initAc;

		private IPartyFormationStrategy typeProcess;
		
		/// <summary>
		/// Current equipment preset slot; 0 until the first ChangePresets.
		/// </summary>
		private int currentSlotNum;
		private const int DEFAULT_PRESET_SLOT = 1;
		/// <summary>
		/// One-shot flag set by SetSaveSlot and cleared by SetDefaultSlot.
		/// </summary>
		private bool isSaveLastSlot = false;
		
		protected UnityEngine.Events.UnityAction closeAction;

		private CharacterRankingData.TargetData characterRankingTarget;
		private List<CharacterRankingData> characterRankingDatas;

		private List<Character> characterList = new List<Character>();

		/// <summary>
		/// The party row, at most five units, kept in sort order and aligned index by index with
		/// iconTransforms.
		/// </summary>
		private List<PartyUnit> unitIcons = new List<PartyUnit>();

		private List<int> genderRestrictionsList = new List<int>();

		private List<int> raceRestrictionsList = new List<int>();

		private List<int> typeRestrictionsList = new List<int>();

		private List<int> characterIdRestrictionsList = new List<int>();

		private List<int> disableCharacterIdList = new List<int>();

		/// <summary>
		/// Per-character battle params keyed by character id as a string, from the scene data.
		/// </summary>
		private Dictionary<string, CharacterBattleData> characterParams = new Dictionary<string, CharacterBattleData>();

		/// <summary>
		/// Ranking mark objects placed on own and rental icons, destroyed together before each
		/// rebuild.
		/// </summary>
		private List<GameObject> rankingMarks = new List<GameObject>();

		public static PartyFormation2.SubStatusViewType SubStatusView = PartyFormation2.SubStatusViewType.LEVEL;

		#region class

		/// <summary>
		/// LEVEL and LIMIT are used as DefineParts flags; ALL is their sum, 8 + 32768 = 32776.
		/// </summary>
		/// <summary>
		/// Party ids callers pass as the scene's "type"; the values are CommonConst.PARTY_ID_*.
		/// </summary>
		public enum Type
		{
			QUEST = CommonConst.PARTY_ID_QUEST,
			LOCKED_QUEST = CommonConst.PARTY_ID_LOCKED_QUEST,
		}

		/// <summary>
		/// The guild battle sides, as party ids (CommonConst.PARTY_ID_*).
		/// </summary>
		public enum SideType
		{
			GUILDBATTLE = CommonConst.PARTY_ID_GUILD_BATTLE,
			DEFENSEGUILDBATTLE = CommonConst.PARTY_ID_GUILD_BATTLE_DEFENSE,
		}

		/// <summary>
		/// SetViewType uses LEVEL and LIMIT directly as icon part values; NONE and ALL stop it
		/// before any label or icon is updated.
		/// </summary>
		public enum SubStatusViewType
		{
			LEVEL = 8,
			LIMIT = 32768,
			ALL = 32776,
			NONE = 0
		}

		/// <summary>
		/// One filled slot of the party row; otherPlayer and rentalSort are set only for rental
		/// characters.
		/// </summary>
		public class PartyUnit
		{
			/// <summary>
			/// Reads the character's totalPower each time, so it follows any later change to that
			/// character; 0 when the slot has no icon.
			/// </summary>
			public int power
			{
				get
				{
					if (this.icon != null)
					{
						return this.icon.character.totalPower;
					}
					return 0;
				}
			}

			public CharacterIcon icon;
			public OtherPlayer otherPlayer;
			public int rentalSort;
		}

		/// <summary>
		/// Steps an icon toward a target local position, covering a share of the remaining distance
		/// on each call.
		/// </summary>
		private class IconAnimation
		{
			public IconAnimation(CharacterIcon _icon)
			{
				this.icon = _icon;
			}

			public void MoveTo(Vector3 _endPos)
			{
				this.endPos = _endPos;
				this.CalculateSpeed();
			}

			/// <summary>
			/// Moves by speed times delta times 30, snapping each axis within 1 unit, and snapping
			/// fully if either axis would end farther from the target than before. For example,
			/// with 100 units to go, speed is 60; at delta 1/30 it moves 60, leaving 40, and the
			/// next speed is 24.
			/// </summary>
			public void MoveAnimation(float _delta)
			{
				if (this.IsEnd())
				{
					return;
				}

				Vector3 newLocalPos = this.icon.transform.localPosition + this.speed * _delta * 30f;
				if (Math.Abs(newLocalPos.x - this.endPos.x) <= 1f)
				{
					newLocalPos.x = this.endPos.x;
				}
				if (Math.Abs(newLocalPos.y - this.endPos.y) <= 1f)
				{
					newLocalPos.y = this.endPos.y;
				}

				if (Math.Abs(newLocalPos.x - this.endPos.x) > Math.Abs(this.icon.transform.localPosition.x - this.endPos.x)
					|| Math.Abs(newLocalPos.y - this.endPos.y) > Math.Abs(this.icon.transform.localPosition.y - this.endPos.y))
				{
					newLocalPos = this.endPos;
				}
				this.icon.transform.localPosition = newLocalPos;

				this.CalculateSpeed();
			}

			private void CalculateSpeed()
			{
				// Speed is 3/5 of the remaining offset, so the motion slows as the icon nears the
				// target.
				this.speed = (this.endPos - this.icon.transform.localPosition) * 3f / 5f;
			}

			/// <summary>
			/// A missing icon counts as finished, as does one within 1 unit of the target on both x
			/// and y.
			/// </summary>
			public bool IsEnd()
			{
				if (this.icon == null || this.icon.gameObject == null)
				{
					return true;
				}

				Vector3 pos = this.icon.transform.localPosition;
				if (Math.Abs(pos.x - this.endPos.x) <= 1f && Math.Abs(pos.y - this.endPos.y) <= 1f)
				{
					return true;
				}

				return false;
			}

			public CharacterIcon GetIcon()
			{
				return this.icon;
			}

			private CharacterIcon icon;

			private Vector3 endPos = default(Vector3);

			private Vector3 speed = default(Vector3);
		}

		#endregion
	}
}
