/*
 * Runs the gacha screen: it builds the selectable gacha menus, loads and switches the content
 * panel for the selected gacha, and plays the full result sequence after a roll. ReadyGachaResult
 * records which ids the player already owns before a roll. OnGachaResult then starts the
 * EffectGachaResult coroutine, which marks each result as new, computes its rarity, runs the
 * cutscene in phases and lists the result icons. Skip, Finish and Retry calls from buttons only
 * change shared flags and cutscene times, and that coroutine polls them frame by frame.
 * currentCutSceneIndex records the current phase, so the skip methods know whether jumping the
 * cutscene still applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CinemaDirector;
using Saga.Characters;
using SimpleJSON;
using Master;

namespace Saga
{

/// <summary>
/// Registers itself with SceneManager in Awake, so Dispose can release the cached content panels
/// and every asset path recorded in loadedResourcesPath.
/// </summary>
public class GachaUIView : MonoBehaviour, UnityEngine.EventSystems.IEventSystemHandler, IDisposable
{
	[SerializeField] GameObject cutsceneGameObject;
	[SerializeField] Cutscene cutscene;
	[SerializeField] CharacterEffection effection;
	[SerializeField] GameObject resultEffection;
	[SerializeField] Image bgImage;
	[SerializeField] Image uiEffectionBgRight;
	[SerializeField] Image uiEffectionBgLeft;
	[SerializeField] Image downArrow;
	[SerializeField] GameObject goRetryButton;
	[SerializeField] GameObject goFinishButton;
	[SerializeField] GameObject skipButton;

	[SerializeField] GameObject knifeAnimationEvent;

	Canvas canvas;
	GachaMain mainScript;
	Animator animator;
	[SerializeField] Animator knifeAnim;

	Transform gachaInputPanel;
	Animator gachaInputPanelAnim;

	GachaModel currentGachaModel = null;
	/// <summary>
	/// CreateMenu adds one entry for each model whose menu prefab loaded. EffectGachaResult indexes
	/// this by currentGachaModel, so the selected model needs an entry here.
	/// </summary>
	Dictionary<GachaModel, GachaMenu> gachaMenusDict = new Dictionary<GachaModel, GachaMenu>();
	const float GACHA_EFFECT_WAIT_TIME = 2f;

	GachaContent currentGachaContentInstance;
	/// <summary>
	/// Keyed by layoutNumber, so models that share a layout number reuse one content panel;
	/// CreateUpdateDetailContents activates the matching panel and deactivates the others.
	/// </summary>
	Dictionary<int, GachaContent> gachaContentInstances = new Dictionary<int, GachaContent>();

	/// <summary>
	/// Sets the single-skip flag, which ends the waiting loop and the shock-wave loop in
	/// EffectGachaResult. Only in the START and KNIFE_START phases does it also jump the cutscene
	/// to CUTSCENE_KNIFE_END_SKIP; in later phases the flag alone changes behaviour.
	/// </summary>
	public void SkipGachaEffect()
	{
		gachaEffectSkip = true;
		switch (currentCutSceneIndex)
		{
		case GACHA_CUTSCENE.START:
		case GACHA_CUTSCENE.KNIFE_START:
			cutscene.RunningTime = CUTSCENE_KNIFE_END_SKIP;
			break;
		}
	}

	/// <summary>
	/// Ignored while a tutorial runs. Clears the single-skip flag so only the all-skip branches are
	/// taken, and hides both skip buttons. From START through WHITE_OUT it jumps the cutscene to
	/// CUTSCENE_ALL_SKIP. In WAIT the flag alone breaks the wait loop, and EffectGachaResult makes
	/// the jump itself.
	/// </summary>
	public void SkipAllGachaEffect()
	{
		if (Saga.Tutorials.Tutorial.isAvailable)
		{
			return;
		}
		skipButton.SetActive(false);
		effection.SwitchSkipButton(false);
		gachaEffectSkip = false;
		gachaAllEffectSkip = true;
		switch (currentCutSceneIndex)
		{
		case GACHA_CUTSCENE.START:
		case GACHA_CUTSCENE.KNIFE_START:
		case GACHA_CUTSCENE.KNIFE_END:
		case GACHA_CUTSCENE.SPHERE:
		case GACHA_CUTSCENE.WHITE_OUT:
			cutscene.RunningTime = CUTSCENE_ALL_SKIP;
			wingEffectParticle.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// If bonus items are pending, the popup's close callback does the finishing instead. Otherwise
	/// gachaFinish releases the result wait loop in EffectGachaResult. bonusItemList is cleared in
	/// both cases, so the bonus popup appears once per roll.
	/// </summary>
	public void FinishGachaEffect()
	{
		if (!CheckShowGachaBonus(false))
		{
			gachaFinish = true;
			if (enablePressFinishReloadScene)
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.GACHA, null);
			}
		}
		bonusItemList = null;
	}

	/// <summary>
	/// gachaFinish and gachaRetry are set only inside the ConfirmRoll callback, so the result list
	/// stays up until that callback runs. A pending bonus popup defers this same confirmation to
	/// its close callback.
	/// </summary>
	public void RetryGachaEffect()
	{
		if (!CheckShowGachaBonus(true))
		{
			GachaButton.ConfirmRoll(currentGachaModel.gachas[currentGachaButton.buttonId], delegate ()
			{
				gachaFinish = true;
				gachaRetry = true;
			});
		}
		bonusItemList = null;
	}

	#region GachaResult関連

	[SerializeField] UnityEngine.UI.Image retryButtonContentImage;
	[SerializeField] UnityEngine.UI.Text retryButtonContentAmount;

	static readonly Vector2 FINISH_BUTTON_LEFT = new Vector2(-200,40);
	static readonly Vector2 FINISH_BUTTON_CENTER = new Vector2(0,40);

	#region 16.12演出
	List<Transform> transformSelectFrameList = new List<Transform>();
	/// <summary>
	/// Rarity thresholds compared against star values. Because SSR is 5, a 4-star result falls into
	/// the SR tier for the wing chance and the SSR icon effect.
	/// </summary>
	public static int RARITY_R = 1;
	public static int RARITY_HR = 2;
	public static int RARITY_SR = 3;
	public static int RARITY_SSR = 5;
	#endregion

	#region 演出バリエーション追加(ボタン演出)
	/// <summary>
	/// Every path added here is unloaded in Dispose. CreateUpdateDetailContents adds its path on
	/// each call, so the same path can appear more than once.
	/// </summary>
	List<string> loadedResourcesPath = new List<string>();
	GameObject gachaEffectionAssetBundle;
	#endregion

	#region 確定ガチャ演出該当コンテンツプレファブパス
	readonly string effectSSRIconPath = "Additional/Gacha/CommonPrefab/GachaResultEffectSSR";
	#endregion

	/// <summary>
	/// While EffectGachaResult waits for the player, the cutscene is rewound to 0 whenever
	/// RunningTime passes this value. After the wait it is set one second past this value to leave
	/// the looping section.
	/// </summary>
	[SerializeField] float cutsceneLoopTime = 5f;

	/// <summary>
	/// Handle to the running GachaContent.Initialize coroutine. A new content request stops it so
	/// two initializations never overlap, and Initialize's completion callback clears it.
	/// </summary>
	Coroutine currentContentInitializeCorutine = null;

	/// <summary>
	/// Starts a load only if the asset exists and the prefab is not already held. The prefab
	/// arrives through a callback, so SetSSRIconEffect does nothing for icons created before it
	/// lands.
	/// </summary>
	void LoadSSRIconEffect()
	{
		if (Singleton<ResourceManager>.Instance.IsExist(effectSSRIconPath))
		{
			if(effectSSRIconPrefab != null)
			{
				return;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle(effectSSRIconPath, AssetType.COMMON, true, (_ab) => {
				effectSSRIconPrefab = _ab as GameObject;
			});
		}
	}

	/// <summary>
	/// The effect is placed under the icon and moved to the first sibling position, so Unity UI
	/// draws it behind the icon's other children.
	/// </summary>
	void SetSSRIconEffect(Transform _parentIcon)
	{
		if (_parentIcon == null || effectSSRIconPrefab == null)
		{
			return;
		}
		GameObject effectSSRIcon = (GameObject)Instantiate(effectSSRIconPrefab);
		if(effectSSRIcon)
		{
			effectSSRIcon.transform.SetParent(_parentIcon, false);
			effectSSRIcon.transform.SetAsFirstSibling();
		}
	}

	#region 演出バリエーション追加(上昇時間)
	[SerializeField] float arroundSpeedBias = 0.4f;
	[SerializeField] float arroundNextSpeedBias = 0.4f;
	#endregion

	/// <summary>
	/// _gachaResult is parsed as a JSON array of result entries; _gachaBonus may be null when there
	/// is no bonus.
	/// </summary>
	public void OnGachaResult(string _gachaResult,string _gachaBonus)
	{
		StartCoroutine(EffectGachaResult(_gachaResult,_gachaBonus));
	}

	JSONArray bonusItemList;

	/// <summary>
	/// Sorts ascending by "sort". A missing key or a non-dictionary entry counts as 0. For example,
	/// a=3 and b=1 returns 2, so b is placed first.
	/// </summary>
	int CompareByBonusSort(object _a,object _b)
	{
		Dictionary<string,object> dicA = _a as Dictionary<string,object>;
		Dictionary<string,object> dicB = _b as Dictionary<string,object>;

		int sortOfA = 0;
		int sortOfB = 0;

		if (dicA != null && dicA.ContainsKey("sort"))
		{
			sortOfA = dicA["sort"].ToInt();
		}

		if (dicB != null && dicB.ContainsKey("sort"))
		{
			sortOfB = dicB["sort"].ToInt();
		}

		return sortOfA - sortOfB;
	}

	/// <summary>
	/// Copies content_type, content_id, content_amount and sort from each bonus entry, plus
	/// equipment_type and star when present, sorts the copies and shows an 800x500 popup under
	/// UIRoot. Returns true only when the popup was created; its close callback then repeats the
	/// retry or finish steps. A null or empty list returns false without a popup.
	/// </summary>
	bool CheckShowGachaBonus(bool _retry)
	{
		bool isShowPopup = false;
		if (bonusItemList != null && bonusItemList.Count > 0)
		{
			List<object> resultBonusItems = new List<object>();
			for(int i = 0; i < bonusItemList.Count; i++)
			{
				Dictionary<string,object> addData = new Dictionary<string, object>();
				addData.Add("content_type",bonusItemList[i]["content_type"].AsInt);
				addData.Add("content_id",bonusItemList[i]["content_id"].AsInt);
				addData.Add("content_amount",bonusItemList[i]["content_amount"].AsInt);
				addData.Add("sort",bonusItemList[i]["sort"].AsInt);
				if (bonusItemList[i].ContainsKey("equipment_type"))
				{
					addData.Add("equipment_type",bonusItemList[i]["equipment_type"].AsInt);
				}
				if (bonusItemList[i].ContainsKey("star"))
				{
					addData.Add("star",bonusItemList[i]["star"].AsInt);
				}

				resultBonusItems.Add(addData);
			}
			resultBonusItems.Sort(CompareByBonusSort);

			Transform UIRoot = GameObject.Find("UIRoot").transform;
			if(UIRoot != null)
			{
				ItemListPopup popup = ItemListPopup.Show(800.0f,500.0f);
				if(popup != null)
				{
					isShowPopup = true;
					popup.transform.SetParent(UIRoot,false);
					popup.SetContents(I18n.Instance.t("gacha_bonus_message"),resultBonusItems,()=>{
						if (_retry)
						{
							GachaButton.ConfirmRoll(currentGachaModel.gachas[currentGachaButton.buttonId],
							delegate ()
							{
								gachaFinish = true;
								gachaRetry = true;
							});
						}
						else
						{
							gachaFinish = true;
							if (enablePressFinishReloadScene)
							{
								SceneManager.Instance.LoadScene(SceneManager.SceneId.GACHA, null);
							}
						}
					});
				}
			}
		}
		return isShowPopup;
	}

	/// <summary>
	/// Per content type, a list of ids the player already owns. It serves as the fallback "is_new"
	/// source when the server omits that field. Only the character, item and equipment types are
	/// keys, so AddId and isNew expect one of these three.
	/// </summary>
	class PossesIdHolder
	{
		Dictionary<int,List<int>> possesIds = new Dictionary<int, List<int>>();

		public PossesIdHolder()
		{
			possesIds.Add((int)ContentType.CHARACTERS,new List<int>());
			possesIds.Add((int)ContentType.ITEM,new List<int>());
			possesIds.Add((int)ContentType.EQUIPMENT,new List<int>());
		}

		/// <summary>
		/// Collects ids from the three holders, skipping items of category SERVER_DEFINED_DAMMY.
		/// Equipment contributes its equipmentId rather than the long holder key. Lists only grow
		/// and AddId ignores duplicates, so calling this before every roll is harmless.
		/// </summary>
		public void ScrapeIds()
		{
			foreach(KeyValuePair<int,Character> charaData in GameManager.Instance.charactersHolder.Gets())
			{
				Character chara = charaData.Value;
				AddId((int)ContentType.CHARACTERS,chara.characterId);
			}

			foreach(KeyValuePair<int,Item> itemData in GameManager.Instance.itemHolder.Gets())
			{
				Item item = itemData.Value;
				if (item.category == ItemConst.Category.SERVER_DEFINED_DAMMY)
				{
					continue;
				}
				AddId((int)ContentType.ITEM,item.id);
			}

			foreach(KeyValuePair<long,Equipment> equipmentData in GameManager.Instance.equipmentHolder.Gets())
			{
			Equipment equipment = equipmentData.Value;
			 AddId((int)ContentType.EQUIPMENT,equipment.equipmentId);
			}
		}

		/// <summary>
		/// Linear search through the list. Returns false and adds nothing when the id is already
		/// present.
		/// </summary>
		public bool AddId(int _contentType,int _id)
		{
			if (possesIds[_contentType].IndexOf(_id) != -1)
			{
				return false;
			}
			possesIds[_contentType].Add(_id);
			return true;
		}

		public bool isNew(int _contentType,int _id)
		{
			return possesIds[_contentType].IndexOf(_id) == -1;
		}
	}

	#region val
	GachaButton currentGachaButton;
	PossesIdHolder possesHolder;
	/// <summary>
	/// Cutscene times, in seconds, that the skip paths jump to.
	/// </summary>
	readonly float CUTSCENE_KNIFE_END_SKIP = 7.707f;
	readonly float CUTSCENE_ALL_SKIP = 9.0f;

	/// <summary>
	/// Phases of the result sequence in the order EffectGachaResult enters them. The skip methods
	/// jump the cutscene only for the phases they list, so APPEARANCE and SHOW_LIST are never
	/// jumped.
	/// </summary>
	enum GACHA_CUTSCENE
	{
		WAIT = 0,
		START = 1,
		KNIFE_START = 2,
		KNIFE_END = 3,
		SPHERE = 4,
		WHITE_OUT = 5,
		APPEARANCE = 6,
		SHOW_LIST = 7,

	}

	GACHA_CUTSCENE currentCutSceneIndex = GACHA_CUTSCENE.WAIT;

	/// <summary>
	/// Also set by the CutsceneFinished handler, and read by the closures from WaitForSeconds.
	/// </summary>
	bool gachaEffectSkip = false;
	bool gachaAllEffectSkip = false;
	bool gachaFinish = false;
	bool gachaRetry = false;

	/// <summary>
	/// Set through EnableRetry. The resultEnd callback in Awake reads it to decide whether to show
	/// the retry button and move the finish button left, and Update reads it to refresh the retry
	/// price.
	/// </summary>
	bool enableRetryButton = false;
	bool enablePressFinishReloadScene = false;
	#endregion

	[SerializeField] GameObject wingEffectParticle;
	[SerializeField] Animator shockWaveAnim;
	[SerializeField] GameObject goKnifeDownEffect;
	[SerializeField] GameObject goItemBgEffect;
	[SerializeField] GameObject goCharacterScaffold;
	[SerializeField] GameObject goRayEffect;
	[SerializeField] GameObject ShockWaveEffect;
	[SerializeField] Image character2DImage;
	[SerializeField] Image backGround;
	[SerializeField] List<ParticleSystem> ShockWaveParticles;
	[SerializeField] GameObject buttonTSCTAct;
	[SerializeField] GameObject charaLookPoint;

	private GameObject effectSSRIconPrefab;
	/// <summary>
	/// Fades out, waits for gacha info, parses and annotates the results, and waits for the effect
	/// assets. It then preloads the character effect and starts the cutscene. After the intro
	/// animations and fade-in it loops until a skip, then plays either the all-skip path or the
	/// staged shock waves and orbiting balls. Next come the character appearance and the icon list.
	/// Finally it waits for Finish or Retry and either resets for another roll or returns to the
	/// menu.
	/// </summary>
	IEnumerator EffectGachaResult(string _gachaResult,string _gachaBonus)
	{
		LoadingManager.Instance.FadeOut(0.2f,_showLoadingAnim:true);

		while (LoadingManager.Instance.isFadeing){ yield return null;}

		// SetUpRetryButton runs only after GachaMain has cleared waitForReceiveGachaInfoList.
		while(mainScript.waitForReceiveGachaInfoList) {yield return null;}

		SetUpRetryButton();

		JSONNode result = JSON.Parse( _gachaResult );

		// maxGachaEffect is the highest rarity, clamped to the range 1 to RARITY_SR, and sets how
		// many shock-wave stages play; stars 1, 4 and 5 give min(5, 3) = 3. windableRate is the
		// wing chance in percent: 100 if any character has star 5 or more, 50 if any has star 3 or
		// more, else 0. Only characters affect it.
		int maxGachaEffect = 1;
		int windableRate = 0;
		foreach (JSONNode data in result.Childs)
		{
			int contentType = data["type"].AsInt;
			int contentId = data["id"].AsInt;
			// is_newに対応していない場合はローカルで調べる
			if(!data.ContainsKey("is_new"))
			{
				// Computed before AddId further down, so when the same id appears twice in one
				// result set, the first copy is marked new and the second is not.
				data.Add("is_new",new JSONData(possesHolder.isNew(contentType,contentId)));
			}

			// Starts at 1. Items take the star from the item holder. Characters and equipment
			// prefer the server's "star" and otherwise look up the character's initStar or the
			// equipment by sequence_id.
			int star = 1;
			switch(data["type"].AsInt)
			{
				case (int)ContentType.CHARACTERS:
					if (data.ContainsKey("star"))
					{
						star = data["star"].AsInt;
					}
					else
					{
						Character chara = GameManager.Instance.charactersHolder.Get(data["id"].AsInt,false);
						star = chara.initStar;
					}

					if (GachaUIView.RARITY_SSR <= star)
					{
						windableRate = Mathf.Max(windableRate,100);
					}
					else if (GachaUIView.RARITY_SR <= star)
					{
						windableRate = Mathf.Max(windableRate,50);
					}
					break;
				case (int)ContentType.ITEM:
					Item item = GameManager.Instance.itemHolder.Get(data["id"].AsInt);
					star = item.star;
					break;
				case (int)ContentType.EQUIPMENT:
					if (data.ContainsKey("star"))
					{
						star = data["star"].AsInt;
					}
					else
					{
						Equipment equip = GameManager.Instance.equipmentHolder.Get(data["sequence_id"].AsInt);
						star = equip.star;
					}
					break;
				default:
					break;
			}

			if (!data.ContainsKey("star"))
			{
				data.Add("star",new JSONData(star));
			}

			// rarity equals star. It is stored as "rarity" for the ball colours and the SSR icon
			// effect later on.
			int rarity = star;

			data.Add("rarity",new JSONData(rarity));
			maxGachaEffect = Mathf.Min( Mathf.Max( rarity,maxGachaEffect ),GachaUIView.RARITY_SR);
			possesHolder.AddId(contentType,contentId);
			if (rarity >= GachaUIView.RARITY_SSR)
			{
				// Loading starts here, during parsing, so the SSR effect prefab can be ready by
				// the time the icon list is built.
				LoadSSRIconEffect();
			}
		}

		if (bonusItemList != null)
		{
			bonusItemList = null;
		}

		// Replaces any earlier bonus list; a null _gachaBonus leaves no bonus for this roll.
		if (_gachaBonus != null)
		{
			bonusItemList = JSON.Parse(_gachaBonus).AsArray;
		}

		character2DImage.enabled = false;

		#region ガチャ演出の素材読み込み完了まで待つ
		// Blocks until the asynchronous load started in Start has delivered the effect UI prefab.
		while( gachaEffectionAssetBundle == null ) { yield return null; }
		#endregion



		Camera mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		// PreLoad's steps are yielded one by one, so the preloading is spread over frames inside
		// this coroutine.
		CharacterEffectionGacha coreEffection = new CharacterEffectionGacha(0, mainCamera, gachaEffectionAssetBundle, result);
		foreach (object preLoadStep in coreEffection.PreLoad(effection))
		{
			yield return preLoadStep;
		}

		// This reference is kept for the whole sequence, and StartAppeal at the end is called on
		// this same panel.
		GachaContent gcSelectContent = currentGachaContentInstance;
		gcSelectContent.StopAppeal();
		gcSelectContent.UpdateContents();

		gcSelectContent.Hide();
		backGround.gameObject.SetActive(false);
		cutsceneGameObject.SetActive(true);

		// Play followed by ScrubToTime(0) restarts the cutscene from its beginning.
		cutscene.Play();
		cutscene.ScrubToTime(0);
		yield return null;

		// Throws if the selected model has no menu entry, which CreateMenu fills.
		GachaMenu menu = gachaMenusDict[currentGachaModel];
		menu.UpdateMenu();

		mainCamera.enabled = false;

		gachaInputPanelAnim.SetTrigger("Reset");
		// Waits until the current state on layer 0 has played through once (normalizedTime reaches
		// 1). The same pattern is used for the other Animators below.
		while(gachaInputPanelAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) { yield return null; }

		animator.SetBool("IsEffect",true);
		knifeAnim.enabled = true;
		knifeAnim.gameObject.SetActive(false);
		knifeAnimationEvent.GetComponent<KnifeAnimationEvent>().Reset();
		ChatRoot.Instance.ChatWindow.SetVisible(false);

		while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) { yield return null; }
		knifeAnim.SetInteger("State",0);
		knifeAnim.gameObject.SetActive(true);
		// stateNo is the shock-wave stage passed to the Animator's "State" parameter; stage 0 is
		// shown first.
		int stateNo = 0;
		// 衝撃波演出を再生
		shockWaveAnim.gameObject.SetActive(true);
		shockWaveAnim.SetTrigger("Reset");
		shockWaveAnim.SetInteger("State",stateNo);


		while(shockWaveAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) { yield return null; }


		yield return null;
		LoadingManager.Instance.FadeIn(0.2f, false);
		while(LoadingManager.Instance.isFadeing) { yield return null; }

		//BGM
		SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.GACHA02);

		if(!Saga.Tutorials.Tutorial.isAvailable)
		{
			skipButton.SetActive(true);
			effection.SwitchSkipButton(true);
		}

		// The loop below rewinds the cutscene each time it passes cutsceneLoopTime, so its opening
		// keeps repeating until SkipGachaEffect or SkipAllGachaEffect sets a flag.
		gachaInputPanelAnim.SetTrigger("Wait");
		gachaEffectSkip = false;
		gachaAllEffectSkip = false;
		currentCutSceneIndex = GACHA_CUTSCENE.WAIT;

		while (!gachaEffectSkip && !gachaAllEffectSkip)
		{
			if (cutsceneLoopTime < cutscene.RunningTime)
			{
				cutscene.RunningTime = 0f;
			}
			yield return null;
		}

		SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_START);
		cutscene.RunningTime = cutsceneLoopTime + 1f;
		gachaInputPanelAnim.SetTrigger("Reset");
		currentCutSceneIndex = GACHA_CUTSCENE.START;

		knifeAnim.enabled = false;

		// After the jump to CUTSCENE_ALL_SKIP, it waits until the cutscene reports Paused, hides
		// the effects and plays on twice. The 0.5 s and 0.2 s waits use flags that neither skip
		// can cut short.
		if (gachaAllEffectSkip)
		{
			#region 全スキップ演出
			currentCutSceneIndex = GACHA_CUTSCENE.SHOW_LIST;
			cutscene.RunningTime = CUTSCENE_ALL_SKIP;
			wingEffectParticle.SetActive(false);

			while (cutscene.State != Cutscene.CutsceneState.Paused)
			{
				yield return null;
			}

			ShockWaveEffect.SetActive(false);
			goRayEffect.SetActive(false);
			goKnifeDownEffect.SetActive(false);

			cutscene.Play();
			Func<bool> waitWhiteOut = WaitForSeconds(0.5f,true,false);
			while (waitWhiteOut())
				yield return null;

			cutscene.Play();
			Func<bool> waitWhiteOut2 = WaitForSeconds(0.2f,true,false);
			while (waitWhiteOut2())
				yield return null;
			#endregion
		}
		else
		{
			// SSR以下演出再生
			gachaEffectSkip = false;
			// Finishing the cutscene counts as a skip, which ends the shock-wave loop below.
			cutscene.CutsceneFinished += (object _sender, CutsceneEventArgs _args) =>
			{
				gachaEffectSkip = true;
			};


			// Uses the default flags, so a tap ends this 1 s wait early but an all-skip does not.
			Func<bool> waitWingEffect = WaitForSeconds(0.5f + 0.5f);
			while (waitWingEffect())
				yield return null;

			// Random.Range(0,100) returns 0 to 99, so a rate of 100 always shows wings, 50 about
			// half the time and 0 never.
			if (UnityEngine.Random.Range(0,100) < windableRate)
			{
				wingEffectParticle.SetActive(true);
			}


			float elapsedTime = 0;
			currentCutSceneIndex = GACHA_CUTSCENE.KNIFE_START;
			// Stage n moves on after shockWaveChangeTimings[n] seconds. With maxGachaEffect 2: at
			// 1.7 s stateNo becomes 1 and State is set to 1; at 2.7 s it becomes 2 and State is
			// set to 2; at 3.7 s it becomes 3, which is more than 2, so the loop exits.
			float[] shockWaveChangeTimings = new float[] { 1.7f,1f,1f,1f};


			while (!gachaEffectSkip && !gachaAllEffectSkip)
			{
				elapsedTime += Time.deltaTime;
				if (stateNo < shockWaveChangeTimings.Length && shockWaveChangeTimings[stateNo] < elapsedTime)
				{
					stateNo++;
					elapsedTime = 0;
					if (maxGachaEffect < stateNo)
					{
						break;
					}
					if (stateNo == shockWaveChangeTimings.Length)
					{
						break;
					}
					//次の衝撃波演出の継続時間経過したらSEを鳴らし演出を進める

					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_OK,gameObject);
					shockWaveAnim.SetInteger("State",stateNo);
				}
				yield return null;
			}

			// On a skip, it jumps straight to the final stage and fast-forwards that stage's
			// particles. With maxGachaEffect 2, ShockWaveParticles[1].time becomes 0.7. The list
			// needs at least maxGachaEffect entries.
			if (gachaEffectSkip)
			{
				goKnifeDownEffect.SetActive(false);

				// SKIP判定あり
				float[] _shockWaveChangeTimings = new float[]{0.5f,0.7f,0.5f};
				shockWaveAnim.SetInteger("State",maxGachaEffect);
				ShockWaveParticles[maxGachaEffect-1].time = _shockWaveChangeTimings[maxGachaEffect - 1];
			}


			// Waits for the cutscene to pause; the Play call below then resumes it into the
			// white-out.
			while (cutscene.State != Cutscene.CutsceneState.Paused)
			{
				yield return null;
			}

			// 白飛び開始
			currentCutSceneIndex = GACHA_CUTSCENE.KNIFE_END;
			cutscene.Play();
			wingEffectParticle.SetActive(false);



			currentCutSceneIndex = GACHA_CUTSCENE.SPHERE;


			#region SSR⇒白飛び演出前振り球
			// 初期引数結果の数
			float baseAngle = (1f / result.Count) ;
			List<RotationAround> rotations = new List<RotationAround>();
			#region 演出用一時パーティクル読み込み
			UnityEngine.Object blueBall = Resources.Load("Gacha/Gacha_Blue");
			UnityEngine.Object yellowBall = Resources.Load("Gacha/Gacha_Yellow");
			UnityEngine.Object rainbowBall = Resources.Load("Gacha/Gacha_Rainbow");
			#endregion
			for(int i = 0; i < result.Count; i++)
			{
				#region 演出用一時パーティクルレアリティによって生成
				GameObject goBall;
				int rarity = result[i]["rarity"].AsInt;
				// Rarity 1 gives a blue ball, 2 a yellow ball, and 3 or any other value, including
				// 4 and 5, a rainbow ball.
				switch (rarity)
				{
				case 1:
					goBall = Instantiate(blueBall) as GameObject;
					break;
				case 2:
					goBall = Instantiate(yellowBall) as GameObject;
					break;
				case 3:
				default:
					goBall = Instantiate(rainbowBall) as GameObject;
					break;
				}
				#endregion

				// Each ball is set up disabled, at radius 0 and height 2.5 around the cutscene
				// object, and is enabled after the 0.6 s wait.
				RotationAround ra = goBall.AddComponent<RotationAround>();
				ra.isMove = true;
				ra.radius = 0; // 進む量
				ra.height = 2.5f; // 高さ
				ra.angularVelocity = 360f;
				ra.angle = ra.angularVelocity * (baseAngle * i);
				ra.target = cutsceneGameObject.transform;
				ra.enabled = false;
				rotations.Add(ra);
			}
			#endregion

			#region ちょっと待つ
			// Flags (true, true): a tap does not shorten this wait, but an all-skip ends it.
			Func<bool> waitRotations = WaitForSeconds(0.6f,true,true);
			while (waitRotations())
				yield return null;
			#endregion

			foreach (RotationAround ra in rotations)
			{
				ra.enabled = true;
			}
			// 1以下は移動しないので処理より前に行っておく
			float angularVelocity = 5f;
			// The 360 used above only set the start angles; the balls then orbit at 5.
			foreach (RotationAround ra in rotations)
			{
				ra.angularVelocity = angularVelocity;
			}

			// Only with more than one result and no all-skip. The radius grows by 7 per 0.25 s and
			// is clamped at 7, so the balls spread out in about a quarter second. Every ball grows
			// by the same amount, so checking the first is enough.
			if (!gachaAllEffectSkip && 1 < result.Count)
			{
				#region 上昇開始&縮み防止
				float radius = 7f;
				while (rotations[0].radius < radius)
				{
					foreach (RotationAround ra in rotations)
					{
						ra.radius += radius * (Time.deltaTime / 0.25f);
						if (radius < ra.radius)
						{
							ra.radius = radius;
						}
					}
					yield return null;
				}
				#endregion
				#region ちょっと待つ
				Func<bool> waitRadiusRotations = WaitForSeconds(0.5f,true,true);
				while (waitRadiusRotations())
					yield return null;
				#endregion
			}
			#region 1.5秒ちょっと
			Func<bool> waitRadiusShow = WaitForSeconds(1.5f,true,true);
			while (waitRadiusShow())
				yield return null;
			#endregion

			currentCutSceneIndex = GACHA_CUTSCENE.WHITE_OUT;
			// The normal path plays the white-out for 0.5 s, pauses, removes the balls and sets
			// shock-wave state 10. The all-skip path does the same cleanup first and then plays
			// two short steps.
			if (!gachaAllEffectSkip)
			{
				cutscene.Play();

				#region 白飛び演出
				Func<bool> waitWhiteOut = WaitForSeconds(0.5f,true,false);
				while (waitWhiteOut())
					yield return null;
				#endregion


				cutscene.Pause();
				#region 球演出処理削除

				foreach (RotationAround ra in rotations)
				{
					Destroy(ra.gameObject);
				}
				#endregion

				shockWaveAnim.SetInteger("State",10);
			}
			else
			{
				#region 白飛び演出即時スキップ
				#region 省略分処理
				ShockWaveEffect.SetActive(false);
				goRayEffect.SetActive(false);
				goKnifeDownEffect.SetActive(false);
				#endregion

				#region 球演出処理削除

				foreach (RotationAround ra in rotations)
				{
					Destroy(ra.gameObject);
				}
				#endregion

				shockWaveAnim.SetInteger("State",10);

				// 白飛び演出とサムネイル表示演出
				cutscene.Play();

				#region 白飛び演出
				Func<bool> waitWhiteOut = WaitForSeconds(0.5f,true,false);
				while (waitWhiteOut())
					yield return null;
				#endregion

				cutscene.Play();
				#region 白飛び演出後期待ち
				Func<bool> waitWhiteOut2 = WaitForSeconds(0.2f,true,false);
				while (waitWhiteOut2())
					yield return null;
				#endregion
				#endregion
			}
		}

		currentCutSceneIndex = GACHA_CUTSCENE.APPEARANCE;
		backGround.gameObject.SetActive(true);
		// The canvas stays hidden while the character appearance effect plays, and is shown again
		// below.
		canvas.enabled = false;

		if (!gachaAllEffectSkip)
		{
			bool isEffectPlaying = true;
			// The callback clears isEffectPlaying. An all-skip pressed during playback is passed
			// on through effection.isSkip.
			effection.Play(coreEffection,false,()=>{
				isEffectPlaying = false;
			});
			cutscene.Stop();

			while(isEffectPlaying)
			{
				if (gachaAllEffectSkip)
				{
					effection.isSkip = true;
				}
				yield return null;
			}
		}
		else
		{
			// On all-skip no appearance is played; the character is disposed at once.
			cutscene.Stop();
			effection.CharacterDispose(true);

			GameObject CharacterIconUI = null;
			if (coreEffection.uiPrefab != null)
			{
				CharacterIconUI = (GameObject)GameObject.Instantiate(coreEffection.uiPrefab);
				CharacterIconUI.transform.SetParent(canvas.transform,false);
				GameObject.Destroy(CharacterIconUI);
			}
		}

		canvas.enabled = true;

		currentCutSceneIndex = GACHA_CUTSCENE.SHOW_LIST;
		animator.SetBool("IsEffect",false);


		// A half-transparent black mask behind the result list.
		GachaEffectMask(true, new Color(0f, 0f, 0f, 0.5f));

		resultEffection.SetActive(true);
		if(!Saga.Tutorials.Tutorial.isAvailable)
		{
			ChatRoot.Instance.ChatWindow.SetVisible(true);
		}



		Transform itemGrid = gachaInputPanel.transform.Find("ItemGrid");
		GridLayoutGroup grid = itemGrid.GetComponent<GridLayoutGroup>();
		// Several results fill the grid from the top left; a single result is centred.
		if (result.Count > 1)
		{
			grid.childAlignment = TextAnchor.UpperLeft;
		}
		else
		{
			grid.childAlignment = TextAnchor.MiddleCenter;
		}

		// Rarityに応じて出現するアイコンの背景にエフェクト追加
		gachaInputPanelAnim.SetTrigger("Result");
		// Builds one icon per result, 0.1 s apart. A new character gets a character icon that
		// opens its details. A duplicate character gets its evolution item icon, with the server's
		// convert.amount or, failing that, the character's local convert amount. Entries of any
		// other type are skipped by continue, before the SSR effect and parenting.
		foreach (JSONNode res in result.Childs)
		{
			Transform itemTrns = null;
			switch (res["type"].AsInt)
			{
			case (int)ContentType.CHARACTERS:
				Character chara = GameManager.Instance.charactersHolder.Get(res["id"].AsInt,false);
				if (res["is_new"].AsBool)
				{
					CharacterRawIcon icon = CharacterHelper.CreateIcon(chara, CharacterRawIcon.DefineParts.BATTLE_ICON, NotifyClickedCharacter, false);
					itemTrns = icon.transform;
				}
				else
				{
					ItemIcon icon = ItemHelper.CreateIcon(GameManager.Instance.itemHolder.Get(chara.GetEvolutionItemId()),ItemIcon.DefineParts.AMOUNT,true,false);
					if (res.ContainsKey("convert") && res["convert"].ContainsKey("amount"))
					{
						icon.SetAmountText(res["convert"]["amount"].AsInt);
					}
					else
					{
						icon.SetAmountText(chara.GetConvertSoulAmount());
					}
					itemTrns = icon.transform;
				}
				break;
			case (int)ContentType.ITEM:
				ItemIcon itemIcon = ItemHelper.CreateIcon(GameManager.Instance.itemHolder.Get(res["id"].AsInt), ItemIcon.DefineParts.NONE, true, false);
				itemTrns = itemIcon.transform;
				break;
			case (int)ContentType.EQUIPMENT:
				EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(GameManager.Instance.equipmentHolder.Get(res["sequence_id"].AsInt), EquipmentIcon.DefineParts.SIMPLE_ICON, NotifyClickedEquipment, false);
				itemTrns = equipmentIcon.transform;
				break;
			default:
				continue;
			}

			if (res.ContainsKey("rarity") && res["rarity"].AsInt >= RARITY_SSR)
			{
				SetSSRIconEffect(itemTrns);
			}

			itemTrns.SetParent(itemGrid,false);

			yield return new WaitForSeconds(0.1f);
		}
		// The back key is enabled only once the whole list is shown.
		SceneManager.Instance.EnableBackKeyEvent(true);

		// Cleared here so only a Finish or Retry made from this point releases the loop.
		gachaFinish = false;
		while(!gachaFinish)
		{
			yield return null;
		}

		resultEffection.SetActive(false);


		foreach (Transform child in itemGrid.transform)
		{
			Destroy(child.gameObject);
		}

		goRetryButton.SetActive(false);
		goFinishButton.SetActive(false);
		// Retry is checked again after onClickForRetry. If ValidContentAmount fails, the code
		// takes the normal exit path instead.
		if (gachaRetry)
		{
			currentGachaButton.onClickForRetry();
			GachaModel.Gacha  targetGacha = currentGachaModel.gachas[currentGachaButton.buttonId];
			gachaRetry = GachaButton.ValidContentAmount(targetGacha);
		}

		// The retry path keeps the mask and the cutscene object, and only resets the input panel
		// animation.
		if (gachaRetry)
		{
			cutscene.Stop();

			gachaInputPanelAnim.SetTrigger("Reset");
			while (gachaInputPanelAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
		}
		else
		{
			// The exit path restores the menu view: it removes the mask, hides the cutscene, shows
			// the content panel and the 2D character, and outside a tutorial plays the menu music.
			animator.SetTrigger("IsEntry");
			GachaEffectMask(false, new Color(0f, 0f, 0f, 0f));
			cutscene.Stop();
			cutsceneGameObject.SetActive(false);
			currentGachaContentInstance.Show();
			character2DImage.enabled = true;
			if (!Saga.Tutorials.Tutorial.isAvailable)
			{
				SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.GACHA01);
			}
		}

		#region 披露開始が0.5秒遅いので遅らせておく
		yield return new WaitForSeconds(0.5f);
		#endregion
		gcSelectContent.StartAppeal();

	}

	/// <summary>
	/// Call before a roll. It shows the input panel with a fully transparent mask, keeps the
	/// pressed button for retry and pricing, and records owned ids so later results can be marked
	/// new.
	/// </summary>
	public void ReadyGachaResult(GachaButton _gachaButton)
	{
		GachaEffectMask(true, new Color(0f, 0f, 0f, 0f));
		currentGachaButton = _gachaButton;

		if(possesHolder == null)
		{
			possesHolder = new PossesIdHolder();
		}
		possesHolder.ScrapeIds();
	}

	/// <summary>
	/// Always resets gachaRetry first. It needs a current button, and its buttonId indexes the
	/// selected model's gachas. The icon sprite arrives through a callback, while the price text is
	/// set at once.
	/// </summary>
	void SetUpRetryButton()
	{
		gachaRetry = false;
		if (currentGachaButton == null)
		{
			return;
		}
		GachaModel.Gacha gacha = currentGachaModel.gachas[currentGachaButton.buttonId];
		if (gacha == null)
		{
			return;
		}

		Singleton<ResourceManager>.Instance.LoadOtherItemIcon(gacha.master.contentType,gacha.master.contentId,(Sprite sprite)=>{
			if(sprite != null && retryButtonContentImage != null)
			{
				retryButtonContentImage.sprite = sprite;
			}
		});
		retryButtonContentAmount.text = GachaButton.GetContentPrice(gacha).ToString();
	}

	/// <summary>
	/// The panel's Image colour acts as the mask: active with alpha 0.5 during the result list,
	/// alpha 0 before a roll, and inactive when the sequence ends.
	/// </summary>
	public void GachaEffectMask(bool _isMask,Color _maskColor)
	{
		gachaInputPanel.gameObject.SetActive( _isMask );

		gachaInputPanel.GetComponent<Image>().color = _maskColor;
	}

	/// <summary>
	/// The popup is built inside a factory handed to PopupManager.AddImmediately and placed under
	/// UIRoot.
	/// </summary>
	public void NotifyClickedEquipment(Equipment _item)
	{
		Transform UIRoot = GameObject.Find("UIRoot").transform;
		
		PopupManager.Instance.AddImmediately(()=>{
			EquipmentDetailPopup popup = EquipmentDetailPopup.Show();
			
			popup.SetContents(_item,null,false,true);
			popup.gameObject.transform.SetParent(UIRoot.transform,false);
			
			return popup.gameObject;
		});
	}

	public void NotifyClickedCharacter(Character _chara)
	{
		Transform UIRoot = GameObject.Find("UIRoot").transform;
		
		PopupManager.Instance.AddImmediately(()=>{
			CharacterDetailPopup popup = CharacterDetailPopup.Show(_chara,UIRoot);
			return popup.gameObject;
		});
	}

	#endregion

	/// <summary>
	/// Returns a countdown closure that callers poll once per frame with "while (f()) yield return
	/// null". It returns true while time remains, subtracting deltaTime on each call, so the timer
	/// starts at the first poll. It returns false early on a tap unless _noSkipFlag is set, and on
	/// an all-skip only if _allSkipFlag is set. "new WaitForSeconds(...)" elsewhere still creates
	/// Unity's class, because this method is only used as a call.
	/// </summary>
	Func<bool> WaitForSeconds(float _second,bool _noSkipFlag = false,bool _allSkipFlag = false)
	{
		float currentSec = _second;
		return () => {
			if((gachaEffectSkip && !_noSkipFlag) || (gachaAllEffectSkip && _allSkipFlag))
			{
				// スキップで抜けるフラグ
				return false;
			}
			if (gachaAllEffectSkip && _allSkipFlag)
			{
				// 強制スキップで抜けるフラグ
				return false;
			}

			// 経過時間を計算
			currentSec -= Time.deltaTime;
			return (0f < currentSec);
		};
	}

	/// <summary>
	/// Looks up GachaMain by object name and caches the Animator, input panel and canvas. The input
	/// panel's resultEnd animation event shows the finish button, centred or moved left of the
	/// retry button, and hides the skip buttons.
	/// </summary>
	void Awake()
	{
		mainScript = GameObject.Find("GachaMain").GetComponent<GachaMain>();
		animator = gameObject.GetComponent<Animator>();
		gachaInputPanel = transform.Find("GachaInputPanel");
		gachaInputPanelAnim = gachaInputPanel.GetComponent<Animator>();
		gachaInputPanel.gameObject.GetComponent<GachaInputPaneAnimationEvent>().resultEnd = () =>
		{
			if (enableRetryButton)
			{
				goRetryButton.SetActive(true);
				goFinishButton.GetComponent<RectTransform>().anchoredPosition = FINISH_BUTTON_LEFT;
			}
			else
			{
				goFinishButton.GetComponent<RectTransform>().anchoredPosition = FINISH_BUTTON_CENTER;
			}
			goFinishButton.SetActive(true);

			skipButton.SetActive(false);
			effection.SwitchSkipButton(false);
		};
		canvas = GetComponent<Canvas>();
		SceneManager.Instance.SetDisposable(this);
	}

	/// <summary>
	/// Each asset below loads only if its target is still empty and the asset exists, and is
	/// assigned in a callback. One table sprite fills both side images. The effect UI uses a
	/// localized path outside Japanese, and only its path is recorded for unloading.
	/// </summary>
	public void Start()
	{
		#region ガチャメニュー 背景資材 読み込み
		string bgPath = "Additional/Gacha/Textures/bg_gacha";
		if (bgImage.sprite == null && Singleton<ResourceManager>.Instance.IsExist(bgPath))
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, true, (UnityEngine.Object _ab) =>
			{
				bgImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
			});
		}
		#endregion

		#region ガチャメニュー ガチャ抽選資材
		string effectionBgPath = "Additional/Gacha/Textures/gacha_table";
		if (uiEffectionBgRight.sprite == null && Singleton<ResourceManager>.Instance.IsExist(effectionBgPath))
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(effectionBgPath, AssetType.SPRITE, true, (UnityEngine.Object _ab) =>
			{
				Sprite effectionBgSprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(effectionBgPath);
				uiEffectionBgRight.sprite = effectionBgSprite;
				uiEffectionBgLeft.sprite = effectionBgSprite;
			});
		}
		#endregion

		#region 演出バリエーション追加(ボタン演出)
		string effectionUI = "Additional/Gacha/CommonPrefab/GachaEffectionUI";
		if(!I18n.Instance.isJapanese)
		{
			effectionUI = I18n.Instance.GetImagePathGlobal("Localized/global/UI/Gacha/GachaEffectionUI");
		}

		if (gachaEffectionAssetBundle == null && Singleton<ResourceManager>.Instance.IsExist(effectionUI))
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(effectionUI, AssetType.COMMON, false, (UnityEngine.Object _ab) =>
			{
				gachaEffectionAssetBundle = Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectionUI);
				loadedResourcesPath.Add(effectionUI);
			});
		}
		#endregion

		#region ガチャメニュー ガチャ抽選資材
		string downArrowPath = "Additional/Gacha/Textures/Gacha_Show";
		if (downArrow.sprite == null && Singleton<ResourceManager>.Instance.IsExist(downArrowPath))
		{
			// The arrow is a sub-sprite picked by name from the sprite sheet; if the fetch returns
			// null the arrow is left unchanged.
			Singleton<ResourceManager>.Instance.GetAssetBundle(downArrowPath, AssetType.SPRITESHEET, true, (UnityEngine.Object _ab) =>
			{
				string blackMaskSpriteName = "img_pull_arw";
				UnityEngine.Object[] assetArray;
				assetArray = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(downArrowPath, blackMaskSpriteName);
				if (assetArray == null)
				{
					return;
				}
				UnityEngine.Object blackMaskSpriteObject = System.Array.Find(assetArray, (item) => item.name == blackMaskSpriteName);
				downArrow.sprite = blackMaskSpriteObject as Sprite;
			});
		}
		#endregion
	}

	/// <summary>
	/// Refreshes the retry price every frame while retry is enabled, so a change in the player's
	/// currency shows on the button.
	/// </summary>
	public void Update()
	{
		if ( currentGachaButton != null && enableRetryButton)
		{
			retryButtonContentAmount.text = GachaButton.GetContentPrice(currentGachaModel.gachas[currentGachaButton.buttonId]).ToString();
		}
	}

	/// <summary>
	/// Null entries are gathered and removed after the loop, because a Dictionary cannot be
	/// modified while it is enumerated. Then every recorded path is unloaded.
	/// </summary>
	public void Dispose()
	{
		List<int> removeTargetIds = new List<int>();
		foreach (var data in gachaContentInstances)
		{
			if(data.Value != null)
			{
				(data.Value as IDisposable).Dispose();
			}else
			{
				removeTargetIds.Add(data.Key);
			}
		}
		foreach (var targetId in removeTargetIds)
		{
			gachaContentInstances.Remove(targetId);
		}

		#region ガチャメニュー ガチャ抽選資材
		foreach (string path in loadedResourcesPath)
		{
			Singleton<ResourceManager>.Instance.Unload(path, true);
		}
		#endregion
	}


	/// <summary>
	/// Resolves one prefab path per model, falling back to MenuDefault when the model's image is
	/// missing. pathes stays parallel to _models, while assetBundles drops duplicates so each
	/// bundle is requested once. With no category the first model is selected; otherwise every
	/// model whose categoryId matches turns its toggle on.
	/// </summary>
	public void CreateMenu(List<GachaModel> _models,int? _categoryId = null)
	{
		#region アセットバンドル一覧
		Dictionary<string, AssetType> assetBundles = new Dictionary<string, AssetType>();
		List<string> pathes = new List<string>();

		foreach (GachaModel model in _models)
		{
			string path = string.Format("Additional/Gacha/Menus/{0}", model.buttonImageName);
			if (!Singleton<ResourceManager>.Instance.IsExist(path))
			{
				path = string.Format("Additional/Gacha/Menus/MenuDefault", model.categoryId);
			}
			pathes.Add(path);

			if (!assetBundles.ContainsKey(path))
			{
				assetBundles.Add(path, AssetType.COMMON);
			}
		}
		#endregion

		Singleton<ResourceManager>.Instance.GetAssetBundle(assetBundles, false, (string[] _pathes) =>
		{

			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// the callback stops if this view is gone.
			if (this == null)
			{ // まれにガチャ一覧表示完了するよりも前に他のシーンに遷移する
				return;
			}

			Transform target = transform.Find("Gacha/GachaMenu/Contents/GachaList");
			if (target == null)
			{
				return;
			}

			ToggleGroup parentGroup = target.GetComponent<ToggleGroup>();
			for (int i = 0; i < _models.Count; i++)
			{
				string path = pathes[i];
				loadedResourcesPath.Add(path);
				GachaModel model = _models[i];

				GameObject prefab = Singleton<ResourceManager>.Instance.Fetch(path) as GameObject;
				if (prefab == null)
				{
					continue;
				}

				Transform menu = Instantiate(prefab).transform;
				menu.SetParent(target, false);

				Toggle toggle = menu.GetComponent<Toggle>();
				toggle.group = parentGroup;

				if ((!_categoryId.HasValue && i == 0) || (_categoryId.HasValue && _categoryId.Value == model.categoryId))
				{
					toggle.isOn = true;
				}

				GachaMenu gachaMenu = menu.GetComponent<GachaMenu>();
				gachaMenu.Initialize(model);
				gachaMenusDict.Add(model, gachaMenu);

				Transform selectFrame = menu.transform.Find("SelectFlame");
				selectFrame.gameObject.SetActive(toggle.isOn);
				int argIndex = i;
				transformSelectFrameList.Add(selectFrame);
				// Plays a sound when a toggle turns on. It ignores changes while the current panel
				// is still loading its bundle. ChangeGachaContents ignores toggles turning off and
				// reselection of the current model.
				toggle.onValueChanged.AddListener((bool _bool) =>
				{
					if (_bool)
					{
						SoundPlayer.Instance.PlayButtonOK();
					}

					#region 演出バリエーション追加(ボタン演出)
					if (currentGachaContentInstance == null || currentGachaContentInstance.isAssetBundleLoad)
					{
						return;
					}
					ChangeGachaContents(_models[argIndex],_bool,selectFrame);
					#endregion
				});
				// The selected menu's contents are shown at once; the toggle above only follows changes.
				if (toggle.isOn)
				{
					CreateUpdateDetailContents(model, selectFrame);
				}
			}
		});
	}

	public void ChangeGachaContents(GachaModel _model,bool _isOn = true,Transform _selectFrame = null)
	{
		if (currentGachaModel != _model && _isOn)
		{
			CreateUpdateDetailContents(_model,_selectFrame);
		}
	}

	/// <summary>
	/// Stops any running initialization, shows the loading indicator and makes _model current. The
	/// path comes from layoutNumber, falling back to ContentDefault. A cached panel with the same
	/// layout is reused and initialized at once; otherwise the bundle is loaded, instantiated,
	/// cached and initialized in the callback.
	/// </summary>
	public void CreateUpdateDetailContents(GachaModel _model,Transform _selectFrame = null)
	{
		if(currentContentInitializeCorutine != null)
		{
			StopCoroutine(currentContentInitializeCorutine);
			currentContentInitializeCorutine = null;
		}
		LoadingManager.Instance.ShowLoading(1);
		currentGachaModel = _model;

		string path = string.Format("Additional/Gacha/Contents/Content{0}", currentGachaModel.layoutNumber);
		if (!Singleton<ResourceManager>.Instance.IsExist(path))
		{
			path = "Additional/Gacha/Contents/ContentDefault";
		}

		loadedResourcesPath.Add(path);
		currentGachaContentInstance = null;
		foreach (var data in gachaContentInstances)
		{
			if (data.Key == currentGachaModel.layoutNumber)
			{
				currentGachaContentInstance = data.Value;
				data.Value.setActive(true);
			}
			else
			{
				data.Value.setActive(false);
			}
		}

		if (currentGachaContentInstance == null)
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, (UnityEngine.Object _ab) =>
			{
				// Drops the loaded bundle if another model was selected while it was loading.
				if (currentGachaModel != _model)
				{
					return;
				}
				Transform parent = transform.Find("Gacha/GachaContent");

				GameObject obj = (GameObject)Instantiate((_ab as GameObject));
				currentGachaContentInstance = obj.GetComponent<GachaContent>();
				gachaContentInstances.Add(currentGachaModel.layoutNumber, currentGachaContentInstance);

				currentGachaContentInstance.transform.SetParent(parent, false);
				// Sibling index 0 draws the panel behind the other children of GachaContent.
				currentGachaContentInstance.transform.SetSiblingIndex(0);
				#region 描画メソッド削除しWaitCoにコルーチンにすげえ遅くなったのでリソース読み込みの都合上コルーチンじゃないと危ないs
				currentContentInitializeCorutine = StartCoroutine(currentGachaContentInstance.Initialize(currentGachaModel,goItemBgEffect, goCharacterScaffold, character2DImage, charaLookPoint, () =>
				{
					currentContentInitializeCorutine = null;
				}
				));
				#endregion

				if (_selectFrame != null)
				{
					for (int i = 0; i < transformSelectFrameList.Count; i++)
					{
						transformSelectFrameList[i].gameObject.SetActive(false);
					}

					_selectFrame.gameObject.SetActive(true);
				}

				// ShowPickUp is subscribed only when a panel is first created, so a reused panel
				// does not gain extra subscriptions.
				currentGachaContentInstance.showDetailEvent += ShowPickUp;

				LoadingManager.Instance.HideLoading();
			}
			);
		}
		else
		{
			#region 描画メソッド削除しWaitCoにコルーチンにすげえ遅くなったのでリソース読み込みの都合上コルーチンじゃないと危ないs
			currentContentInitializeCorutine = StartCoroutine(currentGachaContentInstance.Initialize(currentGachaModel,goItemBgEffect,goCharacterScaffold,character2DImage, charaLookPoint, () =>
			{
				currentContentInitializeCorutine = null;
			}
			));
			#endregion

			//ガチャ選択時のフレーム生成
			if (_selectFrame != null)
			{
				for (int i = 0; i < transformSelectFrameList.Count; i++)
				{
					transformSelectFrameList[i].gameObject.SetActive(false);
				}

				_selectFrame.gameObject.SetActive(true);
			}
			LoadingManager.Instance.HideLoading();
		}
	}

	void DestroyDetailContents(GachaModel _model)
	{

	}

	private void ShowPickUp()
	{
		GachaDisplayPopup popUp = GachaDisplayPopup.Show(this.transform, currentGachaModel);
	}

	#region 演出処理
/// <summary>
/// Outside a retry it only removes the mask; during a retry it reloads the gacha scene.
/// </summary>
public void PlayFailure()
{
	if (!gachaRetry)
	{
		GachaEffectMask(false, new Color(0f, 0f, 0f, 0f));
	}
	else
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.GACHA, null);
	}
}
#endregion

	/// <summary>
	/// Also refreshes the retry button's icon and price straight away.
	/// </summary>
	public void EnableRetry(bool _enable)
	{
		enableRetryButton = _enable;
		SetUpRetryButton();
	}

	public void PressFinishButtonReloadScene(bool _enable)
	{
		enablePressFinishReloadScene = _enable;
	}

	#region ガチャ確率表示マスク
	/// <summary>
	/// The message text comes from the localization key "gacha_" plus the category id, so category
	/// 12 reads "gacha_12".
	/// </summary>
	public void ShowTokushoho()
	{
		SoundPlayer.Instance.PlayButtonOK();
		MessageBox.Show(I18n.Instance.t("gacha_" + currentGachaModel.categoryId), "抽卡概率");
	}
#endregion
}
}
