/*
 * Shows a summary header for the selected character: formation type icon, name, stars, grade pips,
 * level, total power and an experience bar. The characters view model drives it through select and
 * refresh callbacks, which both rebuild every part from the character record. SimulateEnhance
 * overrides only the level and bar for previews. ShowCharacterDetail opens the detail popup for
 * the character stored by the last rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class CharacterStatusSummary : MonoBehaviour, CharactersUIViewModel.ISelectListener, CharactersUIViewModel.IRefreshListener
	{
		/// <summary>
		/// Set by Initialize; ShowCharacterDetail looks the character up again by this ID.
		/// </summary>
		private int currentCharacterId;

		[SerializeField]
		private CharactersMain characterMain;

		[SerializeField]
		private UnityEngine.UI.Image formationIcon;

		[SerializeField]
		private UnityEngine.UI.Text characterName;

		[SerializeField]
		private Image gradeImageBase;

		[SerializeField]
		private UnityEngine.UI.Text levelText;

		[SerializeField]
		private UnityEngine.UI.Text totalPowerText;

		[SerializeField]
		private UnityEngine.UI.Image currentGauge;

		/// <summary>
		/// Five on/off star image pairs; SetStars indexes both arrays from 0 to 4, so each needs at
		/// least five entries.
		/// </summary>
		[SerializeField]
		private Image[] starsImagesOn = new Image[5];

		[SerializeField]
		private Image[] starsImagesOff = new Image[5];

		/// <summary>
		/// Grade pip clones made from gradeImageBase; they are destroyed and rebuilt on every
		/// SetGrade call.
		/// </summary>
		private List<GameObject> gradeImages = new List<GameObject>();

		public void OnSelect(int _characterId)
		{
			// An ID of 0 means no selection and leaves the current display unchanged. OnRefresh
			// has no such check.
			if (_characterId == 0)
			{
				return;
			}
			Character character = GameManager.Instance.charactersHolder.Get(_characterId, false);
			this.Initialize(character);
		}

		public void OnRefresh(int _characterId, CharactersUIViewModel.RefreshOption _option)
		{
			Character character = GameManager.Instance.charactersHolder.Get(_characterId, false);
			this.Initialize(character);
		}

		private void Initialize(Character _character)
		{
			this.currentCharacterId = _character.characterId;
			this.SetFormationIcon(_character);
			this.SetCharacterName(_character);
			this.SetStars(_character);
			this.SetGrade(_character);
			this.SetLevelText(_character);
			this.SetTotalPower(_character);
			this.SetExpBarFill(_character);
		}

		private void SetFormationIcon(Character _character)
		{
			string typePath = Character.GetTypePath(_character);
			// The sprite is fetched only after the type spritesheet bundle has loaded, and the
			// colour is reset to white at that point.
			Singleton<ResourceManager>.Instance.GetAssetBundle(typePath, AssetType.SPRITESHEET, false, delegate (UnityEngine.Object _ab)
			{
				this.formationIcon.sprite = Singleton<ResourceManager>.Instance.FetchCharacterType((int)_character.type);
				this.formationIcon.color = Color.white;
			}, false);
		}

		private void SetCharacterName(Character _character)
		{
			this.characterName.text = _character.characterName;
		}

		private void SetStars(Character _character)
		{
			// Star counts at or above five turn every star on. For example, star 3 turns on
			// indices 0 to 2 and shows the off image for 3 and 4.
			for (int i = 0; i < 5; i++)
			{
				if (i < _character.star)
				{
					this.starsImagesOn[i].gameObject.SetActive(true);
					this.starsImagesOff[i].gameObject.SetActive(false);
				}
				else
				{
					this.starsImagesOn[i].gameObject.SetActive(false);
					this.starsImagesOff[i].gameObject.SetActive(true);
				}
			}
		}

		private void SetGrade(Character _character)
		{
			// The template stays hidden and the pips from the previous character are destroyed
			// before new ones are built.
			this.gradeImageBase.gameObject.SetActive(false);
			for (int i = 0; i < this.gradeImages.Count; i++)
			{
				UnityEngine.Object.Destroy(this.gradeImages[i]);
			}
			this.gradeImages.Clear();
			CharacterConst.GradeBorderColor frameColor = Character.GetFrameColor(_character.grade);
			int gradeColorIndex = Character.GetGradeColorIndex(_character.grade);
			int gradeColorIndexCount = Character.GetGradeColorIndexCount(_character.grade);
			for (int i = 0; i < gradeColorIndexCount; i++)
			{
				UnityEngine.UI.Image image = UnityEngine.Object.Instantiate<Image>(this.gradeImageBase);
				image.transform.SetParent(this.gradeImageBase.transform.parent, false);
				image.gameObject.SetActive(true);
				this.gradeImages.Add(image.gameObject);
				// The comparison is inclusive, so gradeColorIndex + 1 pips take the frame colour.
				// With a count of 4 and an index of 1, two pips are coloured and two show "none".
				if (i <= gradeColorIndex)
				{
					this.SetGradeIcon(frameColor, image);
				}
				else
				{
					this.SetGradeIcon(CharacterConst.GradeBorderColor.NONE, image);
				}
			}
		}

		private void SetGradeIcon(CharacterConst.GradeBorderColor _borderColor, Image _image)
		{
			string spriteName = "icon_grade_";
			// An enum value without a case here leaves the bare "icon_grade_" name, which finds no
			// sprite and leaves the image disabled.
			switch (_borderColor)
			{
			case CharacterConst.GradeBorderColor.NONE:
				spriteName += "none";
				break;
			case CharacterConst.GradeBorderColor.GRAY:
				spriteName += "gray";
				break;
			case CharacterConst.GradeBorderColor.GREEN:
				spriteName += "green";
				break;
			case CharacterConst.GradeBorderColor.BLUE:
				spriteName += "blue";
				break;
			case CharacterConst.GradeBorderColor.PURPLE:
				spriteName += "purple";
				break;
			case CharacterConst.GradeBorderColor.ORANGE:
				spriteName += "orange";
				break;
			case CharacterConst.GradeBorderColor.RED:
				spriteName += "red";
				break;
			}
			if (_image == null)
			{
				return;
			}
			// The image stays hidden until the sprite is found, so no blank or stale sprite shows
			// while the atlas loads.
			_image.enabled = false;
			string atlasPath = "Additional/Images/Scenes/Characters/chara_detail";
			Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, false, delegate (UnityEngine.Object _res)
			{
				Sprite sprite = Array.Find<UnityEngine.Object>(Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, "chara_detail"), (UnityEngine.Object item) => item.name == spriteName) as Sprite;
				// SetGrade can destroy this image before the atlas callback runs, so the Unity
				// null check is repeated here.
				if (_image == null)
				{
					return;
				}
				if (sprite != null)
				{
					_image.sprite = sprite;
					_image.enabled = true;
				}
			}, false);
		}

		private void SetLevelText(Character _character)
		{
			// Characters the player does not own are shown as level 0, which the overload below
			// renders as "-".
			if (_character.Has)
			{
				this.SetLevelText(_character.level);
			}
			else
			{
				this.SetLevelText(0);
			}
		}

		private void SetLevelText(int _level)
		{
			if (_level == 0)
			{
				// Placeholder text is substituted with Replace rather than string.Format.
				this.levelText.text = I18n.Instance.t("lv_with_param").Replace("{0}", "-");
			}
			else
			{
				this.levelText.text = I18n.Instance.t("lv_with_param").Replace("{0}", _level.ToString());
			}
		}

		private void SetTotalPower(Character _character)
		{
			if (_character.Has)
			{
				// "#,0" adds digit grouping and no decimals. For example, 12345 becomes "12,345"
				// in an English culture.
				this.totalPowerText.text = string.Format("{0}", _character.totalPower.ToString("#,0"));
			}
			else
			{
				this.totalPowerText.text = "???";
			}
		}

		private void SetExpBarFill(Character _character)
		{
			if (_character.Has)
			{
				int toNextLevelExp = _character.GetToNextLevelExp();
				// Progress is the current experience divided by the experience needed for the next
				// level, capped at 1, and a non-positive requirement gives 0. For example, 50 of
				// 200 gives 0.25.
				float normalizeFill = Mathf.Min(1f, (toNextLevelExp <= 0) ? 0f : (_character.GetCurrentExp() / (float)toNextLevelExp));
				this.SetExpBarFill(normalizeFill);
			}
			else
			{
				this.SetExpBarFill(0f);
			}
		}

		private void SetExpBarFill(float _normalizeFill)
		{
			RectTransform rectTransform = this.currentGauge.transform as RectTransform;
			RectTransform parentRect = this.currentGauge.transform.parent.transform as RectTransform;
			// The gauge width is the parent's sizeDelta.x times the fill, and its height is kept.
			rectTransform.sizeDelta = new UnityEngine.Vector2(parentRect.sizeDelta.x * _normalizeFill, rectTransform.sizeDelta.y);
		}

		/// <summary>
		/// Previews a level and bar fill without touching the character. When _gaugeActive is false
		/// the fill is left alone and the gauge's grandparent container is hidden.
		/// </summary>
		public void SimulateEnhance(int _level, float _normalizeExp, bool _gaugeActive = true)
		{
			this.SetLevelText(_level);
			if (_gaugeActive)
			{
				this.SetExpBarFill(_normalizeExp);
			}
			this.currentGauge.transform.parent.parent.gameObject.SetActive(_gaugeActive);
		}

		public void ShowCharacterDetail()
		{
			int newTabNum = 0;
			// The detail popup opens on the current preset slot tab only when the
			// "equipment_preset" feature is open and characterMain is assigned; otherwise it uses
			// tab 0.
			if (GameManager.GetFeature().IsOpened("equipment_preset") && this.characterMain != null)
			{
				newTabNum = this.characterMain.currentSlotNum;
			}
			CharacterDetailPopup.Show(GameManager.Instance.charactersHolder.Get(this.currentCharacterId, false), GameObject.Find("UIRoot").transform, null, false, true, false, newTabNum);
			SoundPlayer.Instance.PlayButtonOK();
		}
	}
}
