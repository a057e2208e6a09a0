// Stand-in for the game's servers: the quests' packets: the map, a quest's detail, its start and end, and the raid.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;
using RC4 = Saga.RC4;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The chapter asked for (or the current one) with its quests' data, as ReceivedQuestMaps reads "map".</summary>
		[Packet(PacketConst.PK_QUEST_MAP_INFO)]
		private void QuestChapter(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			object chapter = Wire.Get(_request, "chapter_id");
			_reply["map"] = State.QuestChapter(chapter == null ? (int?)null : Wire.Int(chapter)) ?? new Dictionary<string, object>();
		}

		/// <summary>A quest's detail under "quest"; a quest not open is refused.</summary>
		[Packet(PacketConst.PK_QUEST_DETAIL_INFO)]
		private void QuestDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			// a character quest's (additional_id the character) is of the character's map (GameServer.QuestVariants.cs)
			if (Wire.Int(Wire.Get(_request, "additional_id")) != 0)
			{
				CharacterQuestDetail(_request, _reply);
				return;
			}
			Dictionary<string, object> quest = State.QuestDetail(Wire.Int(Wire.Get(_request, "chapter_id")), Wire.Int(Wire.Get(_request, "quest_id")));
			if (quest == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_QUEST_NOT_YET;
				return;
			}
			_reply["quest"] = quest;
		}

		/// <summary>The start: the battle (waves, key, rewards) RC4-encrypted under "enc" with the key the auth exchange gave, and the player with the stamina spent.</summary>
		[Packet(PacketConst.PK_QUEST_START)]
		private void QuestStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle;
			int state = State.StartQuest(Wire.Int(Wire.Get(_request, "chapter_id")), Wire.Int(Wire.Get(_request, "quest_id")), out battle);
			_reply["state_code"] = (long)state;
			if (state != StateConst.STATE_OK)
			{
				return;
			}
			servers.Log(socket.Name + ": quest " + Wire.Get(_request, "quest_id") + " started, stamina left " + Wire.Get(State.Section("player"), "stamina"));
			_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(battle)));
			_reply["player"] = Wire.ToJson(State.Section("player"));
		}

		/// <summary>The end: the encrypted result (key, judge, stars, party) read back; the player, items and characters after the rewards.</summary>
		[Packet(PacketConst.PK_QUEST_END)]
		private void QuestEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var result = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			int judge = Wire.Int(Wire.Get(result, "cleared_quest"));
			int star = Wire.Int(Wire.Get(result, "star"));
			int state = State.EndVariantQuest(Wire.Str(Wire.Get(result, "qk")), judge, star, Wire.List(Wire.Get(Wire.Map(Wire.Get(result, "party")), "own"))) ?? State.EndQuest(Wire.Str(Wire.Get(result, "qk")), judge, star, Wire.List(Wire.Get(Wire.Map(Wire.Get(result, "party")), "own")));
			_reply["state_code"] = (long)state;
			servers.Log(socket.Name + ": quest end judge " + judge + ", star " + star + " -> state " + state);
			if (state == StateConst.STATE_OK)
			{
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.Section("items"));
				_reply["characters"] = Wire.ToJson(State.Section("characters"));
			}
		}

		/// <summary>
		/// The battle's log of a wave and of its end (60001, whose answer the handler reads for its state only): logged, nothing kept:
		/// the skills and ultimates fired, the largest ultimate hit, each fighter's largest hit and its damage to each target
		/// (attacker, target, damage, by character id).
		/// </summary>
		[Packet(60001)]
		private void QuestBattleLog(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			servers.Log(socket.Name + ": battle log: action skills " + Wire.Get(_request, "action_skill_count") + ", auto skills " + Wire.Get(_request, "auto_skill_count")
				+ ", ultimates " + Wire.Get(_request, "limit_burst_count") + " (largest hit " + Wire.Get(_request, "max_limit_burst_damage") + "), largest hits "
				+ Wire.ToJson(Wire.Get(_request, "max_damage")) + ", damage " + Wire.ToJson(Wire.Get(_request, "damage")));
		}

		/// <summary>The raid: each run's exp, mana and drops under "quest" (JSON text), no bonus, and the player and items after them.</summary>
		[Packet(PacketConst.PK_QUEST_RAID)]
		private void QuestRaid(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (VariantQuestRaid(_request, _reply)) return;
			var runs = new List<object>();
			int state = State.RaidQuest(Wire.Int(Wire.Get(_request, "chapter_id")), Wire.Int(Wire.Get(_request, "quest_id")), Wire.Int(Wire.Get(_request, "amount")), runs);
			_reply["state_code"] = (long)state;
			if (state == StateConst.STATE_OK)
			{
				_reply["quest"] = Wire.ToJson(runs);
				_reply["bonus"] = 0L;
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.Section("items"));
			}
		}

		private RC4 QuestCipher()
		{
			RC4 rc4 = new RC4();
			rc4.SetKey(servers.SharedKey);
			return rc4;
		}
	}
}
