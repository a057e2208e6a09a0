/*
 * Fills one achievement row. Initialize stores the data and the parent view, then picks either the
 * option-icon layout or the reward-icon layout by actionType. It starts a coroutine that loads the
 * localized description, sets the progress gauge and expiry time, shows the clear image and the
 * challenge or receive button, and wires that button's click. Receiving checks gem, stamina,
 * equipment or item caps and shows a limit popup; if no cap is hit, it hands the data to the
 * parent view's AchievedUpdateList. Challenging moves to the home scene, follows a URL scheme, or
 * opens the payment UI. Initialize must run before any click, because the handlers read
 * achievementData and uiRoot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class AchievementContentView : MonoBehaviour
	{
		[SerializeField]
		private Transform iconEmitter;
		[SerializeField]
		private Image achieveClearImage;
		[SerializeField]
		private Text rewardNumberText;
		[SerializeField]
		private StyledText description;
		[SerializeField]
		private GameObject expiredBase;
		[SerializeField]
		private Text expiredText;
		[SerializeField]
		private RectTransform achievementGuage;
		[SerializeField]
		private Text achievementValue;
		[SerializeField]
		private Text achievementTarget;
		[SerializeField]
		private Button challengeButton;
		[SerializeField]
		private Button receiveButton;
		[SerializeField]
		private Image specialLabel;
		private Transform uiRoot;
		private AchievementBaseView uiView;
		private AchievementData achievementData;
		/// <summary>
		/// Rows whose actionType is in this list use the option icon, hide the gauge and show the
		/// special label. Only type 1 is listed.
		/// </summary>
		private List<int> achiebementUsedOptionList = new List<int>
		{
			1
		};

		public virtual void Initialize(AchievementData _achievementData, AchievementBaseView _uiView)
		{
			uiView = _uiView;
			achievementData = _achievementData;
			// uiRoot becomes the parent of popups opened from this row.
			uiRoot = GameObject.Find("UIRoot").transform;
			if (uiRoot == null)
			{
				return;
			}
			// The option layout puts the description at y -96 with the gauge hidden. The other
			// layout puts it at y -60 with the gauge shown.
			if (achiebementUsedOptionList.Contains(_achievementData.actionType))
			{
				SetAwardByOption(_achievementData.actionType, _achievementData.optionId, _achievementData.rewardContentAmount);
				RectTransform descriptionRect = description.GetComponent<RectTransform>();
				if (descriptionRect != null)
				{
					descriptionRect.anchoredPosition = new Vector2(descriptionRect.anchoredPosition.x, -96f);
				}
				achievementGuage.parent.gameObject.SetActive(false);
				specialLabel.gameObject.SetActive(true);
			}
			else
			{
				SetAward(_achievementData);
				RectTransform descriptionRect = description.GetComponent<RectTransform>();
				if (descriptionRect != null)
				{
					descriptionRect.anchoredPosition = new Vector2(descriptionRect.anchoredPosition.x, -60f);
				}
				achievementGuage.parent.gameObject.SetActive(true);
				specialLabel.gameObject.SetActive(false);
			}
			// The description fills in later, because its text file may still be loading. The rest
			// of the setup does not wait for it.
			StartCoroutine(SetDescription(_achievementData));
			switch (_achievementData.achievementCategory)
			{
			// Only LIMITED rows show the expiry panel, with remaining time from expiredAt. Both
			// branches set the gauge the same way.
			case AchievementConst.AchievementCategory.LIMITED:
				SetAchievementValue(_achievementData.achievementValue, _achievementData.achievementTarget);
				expiredBase.SetActive(true);
				expiredText.text = TimeUtil.SecondsToStringTimeRemaining(_achievementData.expiredAt);
				break;
			default:
				expiredBase.SetActive(false);
				SetAchievementValue(_achievementData.achievementValue, _achievementData.achievementTarget);
				break;
			}
			ActivateClearImage(_achievementData);
			// Only the listener for the button that ActivateClearImage shows is wired: receive
			// when achieved, challenge otherwise.
			OnClickAchievementButton(_achievementData.isAchieved);
		}

		private void SetAward(AchievementData _data)
		{
			if (iconEmitter == null)
			{
				return;
			}
			if (rewardNumberText == null)
			{
				return;
			}
			// Earlier icons are removed so that reusing a row does not stack icons. Destroy takes
			// effect at the end of the frame.
			foreach (Transform item in (Transform)iconEmitter)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			int star = 1;
			// Type 4 builds a character icon, 8 an equipment icon, 7 an exp icon, and any other
			// type an item icon. A missing star (0 or less) falls back to 1.
			switch (_data.rewardContentType)
			{
			case 4:
			{
				star = _data.star;
				if (star <= 0)
				{
					star = 1;
				}
				Saga.Character rewardCharacter = Saga.Character.Create(new Dictionary<string, object>
				{
					{
						"character_id",
						_data.rewardContentId
					},
					{
						"star",
						star
					}
				});
				CharacterRawIcon characterRawIcon = CharacterHelper.CreateIcon(rewardCharacter, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
				characterRawIcon.transform.SetParent(iconEmitter.transform, false);
				break;
			}
			case 8:
			{
				star = _data.star;
				if (star <= 0)
				{
					star = 1;
				}
				int equipmentType = _data.equipmentType;
				// An equipment type of 0 or less falls back to 1, the same way star does.
				if (equipmentType <= 0)
				{
					equipmentType = 1;
				}
				Equipment equipment = Equipment.Create(new Dictionary<string, object>
				{
					{
						"equipment_id",
						_data.rewardContentId
					},
					{
						"star",
						star
					},
					{
						"equipment_type",
						equipmentType
					}
				});
				EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
				equipmentIcon.transform.SetParent(iconEmitter.transform, false);
				equipmentIcon.ChangeScale(0.7f);
				// Long press gets an empty action, so it does nothing on this row.
				equipmentIcon.SetLongPressAction(delegate
				{
				});
				equipmentIcon.SetClickAction(delegate(EquipmentIcon _icon, Equipment _equipment)
				{
					_equipment.GetInformation(_equipment.equipmentId, delegate(Equipment _equipmentData)
					{
						// The info arrives later. Unity's destroyed-object check stops the popup
						// from opening after the row is gone.
						if (this == null)
						{
							return;
						}
						if (uiRoot == null)
						{
							return;
						}
						EquipmentDetailPopup equipmentDetailPopup = EquipmentDetailPopup.Show();
						if (equipmentDetailPopup != null)
						{
							equipmentDetailPopup.SetContents(_equipmentData);
							equipmentDetailPopup.transform.SetParent(uiRoot, false);
						}
					});
					// The sound plays at the moment of the click, not when the info arrives.
					SoundPlayer.Instance.PlayButtonOK();
				});
				break;
			}
			case 7:
			{
				GameObject original = Resources.Load<GameObject>("UI/Common/ExpIcon");
				GameObject gameObject = UnityEngine.Object.Instantiate(original);
				AchievementExpIcon component = gameObject.GetComponent<AchievementExpIcon>();
				if (component != null)
				{
					component.Initialize(_data.rewardContentAmount, AchievementExpIcon.DefineParts.FRAME);
					component.transform.SetParent(iconEmitter.transform, false);
				}
				break;
			}
			default:
			{
				ItemIcon itemIcon = ItemHelper.CreateIcon(_data.rewardContentType, _data.rewardContentId, _data.rewardContentAmount, ItemIcon.DefineParts.FRAME, false);
				itemIcon.transform.SetParent(iconEmitter.transform, false);
				break;
			}
			}
			// The amount label is set for every reward type, e.g. an amount of 5 shows "×5".
			rewardNumberText.text = "×" + _data.rewardContentAmount.ToString();
		}

		private void SetAwardByOption(int _actionType, int _optionId, int _awardAmount)
		{
			if (iconEmitter == null)
			{
				return;
			}
			if (rewardNumberText == null)
			{
				return;
			}
			foreach (Transform item in (Transform)iconEmitter)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			// The loaded prefab has its own component, which builds the sprite path from the
			// action type and option id.
			GameObject original = Resources.Load<GameObject>("UI/Common/OptionIcon");
			GameObject gameObject = UnityEngine.Object.Instantiate(original);
			AchievementOptionIcon component = gameObject.GetComponent<AchievementOptionIcon>();
			if (component != null)
			{
				component.Initialize(_actionType, _optionId);
				component.transform.SetParent(iconEmitter.transform, false);
			}
			rewardNumberText.text = "×" + _awardAmount.ToString();
		}

		/// <summary>
		/// If any one of the three references is missing, nothing changes. Achieved shows receive
		/// only; not achieved with no urlScheme hides both buttons; otherwise challenge is shown
		/// with a purchase, challenge or home label.
		/// </summary>
		private void ActivateClearImage(AchievementData _data)
		{
			if (achieveClearImage == null)
			{
				return;
			}
			if (receiveButton == null)
			{
				return;
			}
			if (challengeButton == null)
			{
				return;
			}
			achieveClearImage.gameObject.SetActive(_data.isAchieved);
			if (_data.isAchieved)
			{
				challengeButton.gameObject.SetActive(false);
				receiveButton.gameObject.SetActive(true);
				return;
			}
			if (_data.urlScheme == null)
			{
				challengeButton.gameObject.SetActive(false);
				receiveButton.gameObject.SetActive(false);
				return;
			}
			Transform transform = challengeButton.transform.Find("Label");
			if (transform != null)
			{
				I18nText component = transform.GetComponent<I18nText>();
				if (component != null)
				{
					if (_data.actionType == 1)
					{
						component.text = I18n.Instance.t("purchase");
					}
					else
					{
						component.text = I18n.Instance.t("challenge");
					}
					// Unclaimed type 1 rows with option 1 or 2 and a set monthlyExpiredAt get the
					// home label. SetDescription uses the same condition for its detail text.
					if (_data.actionType == 1 && (_data.optionId == 1 || _data.optionId == 2) && !_data.isAchieved && _data.monthlyExpiredAt > 0)
					{
						component.text = I18n.Instance.t("home");
					}
				}
			}
			challengeButton.gameObject.SetActive(true);
			receiveButton.gameObject.SetActive(false);
		}

		private IEnumerator<YieldInstruction> SetDescription(AchievementData _data)
		{
			// The coroutine waits one frame at a time until the file has loaded, with no time
			// limit.
			if (!I18n.Instance.IsLoaded(_data.i18nTextFile))
			{
				I18n.Instance.Load(_data.i18nTextFile);
			}
			while (!I18n.Instance.IsLoaded(_data.i18nTextFile))
			{
				yield return null;
			}
			// The key comes from resourceId, e.g. 12 gives "achievement_description_12".
			description.text = I18n.Instance.t(string.Format("achievement_description_{0}", _data.resourceId), _data.i18nTextFile);
			if (_data.actionType == 1 && (_data.optionId == 1 || _data.optionId == 2) && !_data.isAchieved && _data.monthlyExpiredAt > 0)
			{
				description.text = I18n.Instance.t(string.Format("achievement_detail_description_{0}", _data.resourceId), _data.i18nTextFile);
			}
			yield return null;
		}

		private void SetAchievementValue(int _achievementValue, int _achievementTarget)
		{
			if (achievementValue == null)
			{
				return;
			}
			if (achievementTarget == null)
			{
				return;
			}
			if (achievementGuage == null)
			{
				return;
			}
			achievementValue.text = _achievementValue.ToString();
			achievementTarget.text = _achievementTarget.ToString();
			// The gauge scales on x by value/target, clamped to 1. For example 3/5 gives 0.6 and
			// 7/5 gives 1. A target of 0 gives Infinity, clamped to 1, or NaN when the value is
			// also 0.
			float num = 1f * (float)_achievementValue / (float)_achievementTarget;
			num = ((!(num > 1f)) ? num : 1f);
			achievementGuage.localScale = new Vector3(num, 1f, 1f);
		}

		public void OnClickAchievementButton(bool _clear)
		{
			if (_clear)
			{
				// Clearing first keeps a repeated Initialize from stacking handlers on the same
				// button.
				receiveButton.onClick.RemoveAllListeners();
				receiveButton.onClick.AddListener(delegate
				{
					ReceiveAwardCoroutine();
				});
			}
			else
			{
				challengeButton.onClick.RemoveAllListeners();
				challengeButton.onClick.AddListener(delegate
				{
					ChallengeAhchievementCoroutine();
				});
			}
		}

		private void ReceiveAwardCoroutine(int _id = 0)
		{
			// num stays 1 unless a cap is hit. Any other value means a limit popup was shown and
			// the claim is not passed on.
			int num = 1;
			switch (achievementData.rewardContentType)
			{
			case 2:
				// Gems check the amount about to be added. Stamina and equipment check only the
				// current state.
				if (LimitChecker.WillGemLimit(achievementData.rewardContentAmount))
				{
					num = 209;
					RecommendPopup recommendPopup = RecommendPopup.Show(600f, 350f);
					recommendPopup.SetContents(RecommendPopup.Type.LIMIT_GEM);
					recommendPopup.SetTransformParent(uiRoot);
				}
				break;
			case 6:
				if (LimitChecker.IsStaminaLimit())
				{
					num = 204;
					RecommendPopup recommendPopup2 = RecommendPopup.Show(600f, 350f);
					recommendPopup2.SetContents(RecommendPopup.Type.LIMIT_STAMINA);
					recommendPopup2.SetTransformParent(uiRoot);
				}
				break;
			case 8:
				if (LimitChecker.IsEquipmentLimit())
				{
					num = 218;
					RecommendPopup recommendPopup3 = RecommendPopup.Show(600f, 350f);
					recommendPopup3.SetContents(RecommendPopup.Type.LIMIT_EQUIPMENT);
					recommendPopup3.SetTransformParent(uiRoot);
				}
				break;
			case 3:
				// Items are checked only for action type 1 or option 2. An item held at 0 is never
				// blocked; 95 held plus 10 over a max of 100 is blocked.
				if (achievementData.actionType == 1 || achievementData.optionId == 2)
				{
					Item item = GameManager.Instance.itemHolder.Get(achievementData.rewardContentId);
					if (item != null && item.amount > 0 && item.amount + achievementData.rewardContentAmount > item.maxAmount)
					{
						num = 502;
						RecommendPopup recommendPopup4 = RecommendPopup.Show(600f, 350f);
						recommendPopup4.SetContents(RecommendPopup.Type.LIMIT_ITEM);
						recommendPopup4.SetTransformParent(uiRoot);
					}
				}
				break;
			}
			SoundPlayer.Instance.PlayButtonOK();
			// Only a claim that passed every cap check reaches the parent view.
			if (num == 1 && uiView != null)
			{
				uiView.AchievedUpdateList(achievementData);
			}
		}

		private void ChallengeAhchievementCoroutine()
		{
			// Unclaimed type 1 rows with a monthly expiry go to HOME. Otherwise a scheme first
			// tries the shop popup and falls back to loading a scene, and with no scheme the
			// payment UI opens. Other action types act only when they have a scheme.
			if (achievementData.actionType == 1)
			{
				if (!achievementData.isAchieved && achievementData.monthlyExpiredAt > 0)
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
				}
				else if (achievementData.urlScheme != null)
				{
					string scheme = SchemeReceiver.Instance.RemoveScheme(achievementData.urlScheme);
					if (!SchemeReceiver.Instance.ShowDiaShopPopup(scheme))
					{
						SceneManager.Instance.LoadSceneByScheme(scheme);
					}
				}
				else
				{
					PaymentManager.Instance.ShowUI(uiRoot);
				}
			}
			else if (achievementData.urlScheme != null)
			{
				string scheme2 = SchemeReceiver.Instance.RemoveScheme(achievementData.urlScheme);
				if (!SchemeReceiver.Instance.ShowDiaShopPopup(scheme2))
				{
					SceneManager.Instance.LoadSceneByScheme(scheme2);
				}
			}
			SoundPlayer.Instance.PlayButtonOK();
		}
	}
}
