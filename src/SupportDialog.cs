/*
 * Builds a titleless 600 by 600 support menu from a prefab inside the base dialog's body, labels
 * it from the start table, and shows the player id when it is non-zero. Outside developer mode,
 * the developer button is moved under the Mask object and counts taps, turning developer mode on
 * at the 50th. In developer mode that button is deactivated and the id text is recolored. The
 * news, terms, contact and cache-clear listeners play a sound and close this dialog, each after
 * its own action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	public class SupportDialog : ModalDialog
	{
		private const string TEXT_FILE_NAME = "start";
		
		/// <summary>
		/// Counts developer-button taps for this instance only; it starts at 0 each time the dialog
		/// is shown and nothing here resets it.
		/// </summary>
		private int developerModeCounter;
		/// <summary>
		/// Set by Show before SetContents reads it; without a Mask child it stays null, and no tap
		/// counter is attached.
		/// </summary>
		private Transform mask;
		
		public static SupportDialog Show(System.Action<object, MessageBoxConst.MsgBoxResult> _resultCallback = null)
		{
			var d = ModalDialog.Create(null, _resultCallback, 600, 600, MessageBoxConst.MsgBoxButton.OK, (GameObject _gameObject) => {
				return _gameObject.AddComponent<SupportDialog>();
			}) as SupportDialog;
			// Must come before SetContents, which reads mask.
			d.mask = d.gameObject.transform.Find("Mask");
			d.SetContents();
			
			return d;
		}
		
		private void SetContents()
		{
			GameObject content = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/Dialogs/SupportMenu"));
			content.transform.SetParent(this.contents.transform, false);
			
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_NAME);
			content.transform.Find("Tile/TextTitle").GetComponent<Text>().text = I18n.Instance.t("support_menu", TEXT_FILE_NAME);
			content.transform.Find("LabelPlayerId").GetComponent<Text>().text = I18n.Instance.t("support_player_id", TEXT_FILE_NAME);
			content.transform.Find("NewsButton/TexNews").GetComponent<Text>().text = I18n.Instance.t("news", TEXT_FILE_NAME);
			content.transform.Find("TermsOfUseButton/TextTermsOfUse").GetComponent<Text>().text = I18n.Instance.t("trems_of_use", TEXT_FILE_NAME);
			content.transform.Find("ContactButton/TexContact").GetComponent<Text>().text = I18n.Instance.t("contact", TEXT_FILE_NAME);
			content.transform.Find("CacheClearButton/TexCacheClear").GetComponent<Text>().text = I18n.Instance.t("cache_clear", TEXT_FILE_NAME);

			// A playerId of 0 leaves the prefab's text unchanged.
			var account = Account.LoadFromVolatileStorage();
			if (account.playerId != 0) {
				content.transform.Find("PlayerId/TextPlayerId").GetComponent<Text>().text = account.playerId.ToString();
			}

			if (!Authentication.IsDeveloperMode) {
				if (mask != null) {
					Transform tr = content.transform.Find("DeveloperButton");
					if (tr != null) {
						tr.SetParent(mask, false);
						Button btn = tr.GetComponent<Button>();
						if (btn) {
							btn.onClick.AddListener(()=>{
								++developerModeCounter;
								// The check uses >=, so every tap past the 50th applies the mode
								// and color again. The lambda reaches the id text through the
								// captured content.
								if (developerModeCounter >= 50) {
									Authentication.IsDeveloperMode = true;
									content.transform.Find("PlayerId/TextPlayerId").GetComponent<StyledText>().SetColor(StyledText.COLORS.DEVELOPER);
								}
							});
						}
					}
				}
			}
			else {
				content.transform.Find("DeveloperButton").gameObject.SetActive(false);
				content.transform.Find("PlayerId/TextPlayerId").GetComponent<StyledText>().SetColor(StyledText.COLORS.DEVELOPER);
			}

			Button btnNews = content.transform.Find("NewsButton").GetComponent<Button>();
			if (btnNews) {
				btnNews.onClick.AddListener(()=>{
					SoundPlayer.Instance.PlayButtonOK();

					// A null popup returns early and leaves this dialog open; otherwise the popup
					// starts its request and this dialog closes with OK. The terms and contact
					// listeners below work the same way.
					var notice = InformationPopup.Show(980, 660);
					if (notice == null) {
						return;
					}
					notice.LoadRequestInfo();
					this.Close(MessageBoxConst.MsgBoxResult.OK);
				});
			}
			
			Button btnTermsOfUse = content.transform.Find("TermsOfUseButton").GetComponent<Button>();
			btnTermsOfUse.transform.gameObject.SetActive(false);
			if (btnTermsOfUse) {
				btnTermsOfUse.onClick.AddListener(()=>{
					SoundPlayer.Instance.PlayButtonOK();

					var notice = InformationPopup.Show(980, 660);
					if (notice == null) {
						return;
					}
					notice.LoadRequestTerms();
					this.Close(MessageBoxConst.MsgBoxResult.OK);
				});
			}
			
			Button btnContact = content.transform.Find("ContactButton").GetComponent<Button>();
			btnContact.transform.gameObject.SetActive(false);
			if (btnContact) {
				btnContact.onClick.AddListener(()=>{
					SoundPlayer.Instance.PlayButtonOK();

					var notice = InformationPopup.Show(980, 660);
					if (notice == null) {
						return;
					}
					notice.LoadRequestSupport();
					this.Close(MessageBoxConst.MsgBoxResult.OK);
				});
			}
			
			Button btnCacheClear = content.transform.Find("CacheClearButton").GetComponent<Button>();
			btnCacheClear.transform.gameObject.SetActive(false);
			if (btnCacheClear) {
				btnCacheClear.onClick.AddListener(()=>{
					SoundPlayer.Instance.PlayButtonOK();
					// No clearing happens here; the listener only reports CACHE_CLEAR to the
					// result callback.
					this.Close(MessageBoxConst.MsgBoxResult.CACHE_CLEAR);
				});
			}
		}
	}
}
