/*
 * Fills one purchase list row from a content type, id and amount by building an icon under the
 * emitter and setting the name and amount texts. Equipment and character entries are built from
 * dictionaries that carry the id and star, and equipment also takes its type.
 */
using UnityEngine;

namespace Saga
{
	//アイテム詳細
	public class UIPurchaseItem : MonoBehaviour
	{
		[SerializeField]
		private StyledText textPurchaseName = null;
		[SerializeField]
		private GameObject iconEmitter = null;
		[SerializeField]
		private StyledText textPurchaseAmount = null;

		public void Initialize(int _contentType, int _contentId, int _amount, int _equipmentType = 0, int _star = 0, bool _purchased = false)
		{
			ItemIcon iconObj = null;
			switch (_contentType)
			{
				//アイテム
				case (int)AchievementType.ITEM:
					var item = Item.Create(_contentId, _amount);
					iconObj = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.NONE, false);
					// With worldPositionStays false the icon keeps its local position and scale
					// relative to the emitter.
					iconObj.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = item.itemName;
					textPurchaseAmount.text = " x " + _amount;
				break;
				//トークン
				case (int)AchievementType.TOKEN:
					iconObj = ItemHelper.CreateIcon(AchievementType.TOKEN, _contentId, _amount, ItemIcon.DefineParts.NONE, false);
					iconObj.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = Token.GetTokenName(_contentId);
					textPurchaseAmount.text = " x " + _amount;
					break;
				//ジェム
				case (int)AchievementType.GEM:
					iconObj = ItemHelper.CreateIcon(AchievementType.GEM, 0, _amount, ItemIcon.DefineParts.NONE, false);
					iconObj.transform.SetParent(iconEmitter.transform, false);

					// The naming order matters: omake by default, basic for id 1, and gem
					// overrides both when not purchased. So id 1 with _purchased true shows basic,
					// and id 1 with false shows gem.
					textPurchaseName.text = I18n.Instance.t("omake", string.Empty);
					if (_contentId == 1)
					{
						textPurchaseName.text = I18n.Instance.t("basic", string.Empty);
					}
					if (!_purchased)
					{
						textPurchaseName.text = I18n.Instance.t("gem", string.Empty);
					}
					textPurchaseAmount.text = " x " + _amount;
					break;
				//コイン
				case (int)AchievementType.MANA:
					iconObj = ItemHelper.CreateIcon(AchievementType.MANA, 0, _amount, ItemIcon.DefineParts.NONE, false);
					iconObj.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = I18n.Instance.t("mana", string.Empty);
					textPurchaseAmount.text = " x " + _amount;
					break;
				//スタミナ
				case (int)AchievementType.STAMINA:
					iconObj = ItemHelper.CreateIcon(AchievementType.STAMINA, 0, _amount, ItemIcon.DefineParts.NONE, false);
					iconObj.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = I18n.Instance.t("stamina", string.Empty);
					textPurchaseAmount.text = " x " + _amount;
					break;
				//装備
				case (int)AchievementType.EQUIPMENT:
					var equipment = Equipment.Create(new System.Collections.Generic.Dictionary<string, object>()
							{
								{"equipment_id", _contentId},
								{"equipment_type", _equipmentType},
								{"star", _star}
							});
					var iconEquipment = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
					// Only equipment icons are resized here, to 100 by 100.
					iconEquipment.ChangeSize(new Vector2(100f, 100f));
					iconEquipment.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = I18n.Instance.t("name_" + _contentId, "equipment");
					textPurchaseAmount.text = " x " + _amount;
					break;
				//仲間
				case (int)AchievementType.CHARACTER:
					var character = Character.Create(new System.Collections.Generic.Dictionary<string, object>()
							{
								{"character_id", _contentId},
								{"star", _star}
							});
					var characterIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
					characterIcon.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = character.characterName;
					// Characters show no amount.
					textPurchaseAmount.text = string.Empty;

					break;
				//経験値
				case (int)AchievementType.EXP:
					// The EXP icon comes from a Resources prefab rather than a helper, and it is
					// placed under the emitter only when it has an AchievementExpIcon component.
					var expPrefub = Resources.Load<GameObject>("UI/Common/ExpIcon");
					var expIcon = GameObject.Instantiate(expPrefub);
					var expIconView = expIcon.GetComponent<AchievementExpIcon>();
					if (expIconView != null)
					{
						expIconView.Initialize(_amount, AchievementExpIcon.DefineParts.BASIC_ICON);
						expIconView.transform.SetParent(iconEmitter.transform, false);
					}

					textPurchaseName.text = I18n.Instance.t("exp", string.Empty);
					// EXP and select tickets print the amount after spaces, without the x prefix
					// that the other types use.
					textPurchaseAmount.text = "   " + _amount.ToString();
					break;
				case (int)AchievementType.SELECT_TICKET:
					iconObj = ItemHelper.CreateIcon(AchievementType.SELECT_TICKET, _contentId, _amount, ItemIcon.DefineParts.FRAME, false);
					iconObj.transform.SetParent(iconEmitter.transform, false);

					textPurchaseName.text = I18n.Instance.t("select_ticket_" + _contentId, "item");
					textPurchaseAmount.text = "   " + _amount.ToString();
					break;

				// Unknown types change nothing, so the row's texts stay as they were.
				default:
					break;
			}
		}
	}
}
