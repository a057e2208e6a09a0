/*
 * Shows one character as a composite UI icon whose parts (frame, portrait, type, level, stars,
 * gauges, badges) are chosen by a DefineParts bit mask. Initialize stores the character and mask,
 * clears grayscale materials and calls SetImages, then SetActives. SetImages sets text and fill
 * values at once and gathers the asset paths it needs. It asks the ResourceManager for them once
 * and runs the queued sprite assignments in its callback. isLoading stays true from the start of
 * SetImages until that callback runs, or until SetImages finds nothing to load.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.UI;

namespace Saga
{
	public class CharacterRawIcon : MonoBehaviour
	{
		/// <summary>
		/// Set only by Initialize; every part lookup in SetImages and IsParts reads it.
		/// </summary>
		public Character character{ get; protected set; }
		public bool isLoading { get; protected set; }

		private Image characterSprite;
		private Image gradeFrameSprite;
		private Image starSprite;
		private Color iconColor;
		private Image formationTypeSprite;

		/// <summary>
		/// One-shot flag: when non-zero, the next SetImages with LEVEL blanks the level text and
		/// resets this to 0.
		/// </summary>
		public int dummyLevel = 0;
		/// <summary>
		/// -1 means no override: HP_BAR then uses character.hp - character.damage. Set through
		/// SetCharacterParams; SetImages never resets it.
		/// </summary>
		public int characterHp = -1;
		/// <summary>
		/// -1 means no override: SKILL_BAR then uses character.currentSkillPoint.
		/// </summary>
		public int characterSkill = -1;
		/// <summary>
		/// Written into the PartyNumber text by SetImages when PARTY_NUMBER is requested.
		/// </summary>
		public int characterParty = 1;

		public GameObject debugCharacterId;

		/// <summary>
		/// A per-icon clone of the grayscale material, made on the first Initialize and shared by
		/// SetGrayScale and the DEFEAT part.
		/// </summary>
		private Material disableMaterial;


		public CharacterRawIcon.DefineParts defParts{ get; protected set; }

		/// <summary>
		/// Single bits name individual parts, and the composite members OR them together. The
		/// aliases further down reuse the same bits, so HP_GAUGE and HP_VALUE select exactly what
		/// HP_BAR selects.
		/// </summary>
		public enum DefineParts
		{
			NONE			= 0,
			FRAME 			= 1 << 0,
			ICON 			= 1 << 1,
			FORMATION 		= 1 << 2,
			LEVEL 			= 1 << 3,
			STARS 			= 1 << 4,
			ICON_MILLER 	= 1 << 5,
			BOSS_MARK 		= 1 << 6,
			CHECK_MARK		= 1 << 7,
			SKILL_GUAGE		= 1 << 9,
			DEFEAT			= 1 << 10,
			DANGER			= 1 << 11,
			NOTIFY_BADGE	= 1 << 12,
			RENTAL			= 1 << 13,
			LIMIT_ICON		= 1 << 15,
			HP_BAR			= 1 << 16,
			SKILL_BAR		= 1 << 17,
			PARTY_NUMBER	= 1 << 18,
			EVENT_SPECIAL	= 1 << 19,

			SIMPLE_ICON		= FRAME			| ICON,
			SIMPLE_STAR_ICON= FRAME			| ICON							| STARS,
			BATTLE_ICON		= FRAME			| ICON			| FORMATION		| STARS,
			BASIC_ICON		= FRAME			| ICON			| FORMATION		| LEVEL			| STARS,
			PARTY_ICON		= BASIC_ICON	| CHECK_MARK,
			TOWER_ICON		= BASIC_ICON	| HP_BAR		| SKILL_BAR,
			TOWER_NPC_ICON	= BATTLE_ICON	| HP_BAR		| SKILL_BAR,

			EQUIPMENT_ICON	= FRAME			| ICON			| FORMATION,
			PARTY_FORMATION_ICON= BASIC_ICON	| LIMIT_ICON	| EVENT_SPECIAL,
			EVENT_ICON		= BASIC_ICON	|								EVENT_SPECIAL,

			// Names the party screens use for the parts above.
			HP_GAUGE		= HP_BAR,
			SKILL_GAUGE		= SKILL_BAR,
			HP_VALUE		= HP_BAR,
			AC_VALUE		= SKILL_BAR,
			DUPLICATE		= PARTY_NUMBER,
			AREA			= PARTY_NUMBER,
			/// <summary>
			/// The parts PartyFormation.SubStatusViewType switches between (LEVEL 8, LIMIT 32768).
			/// </summary>
			VIEW_TYPE		= LEVEL			| LIMIT_ICON,
			ALL_STATUS		= VIEW_TYPE,
			PARTY			= DUPLICATE		| VIEW_TYPE,
			COMPOSIT		= BATTLE_ICON,
			/// <summary>
			/// The battle icon's defeat (死) image.
			/// </summary>
			BATTLE_ICON_SHI	= DEFEAT,
			HIDE_COST_RARITY_JOB		= FRAME	| ICON	| LEVEL,
			HIDE_COST_RARITY_JOB_LEVEL	= FRAME	| ICON,
			ONLY_SHOW_CLASS_TYPE		= FRAME	| ICON	| FORMATION,
			WITHOUT_CLASS_TYPE			= FRAME	| ICON,
			ALL				= 0xFFFF
		}

		/// <summary>
		/// Tints applied by SetIconColor; DrawIconColor puts them on the portrait and, once it has
		/// a sprite, the frame.
		/// </summary>
		public enum IconColors
		{
			NORMAL,
			DANGER,
			DISABLE,
			/// <summary>
			/// A silhouette.
			/// </summary>
			BLACK,
			GRAY = DISABLE,
		}

		/// <summary>
		/// _part1 is the part being asked about and _part2 is the requested mask; any shared bit
		/// counts. For example, ICON (2) against SIMPLE_ICON (3) gives 2 &amp; 3 = 2, so true.
		/// </summary>
		private bool IsParts(CharacterRawIcon.DefineParts _part1, CharacterRawIcon.DefineParts _part2)
		{
			// GuildStarterCharacter
			if (character.characterId == 999999)
			{
				// For this character every query except ICON is false, so only the portrait is
				// loaded and shown.
				return (_part1 == CharacterRawIcon.DefineParts.ICON);
			}

			return ((_part1 & _part2) != 0);
		}


		public void Initialize(Character _chara, CharacterRawIcon.DefineParts _parts)
		{
			character = _chara;
			defParts = _parts;

			// Cloned only once, so repeated Initialize calls on a reused icon keep the same
			// material instance.
			if( this.disableMaterial == null )
			{
				this.disableMaterial = GameObject.Instantiate( Resources.Load<Material>( "QuestBattle/GrayScale" ) ) as Material;
			}

			// A reused icon drops its earlier grey before SetImages, so DEFEAT's grey stays;
			// InitializeGrayScale needs characterSprite, which a fresh icon gets only in SetImages.
			if (this.characterSprite != null)
				this.InitializeGrayScale();

			SetImages(_parts);
			SetActives(true, _parts);
		}
		/// <summary>
		/// Holds the last scale passed to ChangeScale.
		/// </summary>
		protected Vector3 defaultScale = Vector3.one;


		/// <summary>
		/// Only stores the overrides; they take effect on the next SetImages that requests HP_BAR
		/// or SKILL_BAR.
		/// </summary>
		public void SetCharacterParams(int _hp, int _skill)
		{
			this.characterHp = _hp;
			this.characterSkill = _skill;
		}

		public void ChangeScale(Vector3 _scale)
		{
			// Writes both the transform and defaultScale in one assignment.
			defaultScale = this.transform.localScale = _scale;
		}

		public void ChangeScale(float _scale)
		{
			ChangeScale(new Vector3(_scale, _scale, _scale));
		}

		/// <summary>
		/// Passes event id 0, so EVENT_SPECIAL is never drawn through this overload.
		/// </summary>
		public void SetImages(CharacterRawIcon.DefineParts _defParts)
		{
			SetImages(_defParts,0);
		}

		/// <summary>
		/// Each Set* helper looks up its child Image right away and returns a closure that assigns
		/// the sprite after loading. The closures and the path-to-type table are built together.
		/// The ContainsKey checks matter because several parts share
		/// ResourceManager.GetCharacterFrameAssetPath(). Adding that path twice would throw. Every
		/// branch that adds a path also adds an action, so loadedAction is non-null whenever the
		/// table is non-empty.
		/// </summary>
		public void SetImages(CharacterRawIcon.DefineParts _defParts, int _eventId)
		{
			isLoading = true;
			Action loadedAction = null;
			Dictionary<string, AssetType> pathAndTypeDic = new Dictionary<string, AssetType>();

			// 設定する部品をテーブル化
			if (IsParts(CharacterRawIcon.DefineParts.FRAME, _defParts))
			{
				string path = Character.GetFramePath(character);

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetFrame();
			}

			if (IsParts(CharacterRawIcon.DefineParts.ICON, _defParts))
			{
				string path = Character.GetIconPath(character);

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITE);

				loadedAction += SetIcon(path, IsParts(CharacterRawIcon.DefineParts.ICON_MILLER, _defParts));
			}

			// Frame or Icon
			if (IsParts(CharacterRawIcon.DefineParts.FRAME, _defParts) || IsParts(CharacterRawIcon.DefineParts.ICON, _defParts))
			{
				// An unset Color field equals (0,0,0,0), which would make the portrait fully
				// transparent. The default becomes white here without drawing, because the sprites
				// are not loaded yet.
				if( this.iconColor == default(Color) )
				{
					this.SetIconColor(CharacterRawIcon.IconColors.NORMAL, false);
				}

				// Added after SetFrame and SetIcon, and a multicast delegate runs in the order it
				// was built. The tint therefore lands after the sprites are assigned, which
				// matters because DrawIconColor tints the frame only once it has a sprite.
				loadedAction += () => {
					DrawIconColor();
				};
			}

			if (IsParts(CharacterRawIcon.DefineParts.FORMATION, _defParts))
			{
				string path = Character.GetTypePath(character);

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetFormation();
			}

			if (IsParts(CharacterRawIcon.DefineParts.LEVEL, _defParts))
			{
				// Uses the same localized "lv_with_param" format as SetLevel, with {0} replaced by
				// the level.
				Text text = this.transform.FindChild("txtLv").GetComponent<Text>();
				if( this.dummyLevel == 0 ) {
					text.text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", character.level.ToString());
				} else {
					text.text = string.Empty;
					this.dummyLevel = 0;
				}

			}

			if (IsParts(CharacterRawIcon.DefineParts.STARS, _defParts))
			{
				string path = Character.GetStarPath(character);

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetStar();
			}

			if (IsParts(CharacterRawIcon.DefineParts.SKILL_GUAGE, _defParts))
			{
				Image gage  = this.transform.FindChild("SkillGuage/Sprite").gameObject.GetComponent<Image>();
				// Skill points are on a 0–100 scale; 40 points gives a fill of 0.4.
				gage.fillAmount = character.currentSkillPoint / (float)100;

				string path = ResourceManager.GetCharacterFrameAssetPath();

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetSkillGuage ();
			}

			if (IsParts(CharacterRawIcon.DefineParts.DANGER, _defParts))
			{
				string path = ResourceManager.GetCharacterFrameAssetPath();

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetDanger();
			}

			if (IsParts(CharacterRawIcon.DefineParts.DEFEAT, _defParts))
			{
				// DEFEAT needs no asset, so it runs at once. It empties the skill gauge and greys
				// the portrait, and Initialize's earlier InitializeGrayScale does not undo this.
				Image gage  = this.transform.FindChild("SkillGuage/Sprite").gameObject.GetComponent<Image>();
				gage.fillAmount = 0;

				Image defeat  = this.transform.Find("Icon").GetComponent<Image>();
				defeat.material = this.disableMaterial;
			}

			if (IsParts (CharacterRawIcon.DefineParts.LIMIT_ICON, _defParts)) 
			{
				Image limitIcon = this.transform.FindChild("LimitIcon").gameObject.GetComponent<Image>();
				// LIMIT_ICON adds no path, so its sprite is set by Skill.GetSkillIconSprite rather
				// than by loadedAction.
				Skill.GetSkillIconSprite (limitIcon, character.ultimeteSkillId);
			}

			if (IsParts (CharacterRawIcon.DefineParts.HP_BAR, _defParts)) 
			{
				int hp = this.characterHp != -1 ? this.characterHp : character.hp - character.damage;

				Image gage = this.transform.FindChild ("HPBar/Value").gameObject.GetComponent<Image> ();
				// For example, hp 1000 and damage 250 with no override give 750 / 1000 = 0.75.
				gage.fillAmount = (float)hp / (float)character.hp;

				string path = ResourceManager.GetCharacterFrameAssetPath();

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetHpBar();
			}

			if (IsParts (CharacterRawIcon.DefineParts.SKILL_BAR, _defParts)) 
			{
				int skill = characterSkill != -1 ? this.characterSkill : character.currentSkillPoint;

				Image skillBar = this.transform.FindChild ("SkillBar/SkillBar").gameObject.GetComponent<Image> ();
				skillBar.fillAmount = skill / (float)100;

				Image skillBarEffect = this.transform.FindChild ("SkillBar/Value").gameObject.GetComponent<Image> ();
				// The effect image rides the bar's top edge: 60 skill points put it at y = 60 and
				// the fill at 0.6.
				skillBarEffect.rectTransform.anchoredPosition =new Vector2(0, (float)skill);

				// Below 5 points the effect image is hidden.
				if (skill < 5) 
				{
					skillBarEffect.gameObject.SetActive (false);
				} 
				else 
				{
					skillBarEffect.gameObject.SetActive (true);
				}

				string path = ResourceManager.GetCharacterFrameAssetPath();

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetSkillBar();
			}

			if (IsParts (CharacterRawIcon.DefineParts.PARTY_NUMBER, _defParts)) 
			{
				Text number = this.transform.FindChild ("PartyNumber/Value").GetComponent<Text> ();
				number.text = this.characterParty.ToString ();

				string path = ResourceManager.GetCharacterFrameAssetPath();

				if (!pathAndTypeDic.ContainsKey(path))
					pathAndTypeDic.Add(path, AssetType.SPRITESHEET);

				loadedAction += SetPartyNumber();

				// A second DrawIconColor at the end of the chain re-applies the tint after the
				// party-number sprite is set.
				loadedAction += () => {
					DrawIconColor();
				};

			}

			// The badge needs both a positive event id and the character being special for that
			// event. This method only switches EventSpecial on, never off.
			if (_eventId > 0 && IsParts (CharacterRawIcon.DefineParts.EVENT_SPECIAL, _defParts)) 
			{
				if (character.IsSpecial (_eventId)) {
					Image eventSpecialIcon = this.transform.FindChild ("EventSpecial").GetComponent<Image> ();
					eventSpecialIcon.gameObject.SetActive (true);

					string path = ResourceManager.GetCharacterFrameAssetPath ();

					if (!pathAndTypeDic.ContainsKey (path))
						pathAndTypeDic.Add (path, AssetType.SPRITESHEET);

					loadedAction += SetEventSpecialIcon (_eventId);
				}
			}

			// 読み込む素材が０より多い時
			if (0 < pathAndTypeDic.Count)
			{
				// 設定する部品を読み込んでから実行
				Singleton<ResourceManager>.Instance.GetAssetBundle(pathAndTypeDic, false, (string[] _pathes) => {
					// 読み込みが終わったら、イメージをセットして表示
					if( this != null ) {
						loadedAction();
					}
					isLoading = false;
				});
			}
			else
			{
				// With nothing to load, loadedAction is not run. For example, a LEVEL-only mask
				// sets its text synchronously and skips any tint.
				isLoading = false;
			}
		}

		/// <summary>
		/// Caches the frame Image in gradeFrameSprite so DrawIconColor and the grayscale methods
		/// can reach it. The sprite is picked by character.grade after loading.
		/// </summary>
		private Action SetFrame()
		{
			this.gradeFrameSprite = this.transform.FindChild("Frame").GetComponent<Image>();
			var _this = this;

			return () => {
				_this.gradeFrameSprite.sprite = Singleton<ResourceManager>.Instance.FetchCharacterFrame(_this.character.grade);
			};
		}

		/// <summary>
		/// Hides the portrait until its sprite arrives so no old or empty image shows. When
		/// mirrored, the current x scale is negated, so each mirrored load flips the icon again.
		/// </summary>
		private Action SetIcon(string _iconPath, bool _isMiller)
		{
			this.characterSprite = this.transform.FindChild("Icon").GetComponent<Image>();
			this.characterSprite.enabled = false;
			var _this = this;

			return () => {
				_this.characterSprite.sprite = Singleton<ResourceManager>.Instance.FetchCharacterIcon(_this.character.characterId,_this.character.DisplayLevel);
				_this.characterSprite.enabled = true;

				if (_isMiller)
				{
					_this.characterSprite.transform.localScale = new Vector2(-_this.characterSprite.transform.localScale.x, _this.characterSprite.transform.localScale.y);
				}
			};
		}

		/// <summary>
		/// Adding (0,0,0,1) raises alpha by one, so a star image left transparent becomes visible
		/// once a sprite exists. A null sprite leaves the color alone.
		/// </summary>
		private Action SetStar()
		{
			this.starSprite = this.transform.FindChild("Stars").GetComponent<Image>();
			var _this = this;

			return () => {
				_this.starSprite.sprite = Singleton<ResourceManager>.Instance.FetchCharacterStar(_this.character.star);
				if( _this.starSprite.sprite != null ) {
					_this.starSprite.color = _this.starSprite.color + new Color(0,0,0,1);
				}
			};
		}

		/// <summary>
		/// The formation sprite is chosen by the character's type cast to int. It becomes opaque
		/// white only when a sprite was found.
		/// </summary>
		private Action SetFormation()
		{
			this.formationTypeSprite = this.transform.FindChild("Type").GetComponent<Image>();
			var _this = this;

			return () => {
				_this.formationTypeSprite.sprite = Singleton<ResourceManager>.Instance.FetchCharacterType((int)_this.character.type);
				if( _this.formationTypeSprite.sprite != null ) {
					_this.formationTypeSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				}
			};
		}

		/// <summary>
		/// Frame-sheet sub-sprites are matched by exact name through Array.Find; a missing name
		/// leaves the Image's sprite null. The remaining frame-sheet helpers below follow the same
		/// pattern.
		/// </summary>
		private Action SetHpBar()
		{
			Image hpBarBase = this.transform.FindChild("HPBar").GetComponent<Image>();
			Image hpBar = this.transform.FindChild("HPBar/Value").GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				hpBarBase.sprite = (Sprite) Array.Find (assets, item => item.name == "img_gageflame");
				hpBarBase.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

				hpBar.sprite = (Sprite) Array.Find (assets, item => item.name == "img_gagegreen");
				hpBar.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			};
		}

		private Action SetSkillBar()
		{
			Image skillBar = this.transform.FindChild("SkillBar/SkillBar").GetComponent<Image>();
			Image skillBarEffect = this.transform.FindChild("SkillBar/Value").GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				skillBar.sprite = (Sprite) Array.Find (assets, item => item.name == "ch_skill");
				skillBar.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

				skillBarEffect.sprite = (Sprite) Array.Find (assets, item => item.name == "EF_UI_Normal_Texture_01");
				skillBarEffect.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			};
		}

		private Action SetPartyNumber()
		{
			Image partyNumber = this.transform.FindChild("PartyNumber").GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				partyNumber.sprite = (Sprite) Array.Find (assets, item => item.name == "icon_team");
				partyNumber.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			};
		}

		private Action SetEventSpecialIcon(int _eventId)
		{
			Image eventSpecialIcon = this.transform.FindChild("EventSpecial").GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				string spriteName = "icon_effect_" + character.GetSpecialType(_eventId);
				eventSpecialIcon.sprite = (Sprite) Array.Find (assets, item => item.name == spriteName);
				eventSpecialIcon.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			};
		}

		private Action SetSkillGuage()
		{
			Image skillGuage = this.transform.FindChild("SkillGuage/Sprite").gameObject.GetComponent<Image>();
			Image charge = this.transform.FindChild("SkillGuage/charge/guage").gameObject.GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				skillGuage.sprite = (Sprite) Array.Find (assets, item => item.name == "ch_skill");
				skillGuage.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

				charge.sprite = (Sprite) Array.Find (assets, item => item.name == "ch_charge");
				charge.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			};
		}

		/// <summary>
		/// The damage overlay is loaded but switched off once loaded, even though SetActives turned
		/// it on. Other code has to show it.
		/// </summary>
		private Action SetDanger()
		{
			Image danger = this.transform.FindChild("Damage").gameObject.GetComponent<Image>();

			return () => {
				UnityEngine.Object[] assets = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (ResourceManager.GetCharacterFrameAssetPath (), "frm_character");
				danger.sprite = (Sprite) Array.Find (assets, item => item.name == "ch_fl_ef_dameg");
				danger.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				danger.gameObject.SetActive(false);
			};
		}

		/// <summary>
		/// Draws immediately only when _isDraw is true; otherwise the color waits for the next
		/// DrawIconColor, such as the one queued by SetImages.
		/// </summary>
		public void SetIconColor(Color _color, bool _isDraw = true)
		{
			this.iconColor = _color;

			if (_isDraw)
			{
				DrawIconColor();
			}
		}

		/// <summary>
		/// GRAY shares DISABLE's value, so it takes the DISABLE case. Unlisted values fall back to
		/// NORMAL white.
		/// </summary>
		public void SetIconColor(CharacterRawIcon.IconColors _color, bool _isDraw = true)
		{
			switch (_color)
			{
			case CharacterRawIcon.IconColors.NORMAL:
				SetIconColor(new Color(1, 1, 1, 1), _isDraw);
				break;

			case CharacterRawIcon.IconColors.DANGER:
				SetIconColor(new Color(1, 0.5f, 0.5f, 1), _isDraw);
				break;

			case CharacterRawIcon.IconColors.DISABLE:
				SetIconColor(new Color(0.5f, 0.5f, 0.5f, 1), _isDraw);
				break;

			case CharacterRawIcon.IconColors.BLACK:
				SetIconColor(new Color(0, 0, 0, 1), _isDraw);
				break;

			default:
				SetIconColor(CharacterRawIcon.IconColors.NORMAL, _isDraw);
				break;
			}
		}

		/// <summary>
		/// The portrait is always tinted. The frame is tinted only once it holds a sprite.
		/// </summary>
		private void DrawIconColor()
		{
			this.characterSprite.color = this.iconColor;
			if (this.gradeFrameSprite != null && this.gradeFrameSprite.sprite != null)
				this.gradeFrameSprite.color = this.iconColor;
		}

		/// <summary>
		/// Expects characterSprite to be set, that is, an icon already built with ICON. The frame,
		/// stars and type are greyed only if their Images were cached.
		/// </summary>
		public void SetGrayScale()
		{
			this.characterSprite.material = this.disableMaterial;

			if (this.gradeFrameSprite != null)
				this.gradeFrameSprite.material = this.disableMaterial;

			if (this.starSprite != null)
				this.starSprite.material = this.disableMaterial;

			if (this.formationTypeSprite != null)
				this.formationTypeSprite.material = this.disableMaterial;
		}

		/// <summary>
		/// Removing the material returns each cached Image to Unity's default UI material.
		/// characterSprite must already exist, as in SetGrayScale.
		/// </summary>
		public void InitializeGrayScale()
		{
			this.characterSprite.material = null;

			if (this.gradeFrameSprite != null)
				this.gradeFrameSprite.material = null;

			if (this.starSprite != null)
				this.starSprite.material = null;

			if (this.formationTypeSprite != null)
				this.formationTypeSprite.material = null;
		}

		/// <summary>
		/// Changes only the label; character.level is untouched and the next SetImages with LEVEL
		/// overwrites it.
		/// </summary>
		public void SetLevel(int _level)
		{
			Text text = this.transform.FindChild("txtLv").GetComponent<Text>();
			text.text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _level.ToString());
		}

		public void ChangeLevelText(string text)
		{
			Text txt = this.transform.FindChild("txtLv").GetComponent<Text>();
			txt.text = text;
		}

		/// <summary>
		/// Unity's destroyed-object check makes this a no-op on a destroyed icon. Parts without a
		/// named child here, such as DEFEAT, ICON_MILLER and EVENT_SPECIAL, are not toggled.
		/// </summary>
		public void SetActives(bool _isActive, CharacterRawIcon.DefineParts _defParts)
		{
			if( this == null ) { return; }

			if (IsParts(CharacterRawIcon.DefineParts.FRAME, _defParts))
				this.transform.Find("Frame").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.ICON, _defParts))
				this.transform.Find("Icon").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.FORMATION, _defParts))
				this.transform.Find("Type").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.LEVEL, _defParts))
				this.transform.Find("txtLv").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.STARS, _defParts))
				this.transform.Find("Stars").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.BOSS_MARK, _defParts))
				this.transform.Find("BossMark").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.CHECK_MARK, _defParts))
				this.transform.Find("CheckMark").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.SKILL_GUAGE, _defParts))
				this.transform.Find("SkillGuage").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.DANGER, _defParts))
				this.transform.Find("Damage").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.NOTIFY_BADGE, _defParts))
				this.transform.Find("NotifyBadge").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.RENTAL, _defParts))
				this.transform.Find("Rental").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.LIMIT_ICON, _defParts))
				this.transform.Find("LimitIcon").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.HP_BAR, _defParts))
				this.transform.Find("HPBar").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.SKILL_BAR, _defParts))
				this.transform.Find("SkillBar").gameObject.SetActive(_isActive);

			if (IsParts(CharacterRawIcon.DefineParts.PARTY_NUMBER, _defParts))
				this.transform.Find("PartyNumber").gameObject.SetActive(_isActive);
		}
	}
}
