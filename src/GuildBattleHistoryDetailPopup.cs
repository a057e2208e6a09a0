/*
 * Opens an 800 by 600 popup and fills it asynchronously with an activity view built from a bundle
 * prefab. Show creates the popup, starts the load and then attaches it under the parent. The load
 * callback instantiates the view, hands it the activities and only then makes the popup active. If
 * the prefab path does not exist, the popup is hidden instead.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// 対戦中の出来事の一覧のポップアップ。
	/// </summary>
	public class GuildBattleHistoryDetailPopup : Popup
	{
		private const string popupPrefabPath = "Additional/GuildBattle/Popup/GuildBattleHistoryDetailPopup";

		public static GuildBattleHistoryDetailPopup Show(Transform _parent, GuildBattleHistoryDetailData _guildBattleHistoryDetailData)
		{
			GuildBattleHistoryDetailPopup popup = Popup.Create(800, 600, _gameObject => _gameObject.AddComponent<GuildBattleHistoryDetailPopup>(), true) as GuildBattleHistoryDetailPopup;
			popup.SetContents(_guildBattleHistoryDetailData);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(GuildBattleHistoryDetailData _guildBattleHistoryDetailData)
		{
			// プレハブが無ければ何も出さずに閉じる
			if (!Singleton<ResourceManager>.Instance.IsExist(popupPrefabPath))
			{
				this.Hide();
				return;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, delegate(UnityEngine.Object _obj) {
				// The callback can arrive after the popup was destroyed. Unity's null check on
				// this skips the build in that case, and also when the loaded asset is not a
				// GameObject.
				if (this == null || this.contents == null || _obj as GameObject == null)
				{
					return;
				}
				var view = GameObject.Instantiate(_obj as GameObject).GetComponent<GuildBattleActivityUIVIew>();
				view.transform.SetParent(this.contents.transform, false);
				view.Initialize(_guildBattleHistoryDetailData.activities);
				this.SetActivePopup(true);
			}, false);
		}
	}
}
