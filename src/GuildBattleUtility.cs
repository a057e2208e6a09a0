/*
 * Shared helpers for the guild battle screens: a localized cell name, the wall HP bar width and
 * text, and map update data pulled out of a message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ギルドバトルの画面で共通に使う処理。
	/// </summary>
	public static class GuildBattleUtility
	{
		/// <summary>マスの名前 (guild_battle_data の guild_battle_cell_name_{cellId})</summary>
		public static string GetCellNameText(int _cellId)
		{
			return I18n.Instance.t("guild_battle_cell_name_" + _cellId, "guild_battle_data");
		}

		/// <summary>
		/// 壁の耐久バーの大きさ。横幅だけを耐久値の割合で縮める。例: 最大 200 で耐久 50 なら元の幅の 1/4。
		/// </summary>
		public static Vector2 GetWallHpBarSizeDelta(int _hp, int _hpMax, Vector2 _initSizeDelta)
		{
			// A zero or negative max gives an empty bar instead of dividing by zero, and hp above
			// max is held at full width.
			float rate = _hpMax <= 0 ? 0f : Mathf.Clamp01((float)_hp / _hpMax);
			return new Vector2(_initSizeDelta.x * rate, _initSizeDelta.y);
		}

		/// <summary>壁の耐久値の表示 (例: "1,234/5,000")</summary>
		public static string GetWallHpText(int _hp, int _hpMax)
		{
			// Negative hp is shown as 0; for example, -20 and 500 give "0/500".
			return Mathf.Max(_hp, 0).ToString("#,0") + "/" + _hpMax.ToString("#,0");
		}

		/// <summary>
		/// 応答や通知の map_update_info からマップの差分を作る。無ければ null。
		/// </summary>
		public static GuildBattleMapUpdateInfoData ParseMapUpdateInfoData(IMessage _message)
		{
			if (_message == null || !_message.MessageData.ContainsKey("map_update_info"))
			{
				return null;
			}
			var updateInfo = _message.MessageData["map_update_info"] as Dictionary<string, object>;
			// When map_update_info is present but is not a dictionary, this returns null instead
			// of throwing.
			return updateInfo == null ? null : new GuildBattleMapUpdateInfoData(updateInfo);
		}
	}
}
