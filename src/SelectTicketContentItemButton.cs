/*
 * A selectable tile for one ticket entry. It builds a character battle icon, or an equipment icon
 * resized to 100 by 100, under itself. It shows a check mark on request and forwards taps to the
 * handler given at Initialize.
 */
using UnityEngine;

namespace Saga
{
	public class SelectTicketContentItemButton : MonoBehaviour {

		private const int CONTENT_TYPE_CHARACTER = 4;
		private const int CONTENT_TYPE_EQUIPMENT = 8;

		public delegate void OnClickDelegate(SelectTicketItemData itemData);

		public SelectTicketItemData itemData
		{
			get;
			private set;
		}
		[SerializeField] GameObject checkImage;

		private OnClickDelegate onClickHandler = null;


		public void Initialize(OnClickDelegate onClickHandler, SelectTicketItemData itemdata)
		{
			this.onClickHandler = onClickHandler;
			this.itemData = itemdata;
			CreateIcon();
			// Every tile starts unchecked. The owner changes the check mark later through
			// SetCheckImageActive.
			checkImage.SetActive(false);
		}

		private void CreateIcon()
		{
			if (itemData.contentType == CONTENT_TYPE_CHARACTER)
			{
				Character data = itemData.character;
				CharacterRawIcon characterIcon = CharacterHelper.CreateIcon(data, CharacterRawIcon.DefineParts.BATTLE_ICON);
				characterIcon.transform.SetParent(transform, false);
				// Placing the icon as the first sibling draws it beneath the check image and any
				// other child graphics.
				characterIcon.transform.SetAsFirstSibling();
			}
			else if (itemData.contentType == CONTENT_TYPE_EQUIPMENT)
			{
				Equipment data = itemData.equipment;

				var icon = EquipmentHelper.CreateIcon(data, EquipmentIcon.DefineParts.SIMPLE_ICON);
				icon.ChangeSize(new Vector2(100, 100));
				icon.transform.SetParent(transform, false);
				icon.transform.SetAsFirstSibling();
			}
		}

		public void SetCheckImageActive(bool active)
		{
			checkImage.SetActive(active);
		}

		public void OnClick()
		{
			if (onClickHandler != null)
			{
				onClickHandler(itemData);
			}
		}
	}
}
