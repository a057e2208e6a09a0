/*
 * Fills a conversion confirmation with a signed amount, a sentence that names what is converted
 * and what it becomes, and an icon for the result. The first switch turns the base content type
 * and id into a display name. The second switch, on the result type, builds the sentence and picks
 * the sprite, and it loads token and item icons asynchronously. OnOk runs the action that
 * Initialize stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ConvertResourceView = Saga.ConvertResourceUIView;

namespace Saga
{
	public class ConvertResourceUIView : MonoBehaviour
	{
		/// <summary>
		/// What is converted from or to; the values are CommonConst's content types.
		/// </summary>
		public enum BaseItemType
		{
			MANA = CommonConst.CONTENT_TYPE_MANA,
			GEM = CommonConst.CONTENT_TYPE_GEM,
			ITEM = CommonConst.CONTENT_TYPE_ITEM,
			CHARACTER = CommonConst.CONTENT_TYPE_CHARACTER,
			TOKEN = CommonConst.CONTENT_TYPE_TOKEN,
			STAMINA = CommonConst.CONTENT_TYPE_STAMINA,
			EXP = CommonConst.CONTENT_TYPE_PLAYER_EXP,
			EQUIPMENT = CommonConst.CONTENT_TYPE_EQUIPMENT,
		}

		[SerializeField]
		protected Text textConfirm;
		[SerializeField]
		protected Text textAmount;
		[SerializeField]
		protected Image imageAmount;
		[SerializeField]
		Sprite manaImage;
		[SerializeField]
		Sprite gemImage;
		[SerializeField]
		Sprite staminaImage;

		Action action;

		public void Initialize(int _baseContentType, int _baseContentId, int _contentType, int _contentId, int _num, ConvertResourcePopup _popup, Action _action)
		{
			// A non-negative count gets a plus sign; for example, 5 shows "+5" and 0 shows "+0".
			textAmount.text = ((_num < 0) ? "-" : "+") + _num.ToString();
			action = _action;

			string leftText = string.Empty;

			// The base side becomes the {0} part of the sentence. Any unlisted type falls back to
			// the generic "item" label.
			switch (_baseContentType)
			{
				case (int)ConvertResourceView.BaseItemType.CHARACTER: // キャラ
					// A character and an equipment are built from their id alone, only to read
					// their names.
					Character c = Character.Create(new Dictionary<string, object>() { { "character_id", _baseContentId } });
					leftText = c.characterName;
					break;
				case (int)ConvertResourceView.BaseItemType.EQUIPMENT:  // 装備
					Equipment e = Equipment.Create(new Dictionary<string, object>() { { "equipment_id", _baseContentId } }, null);
					leftText = e.itemName;
					break;
				case (int)ConvertResourceView.BaseItemType.MANA:  // 魔力
					leftText = I18n.Instance.t("mana");
					break;
				case (int)ConvertResourceView.BaseItemType.GEM:  // 魔晶石
					leftText = I18n.Instance.t("gem");
					break;
				case (int)ConvertResourceView.BaseItemType.STAMINA:  // スタミナ
					leftText = I18n.Instance.t("stamina");
					break;
				case (int)ConvertResourceView.BaseItemType.TOKEN:  // トークン
					leftText = Token.GetTokenName(_baseContentId);
					break;
				case (int)ConvertResourceView.BaseItemType.ITEM: // アイテム
					// The base item is created with a count of 0 because only its name is used.
					Item i = Item.Create(_baseContentId, 0);
					leftText = i.itemName;
					break;
				case (int)ConvertResourceView.BaseItemType.EXP: // 経験値
					leftText = I18n.Instance.t("exp");
					break;
				default:
					leftText = I18n.Instance.t("item");
					break;
			}

			switch (_contentType)
			{
				case (int)ConvertResourceView.BaseItemType.MANA:  // 魔力
					// The convert_resource_info text has {0} replaced by the base name and {1} by
					// the result name; mana, gem and stamina also use fixed sprites from the
					// serialized fields.
					textConfirm.text = I18n.Instance.t("convert_resource_info",new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}", I18n.Instance.t("mana") } });
					imageAmount.sprite = manaImage;
					break;
				case (int)ConvertResourceView.BaseItemType.GEM:  // 魔晶石
					textConfirm.text = I18n.Instance.t("convert_resource_info",  new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}",  I18n.Instance.t("gem") } });
					imageAmount.sprite = gemImage;
					break;
				case (int)ConvertResourceView.BaseItemType.STAMINA:  // スタミナ
					textConfirm.text = I18n.Instance.t("convert_resource_info", new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}", I18n.Instance.t("stamina") } });
					imageAmount.sprite = staminaImage;
					break;
				case (int)ConvertResourceView.BaseItemType.TOKEN:  // トークン
					textConfirm.text = I18n.Instance.t("convert_resource_info", new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}",  Token.GetTokenName(_contentId) } });
					// The image stays hidden until the token sprite arrives. If the fetched sprite
					// is null, the image remains hidden.
					imageAmount.gameObject.SetActive(false);
					string tokenAssetPath = ResourceManager.GetOtherItemAssetPath(_contentType,  _contentId);
					Singleton<ResourceManager>.Instance.GetAssetBundle(tokenAssetPath, AssetType.SPRITESHEET, false, (UnityEngine.Object _object) => {
						// The bundle callback may run after this view is destroyed; Unity's null
						// comparison then stops it from touching the image.
						if (imageAmount == null)
						{
							return;
						}
						Sprite sprite = Singleton<ResourceManager>.Instance.FetchOtherItemIcon(_contentType, _contentId);
						if (sprite != null)
						{
							imageAmount.sprite = sprite;
							imageAmount.gameObject.SetActive(true);
						}
					});
					break;
				case (int)ConvertResourceView.BaseItemType.ITEM: // アイテム
					// Unlike the base item, the result item is created with the converted count,
					// and its name goes into the sentence.
					Item i = Item.Create(_contentId, _num);
					textConfirm.text = I18n.Instance.t("convert_resource_info",  new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}", i.itemName } });
					imageAmount.gameObject.SetActive(false);
					string itemAssetPath = ResourceManager.GetItemAssetPath(_contentId);
					Singleton<ResourceManager>.Instance.GetAssetBundle(itemAssetPath, AssetType.SPRITESHEET, false, (UnityEngine.Object _object) => {
						if (imageAmount == null)
						{
							return;
						}
						Sprite sprite = Singleton<ResourceManager>.Instance.FetchItemIcon(_contentId);
						if (sprite != null)
						{
							imageAmount.sprite = sprite;
							imageAmount.gameObject.SetActive(true);
						}
					});
					break;
				default:
					// EXP, character and equipment results, and any unlisted type, land here with
					// a generic "item" name and no icon.
					textConfirm.text = I18n.Instance.t("convert_resource_info", new System.Collections.Generic.Dictionary<string, string>() { { "{0}", leftText }, { "{1}",  I18n.Instance.t("item") } });
					imageAmount.gameObject.SetActive(false);
					break;
			}
		}

		public void OnOk()
		{
			// A view that was never initialized has no action, so OnOk does nothing.
			if (action != null)
			{
				action();
			}
		}
	}
}
