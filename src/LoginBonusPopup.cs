/*
 * Shows one login-bonus reward. Show creates a 640x360 popup, and SetContents loads the
 * "UI/Popup/LoginBonusObtain" prefab, builds an icon for the reward's content type, and fills the
 * title, name and amount texts. Every close path goes through _Hide. _Hide notifies the
 * LoginBonusMain passed to Show, if there is one, via OnClickObtained, then closes the base popup.
 * The OK button closes without the cancel sound, while a close through the Hide override plays it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Saga;

namespace Saga
{
    public class LoginBonusPopup : Popup
    {
        /// <summary>
        /// LoginBonusMainのOKボタンを押した際の挙動用インスタンス
        /// </summary>
        private LoginBonusMain main;
        

        /// <summary>
        /// _main may be null. Unlike ItemReceivedPopup, the popup is not reparented here.
        /// </summary>
        public static LoginBonusPopup Show(LoginBonus.ObtainItem _obtainItem, LoginBonusMain _main)
        {
            LoginBonusPopup popup = Create(640f, 360f, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<LoginBonusPopup>();
            }) as LoginBonusPopup;
            popup.SetContents(_obtainItem, _main);
            return popup;
        }



        public void SetContents(LoginBonus.ObtainItem _obtainItem,LoginBonusMain _main)
        {
            this.main = _main;
            // The prefab must have the children ButtonOK, IconEmitter, Title, ItemName and
            // ItemAmount, since each lookup below dereferences its result.
            GameObject itemReceived = Instantiate(Resources.Load<GameObject>("UI/Popup/LoginBonusObtain")) as GameObject;
            itemReceived.transform.SetParent(this.contents.transform, false);


            Button buttonOk = itemReceived.transform.Find("ButtonOK").GetComponent<Button>();
            // Passing false skips the cancel sound, so the OK button plays only the OK sound.
            buttonOk.onClick.AddListener(() =>
            {
                SoundPlayer.Instance.PlayButtonOK();
                this._Hide(false);
            });
			
            GameObject iconEmitter = itemReceived.transform.Find("IconEmitter").gameObject;
            Text titleText = itemReceived.transform.Find("Title").GetComponent<Text>();
            Text itemNameText = itemReceived.transform.Find("ItemName").GetComponent<Text>();
            Text amountText = itemReceived.transform.Find("ItemAmount").GetComponent<Text>();
            // Stays empty for content types with no case, leaving the name text blank.
            string itemName = string.Empty;
            Transform receiveditemTransform = null;
            // Type 9 has no case here, and any type without a case leaves receiveditemTransform
            // null, so no icon is placed.
            switch (_obtainItem.ContentType)
            {
                case 4:
                    Character character = Character.Create(new Dictionary<string, object>(){
                            { "character_id", _obtainItem.ContentId },
                            { "star",_obtainItem.Star }
                        });
                    CharacterRawIcon characterIcon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
                    // Icons are created unparented here and attached under IconEmitter after the
                    // switch.
                    receiveditemTransform = characterIcon.transform;
                    itemName = character.characterName;
                    break;
                case 8:
                    Equipment equipment = Equipment.Create(new Dictionary<string, object>(){
                            { "equipment_id", _obtainItem.ContentId },
                            { "equipment_type", _obtainItem.EquipmentType },
                            { "star", _obtainItem.Star}
                        });
                    EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, true);
                    equipmentIcon.ChangeSize(new Vector2(100, 100));
                    receiveditemTransform = equipmentIcon.transform;
                    itemName = equipmentIcon.data.itemName;
                    break;
                case 1:
                    receiveditemTransform = ItemHelper.CreateIcon(1, 0, _obtainItem.ContentAmount).transform;
                    itemName = I18n.Instance.t("mana");
                    break;
                case 2:
                    receiveditemTransform = ItemHelper.CreateIcon(2, 0, _obtainItem.ContentAmount).transform;
                    itemName = I18n.Instance.t("gem");
                    break;
                case 6:
                    receiveditemTransform = ItemHelper.CreateIcon(6, 0, _obtainItem.ContentAmount).transform;
                    itemName = I18n.Instance.t("stamina");
                    break;
                case 7:
                    GameObject expItem = (GameObject)Resources.Load("UI/Common/ExpIcon");
                    GameObject obj = GameObject.Instantiate(expItem) as GameObject;
                    AchievementExpIcon achExp = obj.GetComponent<AchievementExpIcon>();
                    // Unlike the item-received view, this path does not check whether the
                    // component was found before using it.
                    achExp.Initialize(_obtainItem.ContentAmount, AchievementExpIcon.DefineParts.FRAME);
                    receiveditemTransform = achExp.transform;
                    itemName = I18n.Instance.t("player_exp");
                    break;
                case 3:
                    Item item = Item.Create(_obtainItem.ContentId, _obtainItem.ContentAmount); 
                    // Built with the FRAME parts and both flags false, a different icon setup from
                    // the AMOUNT_FRAME icon in ItemReceivedPopupUIView.
                    receiveditemTransform = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, false, false).transform;
                    itemName = item.itemName;
                    break;
                case 5:
                    receiveditemTransform = ItemHelper.CreateIcon(5, _obtainItem.ContentId, _obtainItem.ContentAmount).transform;
                    itemName = Token.GetTokenName(_obtainItem.ContentId);
                    break;
            }
            // A non-empty comment from the reward replaces the default localized title.
            if(!string.IsNullOrEmpty(_obtainItem.CommentText))
            {
                titleText.text = _obtainItem.CommentText;
            }
            else
            {
                titleText.text = I18n.Instance.t("login_bonus_reward");
            }
            
            if (receiveditemTransform != null)
            {
                // Passing false keeps the icon's local layout values under the emitter.
                receiveditemTransform.SetParent(iconEmitter.transform, false);
            }
            itemNameText.text = itemName;
            // An amount of 3 shows as "x 3".
            amountText.text = "x " + _obtainItem.ContentAmount;
        }

        /// <summary>
        /// Routes any outside close request through _Hide with the cancel sound enabled.
        /// </summary>
        public override void Hide()
        {
            this._Hide(true);
            return;
        }

        /// <summary>
        /// The order is: notify main, then play the optional sound, then close the base popup.
        /// </summary>
        private void _Hide(bool _playSE = true)
        {
            if(this.main != null)//スタンプラリーの報酬かも知れないので
            {
                this.main.OnClickObtained();
            }
            if(_playSE)
            {
                SoundPlayer.Instance.PlayButtonCancel();
            }

            base.Hide();
            return;
        }


    }
}
