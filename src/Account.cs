using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The login account. It is kept in two places: the volatile storage (the encrypted player
	/// preferences, lost when the settings are cleared) and the involatile storage (a file of its
	/// own that survives that), from which an account can be taken over again.
	/// </summary>
	public class Account
	{
		private const string KEY_PLAYER_ID = "account_player_id";
		private const string KEY_ACCOUNT_ID = "account_id";
		private const string KEY_HASH = "account_hash";
		private const string KEY_TICKET_ID = "account_ticket_id";
		private const string KEY_TIME_ZONE = EncryptedPlayerPrefs.KEY_ACCOUNT_TIME_ZONE;

		private const string INVOLATILE_FILE_NAME = "account.dat";
		private const char SEPARATOR = '\t';

		public int playerId { get; set; }
		public string accountId { get; set; }
		public string hash { get; set; }
		public string ticketID { get; set; }
		public string timeZone { get; set; }

		/// <summary>
		/// True when the account cannot log in by itself: no player id or no hash.
		/// </summary>
		public bool isEmpty
		{
			get { return playerId == 0 || string.IsNullOrEmpty(hash); }
		}

		public Account()
		{
			playerId = 0;
			accountId = string.Empty;
			hash = string.Empty;
			ticketID = string.Empty;
			timeZone = string.Empty;
		}

		#region Volatile storage
		public static Account LoadFromVolatileStorage()
		{
			Account account = new Account();
			account.playerId = EncryptedPlayerPrefs.GetInt(KEY_PLAYER_ID, 0);
			account.accountId = EncryptedPlayerPrefs.GetString(KEY_ACCOUNT_ID, string.Empty);
			account.hash = EncryptedPlayerPrefs.GetString(KEY_HASH, string.Empty);
			account.ticketID = EncryptedPlayerPrefs.GetString(KEY_TICKET_ID, string.Empty);
			account.timeZone = EncryptedPlayerPrefs.GetString(KEY_TIME_ZONE, string.Empty);
			return account;
		}

		/// <summary>
		/// Writes the whole account; with _save the preferences go to disk at once.
		/// </summary>
		public void SaveForVolatileStorage(bool _save)
		{
			EncryptedPlayerPrefs.SetInt(KEY_PLAYER_ID, playerId);
			EncryptedPlayerPrefs.SetString(KEY_ACCOUNT_ID, accountId ?? string.Empty);
			EncryptedPlayerPrefs.SetString(KEY_HASH, hash ?? string.Empty);
			EncryptedPlayerPrefs.SetString(KEY_TICKET_ID, ticketID ?? string.Empty);
			EncryptedPlayerPrefs.SetString(KEY_TIME_ZONE, timeZone ?? string.Empty);
			if (_save)
			{
				EncryptedPlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Keeps the platform login (its account id and ticket) for the next authentication,
		/// leaving the rest of the stored account as it is.
		/// </summary>
		public void SaveGPlusAcoountID(string _accountId, string _ticketId)
		{
			accountId = _accountId ?? string.Empty;
			ticketID = _ticketId ?? string.Empty;
			EncryptedPlayerPrefs.SetString(KEY_ACCOUNT_ID, accountId);
			EncryptedPlayerPrefs.SetString(KEY_TICKET_ID, ticketID);
			EncryptedPlayerPrefs.Save();
		}
		#endregion

		#region Involatile storage
		private static string InvolatileFilePath
		{
			get { return Path.Combine(Application.persistentDataPath, INVOLATILE_FILE_NAME); }
		}

		/// <summary>
		/// The account in the involatile file; an empty account when there is none.
		/// </summary>
		public static Account LoadFromInvolatileStorage()
		{
			Account account = new Account();
			string path = InvolatileFilePath;
			if (!File.Exists(path))
			{
				return account;
			}

			Dictionary<string, string> values = new Dictionary<string, string>();
			string text = Encoding.UTF8.GetString(EncryptLight.encrypt(File.ReadAllBytes(path)));
			foreach (string line in text.Split('\n'))
			{
				int pos = line.IndexOf(SEPARATOR);
				if (pos > 0)
				{
					values[line.Substring(0, pos)] = line.Substring(pos + 1);
				}
			}

			account.playerId = values.GetKeyValue(KEY_PLAYER_ID, "0").ToInt();
			account.accountId = values.GetKeyValue(KEY_ACCOUNT_ID, string.Empty);
			account.hash = values.GetKeyValue(KEY_HASH, string.Empty);
			account.ticketID = values.GetKeyValue(KEY_TICKET_ID, string.Empty);
			account.timeZone = values.GetKeyValue(KEY_TIME_ZONE, string.Empty);
			return account;
		}

		/// <summary>
		/// Writes the whole account to the involatile file. The file is written at once, so
		/// _save only matters for the volatile storage.
		/// </summary>
		public void SaveForInvolatileStorage(bool _save)
		{
			StringBuilder text = new StringBuilder();
			text.Append(KEY_PLAYER_ID).Append(SEPARATOR).Append(playerId).Append('\n');
			text.Append(KEY_ACCOUNT_ID).Append(SEPARATOR).Append(accountId).Append('\n');
			text.Append(KEY_HASH).Append(SEPARATOR).Append(hash).Append('\n');
			text.Append(KEY_TICKET_ID).Append(SEPARATOR).Append(ticketID).Append('\n');
			text.Append(KEY_TIME_ZONE).Append(SEPARATOR).Append(timeZone).Append('\n');

			File.WriteAllBytes(InvolatileFilePath, EncryptLight.encrypt(Encoding.UTF8.GetBytes(text.ToString())));
		}
		#endregion

		/// <summary>
		/// Logs who the account is; the hash and the ticket are not written out.
		/// </summary>
		public void DispDebugLog()
		{
			Debug.Log(string.Format("[Account] playerId={0} accountId={1} timeZone={2} empty={3}", playerId, accountId, timeZone, isEmpty));
		}
	}
}
