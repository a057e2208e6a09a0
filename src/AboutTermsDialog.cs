/*
 * Shows a modal dialog asking the user to agree or not agree to the terms, with a button that
 * opens the full terms in a separate popup. Show creates the dialog through the inherited Create
 * and passes its GameObject to SetContents. SetContents fills the localized text, moves and spaces
 * the answer buttons, and wires the terms button to hide this dialog while the popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
	public class AboutTermsDialog : ModalDialog
	{
		const string TEXT_FILE_NAME = "start";
		static AddComponentDelegate addComponentCallback = delegate(GameObject _gameObject) {
			return _gameObject.AddComponent<AboutTermsDialog>();
		};
		
		public AboutTermsDialog(){}
		
		public static AboutTermsDialog Show(
			System.Action<System.Object , MessageBoxConst.MsgBoxResult> _resultCallback = null
			,bool newAccount = true
		)
		{
			var dlg = Create(
				null,
				_resultCallback,
				800,
				600,
				MessageBoxConst.MsgBoxButton.AGREE_NOTAGREE,
				addComponentCallback
			) as AboutTermsDialog;
			
			dlg.SetContents(dlg.gameObject, newAccount);

			return dlg;
		}

		private void SetContents( GameObject _dialog , bool newAccount = true )
		{
			GameObject inner = GameObject.Instantiate(Resources.Load<GameObject>("UI/Dialogs/AboutTerms")) as GameObject;
			inner.transform.SetParent(contents.transform, false);

			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_NAME);

			// For example, newAccount true picks confirm_about_terms and false picks update_terms;
			// Show defaults to true.
			string key = newAccount ? "confirm_about_terms" : "update_terms";
			inner.transform.Find("TextTerms").GetComponent<StyledText>().text = I18n.Instance.t(key, TEXT_FILE_NAME);
			inner.transform.Find("TermsButton/Text").GetComponent<StyledText>().text = I18n.Instance.t("terms", TEXT_FILE_NAME);

			var buttons = _dialog.transform.Find("ModalDialog/Buttons");
			// Each layout change is skipped quietly when the Buttons child, its RectTransform or
			// its GridLayoutGroup is missing.
			if( buttons != null )
			{
				var rt = buttons.GetComponent<RectTransform>();
				if( rt != null )
				{
					rt.anchoredPosition = new Vector2( 0f , 40f);
				}
				
				var grid = buttons.GetComponent<GridLayoutGroup>();
				if( grid != null )
				{
					grid.spacing = new Vector2( 40f , 0f);
				}
			}
			
			var termsButton = inner.transform.Find("TermsButton").GetComponent<Button>();
			if(termsButton)
			{
				termsButton.onClick.AddListener(() => 
				{
					SoundPlayer.Instance.PlayButtonOK();
					var informationPopup = InformationPopup.Show(980f,660f);
					
					// When no popup is returned, the handler stops here and this dialog stays
					// visible.
					if (informationPopup == null)
					{
						return;
					}
					
					informationPopup.LoadRequestTerms();
					
					// to activate dialog when closed.
					informationPopup.SetCloseCallback(() =>
						{
							_dialog.SetActive(true);
						}
					);
					
					_dialog.SetActive(false);
				});
			}
		}
	}
}
