/*
 * Shows a 900x500 sort-field picker from the EquipmentSortSetting prefab, with one Toggle per
 * caller-supplied text key. Show only creates the window. The caller must then call SetContents
 * with the current field index and keys, and subscribe to onSort, which receives the chosen index
 * before the popup hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Saga {
// 装備ソート設定ポップアップ
public class CharacterSortSettingPopup : Popup {
	private int orderFieldMax;

	public event System.Action<int> onSort;

	// Create Popup Window
	public static CharacterSortSettingPopup Show() {
		// サイズは、ユーザプロフィールに合わせている。
		CharacterSortSettingPopup popup = Popup.Create(900, 500, (_gameObject) => { return _gameObject.AddComponent<CharacterSortSettingPopup>(); }, false) as CharacterSortSettingPopup;

		return popup;
	}

	// ウィンドウの中に描画する Contentsの設定を行う。
	public void SetContents(int _orderField, List<string> _textList) {
		// Toggles at or beyond this count are hidden and get no listener.
		orderFieldMax = _textList.Count;
		// 装備ソートプレハブ読み込み、生成
		GameObject popup = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/EquipmentSortSetting"));
		popup.transform.SetParent(this.contents.transform, false);

		// Toggleリストの取得
		Transform parameter = popup.transform.FindChild("Parameter");
		Toggle[] toggles = parameter.GetComponentsInChildren<Toggle>();

		// テキスト変更
		for (int i = 0; i < toggles.Length; i++) {
			if (i < orderFieldMax) {
				//オブジェクトアクティブに
				toggles[i].gameObject.SetActive(true);
				// i18nのテキストを取得して
				I18nText[] texts = toggles[i].gameObject.GetComponentsInChildren<I18nText>();
				for (int j = 0; j < texts.Length; j++) {
					texts[j].text = I18n.Instance.t(_textList[i]);
				}
			}
			else {
				//超過分は消しておく
				toggles[i].gameObject.SetActive(false);
			}
		}

		// 前回値の表示
		toggles[_orderField.ToInt()].isOn = true;


		// リスナー登録
		for (int i = 0; i < toggles.Length; i++) { 
			if (i < orderFieldMax) {
				//ない分はスキップする
				int no = i;
				toggles[i].onValueChanged.AddListener((bool _changed) => {
					ChangeField(no, _changed);
				});
			}
		}
	}

	// フィールド変更
	private void ChangeField(int _orderField, bool _onClick) {
		// Ignores off events and any index beyond the label count.
		if (_onClick && orderFieldMax > _orderField) {
			OnSort(_orderField);
		}
	}

	// ソート
	private void OnSort(int _orderField) {
		if (onSort != null) {
			onSort(_orderField);
		}
		// Subscribers receive the index before the popup hides.
		this.Hide();
		
		SoundPlayer.Instance.PlayButtonOK();
	}
} // class

} // namespace Saga
