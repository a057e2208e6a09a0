/*
 * Decides whether the shop menu should show a notification icon, using the shop update hours from
 * the master data and times saved in EncryptedPlayerPrefs. For each shop the last passed update
 * slot is saved, and the next slot after it is compared with the current UTC time; a passed slot
 * raises the icon. Limited shops save a close time, and a limited shop that is still open also
 * raises the icon. CheckNotifyIcon writes both countdown lists to the game announce object and
 * returns the flag that CheckStart stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class GameShopChecker : IDisposable
	{
		public GameShopChecker()
		{
		}
		
		public void Dispose()
		{
		}
		
		public void CheckStart()
		{
			GameManager.GetGameAnnounce().EnableOperationShop = CheckNotifyIcon();
		}

		/// <summary>
		/// Treats the hour list as ascending and returns the latest slot that is not after now.
		/// With hours 4, 12 and 20, at 02:00 the first slot is still ahead, so the result is 20:00
		/// of the previous day; at 15:00 the loop keeps 04:00, then 12:00, and stops at 20:00,
		/// giving 12:00. An empty list yields DateTime.MinValue.
		/// </summary>
		private static DateTime GetCurrentUpdatedTime(int _shopId)
		{
			DateTime now = TimeUtil.UtcNow;
			DateTime updatedTime = DateTime.MinValue;
			
			// マスタを検索して現在の更新日時を取得する
			List<int> updateTimeList = GameManager.Instance.master.ShopUpdateMaster.Data.GetUpdateTimeListById(_shopId);
			if (updateTimeList.Count > 0) {
				if (now < now.Date.AddHours(updateTimeList[0])) {
					updatedTime = now.Date.AddDays(-1).AddHours(updateTimeList[updateTimeList.Count - 1]);
				} else {
					foreach (int updateTime in updateTimeList) {
						DateTime dtUpdateTime = now.Date.AddHours(updateTime);
						if (now < dtUpdateTime) {
							break;
						}
						updatedTime = dtUpdateTime;
					}
				}
			}
			return updatedTime;
		}

		private static DateTime GetFinalUpdateTime(int _shopId)
		{
			string updatedAt = EncryptedPlayerPrefs.GetString("shop_update_time_" + _shopId, string.Empty);	// 任意文字列 -> アプリール用
			// When nothing is saved yet, the current slot is saved and returned, so a first check
			// counts from the slot already passed.
			if (string.IsNullOrEmpty(updatedAt)) {
				// 初期値
				return SaveFinalUpdateTime(_shopId);
			}
			return DateTime.Parse(updatedAt).ToUniversalTime();
		}

		private static DateTime GetNextUpdateTime(int _shopId)
		{
			DateTime nextTime = DateTime.MinValue;
			DateTime updatedAt = GetFinalUpdateTime(_shopId);

			int updatedTime = updatedAt.Hour;
			List<int> updateTimeList = GameManager.Instance.master.ShopUpdateMaster.Data.GetUpdateTimeListById(_shopId);
			if (updateTimeList.Count > 0) {
				// The saved slot's hour selects the following slot. With hours 4, 12 and 20, a
				// saved 20:00 gives 04:00 of the next day, and a saved 12:00 gives 20:00 of the
				// same day. If the hour is not in the list, IndexOf returns -1 and the day's first
				// hour is used.
				int index = updateTimeList.IndexOf(updatedTime);
				if (index == updateTimeList.Count - 1) {
					nextTime = updatedAt.AddDays(1).Date.AddHours(updateTimeList[0]);	// 翌日の最初の時刻
				} else {
					nextTime = updatedAt.Date.AddHours(updateTimeList[index+1]);		// 次の時刻
				}
			}
			return nextTime;
		}

		public static DateTime SaveFinalUpdateTime(int _shopId)
		{
			DateTime updatedAt = GetCurrentUpdatedTime(_shopId);
			EncryptedPlayerPrefs.SetString("shop_update_time_" + _shopId, updatedAt.ToString("o"));	// 任意文字列 -> アプリール用
			EncryptedPlayerPrefs.Save();
			return updatedAt;
		}

		public static void SaveLimitShopCloseTime(int _shopId, int _remainTime)
		{
			// キャッシュのセーブ
			DateTime closeTime = TimeUtil.UtcNow.AddSeconds(_remainTime);
			EncryptedPlayerPrefs.SetString("limit_shop_close_time_" + _shopId, closeTime.ToString("o"));	// 任意文字列 -> アプリール用
			EncryptedPlayerPrefs.Save();
			
			GameManager.GetGameAnnounce().EnableOperationShop = true;
		}
		
		private static DateTime GetLimitShopCloseTime(int _shopId)
		{
			string closeTime = EncryptedPlayerPrefs.GetString("limit_shop_close_time_" + _shopId, string.Empty);
			if (!string.IsNullOrEmpty(closeTime)) {
				return DateTime.Parse(closeTime).ToUniversalTime();
			}
			return DateTime.MinValue;
		}
		
		public static void RemoveLimitShopCloseTime(int _shopId)
		{
			GameManager.GetGameAnnounce().LimitShopCloseTimeList.Remove(_shopId);
			EncryptedPlayerPrefs.DeleteKey("limit_shop_close_time_" + _shopId);
		}

		public static bool CheckNotifyIcon(Dictionary<int, ShopData> _shopDatas = null)
		{
			bool isNotify = false;
			Dictionary<int, int> nextShopTimeList  = new Dictionary<int, int>();
			Dictionary<int, int> nextCloseTimeList = new Dictionary<int, int>();
			
			DateTime currTime  = TimeUtil.UtcNow;
			int      currFrame = (int)Time.realtimeSinceStartup;
			
			// ショップリストのアイコン表示処理
			foreach (ShopUpdateData updateData in GameManager.Instance.master.ShopUpdateMaster.Data.shopUpdateData) {
				// 次回更新時間の取得
				DateTime nextTime = GetNextUpdateTime(updateData.shopId);
				
				if (nextTime != DateTime.MinValue) {
					// Shops that are missing from the given data, or locked in it, drop their
					// saved slot, so a later check re-seeds it from the current slot.
					if (_shopDatas != null && (!_shopDatas.ContainsKey(updateData.shopId) || (_shopDatas.ContainsKey(updateData.shopId) && _shopDatas[updateData.shopId].isLock))) {
						nextShopTimeList.Remove(updateData.shopId);
						EncryptedPlayerPrefs.DeleteKey("shop_update_time_" + updateData.shopId);
					} else {
						if (currTime < nextTime) {
							TimeSpan ts = nextTime.Subtract(currTime);
							double diff = ts.TotalSeconds;
							if (diff > 0) {
								// Countdowns are stored as a deadline in whole seconds since
								// startup; 90 s left at 100 s gives 190, and a shop that is
								// already due gets 0.
								nextShopTimeList.Add(updateData.shopId, currFrame + diff.ToInt());
							}
						} else {
							nextShopTimeList.Add(updateData.shopId, 0);
							isNotify = true;
						}
					}
				}
				
				// 期間限定ガチャ終了時間の取得
				DateTime closeTime = GetLimitShopCloseTime(updateData.shopId);
				if( closeTime != DateTime.MinValue ) {
					if (currTime < closeTime) {
						TimeSpan ts = closeTime.Subtract(currTime);
						double diff = ts.TotalSeconds;
						if (diff > 0) {
							nextCloseTimeList.Add(updateData.shopId, currFrame + diff.ToInt());
						}
						isNotify = true;
					}
				}
			}
			
			// Empty results leave the announce object's previous lists in place.
			if (nextShopTimeList.Count > 0) {
				GameManager.GetGameAnnounce().NextShopTimeList = nextShopTimeList;
			}
			if (nextCloseTimeList.Count > 0) {
				GameManager.GetGameAnnounce().LimitShopCloseTimeList = nextCloseTimeList;
			}
			
			return isNotify;
		}
	}
}
