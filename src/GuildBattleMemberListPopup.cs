/*
 * Lists the given members in rows cloned from an inactive template, showing name, level, role and
 * the cell each one is placed on. Tapping a row opens that member's guild battle party in a popup
 * under this popup's parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 自ギルドのメンバーと、自陣マップのどこに置かれているか。タップでそのメンバーの防衛パーティを見る。
	/// </summary>
	public class GuildBattleMemberListPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleMemberList";

		public static GuildBattleMemberListPopup Show(Transform _parent, List<GuildBattleMapEditData.MemberData> _members, bool _isRivalMap)
		{
			GuildBattleMemberListPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleMemberListPopup>();
			}, false) as GuildBattleMemberListPopup;
			popup.SetContents(_members, _isRivalMap);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(List<GuildBattleMapEditData.MemberData> _members, bool _isRivalMap)
		{
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			var content = obj.transform.Find("Content");
			var template = obj.transform.Find("Template").gameObject;
			template.SetActive(false);
			foreach (var member in _members)
			{
				var memberData = member;
				var row = UnityEngine.Object.Instantiate(template);
				row.transform.SetParent(content, false);
				row.SetActive(true);
				row.transform.Find("TextName").GetComponent<Text>().text = memberData.player.name;
				// The lv_with_param text is looked up with an empty default and used as a format
				// string, with the level as {0}.
				row.transform.Find("TextLevel").GetComponent<Text>().text = string.Format(I18n.Instance.t("lv_with_param", string.Empty), memberData.player.level);
				row.transform.Find("Role").GetComponent<GuildRole>().Initialize(memberData.role);
				// 置かれていればマスの名前、置かれていなければ空
				row.transform.Find("TextCell").GetComponent<Text>().text = memberData.placedCellId != 0 ? GuildBattleUtility.GetCellNameText(memberData.placedCellId) : string.Empty;
				row.GetComponent<Button>().onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					// Opened under this popup's parent rather than inside its contents, so it sits
					// beside the list.
					OtherPlayerPartyInformationPopup.ShowGuildBattleParty(transform.parent, memberData.player, memberData.role, true);
				});
			}
		}
	}
}
