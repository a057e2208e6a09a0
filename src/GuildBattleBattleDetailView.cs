/*
 * Fills the view shown before attacking a player or king cell and stores the caller's battle-start
 * action, which OnClickBattleStart runs when the button is pressed. A player defender gets a name,
 * level, role badge and avatar icon, while a king gets only a localized name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 対人マス・キングマスを攻める前の詳細。攻撃ボタンの処理は呼び出し側が渡す。
	/// </summary>
	public class GuildBattleBattleDetailView : MonoBehaviour
	{
		[SerializeField] private Text cellNameText;
		[SerializeField] private Text rivalNameText;
		[SerializeField] private Text rivalLevelText;
		[SerializeField] private GuildRole rivalRole;
		[SerializeField] private Transform iconRoot;
		[SerializeField] private Text spendActionPointText;

		private Action battleStartAction;
		private GameObject icon;

		public void SetupDetail(GuildBattleMapCellData _cell, GuildBattleBattleDetailData _data, Action _battleStartAction, Action _activityAction)
		{
			battleStartAction = _battleStartAction;

			cellNameText.text = GuildBattleUtility.GetCellNameText(_cell.master.cellId);
			spendActionPointText.text = _data.spendActionPoint.ToString();

			// The previous avatar icon is destroyed first, so calling SetupDetail again for
			// another cell leaves no stale icon, including when the new rival is a king.
			if (icon != null)
			{
				Destroy(icon);
				icon = null;
			}
			if (_data.rivalPlayer != null)
			{
				rivalNameText.text = _data.rivalPlayer.name;
				// The level goes into the localized lv_with_param pattern.
				rivalLevelText.text = string.Format(I18n.Instance.t("lv_with_param", string.Empty), _data.rivalPlayer.level);
				rivalRole.gameObject.SetActive(true);
				rivalRole.Initialize(_data.rivalRole);
				icon = AvatarHelper.CreateIcon(_data.rivalPlayer).gameObject;
				icon.transform.SetParent(iconRoot, false);
			}
			else
			{
				// キングは名前を guild_battle_data から引く
				rivalNameText.text = I18n.Instance.t("guild_battle_king_name_" + _data.kingId, "guild_battle_data");
				rivalLevelText.text = string.Empty;
				rivalRole.gameObject.SetActive(false);
			}
		}

		public void OnClickBattleStart()
		{
			if (battleStartAction != null)
			{
				battleStartAction();
			}
		}
	}
}
