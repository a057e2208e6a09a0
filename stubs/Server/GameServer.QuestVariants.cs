// Stand-in for the game's servers: the quest variants' requests: the character quests' list and maps, the locked quests' list, difficulties and detail, the scenario quests' maps, details and chapters, and the star chests of a map.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		[Packet(PacketConst.PK_CHARACTER_QUEST_INFO)]
		private void CharacterQuestList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var list = new List<object>();
			foreach (string characterId in State.Section("character_quests").Keys)
			{
				list.Add(new Dictionary<string, object>() { { "character_id", long.Parse(characterId) } });
			}
			_reply["character_quest_list"] = list;
		}

		[Packet(PacketConst.PK_CHARACTER_QUEST_MAP_INFO)]
		private void CharacterQuestMap(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			object chapter = Wire.Get(_request, "chapter_id");
			Dictionary<string, object> map = State.CharacterQuestMap(Wire.Int(Wire.Get(_request, "character_id")), chapter == null ? (int?)null : Wire.Int(chapter));
			if (map == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_CHARACTER_QUEST_OUT_OF_SERVICE;
				return;
			}
			_reply["map"] = map;
		}

		/// <summary>A chest of the quest map (607) or of a character's map (2503, additional_id the character); the player and items go back for the game's UpdateGameModels.</summary>
		[Packet(PacketConst.PK_QUEST_GET_STAR_REWARD)]
		[Packet(PacketConst.PK_CHARACTER_QUEST_GET_STAR_REWARD)]
		private void StarReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var itemIds = new List<int>();
			_reply["state_code"] = (long)State.ReceiveStarReward(Wire.Int(Wire.Get(_request, "additional_id")), Wire.Int(Wire.Get(_request, "chapter_id")), Wire.Int(Wire.Get(_request, "star")), itemIds);
			if (Wire.Long(_reply["state_code"]) == StateConst.STATE_OK)
			{
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.GetItems(itemIds));
			}
			servers.Log(socket.Name + ": star chest " + Wire.Get(_request, "star") + " of chapter " + Wire.Get(_request, "chapter_id") + " -> state " + _reply["state_code"] + "; the player holds gems " + Wire.Get(State.Section("player"), "gem_free") + ", mana " + Wire.Get(State.Section("player"), "mana") + ", items " + Wire.ToJson(State.GetItems(itemIds)));
		}

		[Packet(PacketConst.PK_LOCKED_QUEST_INFO)]
		private void LockedQuestList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			foreach (KeyValuePair<string, object> pair in State.LockedQuestList())
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		[Packet(PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL)]
		private void LockedQuestDifficulties(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> quests = State.LockedQuests(Wire.Int(Wire.Get(_request, "character_id")));
			if (quests == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_LOCKED_QUEST_OUT_OF_SERVICE;
				return;
			}
			_reply["quests"] = quests["quests"];
			_reply["keys"] = quests["keys"];
		}

		/// <summary>A difficulty's quest, with the character, the difficulty and the keys held.</summary>
		[Packet(PacketConst.PK_LOCKED_QUEST_DETAIL_INFO)]
		private void LockedQuestDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> quests = State.LockedQuests(Wire.Int(Wire.Get(_request, "character_id")));
			object quest = Wire.List(Wire.Get(quests, "quests")).Find(_q => Wire.Int(Wire.Get(Wire.Map(_q), "difficulty")) == Wire.Int(Wire.Get(_request, "difficulty")));
			if (quest == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_LOCKED_QUEST_MASTER;
				return;
			}
			_reply["quest"] = quest;
			_reply["character_id"] = quests["character_id"];
			_reply["difficulty"] = Wire.Get(Wire.Map(quest), "difficulty");
			_reply["keys"] = quests["keys"];
		}

		[Packet(PacketConst.PK_SCENARIO_QUEST_MAP_INFO)]
		private void ScenarioQuestMap(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			object chapter = Wire.Get(_request, "chapter_id");
			Dictionary<string, object> map = State.ScenarioQuestMap(Wire.Int(Wire.Get(_request, "event_id")), Wire.Int(Wire.Get(_request, "difficulty")), chapter == null ? (int?)null : Wire.Int(chapter));
			if (map == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_EVEMT_OUT_OF_SERVICE;
				return;
			}
			_reply["map"] = map["map"];
			_reply["difficulties"] = map["difficulties"];
		}

		[Packet(PacketConst.PK_SCENARIO_QUEST_DETAIL_INFO)]
		private void ScenarioQuestDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> map = State.ScenarioQuestMap(Wire.Int(Wire.Get(_request, "event_id")), Wire.Int(Wire.Get(_request, "difficulty")), Wire.Int(Wire.Get(_request, "chapter_id")));
			object quest = Wire.Get(Wire.Map(Wire.Get(Wire.Map(Wire.Get(map, "map")), "quest_infos")), Wire.Str(Wire.Get(_request, "quest_id")));
			if (quest == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_EVEMT_OUT_OF_SERVICE;
				return;
			}
			_reply["quest"] = quest;
		}

		[Packet(PacketConst.PK_SCENARIO_QUEST_CHAPTER_LIST)]
		private void ScenarioQuestChapters(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> chapters = State.ScenarioQuestChapters(Wire.Int(Wire.Get(_request, "event_id")), Wire.Int(Wire.Get(_request, "difficulty")));
			if (chapters == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_EVEMT_OUT_OF_SERVICE;
				return;
			}
			foreach (KeyValuePair<string, object> pair in chapters)
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		/// <summary>A character quest's detail (602 with the character as additional_id), from the character's map.</summary>
		private void CharacterQuestDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> map = State.CharacterQuestMap(Wire.Int(Wire.Get(_request, "additional_id")), Wire.Int(Wire.Get(_request, "chapter_id")));
			Dictionary<string, object> quest = State.VariantQuestDetail(Wire.Int(Wire.Get(_request, "quest_id")), Wire.Map(Wire.Get(Wire.Map(Wire.Get(map, "quest_infos")), Wire.Str(Wire.Get(_request, "quest_id")))));
			if (quest == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_QUEST_NOT_YET;
				return;
			}
			_reply["quest"] = quest;
		}

		/// <summary>A variant quest's battle, as a quest's start answers it: RC4-encrypted under "enc", with the player after the stamina spent.</summary>
		private void StartVariantQuest(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle;
			_reply["state_code"] = (long)State.StartVariantQuest(Wire.Int(Wire.Get(_request, "quest_id")), _request, out battle);
			servers.Log(socket.Name + ": quest " + Wire.Get(_request, "quest_id") + " of kind " + Wire.Get(_request, "packet_type") + " started -> state " + _reply["state_code"] + ", stamina left " + Wire.Get(State.Section("player"), "stamina"));
			if (battle != null)
			{
				_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(battle)));
				_reply["player"] = Wire.ToJson(State.Section("player"));
			}
		}

		/// <summary>A scenario quest's end (6104) or a locked quest's (10005): the encrypted result read back as a quest's end is; the player, items and characters after the rewards.</summary>
		[Packet(PacketConst.PK_SCENARIO_QUEST_END)]
		[Packet(10005)]
		private void VariantQuestEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var result = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			int judge = Wire.Int(Wire.Get(result, "cleared_quest"));
			int star = Wire.Int(Wire.Get(result, "star"));
			int state = State.EndVariantQuest(Wire.Str(Wire.Get(result, "qk")), judge, star, Wire.List(Wire.Get(Wire.Map(Wire.Get(result, "party")), "own"))) ?? StateConst.STATE_WRONG_PARAMETERS;
			_reply["state_code"] = (long)state;
			servers.Log(socket.Name + ": variant quest end judge " + judge + ", star " + star + " -> state " + state);
			if (state == StateConst.STATE_OK)
			{
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.Section("items"));
				_reply["characters"] = Wire.ToJson(State.Section("characters"));
			}
		}

		/// <summary>A character's or locked quest's raid (605 with the character as additional_id, which QuestRaid hands here; false for another quest's): each run under "quest" (JSON text), the raid's bonus, and the player and items after them.</summary>
		private bool VariantQuestRaid(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var runs = new List<object>();
			long bonus;
			int? state = State.RaidVariantQuest(_request, runs, out bonus);
			if (state == null)
			{
				return false;
			}
			_reply["state_code"] = (long)state.Value;
			servers.Log(socket.Name + ": raid of quest " + Wire.Get(_request, "quest_id") + " x" + Wire.Get(_request, "amount") + " -> state " + state + "; speed tickets left " + State.ItemAmount(19001) + ", stamina " + Wire.Get(State.Section("player"), "stamina") + ", mana " + Wire.Get(State.Section("player"), "mana"));
			if (state == StateConst.STATE_OK)
			{
				_reply["quest"] = Wire.ToJson(runs);
				_reply["bonus"] = bonus;
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.Section("items"));
			}
			return true;
		}

		/// <summary>A character quest's start: a quest open on the character's map.</summary>
		[Packet(PacketConst.PK_CHARACTER_QUEST_START)]
		private void CharacterQuestStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			CharacterQuestDetail(_request, _reply);
			if (Wire.Long(Wire.Get(_reply, "state_code")) == StateConst.STATE_OK)
			{
				_reply.Remove("quest");
				StartVariantQuest(_request, _reply);
			}
		}

		/// <summary>A locked quest's start (the game's 10004): the keys named are spent first; short of them it is refused with 10002.</summary>
		[Packet(10004)]
		private void LockedQuestStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> keys = Wire.Map(Wire.Get(_request, "keys"));
			_reply["state_code"] = (long)State.SpendLockedQuestKeys(Wire.Int(Wire.Get(_request, "additional_id")), Wire.Int(Wire.Get(_request, "difficulty")), 1, keys);
			servers.Log(socket.Name + ": locked quest " + Wire.Get(_request, "quest_id") + " keys " + Wire.ToJson(keys) + " -> state " + _reply["state_code"]);
			if (Wire.Long(_reply["state_code"]) == StateConst.STATE_OK)
			{
				StartVariantQuest(_request, _reply);
				_reply["items"] = Wire.ToJson(State.GetItems(new[] { Wire.Int(Wire.Get(keys, "key_id")), Wire.Int(Wire.Get(State.Section("locked_quests"), "super_key_id")) }));
			}
		}

		/// <summary>A scenario quest's start (additional_id the event): a quest of the event's map.</summary>
		[Packet(PacketConst.PK_SCENARIO_QUEST_START)]
		private void ScenarioQuestStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_request["event_id"] = Wire.Get(_request, "additional_id");
			ScenarioQuestDetail(_request, _reply);
			if (Wire.Long(Wire.Get(_reply, "state_code")) == StateConst.STATE_OK)
			{
				_reply.Remove("quest");
				StartVariantQuest(_request, _reply);
			}
		}
	}
}
