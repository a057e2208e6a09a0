/*
 * Drives the overhead UI of one battle character: a health bar that fades in and out, strips of
 * buff, debuff, passive and ailment icons, a pop-up that announces each new status effect, and
 * speech balloons. Init caches the billboard and loads the character's lines into serifMaster.
 * SetType must run before any balloon is shown, because it creates the two balloon objects. The
 * icon methods share one lazily loaded sprite sheet and look up sprites by a name built from the
 * effect id. A static flag shared by every instance lets only one keyed balloon show at a time,
 * and LateUpdate rescales the canvas each frame against the active camera.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class LifeCanvas : MonoBehaviour, IDisposable
	{
		/// <summary>
		/// One speech line: the balloon style in type and the text to show.
		/// </summary>
		private class SerifParam
		{
			public int type;

			public string text;

			public SerifParam(int _type, string _text)
			{
				this.type = _type;
				this.text = _text;
			}
		}

		public enum Type
		{
			PLAYER,
			ENEMY
		}

		/// <summary>
		/// Shared by every LifeCanvas, so while one balloon is on screen, ShowSerifText(int, bool)
		/// refuses to open another on any character.
		/// </summary>
		public static bool isBalloonDisp;

		[SerializeField]
		private Image baseImage;

		[SerializeField]
		private Image playerValue;

		[SerializeField]
		private Image enemyValue;

		[SerializeField]
		private Image addEventImage;

		[SerializeField]
		private Text addEventText;

		[SerializeField]
		private BuffFlipAnimation buff;

		[SerializeField]
		private BuffFlipAnimation debuff;

		[SerializeField]
		private BuffFlipAnimation passive;

		[SerializeField]
		private BuffFlipAnimation ailmentUp;

		[SerializeField]
		private BuffFlipAnimation ailmentDown;

		/// <summary>
		/// Chooses which HP image SetHp fills and which balloon prefabs SetType loads.
		/// </summary>
		private LifeCanvas.Type type;

		/// <summary>
		/// Balloon objects created by SetType; ShowText uses self11 for type 0 and self12 for type
		/// 1.
		/// </summary>
		private GameObject self11;

		private GameObject self12;

		private TransformBillboardable billbordable;

		private float distance;

		/// <summary>
		/// Sub-assets of the status sprite sheet, loaded on the first icon call and reused by every
		/// icon method after that.
		/// </summary>
		private UnityEngine.Object[] ailmentSprites;

		/// <summary>
		/// True while the LifeCanvasIn fade cycle runs, so a repeated call does not restart it.
		/// </summary>
		private bool isLifeDisp;

		/// <summary>
		/// Gets one entry per AddStatusEffect sprite, and RemoveStatusEffect removes one per call;
		/// the pop-up completion checks this list, so an effect removed during its pop-up never
		/// reaches a strip.
		/// </summary>
		private List<Sprite> buffdebuffSprites = new List<Sprite>();

		/// <summary>
		/// Speech lines keyed by their timing value, filled by CreateSerifMaster.
		/// </summary>
		private Dictionary<int, LifeCanvas.SerifParam> serifMaster;

		/// <summary>
		/// Set only on the canvas whose ShowText raised the shared flag, so OnDisable releases the
		/// flag only when this canvas owns it.
		/// </summary>
		private bool isBalloonOwner;

		/// <summary>
		/// Stops running tweens and destroys the balloons; the lists are nulled, so AddStatusEffect
		/// and a pending pop-up completion must not run after this.
		/// </summary>
		public void Dispose()
		{
			if (this.serifMaster != null)
			{
				this.serifMaster.Clear();
				this.serifMaster = null;
			}
			iTween.Stop(base.gameObject);
			if (this.self11 != null)
			{
				UnityEngine.Object.Destroy(this.self11);
				this.self11 = null;
			}
			if (this.self12 != null)
			{
				UnityEngine.Object.Destroy(this.self12);
				this.self12 = null;
			}
			if (this.buffdebuffSprites != null)
			{
				this.buffdebuffSprites.Clear();
				this.buffdebuffSprites = null;
			}
			if (this.ailmentSprites != null)
			{
				this.ailmentSprites = null;
			}
			this.billbordable = null;
		}

		/// <summary>
		/// The character id locates that character's localized lines; a character without a file
		/// simply gets no keyed lines.
		/// </summary>
		public void Init(int _characterId)
		{
			this.billbordable = base.GetComponent<TransformBillboardable>();
			this.CreateSerifMaster(_characterId);
		}

		private void LateUpdate()
		{
			this.UpdateScale();
		}

		/// <summary>
		/// Unity stops a disabled object's coroutines, so ShowText never reaches its own cleanup;
		/// this releases the shared flag and hides the balloons in its place.
		/// </summary>
		private void OnDisable()
		{
			if (this.isBalloonOwner)
			{
				this.isBalloonOwner = false;
				LifeCanvas.isBalloonDisp = false;
				if (this.self11 != null)
				{
					this.self11.SetActive(false);
				}
				if (this.self12 != null)
				{
					this.self12.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Image.fillAmount is clamped to 0–1, so _hp is a fraction of full health.
		/// </summary>
		public void SetHp(float _hp)
		{
			if (this.type == LifeCanvas.Type.PLAYER)
			{
				this.playerValue.fillAmount = _hp;
			}
			else
			{
				this.enemyValue.fillAmount = _hp;
			}
		}

		public void SetParent(Transform _parent)
		{
			base.transform.SetParent(_parent, false);
		}

		/// <summary>
		/// Old balloons are destroyed before new ones are made, so repeated calls leave no copies
		/// behind.
		/// </summary>
		public void SetType(LifeCanvas.Type _type)
		{
			if (this.self11 != null)
			{
				UnityEngine.Object.Destroy(this.self11);
			}
			if (this.self12 != null)
			{
				UnityEngine.Object.Destroy(this.self12);
			}
			this.type = _type;
			if (_type == LifeCanvas.Type.PLAYER)
			{
				this.playerValue.gameObject.SetActive(true);
				this.enemyValue.gameObject.SetActive(false);
				this.self11 = (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("QuestBattle/UISelf11")) as GameObject);
				this.self12 = (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("QuestBattle/UISelf12")) as GameObject);
			}
			else
			{
				this.playerValue.gameObject.SetActive(false);
				this.enemyValue.gameObject.SetActive(true);
				this.self11 = (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("QuestBattle/UISelf21")) as GameObject);
				this.self12 = (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("QuestBattle/UISelf22")) as GameObject);
			}
			// SetParent below keeps local values, so this position becomes the balloon's local
			// offset (-16, -69, 0) under the canvas.
			this.self11.transform.position = new Vector3(-16f, -69f);
			this.self12.transform.position = new Vector3(-16f, -69f);
			this.self11.transform.SetParent(base.transform, false);
			this.self12.transform.SetParent(base.transform, false);
		}

		public void SetActive(bool _active)
		{
			if (!_active)
			{
				// Stopping tweens first leaves no fade pending on a hidden canvas.
				iTween.Stop(base.gameObject);
			}
			base.gameObject.SetActive(_active);
		}

		public bool IsActive()
		{
			return base.gameObject.activeSelf;
		}

		/// <summary>
		/// Prefers the first camera whose name contains either effect camera string, falls back to
		/// Camera.main, and aims the billboard at the chosen camera.
		/// </summary>
		private void UpdateScale()
		{
			Camera[] allCameras = Camera.allCameras;
			Camera camera = Camera.main;
			for (int i = 0; i < allCameras.Length; i++)
			{
				if (allCameras[i].name.Contains("Cam_EF_Battle") || allCameras[i].name.Contains("BurstCamera"))
				{
					camera = allCameras[i];
					break;
				}
			}
			if (camera == null)
			{
				return;
			}
			if (this.billbordable != null)
			{
				this.billbordable.targetCamera = camera;
			}
			this.distance = (camera.transform.position - base.transform.position).magnitude;
			// Frustum height at distance d is 2·d·tan(fov/2), and scaling by it keeps the canvas a
			// steady size on screen. With fov 60, d 10 and aspect 16/9, height is about 11.55 and
			// width about 20.53. Both x and y scale become about 0.0185, since height times aspect
			// equals width.
			float frustumHeight = 2f * this.distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float frustumWidth = frustumHeight * camera.aspect;
			base.transform.localScale = new Vector3(frustumWidth, frustumHeight * camera.aspect, 1f) * 0.0009f;
		}

		public void LifeCanvasIn()
		{
			if (this.isLifeDisp)
			{
				return;
			}
			this.isLifeDisp = true;
			this.playerValue.gameObject.SetActive(this.type == LifeCanvas.Type.PLAYER);
			this.enemyValue.gameObject.SetActive(this.type == LifeCanvas.Type.ENEMY);
			this.baseImage.enabled = true;
			// One callback drives the alpha of all three images for both tweens.
			Action<object> update = delegate(object value)
			{
				float a = (float)value;
				Color color = this.playerValue.color;
				this.playerValue.color = new Color(color.r, color.g, color.b, a);
				color = this.enemyValue.color;
				this.enemyValue.color = new Color(color.r, color.g, color.b, a);
				color = this.baseImage.color;
				this.baseImage.color = new Color(color.r, color.g, color.b, a);
			};
			// Fades in over 0.5 s, waits 1 s, then fades out over 0.5 s. It then hides the bars
			// and clears isLifeDisp, so the next call can start again.
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				1,
				"time",
				0.5f,
				"easeType",
				iTween.EaseType.linear,
				"onupdate",
				update,
				"oncomplete",
				new Action(delegate
				{
					iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
					{
						"from",
						1,
						"to",
						0,
						"delay",
						1f,
						"time",
						0.5f,
						"easeType",
						iTween.EaseType.linear,
						"onupdate",
						update,
						"oncomplete",
						new Action(delegate
						{
							this.isLifeDisp = false;
							this.playerValue.gameObject.SetActive(false);
							this.enemyValue.gameObject.SetActive(false);
							this.baseImage.enabled = false;
						})
					}));
				})
			}));
		}

		/// <summary>
		/// Hides the bars at once and lets LifeCanvasIn start a new cycle.
		/// </summary>
		public void LifeCanvasOut()
		{
			this.isLifeDisp = false;
			this.playerValue.gameObject.SetActive(false);
			this.enemyValue.gameObject.SetActive(false);
			this.baseImage.enabled = false;
		}

		/// <summary>
		/// Returns the strip the icon was added to. It returns null when nothing was added: for
		/// BREAK, a missing sprite sheet, no matching sprite, or an icon already on that strip.
		/// </summary>
		public BuffFlipAnimation AddAilment(SkillConst.StatusAilment _id, BattleConst.EffectParamsType _type, int _value)
		{
			if (_id == SkillConst.StatusAilment.BREAK)
			{
				return null;
			}
			if (this.ailmentSprites == null)
			{
				this.ailmentSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/bufdebuf", "bufdebuf");
			}
			if (this.ailmentSprites == null)
			{
				return null;
			}
			Sprite sprite = null;
			string iconName = "icon_status_" + _id.ToInt();
			// Picks the first sprite whose name contains iconName; if _id.ToInt() returns 12, the
			// search string is "icon_status_12".
			if ((sprite = (Array.Find<UnityEngine.Object>(this.ailmentSprites, (UnityEngine.Object item) => item.name.Contains(iconName)) as Sprite)) == null)
			{
				return null;
			}
			if (_type == BattleConst.EffectParamsType.PASSIVE)
			{
				if (this.passive.ContainsSprite(sprite))
				{
					return null;
				}
				this.passive.gameObject.SetActive(true);
				// Passive icons carry no value, so 0 is passed.
				this.passive.AddSprite(sprite, 0);
				return this.passive;
			}
			else
			{
				BuffFlipAnimation buffFlipAnimation = this.ailmentDown;
				// A sprite named exactly iconName plus "_u" goes to the up strip; any other match
				// goes to the down strip.
				if (iconName + "_u" == sprite.name)
				{
					buffFlipAnimation = this.ailmentUp;
				}
				if (buffFlipAnimation.ContainsSprite(sprite))
				{
					return null;
				}
				buffFlipAnimation.gameObject.SetActive(true);
				buffFlipAnimation.AddSprite(sprite, _value);
				return buffFlipAnimation;
			}
		}

		/// <summary>
		/// Mirrors AddAilment's sprite and strip choice, and hides a strip once its last icon is
		/// removed.
		/// </summary>
		public void RemoveAilment(SkillConst.StatusAilment _id, BattleConst.EffectParamsType _type, int _value)
		{
			if (this.ailmentSprites == null)
			{
				this.ailmentSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/bufdebuf", "bufdebuf");
			}
			if (this.ailmentSprites == null)
			{
				return;
			}
			Sprite sprite = null;
			string iconName = "icon_status_" + _id.ToInt();
			if ((sprite = (Array.Find<UnityEngine.Object>(this.ailmentSprites, (UnityEngine.Object item) => item.name.Contains(iconName)) as Sprite)) != null)
			{
				if (_type == BattleConst.EffectParamsType.PASSIVE)
				{
					this.passive.RemoveSprite(sprite, 0);
					if (this.passive.SpriteCount <= 0)
					{
						this.passive.gameObject.SetActive(false);
					}
				}
				else
				{
					BuffFlipAnimation buffFlipAnimation = this.ailmentDown;
					if (iconName + "_u" == sprite.name)
					{
						buffFlipAnimation = this.ailmentUp;
					}
					buffFlipAnimation.RemoveSprite(sprite, _value);
					if (buffFlipAnimation.SpriteCount <= 0)
					{
						buffFlipAnimation.gameObject.SetActive(false);
					}
				}
			}
		}

		public void AddStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type, bool _isBoss)
		{
			if (this.ailmentSprites == null)
			{
				this.ailmentSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/bufdebuf", "bufdebuf");
			}
			if (this.ailmentSprites == null)
			{
				return;
			}
			Sprite sprite = null;
			// Outside the element range, the number is the parameter plus an offset: 2076 for
			// passive, 2049 for a positive value, 2057 for zero or negative. With _id.ToInt() at 3
			// and _value at -10, the name is "icon_status_2060", and the icon goes to the debuff
			// strip.
			string iconName = "icon_status_";
			if (_id >= CharacterConst.Parameter.REVISION_FIRE && _id <= CharacterConst.Parameter.REVISION_DARK)
			{
				iconName += 2076;
				switch (_id)
				{
				case CharacterConst.Parameter.REVISION_FIRE:
					iconName += SkillConst.StatusAilment.INVALID_FIRE;
					break;
				case CharacterConst.Parameter.REVISION_WATER:
					iconName += SkillConst.StatusAilment.INVALID_WATER;
					break;
				case CharacterConst.Parameter.REVISION_EARTH:
					iconName += SkillConst.StatusAilment.INVALID_EARTH;
					break;
				case CharacterConst.Parameter.REVISION_LIGHT:
					iconName += SkillConst.StatusAilment.INVALID_LIGHT;
					break;
				case CharacterConst.Parameter.REVISION_DARK:
					iconName += SkillConst.StatusAilment.INVALID_DARK;
					break;
				}
			}
			else
			{
				if (_type == BattleConst.EffectParamsType.PASSIVE)
				{
					iconName += 2076 + _id.ToInt();
				}
				else
				{
					iconName += ((_value <= 0) ? (2057 + _id.ToInt()) : (2049 + _id.ToInt()));
				}
			}
			if ((sprite = (Array.Find<UnityEngine.Object>(this.ailmentSprites, (UnityEngine.Object item) => item.name.Contains(iconName)) as Sprite)) != null)
			{
				// The sprite is recorded before any display, so a later RemoveStatusEffect can
				// cancel a pop-up that is still running.
				this.buffdebuffSprites.Add(sprite);
				// Coroutines cannot start on an inactive object, so an inactive canvas, like a
				// boss canvas, adds the icon directly without the pop-up.
				if (!_isBoss && base.gameObject.activeSelf)
				{
					base.StartCoroutine(this.BuffDebuffEvent(sprite, _value, _type));
				}
				else
				{
					if (!this.buffdebuffSprites.Contains(sprite))
					{
						return;
					}
					BuffFlipAnimation buffFlipAnimation = this.debuff;
					// Strip choice shared with BuffDebuffEvent and RemoveStatusEffect: the passive
					// type goes to passive, a value of 0 or more to buff, and a negative value to
					// debuff.
					if (_type == BattleConst.EffectParamsType.PASSIVE)
					{
						buffFlipAnimation = this.passive;
					}
					else if (_value >= 0)
					{
						buffFlipAnimation = this.buff;
					}
					buffFlipAnimation.gameObject.SetActive(true);
					buffFlipAnimation.AddSprite(sprite, _value);
				}
			}
		}

		/// <summary>
		/// Pop-ups queue: each call polls every frame until the previous pop-up hides. It then
		/// shows the icon and the value without its sign, so -25 becomes "25%".
		/// </summary>
		private IEnumerator BuffDebuffEvent(Sprite sprite, int _value, BattleConst.EffectParamsType _type)
		{
			while (this.addEventImage.gameObject.activeSelf)
			{
				yield return null;
			}
			this.addEventImage.sprite = sprite;
			this.addEventText.text = _value.ToString().Replace("-", string.Empty) + "%";
			CanvasGroup canvasGroup = this.addEventImage.GetComponent<CanvasGroup>();
			this.addEventImage.gameObject.SetActive(true);
			Vector3 backup = this.addEventImage.transform.localPosition;
			// The tween runs from 1 to 0 over 0.4 s. Each step raises the icon by value·15, so it
			// climbs fast and then slows while the canvas group fades.
			iTween.ValueTo(this.addEventImage.gameObject, iTween.Hash(new object[]
			{
				"from",
				1,
				"to",
				0,
				"time",
				0.4f,
				"easeType",
				iTween.EaseType.easeInOutSine,
				"onupdate",
				new Action<object>(delegate(object value)
				{
					Vector3 localPosition = this.addEventImage.transform.localPosition;
					localPosition.y += (float)value * 15f;
					this.addEventImage.transform.localPosition = localPosition;
					canvasGroup.alpha = (float)value;
				}),
				"oncomplete",
				new Action(delegate
				{
					this.addEventImage.sprite = null;
					this.addEventImage.gameObject.SetActive(false);
					// The start position is restored so the next pop-up begins at the same spot.
					this.addEventImage.transform.localPosition = backup;
					this.addEventText.text = string.Empty;
					// The sprite is gone if RemoveStatusEffect ran during the pop-up, and then it
					// is not added to a strip.
					if (!this.buffdebuffSprites.Contains(sprite))
					{
						return;
					}
					BuffFlipAnimation buffFlipAnimation = this.debuff;
					if (_type == BattleConst.EffectParamsType.PASSIVE)
					{
						buffFlipAnimation = this.passive;
					}
					else if (_value >= 0)
					{
						buffFlipAnimation = this.buff;
					}
					buffFlipAnimation.gameObject.SetActive(true);
					buffFlipAnimation.AddSprite(sprite, _value);
				})
			}));
			yield break;
		}

		/// <summary>
		/// Builds the name with the same offsets as AddStatusEffect's non-element branch. To reach
		/// the same sprite and strip, the caller must pass the same type and value sign used when
		/// adding.
		/// </summary>
		public void RemoveStatusEffect(CharacterConst.Parameter _id, int _value, BattleConst.EffectParamsType _type)
		{
			if (this.ailmentSprites == null)
			{
				this.ailmentSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>("Additional/Images/bufdebuf", "bufdebuf");
			}
			if (this.ailmentSprites == null)
			{
				return;
			}
			Sprite sprite = null;
			string iconName = "icon_status_";
			if (_type == BattleConst.EffectParamsType.PASSIVE)
			{
				iconName += 2076 + _id.ToInt();
			}
			else
			{
				iconName += ((_value <= 0) ? (2057 + _id.ToInt()) : (2049 + _id.ToInt()));
			}
			if ((sprite = (Array.Find<UnityEngine.Object>(this.ailmentSprites, (UnityEngine.Object item) => item.name.Contains(iconName)) as Sprite)) != null)
			{
				BuffFlipAnimation buffFlipAnimation = this.debuff;
				if (_type == BattleConst.EffectParamsType.PASSIVE)
				{
					buffFlipAnimation = this.passive;
				}
				else if (_value >= 0)
				{
					buffFlipAnimation = this.buff;
				}
				buffFlipAnimation.RemoveSprite(sprite, _value);
				if (buffFlipAnimation.SpriteCount <= 0)
				{
					buffFlipAnimation.gameObject.SetActive(false);
				}
				// List.Remove drops one occurrence, so an effect added twice stays listed after
				// one removal.
				this.buffdebuffSprites.Remove(sprite);
			}
		}

		/// <summary>
		/// Reads "Localized/&lt;locale&gt;/Story/battleSerif_&lt;id&gt;"; entry keys are ignored,
		/// and each entry is stored under its "timing" value.
		/// </summary>
		public void CreateSerifMaster(int _characterId)
		{
			string text = "battleSerif_" + _characterId;
			string path = "Localized/" + I18n.Instance.localeCode + "/Story/" + text;
			if (!Singleton<ResourceManager>.Instance.IsExist(path))
			{
				return;
			}
			TextAsset textAsset = Singleton<ResourceManager>.Instance.Fetch<TextAsset>(path);
			if (textAsset == null)
			{
				return;
			}
			JSONNode jSONNode = JSON.Parse(textAsset.text);
			JSONClass asObject = jSONNode.AsObject;
			if (asObject == null)
			{
				return;
			}
			this.serifMaster = new Dictionary<int, LifeCanvas.SerifParam>();
			foreach (string current in asObject.GetKeys())
			{
				JSONNode entry = asObject[current];
				int type = entry["type"].AsInt;
				int timing = entry["timing"].AsInt;
				string serifText = entry["text"];
				// Dictionary.Add throws on a repeated timing, so each timing must appear only once
				// in the file.
				this.serifMaster.Add(timing, new LifeCanvas.SerifParam(type, serifText));
			}
			// The text has been copied into serifMaster, so the asset can be released.
			Singleton<ResourceManager>.Instance.Unload(path, false);
		}

		/// <summary>
		/// Returns false without showing anything when no lines are loaded, any canvas shows a
		/// keyed balloon, this canvas is inactive, the key is unknown or its text is empty. With
		/// _isOnePlay, the line is removed so it plays once.
		/// </summary>
		public bool ShowSerifText(int _key, bool _isOnePlay = false)
		{
			if (this.serifMaster == null || LifeCanvas.isBalloonDisp || !this.IsActive())
			{
				return false;
			}
			LifeCanvas.SerifParam serifParam = null;
			if (this.serifMaster.ContainsKey(_key))
			{
				serifParam = this.serifMaster[_key];
				if (serifParam.text == null || serifParam.text.Equals(string.Empty))
				{
					return false;
				}
				base.StartCoroutine(this.ShowText(serifParam.type, serifParam.text, false));
				if (_isOnePlay)
				{
					this.serifMaster.Remove(_key);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows a skill line and skips the shared-flag check that keyed lines respect.
		/// </summary>
		public bool ShowSerifText(int _type, string _text)
		{
			if (!this.IsActive())
			{
				return false;
			}
			if (_text == null || _text.Equals(string.Empty))
			{
				return false;
			}
			base.StartCoroutine(this.ShowText(_type, _text, true));
			return true;
		}

		private IEnumerator ShowText(int _type, string _text, bool _isSkill = false)
		{
			if (_text == null || _text.Equals(string.Empty))
			{
				yield break;
			}
			LifeCanvas.isBalloonDisp = true;
			this.isBalloonOwner = true;
			// Types 2 and above fall back to the first balloon; only 0 and 1 select a balloon.
			if (_type >= 2)
			{
				_type = 0;
			}
			// Both balloons need an "UISelf" child holding "Text", and SetType must already have
			// created them.
			Transform selfData = this.self11.transform.Find("UISelf").transform;
			CanvasGroup canvasGroup = this.self11.GetComponent<CanvasGroup>();
			Text selfText = selfData.Find("Text").GetComponent<Text>();
			if (_type == 1)
			{
				selfData = this.self12.transform.Find("UISelf").transform;
				canvasGroup = this.self12.GetComponent<CanvasGroup>();
				selfText = selfData.Find("Text").GetComponent<Text>();
			}
			this.self11.SetActive(_type == 0);
			this.self12.SetActive(_type == 1);
			selfText.text = _text;
			Image[] images = null;
			if (_type == 0)
			{
				images = this.self11.GetComponentsInChildren<Image>();
			}
			if (_type == 1)
			{
				images = this.self12.GetComponentsInChildren<Image>();
			}
			for (int i = 0; i < images.Length; i++)
			{
				if (_isSkill)
				{
					// Skill lines get a pale yellow tint; keyed lines reset to white.
					images[i].color = new Color(1f, 1f, 0.5f, 1f);
				}
				else
				{
					images[i].color = new Color(1f, 1f, 1f, 1f);
				}
			}
			Action<object> update = delegate(object value)
			{
				canvasGroup.alpha = (float)value;
			};
			// Timeline: fade in over 0.3 s, stay until 1.5 s after the start, fade out over 0.3 s,
			// then hide and release the shared flag.
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				0,
				"to",
				1,
				"time",
				0.3f,
				"easeType",
				iTween.EaseType.linear,
				"onupdate",
				update
			}));
			yield return new WaitForSeconds(1.5f);
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				1,
				"to",
				0,
				"time",
				0.3f,
				"easeType",
				iTween.EaseType.linear,
				"onupdate",
				update
			}));
			yield return new WaitForSeconds(0.3f);
			LifeCanvas.isBalloonDisp = false;
			this.isBalloonOwner = false;
			this.self11.SetActive(false);
			this.self12.SetActive(false);
			yield break;
		}

		/// <summary>
		/// Stops a keyed line from playing again; unknown keys are ignored.
		/// </summary>
		public void RemoveSerifText(int _key)
		{
			if (this.serifMaster != null && this.serifMaster.ContainsKey(_key))
			{
				this.serifMaster.Remove(_key);
			}
		}

		/// <summary>
		/// Sets world positions, replacing the local offset SetType gave the balloons.
		/// </summary>
		public void UpdateSerifPosition(Vector3 _newPosition)
		{
			if (this.self11 != null)
			{
				this.self11.transform.position = _newPosition;
			}
			if (this.self12 != null)
			{
				this.self12.transform.position = _newPosition;
			}
		}
	}
}
