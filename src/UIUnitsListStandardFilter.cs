/*
 * Shows or hides the icons of a UIUnitsListBase by formation type, and switches between the
 * unlocked and mercenary containers, keeping only one of them active. Filtering by type always
 * hides the mercenary container first. Showing the mercenary container reports tab 0 through the
 * callback, and the type filters report nothing. UpdateUnitsList swaps in a rebuilt list that
 * later filters will use.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class UIUnitsListStandardFilter<Ticon> : IUIUnitsListFilterable where Ticon : UnitIconBase, new()
	{
		// 一覧
		private UIUnitsListBase<Ticon> unitsList;
		
		// アンロックキャラの設置場所
		[SerializeField]
		private GameObject unlockCharacters;
		// 傭兵キャラの設置場所
		[SerializeField]
		private GameObject mercenaryCharacters;

		// 通知用
		System.Action<int> notifyTabChangedCallback;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_unitsList">Units list.</param>
		/// <param name="_notifyCallback">タブ変更通知用コールバック</param>
		/// <param name="_unlockCharacters">アンロックキャラの設置場所</param>
		/// <param name="_mercenaryCharacters">傭兵キャラの設置場所</param>
		public UIUnitsListStandardFilter(UIUnitsListBase<Ticon> _unitsList, Action<int> _notifyCallback, UnityEngine.GameObject _unlockCharacters = null, UnityEngine.GameObject _mercenaryCharacters = null)
		{
			this.unitsList = _unitsList;
			this.notifyTabChangedCallback = _notifyCallback;

			// アンロックの設置場所
			if(_unlockCharacters == null)
			{
				// GameObject.Find returns only active objects, so the result may be null.
				// ActiveMercenaryArea tolerates that.
				unlockCharacters = GameObject.Find("UnlockCharacters");
			}
			else
			{
				unlockCharacters = _unlockCharacters;
			}
			
			// 傭兵の設置場所
			if(_mercenaryCharacters == null)
			{
				mercenaryCharacters = GameObject.Find("MercenaryCharacters");
			}
			else
			{
				mercenaryCharacters = _mercenaryCharacters;
			}
		}

		/// <summary>
		/// 一覧の更新指示　新しく作成したクラスを指定
		/// </summary>
		public void UpdateUnitsList(UIUnitsListBase<Ticon> _unitsList)
		{
			// A null list is ignored, and the current one is kept.
			if(_unitsList != null)
			{
				this.unitsList = _unitsList;
			}
		}

		/// <summary>
		/// 配置タイプごとに一覧をフィルタする
		/// </summary>
		/// <param name="_type">配置タイプ　全部ならまたはデフォルトならALL</param>
		private void ActiveFilterByUnitType(CharacterConst.FormationType _type)
		{
			// 傭兵の表示を除外
			ActiveMercenaryArea(false);
			
			// ALL activates every icon; any other type activates only icons whose GetFormationType
			// matches and deactivates the rest.
			for (int i = 0; i < unitsList.GetIcons().Count; i++)
			{
				Ticon icon = unitsList.GetIcons()[i];
				bool isActive = false;

				// 指定タイプの配置
				if(_type == CharacterConst.FormationType.ALL)
				{
					isActive = true;
				}
				else if(_type == icon.GetFormationType())
				{
					isActive = true;
				}

				// 指定タイプの配置の場合は表示
				icon.GetIconObject().SetActive(isActive);
			}
		}

		/// <summary>
		/// コールバック実行
		/// </summary>
		private void NotifyTabChangedCallback(int _tabId)
		{
			if(this.notifyTabChangedCallback != null)
			{
				this.notifyTabChangedCallback(_tabId);
			}
		}
		
		/// <summary>
		/// 一覧すべての表示
		/// </summary>
		public void ShowAllUnits()
		{
			ActiveFilterByUnitType(CharacterConst.FormationType.ALL);
		}
		
		/// <summary>
		/// 一覧をフロントアタッカーを表示
		/// </summary>
		public void ShowFrontUnits()
		{
			ActiveFilterByUnitType(CharacterConst.FormationType.FRONT);
		}
		
		/// <summary>
		/// 一覧をまほパラを表示
		/// </summary>
		public void ShowMagicUnits()
		{
			ActiveFilterByUnitType(CharacterConst.FormationType.MAGIC);
		}
		
		/// <summary>
		/// 一覧を後衛ディフェンダーを表示
		/// </summary>
		public void ShowRearUnits()
		{
			ActiveFilterByUnitType(CharacterConst.FormationType.REAR);
		}
		
		/// <summary>
		/// 傭兵の一覧を表示する
		/// 傭兵のタブはメソッド内でアクティブ、検索フィルタは非アクティブになる
		/// </summary>
		public void ShowMercenaryArea()
		{
			ActiveMercenaryArea(true);
			
			// Only the mercenary view raises the tab callback, and it always passes 0.
			NotifyTabChangedCallback(0);
		}
		
		/// <summary>
		/// レンタルとノーマルの表示切り替え
		/// </summary>
		/// <param name='_bool'>レンタル表示にする場合はtrueを入れる</param>
		private void ActiveMercenaryArea(bool _bool)
		{
			// Either container may be null when it was neither passed in nor found by name.
			if (mercenaryCharacters != null)
			{
				mercenaryCharacters.SetActive(_bool);
			}
			if (unlockCharacters != null)
			{
				unlockCharacters.SetActive(!_bool);
			}
		}
	}
}
