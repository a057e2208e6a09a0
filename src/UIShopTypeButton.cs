/*
 * One shop tab in the shop screen. Initialize reads a ShopData and shows either the enabled button
 * or the disabled button. The enabled button switches shopMain to this shop. The disabled button
 * opens a recommendation popup. For a timed shop that is open and not yet closed, a balloon shows
 * the remaining time. CountDownTimer has to be called again and again from outside to keep the
 * balloon current. When the time runs out it swaps the tab to the disabled button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class UIShopTypeButton : MonoBehaviour 
	{
		const string TEXT_FILE_NAME = "shop";

		// ショップ名
		[SerializeField]
		I18nText textName;
		// 鍵アイコンのGameObject
		[SerializeField]
		GameObject iconLock;
		// 風船のGameObject
		[SerializeField]
		GameObject balloon;
		// 風船内のカウントダウンタイマー
		[SerializeField]
		Text textBalloon;
		// 有効ボタン
		[SerializeField]
		UnityEngine.UI.Button buttonEnable;
		// 無効ボタン
		[SerializeField]
		UnityEngine.UI.Button buttonDisable;
		// フレームのGameObject
		[SerializeField]
		GameObject imgFrame;

		ShopMain shopMain;
		// 終了時刻
		DateTime closeTime;
		// 残り秒数
		int closeRemainTimeSeconds;

		// ショップのID
		public int shopId
		{
			get;
			private set;
		}

		// カウントダウンが完了したかどうか.
		public bool isFinishCountDown
		{
			get
			{
				// Also true before CountDownTimer has ever run, because the field starts at 0.
				return this.closeRemainTimeSeconds == 0;
			}
		}

		public void Initialize(ShopData _shopData, ShopMain _shopMain)
		{
			// The shop text table is loaded before SetText looks up the "shop_name_<id>" key in
			// it.
			I18n.Instance.Load(TEXT_FILE_NAME);

			this.shopMain = _shopMain;
			this.textName.SetText("shop_name_" + _shopData.shopId, TEXT_FILE_NAME);
            // The frame marks the tab whose shop is the one currently selected in shopMain.
            imgFrame.SetActive(_shopData.shopId == this.shopMain.shopId);

			this.shopId = _shopData.shopId;
			this.closeTime = _shopData.closeTime;

			// The tab is active only when the shop is unlocked and open. Otherwise only the
			// disabled button is visible.
			bool isActive = false == _shopData.isLock && true == _shopData.isOpen;
			this.SetActive(isActive);

			// ボタンを設定する.
			if (false == isActive)
			{
				// 無効ボタンを押したとき.
				GetButtonDisable().onClick.AddListener(() =>
				{
					var recommendParams = new Dictionary<string, object>() { { "title", _shopData.shopId } };

					var player = GameManager.GetPlayer();
					// player_level is added only when the shop's level requirement is higher than
					// the player's current level.
					if (_shopData.playerLevelLimitations > player.level)
					{
						recommendParams.Add("player_level", _shopData.playerLevelLimitations);
					}

					PopupManager.Instance.AddImmediately(() =>
					{
						var recommendPopup = RecommendPopup.Show(600, 350);
						recommendPopup.SetContents(RecommendPopup.Type.PLAYER_LEVEL, recommendParams);
						recommendPopup.SetTransformParent(shopMain.GetTransformUIRoot());
                        return recommendPopup.gameObject;
					});
				});
			}
			else
			{
				// 有効ボタンを押したとき.
				GetButtonEnable().onClick.AddListener(() =>
				{
					shopMain.ChangeShop(shopId);
				});

				// Permanent shops, closed shops and shops whose close time has already passed get
				// no balloon or countdown.
				if (false == _shopData.IsPermanent() && true == _shopData.isOpen && _shopData.closeTime > TimeUtil.UtcNow)
				{
					// この下は時限的なショップの場合の処理
					this.balloon.SetActive(true);
					CountDownTimer();
				}
			}
            
            iconLock.SetActive(_shopData.isLock);
		}

		// ショップのクローズ時間の残りをタイマーを使ってカウントダウンしていく.
		public void CountDownTimer()
		{
			var diff = closeTime - TimeUtil.UtcNow;

			// The cast truncates toward zero, so 90.7 seconds remaining is stored as 90.
			var remainTimeSeconds = (int)diff.TotalSeconds;
			if (this.closeRemainTimeSeconds == diff.TotalSeconds)
			{
				return;
			}

			// 時間を表示する.
			this.closeRemainTimeSeconds = remainTimeSeconds;
			// Each time part is padded to two digits, so 1 h 5 m 9 s shows as 01:05:09.
			this.textBalloon.text = string.Format("{0:D2}", diff.Hours) + ":" + string.Format("{0:D2}", diff.Minutes) + ":" + string.Format("{0:D2}", diff.Seconds);

			// 秒数が0以下の場合.
			if (this.closeRemainTimeSeconds <= 0)
			{
				// 通常のショップに切り替わるようにする.
				this.SetActive(false);
				// 風船を非表示にする.
				this.balloon.SetActive(false);
			}
		}

		public Button GetButtonEnable()
		{
			return this.buttonEnable;
		}

		public Button GetButtonDisable()
		{
			return this.buttonDisable;
		}

		private void SetActive(bool _bool)
		{
			this.buttonEnable.gameObject.SetActive(_bool);
			// The two buttons always show opposite states, so only one of them can be clicked.
			this.buttonDisable.gameObject.SetActive(false == _bool);
		}
	}
}
