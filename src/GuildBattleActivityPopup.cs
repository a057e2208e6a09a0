/*
 * Opens an 800 by 600 popup that lists guild battle activities. Both Show overloads create the
 * popup through Popup.Create with a factory that adds this component, pass the activity list to
 * SetContents, and then parent the popup under the caller's transform. SetContents checks that the
 * view prefab exists and loads it asynchronously. The load callback instantiates the list view
 * inside the popup's contents and only then activates the popup. If the prefab is missing, the
 * popup hides at once and no load is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルド戦のアクティビティポップアップ.
	/// </summary>
	public class GuildBattleActivityPopup : Popup
	{
		/// <summary>
		/// 表示するプレハブ
		/// </summary>
		private const string popupPrefabPath = "Additional/GuildBattle/Popup/GuildBattleActivityPopup";
		/// <summary>
		/// 表示する
		/// </summary>
		/// <returns>The show.</returns>
		/// <param name="_parent">Parent.</param>
		/// <param name="_guildBattleHistoryDetailData">Guild battle history detail data.</param>
		public static GuildBattleActivityPopup Show(Transform _parent, GuildBattleHistoryDetailData _guildBattleHistoryDetailData)
		{
			// This overload takes the list from the detail data and otherwise matches the overload
			// below.
			GuildBattleActivityPopup popup = Popup.Create(800, 600, _gameObject => _gameObject.AddComponent<GuildBattleActivityPopup>(), true) as GuildBattleActivityPopup;
			popup.SetContents(_guildBattleHistoryDetailData.activities);
			// Parenting happens after SetContents has started the load, so the view may arrive
			// after the popup is already in place.
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		/// <summary>
		/// 表示する
		/// </summary>
		/// <returns>The show.</returns>
		/// <param name="_parent">Parent.</param>
		/// <param name="_activities">Activities.</param>
		public static GuildBattleActivityPopup Show(Transform _parent, List<GuildBattleHistoryDetailData.Activity> _activities)
		{
			GuildBattleActivityPopup popup = Popup.Create(800, 600, _gameObject => _gameObject.AddComponent<GuildBattleActivityPopup>(), true) as GuildBattleActivityPopup;
			popup.SetContents(_activities);
			popup.transform.SetParent(_parent, false);

			return popup;

		}

        /// <summary>
        /// コンテンツの生成
        /// </summary>
        /// <param name="_activities"></param>
		private void SetContents(List<GuildBattleHistoryDetailData.Activity> _activities)
		{
			// Checking existence first avoids starting an asset load for a prefab that cannot be
			// found.
			if (!Singleton<ResourceManager>.Instance.IsExist(GuildBattleActivityPopup.popupPrefabPath))
            {
                // With no prefab the popup never reaches SetActivePopup(true).
                this.Hide();
                
                return;
            }

			Singleton<ResourceManager>.Instance.GetAssetBundle(GuildBattleActivityPopup.popupPrefabPath, AssetType.COMMON, false, delegate(UnityEngine.Object _obj)	{
				// The callback can run after the popup is destroyed; Unity's overloaded null check
				// on this catches that case. The callback also returns when the loaded asset is
				// missing or is not a GameObject.
				if(this == null || this.contents == null || _obj == null || _obj as GameObject == null)
                {
                    return;
                }
				var UIView = GameObject.Instantiate(_obj as GameObject).GetComponent<GuildBattleActivityUIVIew>();
				UIView.transform.SetParent(this.contents.transform, false);
				// The activity list is handed to the view unchanged; the view's own Initialize
				// fills the scroll.
				UIView.Initialize(_activities);
				// The popup is activated only after the view has been attached and filled.
				this.SetActivePopup(true);
			}, false);
        }

        /// <summary>
        /// 非表示
        /// </summary>
		public override void Hide()
		{
			base.Hide();
		}

        public void PressHide()
        {
            this.Hide();
        }
    }
}
