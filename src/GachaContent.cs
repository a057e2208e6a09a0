/*
 * Drives one gacha tab's screen: it sets up the pull buttons, a banner and a speech balloon, and
 * rotates through the model's appeal entries, each showing either a featured character (3D actor,
 * 2D standing image, skill icons) or a featured equipment icon. Initialize must run first as a
 * coroutine; it assigns the scene objects every other method relies on, starts the first appeal
 * and waits until assetBundleLoadCount returns to zero before Update may advance appeals. A
 * running appeal load is tracked in currentAppealCoroutine, and while it is set, Next/Prev presses
 * and the detail popups do nothing. Loaded actors, banners, materials and sprites are cached in
 * dictionaries so revisited appeals reuse them, and ClearCacheAll and Dispose release them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;
using Matrix;

namespace Saga
{
public class GachaContent : MonoBehaviour, IDisposable
{
	public event Action showDetailEvent;

	#region 変数

	// 初期化されたか？
	private bool isInitialized = false;

	// 演出外の詳細ボタン
	[SerializeField]
	private Button showDetailButton;
	// ボタンオブジェクト
	[SerializeField]
	private GachaButton[] gachaButtons;
	[SerializeField]
	private GameObject characterExplain;
	[SerializeField]
	private Transform equipment2DEmitter;
	[SerializeField]
	private Transform equipmentExplain;
	[SerializeField]
	private List<GameObject> characterAppealObjects;
	[SerializeField]
	private List<GameObject> equipmentAppealObjects;
	[SerializeField]
	private Transform balloonEmitter;
	[SerializeField]
	private Image skillIconEmitter;
	[SerializeField]
	private Image limitIconEmitter;
	[SerializeField]
	private Text limitText;
	[SerializeField]
	private Text skillText;
	[SerializeField]
	private Image formationIcon;
	[SerializeField]
	private Text skinWarningText;

	// 表示しているガシャ
	protected GachaModel model;
	/// <summary>
	/// Appeal shown now; an id of 0 makes SetAppeal pick a random starting entry instead of
	/// stepping forward.
	/// </summary>
	private GachaModel.Appeal currentAppeal;
	// 演出切り替え間隔
	private const float CHANGE_APPEAL_INTERVAL = 5.0f;
	// 演出切り替えタイマー
	private float changeAppealTimer = 0.0f;
	/// <summary>
	/// Actor currently shown for the appeal; DisableActor hides its view and nulls this, while the
	/// same instance stays in characterCache for reuse.
	/// </summary>
	private Actor characterActor;
	public bool isAssetBundleLoad {
		get {
			// True while any banner or formation-icon load counted by SetBanner or
			// SetCharacterExplain is still pending.
			return assetBundleLoadCount != 0 ? true : false;
		}
		protected set {
		}
	}
	private GachaAbout gachaAboutComponent = null;
	// アピールの停止フラグ。詳細ポップアップ表示時などoff
	private bool stopAppeal = false;

	/// <summary>
	/// Paths unloaded by ClearCacheAll; in the code shown only the balloon path is added.
	/// </summary>
	private List<string> loadedResourcesPath = new List<string>();
	private GameObject characterLookObject = null;
	private GameObject goItemBgEffect = null;
	private GameObject goCharacterScaffold = null;
	private Image character2DImage = null;
	private EquipmentLargeIcon equipmentIcon = null;
	/// <summary>
	/// Non-null exactly while an appeal load is in progress; both appeal coroutines set it back to
	/// null as their last step, and it is what blocks Next/Prev and the popups.
	/// </summary>
	public Coroutine currentAppealCoroutine { get; protected set; }
	/// <summary>
	/// Base Y for the 2D standing image; each character's GachaSceneImageOffset is added to it.
	/// </summary>
	private float defaultCharacter2DImagePosY = -50f;
	private static readonly Vector3 defaultGoItemBgEffectPos = new Vector3(5.1f, 0, 7);
	private static readonly Vector3 skinItemBgEffectOffset = new Vector3(-2.5f, -1.5f, 4f);
	private static readonly Vector3 defaultCharacter3DAppealPos = new Vector3(4.4f, -4f, 7);
	private const float SKIN_3DCHARA_OFFSET = 1.0f;
	private static readonly Vector2 skinEquipmentIconSize = new Vector2(200f, 200f);
	private static readonly Vector2 skinEquipmentIconOffset = new Vector2(-75f, -35f);

	// 全コルーチン管理リスト
	private List<IEnumerator> CoroutineList = new List<IEnumerator>();

	/// <summary>
	/// Actors keyed by model prefab path, so appeals sharing a prefab reuse one instance.
	/// </summary>
	private Dictionary<string, Actor> characterCache = new Dictionary<string, Actor>();
	private Dictionary<string, GameObject> bannerChache = new Dictionary<string, GameObject>();
	/// <summary>
	/// Standing materials keyed by appeal id.
	/// </summary>
	private Dictionary<int, Material> character2DMaterialChache = new Dictionary<int, Material>();
	/// <summary>
	/// Formation sprites keyed by character id, although the sprite itself is chosen by character
	/// type.
	/// </summary>
	private Dictionary<int, Sprite> characterExplainChache = new Dictionary<int, Sprite>();
	private Dictionary<string, Sprite> skillIconCache = new Dictionary<string, Sprite>();

	/// <summary>
	/// Incremented before and decremented inside each counted load callback; Initialize polls it
	/// until zero.
	/// </summary>
	private int assetBundleLoadCount = 0;
	private bool isModelCreating = false;

	private GameObject currentBalloon = null;
	private I18nText currentBalloonText = null;

	// 読み込み中のパス
	private List<string[]> loadingPathes = new List<string[]>();
	#endregion

	/// <summary>
	/// Starts with both appeal groups hidden until an appeal finishes loading.
	/// </summary>
	private void Awake()
	{
		if (character2DImage != null) {
			character2DImage.color = new Color(1, 1, 1, 0);
			defaultCharacter2DImagePosY = character2DImage.rectTransform.anchoredPosition.y;
		}

		// 演出物
		SetEquipmentAppealActives(false);
		SetCharacterAppealActives(false);
	}

	private void Update()
	{
		// NOTE: 初期化が終わっていたら演出切り替えチェック
		if (!isInitialized || stopAppeal) {
			return;
		}
		// Once 5 seconds build up (for example after about 300 frames at 60 fps), SetAppeal runs,
		// and it resets the timer to 0.
		changeAppealTimer += Time.deltaTime;
		if (CHANGE_APPEAL_INTERVAL <= changeAppealTimer) {
			SetAppeal();
		}
	}

	#region イベントコールバック

	public virtual IEnumerator Initialize(GachaModel _model, GameObject _goItemBgEffect, GameObject _goCharacterScaffold, Image _character2DImage, GameObject _charaLookPoint, Action _finishCallBack = null)
	{
		// Cleared first so Update does not switch appeals while the new model is being applied.
		isInitialized = false;
		// Cancels any load still running for the previous model and pauses the timer before the
		// fields are replaced.
		StopAppeal();

		model = _model;
		goItemBgEffect = _goItemBgEffect;
		goCharacterScaffold = _goCharacterScaffold;
		character2DImage = _character2DImage;
		characterLookObject = _charaLookPoint;

		// 詳細ボタン
		SetDetailButtonAction();

		// ガシャボタン
		SetGachaButtons();

		// 演出
		SetAppeal();
		// SetAppeal runs while stopAppeal is still true; late loader callbacks check that flag, so
		// StartAppeal must follow for the first appeal's results to be applied.
		StartAppeal();

		SetBalloon();

		SetBanner();

		// Only banner and formation-icon loads are counted here; the 3D and equipment loads are
		// not waited on.
		while (assetBundleLoadCount != 0) {
			yield return null;
		}

		if (_finishCallBack != null) _finishCallBack();

		isInitialized = true;
		yield break;
	}

	// アピールを停止する
	public void StopAppeal()
	{
		// Loader callbacks test this flag and drop late results once it is set.
		stopAppeal = true;
		CheckStopCorutine();
	}

	/// <summary>
	/// Stops an in-flight appeal load and returns true if there was one, so SetAppeal can treat
	/// that call as a cancel only.
	/// </summary>
	private bool CheckStopCorutine()
	{
		// 読み込み中なら停止
		if (currentAppealCoroutine != null) {
			StopCoroutine(currentAppealCoroutine);
			currentAppealCoroutine = null;
			return true;
		}
		return false;
	}

	// アピールを再開する
	public void StartAppeal()
	{
		stopAppeal = false;
	}
	#endregion

	#region 外部公開用

	// ガシャの説明欄の更新
	public virtual void UpdateContents()
	{
		// Buttons whose id has no matching gacha were hidden in SetGachaButtons and are skipped
		// here.
		for (int i = 0; i < gachaButtons.Length; ++i) {
			GachaButton button = gachaButtons[i];
			if(!model.gachas.ContainsKey(button.buttonId)) {
				continue;
			}
			button.UpdateButton(model.gachas[button.buttonId]);
		}
	}

	#endregion


	#region 更新処理

	// 詳細ボタン部
	protected void SetDetailButtonAction()
	{
		if (showDetailButton == null) return;

		// The listener raises showDetailEvent when the button is clicked.
		showDetailButton.onClick.AddListener(() => this.showDetailEvent());
	}
	#region ガシャボタン周り
	protected void SetGachaButtons()
	{
		for (int i = 0; i < gachaButtons.Length; ++i) {
			GachaButton button = gachaButtons[i];
			// A button is initialized only when the model has a gacha with its id; otherwise it is
			// hidden.
			if(model.gachas.ContainsKey(button.buttonId)) {
				button.Initialize(model.categoryId, model.gachas[button.buttonId]);
			}
			else {
				button.gameObject.SetActive(false);
			}
		}
	}
	#endregion
	public void Changetab()
	{
		isModelCreating = false;
	}

	// アピールの切り替え
	private void SetAppeal(int _addIdx = 0)
	{
		// Nothing happens with no appeals or while the object is inactive in the hierarchy, since
		// coroutines cannot start on an inactive object.
		if (model.appeals.Count == 0 || !gameObject.activeInHierarchy) return;

		changeAppealTimer = 0;

		int idx = 0;
		// If a load was still running (for example after 5 seconds of waiting), this call only
		// cancels it and returns; the reset timer means the next attempt comes one interval later.
		if (CheckStopCorutine()) return;

		goCharacterScaffold.SetActive(true);
		character2DImage.color = new Color(1, 1, 1, 0);
		if(_addIdx == 0) {
			// On the first appeal a random start index is chosen; on later timer ticks the call is
			// passed to PressNextAppeal, which reaches here again with +1.
			if(currentAppeal.id == 0) {
				idx = UnityEngine.Random.Range(0, model.appeals.Count - 1);
			}
			else {
				PressNextAppeal();
				return;
			}
		}
		else {
			// Steps relative to the current entry; with 3 appeals, index 2 plus 1 gives 3, which
			// wraps to 0, and index 0 minus 1 gives -1, which wraps to 2.
			idx = model.appeals.IndexOf(currentAppeal) + _addIdx;
		}
		if (idx == model.appeals.Count) {
			idx = 0;
		}
		else if (idx < 0) {
			idx = model.appeals.Count - 1;
		}
		currentAppeal = model.appeals[idx];

		isModelCreating = true;
		//モデル切り替え時はローディング触らせない
		LoadingManager.Instance.ShowLoading(1);
		SetEquipmentAppealActives(false);
		SetCharacterAppealActives(false);
		// Hides the previous actor before either coroutine starts, so a character appeal followed
		// by an equipment appeal does not leave the old model on screen.
		DisableActor();
		switch(currentAppeal.type) {
		case (int)SagaDB.Gacha.AppealContentTypes.CHARACTER:
			currentAppealCoroutine = StartCoroutine(SetCharacterAppealCoroutine(() =>
			{
				SetEquipmentAppealActives(false);
				SetCharacterAppealActives(true);
				isModelCreating = false;
			}));
			break;
		case (int)SagaDB.Gacha.AppealContentTypes.EQUIPMENT:
			equipmentIcon = null;
			currentAppealCoroutine = StartCoroutine(SetEquipmentAppealCroutine((icon, isSkin) =>
			{
				SetCharacterAppealActives(false);
				SetEquipmentAppealActives(true);
				// A skin equipment keeps the actor it loaded to show the wearer, while plain
				// equipment hides any actor.
				if(!isSkin) DisableActor();
				isModelCreating = false;
				equipmentIcon = icon;
			}));
			break;
		default:
			break;
		}
		LoadingManager.Instance.HideLoading();
	}

	// 次へを押した時挙動を分ける必要がある。
	public void PressNextAppeal()
	{
		// Ignored while an appeal is loading, so rapid presses cannot start overlapping loads.
		if (currentAppealCoroutine != null) {
			return;
		}
		SetAppeal(+1);
	}

	// 前へを押したとき
	public void PressPrevAppeal()
	{
		if (currentAppealCoroutine != null) {
			return;
		}
		SetAppeal(-1);
	}

	private void SetCharacterAppealActives(bool _isActive)
	{
		foreach (GameObject characterAppealObject in characterAppealObjects) {
			if (characterAppealObject == null) continue;

			characterAppealObject.SetActive(_isActive);
		}
	}

	private void SetEquipmentAppealActives(bool _isActive)
	{
		foreach (GameObject equipmentAppealObject in equipmentAppealObjects) {
			if (equipmentAppealObject==null) continue;

			equipmentAppealObject.SetActive(_isActive);
		}
		// The item background effect belongs to the equipment appeal and is toggled with it.
		if(goItemBgEffect) goItemBgEffect.SetActive(_isActive);
		// The skin warning is only ever hidden here; SetEquipmentAppealCroutine shows it for
		// skins.
		if (skinWarningText != null && !_isActive) {
			skinWarningText.gameObject.SetActive(false);
		}
	}

	private IEnumerator SetCharacterAppealCoroutine(Action _actorCreatedCallback = null)
	{
		// Collects actions that re-enable the icons hidden below, so they reappear only after the
		// model and skill data are ready.
		Action loadedEnableActs = null;

		if (limitIconEmitter != null)
		{
			limitIconEmitter.enabled = false;
			loadedEnableActs += () => limitIconEmitter.enabled = true;
		}
		if(skillIconEmitter)
		{
			skillIconEmitter.enabled = false;
			loadedEnableActs += () => skillIconEmitter.enabled = true;
		}
		if(formationIcon)
		{
			formationIcon.enabled = false;
			loadedEnableActs += () => formationIcon.enabled = true;
		}

		DisableActor();
		if(character2DImage != null) {
			character2DImage.color = new Color(1, 1, 1, 0);
		}

		JSONNode charaMaster = model.charactersMaster[currentAppeal.id];
		Character character = Character.Create(new Dictionary<string, object>
			{
				{ "character_id", charaMaster["character_id"].AsInt },
				{ "star", charaMaster["star"].AsInt },
				{ "type", charaMaster["type"].AsInt },
			});

		character2DImage.gameObject.SetActive(false);
		// Materialが同じなら演出速度が早くなるときあるので高速化
		Material chacheMaterial;
		// A cached material is applied at once; otherwise the material's callback applies the same
		// alpha and offset later, but only if this appeal is still loading and not stopped.
		if(character2DMaterialChache.TryGetValue(currentAppeal.id, out chacheMaterial)) {
			character2DImage.material = chacheMaterial;
			character2DImage.sprite = null;
			// The image stays hidden (SetActive false above) until the actor is ready, then shows
			// at half alpha.
			character2DImage.color = new Color(1, 1, 1, 0.5f);
			RectTransform rect = character2DImage.rectTransform;
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, defaultCharacter2DImagePosY + Character.GetStandingImageOffset(character.characterId).GachaSceneImageOffset);
		}
		else {
			character2DImage.material = Character.CreateStandingMaterial(character.characterId, character.DisplayLevel, () =>
			{
				if (character2DImage == null || currentAppealCoroutine == null || stopAppeal) return;
				character2DImage.sprite = null;
				character2DImage.color = new Color(1, 1, 1, 0.5f);
				RectTransform rect = character2DImage.rectTransform;
				rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, defaultCharacter2DImagePosY + Character.GetStandingImageOffset(character.characterId).GachaSceneImageOffset);
			});
			// Only a non-null material is cached, so a failed creation is retried on the next
			// visit.
			if(character2DImage.material != null) character2DMaterialChache.Add(currentAppeal.id, character2DImage.material);
		}

		SetCharacterExplain(character);

		// Waits for the 3D model; the callback passed in shows the character appeal objects once
		// the actor exists.
		yield return Create3DCharacterAppeal(character, _actorCreatedCallback);

		// Skill names and icons come from the player's character holder by character id, not from
		// the appeal master entry.
		Character data = GameManager.Instance.charactersHolder.Get(charaMaster["character_id"].AsInt);

		if (limitText != null) {
			limitText.text = Skill.GetSkillName(data.ultimeteSkillId);
			GetSkillIcon(limitIconEmitter, data.ultimeteSkillId);
		}
		if(skillText != null) {
			skillText.text = Skill.GetSkillName(data.actionSkill.skillId);
			GetSkillIcon(skillIconEmitter, data.actionSkill.skillId);
		}
		if(loadedEnableActs != null)
		{
			loadedEnableActs();
			loadedEnableActs = null;
		}

		ActorAnimation();

		// Clearing this re-enables Next/Prev and the character popup.
		currentAppealCoroutine = null;

		yield break;
	}

	private IEnumerator Create3DCharacterAppeal(Character _character, Action _actorCreatedCallback = null)
	{
		Actor actorObject;

		// キャラのプレハブのパスを直接参照する。
		string characterPrefabPath = Character.GetModelPrefabPath(_character);

		// キャッシュにあるかチェックして同じ物があったら参照を使いまわす。
		characterCache.TryGetValue(characterPrefabPath, out actorObject);
		// Cache hit: the existing actor is reshown, repositioned and given its voice line again
		// without loading.
		if (actorObject) {
			RecreateActor(_character.characterId, actorObject, _actorCreatedCallback);
		} else {
			// Captured so a load that finishes after the appeal has changed is ignored.
			int currentAppealId = currentAppeal.id;
			GetAssetBundle(characterPrefabPath, AssetType.COMMON, (_paths) =>
			{
				if(currentAppealCoroutine == null || stopAppeal) return;
				if(currentAppeal.id != currentAppealId) return;
				// 読み込み中にキャッシュされていればインスタンスを再生成せずに使いまわす。
				if (characterCache.ContainsKey(characterPrefabPath)) {
					actorObject = characterCache[characterPrefabPath];
					RecreateActor(_character.characterId, actorObject, _actorCreatedCallback);
					return;
				}

				// ガシャ演出
				characterActor = Actor.CreateCharacterBase(null, _character, false);
				CharacterBaseController controller = characterActor.controller as CharacterBaseController;
				characterActor.view.gameObject.transform.localPosition = defaultCharacter3DAppealPos;
				controller.view.SetShadowActive(false);
				controller.view.GetCharacterController.enabled = false;

				// 目線がこっちを向くように
				Vector3 pos = characterLookObject.transform.position;
				controller.model.SetLookAt(pos.x, pos.y, pos.z);

				//キャラのスケール
				controller.model.SetScale(5 * GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(controller.model.id).GachaModelScale);

				characterCache.Add(characterPrefabPath, characterActor);

				// ボイス再生
				SoundPlayer.Instance.PlayCharacterVoice(_character.characterId, CharacterConst.VoiceType.BURST);

				CharacterBaseView characterView = characterActor.view as CharacterBaseView;
				characterView.SetActive(gameObject.activeSelf);
			});

			// 3Ⅾモデルロード待ち
			while (characterActor == null) {
				yield return null;
			}
			if (_actorCreatedCallback != null) {
				character2DImage.gameObject.SetActive(true);
				_actorCreatedCallback();
			}

			// レイヤー設定
			characterActor.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI"));
		}
	}

	// キャッシュから呼び戻しを実行しエフェクト表示などを行いつつ制御を返す。
	private void RecreateActor(int _characterId, Actor _actorObject, Action _actorCreatedCallback = null)
	{
		CharacterBaseView controller = _actorObject.view as CharacterBaseView;
		controller.SetActive(true);
		character2DImage.gameObject.SetActive(true);
		characterActor = _actorObject;

		//キャッシュされても位置はしっかり戻しましょう
		characterActor.view.gameObject.transform.localPosition = defaultCharacter3DAppealPos;

		// ボイス再生
		SoundPlayer.Instance.PlayCharacterVoice(_characterId, CharacterConst.VoiceType.BURST);

		if (_actorCreatedCallback != null) _actorCreatedCallback();
	}

	private void GetSkillIcon(Image _image, int _id, Action _callback = null)
	{
		string skillIconResName = Skill.GetSkillIconResName(_id);
		Sprite sprite;
		// Cache hit requires a non-null sprite; then the sprite and callback are applied at once.
		if(skillIconCache.TryGetValue(skillIconResName, out sprite) && sprite != null) {
			_image.sprite = sprite;
			if(_callback != null) _callback();
		}
		else {
			Skill.GetSkillIconSprite(_image, _id, () =>
			{
				// On a load, the callback runs only if the image actually received a sprite.
				if(_image.sprite != null && _callback != null) _callback();
				// Every sprite in the icon's asset is cached under its own object name, so later
				// lookups hit when that name matches the skill's resource name.
				UnityEngine.Object[] skillIconObjects = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(Skill.GetSkillIconAssetPath(_id), Skill.GetSkillIconAssetName(_id));
				if(skillIconObjects != null) {
					int loop = skillIconObjects.Length;
					for(int i = 0; i < loop; ++i) {
						UnityEngine.Object obj = skillIconObjects[i];
						if(obj != null && !skillIconCache.ContainsKey(obj.name)) {
							skillIconCache.Add(obj.name, ((Sprite)obj));
						}
					}
				}
			});
		}
	}

	private IEnumerator SetEquipmentAppealCroutine(Action<EquipmentLargeIcon, bool> _createdCallback = null)
	{
		// Removes the previous equipment icon; Destroy takes effect at the end of the frame.
		foreach(Transform t in equipment2DEmitter) {
			Destroy(t.gameObject);
		}

		JSONNode equipmentsMaster = model.equipmentsMaster[currentAppeal.id];

		// Placeholder sequence id used both for the equipment and for the skin link on the wearer
		// character below.
		int dummySequenceId = 1;
		Dictionary<string, object> equipmentDic = new Dictionary<string, object>{
			{ "sequence_id", dummySequenceId },
			{ "equipment_id", equipmentsMaster["equipment_id"].AsInt },
			{ "star", equipmentsMaster["star"].AsInt },
			{ "auto_skill_id", equipmentsMaster["auto_skill_id"].AsInt },
			{ "is_skin", equipmentsMaster["is_skin"].AsInt },
			{ "character_restrictions", equipmentsMaster["character_restrictions"].AsInt }
		};

		Equipment equipment = Equipment.Create(equipmentDic);

		EquipmentLargeIcon icon = EquipmentHelper.CreateLargeIcon(equipment, EquipmentLargeIcon.DefineParts.NONE, true);

		// The icon is parented and animated only after its own loading finishes.
		while(icon.isLoading) {
			yield return null;
		}
		icon.animator.SetBool("startloop", true);
		icon.transform.SetParent(equipment2DEmitter, false);
		if (equipment.isSkin) {
			RectTransform iconRect = icon.GetComponent<RectTransform>();
			iconRect.anchoredPosition += new Vector2(skinEquipmentIconOffset.x, skinEquipmentIconOffset.y);
			iconRect.sizeDelta = skinEquipmentIconSize;

			// Skin layout moves the effect to (2.6, -1.5, 11): default x 5.1 and y 0 plus offsets
			// -2.5 and -1.5, and the 3D appeal z of 7 plus 4.
			if(goItemBgEffect) goItemBgEffect.transform.localPosition = new Vector3(
				defaultGoItemBgEffectPos.x + skinItemBgEffectOffset.x,
				defaultGoItemBgEffectPos.y + skinItemBgEffectOffset.y,
				defaultCharacter3DAppealPos.z + skinItemBgEffectOffset.z
			);

			// A skin restricted to one character shows that character wearing it, when the
			// character exists in this gacha's master; a restriction of 0 skips this.
			if (equipment.characterRestrictions != 0 
				&& model.charactersMaster.ContainsKey(equipment.characterRestrictions)) 
			{
				JSONNode charaMaster = model.charactersMaster[equipment.characterRestrictions];
				Character character = Character.Create(new Dictionary<string, object> {
					{ "character_id", charaMaster["character_id"].AsInt },
					{ "star", charaMaster["star"].AsInt },
					{ "type", charaMaster["type"].AsInt },
					{ "skin_equipped_sequence_id", dummySequenceId },
					{ "skin_equipped_id", equipmentsMaster["equipment_id"].AsInt }
				});

				yield return Create3DCharacterAppeal(character);
				if (characterActor != null) {
					// The wearer is shifted by 1 on x and y from the default, to (5.4, -3, 7).
					characterActor.view.gameObject.transform.localPosition = new Vector3(
						defaultCharacter3DAppealPos.x + SKIN_3DCHARA_OFFSET,
						defaultCharacter3DAppealPos.y + SKIN_3DCHARA_OFFSET,
						defaultCharacter3DAppealPos.z);
					ActorAnimation();
				}
			}
			if(skinWarningText != null) {
				skinWarningText.gameObject.SetActive(true);
			}
		}
		else {
			if (goItemBgEffect) goItemBgEffect.transform.localPosition = defaultGoItemBgEffectPos;
			if (skinWarningText != null) {
				skinWarningText.gameObject.SetActive(false);
			}
		}

		System.Func<bool> isCompleteFunc = SetEquipmentExplain(equipment);
		// Polls until the skill icon in the explain panel has loaded.
		while (!isCompleteFunc()) {
			yield return null;
		}
		if (_createdCallback != null) _createdCallback(icon, equipment.isSkin);

		currentAppealCoroutine = null;

		yield break;
	}

	private void ActorAnimation()
	{
		if (characterActor == null) {
			return;
		}
		CharacterBaseController controller = characterActor.controller as CharacterBaseController;
		CharacterOffset offSet = Character.GetStandingImageOffset(controller.model.info.characterId);
		// Falls back to AUTO_02 when the character has no offset entry; otherwise the entry
		// supplies both the home-wait flag and the gacha animation state.
		CharacterConst.CharacterState nextState = CharacterConst.CharacterState.AUTO_02;
		if (offSet != null)
		{
			controller.view.SetHomeWait(offSet.homeWait.ToBool());
			nextState = offSet.gachaAnimationState;
		}
		controller.model.SetAnimation(nextState);
	}

	private void SetCharacterExplain(Character _character)
	{
		if (characterExplain == null) return;

		string formationIconResPath = ResourceManager.GetCharacterFrameAssetPath();
		
		Sprite chacheSprite = null;
		if(characterExplainChache.TryGetValue(_character.characterId, out chacheSprite)) {
			formationIcon.sprite = chacheSprite;
		}
		else {
			// Counted so Initialize waits for the formation sprite on the first appeal.
			++assetBundleLoadCount;
			GetAssetBundle(formationIconResPath, AssetType.SPRITESHEET, (_ab) =>
			{
				--assetBundleLoadCount;
				formationIcon.sprite = Singleton<ResourceManager>.Instance.FetchCharacterType((int)_character.type);
				// Guarded because two requests for the same character can finish in either order.
				if(!characterExplainChache.ContainsKey(_character.characterId)) characterExplainChache.Add(_character.characterId, formationIcon.sprite);
			});
		}
		Text charaName = characterExplain.transform.Find("CharaName").GetComponent<Text>();
		charaName.text  = _character.characterName;

		ImageChanger starChanger = characterExplain.transform.Find("StarsImage").GetComponent<ImageChanger>();
		starChanger.Change(_character.star, true);
	}

	#endregion

	#region キャッシュ周りの処理

	// キャッシュのクリア
	private void ClearActor()
	{
		// Actors are disposed, but the dictionary entries remain.
		foreach(KeyValuePair<string, Actor> c in characterCache) {
			c.Value.Dispose();
		}
	}

	private void ClearBanner()
	{
		foreach(KeyValuePair<string, GameObject> c in bannerChache) {
			Destroy(c.Value.gameObject);
		}
	}

	// キャッシュから呼び戻しではなく再生成する際に呼ぶと非アクティブになり呼び戻されない。
	// 再利用されない通常の消去や別キャラ表示の時に呼び戻しを行わないように呼ばれている。
	private void DisableActor()
	{
		// Dropping the reference keeps the appeal coroutines' wait loops and Show from picking up
		// an actor that no longer belongs to the current appeal.
		if (characterActor != null) {
			CharacterBaseView controller = characterActor.view as CharacterBaseView;
			controller.SetActive(false);
			characterActor = null;
		}
	}
	#endregion

	private System.Func<bool> SetEquipmentExplain(Equipment _equipment)
	{
		if (equipmentExplain == null)
		{
			// Without an explain panel there is nothing to wait for, so completion is reported at
			// once.
			return new System.Func<bool>(() => true);
		}

		Text equipmentName = equipmentExplain.Find("Name").GetComponent<Text>();
		equipmentName.text = _equipment.itemName;

		ImageChanger starChanger = equipmentExplain.Find("StarsImage").GetComponent<ImageChanger>();
		starChanger.Change(_equipment.star, true);

		Text skillName = equipmentExplain.Find("SkillName").GetComponent<StyledText>();
		skillName.text = string.Empty;
		skillName.text = _equipment.skill.skillName;

		StyledText skillExplain = equipmentExplain.Find("SkillExplain").GetComponent<StyledText>();
		skillExplain.text = string.Empty;
		skillExplain.text = Skill.GetAutoSkillDetail(_equipment.skill.skillId, _equipment.skill.skillLevel);

		// Set only by GetSkillIcon's callback, which on a cache miss fires only when a sprite
		// arrived; the returned function lets the coroutine poll this flag.
		bool isComplete = false;
		Image skillIcon = equipmentExplain.Find("SkillIcon").GetComponent<Image>();
		// The icon stays fully transparent until its sprite is ready, then turns opaque white.
		skillIcon.color = new Color(0, 0, 0, 0);
		GetSkillIcon(skillIcon, _equipment.skill.skillId, () => { skillIcon.color = new Color(1, 1, 1, 1); isComplete = true; });

		Transform skinImage = equipmentExplain.Find("SkinImage");
		if (skinImage != null)
		{
			skinImage.gameObject.SetActive(_equipment.isSkin);
		}

		return new System.Func<bool>(() => isComplete);
	}

	private void SetBalloon()
	{
		string balloonPath = "Additional/Gacha/Balloons/Balloon";
		// The balloon is optional; if its prefab is not present, nothing is shown or hidden.
		if(!Singleton<ResourceManager>.Instance.IsExist(balloonPath)) {
			return;
		}
		// 吹き出し
		if (model.balloonType == (int)SagaDB.Gacha.BalloonType.NOT_DISPLAY) {
			if(currentBalloon != null) currentBalloon.SetActive(false);
			return;
		}
		if(currentBalloon == null) {
			loadedResourcesPath.Add(balloonPath);
			Singleton<ResourceManager>.Instance.GetAssetBundle(balloonPath, AssetType.COMMON, false, (_ab) =>
			{
				// The model can change during the load, so the display type is checked again
				// before the balloon is shown.
				if(model.balloonType != (int)SagaDB.Gacha.BalloonType.NOT_DISPLAY) {
					if(currentBalloon == null) {
						currentBalloon = Instantiate(Singleton<ResourceManager>.Instance.Fetch<GameObject>(balloonPath));
						currentBalloonText = currentBalloon.transform.Find("ImageBalloon/BalloonText").GetComponent<I18nText>();
						currentBalloon.transform.SetParent(balloonEmitter, false);
					}
					currentBalloon.SetActive(true);
					// The text key is built from the type number, so balloonType 2 gives
					// "balloon_2" in the "gacha_data" table.
					currentBalloonText.SetText(string.Format("balloon_{0}", model.balloonType), "gacha_data");
				}
			});
		}
		else {
			if(currentBalloon != null) {
				currentBalloon.SetActive(true);
				currentBalloonText.SetText(string.Format("balloon_{0}", model.balloonType), "gacha_data");
			}
		}
	}

	private void SetBanner()
	{
		// バナー
		// 他のバナーの非アクティブ化
		Transform bannerEmit = transform.Find("BannerEmit");

		if (bannerEmit == null) return;

		// All previously shown banners are hidden, then this model's banner is shown or loaded.
		foreach (Transform bannerObject in bannerEmit) {
			bannerObject.gameObject.SetActive(false);
		}
		string bannerObjectPath = string.Format(I18n.GetI18nPath("Localized/{LCID}/Gacha/Banners/{0}"), model.bannerObjectName);

		// ローカライズ版が無ければ共通版を使う
		if(!Singleton<ResourceManager>.Instance.IsExist(bannerObjectPath)) {
			// Falls back to the global folder; if neither path exists, no banner is shown.
			bannerObjectPath = string.Format("Localized/global/Gacha/Banners/{0}", model.bannerObjectName);
			if(!Singleton<ResourceManager>.Instance.IsExist(bannerObjectPath)) {
				return;
			}
		}

		GameObject chacheBanner = null;
		if(bannerChache.TryGetValue(bannerObjectPath, out chacheBanner)) {
			chacheBanner.SetActive(true);
		}
		else {
			++assetBundleLoadCount;
			GetAssetBundle(bannerObjectPath, AssetType.COMMON, (_pathes) =>
			{
				// Another request may already have created this banner, so it is shown again
				// instead of being created twice.
				if(bannerChache.TryGetValue(bannerObjectPath, out chacheBanner)) {
					chacheBanner.SetActive(true);
					--assetBundleLoadCount;
					return;
				}
				--assetBundleLoadCount;
				GameObject instance = Instantiate(Singleton<ResourceManager>.Instance.Fetch<GameObject>(bannerObjectPath));
				bannerChache.Add(bannerObjectPath, instance);
				instance.transform.SetParent(bannerEmit, false);
			});
		}
	}

	// AssetBundleを参照する際にパスを記録して中止した時に残っていればUnloadに渡す
	private void GetAssetBundle(Dictionary<string, AssetType> _assetPaths,string[] _pathes, Action<string[]> _callback)
	{
		// The path array is recorded until the callback runs, so Dispose can unload bundles still
		// loading; arrays are compared by reference, so each call from the string overload adds
		// its own entry.
		if (loadingPathes.IndexOf(_pathes)<0) loadingPathes.Add(_pathes);
		Singleton<ResourceManager>.Instance.GetAssetBundle(_assetPaths, true, (_ps) =>
		{
			// Unity's null check is true once this component is destroyed, and the result is then
			// dropped.
			if(this==null) return;
			if (loadingPathes.IndexOf(_pathes) >= 0) loadingPathes.Remove(_pathes);
			_callback(_ps);
		});
	}

	private void GetAssetBundle(string _path, AssetType _assetType, Action<string[]> _callback)
	{
		var assetPaths = new Dictionary<string, AssetType>();
		assetPaths.Add(_path, _assetType);
		// Wraps one path into the map and array forms used by the main overload.
		GetAssetBundle(assetPaths, new[] { _path }, _callback);
	}

	public void Show()
	{
		gameObject.SetActive(true);

		// Restores whichever appeal was visible: the actor if one is held, otherwise the equipment
		// group if its emitter is active.
		if (characterActor != null) {
			goCharacterScaffold.SetActive(true);
			CharacterBaseView view = characterActor.view as CharacterBaseView;
			view.SetActive(true);
		} else if (equipment2DEmitter!=null && equipment2DEmitter.gameObject.activeInHierarchy) {
			SetEquipmentAppealActives(true);
		}

		// Resetting the timer gives a full 5-second interval before the next switch.
		changeAppealTimer = 0.0f;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		goItemBgEffect.SetActive(false);
		goCharacterScaffold.SetActive(false);
		if (characterActor != null) {
			CharacterBaseView view = characterActor.view as CharacterBaseView;
			view.SetActive(false);
		}

		// A load cut off here leaves currentAppealCoroutine null, so Next/Prev work again after
		// Show.
		if (currentAppealCoroutine != null) {
			StopCoroutine(currentAppealCoroutine);
			currentAppealCoroutine = null;
		}
	}

	public void ClearCacheAll()
	{
		ClearActor();
		ClearBanner();
		// These two caches are set to null, so no character appeal may run afterward; Dispose
		// calls this just before destroying the object.
		character2DMaterialChache = null;
		characterExplainChache = null;

		//【読み込みしていた画像等を破棄する。もし別の要素から利用されていたら及びパスが増えたら対応する必要があるかも】
		foreach(var path in loadedResourcesPath) {
			Singleton<ResourceManager>.Instance.Unload(path, true);
		}
	}

	public void Dispose()
	{
		if (currentAppealCoroutine != null) {
			StopCoroutine(currentAppealCoroutine);
			currentAppealCoroutine = null;
		}

		ClearCacheAll();
		// Bundles whose callbacks never ran are still listed here and are unloaded with false,
		// unlike the true used for loaded resources.
		for (int i = 0; i < loadingPathes.Count; i++)
		{
			for (int j = 0; j < loadingPathes[i].Length; j++)
			{
				Singleton<ResourceManager>.Instance.Unload(loadingPathes[i][j], false);
			}
		}

		if (gachaAboutComponent != null) {
			Destroy(gachaAboutComponent.gameObject);
		}
		Destroy(gameObject);

		// Runs after the caches and bundles are released, so assets they held can be freed.
		Resources.UnloadUnusedAssets();
	}

	public void CharaPopUpButton()
	{
		#region キャラポップアップ表示

		// Only a character appeal that has finished loading opens the popup; the OK sound plays
		// either way.
		if (currentAppeal.type == (int)SagaDB.Gacha.AppealContentTypes.CHARACTER && currentAppealCoroutine == null)
		{
			var keyValuePair = model.charactersMaster[currentAppeal.id] as JSONClass;

			var Params = new Dictionary<string, object>();
			var NestParams = new Dictionary<string, object>();
			// Entries whose AsInt is 0 are dropped, which includes zero and non-numeric values;
			// base_parameters is then rebuilt separately as a nested dictionary.
			foreach (var key in keyValuePair.GetKeys())
			{
				if (keyValuePair[key].AsInt != 0)
				{
					Params.Add(key, keyValuePair[key].AsInt);
				}
			}

			foreach (var key in ((JSONClass)keyValuePair["base_parameters"]).GetKeys())
			{
				if (keyValuePair["base_parameters"][key].AsInt != 0)
				{
					NestParams.Add(key, keyValuePair["base_parameters"][key].AsInt);
				}
			}
			Params.Add("base_parameters", NestParams);
			var NewCharParams = Character.Create(Params);

			Transform UIRoot = GameObject.Find("UIRoot").transform;
			PopupManager.Instance.AddImmediately(() =>
			{
				return CharacterDetailPopup.Show(NewCharParams, UIRoot, null, true).gameObject;
			});
		}

		#endregion
		SoundPlayer.Instance.PlayButtonOK();
	}

	// 装備ポップアップページ
	public void EquipMentsPopUpButton()
	{
		#region 装備ポップアップ表示

		if (currentAppeal.type == (int)SagaDB.Gacha.AppealContentTypes.EQUIPMENT && currentAppealCoroutine == null)
		{
			var keyValuePair = model.equipmentsMaster[currentAppeal.id] as JSONClass;
			// The master entry is serialized to text and parsed again into a plain dictionary for
			// Equipment.Create.
			var Params = (Dictionary<string, object>)MiniJSON.Json.Deserialize(model.equipmentsMaster[currentAppeal.id].ToString());
			var NewEquipParams = Equipment.Create(Params);

			// 装備ポップアップ
			EquipmentDetailPopup popup = EquipmentDetailPopup.Show(null);
			popup.gameObject.transform.SetParent(GameObject.Find("UIRoot").transform, false);
			popup.SetContents(NewEquipParams, null, true, true);
		}

		#endregion
		SoundPlayer.Instance.PlayButtonOK();
	}
	//ガシャ内のロード中にもらった処理
	public void setActive(bool isActive)
	{
		if(isActive)
			this.gameObject.SetActive(isActive);
		else
		{
			// On hide, the actor is released first so Show does not bring back a model from an
			// interrupted load.
			DisableActor();
			this.gameObject.SetActive(isActive);
		}
	}
}
}
