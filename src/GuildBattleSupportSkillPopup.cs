/*
 * Builds a popup listing four support skills with their cost and remaining uses, and sends a press
 * to the matching action on GuildBattleMain. Each row is found by name from the skill type's
 * number, and its button is wired once at build time. The cloud and stone skills close the popup
 * and switch main into a cell-selection mode. The two recovery skills first go through a skill
 * point confirmation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// サポートスキルを選ぶポップアップ。スキルポイントを使う。
	/// 雲・投石は対象のマスを選ぶモードに入り、回復系は確認してすぐ使う。
	/// 行はプレハブの "Skill{番号}" (番号は GuildBattleConst.SupportSkillType の値)。
	/// </summary>
	public class GuildBattleSupportSkillPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleSupportSkill";
		private static readonly GuildBattleConst.SupportSkillType[] skillTypes = {
			GuildBattleConst.SupportSkillType.OPEN_CLOUD,
			GuildBattleConst.SupportSkillType.RECOVER_AP,
			GuildBattleConst.SupportSkillType.RECOVER_ALL_CHARACTERS,
			GuildBattleConst.SupportSkillType.THROW_STONE,
		};

		private GuildBattleMain main;

		public static GuildBattleSupportSkillPopup Show(Transform _parent, GuildBattleMain _main)
		{
			GuildBattleSupportSkillPopup popup = Popup.Create(800f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleSupportSkillPopup>();
			}, false) as GuildBattleSupportSkillPopup;
			popup.SetContents(_main);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(GuildBattleMain _main)
		{
			main = _main;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			// The #,0 format adds group separators, so 12345 is shown as 12,345.
			obj.transform.Find("TextSkillPoint").GetComponent<Text>().text = main.userData.skillPoint.ToString("#,0");
			foreach (var skillType in skillTypes)
			{
				var type = skillType;
				var row = obj.transform.Find("Skill" + (int)type);
				// cost is read once here and captured by the click handler, so the confirmation
				// uses the cost shown when the popup opened.
				int cost = main.GetSupportSkillCost(type);
				row.Find("TextCost").GetComponent<Text>().text = cost.ToString("#,0");
				row.Find("TextAvailable").GetComponent<Text>().text = main.GetSupportSkillAvailable(type).ToString();
				var button = row.Find("Button").GetComponent<Button>();
				// ポイントが足りないか、使えないスキルは押せない
				button.interactable = main.GetSupportSkillEnable(type) && main.GetSupportSkillAvailable(type) > 0 && cost <= main.userData.skillPoint;
				button.onClick.AddListener(() => OnSelect(type, cost));
			}
		}

		private void OnSelect(GuildBattleConst.SupportSkillType _type, int _cost)
		{
			SoundPlayer.Instance.PlayButtonOK();
			switch (_type)
			{
				case GuildBattleConst.SupportSkillType.OPEN_CLOUD:
					Hide();
					main.ToSelectCloudMode();
					break;
				case GuildBattleConst.SupportSkillType.THROW_STONE:
					Hide();
					main.ToSelectStoneMode();
					break;
				case GuildBattleConst.SupportSkillType.RECOVER_AP:
					Confirm(_type, _cost, () => main.UseRecoverAP());
					break;
				case GuildBattleConst.SupportSkillType.RECOVER_ALL_CHARACTERS:
					// The coroutine runs on main, so it does not depend on this popup staying
					// active after Hide.
					Confirm(_type, _cost, () => main.StartCoroutine(main.SendRecoverAllCharacters()));
					break;
			}
		}

		private void Confirm(GuildBattleConst.SupportSkillType _type, int _cost, Action _action)
		{
			// D2 pads the type number to two digits, so type 3 reads the key ending in _03.
			var message = I18n.Instance.t(string.Format("guild_battle_message_confirm_support_skill_{0:D2}", (int)_type));
			// The confirmation is parented beside this popup rather than inside it. Hide and the
			// skill action run only when it invokes this callback.
			ConfirmUseResourcePopup.ShowSkillPoint(_cost, message, main.userData.skillPoint, transform.parent, () => {
				Hide();
				_action();
			});
		}
	}
}
