/*
 * Shows one wall's name, icon and HP with a bar, and optionally a remove button. Show creates the
 * popup, fills it from the map object's wall id and total HP, and parents it. Pressing remove
 * closes the popup and then runs the action that was passed in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 壁の詳細 (名前・耐久値)。外す処理を渡されたときだけ「外す」ボタンを出す。
	/// </summary>
	public class GuildBattleWallDetailPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleWallDetail";

		private Action removeAction;

		public static GuildBattleWallDetailPopup Show(Transform _parent, GuildBattleMapObjectData _objectData, Action _removeAction = null)
		{
			GuildBattleWallDetailPopup popup = Popup.Create(650f, 400f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleWallDetailPopup>();
			}, false) as GuildBattleWallDetailPopup;
			popup.SetContents(_objectData, _removeAction);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(GuildBattleMapObjectData _objectData, Action _removeAction)
		{
			removeAction = _removeAction;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);

			int wallId = _objectData.wall.wallId;
			obj.transform.Find("TextWallName").GetComponent<Text>().text = I18n.Instance.t("guild_battle_wall_name_" + wallId);

			var icon = GuildBattleWallIcon.Create();
			icon.transform.SetParent(obj.transform.Find("Icon"), false);
			icon.StretchParentRect();
			icon.SetSourceImage(wallId, _objectData.hpTotal, _objectData.hpMaxTotal);

			var hpBar = obj.transform.Find("HPBar").GetComponent<RectTransform>();
			// The bar is scaled from the width of the freshly instantiated prefab, so opening the
			// popup again never shrinks an already shrunk bar.
			hpBar.sizeDelta = GuildBattleUtility.GetWallHpBarSizeDelta(_objectData.hpTotal, _objectData.hpMaxTotal, hpBar.sizeDelta);
			obj.transform.Find("TextHP").GetComponent<Text>().text = GuildBattleUtility.GetWallHpText(_objectData.hpTotal, _objectData.hpMaxTotal);

			var removeButton = obj.transform.Find("ButtonRemove").GetComponent<Button>();
			// The listener is added either way, but OnRemove can only be reached while the button
			// is visible, and the button is visible only when removeAction is set.
			removeButton.gameObject.SetActive(removeAction != null);
			removeButton.onClick.AddListener(OnRemove);
		}

		private void OnRemove()
		{
			SoundPlayer.Instance.PlayButtonOK();
			Hide();
			removeAction();
		}
	}
}
