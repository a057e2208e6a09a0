/*
 * Drives one character's battle HUD slot: a life gauge with normal and danger layers, a skill
 * gauge with a charge bar and max-state effects, a character icon, and a burst button. Create
 * instantiates the prefab and sets EventId, then Init caches the life gauges and calls
 * SetCharacter, which builds the icon, caches the skill gauge parts and starts an icon-loading
 * coroutine. After that, Notify calls feed HP, skill point, defeat and burst changes into the
 * visuals, with isDanger tracking which life layer is shown. Pointer handlers time a long press to
 * open skill details and otherwise post burst or skill requests through NotificationCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Saga {
	/// <summary>
	/// Character UI view.
	/// </summary>
	public class CharacterUIView : MonoBehaviour, IDisposable, CharacterBaseModel.IChangeParamListener, NotifyHandler.INotifyListener {
		public GameObject ultimateIcon;
		public EventTrigger ultimateButton;
		public Image ultimateCharaIcon;
		public GameObject charaIcon;
		private LifeGuageEffect lifeNormal;			// ライフ-通常
		private LifeGuageEffect lifeNormalEffect;	// ライフ-通常エフェクト
		private LifeGuageEffect lifeDanger;			// ライフ-危険
		private LifeGuageEffect lifeDangerEffect;	// ライフ-危険エフェクト
		private Animator animator;
		private GameObject skillFrame;
		private CharacterRawIcon icon;
		private Image skillSprite;
		private Image skillCharge;
		private GameObject skillLine;
		private GameObject skill_ef_max2;
		private GameObject skill_ef_skillmax2;
		private GameObject skill_ef_skillmax;
		private GameObject skill_ef_skill;

		/// <summary>
		/// Holds the charge bar's original size; a zero vector means it has not been captured yet.
		/// </summary>
		private Vector2 skillChargeSizeDelta = new Vector2();

		[SerializeField]
		private GameObject burstMaxEffect;
		[SerializeField]
		private GameObject burstMaxEffectCombo;
		/// <summary>
		/// Instance of the current combo effect prefab; SetBurstCombo destroys it before creating a
		/// new one, so at most one exists at a time.
		/// </summary>
		private GameObject burstCombo;

		private string				actorId;			// ID
		private int					characterId;		// ID
		private int					ultimateId;			// ID
		private int					skillId;			// ID
		private bool				isSkillEnable;		// クエストスキルを使用できるかチェック
		public Material				disableMaterial;	// 機能しない状態のマテリアル
		private SkillDetails		skillDetails;
		/// <summary>
		/// Seconds left before a press counts as a long tap; zero or below means no long tap is
		/// pending.
		/// </summary>
		private float				skillLongTapCount;
		public BattleModel			battleModel;
		/// <summary>
		/// スキル詳細画面
		/// </summary>
		public SkillDetails SkillDetails {
			get { return skillDetails;	}
			set { skillDetails = value; }
		}
		/// <summary>
		/// キャラクターID
		/// </summary>
		public int CharacterId {
			get { return characterId; }
		}
		/// <summary>
		/// アクターID
		/// </summary>
		public string ActorId {
			get { return actorId; }
		}

		/// <summary>
		/// ライフ危険フラグ.
		/// </summary>
		private bool isDanger;	// ライフ値危険状態フラグ

		private int eventId;	// イベントID
		public int EventId {
			get { return eventId; }
			set { eventId = value; }
		}
		
		/// <summary>
		/// 作成
		/// </summary>
		public static CharacterUIView Create(Character _character, string _actorId, int _ultimateId, int _skillId, GameObject _obj=null, CharacterBaseModel _model=null, int _eventId=0) {
			if (_obj == null) {
				_obj = Resources.Load<GameObject>("QuestBattle/CharacterUIView");
			}
			GameObject viewClass = GameObject.Instantiate(_obj) as GameObject;
			CharacterUIView uiView = viewClass.GetComponent<CharacterUIView>();
			uiView.EventId = _eventId;
			uiView.Init(_character, _actorId, _ultimateId, _skillId);
			if(_model != null) {
				if((int)_model.currentHp < _model.info.hp) {
					uiView.UpdateLifeInstantly(_model.info.hp, (int)_model.currentHp);
				}
				if(0f < (float)_model.skillPoint) {
					uiView.UpdateSkill(100, (int)(float)_model.skillPoint);
				}
			}
			return uiView;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init(Character _character, string _actorId, int _ultimateId, int _skillId) {
			animator = transform.GetComponent<Animator>();

			// The four UnitLife child paths must exist in the prefab, because the result of Find
			// is dereferenced directly.
			lifeNormal       = transform.Find("UnitLife/ValueGreen"      ).gameObject.GetComponent<LifeGuageEffect>();
			lifeNormalEffect = transform.Find("UnitLife/ValueGreenEffect").gameObject.GetComponent<LifeGuageEffect>();
			lifeDanger       = transform.Find("UnitLife/ValueRed"        ).gameObject.GetComponent<LifeGuageEffect>();
			lifeDangerEffect = transform.Find("UnitLife/ValueRedEffect"  ).gameObject.GetComponent<LifeGuageEffect>();

			// The burst button starts disabled, so a release takes the normal skill path until
			// SwitchIcon enables it.
			ultimateButton.enabled = false;
			actorId       = _actorId;
			characterId   = _character.characterId;
			ultimateId    = _ultimateId;
			skillId       = _skillId;
			SetCharacter(_character);
		}
		
		/// <summary>
		/// Dispose this instance.
		/// </summary>
		public void Dispose() {
			iTween.Stop(this.gameObject);
		}

		#region Visual

		/// <summary>
		/// ライフの更新
		/// </summary>
		private void UpdateLife(int _max, int _current) {

			if (lifeNormal == null) {
				return;
			}
			// ライフ画像を更新
			float rate = (float)_current/(float)_max;
			lifeNormal      .SetScale(rate,   0);
			lifeDanger      .SetScale(rate,   0);
			lifeNormalEffect.SetScale(rate, 0.5f);
			lifeDangerEffect.SetScale(rate, 0.5f);
		}

		/// <summary>
		/// ライフの更新する
		/// </summary>
		private void UpdateLifeInstantly(int _max, int _current) {

			if (lifeNormal == null) {
				return;
			}
			float rate = (float)_current/(float)_max;

			// ライフ画像を更新
			if(_current <= _max/5) {
				// 危険状態にしとく
				Image image;
				image = lifeNormal.GetComponent<Image>();
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
				image = lifeNormalEffect.GetComponent<Image>();
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
				image = lifeDanger.GetComponent<Image>();
				image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
				image = lifeDangerEffect.GetComponent<Image>();
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0.2f);
				isDanger = true;
			}

			// Unlike UpdateLife, this also sets the fill amount and passes 0 for every layer.
			lifeNormal      .SetScale(     rate, 0);
			lifeNormal      .SetFillAmount(rate    );
			lifeNormalEffect.SetScale(     rate, 0);
			lifeNormalEffect.SetFillAmount(rate    );
			lifeDanger      .SetScale(     rate, 0);
			lifeDanger      .SetFillAmount(rate    );
			lifeDangerEffect.SetScale(     rate, 0);
			lifeDangerEffect.SetFillAmount(rate    );
		}

		/// <summary>
		/// Maps rate onto the line's y by lerping from -60 to 60 and clamping to the range -48 to
		/// 46: rate 0 gives -48, 0.5 gives 0, and anything from about 0.883 up gives 46.
		/// </summary>
		private void setSkillGauge(float rate) {
			skillSprite.fillAmount = rate;

			float y = Mathf.Clamp(Mathf.Lerp(-60, 60, rate), -48, 46);
			skillLine.transform.localPosition = new Vector3(0, y, 0);
		}
		/// <summary>
		/// スキルの更新.
		/// </summary>
		/// <param name="_max">Max.</param>
		/// <param name="_current">Current.</param>
		private void UpdateSkill(int _max, int _current) {
			var rate = (float)_current/(float)_max;
			if (skillSprite == null) {
				return;
			}

			// A hidden line means the gauge is in max mode; dropping below max returns it to
			// normal mode before the fill is drawn.
			if (!skillLine.activeSelf && _current < _max) {
				SetSkillGuageMode(false);
			}
			setSkillGauge(rate);

			// スキルポイント満タンセリフのトリガー。
			if (rate >= 1) {
				// 満タン状態でのセリフを表示する
				var param = new object[] { 13, false, actorId};
				Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowCharacterSerif", param);
			}
		}

		#endregion

		// バーストゲージを更新する
		public void SetUltimateMax(bool _max) {
		}

		#region Input

		/// <summary>
		/// Counts the long-tap timer down only while it is positive and no tutorial is available;
		/// once it reaches zero the branch stops running, so details are shown at most once per
		/// press. The ultimate id is used while the burst button is enabled, the skill id
		/// otherwise.
		/// </summary>
		void Update() {
			if (skillDetails == null) {
				return;
			}
			if (skillLongTapCount > 0 && !Tutorials.Tutorial.isAvailable) {
				skillLongTapCount -= Time.deltaTime;
				if (!skillDetails.IsOpen && skillLongTapCount <= 0) {
					var id = ultimateButton.enabled ? ultimateId : skillId;
					skillDetails.Show(id, transform.position);
					return;
				}
			}
		}

		/// <summary>
		/// 押下開始.
		/// </summary>
		public void OnPointerDown () {
			// A press must be held for 0.8 seconds to count as a long tap.
			skillLongTapCount = 0.8f;
		}

		/// <summary>
		/// 押下した.
		/// </summary>
		public void OnPointerUp () {
			// Clearing the timer cancels a pending long tap; a release that closes an open details
			// panel is consumed and triggers nothing else.
			skillLongTapCount = 0;
			if (skillDetails != null && skillDetails.IsOpen) {
				skillDetails.Close();
				return;
			}
			// Under auto play, manual releases never request a burst or a skill.
			if (battleModel != null && battleModel.autoPlay) { return; }

			if (ultimateButton.enabled) {
				// バースト技を使う
				var param = new object[] { ultimateId, characterId, actorId };
				Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyUltimateBurst", param);
			} else {
				// スキルが使用できない時押しても反応させない
				if (!isSkillEnable) {
					return;
				}

				// 通常技を使う
				var param = new object[] { actorId, null };
				Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreate", param);
			}
		}

		public void OnPointerExit () {
			// Leaving the button cancels the long tap and closes details without posting anything.
			skillLongTapCount = 0;
			if (skillDetails != null && skillDetails.IsOpen) {
				skillDetails.Close();
				return;
			}
		}
		#endregion

		#region LifeGuage

		/// <summary>
		/// Tweens only the alpha of the target's Image over one second with ease-in-out, starting
		/// from its current alpha, so a new call continues from wherever the previous fade left it.
		/// Dispose stops these tweens through iTween.Stop.
		/// </summary>
		private void ChangeLifeGuage(string _name, LifeGuageEffect _target, float _to) {
			var lifeColor = _target.GetComponent<Image>();
			iTween.ValueTo(
				gameObject,
				iTween.Hash (
					"from",			lifeColor.color.a,
					"to",			_to,
					"time",			1,
					"name",			_name,
					"easeType",		"easeInOutQuad",
					"onupdate",		(Action<object>)(value => {
						lifeColor.color = new Color(lifeColor.color.r, lifeColor.color.g, lifeColor.color.b, (float)value);
					}
		)));
		}

		#endregion

		/// <summary>
		/// True moves the ultimate icon to the higher sibling index, drawing it above the character
		/// icon, and enables the burst button; false swaps them back and clears the disabled
		/// material only when _isEnableUltimate is set.
		/// </summary>
		public void SwitchIcon (bool _isCharaToSkill, bool _isEnableUltimate) {
			if(_isCharaToSkill) {
				ultimateButton.enabled = true;
				animator.SetTrigger("OnSkill");
				ultimateIcon.transform.SetSiblingIndex(1);
				charaIcon.transform.SetSiblingIndex(0);
			} else {
				ultimateButton.enabled = false;
				animator.SetTrigger("OnChara");
				ultimateIcon.transform.SetSiblingIndex(0);
				charaIcon.transform.SetSiblingIndex(1);
				Image image = ultimateButton.GetComponent<Image>();
				if(image != null && _isEnableUltimate) {
					image.material = null;
				}
			}
		}

		/// <summary>
		/// Clearing both materials undoes the disabled look that NotifyDefeat applies. Combo 1 uses
		/// the plain max effect; any other value loads a numbered prefab, e.g. 3 loads
		/// "QuestBattle/burstCombo3", parented under the ultimate icon.
		/// </summary>
		public void SetBurstCombo(int _combo) {
			var ultimateBurstButtonImage = ultimateButton.GetComponent<Image>();
			ultimateCharaIcon.material = null;
			if(ultimateBurstButtonImage != null) {
				ultimateBurstButtonImage.material = null;
			}
			
			if(_combo == 1) {
				if(burstCombo != null) {
					Destroy(burstCombo);
					burstCombo = null;
				}
				burstMaxEffect.SetActive(true);
				burstMaxEffectCombo.SetActive(false);
			} else {
				if(burstCombo != null) {
					Destroy(burstCombo);
					burstCombo = null;
				}
				burstCombo = GameObject.Instantiate(Resources.Load<GameObject>("QuestBattle/burstCombo" + _combo));
				burstCombo.transform.SetParent(ultimateIcon.transform, false);
				burstMaxEffect.SetActive(false);
				burstMaxEffectCombo.SetActive(true);
			}
		}

		/// <summary>
		/// 死亡通知.
		/// </summary>
		public void NotifyDefeat () {

			// Defeat hides the skill gauge and danger marker, swaps to the defeated icon image,
			// empties all four life layers and greys out the burst button with disableMaterial.
			skillFrame.gameObject.SetActive(false);
			icon.SetActives(false, CharacterRawIcon.DefineParts.DANGER);
			icon.SetImages(CharacterRawIcon.DefineParts.BATTLE_ICON_SHI);
			lifeNormal      .SetFillAmount(0);
			lifeDanger      .SetFillAmount(0);
			lifeNormalEffect.SetFillAmount(0);
			lifeDangerEffect.SetFillAmount(0);
			ultimateButton.enabled = false;
			Image image = ultimateButton.GetComponent<Image>();
			if(image != null) {
				image.material = disableMaterial;
			}
			ultimateCharaIcon.material = disableMaterial;
			burstMaxEffect.SetActive(false);
			burstMaxEffectCombo.SetActive(false);
			if(burstCombo != null) {
				burstCombo.SetActive(false);
			}
		}

		/// <summary>
		/// 死亡通知（初期インスペクタ時）
		/// </summary>
		public void NotifyInitDefeat () {
			NotifyDefeat();
		}

		/// <summary>
		/// 復活通知
		/// </summary>
		public void NotifyRevive () {

			// Revive restores only the skill frame and the normal icon image; life gauges, the
			// burst button and materials are left as they were.
			skillFrame.gameObject.SetActive(true);
			icon.SetImages(CharacterRawIcon.DefineParts.BATTLE_ICON);
		}

		/// <summary>
		/// HP変化通知
		/// </summary>
		public void NotifyChangeHp (int _max, int _current, int _result, bool _isInstantly) {

			// _current is not read; both paths draw _result.
			if(_isInstantly) {
				UpdateLifeInstantly(_max, _result);
			} else {
				UpdateLife(_max, _result);
			}

			// HP危険状態の判定
			if(!isDanger && _result <= (_max/5)) {
				isDanger = true; // ライフ危険状態
				icon.SetActives(true, CharacterRawIcon.DefineParts.DANGER);
				ChangeLifeGuage("lifeChange"       , lifeNormal      ,   0f);
				ChangeLifeGuage("lifeEffectChange" , lifeNormalEffect,   0f);
				ChangeLifeGuage("dangerChange"     , lifeDanger      ,   1f);
				ChangeLifeGuage("dangerEffectChange", lifeDangerEffect, 0.2f);
				// 危険状態でのセリフを表示する
				var param = new object[] { 17, false, actorId};
				Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowCharacterSerif", param);
			}

			// HP危険状態の解除
			if(isDanger && _result > (_max/5)) {
				isDanger = false;
				icon.SetActives(false, CharacterRawIcon.DefineParts.DANGER);
				ChangeLifeGuage("lifeChange",        lifeNormal,	      1f);
				ChangeLifeGuage("lifeEffectChange",  lifeNormalEffect, 0.2f);
				ChangeLifeGuage("dangerChange",      lifeDanger,	      0f);
				ChangeLifeGuage("dangerEffectChange",lifeDangerEffect,   0f);
			}
		}

		/// <summary>
		/// SP変化通知
		/// </summary>
		/// <param name="_max">最大値.</param>
		/// <param name="_current">値.</param>
		public void NotifyChangeSkillPoint (int _max, int _current) {
			UpdateSkill(_max, _current);
		}

		/// <summary>
		/// キャラを設定する
		/// </summary>
		public void SetCharacter(Character _character) {
			// The icon is inserted as the first child of charaIcon, so it draws beneath the other
			// children.
			icon = CharacterHelper.CreateIcon(_character, CharacterRawIcon.DefineParts.COMPOSIT);
			icon.transform.SetParent(charaIcon.transform, false);
			icon.transform.SetAsFirstSibling();
			icon.transform.localPosition = new Vector3(0.2f, 0f, 0f);
			icon.ChangeScale(1.4f);
			icon.SetImages(CharacterRawIcon.DefineParts.EVENT_SPECIAL, EventId);

			// These SkillGuage paths must exist in the icon; the cached parts are shared by
			// setSkillGauge, UpdateSkill and SetSkillGuageMode.
			skillFrame = icon.transform.Find("SkillGuage").gameObject;
			skillSprite = skillFrame.transform.Find("Sprite").GetComponent<Image>();
			skillCharge = skillFrame.transform.Find("charge/guage").GetComponent<Image>();
			skillLine = skillFrame.transform.Find("msk/line").gameObject;
			skill_ef_max2 = skillFrame.transform.Find("ef_max2").gameObject;
			skill_ef_skillmax2 = skillFrame.transform.Find("ef_skillmax2").gameObject;
			skill_ef_skillmax = skillFrame.transform.Find("ef_skillmax").gameObject;
			skill_ef_skill = skillFrame.transform.Find("ef_skill").gameObject;

			// The gauge starts empty, with the charge bar hidden until a positive charge rate
			// arrives.
			setSkillGauge(0);
			skillCharge.transform.parent.gameObject.SetActive(false);

			skillCharge.type = Image.Type.Sliced;
			// The burst sprite is picked by the character's own ultimate skill id, not by the
			// _ultimateId passed to Create.
			StartCoroutine(IconLoad(_character.characterId, _character.DisplayLevel, _character.ultimeteSkillId));
		}

		private IEnumerator IconLoad(int _characterId, int _displayLevel, int _ultimateId){
			// If the character icon asset is not loaded, requests it and yields each frame until
			// the callback sets isLoaded.
			if(Singleton<ResourceManager>.Instance.GetLoadingState(ResourceManager.GetCharacterAssetPath(_characterId, _displayLevel)) != Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED){
				bool isLoaded = false;
				Singleton<ResourceManager>.Instance.LoadCharacterIcon(_characterId, _displayLevel, delegate(Sprite asset) {
					isLoaded = true;
				});
				while(!isLoaded){
					yield return null;
				}
			}
			Sprite icon = Singleton<ResourceManager>.Instance.FetchCharacterIcon(_characterId, _displayLevel);
			if(icon != null){
				ultimateCharaIcon.sprite = icon;
			}
			Image ultimateButtonImage = ultimateButton.GetComponent<Image>();
			UnityEngine.Object[] dat = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/Ultimate/icon_burst", "icon_burst");
			// Requests the bundle again each pass and waits a frame between passes until the
			// fetch succeeds.
			while(dat == null) {
				yield return null;
				Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Images/Ultimate/icon_burst", AssetType.SPRITESHEET, false, null, false);
				dat = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/Ultimate/icon_burst", "icon_burst");
			}
			if(dat != null){
				// Looks for the sub-sprite named "icon_limit_" plus the id, e.g. id 12 matches
				// "icon_limit_12"; if none matches, the button keeps its current sprite.
				if((icon = (Sprite)Array.Find(dat, (item) => {return item.name.Equals("icon_limit_" + _ultimateId);})) != null){
					ultimateButtonImage.sprite = icon;
				}
			}
		}

		/// <summary>
		/// True shows the four max effects and hides the fill and line; false does the opposite.
		/// UpdateSkill reads skillLine's active state to know which mode is on.
		/// </summary>
		private void SetSkillGuageMode(bool skillGuageMax) {
			skillSprite.gameObject.SetActive(!skillGuageMax);
			skillLine.SetActive(!skillGuageMax);
			skill_ef_max2.SetActive(skillGuageMax);
			skill_ef_skillmax2.SetActive(skillGuageMax);
			skill_ef_skillmax.SetActive(skillGuageMax);
			skill_ef_skill.SetActive(skillGuageMax);
		}

		/// <summary>
		/// Notifications this view does not react to; the bodies are empty.
		/// </summary>
		public void NotifyDefeatEnemy() { }
		public void NotifyHeal(HealInformation _heal) { }

		public void NotifyEnableSkill(bool isEnable, bool isSkillGuageMax) {
			// The guard and the stored flag use isEnable, while the mode follows
			// isSkillGuageMax.
			if (isSkillEnable == isEnable) {
				return;
			}

			isSkillEnable = isEnable;
			SetSkillGuageMode(isSkillGuageMax);
		}

		public void NotifyEnableSkillGuage(bool isEnable) {
			// Returns early when the frame already has the requested state.
			if (isEnable == skillFrame.activeSelf) {
				return;
			}

			skillFrame.SetActive(isEnable);
		}

		public void BurstEffectActive(bool _isActive){
			// Sets both burst effects to the same state, unlike SetBurstCombo, which turns on only
			// one of them.
			if(burstCombo != null){
				burstCombo.SetActive(_isActive);
			}
			burstMaxEffect.gameObject.SetActive(_isActive);
			burstMaxEffectCombo.gameObject.SetActive(_isActive);
		}

		public void NotifyUpdateChargeSkillGuage(float _rate) {

			RectTransform r = skillCharge.rectTransform;

			// 初期サイズを取得しておく
			if (skillChargeSizeDelta.magnitude == 0) {
				// Captured on the first call; later calls scale the height from that size, e.g. an
				// initial 20x100 with rate 0.3 becomes 20x30.
				skillChargeSizeDelta = r.sizeDelta;
			}

			r.sizeDelta = new Vector2(skillChargeSizeDelta.x, _rate * skillChargeSizeDelta.y);
			// The charge bar's parent is shown only while the rate is above zero.
			skillCharge.transform.parent.gameObject.SetActive(_rate > 0f);
		}

		/// <summary>
		/// More notifications this view ignores; the bodies are empty.
		/// </summary>
		public void NotifyPartyType(CharacterConst.PartyType type) { }
		public void NotifyUpdatePosition(Vector3 _position) { }
		public void NotifyLookAt(Vector3 _position) { }
		public void NotifySlerpLookAt(Vector3 _position) { }
		public void NotifyStartMove(Vector3 _position, bool _isDust) { }
		public void NotifyStartAnimation() { }
		public void NotifyStartAnimationIdle() { }
		public void NotifyShowEffectEmitter(string _effectPath) { }
		public void NotifyShowEffectRoot(string _effectPath) { }
		public void NotifyAttack(Vector3 _position) { }
		public void NotifyDamage(string _effectPath, int _value, BattleConst.AttackType _attackType, bool _isCritical, BattleConst.Element _element, BattleConst.Bonus _bonus, BattleConst.COUNTER _counter) { }
		public void NotifyShowText(BattleConst.DamageTextType _type, string _text) { }
		public void NotifyScale(float _scale) { }
		public void NotifyAddStatusAilment(Ailment _ailment) { }
		public void NotifyRemoveStatusAilment(Ailment _ailment) { }
		public void NotifyAddStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type) { }
		public void NotifyRemoveStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type) { }

		/// <summary>
		/// Pairs an int type with a text string.
		/// </summary>
		private class SerifParam {
			public int type;
			public string text;
			public SerifParam(int _type, string _text) {
				type = _type;
				text = _text;
			}
		}
	}
}
