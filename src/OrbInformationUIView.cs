/*
 * Fills the orb view in OrbInformationPopup. First it sets the header icon, name and held amount;
 * then a coroutine makes sure the orb details are loaded. It fills the parameter rows and required
 * level from those details and finally sets the popup's isInitialized to true.
 */
using Saga;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrbInformationUIView : MonoBehaviour
{
	/// ---------------------------------------------------------------------
	/// <summary>
	/// アイテム情報ヘッダー
	/// </summary>
	//---------------------------------------------------------------------
	[SerializeField]
	private ItemInformationHeaderUIView header;

	[SerializeField]
	private OrbParamPanelUIView orbParamItem;

	#region ### Variable ###
	private Item item;
	private OrbInformationPopup popup;
	#endregion

	#region ### Define ###





	#region ### Common Define ###
	private const float ICON_SCALE = 1.3f;
	#endregion
	#endregion




	#region ### public 関数群 ###

	public void Initialize(Item _item, OrbInformationPopup _popup)
	{
		item = _item;
		popup = _popup;
		ItemIcon icon = null;
		icon = ItemHelper.CreateIcon(_item, ItemIcon.DefineParts.FRAME);
		// When no icon is created, the header is left without one and the rest still runs.
		if (icon != null)
		{
			icon.transform.SetParent(header.icon.transform, false);
		    icon.ChangeScale(ICON_SCALE);
		}

        var myItem = GameManager.Instance.itemHolder.Get(_item.id);
        // ここの処理はGameBase部から呼ばれている場合があるので、
        // 念の為、数字の表示を"#,0"にはしない
        header.SetTextTitleAmount(_item.itemName, myItem.amount.ToString());

        StartCoroutine(SetOrbDetailCoroutine());
	}

    /// <summary>
    ///  オーブ詳細を取得してパラメータを表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetOrbDetailCoroutine()
    {
        // Details that are already loaded are used at once. Otherwise the item ids are sent, and
        // then the orb details are requested if they are still missing.
        if (item.orbDetail == null)
        {
            var sendList = new List<int>() {item.id};

            // ===== リクエスト =====
            GameManager.Instance.itemHolder.SendItemIds(sendList);

            if (item.orbDetail == null)
            {
                GameManager.Instance.itemHolder.SendOrbDetails(sendList);
            }

            // ===== 待機 =====
            while (item.orbDetail == null)
            {
                yield return null;
            }

        }

        // 詳細取得後、レイアウト崩れが起こらないように初期化
        orbParamItem.HideAllParams();
        int cnt = 0;
        foreach (var pair in item.orbDetail.GetsParameterKeyValue())
        {
            // The value is shown as a plus sign and a percent sign, so 5 becomes "+5%". Pairs
            // beyond the panel's row count are dropped, because SetParam returns false for them.
            orbParamItem.SetParam(cnt, I18n.Instance.t(pair.Key, "main"), String.Format("+{0}%", pair.Value));

            cnt++;
        }

        orbParamItem.SetNeedCharaLevel(item.orbDetail.necessityLevel.ToString());

        // 処理の完了を通知
        popup.isInitialized = true;
    }

	#endregion

}
