/*
 * Builds two choice lists for one target cell from the main object's edit data: unplaced members
 * and owned walls. Choosing an entry hides the popup and passes the main object a new object
 * record for the stored cell id. That record is either a member with their role or a wall at full
 * hp. Every button is cloned from an inactive template.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 自陣マップの空きマスに置くメンバーか壁を選ぶ。
	/// 置いた数は開く前に GuildBattleMain.BakeMapEditData で数え直してある。
	/// </summary>
	public class GuildBattleMapEditPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleMapEdit";

		private GuildBattleMain main;
		private int cellId;

		public static GuildBattleMapEditPopup Show(Transform _parent, GuildBattleMain _main, int _cellId)
		{
			GuildBattleMapEditPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleMapEditPopup>();
			}, false) as GuildBattleMapEditPopup;
			popup.SetContents(_main, _cellId);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(GuildBattleMain _main, int _cellId)
		{
			main = _main;
			cellId = _cellId;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			var editData = main.mapEditData;

			// まだ置いていないメンバー
			var memberContent = obj.transform.Find("MemberContent");
			var memberTemplate = obj.transform.Find("MemberTemplate").gameObject;
			memberTemplate.SetActive(false);
			foreach (var member in editData.memberDatas)
			{
				// Members with a non-zero placedCellId are already on the map and are left out of
				// the list.
				if (member.placedCellId != 0)
				{
					continue;
				}
				var memberData = member;
				var item = CreateItem(memberTemplate, memberContent, memberData.player.name);
				item.onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					Hide();
					main.PutMapObject(new GuildBattleMapObjectData(cellId, new GuildBattleMapObjectData.PlayerData(memberData.player, memberData.role)));
				});
			}

			// 残っていて、種類ごとの上限にも達していない壁
			var wallContent = obj.transform.Find("WallContent");
			var wallTemplate = obj.transform.Find("WallTemplate").gameObject;
			wallTemplate.SetActive(false);
			foreach (var wall in editData.wallEditDatas)
			{
				var wallData = wall;
				var categoryLimit = editData.wallCategoryLimitData.Find(_limit => _limit.category == wallData.category);
				// A category with no limit entry is never full. With limit 3 and 3 already placed,
				// every wall of that category is blocked.
				bool isCategoryFull = categoryLimit != null && categoryLimit.placedAmount >= categoryLimit.limit;
				// Rest can be zero or negative. The wall still gets a button showing that count,
				// but the button is disabled.
				int rest = wallData.amount - wallData.placedAmount;
				var item = CreateItem(wallTemplate, wallContent, I18n.Instance.t("guild_battle_wall_name_" + wallData.wallId) + " x" + rest);
				item.interactable = rest > 0 && !isCategoryFull;
				item.onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					Hide();
					// hpMax serves as both the current and the maximum hp of the new wall.
					main.PutMapObject(new GuildBattleMapObjectData(cellId, new GuildBattleMapObjectData.WallData(wallData.wallId, wallData.category), wallData.hpMax));
				});
			}
		}

		private Button CreateItem(GameObject _template, Transform _content, string _text)
		{
			var item = UnityEngine.Object.Instantiate(_template);
			item.transform.SetParent(_content, false);
			item.SetActive(true);
			item.GetComponentInChildren<Text>().text = _text;
			return item.GetComponent<Button>();
		}
	}
}
