// Stand-in for the game's servers: the one player's state they keep in memory, loaded from player.json.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn.Server
{
	/// <summary>
	/// One player's data as the servers hold it, in the shapes the game reads (field names are the
	/// game's own). It starts from the data file and changes only through the requests that change
	/// it (a party saved, an item sold), so the next load reads the change back.
	/// </summary>
	public partial class PlayerState
	{
		private const int MAX_PARTY_MEMBER = 5;

		private readonly object gate = new object();
		private readonly Dictionary<string, object> data;
		private readonly HashSet<string> issuedAccountIds = new HashSet<string>();

		public PlayerState(Dictionary<string, object> _data)
		{
			data = _data ?? new Dictionary<string, object>();
		}

		/// <summary>
		/// The player's file, then each job's data file (*.json) in the data folder: a job's
		/// sections are added where the player's file does not hold them.
		/// </summary>
		public static PlayerState Load(string _path, string _dataDirectory = null)
		{
			var data = Wire.FromJson(File.ReadAllText(_path)) as Dictionary<string, object>;
			if (data != null && _dataDirectory != null && Directory.Exists(_dataDirectory))
			{
				string[] files = Directory.GetFiles(_dataDirectory, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					foreach (KeyValuePair<string, object> section in Wire.Map(Wire.FromJson(File.ReadAllText(file))) ?? new Dictionary<string, object>())
					{
						if (!data.ContainsKey(section.Key))
						{
							data[section.Key] = section.Value;
						}
					}
				}
			}
			return new PlayerState(data);
		}

		/// <summary>A copy of one section of the data file ("player", "characters", "items"...), or an empty map.</summary>
		public Dictionary<string, object> Section(string _name)
		{
			lock (gate)
			{
				return (Wire.Copy(Wire.Get(data, _name)) as Dictionary<string, object>) ?? new Dictionary<string, object>();
			}
		}

		public List<object> ListSection(string _name)
		{
			lock (gate)
			{
				return Wire.List(Wire.Copy(Wire.Get(data, _name)));
			}
		}

		private Dictionary<string, object> Live(string _name)
		{
			var map = Wire.Get(data, _name) as Dictionary<string, object>;
			if (map == null)
			{
				map = new Dictionary<string, object>();
				data[_name] = map;
			}
			return map;
		}

		public int PlayerId
		{
			get { return Wire.Int(Wire.Get(Section("account"), "player_id")); }
		}

		public string AccountId
		{
			get { return Wire.Str(Wire.Get(Section("account"), "account_id")); }
		}

		public string Hashcode
		{
			get { return Wire.Str(Wire.Get(Section("account"), "hashcode")); }
		}

		/// <summary>Remembers the account id as the auth server sent it (encrypted), which the game presents on its link.</summary>
		public void IssueAccountId(string _encryptedAccountId)
		{
			lock (gate)
			{
				issuedAccountIds.Add(_encryptedAccountId);
			}
		}

		public bool IsIssuedAccountId(string _accountId)
		{
			lock (gate)
			{
				return !string.IsNullOrEmpty(_accountId) && (issuedAccountIds.Contains(_accountId) || _accountId == AccountId);
			}
		}

		/// <summary>The party of this id as saved, or an empty one of that id.</summary>
		public Dictionary<string, object> GetParty(int _partyId)
		{
			lock (gate)
			{
				var party = Wire.Copy(Wire.Get(Live("parties"), _partyId.ToString())) as Dictionary<string, object>;
				if (party == null)
				{
					party = new Dictionary<string, object>() { { "party_id", (long)_partyId }, { "slot", 1L } };
				}
				return party;
			}
		}

		/// <summary>Stores a party as the game sends it: party_id, slot and character_id_1.._5.</summary>
		public void SaveParty(Dictionary<string, object> _request)
		{
			int partyId = Wire.Int(Wire.Get(_request, "party_id"));
			var party = new Dictionary<string, object>() { { "party_id", (long)partyId } };
			party["slot"] = Wire.Long(Wire.Get(_request, "slot"), 1);
			for (int i = 1; i <= MAX_PARTY_MEMBER; i++)
			{
				object id = Wire.Get(_request, "character_id_" + i);
				if (id != null)
				{
					party["character_id_" + i] = Wire.Long(id);
				}
			}
			lock (gate)
			{
				Live("parties")[partyId.ToString()] = party;
			}
		}

		/// <summary>Items of these ids as held (an id not held reads as amount 0).</summary>
		public Dictionary<string, object> GetItems(IEnumerable<int> _itemIds)
		{
			var result = new Dictionary<string, object>();
			lock (gate)
			{
				Dictionary<string, object> items = Live("items");
				foreach (int id in _itemIds)
				{
					var item = Wire.Copy(Wire.Get(items, id.ToString())) as Dictionary<string, object>;
					if (item == null)
					{
						item = new Dictionary<string, object>() { { "item_id", (long)id }, { "amount", 0L } };
					}
					result[id.ToString()] = item;
				}
			}
			return result;
		}

		/// <summary>
		/// Sells an amount of one item at its sell_price: the amount leaves the items and the mana
		/// is added to the player. False when the player does not hold that many.
		/// </summary>
		public bool SellItem(int _itemId, int _amount)
		{
			lock (gate)
			{
				var item = Wire.Get(Live("items"), _itemId.ToString()) as Dictionary<string, object>;
				if (item == null || _amount <= 0)
				{
					return false;
				}
				long held = Wire.Long(Wire.Get(item, "amount"));
				if (held < _amount)
				{
					return false;
				}
				item["amount"] = held - _amount;
				Dictionary<string, object> player = Live("player");
				player["mana"] = Wire.Long(Wire.Get(player, "mana")) + Wire.Long(Wire.Get(item, "sell_price")) * _amount;
				return true;
			}
		}

		public long ItemAmount(int _itemId)
		{
			lock (gate)
			{
				return Wire.Long(Wire.Get(Wire.Get(Live("items"), _itemId.ToString()) as Dictionary<string, object>, "amount"));
			}
		}

		/// <summary>
		/// Keeps a tutorial's progress as the game sends it ({name, version, step, phase, save});
		/// only a progress marked "save" is kept, and the next progress request reads it back.
		/// </summary>
		public void SaveTutorialProgress(Dictionary<string, object> _progress)
		{
			string name = Wire.Str(Wire.Get(_progress, "name"));
			if (string.IsNullOrEmpty(name) || Wire.Long(Wire.Get(_progress, "save")) == 0)
			{
				return;
			}
			lock (gate)
			{
				Live("tutorials")[name] = new Dictionary<string, object>()
				{
					{ "version", Wire.Long(Wire.Get(_progress, "version")) },
					{ "step", Wire.Long(Wire.Get(_progress, "step")) },
					{ "phase", Wire.Long(Wire.Get(_progress, "phase")) },
				};
			}
		}

		/// <summary>Marks the notices read up to the latest one.</summary>
		public void ReadInfo()
		{
			lock (gate)
			{
				Dictionary<string, object> info = Live("info");
				info["read_time"] = Wire.Long(Wire.Get(info, "latest_time"));
			}
		}

		/// <summary>The quest map of a chapter, or the first chapter when none is asked; null when there is none.</summary>
		public Dictionary<string, object> GetQuestMap(int? _chapterId)
		{
			foreach (object chapter in ListSection("quest_maps"))
			{
				var map = chapter as Dictionary<string, object>;
				if (map != null && (!_chapterId.HasValue || Wire.Int(Wire.Get(map, "chapter_id")) == _chapterId.Value))
				{
					return map;
				}
			}
			return null;
		}
	}
}
