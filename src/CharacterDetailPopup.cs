/*
 * Shows a 1100x640 character detail popup with profile, ability and equipment tabs. Show creates
 * the window, starts SetContents and then stores the callback. SetContents loads the layout from
 * an asset bundle, initializes the three tab views and Toggles, and opens on the profile tab.
 * Toggle events go through ChangeDetailTabContents, which shows one view, hides the other two and
 * records currentTab. Hide disposes the profile view, invokes the result callback and then hides
 * the base popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

namespace Saga {
public class CharacterDetailPopup : Popup {
	// キャラクター詳細タブ種別
	public enum CharacterDetailTabId {
		PROFILE,	//プロフィール
		ABILITY,	//戦闘力
		EQUIPMENT,	//装備
	}

	//　プロフィールタブのUIVIEW/View
	private CharacterProfileUIView profileView;

	// 戦闘力タブのUIVIEW/View
	private CharacterAbilityUIView abilityView;

	// 装備タブのUIVIEW/View
	private CharacterEquipmentUIView equipmentView;

	//　タブ１
	private Toggle profileTab;

	// タブ２
	private Toggle abilityTab;

	// タブ３
	private Toggle equipmentTab;

	// 全タブ
	private Dictionary<CharacterDetailTabId, Toggle> tabs = new Dictionary<CharacterDetailTabId, Toggle>();

	// 現在のタブ
	private CharacterDetailTabId currentTab;

	/// <summary>
	/// Checked for existence before it is loaded from the asset bundle.
	/// </summary>
	private string popupAsseetPath = "Additional/UI/Characters/CharacterDetail";

	private System.Action resultCallback;

	// Create Popup Window
	//
	// @param _character				: キャラクター情報
	// @param _parent					: Popupウィンドウの親Object
	// @param _resultCallback			: 結果メッセージコールバック関数
	public static CharacterDetailPopup Show(Character _character, Transform _parent, System.Action _resultCallback = null, bool _isHiddenEquipmentTab = false, bool _isCharacter3d = true, bool _isHiddenLevel = false, int _presetSlotNum = 0) {
		// サイズは、ユーザプロフィールに合わせている。
		CharacterDetailPopup popup = Popup.Create(1100, 640, (_gameObject) => { return _gameObject.AddComponent<CharacterDetailPopup>(); }, false) as CharacterDetailPopup;
		popup.SetContents(_character, _isHiddenEquipmentTab, _isCharacter3d, _isHiddenLevel, _presetSlotNum);
		// Assigned after SetContents. If the asset is missing, SetContents calls Hide before this
		// assignment, so the callback is not invoked in that case.
		popup.resultCallback = _resultCallback;
		popup.transform.SetParent(_parent, false);
		return popup;
	}

	// ウィンドウの中に描画する Contentsの設定を行う。
	private void SetContents(Character _character, bool _isHiddenEquipmentTab, bool _isCharacter3d = true, bool _isHiddenLevel = false, int _presetSlotNum = 0) {
		// アセットが見つからなければ終了
		if (!Singleton<ResourceManager>.Instance.IsExist(popupAsseetPath)) {
			// A missing layout asset closes the popup at once.
			Hide();
			return;
		}

		Singleton<ResourceManager>.Instance.GetAssetBundle(popupAsseetPath, AssetType.COMMON, true, (UnityEngine.Object bundle) => {
			GameObject go = GameObject.Instantiate<GameObject>(bundle as GameObject);

			// 削除されている場合は削除してからreturn
			if (this.contents == null) {
				if(go != null) {
					GameObject.DestroyImmediate(go);
				}
				return;
			}
			if(go == null) {
				return;
			}
			go.transform.SetParent(this.contents.transform, false);

			// プロフィール
			profileView = go.transform.Find("CharacterProfileUIView").GetComponent<CharacterProfileUIView>();
			// A missing view or a failed profile Initialize destroys the whole instance and
			// returns before any tab is wired.
			if (profileView == null) {
				if(go != null) {
					GameObject.DestroyImmediate(go);
				}
				return;
			}
			if (!profileView.Initialize(_character, _isCharacter3d, _isHiddenLevel)) {
				if(go != null) {
					GameObject.DestroyImmediate(go);
				}
				return;
			}

			//　戦闘力
			abilityView = go.transform.Find("CharacterAbilityUIView").GetComponent<CharacterAbilityUIView>();
			if (abilityView == null) {
				if(go != null) {
					GameObject.DestroyImmediate(go);
				}
				return;
			}
			abilityView.Initialize(_character);

			// 装備
			equipmentView = go.transform.Find("CharacterEquipmentUIView").GetComponent<CharacterEquipmentUIView>();
			if(equipmentView == null) {
				if(go != null) {
					GameObject.DestroyImmediate(go);
				}
				return;
			}
			equipmentView.Initialize(_character, this.gameObject);
			// プリセットセット
			if (_presetSlotNum != 0) {
				Dictionary<int, string> presets = GameManager.Instance.equipmentPresetHolder.GetPresets();
				string presetName = string.Empty;
				if(presets.ContainsKey(_presetSlotNum)) {
					presetName = presets[_presetSlotNum];
				}
				if (presetName == string.Empty) {
					presetName = string.Format(I18n.Instance.t("default_preset_name"), _presetSlotNum.ToString());
				}
				equipmentView.SetPreset(_presetSlotNum, presetName);
			}

			// タブの初期化
			profileTab = go.transform.Find("TabContainer/ProfileTab").GetComponent<Toggle>();
			abilityTab = go.transform.Find("TabContainer/AbilityTab").GetComponent<Toggle>();
			equipmentTab = go.transform.Find("TabContainer/EquipmentTab").GetComponent<Toggle>();
			// A hidden equipment tab still gets its listener and its entry in tabs.
			if(_isHiddenEquipmentTab) {
				equipmentTab.gameObject.SetActive(false);
			}

			profileTab.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(OnValueChangedProfileTab));
			abilityTab.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(OnValueChangedAbilityTab));
			equipmentTab.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(OnValueChangedEquipmentTab));

			// タブ追加
			tabs.Add(CharacterDetailTabId.PROFILE, profileTab);
			tabs.Add(CharacterDetailTabId.ABILITY, abilityTab);
			tabs.Add(CharacterDetailTabId.EQUIPMENT, equipmentTab);

			// 初期設定
			profileTab.isOn = true;
			abilityTab.isOn = false;
			equipmentTab.isOn = false;

			// キャラクタープロフィールのタブ表示
			ChangeCharacterProfileTab(true);
		}, false);
	}

	//プロフィールのタブ
	private void OnValueChangedProfileTab(bool _toggle) {
		// Only the toggle turning on acts; the matching off event from the previous tab is
		// ignored.
		if (_toggle) {
			ChangeDetailTabContents(CharacterDetailTabId.PROFILE);
			SoundPlayer.Instance.PlayButtonOK();
		}
	}

	//戦闘力のタブ
	private void OnValueChangedAbilityTab(bool _toggle) {
		if (_toggle) {
			ChangeDetailTabContents(CharacterDetailTabId.ABILITY);
			SoundPlayer.Instance.PlayButtonOK();
		}
	}

	//装備のタブ
	private void OnValueChangedEquipmentTab(bool _toggle) {
		if (_toggle) {
			ChangeDetailTabContents(CharacterDetailTabId.EQUIPMENT);
			SoundPlayer.Instance.PlayButtonOK();
		}
	}

	// プロフィールの表示
	private void ChangeCharacterProfileTab(bool _isChange) {
		// False when the chosen tab is already current, in which case no view is toggled.
		if (_isChange) {
			profileView.gameObject.SetActive(_isChange);
			abilityView.gameObject.SetActive(!_isChange);
			equipmentView.gameObject.SetActive(!_isChange);
		}
	}

	// 戦闘力の表示
	private void ChangeCharacterAbilityTab(bool _isChange) {
		if (_isChange) {
			abilityView.gameObject.SetActive(_isChange);
			profileView.gameObject.SetActive(!_isChange);
			equipmentView.gameObject.SetActive(!_isChange);
		}
	}

	// 装備の表示
	private void ChangeCharacterEquipmentTab(bool _isChange) {
		if (_isChange) {
			equipmentView.gameObject.SetActive(_isChange);
			abilityView.gameObject.SetActive(!_isChange);
			profileView.gameObject.SetActive(!_isChange);
		}
	}

	/// <summary>
	/// タブ変更
	/// </summary>
	/// <param name="_tabId">タブ変更先のタブID</param>
	private void ChangeDetailTabContents(CharacterDetailTabId _tabId) {
		// currentTab defaults to PROFILE, the first enum value, so choosing profile first counts
		// as no change.
		bool isChange = currentTab != _tabId;

		switch (_tabId) {
			// キャラクタープロフィール
			case CharacterDetailTabId.PROFILE: {
				ChangeCharacterProfileTab(isChange);
			} break;
			// 戦闘力
			case CharacterDetailTabId.ABILITY: {
				ChangeCharacterAbilityTab(isChange);
			} break;
			// 装備
			case CharacterDetailTabId.EQUIPMENT: {
				ChangeCharacterEquipmentTab(isChange);
			} break;
		}

		currentTab = _tabId;

		ChangeDetailTabGroup(currentTab);
	}

	/// <summary>
	/// タブグループ変更
	/// </summary>
	/// <param name="_tabId">タブグループのタブ種別.</param>
	private void ChangeDetailTabGroup(CharacterDetailTabId _tabId) {
		foreach (KeyValuePair<CharacterDetailTabId, Toggle> pair in tabs) {
			if (pair.Key == _tabId) {
				continue;
			}
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	public override void Hide() {
		// 3Dキャラ削除
		if(profileView != null) {
			// Only the profile view is disposed here.
			profileView.Dispose();
		}

		// 呼び出し元に通知
		if (resultCallback != null) {
			// The callback runs before the base popup hides.
			resultCallback();
		}

		base.Hide();
	}
}

} // namespace Saga
