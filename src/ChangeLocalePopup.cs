/*
 * Shows a fixed-size popup that lists every available locale as a button and switches the game
 * language once the player confirms. Show creates the window, and SetContents instantiates the
 * layout prefab into its contents area, then adds one button per locale code. The button for the
 * current locale shows ImgOff instead of ImgOn and gets no click handler. Every other button opens
 * an OK/Cancel message box; on OK the popup hides, the locale id is stored and applied, and the
 * START scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Matrix;

namespace Saga {
public class ChangeLocalePopup : Popup {

	// Create Popup Window
	//
	// @param _popupParent				: Popupウィンドウの親Object
	// @param _resultCallback			: 結果メッセージコールバック関数
	//									  UIからCallbackをする場合は、Call順序が重要、popup hide callback -> popup caller hide -> opup caller show
	public static ChangeLocalePopup Show(Transform _popupParent, System.Action<object, MessageBoxConst.MsgBoxResult> _resultCallback = null) {
		// サイズは、ユーザプロフィールに合わせている。
		ChangeLocalePopup popup = Popup.Create(545, 500, (_gameObject) => { return _gameObject.AddComponent<ChangeLocalePopup>(); }, "UI/PopupRoot") as ChangeLocalePopup;

		popup.SetContents(_popupParent);
		return popup;
	} // func

	// ウィンドウの中に描画する Contentsの設定を行う。
	public void SetContents(Transform _transform) {
		// ロケール変更UIプレハブ読み込み、生成
		GameObject popup = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ChangeLocalePopup"));
		// Passing false for worldPositionStays keeps the prefab's local layout relative to the
		// popup contents.
		popup.transform.SetParent(this.contents.transform, false);

		// ウインドウタイトル設定
		popup.transform.FindChild("Tile/TextTitle").GetComponent<Text>().text = I18n.Instance.t("language_change");

		// ロケールボタン生成
		GameObject localeButton = Resources.Load<GameObject>("UI/Popup/LocaleButton");
		ChangeLocalPopupUIView view = popup.transform.GetComponent<ChangeLocalPopupUIView>();
		foreach(string localeCode in I18n.AvailableLocaleCodeList) {
			// ロケールボタン生成
			GameObject go = GameObject.Instantiate(localeButton, view.localeList.transform.position, Quaternion.identity) as GameObject;

			// イベント処理追加
			if (I18n.Instance.localeCode == localeCode) {
				go.transform.FindChild("ImgOn").gameObject.SetActive(false);
				go.transform.FindChild("ImgOff").gameObject.SetActive(true);
			}
			else {
				// The id is converted once per button, so both the click handler and the nested
				// confirmation callback capture this button's locale.
				int localeId = I18n.ConvertLocaleCodeToLocaleId(localeCode);
				go.GetComponent<Button>().onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();

					// メッセージボックスを表示する。
					MessageBox.Show(
						string.Format(I18n.Instance.t("change_language_warning"), I18n.Instance.GetTextFromLocaleId(localeId)),
						null,
						(object sender, MessageBoxConst.MsgBoxResult result) => {
							// Cancel or any other result leaves the locale and the popup
							// untouched.
							if (result != MessageBoxConst.MsgBoxResult.OK) {
								return;
							}
							// The popup is hidden first. The id is then saved under locale_id
							// before SetLocale runs and the START scene is loaded.
							this.Hide();

							// ロケールIDの更新
							EncryptedPlayerPrefs.SetInt("locale_id", localeId);

							// ロケールの変更
							I18n.Instance.SetLocale(localeId);

							SoundPlayer.Instance.PlayButtonOK();

							// 言語切り替え中に表示されるテキストの更新
							LoadingManager.Instance.ChangeLoadingText();

							// シーン移動
							SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
						},
						TextAnchor.UpperCenter,
						MessageBoxConst.MsgBoxButton.OK_CANCEL
					);
				});
			}

			// テキスト設定
			StyledText text = go.transform.FindChild("Text").GetComponent<StyledText>();
			// The label key is looked up from the locale code and then translated in the currently
			// active locale.
			text.text = I18n.Instance.t(I18n.Instance.GetTextFromLocaleCode(localeCode));
			text.SetColor(StyledText.COLORS.STYLE_C);

			// The button is spawned at the list's position and then reparented without keeping its
			// world position, so the list's own layout places it.
			go.transform.SetParent(view.localeList.transform, false);
			go.SetActive(true);
		}

		// Buttonオブジェクト非表示
		localeButton.SetActive(false);
	}

} // class

} // namespace Saga
