/*
 * Fills the resource confirmation panel with the message, the amount with digit grouping, an icon
 * chosen by resource type and an optional owned-amount row. It also keeps the OK and cancel
 * callbacks that the button handlers invoke. InitializeOtherItem starts an icon load for item and
 * token types, then runs the normal Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga;
using System;

namespace Saga
{
	public class ConfirmUseResourceUIView : MonoBehaviour
	{
		public enum ResourceType
		{
			NONE = 0,
			MANA = 1,
			GEM = 2,
			STAMINA = 3,
			SKILL_POINT = 4,
            ITEM = 5,
            TOKEN = 6,
		}

		[SerializeField] protected Text textConfirm;

		[SerializeField] protected Text textAmount;

        [SerializeField] protected Image imageAmount;

        [SerializeField] protected GameObject ownAmountContainer;

        [SerializeField] protected Image imageOwnAmount;

        [SerializeField] protected Text textOwnAmount;


		[SerializeField] private Sprite manaImage;

		[SerializeField] private Sprite gemImage;

		[SerializeField] private Sprite staminaImage;

		[SerializeField] private Sprite skillPointImage;


		private System.Action action;

		private System.Action cancelAction;

		public void Initialize(ResourceType _resourceType, int _num, string _text, System.Action _action, System.Action _cancelAction, int _ownNum = -1)
		{
			textConfirm.text = _text;

            // "#,0" groups digits with the current culture's separator, so 12345 shows as 12,345
            // under en-US.
            textAmount.text = _num.ToString("#,0");

			action = _action;

			cancelAction = _cancelAction;

			switch (_resourceType)
			{
			    case ResourceType.MANA:
                    imageAmount.sprite = manaImage;
				    break;
				case ResourceType.GEM:
					imageAmount.sprite = gemImage;
					break;
				case ResourceType.STAMINA:
					imageAmount.sprite = staminaImage;
					break;
				case ResourceType.SKILL_POINT:
					imageAmount.sprite = skillPointImage;
					break;
                // Item and token first get the stamina sprite, and the icon callback from
                // InitializeOtherItem may replace it.
                case ResourceType.ITEM:
                    imageAmount.sprite = staminaImage;
                    break;
                case ResourceType.TOKEN:
                    imageAmount.sprite = staminaImage;
                    break;
			    default:
                    // With no matching type the icon is hidden, but the owned row below still
                    // copies whatever sprite the image already holds.
                    imageAmount.gameObject.SetActive(false);
				    break;
			}
            
			if (_ownNum >= 0)
			{
                // The owned row shows the same sprite that the amount icon has at this moment.
                imageOwnAmount.sprite = imageAmount.sprite;
                textOwnAmount.text = string.Format(I18n.Instance.t("have_amount", string.Empty), _ownNum.ToString("#,0"));
			}
			else
			{
				ownAmountContainer.SetActive(false);
			}
		}

		public void InitializeOtherItem(ResourceType _resourceType, int _contentId, int _num, string _text, System.Action _action, System.Action _cancelAction, int _ownNum = -1)
        {
            if (_resourceType == ResourceType.ITEM ||
                _resourceType == ResourceType.TOKEN)
            {
                int itemType = (_resourceType == ResourceType.ITEM ? CommonConst.CONTENT_TYPE_ITEM : CommonConst.CONTENT_TYPE_TOKEN);
                Singleton<ResourceManager>.Instance.LoadOtherItemIcon(itemType, _contentId, (Sprite sprite) =>
                {
                    // A null sprite leaves the current icon unchanged.
                    if (sprite != null)
                    {
                        imageAmount.sprite = sprite;
                    }
                });
            }

            Initialize(_resourceType, _num, _text, _action, _cancelAction, _ownNum);
        }

		public void UpdateAmount(int _num)
		{
			// Only the amount text changes; the icon and the owned row stay as Initialize set
			// them.
			this.textAmount.text = _num.ToString("#,0");
		}

		public void UpdateConfirmText(string _text)
		{
			textConfirm.text = _text;
		}

		/// <summary>
		/// OK and cancel only invoke the stored callbacks, and closing the popup is left to whoever
		/// set them.
		/// </summary>
		public void OnOk()
		{
			if (action != null)
			{
				action();
			}
		}

		public void OnCancel()
		{
			if (cancelAction != null)
			{
				cancelAction();
			}
		}
	}
}
