/*
 * Shows a popup naming the defeated boss and runs the given callback when the popup closes. Show
 * creates the popup and fills it, and the callback runs from the overridden Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// キングを倒したときのダイアログ。閉じたら (戻るキーでも) 渡された処理を1回だけ呼ぶ。
	/// </summary>
	public class GuildBattleRivalBossDestroyDialog : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleRivalBossDestroy";

		private Action closeAction;

		public static GuildBattleRivalBossDestroyDialog Show(Action _closeAction, Enemy _bossEnemy)
		{
			GuildBattleRivalBossDestroyDialog popup = Popup.Create(650f, 400f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleRivalBossDestroyDialog>();
			}, false) as GuildBattleRivalBossDestroyDialog;
			popup.SetContents(_closeAction, _bossEnemy);
			return popup;
		}

		private void SetContents(Action _closeAction, Enemy _bossEnemy)
		{
			closeAction = _closeAction;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			// ボスが見つからなければ名前は空のまま
			obj.transform.Find("TextBossName").GetComponent<Text>().text = _bossEnemy != null ? _bossEnemy.characterName : string.Empty;
		}

		public override void Hide()
		{
			// closeAction is cleared before base.Hide and the call. A second Hide, even one made
			// from inside the callback, then finds null and only runs base.Hide.
			var action = closeAction;
			closeAction = null;
			base.Hide();
			if (action != null)
			{
				action();
			}
		}
	}
}
