/*
 * Confirms buying stamina with gems. After Create, SetContents must be called with the shop: it
 * keeps the shop and the current player, then builds either the purchase prompt or, when the
 * stamina limit check holds, a limit notice that offers a jump to the quest map. The purchase
 * prompt runs a once-a-second coroutine that shows the time to the next recovery and raises the
 * local stamina as recoveries pass. Buying checks the gem count first, then asks the shop to
 * charge and waits on its waiting flag before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class ConfirmStaminaChargePopup : Popup
	{
		private StaminaShop staminaShop;

		private Player player;

		public ConfirmStaminaChargePopup()
		{
		}

		public static ConfirmStaminaChargePopup Create()
		{
			ConfirmStaminaChargePopup confirmPopup = Popup.Create(600f, 450f, (GameObject _gameObject) => _gameObject.AddComponent<ConfirmStaminaChargePopup>()) as ConfirmStaminaChargePopup;
			return confirmPopup;
		}

		public void SetContents(StaminaShop _staminaShop)
		{
			staminaShop = _staminaShop;
			// The player is cached here and read later by ChargeStamina for the gem check.
			player = GameManager.GetPlayer();
			if (LimitChecker.IsStaminaLimit())
			{
				SetContentChargeLimit();
				return;
			}
			SetContentChargeStamina();
		}

		private void SetContentChargeStamina()
		{
			GameObject contentObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ConfirmStaminaCharge"));
			contentObject.transform.SetParent(contents.transform, false);
			// The recover amount fills the first placeholder of the localized buy prompt, and the
			// price goes to the cost label.
			contentObject.transform.Find("TextBody").GetComponent<Text>().text = string.Format(I18n.Instance.t("confirm_buy_stamina", string.Empty), staminaShop.recoverStaminaNum);
			contentObject.transform.Find("Consumed/Text").GetComponent<Text>().text = staminaShop.price.ToString();
            // The coroutine runs on this popup's object, so it stops when that object is destroyed
            // or deactivated.
            StartCoroutine(UpdateStaminaStatusText(contentObject));

			contentObject.transform.Find("ButtonCancel").GetComponent<Button>().onClick.AddListener(delegate()
		    {
				Hide();
				SoundPlayer.Instance.PlayButtonCancel();
		    });

			contentObject.transform.Find("ButtonBuy").GetComponent<Button>().onClick.AddListener(delegate()
			{
				ChargeStamina();
				SoundPlayer.Instance.PlayButtonOK();
			});
		}

		// スタミナ回復時間表示
        private IEnumerator UpdateStaminaStatusText(GameObject content)
        {
			Text textAdditional = content.transform.Find("TextAdditional").GetComponent<Text>();
			// Starts at the full interval. The value computed below is always smaller than the
			// interval, so on the first pass only an already passed end time counts as a recovery.
			int remainTime = GameManager.GetPlayer().staminaRecoverInterval;
			while (GameManager.GetPlayer().stamina < GameManager.GetPlayer().staminaMax)
			{
				// Seconds to the next single recovery: whole seconds left until
				// staminaRecoverEndTime, modulo the interval, floored at zero. With 650 s left at
				// interval 300, this gives 50.
				int currentRemainTime = Math.Max(0, (int)Math.Ceiling((GameManager.GetPlayer().staminaRecoverEndTime - TimeUtil.UtcNow).TotalSeconds) % GameManager.GetPlayer().staminaRecoverInterval);
				// When the value jumps up, or the end time has passed, one recovery has passed.
				// Local stamina is then set from the time left: 650 s at interval 300 means
				// ceil(650/300)=3 points missing, so stamina becomes max-3.
				if (currentRemainTime > remainTime || (GameManager.GetPlayer().staminaRecoverEndTime - TimeUtil.UtcNow).TotalSeconds <= 0)
				{
					int remainRecoverCount = Math.Max(0, (int)Math.Ceiling((float)Math.Ceiling((GameManager.GetPlayer().staminaRecoverEndTime - TimeUtil.UtcNow).TotalSeconds) / GameManager.GetPlayer().staminaRecoverInterval));
					GameManager.GetPlayer().SetStamina(GameManager.GetPlayer().staminaMax - remainRecoverCount);
				}
				remainTime = currentRemainTime;
				string remainTimeString = string.Format("{0:D2}", remainTime / 60) + ":" + string.Format("{0:D2}", remainTime % 60);
				textAdditional.text = string.Format(I18n.Instance.t("until_stamina_recovery", string.Empty), remainTimeString);
				// The loop ends once stamina reaches max. For example, after the end time passes,
				// remainRecoverCount is 0 and stamina is set to max.
				yield return new WaitForSeconds(1);
			}
            
            textAdditional.text = I18n.Instance.t("stamina_is_full", string.Empty);
		}

		private void SetContentChargeLimit()
		{
			GameObject contentObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ConfirmStaminaChargeLimit"));
			contentObject.transform.SetParent(contents.transform, false);
			contentObject.transform.Find("Buttons/ButtonOK").GetComponent<Button>().onClick.AddListener(delegate()
			{
				Hide();
				SoundPlayer.Instance.PlayButtonCancel();
			});
			contentObject.transform.Find("Buttons/ButtonQuest").GetComponent<Button>().onClick.AddListener(delegate()
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP, null);
				SoundPlayer.Instance.PlayButtonOK();
			});
			bool isActiveQuestButton = false;

            contentObject.transform.Find("TextBody").GetComponent<Text>().text = I18n.Instance.t("confirm_limit_stamina", string.Empty);
            contentObject.transform.Find("TextAdditional").GetComponent<Text>().text = I18n.Instance.t("confirm_limit_stamina_detail", string.Empty);
            isActiveQuestButton = true;
			contentObject.transform.Find("Buttons/ButtonQuest").gameObject.SetActive(isActiveQuestButton);
		}

		private void ChargeStamina()
		{
			// When gems are short, a gem recommendation popup opens under this popup's parent and
			// this popup stays open with no purchase made.
			if (this.player.gem < staminaShop.price)
			{
				RecommendPopup popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GEM, null);
				popup.SetTransformParent(base.transform.parent);
				return;
			}
			StartCoroutine(ChargeStaminaProgress());
		}

		private IEnumerator ChargeStaminaProgress()
		{
			// The loading overlay stays up while the shop's waiting flag is polled once per frame.
			// The popup closes and the overlay hides only after the flag clears.
			LoadingManager.Instance.ShowLoading(1f);
			staminaShop.ChargeStamina();
			while (staminaShop.waiting)
			{
				yield return null;
			}
			Hide();
			LoadingManager.Instance.HideLoading();
			yield break;
		}
	}
}
