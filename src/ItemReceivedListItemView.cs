/*
 * Fills one row of a received-items list from a ReceivedItem. The row's old icons are destroyed,
 * then a switch on the content type builds the matching icon under iconEmitter and writes its
 * display name. Character, equipment and exp rows use their own icon types, while the other
 * handled types go through ItemHelper with the FRAME part.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace Saga
{
public class ItemReceivedListItemView : MonoBehaviour
{ 
     /// <summary>
     /// Parent for the generated icon; each Initialize clears its children first.
     /// </summary>
     [SerializeField] private GameObject iconEmitter;
     [SerializeField] private Text itemName;

    public void Initialize(ReceivedItem _data)
    {
        //数テキストとアイテムアイコンの表示

        //すでに存在していたアイコンを破棄
        foreach (Transform child in iconEmitter.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children still exist while
            // the new icon is added.
            GameObject.Destroy(child.gameObject);
        }
        ItemIcon itemIcon = null;


        // A content type not listed here creates no icon and leaves the previous name text in
        // place.
        switch (_data.ContentType)
        {

            //キャラクター
            case 4:
                // Builds a Character from a dictionary holding only its id and star, enough to
                // show the icon and name.
                var subWindowCharacterData = Character.Create(new Dictionary<string, object>(){
                    {"character_id", _data.ContentId},
                    {"star", _data.ContentStar}});

                var characterIcon = CharacterHelper.CreateIcon(subWindowCharacterData, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
                characterIcon.transform.SetParent(iconEmitter.transform, false);
                itemName.text = subWindowCharacterData.characterName;
                break;


            //装備
            case 8:        
                var equipmentData = Equipment.Create(new Dictionary<string, object>(){
                    {"equipment_id", _data.ContentId},
                    {"star", _data.ContentStar}}, null);
                
                // Equipment icons open a popup and are resized to 100 by 100.
                var equipIcon = EquipmentHelper.CreateIcon(equipmentData, EquipmentIcon.DefineParts.SIMPLE_ICON, _isPopup: true);
                equipIcon.ChangeSize(new Vector2(100, 100));
                equipIcon.transform.SetParent(iconEmitter.transform, false);
                itemName.text = equipIcon.data.itemName;
                break;


            //アイテム(オーブ、レアキーも含む)
            case 3:
                var item = Item.Create(_data.ContentId, _data.ContentAmount);
                // Passing false turns off the click popup; ItemIcon still takes its consumable
                // path if the id falls in that category.
                itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, false);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                //名前は現在アイテム一つずつ得られても１行増える仕様を利用して、１行ずつ表示
                if (_data.ContentAmount > 1)
                {
                    // For an amount of 3 the name reads "Name x 3"; an amount of 1 shows the bare
                    // name.
                    itemName.text = item.itemName + " x " + _data.ContentAmount;
                }
                else
                {
                    itemName.text = item.itemName;
                }
                
                break;
            case 5:
                itemIcon = ItemHelper.CreateIcon(5,_data.ContentId, _data.ContentAmount, ItemIcon.DefineParts.FRAME);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                // Unlike items, the amount suffix is added even when the amount is 1.
                itemName.text = Token.GetTokenName(_data.ContentId) + " x " + _data.ContentAmount;
                break;

            case 2:
                // These amount-only types pass content id 0, and the name is a localized key
                // followed by the amount.
                itemIcon = ItemHelper.CreateIcon(2,0, _data.ContentAmount, ItemIcon.DefineParts.FRAME);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                itemName.text = I18n.Instance.t("gem")+ " x " + _data.ContentAmount;
               break;

            case 1:
                itemIcon = ItemHelper.CreateIcon(1, 0, _data.ContentAmount, ItemIcon.DefineParts.FRAME);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                itemName.text = I18n.Instance.t("mana")+ " x " + _data.ContentAmount;
                break;

            case 6:
                itemIcon = ItemHelper.CreateIcon(6,0, _data.ContentAmount, ItemIcon.DefineParts.FRAME);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                itemName.text = I18n.Instance.t("stamina")+ " x " + _data.ContentAmount;
                break;

            case 7:
                // The exp icon is instantiated from a Resources prefab and parented only if it
                // carries an AchievementExpIcon.
                var expPrefab = Resources.Load<GameObject>("UI/Common/ExpIcon");
                var maxIcon = GameObject.Instantiate(expPrefab);
                var icon = maxIcon.GetComponent<AchievementExpIcon>();
                if (icon != null)
                {
                    icon.Initialize(_data.ContentAmount, AchievementExpIcon.DefineParts.FRAME);
                    icon.transform.SetParent(iconEmitter.transform, false);
                }
                itemName.text = I18n.Instance.t("exp")+ " x " + _data.ContentAmount;

                break;

            case 9:
                itemIcon = ItemHelper.CreateIcon(9,_data.ContentId, _data.ContentAmount, ItemIcon.DefineParts.FRAME);
                itemIcon.transform.SetParent(iconEmitter.transform, false);
                // The ticket name comes from select_ticket_<id> in the item table and has no
                // amount suffix.
                itemName.text = I18n.Instance.t("select_ticket_" + _data.ContentId, "item");
                break;
        }
    }

}

}
