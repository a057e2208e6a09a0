/*
 * Coordinates the character screen around a CharactersMain instance. It switches between the
 * normal, orb and equipment views, grays out or enables the action buttons, and runs the evolution
 * and release flow, including the quest-hint popups. CharactersMain drives it through OnReady,
 * OnSelect and OnDispose, and the view model drives it through OnRefresh. ChangeState is the
 * single path that changes views. It compares the requested state with mainScript.viewState, so
 * the animator triggers and back-button registration happen only on a real transition. The
 * hasCharacter flag, refreshed whenever the normal view is applied, gates the orb, enhance and
 * equip handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;

namespace Saga.Characters
{
	public class CharactersViewState : MonoBehaviour, CharactersMain.IReadyListener, CharactersMain.ISelectListener, CharactersMain.IDisposeListener, CharactersUIViewModel.IRefreshListener
	{
		/// <summary>
		/// Picks which popup variant the evolution hints use: NORMAL for the regular evolution
		/// button and PLUS for OnEvolutionPlus.
		/// </summary>
		private enum ON_EVOLUTION_TYPE
		{
			NORMAL,
			PLUS,
		}

		/// <summary>
		/// The view the screen shows; it is read back from and stored into mainScript.viewState.
		/// </summary>
		public enum ViewState
		{
			NORMAL,
			ORB,
			EQUIPMENT,
			/// <summary>
			/// No view yet, before the main script is set.
			/// </summary>
			UNKNOWN,
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private CharactersMain mainScript;
		[SerializeField]
		private GameObject goCircle;
		[SerializeField]
		private uTweener statusTweener;
		/// <summary>
		/// Tracks the last animated show or hide of the status summary, so repeated animated
		/// requests for the same state are ignored.
		/// </summary>
		private bool isDisplayedStatus = false;

		private Material m_DisableMaterial;
		/// <summary>
		/// Lazily instantiates a copy of the GrayScale material once, on first access. All four
		/// buttons then share that copy to look disabled.
		/// </summary>
		private Material disableMaterial
		{
			get
			{
				if (m_DisableMaterial == null)
				{
					m_DisableMaterial = Instantiate<Material>(Resources.Load<Material>("QuestBattle/GrayScale"));
				}
				return m_DisableMaterial;
			}
		}

		private int selectedCharacterId;
		/// <summary>
		/// Returns 0 without a main script, and mainScript's id when it is nonzero. Otherwise it
		/// falls back to the id last passed to OnSelect.
		/// </summary>
		public int currentCharacterId
		{
			get
			{
				if(mainScript == null) {
					return 0;
				}
				else if(mainScript.currentCharacterId != 0) {
					return mainScript.currentCharacterId;
				}
				return selectedCharacterId;
			}
		}

		/// <summary>
		/// Returns mainScript's slot number, or 0 when there is no main script; it is passed to the
		/// equipment view when it opens.
		/// </summary>
		public int currentSlotNum
		{
			get
			{
				if(mainScript == null) {
					return 0;
				}
				else if(mainScript.currentSlotNum != 0) {
					return mainScript.currentSlotNum;
				}
				return 0;
			}
		}

		[SerializeField]
		private CharactersUIViewModel viewModel;

		//オーブ機能
		[SerializeField]
		private OrbUIView orbUIView;

		[SerializeField]
		private GameObject orbButton;
		[SerializeField]
		private GameObject orbNotifyBadge;
		[SerializeField]
		private GameObject goOrbButtonTextOn;
		[SerializeField]
		private GameObject goOrbButtonTextOff;

		//エンハンス機能
		[SerializeField]
		private EnhanceUIView enhanceUIView;

		[SerializeField]
		private GameObject enhanceButton;
		[SerializeField]
		private GameObject goEnhanceButtonTextOn;
		[SerializeField]
		private GameObject goEnhanceButtonTextOff;

		//進化or解放
		[SerializeField]
		private EvolutionUIView evolutionUIView;

		[SerializeField]
		private GameObject evolutionButton;
		[SerializeField]
		private GameObject evolutionNotifyBadge;
		[SerializeField]
		private GameObject goEvolutionButtonTextOn;
		[SerializeField]
		private GameObject goEvolutionButtonTextOff;
		/// <summary>
		/// Click handlers for the two-button quest popup. They are reassigned by
		/// SetQuestButtonAction on every hint and read only at click time.
		/// </summary>
		private Action leftAction;
		private Action rightAction;

		//装備機能
		[SerializeField]
		private EquipmentsUIView equipUIView;

		[SerializeField]
		private GameObject equipButton;
		[SerializeField]
		private GameObject goEquipButtonTextOn;
		[SerializeField]
		private GameObject goEquipButtonTextOff;

		[SerializeField]
		private CanvasGroup globalPlayerHeader;

		/// <summary>
		/// True only when the selected character exists and is owned. It is set in
		/// SetButtonActives, so it stays false until the normal view is first applied.
		/// </summary>
		bool hasCharacter = false;

		/// <summary>
		/// Replaces the tweener's finish event with an empty one, which drops any listeners
		/// assigned before Start.
		/// </summary>
		void Start()
		{
			statusTweener.onFinished = new UnityEngine.Events.UnityEvent();
		}

		/// <summary>
		/// Stores the main script first, because currentState, currentCharacterId and ChangeState
		/// all read it, then slides the status summary in.
		/// </summary>
		public void OnReady(CharactersMain _mainScript)
		{
			mainScript = _mainScript;
			DisplayStatusSummary(true, true);
		}

		/// <summary>
		/// Reports NORMAL before a main script is assigned, so an early ChangeState treats the
		/// screen as already normal.
		/// </summary>
		public ViewState currentState
		{
			get
			{
				return mainScript == null ? ViewState.NORMAL : mainScript.viewState;
			}
		}

		/// <summary>
		/// Re-applies the current state for the new character. Because the state does not change,
		/// the open view just reloads with the new id, without animation or a new back-button
		/// entry.
		/// </summary>
		public void OnSelect(int _characterId)
		{
			selectedCharacterId = _characterId;
			viewModel.OnSelect(_characterId);
			ChangeState(currentState);
		}

		/// <summary>
		/// Refreshes only in the normal view; orb and equipment views ignore refresh notifications.
		/// </summary>
		public void OnRefresh(int _characterId, CharactersUIViewModel.RefreshOption _option)
		{
			if(currentState == ViewState.NORMAL) {
				ChangeState(currentState);
			}
			else {
				// NOP
			}
		}

		/// <summary>
		/// Must run after mainScript is set, since the final line writes into it.
		/// </summary>
		private void ChangeState(ViewState _nextState)
		{
			ViewState _prevState = currentState;
			// Example: in ORB with a request for NORMAL, _isChange is true and HideOrbView closes
			// the view; in NORMAL with a request for NORMAL, it is false and only the buttons and
			// badges refresh.
			bool _isChange = !(currentState == _nextState);

			switch(_nextState) {
			case ViewState.ORB:
				ShowOrbView(_isChange);
				break;

			case ViewState.EQUIPMENT:
				ShowEquipmentsView(_isChange);
				break;

			case ViewState.NORMAL:
				// Recomputes hasCharacter before the badges and the evolution item are refreshed.
				SetButtonActives(selectedCharacterId);
				evolutionUIView.SetEvolutionItem(selectedCharacterId);
				enhanceUIView.UpdateManaText();
				SwitchNotifyBadges(currentCharacterId);

				if(_prevState == ViewState.ORB) {
					HideOrbView(_isChange);
				}
				else if(_prevState == ViewState.EQUIPMENT) {
					HideEquipmentsView(_isChange);
				}
				break;

			default:
				break;
			}

			// Saved last, so the view methods above still see the previous state through
			// currentState.
			mainScript.viewState = _nextState;
		}

		//通知の更新
		private void SwitchNotifyBadges(int _characterId)
		{
			// The evolution badge follows IsEvolutionable. The orb badge lights when orbs can be
			// equipped or an upgrade is possible.
			Character character = GameManager.Instance.charactersHolder.Get(_characterId, false);

			evolutionNotifyBadge.SetActive(character.IsEvolutionable());
			orbNotifyBadge.SetActive(character.IsOrbsEquipable() || character.UpGradable());
		}

		public void OnPressOrb()
		{
			OnPressOrb(true);
		}

		public OrbUIView GetOrbViewForRestore()
		{
			return orbUIView;
		}

		/// <summary>
		/// Plays the sound before checking ownership, so even the unavailable popup gets feedback.
		/// The parameterless overload passes true.
		/// </summary>
		public void OnPressOrb(bool _playSE)
		{
			if(_playSE) {
				SoundPlayer.Instance.PlayButtonOK();
			}

			if(!hasCharacter) {
				ShowUnavailablePopup();
				return;
			}

			ChangeState(ViewState.ORB);
		}

		//オーブの表示
		private void ShowOrbView(bool _isChange)
		{
			// Only a real transition triggers the animator and pushes BackNormalView, so pressing
			// the back button returns to the normal view. Otherwise the orb view just reopens for
			// the current character.
			if(_isChange) {
				animator.SetTrigger("OrbView");
				viewModel.ChangeViewState(ViewState.ORB);
				mainScript.PushBackButtonEvent(BackNormalView);
			}

			orbUIView.Open(currentCharacterId);
		}

		//オーブの非表示
		private void HideOrbView(bool _isChange)
		{
			// Skipping when nothing changed keeps the "Normal" trigger from firing while already
			// normal.
			if(!_isChange) {
				return;
			}
			animator.SetTrigger("Normal");
			orbUIView.Close();
			viewModel.ChangeViewState(ViewState.NORMAL);
		}

		/// <summary>
		/// An enabled button clears the material and shows the "on" label; a disabled one uses the
		/// shared grayscale material and shows the "off" label.
		/// </summary>
		private void SetOrbButtonActive(bool _isActive)
		{
			Image _buttonImage = orbButton.GetComponent<Image>();
			if(_isActive) {
				_buttonImage.material = null;
				goOrbButtonTextOn.SetActive(true);
				goOrbButtonTextOff.SetActive(false);
			}
			else {
				_buttonImage.material = disableMaterial;
				goOrbButtonTextOn.SetActive(false);
				goOrbButtonTextOff.SetActive(true);
			}
		}

		/// <summary>
		/// Holding the enhance button hides the status summary, and OnEnhancePointerUp slides it
		/// back in.
		/// </summary>
		public void OnEnhancePointerDown()
		{
			if(!hasCharacter) {
				ShowUnavailablePopup();
				SoundPlayer.Instance.PlayButtonOK();
				return;
			}
			enhanceUIView.OnPointerDown(currentCharacterId);
			DisplayStatusSummary(false, true);
		}

		public void OnEnhancePointerUp()
		{
			if(!hasCharacter) {
				SoundPlayer.Instance.PlayButtonOK();
				return;
			}
			enhanceUIView.OnPointerUp();
			DisplayStatusSummary(true, true);
		}

		/// <summary>
		/// With _doMotion false, the tween is reset and stopped, and the panel snaps to x=70 when
		/// shown or x=-1280 when hidden. That path leaves isDisplayedStatus unchanged.
		/// </summary>
		public void DisplayStatusSummary(bool _show, bool _doMotion = true)
		{
			if(!_doMotion) {
				statusTweener.ResetToBeginning();
				statusTweener.Toggle();
				statusTweener.enabled = false;
				RectTransform _rect = statusTweener.GetComponent<RectTransform>();
				_rect.anchoredPosition = new Vector2(_show ? 70 : -1280, _rect.anchoredPosition.y);
				return;
			}
			_DisplayStatusSummary(_show);
		}

		/// <summary>
		/// Example: isDisplayedStatus starts false, so OnReady's show call plays the tween in
		/// reverse and sets the flag. A second show call then returns immediately. The tween's
		/// forward direction is the hide motion.
		/// </summary>
		private void _DisplayStatusSummary(bool _show)
		{
			if(isDisplayedStatus == _show) {
				return;
			}
			isDisplayedStatus = _show;
			statusTweener.enabled = true;
			if(_show) {
				statusTweener.PlayReverse();
			}
			else {
				statusTweener.PlayForward();
			}
		}

		public void OnEnhanceClick()
		{
			if(!hasCharacter) {
				ShowUnavailablePopup();
				return;
			}
			enhanceUIView.OnClick();
		}

		private void SetEnhanceButtonActive(bool _isActive)
		{
			Image _buttonImage = enhanceButton.GetComponent<Image>();
			if(_isActive) {
				_buttonImage.material = null;
				goEnhanceButtonTextOn.SetActive(true);
				goEnhanceButtonTextOff.SetActive(false);
			}
			else {
				_buttonImage.material = disableMaterial;
				goEnhanceButtonTextOn.SetActive(false);
				goEnhanceButtonTextOff.SetActive(true);
			}
		}

		/// <summary>
		/// A character that is neither at max evolution nor evolvable gets hints about where to get
		/// materials. Otherwise an owned character evolves and an unowned one is offered a release.
		/// </summary>
		public void OnEvolution()
		{
			SoundPlayer.Instance.PlayButtonOK();
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId, false);
			if(!chara.IsMaxEvolution() && !chara.IsEvolutionable()) {
				// The loading overlay is hidden inside each callback, once the quest data has
				// arrived.
				LoadingManager.Instance.ShowLoading(1.0f);
				// Without the locked_quest feature, only the list of characters that have a
				// character quest is needed. With it, the server is asked about both quest kinds
				// for this character.
				if(!GameManager.GetFeature().IsOpened("locked_quest")) {
					GameManager.Instance.questMapHolder.GetCharacterQuestIds((List<int> _characterIds) => {
						LoadingManager.Instance.HideLoading();
						ShowEvolutionHint(ON_EVOLUTION_TYPE.NORMAL, _characterIds.Contains(currentCharacterId), false);
					});
				}
				else {
					GameManager.Instance.questMapHolder.GetCharacterQuestAndLockedQuest(currentCharacterId, (IMessage _msg) => {
						LoadingManager.Instance.HideLoading();
						if(!_msg.IsStateOK) {
							MessageBox.Show(I18n.Instance.t("error_connection", "error"));
							return;
						}
						bool _isCharaQuestAvailable = false;
						bool _isLockedQuestAvailable = false;
						// A missing key counts as unavailable.
						if(_msg.MessageData.ContainsKey("character_quest")) {
							_isCharaQuestAvailable = _msg.MessageData["character_quest"].ToBool();
						}
						if(_msg.MessageData.ContainsKey("locked_quest")) {
							_isLockedQuestAvailable = _msg.MessageData["locked_quest"].ToBool();
						}

						ShowEvolutionHint(ON_EVOLUTION_TYPE.NORMAL, _isCharaQuestAvailable, _isLockedQuestAvailable);
					});
				}
			}
			else {
				if(chara.Has) {
					if(chara.IsMaxEvolution()) {
						MessageBox.Show(I18n.Instance.t("this_character_is_max_evolution"));
					}
					else {
						// Asks the player to confirm spending the evolution mana cost; Evolution
						// checks the balance again after OK.
						ConfirmUseResourcePopup.Show(CommonConst.CONTENT_TYPE_MANA, chara.GetNeedManaForEvolution(), I18n.Instance.t("confirm_evolution_use_mana"), transform,
							() => { //OK button callback
								Evolution(chara);
							});
					}
				}
				else {
					// Unowned characters get a release recommendation, and OK releases the
					// character through the evolution view.
					RecommendPopup _popup = RecommendPopup.Show(600f, 350f);
					_popup.SetContents(RecommendPopup.Type.CHARA_EVOLUTION, null);
					_popup.SetOnOKAction(() => {
						Release(chara);
					});
					_popup.SetTransformParent(this.transform);
				}
			}
		}

		/// <summary>
		/// Always goes to the hint flow, whatever the character's evolution state, using the PLUS
		/// popup variants.
		/// </summary>
		public void OnEvolutionPlus()
		{
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading(1.0f);

			if(!GameManager.GetFeature().IsOpened("locked_quest")) {
				GameManager.Instance.questMapHolder.GetCharacterQuestIds((List<int> _characterIds) => {
					LoadingManager.Instance.HideLoading();
					ShowEvolutionHint(ON_EVOLUTION_TYPE.PLUS, _characterIds.Contains(currentCharacterId), false);
				});
			}
			else {
				GameManager.Instance.questMapHolder.GetCharacterQuestAndLockedQuest(currentCharacterId, (IMessage _msg) => {
					LoadingManager.Instance.HideLoading();
					if(!_msg.IsStateOK) {
						MessageBox.Show(I18n.Instance.t("error_connection", "error"));
						return;
					}
					bool _isCharaQuestAvailable = false;
					bool _isLockedQuestAvailable = false;
					if(_msg.MessageData.ContainsKey("character_quest")) {
						_isCharaQuestAvailable = _msg.MessageData["character_quest"].ToBool();
					}
					if(_msg.MessageData.ContainsKey("locked_quest")) {
						_isLockedQuestAvailable = _msg.MessageData["locked_quest"].ToBool();
					}

					ShowEvolutionHint(ON_EVOLUTION_TYPE.PLUS, _isCharaQuestAvailable, _isLockedQuestAvailable);
				});
			}
		}

		/// <summary>
		/// The result depends on whether locked_quest is open. When it is closed, one single-button
		/// popup appears: go to the character quest, go to the event for limited event characters,
		/// or a notice that the quest is not open. When it is open, a two-button popup appears
		/// unless no quest is available for a limited event character.
		/// </summary>
		private void ShowEvolutionHint(ON_EVOLUTION_TYPE _type, bool _isCharaQuestAvailable, bool _isLockedQuestAvailable)
		{
			if(!GameManager.GetFeature().IsOpened("locked_quest")) {
				if(_isCharaQuestAvailable) {
					ShowEvolutionRecommandPopup(_type == ON_EVOLUTION_TYPE.NORMAL ? RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST : RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_PLUS,
						() => {
							SceneManager.Instance.LoadSceneByParams(new Dictionary<string, string>() { { "to", "questmap" }, { "characterId", currentCharacterId.ToString() } });
						});
				}
				else {
					Character _character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
					if(_character != null && _character.IsLimitedCharacter(Character.STATIC_EVENT_ID)) {
						ShowEvolutionRecommandPopup(RecommendPopup.Type.CHARA_GOTO_EVENT, () => {
							SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
						});
						return;
					}
					ShowEvolutionRecommandPopup(_type == ON_EVOLUTION_TYPE.NORMAL ?
						RecommendPopup.Type.CHARA_DONT_OPEN_CHARACTER_QUEST : RecommendPopup.Type.CHARA_DONT_OPEN_CHARACTER_QUEST, null);
				}
				return;
			}

			// With both quests unavailable and a limited event character, the event popup replaces
			// the two-button popup.
			if(!_isCharaQuestAvailable && !_isLockedQuestAvailable) {
				Character _character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
				if(_character != null && _character.IsLimitedCharacter(Character.STATIC_EVENT_ID)) {
					ShowEvolutionRecommandPopup(RecommendPopup.Type.CHARA_GOTO_EVENT, () => {
						SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
					});
					return;
				}
			}

			// Each side button's enabled flag follows its quest's availability. The actions must
			// be assigned before the player can click.
			RecommendPopup _popup = RecommendPopup.Show(700f, 350f);
			_popup.SetContents((_type == ON_EVOLUTION_TYPE.NORMAL) ? RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST : RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST_PLUS, null);
			_popup.SetTransformParent(this.transform);
			SetQuestButtonAction(_isCharaQuestAvailable, _isLockedQuestAvailable, _popup, _type);
			// The lambdas read leftAction and rightAction when clicked, so they use whatever
			// SetQuestButtonAction stored last.
			_popup.SetOnLeftAction(() => {
				leftAction();
			}, _isCharaQuestAvailable);
			_popup.SetOnRightAction(() => {
				rightAction();
			}, _isLockedQuestAvailable);
		}

		/// <summary>
		/// An available quest hides the popup and opens the quest map for the current character. An
		/// unavailable one hides it and shows a notice popup.
		/// </summary>
		private void SetQuestButtonAction(bool _isCharaQuestAvailable, bool _isLockedQuestAvailable, RecommendPopup _popup, ON_EVOLUTION_TYPE _type)
		{
			if(_isCharaQuestAvailable) {
				leftAction = () => {
					_popup.Hide();
					SceneManager.Instance.LoadSceneByParams(new Dictionary<string, string>() { { "to", "questmap" }, { "characterId", currentCharacterId.ToString() } });
				};
			}
			else {
				leftAction = () => {
					_popup.Hide();
					ShowEvolutionRecommandPopup(_type == ON_EVOLUTION_TYPE.NORMAL
						? RecommendPopup.Type.CHARA_DONT_OPEN_CHARACTER_QUEST : RecommendPopup.Type.CHARA_DONT_OPEN_CHARACTER_QUEST, null);
				};
			}

			if(_isLockedQuestAvailable) {
				rightAction = () => {
					_popup.Hide();
					// The extra questType parameter carries the integer value of the LOCKED_QUEST
					// filter, so the quest map opens on locked quests.
					SceneManager.Instance.LoadSceneByParams(new Dictionary<string, string>() { { "to", "questmap" }, { "characterId", currentCharacterId.ToString() }, { "questType", ((int)FilterState.TYPE.LOCKED_QUEST).ToString() } });
				};
			}
			else {
				rightAction = () => {
					_popup.Hide();
					ShowEvolutionRecommandPopup(RecommendPopup.Type.CHARA_DONT_OPEN_LOCKED_QUEST, null);
				};
			}
		}

		/// <summary>
		/// Opens a 700x350 popup parented to this object; an OK action is attached only when one is
		/// given.
		/// </summary>
		private void ShowEvolutionRecommandPopup(RecommendPopup.Type _type, UnityAction _action)
		{
			RecommendPopup _nextPopup = RecommendPopup.Show(700f, 350f);
			_nextPopup.SetContents(_type, null);
			_nextPopup.SetTransformParent(this.transform);
			if(_action != null) {
				_nextPopup.SetOnOKAction(_action);
			}
		}

		/// <summary>
		/// When the mana cost exceeds the player's mana, a mana recommendation appears instead of
		/// the evolution.
		/// </summary>
		private void Evolution(Character _chara)
		{
			if(_chara.GetNeedManaForEvolution() > GameManager.GetPlayer().mana) {
				RecommendPopup _popup = RecommendPopup.Show(600f, 350f);
				_popup.SetContents(RecommendPopup.Type.MANA, null);
				_popup.SetTransformParent(this.transform);
			}
			else {
				evolutionUIView.Evolution(_chara.characterId);
			}
		}

		private void Release(Character _chara)
		{
			evolutionUIView.Release(_chara.characterId);
		}

		/// <summary>
		/// _isActive true labels the button as evolution and false as release. Only child objects
		/// named "Text" get the new label.
		/// </summary>
		private void SetEvolutionActive(bool _isActive)
		{
			string _idText = _isActive ? "menu_evolution" : "release_character";
			foreach(Transform _childTrans in evolutionButton.transform) {
				if(_childTrans.gameObject.name != "Text") continue;
				_childTrans.GetComponent<I18nText>().text = I18n.Instance.t(_idText, "main");
			}

			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);

			Image _buttonImage = evolutionButton.GetComponent<Image>();
			// Grayed only for an owned character at max evolution. An unowned character keeps the
			// active look, because the button then offers a release.
			if(_isActive && chara != null && chara.IsMaxEvolution()) {
				_buttonImage.material = disableMaterial;
				goEvolutionButtonTextOn.SetActive(false);
				goEvolutionButtonTextOff.SetActive(true);
			}
			else {
				_buttonImage.material = null;
				goEvolutionButtonTextOn.SetActive(true);
				goEvolutionButtonTextOff.SetActive(false);
			}
		}

		public void ShowCircle()
		{
			goCircle.SetActive(true);
		}

		public void HideCircle()
		{
		}

		public void OnPressEquip()
		{
			OnPressEquip(false);
		}

		/// <summary>
		/// This parameter has the opposite sense from OnPressOrb's: true suppresses the sound, and
		/// the parameterless overload passes false so the sound plays.
		/// </summary>
		public void OnPressEquip(bool _noSE)
		{
			if(!_noSE) {
				SoundPlayer.Instance.PlayButtonOK();
			}

			if(!hasCharacter) {
				ShowUnavailablePopup();
				return;
			}

			ChangeState(ViewState.EQUIPMENT);
		}

		/// <summary>
		/// With equipment_preset open, the global player header is hidden and stops taking input
		/// while equipment is shown.
		/// </summary>
		private void ShowEquipmentsView(bool _isChange)
		{
			if(_isChange) {
				this.animator.SetTrigger("EquipmentsView");
				viewModel.ChangeViewState(ViewState.EQUIPMENT);
				mainScript.PushBackButtonEvent(BackNormalView);
			}
			equipUIView.Open(currentCharacterId, currentSlotNum);

			if(GameManager.GetFeature().IsOpened("equipment_preset")) {
				globalPlayerHeader.alpha = 0f;
				globalPlayerHeader.blocksRaycasts = false;
			}
		}

		/// <summary>
		/// Restores the player header that ShowEquipmentsView hid, again only on a real transition.
		/// </summary>
		private void HideEquipmentsView(bool _isChange)
		{
			if(!_isChange) {
				return;
			}
			animator.SetTrigger("Normal");
			equipUIView.Close();
			viewModel.ChangeViewState(ViewState.NORMAL);

			if(GameManager.GetFeature().IsOpened("equipment_preset")) {
				globalPlayerHeader.alpha = 1f;
				globalPlayerHeader.blocksRaycasts = true;
			}
		}

		private void SetEquipActive(bool _isActive)
		{
			Image _buttonImage = equipButton.GetComponent<Image>();
			if(_isActive) {
				_buttonImage.material = null;
				goEquipButtonTextOn.SetActive(true);
				goEquipButtonTextOff.SetActive(false);
			}
			else {
				_buttonImage.material = disableMaterial;
				goEquipButtonTextOn.SetActive(false);
				goEquipButtonTextOff.SetActive(true);
			}
		}

		/// <summary>
		/// A missing or unowned character disables all four buttons together.
		/// </summary>
		private void SetButtonActives(int _characterId)
		{
			Character _chara = GameManager.Instance.charactersHolder.Get(_characterId, false);
			if(_chara == null || !_chara.Has) {
				hasCharacter = false;
			}
			else {
				hasCharacter = true;
			}

			SetEvolutionActive(hasCharacter);
			SetEnhanceButtonActive(hasCharacter);
			SetOrbButtonActive(hasCharacter);
			SetEquipActive(hasCharacter);
		}

		/// <summary>
		/// Pushed as the back-button handler whenever the orb or equipment view opens.
		/// </summary>
		private void BackNormalView()
		{
			ChangeState(ViewState.NORMAL);
		}

		/// <summary>
		/// Loads equipment help in the equipment view and general character help otherwise; it
		/// stops if the popup could not be created.
		/// </summary>
		public void PressHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			InformationPopup _infoPopup = InformationPopup.Show(980, 660);
			if(_infoPopup == null)
				return;

			_infoPopup.LoadRequestHelp(currentState == ViewState.EQUIPMENT ?
				"character_equipment" : "character");
		}

		/// <summary>
		/// Disposes the view model; the character id is not used.
		/// </summary>
		public void OnDispose(int _characterId)
		{
			viewModel.Dispose();
		}

		/// <summary>
		/// Static so other screens can show the same message about releasing the character first.
		/// </summary>
		public static void ShowUnavailablePopup()
		{
			MessageBox.Show(I18n.Instance.t("character_unavalable_do_release"));
		}

		/// <summary>
		/// Turns every Shadow component on the given object on or off.
		/// </summary>
		private static void SetShadowEnable(GameObject _go, bool _isEnable)
		{
			var shadows = _go.GetComponents<Shadow>();
			for(int i = 0; i < shadows.Length; i++) {
				shadows[i].enabled = _isEnable;
			}
		}
	}
}
