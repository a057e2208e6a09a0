/*
 * Shows orb details in a popup, with an optional panel of characters who can equip the orb. Show
 * creates the popup with this component and turns off the contents' VerticalLayoutGroup so that
 * positions set by hand stay put. SetContents adds the orb view, whose coroutine sets
 * isInitialized when the details arrive. It then adds the equipmentable panel: if that panel has
 * characters, the popup, panel and mask are moved to make room; otherwise the panel is destroyed.
 */
using Saga;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オーブ情報ポップアップ
/// </summary>
public class OrbInformationPopup : Popup
{
	#region ### Define ###

	private const float TOKEN_ICON_SCALE = 0.5f;
	private const float ICON_SCALE = 1.3f;
	private const float POPUP_LEFT_POSX = -100f;
	private const float POPUP_RIGHT_POSX = 450f;
	#endregion

    /// <summary>
    /// 初期化が実行できているか
    /// ※自己効き抜きで"装備可能キャラを見る"を表示する時にそれぞれの初期化が完了しているかを確認するため
    /// </summary>
    public bool isInitialized;

	#region ### public 関数群 ###

	#region ### Static ###

	/// <summary>
	/// ポップアップを表示
	/// </summary>
	/// <param name="_width">ポップアップの横幅</param>
	/// <param name="_height">ポップアップの高さ</param>
	public static OrbInformationPopup Show(float _width = 570f, float _height = 620f)
	{
		var popup = Create(_width, _height, (_gameObject) => _gameObject.AddComponent<OrbInformationPopup>()) as OrbInformationPopup;
		var layout = popup.contents.GetComponent<VerticalLayoutGroup>();
		// With the layout group off, the anchored positions set in SetContents are not changed by
		// the layout group.
		layout.enabled = false;

		return popup;
	}

	#endregion

	#region ### zz作成JP ###

	/// <summary>
	/// ポップアップにオーブ詳細コンテンツをセットする
	/// </summary>
	/// <param name="_item"></param>
	public void SetContents(Item _item = null)
	{
		// A null item closes the popup at once; Hide also sets isInitialized to true.
		if (_item == null)
		{
			Hide();
			return;
		}
		// Stays false until OrbInformationUIView has loaded and shown the orb details.
		isInitialized = false;
		var obj = Instantiate(Resources.Load<GameObject>("UI/Popup/OrbInformation"));

		obj.transform.SetParent(contents.transform, false);

		var view = obj.GetComponent<OrbInformationUIView>();

		view.Initialize(_item, this);

        var equipmentableObj = Instantiate(Resources.Load<GameObject>("UI/Popup/Equipmentable"));
        var equipmentable = equipmentableObj.GetComponent<EquipmentableUIView>();
        equipmentable.transform.SetParent(obj.transform, false);
        equipmentable.Initialize(_item.id, null, this.transform);

        // 装備可能キャラが存在しなかったら余白が空かないようにポップアップの左端の座標を左にずらす
        if (equipmentable.isEquipmentable)
        {
            // 装備可能キャラが存在するならポップアップの位置を左にずらす&余白部分の横幅を増やす
            var pos = GetComponent<RectTransform>().position;
            // Sets the popup's world-space x, not an anchored position.
            pos.x = POPUP_LEFT_POSX;
            GetComponent<RectTransform>().position = pos;

            var com = equipmentableObj.GetComponent<RectTransform>();

            pos = com.anchoredPosition;
            // Moves the equipmentable panel to anchored x = 450 inside the orb view.
            pos.x = POPUP_RIGHT_POSX;
            com.anchoredPosition = pos;

            // コンテンツアイコンとコンテンツテキストのY軸は親と共に移動させようと設定したけど、横の余白は増えないから
            // 独自でマスク部分だけ右に伸ばす
            var maskRT = transform.FindChild("Mask");
            var anc = maskRT.GetComponent<RectTransform>().anchoredPosition;
            // Moves the Mask child to anchored x = 100 so that it covers the wider layout.
            anc.x = 100f;
            maskRT.GetComponent<RectTransform>().anchoredPosition = anc;
        }
        else
        {
            // No character can equip the orb, so the panel is removed and the popup keeps its
            // position.
            Destroy(equipmentableObj);
        }
	}

    /// <summary>
    /// ポップアップを完全に閉じます
    /// </summary>
    public override void Hide()
    {
        // Set to true on close, so code that checks this flag does not keep waiting for a popup
        // that is gone.
        isInitialized = true;
        base.Hide();
    }

    #endregion

	#endregion

}
