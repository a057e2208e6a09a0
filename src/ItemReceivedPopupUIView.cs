/*
 * Fills the item-received prefab by choosing one of three layouts: a message text, a single item
 * with a type-specific icon, or a scrolling list. Listed state codes take priority and show
 * localized limit or error messages. Otherwise an empty list shows a "cannot receive" message, one
 * item builds its icon under iconEmitter, and two or more items feed the InfiniteScroll. The quest
 * and blacksmith buttons are shown only for two particular state codes. GetConvertedText adds a
 * localized note naming the converted resource kinds, matched against the CONVERT_TYPE constants.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

using Saga;

namespace Saga
{
	public class ItemReceivedPopupUIView : MonoBehaviour
	{
		private const string TEXT_FILE_NAME_ACHIEVEMENT = "achievement";
        [SerializeField]
		private InfiniteScroll infiniteScroll;
		[SerializeField]
		private GameObject sigle;
		[SerializeField]
		private GameObject multi;
		[SerializeField]
		private Text textMessage;
		[SerializeField]
		private GameObject iconEmitter;
		[SerializeField]
		private Text textTitle;
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Text textAmount;

		/// <summary>
		/// Values searched for in the _converted list by GetConvertedText. Any other value in that
		/// list adds nothing.
		/// </summary>
		private const int CONVERT_TYPE_MANA = 1;
		private const int CONVERT_TYPE_SOUL_CRYSTAL = 2;
		private const int CONVERT_TYPE_SOUL_MEDAL = 3;

		/// <summary>
		/// The branches are tested in order and the first match wins, so a listed state code shows
		/// its message even when _items has entries. Only state 204 turns on the quest button and
		/// only 219 turns on the blacksmith button. For unlisted states, _items must be non-null
		/// because Count is read.
		/// </summary>
		public void Initialize(List<ReceivedItem> _items, int _state, bool _isStash, List<int> _converted = null)
		{
			bool isQuest = false;
			bool isBlacksmith = false;
			if(_state == 204)
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("popup_limit_item_header");
				// The stamina limit from the common master data is inserted into the localized
				// format string.
				this.textMessage.text = string.Format(I18n.Instance.t("popup_limit_stamina_body"), GameManager.Instance.master.CommonMaster.Data.STAMINA_LIMIT);
				isQuest = true;
			}
			else if(_state == 209)
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("popup_limit_item_header");
				this.textMessage.text = string.Format(I18n.Instance.t("popup_limit_gem_body"), GameManager.Instance.master.CommonMaster.Data.GEM_LIMIT);
			}
			else if(_state == 219)
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("popup_limit_item_header");
				// The equipment maximum from the current player fills the format string. The 225
				// branch below uses the same value.
				this.textMessage.text = string.Format(I18n.Instance.t("message_limit_equipment"), GameManager.GetPlayer().equipmentMax);
				isBlacksmith = true;
			}
			else if(_state == 225)
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("popup_limit_item_header");
				this.textMessage.text = string.Format(I18n.Instance.t("message_limit_item"), GameManager.GetPlayer().equipmentMax);
			}
			else if( (_state == 2601) || (_state == 13001) )
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("error_header");
				this.textMessage.text = I18n.Instance.t("error_out_of_service");
			}
			else if( (_state == 2602) || (_state == 13002) )
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("error_header");
				this.textMessage.text = I18n.Instance.t("error_less_target_value");
			}
			else if( (_state == 2603) || (_state == 13003) )
			{
				this.ShowMessage();
				this.textTitle.text = I18n.Instance.t("error_header");
				this.textMessage.text = I18n.Instance.t("error_already_get_reward");
			}
			else if(_items.Count == 0)
			{
				this.ShowMessage();
				// The title is blanked so that only the message body shows.
				this.textTitle.text = "";
				this.textMessage.text = I18n.Instance.t("cannot_receive_item");
			}
			else if(_items.Count == 1)
			{
				this.ShowSingle();
				// ContentType selects the icon builder. A type with no case adds no icon and
				// leaves textName unchanged, while the amount and title below are still set.
				ReceivedItem data = _items[0];
				ItemIcon itemIcon = null;
				switch(data.ContentType)
				{
					case 4:
						// The character is built from just its id and star, so the icon and name
						// reflect those two values.
						Character character = Character.Create(new Dictionary<string, object>(){
							{ "character_id", data.ContentId },
							{ "star", data.ContentStar }
						});
						CharacterRawIcon characterIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
						characterIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = character.characterName;
						break;
					case 8:
						Equipment equipment = Equipment.Create(new Dictionary<string, object>(){
							{ "equipment_id", data.ContentId },
							{ "equipment_type", data.EquipmentType },
							{ "star", data.ContentStar }
						});
						EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, true);
						equipmentIcon.transform.SetParent(this.iconEmitter.transform, false);
						// The equipment icon is resized to 100x100 after parenting. The
						// login-bonus popup uses the same size.
						equipmentIcon.ChangeSize(new Vector2(100, 100));
						this.textName.text = equipmentIcon.data.itemName;
						break;
					case 3:
						Item item = Item.Create(data.ContentId, data.ContentAmount);
						itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.AMOUNT_FRAME);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = item.itemName;
						break;
					case 5:
						itemIcon = ItemHelper.CreateIcon(5, data.ContentId, data.ContentAmount);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = Token.GetTokenName(data.ContentId);
						break;
					case 2:
						// Types 2, 1 and 6 pass 0 as the id, so only the amount varies. The name
						// is a fixed localized word.
						itemIcon = ItemHelper.CreateIcon(2, 0, data.ContentAmount);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = I18n.Instance.t("gem");
						break;
					case 1:
						itemIcon = ItemHelper.CreateIcon(1, 0, data.ContentAmount);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = I18n.Instance.t("mana");
						break;
					case 6:
						itemIcon = ItemHelper.CreateIcon(6, 0, data.ContentAmount);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						this.textName.text = I18n.Instance.t("stamina");
						break;
					case 9:
						itemIcon = ItemHelper.CreateIcon(9, data.ContentId, data.ContentAmount);
						itemIcon.transform.SetParent(this.iconEmitter.transform, false);
						// The name key is built from the id and looked up in the "item" text file.
						// For example, id 3 reads "select_ticket_3".
						this.textName.text = I18n.Instance.t("select_ticket_" + data.ContentId.ToString(), "item");
						break;
					case 7:
						GameObject expItem = (GameObject)Resources.Load("UI/Common/ExpIcon");
						GameObject obj = GameObject.Instantiate(expItem) as GameObject;
						AchievementExpIcon achExp = obj.GetComponent<AchievementExpIcon>();
						// If the loaded prefab has no AchievementExpIcon, no icon is attached, but
						// the name text is still set.
						if(achExp != null)
						{
							achExp.Initialize(data.ContentAmount, AchievementExpIcon.DefineParts.FRAME);
							achExp.transform.SetParent(this.iconEmitter.transform, false);
						}
						this.textName.text = I18n.Instance.t("player_exp");
						break;
				}
				// An amount of 5 shows as "x 5".
				this.textAmount.text = "x " + data.ContentAmount.ToString();
				this.textTitle.text = I18n.Instance.t("received_the_following") + this.GetConvertedText(_converted);
			}
			else
			{
				// GenerateItemList runs first so that GetItemList returns the cells. Every cell
				// with ItemItemReceived receives the whole list, and Initialize is then given the
				// item count.
				this.infiniteScroll.GenerateItemList();
				var list = this.infiniteScroll.GetItemList();
				for(int i = 0; i < list.Count; i++)
				{
					var item = list[i].GetComponent<ItemItemReceived>();
					if(item != null)
					{
						item.SetData(_items);
					}
				}
				this.infiniteScroll.Initialize(_items.Count);

				// Stash results add an extra localized line between the heading and any conversion
				// note.
				this.textTitle.text = I18n.Instance.t("received_the_following") + (_isStash ? "\n" + I18n.Instance.t("receive_item_max_num") : "") + this.GetConvertedText(_converted);
			}
			// These children are looked up under this view, so the prefab must keep the
			// Buttons/ButtonQuest and Buttons/ButtonBlacksmith paths.
			this.transform.Find("Buttons/ButtonQuest").gameObject.SetActive(isQuest);
			this.transform.Find("Buttons/ButtonBlacksmith").gameObject.SetActive(isBlacksmith);
		}

		/// <summary>
		/// Each Show method activates exactly one of the single panel, the multi panel and the
		/// message text.
		/// </summary>
		private void ShowSingle()
		{
			this.sigle.SetActive(true);
			this.multi.SetActive(false);
			this.textMessage.gameObject.SetActive(false);
		}

		private void ShowMulti()
		{
			this.sigle.SetActive(false);
			this.multi.SetActive(true);
			this.textMessage.gameObject.SetActive(false);
		}

		private void ShowMessage()
		{
			this.sigle.SetActive(false);
			this.multi.SetActive(false);
			this.textMessage.gameObject.SetActive(true);
		}

		/// <summary>
		/// Null or empty input returns "". Otherwise the tags are added in a fixed order of mana,
		/// crystal and medal, whatever the list order, and duplicates add nothing. For example, [3,
		/// 1] yields "[mana][medal name]" in place of {0}, with a leading newline.
		/// </summary>
		private string GetConvertedText(List<int> _converted)
		{
			if(_converted == null || _converted.Count <= 0)
			{
				return "";
			}

			string text = "";
			if(_converted.Contains(CONVERT_TYPE_MANA))
			{
				text += "[" + I18n.Instance.t("mana") + "]";
			}
			if(_converted.Contains(CONVERT_TYPE_SOUL_CRYSTAL))
			{
				text += "[" + I18n.Instance.t("soul_crystal") + "]";
			}
			if(_converted.Contains(CONVERT_TYPE_SOUL_MEDAL))
			{
				text += "[" + I18n.Instance.t("token_5001", "item") + "]";
			}
			return "\n" + I18n.Instance.t("received_item_converted").Replace("{0}", text);
		}
	}
}
