/*
 * Shows one character's six orb slots, lets the player equip orbs and grade the character up, and
 * applies the server's replies to the view. Open stores the character id, shows the view and
 * starts InitializeCroutine, which loads optional effect assets, fills the six slots and keeps the
 * loading indicator up until the icons and awaited assets report ready. Equipping and grading up
 * each work in two halves: a Send method stores a follow-up action in a field and sends a packet,
 * and the matching PacketDispatch handler runs that action and clears it once the reply succeeds.
 * Replies reach the handlers through the packet handler registered in Awake, and Dispose
 * unregisters it. currentCharacterId is shared by the input callbacks and the reply handlers, and
 * Close resets it to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class OrbUIView : MonoBehaviour,System.IDisposable
	{
		[SerializeField] Image scaffoldImage;
		[SerializeField] Image scaffoldImageColor;
		[SerializeField] GameObject equips;
		[SerializeField] ItemWizard itemWizard;
		[SerializeField] CharactersUIViewModel viewModel;
		[SerializeField] Button gradeUpButton;
		[SerializeField] ParticleSystem gradeUpParticle;
		[SerializeField] Animator equippedAnimator;
		[SerializeField] Image gradeUpFlash;
		[SerializeField] Image gradeUpFlash1;
		[SerializeField] MeshRenderer magicSquare;
		[SerializeField] GameObject goGradeUpNotifyBadge;
		[SerializeField] GameObject gradeUpText;
		[SerializeField] GameObject parameterUpTextParent;

		/// <summary>
		/// Id of the character on display, or 0 after Close; OrbEquippedCroutine compares against
		/// it to stop its floating texts once another character is shown.
		/// </summary>
		int currentCharacterId;

		Animator animator;

		SessionBase.EventHandler packetDispatchHandler;  // イベントハンドル用

		// オーブ装備時の文字列設定
		System.Action equippedOrbAction;

		// 覚醒した時の<文字列>設定
		System.Action gradeupedAction;
		
		void Awake() {
			// Registers this view so its PacketDispatch methods receive replies, and hands the
			// view to the scene manager as an IDisposable; Dispose removes the same handler.
			packetDispatchHandler = Network.Instance.GetPacketHandler<OrbUIView>(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			SceneManager.Instance.SetDisposable(this);

			animator = GetComponent<Animator>();
		} 
		/// <summary>
		/// Runs the background fade-in every frame; it does nothing once the scaffold alpha reaches
		/// 1.
		/// </summary>
		void Update() {
			UpdateOpenBackgroundEffect();
		}

		/// <summary>
		/// キャラを開く
		/// </summary>
		public void Open(int _characterId) {
			// Read before SetActive(true) so Initialize can tell a refresh of an already open view
			// from a first open; a refresh skips the 0.67 s display pause.
			bool isActive = gameObject.activeSelf;

			currentCharacterId = _characterId;

			// Clears floating parameter texts left over from an earlier equip on another
			// character.
			foreach (Transform child in parameterUpTextParent.transform)
			{
				Destroy(child.gameObject);
			}

			gameObject.SetActive(true);
			animator.StopPlayback();
			Initialize(_characterId, isActive);

			// Starts a fade only when the scaffold is hidden, which is the case after Close or on
			// the first open.
			OpenBackgroundEffect();

			// The magic square stays hidden while this view is open, and Close shows it again.
			magicSquare.enabled = false;
		}
		/// <summary>
		/// キャラを閉じる
		/// </summary>
		public void Close() {
			// Setting the id to 0 makes a running OrbEquippedCroutine stop at its next parameter
			// text.
			currentCharacterId = 0;

			SetEquipSlotsActive(false);
			gameObject.SetActive(false);
			scaffoldImage.gameObject.SetActive(false);
			scaffoldImageColor.gameObject.SetActive(false);

			magicSquare.enabled = true;
		}

		/// <summary>
		/// キャラを初期化する
		/// </summary>
		void Initialize(int _characterId, bool _isRefresh) {
			// Wraps the coroutine so Open can stay synchronous.
			StartCoroutine( InitializeCroutine(_characterId, _isRefresh) );
		}
		IEnumerator InitializeCroutine(int _characterId, bool _isRefresh) {
			LoadingManager.Instance.ShowLoading();

			// アニメーター
			bool gradeUpEffectLoaded = true;
			// The grade-up animator is instantiated once; later opens find the field set and skip
			// it. If the asset does not exist, the flag stays true and equippedAnimator stays
			// null.
			if(equippedAnimator == null) {
				string animatorPath = string.Format("Additional/Effects/Scenes/Characters/GradeUpUIeff");
				if(Singleton<ResourceManager>.Instance.IsExist(animatorPath)) {
					gradeUpEffectLoaded = false;
					Singleton<ResourceManager>.Instance.GetAssetBundle(animatorPath, AssetType.COMMON, false, 
						                                               (UnityEngine.Object res) => {	
						                                               	GameObject go = Instantiate(res) as GameObject;
						                                               	go.transform.SetParent(transform, false);
						                                               	equippedAnimator = go.GetComponent<Animator>();
						                                               	gradeUpEffectLoaded = true;
						                                               });
				}
			}

			// 覚醒して文字のロード
			bool gradeUpTextLoaded = true;
			// For any language other than Japanese, a localized prefab replaces the serialized
			// gradeUpText object under the same parent, and the field then points to the new
			// object.
			if(!I18n.Instance.isJapanese) {
				string gradeUpTextPath = I18n.GetI18nPath("Localized/global/UI/Characters/gradeup_txt");
				if(Singleton<ResourceManager>.Instance.IsExist(gradeUpTextPath)) {
					gradeUpTextLoaded = false;
					Singleton<ResourceManager>.Instance.GetAssetBundle(gradeUpTextPath, AssetType.COMMON, false,
					                                                   (UnityEngine.Object res) => {	
					                                                   	GameObject go = Instantiate(res) as GameObject;
					                                                   	go.transform.SetParent(gradeUpText.transform.parent.transform, false);

																		DestroyImmediate(gradeUpText);
																		gradeUpText = go;
																		gradeUpText.name = "gradeup_txt";

					                                                   	gradeUpTextLoaded = true;
					                                                   });
				}
			}

			// 覚醒エフェクト01のロード
			if (!gradeUpFlash.enabled) {
				string flashSpritePath = "Additional/Images/Scenes/Characters/gradeup_effect_02";
				Singleton<ResourceManager>.Instance.GetAssetBundle (flashSpritePath, AssetType.SPRITE, true, (UnityEngine.Object res) => {	
					gradeUpFlash.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(flashSpritePath);
					gradeUpFlash.enabled = true;
				});
			}

			// 覚醒エフェクト02のロード
			if (!gradeUpFlash1.enabled) {
				string flash1SpritePath = "Additional/Images/Scenes/Characters/gradeup_star_eff01";
				Singleton<ResourceManager>.Instance.GetAssetBundle (flash1SpritePath, AssetType.SPRITE, true, (UnityEngine.Object res) => {	
					gradeUpFlash1.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(flash1SpritePath);
					gradeUpFlash1.enabled = true;
				});
			}

			Character chara = GameManager.Instance.charactersHolder.Get(_characterId);

			// グレードアップボタンの状態設定
			SetGradeUpButtonState(chara);

			// オーブの表示と装着しているオーブ情報の取得
			System.Func<bool> isComplete = null;
			// Each SetOrbImage call returns a readiness check for its slot, and all six are
			// collected in one multicast delegate.
			for (int i = 0; i < 6; i++) {
				isComplete += SetOrbImage(chara, i);
			}
			// Invoking a multicast Func<bool> returns only the last result, so each check is run
			// separately; the loop yields one frame at a time until all six icons have finished
			// loading.
			while (!System.Array.TrueForAll(isComplete.GetInvocationList(), d => ((System.Func<bool>)d)())) {
				yield return null;
			}

			// アニメーターのロード完了を待つ
			while(gradeUpEffectLoaded == false) {
				yield return null;
			}

			// 金文字のロード完了を待つ
			while(gradeUpTextLoaded == false) {
				yield return null;
			}

			// 画像の色を設定
			scaffoldImageColor.color = CharacterConst.GRADE_TO_COLOR[Character.GetFrameColor(chara.grade)];

			// 1つ目が表示されるまで待機
			if (!FindOrbState(0).gameObject.activeSelf) {
				yield return new WaitForSeconds(0.3f);
			}
			
			// Icons are shown only after every slot is filled, so the player never sees slots half
			// loaded.
			SetEquipSlotsActive(true);

			// On a first open the indicator stays up at ShowLoading(0) for another 0.67 s; a
			// refresh hides it at once.
			if (!_isRefresh) {
				// 表示時間調整
				LoadingManager.Instance.ShowLoading(0);
				yield return new WaitForSeconds(0.67f);
			}

			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// Rebuilds one slot by removing the old icon, creating the icon at scale 1.4 and setting
		/// the state image. The icon is gray unless the orb state is EQUIPED, and the returned
		/// closure reports whether the icon is still loading.
		/// </summary>
		System.Func<bool> SetOrbImage(Character _chara, int _orbIndex) {
			Transform orbIcon = FindOrbIcon(_orbIndex);

			// アイコンを削除する
			foreach(Transform child in orbIcon)
			{
				Destroy(child.gameObject);
			}

			// オーブアイコンを装備の位置に追加する
			Item orbItem = GameManager.Instance.itemHolder.Get(_chara.GetOrbId(_orbIndex));
			var iconComponent = ItemHelper.CreateIcon(orbItem, ItemIcon.DefineParts.NONE);
            iconComponent.ChangeScale(1.4f);
			iconComponent.transform.SetParent(orbIcon, false);

			// オーブの状態設定
			Character.OrbState orbState = _chara.GetOrbState(_orbIndex);
			ChangeOrbState(_orbIndex, orbState);
			// 装備していない場合はジャンク扱い
			iconComponent.ChangeGrayScale((orbState != Character.OrbState.EQUIPED));

			return () => { return (!iconComponent.isLoading);
			};
		}

		// オーブの画像を変更する
		void SetOrbImageById(Character _chara, int _orbId) {
			// The same orb id can sit in several slots, so every slot that holds it is redrawn.
			for (int i = 0; i < 6; ++i) {
				if (_orbId != _chara.GetOrbId(i)) continue;
				SetOrbImage(_chara, i);
			}
		}
		
		// オーブの状態を変更する
		void ChangeOrbState(int _orbIndex, Character.OrbState _orbState) {
			OrbStateUIView orbState = FindOrbState(_orbIndex).GetComponent<OrbStateUIView>();
			orbState.Change((int)_orbState);
		}

		/// <summary>
		/// オーブアイコンの親を探す
		/// </summary>
		Transform FindOrbIcon(int _orbIndex) {
			// Slots are looked up by path, so the equips object needs children named Equipment0 to
			// Equipment5.
			return equips.transform.FindChild(string.Format("Equipment{0}/OrbIcon", _orbIndex));
		}
		/// <summary>
		/// オーブの状態画像を探す
		/// </summary>
		Transform FindOrbState(int _orbIndex) {
			return equips.transform.FindChild(string.Format("Equipment{0}/OrbState", _orbIndex));
		}
		/// <summary>
		/// オーブ装備エフェクト
		/// </summary>
		Transform FindOrbEquippedEffect(int _orbIndex) {
			return equips.transform.FindChild(string.Format("Equipment{0}/EquippedEffect", _orbIndex));
		}

		/// <summary>
		/// オーブ装着エフェクトを生成する
		/// </summary>
		IEnumerator InitOrbEquippedEffectCoroutine(int _orbIndex) {
			// Starts true so that, when the effect asset does not exist, the coroutine skips the
			// wait and only hides the loading indicator.
			bool effectLoaded = true;
			string effectPath = "Additional/Effects/Scenes/Characters/equipments_add";
			if(Singleton<ResourceManager>.Instance.IsExist(effectPath)) {

				Transform parent = equips.transform.FindChild("Equipment" + _orbIndex);

				effectLoaded = false;
				Singleton<ResourceManager>.Instance.GetAssetBundle(effectPath, AssetType.COMMON, true, 
				                                                   (UnityEngine.Object res) => {
					// A null asset still sets the flag, so the wait loop below always ends once
					// the load callback runs.
					if(res != null) {
						GameObject go = Instantiate(res) as GameObject;
						go.transform.SetParent(parent, false);
						go.name = "EquippedEffect";
					}
					effectLoaded = true;
				});
			}
			// エフェクトのロード完了を待つ
			while(effectLoaded == false) {
				yield return null;
			}
			// Hides the indicator shown by SendSetCharacterOrb on the path where the effect had to
			// be created.
			LoadingManager.Instance.HideLoading();
		}


		void SetEquipSlotsActive(bool _isActive) {
			// Toggles only the icon holders; the state images stay as they are.
			for(int i = 0; i < 6; i++) {
				FindOrbIcon(i).gameObject.SetActive(_isActive);
			}
		}

		/// <summary>
		/// グレードアップボタンの状態を更新する
		/// </summary>
		void SetGradeUpButtonState(Character _chara = null) {
			// Without an argument, the character is looked up by currentCharacterId.
			Character chara;
			if( _chara == null) {
				chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			} else {
				chara = _chara;
			}

			// The button gets its own grayscale material copy and the badge is hidden when the
			// character is at max grade or cannot be upgraded; otherwise the default material and
			// the badge return.
			if(chara.IsMaxGrade() || !chara.UpGradable()) {
				gradeUpButton.image.material = Instantiate(Resources.Load<Material>("QuestBattle/GrayScale"));
				goGradeUpNotifyBadge.SetActive(false);
			} else {
				gradeUpButton.image.material = null;
				goGradeUpNotifyBadge.SetActive(true);
			}
		}



		// [Unityアクション] オーブを押した時のアクション
		public void OnPressOrb(int _orbIndex) {
			// Passes the orb, the character, the slot index and this view on to the item wizard.
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			Item orb        = GameManager.Instance.itemHolder.Get(chara.GetOrbId(_orbIndex));
			
			itemWizard.AsyncCreateWizard(orb, chara, _orbIndex, this);
			SoundPlayer.Instance.PlayButtonOK();
		}

		// [Unityアクション] グレードアップボタンを押した時のアクション
		public void OnPressGradeUp() {
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			// A null character, for example after Close reset the id to 0, makes the press do
			// nothing.
			if (chara == null) return;

			// キャラが最大グレードの場合の処理
			if(chara.IsMaxGrade()){
				MessageBox.Show(I18n.Instance.t("this_character_is_max_grade"));
				return;
			} else {
				// オーブを全て装備していない場合の処理
				if(! chara.UpGradable()) {
					MessageBox.Show (I18n.Instance.t ("equip_all_orb_for_gradeup"));
					return;
				}
			}

			// 覚醒するか確認
			ConfirmUseResourcePopup.Show(
				CommonConst.CONTENT_TYPE_MANA,
				chara.GetNeedManaForGradeUp(),
				I18n.Instance.t("confirm_grade_up_use_mana"),
				transform.parent,
				() => {
					// Runs only when the player confirms; SendCharacterGradeUp checks the mana
					// again before it sends anything.
					SendCharacterGradeUp();
				});
		}

		public void AbsolutionSE()
		{
			// Plays one fixed sound effect and nothing else.
			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE03);
		}

		public void GradeUpSE()
		{
			// Plays one fixed sound effect and nothing else.
			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_WIN);
		}

		/// <summary>
		/// オーブを装着
		/// </summary>
		public void SendSetCharacterOrb(Character _chara, int _orbIndex) {
			// The indicator is hidden again by the reply's error path or by OrbEquippedCroutine.
			LoadingManager.Instance.ShowLoading();
			// Positions sent to the server are 1-based, so slot index 0 is sent as position 1.
			Network.Instance.GameServer.Send( PacketMessage.Create(306, new Dictionary<string, object>{
			                                                          {"character_id", _chara.characterId},
			                                                          {"item_id"    , _chara.GetOrbId(_orbIndex)},
			                                                          {"position"   , _orbIndex + 1}
			                                                         }, 30) );

			// The equip animation starts right away, before the server replies.
			equippedAnimator.SetTrigger("equipped");

			// オーブ装備時アクション設定
			equippedOrbAction += () => {
				int id = _chara.GetOrbId(_orbIndex);
				StartCoroutine( OrbEquippedCroutine(_chara, _orbIndex) );

				// オーブ画像を変える
				SetOrbImageById(_chara, id);

				// グレードアップボタンの状態更新
				SetGradeUpButtonState(_chara);

				viewModel.SortCharaIcon.ActSort();
			};
		}

		[PacketDispatch(306)]
		public PacketResult ReceiveSetCharacterOrb(IMessage _msg) {
			PacketResult result = PacketResult.SUCCESS;
			if (! _msg.IsStateOK) {
				// The four listed codes show the error_event_notexists message and load the home
				// scene when it closes, still returning SUCCESS; any other code returns
				// POPUP_FAILURE_JUMP_START and hides the loading indicator.
				switch (_msg.StateCode) {
					case 9002:
					case 9003:
					case 326:
					case 2201:{
						// イベント期間外であることを表すポップアップ
						string msg = I18n.Instance.t("error_event_notexists", "error");
						string title = string.Empty;
						MessageBox.Show(msg,title,(object _sender,MessageBoxConst.MsgBoxResult _result) => {
							SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
						}, TextAnchor.UpperCenter);
						break;
					}
					default:
						result = PacketResult.POPUP_FAILURE_JUMP_START;
						LoadingManager.Instance.HideLoading();
						break;
				}
				return result;
			} else {
				// The view model is told about the equip before the queued redraw actions run.
				viewModel.OnEquipOrb(currentCharacterId);
				result = PacketResult.SUCCESS;
			}

			if (equippedOrbAction != null) {
				equippedOrbAction();
				equippedOrbAction = null;
			}
				
			return result;
		}
		/// <summary>
		/// オーブ装備時のエフェクトと、パラメータの見た目
		/// </summary>
		IEnumerator OrbEquippedCroutine(Character _chara, int _orbIndex) {
			// The equip effect is created the first time each slot needs it; the loading indicator
			// is hidden on both branches, once inside the create coroutine and once in the else
			// branch here.
			Transform equippedEffect = FindOrbEquippedEffect(_orbIndex);
			if (equippedEffect == null) {
				yield return StartCoroutine( InitOrbEquippedEffectCoroutine(_orbIndex) );
				equippedEffect = FindOrbEquippedEffect(_orbIndex);
			} else {
				LoadingManager.Instance.HideLoading();
			}

			OrbDetail orbDetail = GameManager.Instance.itemHolder.GetOrbDetail( _chara.GetOrbId(_orbIndex) );
			if (equippedEffect != null) equippedEffect.gameObject.SetActive(true);
			// Shows one rising text every 0.4 s for each parameter; a value of 12 is shown as the
			// translated key followed by "+12%". The loop stops early if another character is
			// opened meanwhile.
			foreach(KeyValuePair<string, int> kv in orbDetail.GetsParameterKeyValue()) {
				if(_chara.characterId != currentCharacterId) {
					break;
				}
				string keyString = I18n.Instance.t(kv.Key);
				string valString = string.Format("+{0}%", kv.Value);
				string paramString = string.Format("{0} {1}", keyString, valString);
				ParameterUpText.PlayRize(0.5f, 0.8f, paramString, parameterUpTextParent.transform, new Vector3(0f, 120, 0f));
				yield return new WaitForSeconds(0.4f);
			}
			// The effect is hidden again after the last text, so it can be reused on the next
			// equip.
			if (equippedEffect != null) equippedEffect.gameObject.SetActive(false);
		}

		/// <summary>
		/// キャラを覚醒させる
		/// </summary>
		void SendCharacterGradeUp() {
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			if (chara == null) return;

			Player userData = GameManager.GetPlayer();
			// If the player lacks mana, a recommendation popup opens under this view's parent and
			// no request is sent.
			if(chara.GetNeedManaForGradeUp() > userData.mana){
				RecommendPopup popup = RecommendPopup.Show(600, 350);
				popup.SetContents(RecommendPopup.Type.MANA);
				popup.SetTransformParent(transform.parent);
				return;
			}

			// The back key stays off until the reply handler's failure path or the grade-up action
			// turns it on again.
			SceneManager.Instance.EnableBackKeyEvent(false);
			LoadingManager.Instance.ShowLoading();

			// 覚醒前の総合力
			int beforeTotalPower = chara.totalPower;

			// 覚醒アクション設定
			gradeupedAction = () => {
				// 覚醒完了ポップアップ
				GradeUpPopup popup = GradeUpPopup.Show();
				popup.SetGradeUp(beforeTotalPower, chara.totalPower, chara, GameObject.Find("UIRoot").transform);

				viewModel.SortCharaIcon.ActSort();

				SceneManager.Instance.EnableBackKeyEvent(true);
			};


			// 覚醒リクエスト送信
			Network.Instance.GameServer.Send( PacketMessage.Create(303, new Dictionary<string, object>{
			                                                          	{"character_id", currentCharacterId}
			                                                          }, 30) );
		}

		[PacketDispatch(303)]
		public PacketResult ReceiveCharacterGradeUp(IMessage _msg) {
			// On failure the queued action is dropped, so a later reply cannot show its popup.
			LoadingManager.Instance.HideLoading();

			if (! _msg.IsStateOK) {
				gradeupedAction = null;
				SceneManager.Instance.EnableBackKeyEvent(true);
				return PacketResult.POPUP_FAILURE;
			}

			StartCoroutine(ReceiveGradeUpCroutine());
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// キャラを覚醒させたと共に、以下処理を一気にこなす
		/// アニメーションと、パーティクルの再生
		/// オーブ表示、覚醒状態のオーブ情報を更新
		/// ポップアップの表示
		/// </summary>
		IEnumerator ReceiveGradeUpCroutine() {
			// 表示時間調整
			LoadingManager.Instance.ShowLoading(0);

			// Plays the grade-up animation and particles, then waits 0.5 s before redrawing the
			// orbs.
			animator.SetTrigger("GradeUp");
			gradeUpParticle.Play();
			yield return new WaitForSeconds(0.5f);
			// タイミングの関係でオーブの表示を同タイミングで行う。

			System.Func<bool> isComplete = null;
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			// Waits until the character's orb details report loaded before the slots are redrawn.
			isComplete = GameManager.GetCharactersOrbDetail(chara);
			while (isComplete() == false) {
				yield return null;
			}
			
			isComplete = null;
			// Same six-slot fill and wait as in InitializeCroutine.
			for (int i = 0; i < 6; i++) {
				isComplete += SetOrbImage(chara, i);
			}
			while (!System.Array.TrueForAll(isComplete.GetInvocationList(), d => ((System.Func<bool>)d)())) {
				yield return null;
			}

			// グレードアップボタンの状態更新
			SetGradeUpButtonState(chara);

			// オーブ情報がグレードボーナスの表示に必要なので削除不可
			viewModel.OnGradeUp(currentCharacterId);

			// Waits 1 s before changing the scaffold color to the new grade's color.
			yield return new WaitForSeconds(1f);

			// 覚醒した時の画像の色を設定
			scaffoldImageColor.color = CharacterConst.GRADE_TO_COLOR[Character.GetFrameColor(chara.grade)];

			LoadingManager.Instance.HideLoading();

			// The grade-up popup and icon sort run only after the loading indicator is hidden.
			if (gradeupedAction != null) {
				gradeupedAction();
				gradeupedAction = null;
			}
		}

		[PacketDispatch(502)]
		public PacketResult ReceiveCombine(IMessage _msg) {
			// On success every slot of the current character is redrawn; the readiness checks are
			// not awaited here.
			if (! _msg.IsStateOK) return PacketResult.POPUP_FAILURE;

			// オーブ表示、覚醒状態のオーブ情報を更新
			Character chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
			// Returns SUCCESS without redrawing when no character is open.
			if (chara == null) return PacketResult.SUCCESS;
			for (int i = 0; i < 6; i++) {
				SetOrbImage(chara, i);
			} 

			return PacketResult.SUCCESS;
		}

		void OpenBackgroundEffect() {
			// Both images start fully transparent, and scaffoldImageColor keeps its RGB values so
			// only its alpha fades in.
			if (!scaffoldImage.gameObject.activeSelf) {
				Color imageColor = scaffoldImageColor.color;
				scaffoldImage.color = new Color (1f, 1f, 1f, 0f);
				scaffoldImage.gameObject.SetActive (true);
				scaffoldImageColor.color = new Color (imageColor.r, imageColor.g, imageColor.b, 0f);
				scaffoldImageColor.gameObject.SetActive (true);
			}
		}
		void UpdateOpenBackgroundEffect() {
			if (scaffoldImage.gameObject.activeSelf) {
				if (scaffoldImage.color.a < 1.0f) {
					// Alpha rises by the frame time, so the fade takes about one second at any
					// frame rate.
					scaffoldImage.color += new Color (0f, 0f, 0f, Time.deltaTime);
					scaffoldImageColor.color += new Color (0f, 0f, 0f, Time.deltaTime);
				}
			}
		}

		public void Dispose() {
			// Removes the same handler object that Awake registered.
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
	}
}
