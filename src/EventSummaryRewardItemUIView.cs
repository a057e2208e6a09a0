/*
 * Fills one reward row from EventSummaryRewardItemData. The switch on contentType picks how the
 * icon is built. The icon is parented under iconEmitter, and a label is written to rewardText.
 * Most types use the label "name x amount". Characters show only their name, and player experience
 * shows the "exp" text followed by the amount. A content type that no case matches leaves the row
 * unchanged. Each call adds another icon under iconEmitter, so Initialize is meant to run once per
 * row.
 */
using UnityEngine;
using System.Collections.Generic;
using Frog.AssetBundles;

namespace Saga
{
    /// <summary>
    /// EventSummaryRewardの1オブジェクト
    /// </summary>
    public class EventSummaryRewardItemUIView : MonoBehaviour
    {
        #region fields
        /// <summary>
        /// Parent of the created icon; icons are attached with SetParent(..., false), so they keep
        /// their local layout.
        /// </summary>
        [SerializeField]
        private GameObject iconEmitter;

        /// <summary>
        /// Receives the reward label built in each branch.
        /// </summary>
        [SerializeField]
        private StyledText rewardText;
        #endregion  // fields

        #region public methods
        public void Initialize(EventSummaryRewardItemData _rewardData)
        {
            // Assigned only by the item-style branches; the equipment, character and experience
            // branches use their own icon variables.
            ItemIcon itemIcon = null;

            // itemの種別ごとの処理
            switch(_rewardData.contentType)
            {
                case CommonConst.CONTENT_TYPE_ITEM:
                    // The item is built from id and amount so that its itemName can be shown; an
                    // amount of 3 gives "<itemName> x 3".
                    var itemBase = Item.Create(_rewardData.contentId, _rewardData.amount);
                    itemIcon = ItemHelper.CreateIcon(itemBase);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    rewardText.text = itemBase.itemName + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_TOKEN:
                    // Tokens need no item object; the name comes from Token.GetTokenName with the
                    // content id.
                    itemIcon = ItemHelper.CreateIcon(CommonConst.CONTENT_TYPE_TOKEN, _rewardData.contentId, _rewardData.amount);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    rewardText.text = Token.GetTokenName(_rewardData.contentId) + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_GEM:
                    // Gem, mana and stamina pass 0 as the id, so the reward's contentId is not
                    // used; their label comes from a plain localisation key.
                    itemIcon = ItemHelper.CreateIcon(CommonConst.CONTENT_TYPE_GEM, 0, _rewardData.amount);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    rewardText.text = I18n.Instance.t("gem") + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_MANA:
                    itemIcon = ItemHelper.CreateIcon(CommonConst.CONTENT_TYPE_MANA, 0, _rewardData.amount);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    rewardText.text = I18n.Instance.t("mana") + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_STAMINA:
                    itemIcon = ItemHelper.CreateIcon(CommonConst.CONTENT_TYPE_STAMINA, 0, _rewardData.amount);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    rewardText.text = I18n.Instance.t("stamina") + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_EQUIPMENT:

                    // Equipment is built from a property dictionary. equipment_type and star are
                    // added only when they are nonzero, so a zero value leaves the key out
                    // entirely.
                    Dictionary<string, object> prop = new Dictionary<string, object>() {
                    {"equipment_id", _rewardData.contentId} };
                    if (_rewardData.equipmentType != 0)
                    {
                        prop.Add("equipment_type", _rewardData.equipmentType);
                    }
                    if (_rewardData.star != 0)
                    {
                        prop.Add("star", _rewardData.star);
                    }

                    var equipment = Equipment.Create(prop);

                    var equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON);
                    // The simple equipment icon is resized to 100 by 100.
                    equipmentIcon.ChangeSize(new Vector2(100f, 100f));
                    equipmentIcon.transform.SetParent(iconEmitter.transform, false);
                    // The name is read from the "equipment" localisation file with key "name_"
                    // plus the id; id 42 gives "name_42".
                    rewardText.text = I18n.Instance.t("name_" + _rewardData.contentId.ToString(), "equipment") + " x " + _rewardData.amount;
                    break;
                case CommonConst.CONTENT_TYPE_CHARACTER:
                    // The plain icon is used unless star is nonzero; in that case the star is also
                    // passed to Character.Create and the star variant of the icon is chosen.
                    CharacterRawIcon.DefineParts expression = CharacterRawIcon.DefineParts.SIMPLE_ICON;

                    Dictionary<string, object> prop1 = new Dictionary<string, object>() {
                     {"character_id", _rewardData.contentId} };
                    if (_rewardData.star != 0)
                    {
                        prop1.Add("star", _rewardData.star);
                        expression = CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON;
                    }
                    var character = Character.Create(prop1);

                    var characterIcon = CharacterHelper.CreateIcon(character, expression);
                    characterIcon.transform.SetParent(iconEmitter.transform, false);
                    // The character label carries no amount.
                    rewardText.text = character.characterName;
                    break;
                case CommonConst.CONTENT_TYPE_PLAYER_EXP:
                    // The experience icon comes from Resources instead of an asset bundle.
                    var exPrefab = Resources.Load<GameObject>("UI/Common/ExpIcon");
                    GameObject exp = Instantiate<GameObject>(exPrefab);
                    AchievementExpIcon expIcon = exp.GetComponent<AchievementExpIcon>();
                    // The icon is initialised and parented only when the component exists; the
                    // label below is set either way.
                    if (expIcon != null)
                    {
                        expIcon.Initialize(_rewardData.amount, AchievementExpIcon.DefineParts.NONE);
                        expIcon.transform.SetParent(iconEmitter.transform, false);
                    }
                    // The text and the amount are separated by three spaces with no "x"; an amount
                    // of 500 gives "<exp>   500".
                    rewardText.text = I18n.Instance.t("exp") + "   " + _rewardData.amount.ToString();
                    break;
                case CommonConst.CONTENT_TYPE_SELECT_TICKET:
                    // Select tickets use the frame variant of the icon; their name comes from the
                    // "item" file with key "select_ticket_" plus the id.
                    itemIcon = ItemHelper.CreateIcon(CommonConst.CONTENT_TYPE_SELECT_TICKET, _rewardData.contentId, _rewardData.amount, ItemIcon.DefineParts.FRAME, false, null);
                    itemIcon.transform.SetParent(iconEmitter.transform, false);
                    string item_name = I18n.Instance.t("select_ticket_" + _rewardData.contentId.ToString(), "item");
                    rewardText.text = item_name + " x " + _rewardData.amount;
                    break;
            }
        }
        #endregion // public methods
    }
}
