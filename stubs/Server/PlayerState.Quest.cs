// Stand-in for the game's servers: the quests' state: the chapters' progress (player.json's "quest_maps"), each quest's
// data (data/quest.json's "quests"), the stamina a start spends, and what a clear gives and opens.
using System;
using System.Collections.Generic;
using StateConst = Saga.StateConst;
using CommonConst = Saga.CommonConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		private const int JUDGE_WIN = 1;

		/// <summary>The chapter's map with each quest's type, stamina, symbol and size from the quests' data.</summary>
		public Dictionary<string, object> QuestChapter(int? _chapterId)
		{
			lock (gate)
			{
				Dictionary<string, object> map = GetQuestMap(_chapterId);
				foreach (object info in (Wire.Get(map, "quest_infos") as Dictionary<string, object> ?? new Dictionary<string, object>()).Values)
				{
					Dictionary<string, object> quest = QuestData(Wire.Int(Wire.Get(Wire.Map(info), "quest_id")));
					foreach (string key in new[] { "type", "spend_stamina", "symbol_id", "is_large" })
					{
						if (quest != null && quest.ContainsKey(key))
						{
							Wire.Map(info)[key] = quest[key];
						}
					}
				}
				return map;
			}
		}

		private Dictionary<string, object> QuestData(int _questId)
		{
			return Wire.Map(Wire.Copy(Wire.Get(Live("quests"), _questId.ToString())));
		}

		/// <summary>The map's entry of a quest the player can play (open or current), or null.</summary>
		private Dictionary<string, object> PlayableQuest(int _chapterId, int _questId)
		{
			foreach (object chapter in Wire.List(Wire.Get(data, "quest_maps")))
			{
				if (Wire.Int(Wire.Get(Wire.Map(chapter), "chapter_id")) != _chapterId)
				{
					continue;
				}
				var info = Wire.Map(Wire.Get(Wire.Map(Wire.Get(Wire.Map(chapter), "quest_infos")), _questId.ToString()));
				if (info != null && (Wire.Get(info, "is_open") is true || Wire.Get(info, "is_current") is true))
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>A quest's detail: its data with the waves' enemies in one list, and its progress on the map; null when it is not open.</summary>
		public Dictionary<string, object> QuestDetail(int _chapterId, int _questId)
		{
			lock (gate)
			{
				Dictionary<string, object> info = PlayableQuest(_chapterId, _questId);
				Dictionary<string, object> quest = QuestData(_questId);
				if (info == null || quest == null)
				{
					return null;
				}
				return Detail(quest, info);
			}
		}

		/// <summary>A quest's data with its waves' enemies in one list, and its entry of the map.</summary>
		private static Dictionary<string, object> Detail(Dictionary<string, object> _quest, Dictionary<string, object> _info)
		{
			var enemies = new List<object>();
			foreach (object wave in Wire.List(_quest["waves"]))
			{
				enemies.AddRange(Wire.List(wave));
			}
			_quest.Remove("waves");
			_quest["enemies"] = enemies;
			foreach (KeyValuePair<string, object> pair in _info)
			{
				_quest[pair.Key] = pair.Value;
			}
			return _quest;
		}

		/// <summary>
		/// Starts a quest: its stamina leaves the player and the battle is kept under a new key
		/// ("items": each wave's enemies by id, "quest": the rewards and times). Refused when the quest
		/// is not open or the stamina is short.
		/// </summary>
		public int StartQuest(int _chapterId, int _questId, out Dictionary<string, object> _battle)
		{
			lock (gate)
			{
				_battle = null;
				Dictionary<string, object> quest = QuestData(_questId);
				if (PlayableQuest(_chapterId, _questId) == null || quest == null)
				{
					return StateConst.STATE_QUEST_NOT_YET;
				}
				Dictionary<string, object> player = Live("player");
				long stamina = Wire.Long(Wire.Get(player, "stamina"));
				if (stamina < Wire.Long(quest["spend_stamina"]))
				{
					return StateConst.STATE_PLAYER_LESS_STAMINA;
				}
				player["stamina"] = stamina - Wire.Long(quest["spend_stamina"]);
				var waves = new Dictionary<string, object>();
				List<object> list = Wire.List(quest["waves"]);
				for (int i = 0; i < list.Count; i++)
				{
					var byId = new Dictionary<string, object>();
					foreach (object enemy in Wire.List(list[i]))
					{
						string id = Wire.Str(Wire.Get(Wire.Map(enemy), "character_id"));
						if (!byId.ContainsKey(id))
						{
							byId[id] = new List<object>();
						}
						((List<object>)byId[id]).Add(enemy);
					}
					waves[(i + 1).ToString()] = byId;
				}
				quest.Remove("waves");
				_battle = new Dictionary<string, object>() { { "items", waves }, { "qk", Guid.NewGuid().ToString("N") }, { "quest", quest } };
				data["quest_play"] = new Dictionary<string, object>() { { "qk", _battle["qk"] }, { "chapter_id", (long)_chapterId }, { "quest_id", (long)_questId } };
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Ends the quest started under that key. A win (judge 1) clears it with the stars (its best
		/// kept), opens the next quest as the current one, and gives the mana, the player's exp, the
		/// party's exp and the enemies' drops; any end counts a play. Refused for another key.
		/// </summary>
		public int EndQuest(string _key, int _judge, int _star, List<object> _party)
		{
			lock (gate)
			{
				var play = Wire.Map(Wire.Get(data, "quest_play"));
				if (play == null || Wire.Str(play["qk"]) != _key)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				data.Remove("quest_play");
				int chapterId = Wire.Int(play["chapter_id"]);
				int questId = Wire.Int(play["quest_id"]);
				Dictionary<string, object> info = PlayableQuest(chapterId, questId);
				Dictionary<string, object> quest = QuestData(questId);
				info["play_count"] = Wire.Long(Wire.Get(info, "play_count")) + 1;
				if (_judge != JUDGE_WIN)
				{
					return StateConst.STATE_OK;
				}
				info["is_clear"] = true;
				info["star"] = (long)Math.Max(Wire.Int(Wire.Get(info, "star")), _star);
				int nextId = Wire.Int(Wire.Get(quest, "next_quest_id"));
				if (nextId != 0 && Wire.Get(info, "is_current") is true)
				{
					info["is_current"] = false;
					foreach (object chapter in Wire.List(Wire.Get(data, "quest_maps")))
					{
						if (Wire.Int(Wire.Get(Wire.Map(chapter), "chapter_id")) == chapterId)
						{
							Wire.Map(Wire.Get(Wire.Map(chapter), "quest_infos"))[nextId.ToString()] = new Dictionary<string, object>()
							{
								{ "quest_id", (long)nextId }, { "star", 0L }, { "is_clear", false }, { "is_open", true }, { "is_current", true },
							};
						}
					}
				}
				GiveQuestRewards(quest, _party);
				return StateConst.STATE_OK;
			}
		}

		private void GiveQuestRewards(Dictionary<string, object> _quest, List<object> _party)
		{
			AddReward(CommonConst.CONTENT_TYPE_MANA, 0, Wire.Long(Wire.Get(_quest, "reward_mana")));
			Dictionary<string, object> player = Live("player");
			player["exp"] = Wire.Long(Wire.Get(player, "exp")) + Wire.Long(Wire.Get(_quest, "exp_player"));
			foreach (object id in _party)
			{
				var chara = Wire.Map(Wire.Get(Live("characters"), Wire.Str(id)));
				if (chara != null)
				{
					chara["exp"] = Wire.Long(Wire.Get(chara, "exp")) + Wire.Long(Wire.Get(_quest, "exp_character"));
				}
			}
			foreach (object wave in Wire.List(Wire.Get(_quest, "waves")))
			{
				foreach (object enemy in Wire.List(wave))
				{
					foreach (object item in Wire.List(Wire.Get(Wire.Map(enemy), "items")))
					{
						AddReward(CommonConst.CONTENT_TYPE_ITEM, Wire.Int(item), 1);
					}
				}
			}
		}

		/// <summary>
		/// Raids a cleared quest of three stars _amount times: the stamina of each run leaves the
		/// player, and each run gives what a clear gives (its exp, mana and drops, listed in _runs).
		/// Refused below three stars or when the stamina is short.
		/// </summary>
		public int RaidQuest(int _chapterId, int _questId, int _amount, List<object> _runs)
		{
			lock (gate)
			{
				Dictionary<string, object> info = PlayableQuest(_chapterId, _questId);
				Dictionary<string, object> quest = QuestData(_questId);
				if (info == null || quest == null || _amount <= 0)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (Wire.Int(Wire.Get(info, "star")) < 3)
				{
					return StateConst.STATE_QUEST_RAID_LESS_STAR;
				}
				Dictionary<string, object> player = Live("player");
				long cost = Wire.Long(quest["spend_stamina"]) * _amount;
				if (Wire.Long(Wire.Get(player, "stamina")) < cost)
				{
					return StateConst.STATE_PLAYER_LESS_STAMINA;
				}
				player["stamina"] = Wire.Long(Wire.Get(player, "stamina")) - cost;
				RaidRuns(quest, _amount, _runs);
				info["play_count"] = Wire.Long(Wire.Get(info, "play_count")) + _amount;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>_amount runs of a raided quest: each gives what a clear gives (its exp, mana and drops, listed in _runs).</summary>
		private void RaidRuns(Dictionary<string, object> _quest, int _amount, List<object> _runs)
		{
			for (int i = 0; i < _amount; i++)
			{
				var items = new Dictionary<string, object>();
				foreach (object wave in Wire.List(_quest["waves"]))
				{
					foreach (object enemy in Wire.List(wave))
					{
						foreach (object item in Wire.List(Wire.Get(Wire.Map(enemy), "items")))
						{
							items[Wire.Str(item)] = Wire.Long(Wire.Get(items, Wire.Str(item))) + 1;
						}
					}
				}
				GiveQuestRewards(_quest, new List<object>());
				_runs.Add(new Dictionary<string, object>() { { "exp", _quest["exp_player"] }, { "mana", _quest["reward_mana"] }, { "items", items } });
			}
		}
	}
}
