/*
 * Keeps a list of recently used accounts, one entry per environment and account, so a debug screen
 * can offer them for automatic login. Every static method works on one shared static instance
 * whose public list holds the entries. Remove and AllClear change that list and then call Save, so
 * each deletion is followed by a save. GetDatas hands out the live list itself.
 */
using UnityEngine;
using System.Collections.Generic;

using Saga;

namespace Saga.AccountDebug
{
	/// <summary>
	/// オートログイン対応用のアカウント履歴.
	/// </summary>
	[System.Serializable]
	public class AccountHistory 
	{
		/// <summary>
		/// The one shared object that every static method reads through; the class exposes no
		/// per-object API.
		/// </summary>
		private static AccountHistory instance = null;

        // 履歴保存キー
        private const string KEY = "Saga-AccountHistory-Data";

		/// <summary>
		/// アカウント履歴データ.
		/// </summary>
		[System.Serializable]
		public class AccountHistroyData
		{
			/// <summary>
			/// The environment name and account id, with its hash and time zone, are what
			/// AddHistory receives from an Account for a given environment.
			/// </summary>
			public string envName = string.Empty;
			public string accountId = string.Empty;
			public string hash = string.Empty;
			public string timeZone = string.Empty;

			// PlayerInfo
			public string playerName = string.Empty;
			/// <summary>
			/// The player fields default to 0 and empty strings until SetPlayerInfo supplies a
			/// Player for the same environment.
			/// </summary>
			public int playerId = 0;
			public int level = 0;
		}


        // 履歴保存最大数
        private const int MAX_COUNT = 10;
		
		/// <summary>
		/// Entries in list order; ToCurrent's summary treats index 0 as the current account, and
		/// MAX_COUNT caps the list at 10.
		/// </summary>
		public List<AccountHistroyData> list = new List<AccountHistroyData>();

		/// <summary>
		/// 読み込み.
		/// </summary>
		public static void Load()
		{
        }


		/// <summary>
		/// 保存.
		/// </summary>
		public static void Save()
		{
        }

		/// <summary>
		/// ヒストリーデータを新規追加
		/// </summary>
		public static void AddHistory(string envName,Account account)
		{
		}
		

		/// <summary>
		/// プレイヤー情報を設定
		/// </summary>
		public static void SetPlayerInfo(string envName,Player player)
		{
        }
        
		/// <summary>
		/// 履歴一覧を取得
		/// </summary>
		public static List<AccountHistroyData> GetDatas()
		{
			// Returns the stored list by reference, so a caller that adds or removes items changes
			// the history directly, without a save.
			return instance.list;
		}

        /// <summary>
        /// 指定する履歴を削除
        /// </summary>
        public static void Remove( AccountHistroyData data)
		{
			// AccountHistroyData does not override Equals, so List.Remove matches by reference and
			// drops only the first such entry; if none matches, nothing is removed but Save still
			// runs.
			instance.list.Remove(data);
			Save();
		}

		/// <summary>
		/// 履歴を先頭へ移動
		/// </summary>
		public static void ToCurrent(AccountHistroyData data)
		{
		}
		

		/// <summary>
		/// ヒストリーを全て削除する
		/// </summary>
		public static void AllClear()
		{
			// Empties every entry in one step; Save follows so the cleared state is what gets
			// stored.
			instance.list.Clear();
			Save();
		}
	}
}
