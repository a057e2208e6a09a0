// Stand-in for the game's servers: the quest variants' state: the character quests' and scenario quests' chapters, the locked quests with the keys the player holds, and the star chests received.
using System.Collections.Generic;
using System.Linq;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>The chapter of these maps, or the first when none is asked (the caller holds the gate); null when there is none.</summary>
		private static Dictionary<string, object> Chapter(List<object> _maps, int? _chapterId)
		{
			foreach (object chapter in _maps)
			{
				if (!_chapterId.HasValue || Wire.Int(Wire.Get(Wire.Map(chapter), "chapter_id")) == _chapterId.Value)
				{
					return Wire.Map(chapter);
				}
			}
			return null;
		}

		private static long StarTotal(Dictionary<string, object> _chapter)
		{
			long total = 0;
			foreach (object quest in Wire.Map(Wire.Get(_chapter, "quest_infos")).Values)
			{
				total += Wire.Long(Wire.Get(Wire.Map(quest), "star"));
			}
			return total;
		}

		/// <summary>A character's quest chapter with the stars its quests hold (empty when there is none); null when the character has no quests.</summary>
		public Dictionary<string, object> CharacterQuestMap(int _characterId, int? _chapterId)
		{
			lock (gate)
			{
				Dictionary<string, object> quests = Wire.Map(Wire.Get(Live("character_quests"), _characterId.ToString()));
				if (quests == null)
				{
					return null;
				}
				// a chapter the character does not have is an empty map, as the quest map's
				Dictionary<string, object> chapter = Wire.Map(Wire.Copy(Chapter(Wire.List(Wire.Get(quests, "maps")), _chapterId)));
				if (chapter == null)
				{
					return new Dictionary<string, object>();
				}
				chapter["star_total"] = StarTotal(chapter);
				return chapter;
			}
		}

		/// <summary>
		/// Gives the chest of that star count of a chapter (a character's when _characterId is not 0, else the
		/// quest map's): refused when it is received already or the chapter's quests hold fewer stars.
		/// </summary>
		public int ReceiveStarReward(int _characterId, int _chapterId, int _star, List<int> _itemIds)
		{
			lock (gate)
			{
				Dictionary<string, object> chapter = Chapter(_characterId != 0 ? Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("character_quests"), _characterId.ToString())), "maps")) : Wire.List(Wire.Get(data, "quest_maps")), _chapterId);
				Dictionary<string, object> chest = null;
				foreach (object reward in Wire.List(Wire.Get(chapter, "star_rewards")))
				{
					if (Wire.Int(Wire.Get(Wire.Map(reward), "star")) == _star)
					{
						chest = Wire.Map(reward);
					}
				}
				if (chest == null)
				{
					return StateConst.STATE_NO_MASTER_QUEST_STAR_REWARD;
				}
				if (Wire.Get(chest, "is_received") as bool? == true)
				{
					return StateConst.STATE_QUEST_STAR_REWARD_ALREADY_RECEIVED;
				}
				if (StarTotal(chapter) < _star)
				{
					return StateConst.STATE_QUEST_STAR_REWARD_LESS_STAR;
				}
				foreach (object reward in Wire.List(Wire.Get(chest, "rewards")))
				{
					int id = Wire.Int(Wire.Get(Wire.Map(reward), "item_id"));
					Grant(Wire.Int(Wire.Get(Wire.Map(reward), "content_type")), id, Wire.Long(Wire.Get(Wire.Map(reward), "amount")));
					_itemIds.Add(id);
				}
				chest["is_received"] = true;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>A key held as the locked quests show it: content_id and content_amount.</summary>
		private Dictionary<string, object> HeldKey(int _keyId)
		{
			return new Dictionary<string, object>() { { "content_id", (long)_keyId }, { "content_amount", ItemAmount(_keyId) } };
		}

		/// <summary>The locked quests' characters, each with the amounts held of its keys, and the super key held.</summary>
		public Dictionary<string, object> LockedQuestList()
		{
			Dictionary<string, object> locked = Section("locked_quests");
			int superKeyId = Wire.Int(Wire.Get(locked, "super_key_id"));
			var list = new List<object>();
			foreach (object character in Wire.Map(Wire.Get(locked, "characters")).Values)
			{
				Dictionary<string, object> row = Wire.Map(character);
				row.Remove("quests");
				row["normal_key_amount"] = ItemAmount(Wire.Int(Wire.Get(row, "normal_key_content_id")));
				row["special_key_amount"] = ItemAmount(Wire.Int(Wire.Get(row, "special_key_content_id")));
				list.Add(row);
			}
			return new Dictionary<string, object>() { { "super_key_id", (long)superKeyId }, { "super_key_amount", ItemAmount(superKeyId) }, { "locked_quest_list", list } };
		}

		/// <summary>A character's locked quests (one a difficulty) and the keys they take as held; null when the character has none.</summary>
		public Dictionary<string, object> LockedQuests(int _characterId)
		{
			Dictionary<string, object> locked = Section("locked_quests");
			Dictionary<string, object> character = Wire.Map(Wire.Get(Wire.Map(Wire.Get(locked, "characters")), _characterId.ToString()));
			if (character == null)
			{
				return null;
			}
			var keys = new List<object>()
			{
				HeldKey(Wire.Int(Wire.Get(character, "normal_key_content_id"))),
				HeldKey(Wire.Int(Wire.Get(character, "special_key_content_id"))),
				HeldKey(Wire.Int(Wire.Get(locked, "super_key_id"))),
			};
			return new Dictionary<string, object>() { { "character_id", (long)_characterId }, { "quests", Wire.List(Wire.Get(character, "quests")) }, { "keys", keys } };
		}

		/// <summary>
		/// Takes the keys a locked quest run spends, its own key then super keys for the rest: refused when the
		/// keys named do not cover the quest's cost or the player holds fewer.
		/// </summary>
		public int SpendLockedQuestKeys(int _characterId, int _difficulty, int _runs, Dictionary<string, object> _keys)
		{
			Dictionary<string, object> quests = LockedQuests(_characterId);
			lock (gate)
			{
				foreach (object quest in Wire.List(Wire.Get(quests, "quests")))
				{
					Dictionary<string, object> entry = Wire.Map(quest);
					if (Wire.Int(Wire.Get(entry, "difficulty")) != _difficulty)
					{
						continue;
					}
					int keyId = Wire.Int(Wire.Get(entry, "spend_key_id"));
					int superKeyId = Wire.Int(Wire.Get(Live("locked_quests"), "super_key_id"));
					long keyAmount = Wire.Long(Wire.Get(_keys, "key_amount"));
					long superKeyAmount = Wire.Long(Wire.Get(_keys, "super_key_amount"));
					if (keyAmount + superKeyAmount < Wire.Long(Wire.Get(entry, "spend_key_amount")) * _runs || ItemAmount(keyId) < keyAmount || ItemAmount(superKeyId) < superKeyAmount)
					{
						return StateConst.STATE_LOCKED_QUEST_LESS_KEY;
					}
					Grant(3, keyId, -keyAmount);
					Grant(3, superKeyId, -superKeyAmount);
					return StateConst.STATE_OK;
				}
			}
			return StateConst.STATE_NO_MASTER_LOCKED_QUEST_MASTER;
		}

		/// <summary>A scenario event's chapter of a difficulty (its current one when none is asked), with the event's difficulties.</summary>
		public Dictionary<string, object> ScenarioQuestMap(int _eventId, int _difficulty, int? _chapterId)
		{
			Dictionary<string, object> scenario = Wire.Map(Wire.Get(Section("scenario_quests"), _eventId.ToString()));
			var maps = new List<object>();
			foreach (object chapter in Wire.List(Wire.Get(scenario, "maps")))
			{
				if (Wire.Int(Wire.Get(Wire.Map(chapter), "difficulty")) == (_difficulty != 0 ? _difficulty : Wire.Int(Wire.Get(scenario, "difficulty"))))
				{
					maps.Add(chapter);
				}
			}
			// with no chapter asked, the first not cleared (the last when all are)
			Dictionary<string, object> map = _chapterId.HasValue ? Chapter(maps, _chapterId) : Wire.Map(maps.Find(_c => Wire.Get(Wire.Map(_c), "is_clear") as bool? != true) ?? (maps.Count > 0 ? maps[maps.Count - 1] : null));
			// a chapter the event lacks is an empty map, as the quest map's chapters are
			return scenario == null ? null : new Dictionary<string, object>() { { "map", map ?? new Dictionary<string, object>() }, { "difficulties", Wire.Get(scenario, "difficulties") } };
		}

		/// <summary>A scenario difficulty's chapters in order, the completed ones by chapter id and the last one reached.</summary>
		public Dictionary<string, object> ScenarioQuestChapters(int _eventId, int _difficulty)
		{
			Dictionary<string, object> scenario = Wire.Map(Wire.Get(Section("scenario_quests"), _eventId.ToString()));
			if (scenario == null)
			{
				return null;
			}
			var chapters = new List<object>();
			var complete = new Dictionary<string, object>();
			long last = 0;
			foreach (object chapter in Wire.List(Wire.Get(scenario, "maps")))
			{
				Dictionary<string, object> map = Wire.Map(chapter);
				if (Wire.Int(Wire.Get(map, "difficulty")) != _difficulty)
				{
					continue;
				}
				long id = Wire.Long(Wire.Get(map, "chapter_id"));
				chapters.Add(new Dictionary<string, object>() { { "chapter_id", id } });
				complete[id.ToString()] = Wire.Get(map, "is_clear") as bool? == true;
				last = System.Math.Max(last, id);
			}
			return new Dictionary<string, object>() { { "difficulty", (long)_difficulty }, { "last_chapter_id", last }, { "complate", complete }, { "chapters", chapters } };
		}

		/// <summary>A variant quest's detail: its battle's data with the waves' enemies in one list, and its entry of the map.</summary>
		public Dictionary<string, object> VariantQuestDetail(int _questId, Dictionary<string, object> _info)
		{
			Dictionary<string, object> quest = Wire.Map(Wire.Get(Section("variant_quests"), _questId.ToString()));
			if (quest == null || _info == null)
			{
				return null;
			}
			return Detail(quest, _info);
		}

		/// <summary>
		/// Starts a variant quest as a quest starts: its stamina leaves the player and the battle goes back
		/// ("items": each wave's enemies by id, "qk", "quest": the rewards and times). Refused when the
		/// stamina is short.
		/// </summary>
		public int StartVariantQuest(int _questId, Dictionary<string, object> _place, out Dictionary<string, object> _battle)
		{
			lock (gate)
			{
				_battle = null;
				Dictionary<string, object> quest = Wire.Map(Wire.Get(Section("variant_quests"), _questId.ToString()));
				if (quest == null)
				{
					return StateConst.STATE_QUEST_NOT_YET;
				}
				Dictionary<string, object> player = Live("player");
				long stamina = Wire.Long(Wire.Get(player, "stamina")) - Wire.Long(quest["spend_stamina"]);
				if (stamina < 0)
				{
					return StateConst.STATE_PLAYER_LESS_STAMINA;
				}
				player["stamina"] = stamina;
				var waves = new Dictionary<string, object>();
				List<object> list = Wire.List(quest["waves"]);
				for (int i = 0; i < list.Count; i++)
				{
					var byId = new Dictionary<string, object>();
					foreach (object enemy in Wire.List(list[i]))
					{
						string id = Wire.Str(Wire.Get(Wire.Map(enemy), "character_id"));
						byId[id] = Wire.List(Wire.Get(byId, id));
						((List<object>)byId[id]).Add(enemy);
					}
					waves[(i + 1).ToString()] = byId;
				}
				quest.Remove("waves");
				_battle = new Dictionary<string, object>() { { "items", waves }, { "qk", System.Guid.NewGuid().ToString("N") }, { "quest", quest } };
				data["variant_play"] = new Dictionary<string, object>() { { "qk", _battle["qk"] }, { "packet_type", Wire.Get(_place, "packet_type") }, { "additional_id", Wire.Get(_place, "additional_id") }, { "chapter_id", Wire.Get(_place, "chapter_id") }, { "difficulty", Wire.Get(_place, "difficulty") }, { "quest_id", (long)_questId } };
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The end of the variant quest started with this key (null when the key is not a variant quest's): on a win
		/// its entry reads back cleared with its best stars (a scenario's or character's chapter too, once all its
		/// quests are), and it gives what a quest's clear gives.
		/// </summary>
		public int? EndVariantQuest(string _key, int _judge, int _star, List<object> _party)
		{
			lock (gate)
			{
				Dictionary<string, object> play = Wire.Map(Wire.Get(data, "variant_play"));
				if (play == null || Wire.Str(play["qk"]) != _key)
				{
					return null;
				}
				data.Remove("variant_play");
				if (_judge != JUDGE_WIN)
				{
					return StateConst.STATE_OK;
				}
				string questId = Wire.Str(play["quest_id"]);
				int packet = Wire.Int(play["packet_type"]);
				Dictionary<string, object> entry = null;
				if (packet == 10004)
				{
					entry = Wire.Map(Wire.List(Wire.Get(Wire.Map(Wire.Get(Wire.Map(Wire.Get(Live("locked_quests"), "characters")), Wire.Str(play["additional_id"]))), "quests")).Find(_q => Wire.Int(Wire.Get(Wire.Map(_q), "difficulty")) == Wire.Int(play["difficulty"])));
				}
				else
				{
					Dictionary<string, object> owner = Wire.Map(Wire.Get(Live(packet == PacketConst.PK_SCENARIO_QUEST_START ? "scenario_quests" : "character_quests"), Wire.Str(play["additional_id"])));
					Dictionary<string, object> chapter = Wire.Map(Wire.List(Wire.Get(owner, "maps")).Find(_c => Wire.Int(Wire.Get(Wire.Map(_c), "chapter_id")) == Wire.Int(play["chapter_id"]) && Wire.Get(Wire.Map(Wire.Get(Wire.Map(_c), "quest_infos")), questId) != null));
					entry = Wire.Map(Wire.Get(Wire.Map(Wire.Get(chapter, "quest_infos")), questId));
					entry["is_clear"] = true;
					entry["is_current"] = false;
					chapter["is_clear"] = Wire.Map(chapter["quest_infos"]).Values.All(_q => Wire.Get(Wire.Map(_q), "is_clear") as bool? == true);
				}
				entry["star"] = (long)System.Math.Max(Wire.Int(Wire.Get(entry, "star")), _star);
				GiveQuestRewards(Wire.Map(Wire.Get(Live("variant_quests"), questId)), _party);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Raids a character's or locked quest cleared with three stars (additional_id the character; null when it is
		/// 0, not a variant quest) "amount" times, a speed ticket (19001) a run, as its start spends: a locked quest's
		/// keys named, a character quest's stamina; each run gives what a clear gives (listed in _runs), and the raid its bonus mana. Refused below
		/// three stars or short of tickets, stamina or keys.
		/// </summary>
		public int? RaidVariantQuest(Dictionary<string, object> _request, List<object> _runs, out long _bonus)
		{
			_bonus = 0;
			int characterId = Wire.Int(Wire.Get(_request, "additional_id"));
			if (characterId == 0)
			{
				return null;
			}
			string questId = Wire.Str(Wire.Get(_request, "quest_id"));
			int amount = Wire.Int(Wire.Get(_request, "amount"));
			Dictionary<string, object> keys = Wire.Map(Wire.Get(_request, "keys"));
			lock (gate)
			{
				Dictionary<string, object> quest = Wire.Map(Wire.Get(Live("variant_quests"), questId));
				Dictionary<string, object> entry = keys != null
					? Wire.Map(Wire.List(Wire.Get(Wire.Map(Wire.Get(Wire.Map(Wire.Get(Live("locked_quests"), "characters")), characterId.ToString())), "quests")).Find(_q => Wire.Str(Wire.Get(Wire.Map(_q), "quest_id")) == questId))
					: Wire.Map(Wire.Get(Wire.Map(Wire.Get(Chapter(Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("character_quests"), characterId.ToString())), "maps")), Wire.Int(Wire.Get(_request, "chapter_id"))), "quest_infos")), questId));
				if (quest == null || entry == null || amount <= 0)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				Dictionary<string, object> player = Live("player");
				long cost = Wire.Long(quest["spend_stamina"]) * amount;
				int state = Wire.Int(Wire.Get(entry, "star")) < 3 ? StateConst.STATE_QUEST_RAID_LESS_STAR : ItemAmount(19001) < amount ? StateConst.STATE_ITEM_LESS_ITEM
					: Wire.Long(Wire.Get(player, "stamina")) < cost ? StateConst.STATE_PLAYER_LESS_STAMINA
					: keys != null ? SpendLockedQuestKeys(characterId, Wire.Int(Wire.Get(entry, "difficulty")), amount, keys) : StateConst.STATE_OK;
				if (state != StateConst.STATE_OK)
				{
					return state;
				}
				player["stamina"] = Wire.Long(Wire.Get(player, "stamina")) - cost;
				Grant(3, 19001, -amount);
				RaidRuns(quest, amount, _runs);
				_bonus = Wire.Long(Wire.Get(quest, "raid_bonus_mana"));
				Grant(1, 0, _bonus);
				entry["play_count"] = Wire.Long(Wire.Get(entry, "play_count")) + amount;
				return StateConst.STATE_OK;
			}
		}
	}
}
