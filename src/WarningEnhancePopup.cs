/*
 * Confirmation popup for enhance, evolution or sell. Show only creates the 600x450 popup;
 * SetContents must be called next to instantiate the layout, pick the message for the type and
 * wire Cancel to hide. The warning and OK methods rely on the content that SetContents creates.
 * SetOKAction runs the given action, hides the popup and plays the OK sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	public class WarningEnhancePopup : Popup
	{
		public enum TYPE
		{
			ENHANCE,
			EVOLUTION,
			SELL
		}

		protected GameObject content;

		public static new WarningEnhancePopup Show ()
		{
			WarningEnhancePopup p = Popup.Create(600, 450, delegate(GameObject _gameObject) {
				return _gameObject.AddComponent<WarningEnhancePopup>();
			}) as WarningEnhancePopup;

			return p;
		}

		public void SetContents(WarningEnhancePopup.TYPE _type)
		{
			content = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/WarningEnhance")) as GameObject;
			content.transform.SetParent(contents.transform, false);
			switch (_type) {
			case TYPE.ENHANCE:
				content.transform.Find("TextConfirm").GetComponent<Text>().text = I18n.Instance.t("confirm_enhance_material", "blacksmith");
				break;
			case TYPE.EVOLUTION:
				content.transform.Find("TextConfirm").GetComponent<Text>().text = I18n.Instance.t("confirm_evolution_material", "blacksmith");
				break;
			case TYPE.SELL:
				content.transform.Find("TextConfirm").GetComponent<Text>().text = I18n.Instance.t("confirm_sell_equipment_2", "blacksmith");
				// Only sell hides LabelConfirm.
				content.transform.Find("LabelConfirm").gameObject.SetActive(false);
				break;
			}
			content.transform.Find("CancelButton").GetComponent<Button>().onClick.AddListener(() => { 
				Hide();
				SoundPlayer.Instance.PlayButtonCancel();
			});
		}

		public void ShowWarningStar(int _num)
		{
			// The localized pattern is formatted with the number, so 5 fills its first
			// placeholder.
			content.transform.Find("Confirm/TextConfirmStar").GetComponent<Text>().text = string.Format(I18n.Instance.t("over_star", "blacksmith"), _num);
		}

		public void ShowWarningSkillLevel(int _num)
		{
			content.transform.Find("Confirm/TextConfirmSkillLevel").GetComponent<Text>().text = string.Format(I18n.Instance.t("over_skill_level", "blacksmith"), _num);
		}

		public void SetOKAction(UnityAction _action)
		{
			// Each call adds another listener, so calling it twice runs both actions on OK.
			content.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener (() => { 
				_action.Invoke();
				Hide(); 
				SoundPlayer.Instance.PlayButtonOK();
			});
		}

		public new void Hide()
		{
			base.Hide();
		}
	}
}
