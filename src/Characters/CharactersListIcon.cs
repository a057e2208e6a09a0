/*
 * Acts as one recycled cell of the horizontal character scroll. Each time the scroll assigns it an
 * index, it replaces its icon with a fresh one for that character. The icon carries the check mark
 * and notify badge, a dimmed colour for unowned characters and the current sort parameter as its
 * label. The cell subscribes to the scroll's select and refresh delegates when it is or becomes
 * the selected entry, so the scroll can later clear its mark or redraw it.
 */
using System;
using Saga.InfiniteScrolls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class CharactersListIcon : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField]
		private HorizonScrollCharacters scrolls;

		[SerializeField]
		private CharactersMain mainScript;

		private CharacterRawIcon iconComponent;

		private float iconScale = 1f;

		protected override void Awake()
		{
			base.Awake();
			// Badge updates are subscribed once for the cell's lifetime, not once per icon.
			this.scrolls.OnUpdateNotifyBadges += new Action(this.UpdateNotifyBadges);
		}

		/// <summary>
		/// The previous icon is destroyed before a new one is built, so a reused cell never holds
		/// two icons.
		/// </summary>
		public void UpdateItem(int count)
		{
			Character character = this.scrolls.GetCharacterAt(count);
			if (this.iconComponent != null)
			{
				UnityEngine.Object.Destroy(this.iconComponent.gameObject);
			}
			this.iconComponent = this.SetUpIcon(character);
		}

		private CharacterRawIcon SetUpIcon(Character _character)
		{
			CharacterRawIcon.DefineParts defineParts = CharacterRawIcon.DefineParts.BASIC_ICON;
			// A recycled cell that lands on the selected character subscribes again so the scroll
			// can clear or refresh its mark later.
			if (this.scrolls.currentCharacterId == _character.characterId)
			{
				this.scrolls.OnSelectedDeleg += new Action(this.RemoveSelectMark);
				this.scrolls.OnRefreshDeleg += new Action(this.OnRefreshDelegate);
			}
			defineParts |= this.GetOptionalDefineParts(_character);
			CharacterRawIcon icon = CharacterHelper.CreateIcon(_character, defineParts);
			icon.transform.localPosition = Vector3.zero;
			// While the main screen is still initializing, each created icon is also registered
			// with it.
			if (!this.mainScript.isInitialized)
			{
				this.mainScript.AddActiveCharacterIcon(icon);
			}
			Button button = icon.GetComponent<Button>();
			button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnIconClick));
			button.enabled = true;
			icon.ChangeScale(new Vector3(this.iconScale, this.iconScale, this.iconScale));
			icon.gameObject.SetActive(true);
			icon.transform.SetParent(base.transform, false);
			// Unowned characters get the disabled tint. The second argument is false while the
			// icon is still loading.
			if (!_character.Has)
			{
				icon.SetIconColor(this.GetIconColors(_character), !icon.isLoading);
			}
			// The label shows the value of the current sort criterion in place of the plain level.
			string textIconSortParameter = this.scrolls.sortCharacterIcon.GetTextIconSortParameter(_character);
			icon.ChangeLevelText(textIconSortParameter);
			return icon;
		}

		private void OnIconClick()
		{
			this.IconSelect();
			SoundPlayer.Instance.PlayButtonOK();
		}

		public void IconSelect()
		{
			if (this.scrolls == null)
			{
				return;
			}
			// Outside the NORMAL view state only owned characters can be selected; others show the
			// unavailable popup.
			if (this.scrolls.viewState != CharactersViewState.ViewState.NORMAL && !this.iconComponent.character.Has)
			{
				CharactersViewState.ShowUnavailablePopup();
				return;
			}
			this.scrolls.OnSelect(this.iconComponent.character.characterId);
			this.AddSelectMark();
			// Subscribing after selection lets a later select or refresh invocation from the
			// scroll clear or redraw this icon's mark.
			this.scrolls.OnSelectedDeleg += new Action(this.RemoveSelectMark);
			this.scrolls.OnRefreshDeleg += new Action(this.OnRefreshDelegate);
		}

		private void OnRefreshDelegate()
		{
			this.iconComponent.SetImages(this.GetOptionalDefineParts(this.iconComponent.character));
			this.iconComponent.SetIconColor(this.GetIconColors(this.iconComponent.character), true);
			string textIconSortParameter = this.scrolls.sortCharacterIcon.GetTextIconSortParameter(this.iconComponent.character);
			this.iconComponent.ChangeLevelText(textIconSortParameter);
		}

		private void UpdateNotifyBadges()
		{
			// The badge event can fire before the first UpdateItem has created an icon.
			if (this.iconComponent == null)
			{
				return;
			}
			this.iconComponent.SetActives(this.iconComponent.character.IsNotifyBadge(), CharacterRawIcon.DefineParts.NOTIFY_BADGE);
		}

		private CharacterRawIcon.DefineParts GetOptionalDefineParts(Character _setUpChara)
		{
			// BASIC_ICON is always included, with CHECK_MARK for the selected character and
			// NOTIFY_BADGE when the character reports one.
			CharacterRawIcon.DefineParts defineParts = CharacterRawIcon.DefineParts.BASIC_ICON;
			if (this.scrolls.currentCharacterId == _setUpChara.characterId)
			{
				defineParts |= CharacterRawIcon.DefineParts.CHECK_MARK;
			}
			if (_setUpChara.IsNotifyBadge())
			{
				defineParts |= CharacterRawIcon.DefineParts.NOTIFY_BADGE;
			}
			return defineParts;
		}

		private CharacterRawIcon.IconColors GetIconColors(Character _setUpChara)
		{
			CharacterRawIcon.IconColors result = CharacterRawIcon.IconColors.NORMAL;
			if (!_setUpChara.Has)
			{
				result = CharacterRawIcon.IconColors.DISABLE;
			}
			return result;
		}

		private void AddSelectMark()
		{
			this.iconComponent.SetActives(true, CharacterRawIcon.DefineParts.CHECK_MARK);
		}

		private void RemoveSelectMark()
		{
			this.iconComponent.SetActives(false, CharacterRawIcon.DefineParts.CHECK_MARK);
		}
	}
}
