/*
 * Confirmation view for a ticket choice. It sets the title and the name of the chosen character or
 * equipment and adds a preview tile. OK asks the scene to consume the ticket and then closes the
 * popup; Cancel only closes it.
 */
using UnityEngine;

namespace Saga
{
	public class SelectTicketConfirmPopupView : MonoBehaviour
	{
		private const int CONTENT_TYPE_CHARACTER = 4;
		private const int CONTENT_TYPE_EQUIPMENT = 8;

		[SerializeField]
		StyledText titleText;
		[SerializeField]
		StyledText descText;
		[SerializeField]
		StyledText itemNameText;
		[SerializeField]
		Transform iconRoot;

		SelectTicketMain main;
		Popup parent;

		[SerializeField]
		SelectTicketContentItemButton contentItemButtonBase;
		
		public void Initialize(SelectTicketMain main, SelectTicketItemData itemData, Popup parent)
		{
			this.main = main;
			this.parent = parent;

			// The description is hidden by default. It is shown only for a character whose current
			// star differs from its initial star, with {star} and {init_star} filled in, for
			// example 5 and 3.
			descText.gameObject.SetActive(false);

			if (itemData.contentType == CONTENT_TYPE_CHARACTER)
			{
				titleText.text = I18n.Instance.t("select_ticket_confirm_title_character");
				itemNameText.text = itemData.character.characterName;

				if (itemData.character.initStar != itemData.character.star)
				{
					var txt = I18n.Instance.t("select_ticket_confirm_desc_character");
					txt = txt.Replace("{star}", itemData.character.star.ToString());
					txt = txt.Replace("{init_star}", itemData.character.initStar.ToString());
					descText.text = txt;
					descText.gameObject.SetActive(true);
				}
			}
			else if (itemData.contentType == CONTENT_TYPE_EQUIPMENT)
			{
				titleText.text = I18n.Instance.t("select_ticket_confirm_title_equipment");
				itemNameText.text = itemData.equipment.itemName;
			}

			var button = GameObject.Instantiate<SelectTicketContentItemButton>(contentItemButtonBase);
			// A null handler makes the preview tile do nothing when tapped.
			button.Initialize(null, itemData);
			button.transform.SetParent(iconRoot, false);
		}

		public void OnCancel()
		{
			parent.Hide();
		}

		public void OnOK()
		{
			main.SendTicketConsume();
			parent.Hide();
		}
	}
}
