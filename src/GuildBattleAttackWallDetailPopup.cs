/*
 * Builds the popup that lists the player's characters for attacking a wall. Show creates the
 * popup. SetContents fills it from a prefab with the cell name, wall name, wall HP and
 * action-point cost, then clones a hidden template row for each character and disables those whose
 * IDs are in the used list. Picking a character closes the popup and hands the character to the
 * attack callback. If action blocks fall short, it opens the how-to-get popup instead, whose
 * support-skill action leads to the support skill popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 壁を攻めるキャラクターを1人選ぶ。この対戦で使ったキャラクターは選べない。
	/// 行動力が足りなければ、集め方のポップアップを出す。
	/// </summary>
	public class GuildBattleAttackWallDetailPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleAttackWallDetail";

		private GuildBattleBattleDetailData detailData;
		private GuildBattleMain main;
		private Action<Character> attackAction;
		private Action activityAction;

		public static GuildBattleAttackWallDetailPopup Show(Transform _parent, GuildBattleBattleDetailData _detailData, GuildBattleMain _main, GuildBattleMapCellData _cellData, Action<Character> _attackAction, Action _activityAction)
		{
			GuildBattleAttackWallDetailPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleAttackWallDetailPopup>();
			}, false) as GuildBattleAttackWallDetailPopup;
			// Contents are filled before reparenting, and SetContents reads main.mapData, so _main
			// must already hold the map.
			popup.SetContents(_detailData, _main, _cellData, _attackAction, _activityAction);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(GuildBattleBattleDetailData _detailData, GuildBattleMain _main, GuildBattleMapCellData _cellData, Action<Character> _attackAction, Action _activityAction)
		{
			detailData = _detailData;
			main = _main;
			attackAction = _attackAction;
			activityAction = _activityAction;

			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);

			// The wall object is looked up by the cell's ID. It supplies the wall ID for the
			// localized name, and the summed HP and max HP for the HP text.
			var wall = main.mapData.GetObjectDataFromCellId(_cellData.master.cellId);
			obj.transform.Find("TextCellName").GetComponent<Text>().text = GuildBattleUtility.GetCellNameText(_cellData.master.cellId);
			obj.transform.Find("TextWallName").GetComponent<Text>().text = I18n.Instance.t("guild_battle_wall_name_" + wall.wall.wallId);
			obj.transform.Find("TextHP").GetComponent<Text>().text = GuildBattleUtility.GetWallHpText(wall.hpTotal, wall.hpMaxTotal);
			obj.transform.Find("TextSpendActionPoint").GetComponent<Text>().text = detailData.spendActionPoint.ToString();
			obj.transform.Find("ButtonActivity").GetComponent<Button>().onClick.AddListener(() => {
				if (activityAction != null)
				{
					activityAction();
				}
			});

			var content = obj.transform.Find("CharacterContent");
			var template = obj.transform.Find("CharacterTemplate").gameObject;
			// The template stays inactive so only the clones show, and each clone is switched on
			// after it is parented.
			template.SetActive(false);
			foreach (var character in GameManager.Instance.charactersHolder.Gets(true).Values)
			{
				// Copied on each pass so every button's listener captures its own character.
				var chara = character;
				var item = UnityEngine.Object.Instantiate(template);
				item.transform.SetParent(content, false);
				item.SetActive(true);
				item.GetComponentInChildren<Text>().text = chara.characterName;
				var button = item.GetComponent<Button>();
				// Characters already used in this battle stay visible but cannot be clicked.
				button.interactable = !detailData.usedCharacterIds.Contains(chara.characterId);
				button.onClick.AddListener(() => OnSelectCharacter(chara));
			}
		}

		private void OnSelectCharacter(Character _character)
		{
			// 行動力が足りなければ攻めずに集め方を出す
			if (main.userData.activeBlockCount < detailData.spendActionPoint)
			{
				SoundPlayer.Instance.PlayButtonCancel();
				var helpPopup = GuildBattleHowToGetPopup.Show(transform.parent, GuildBattleHowToGetPopup.Type.NOT_ENOUGH_AP);
				helpPopup.SetSupportSkillAction(() => {
					Hide();
					GuildBattleSupportSkillPopup.Show(transform.parent, main);
				});
				return;
			}
			SoundPlayer.Instance.PlayButtonOK();
			Hide();
			attackAction(_character);
		}
	}
}
