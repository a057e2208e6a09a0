// Stand-in for the game's servers: the tower job's requests: the tower's floors, timers and rentals, a floor's enemy and treasure, a floor's battle (its start and end, RC4-sealed under the auth server's shared key) and a reward floor's treasure.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The event's tower, or null after answering 2201 (the game's "event does not exist").</summary>
		private Dictionary<string, object> TowerOf(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tower = State.GetTower(Wire.Int(Wire.Get(_request, "event_id")));
			if (tower == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_EVEMT_OUT_OF_SERVICE;
			}
			return tower;
		}

		/// <summary>The floors in order, keyed by position, the open one by its index; the treasures over their doors.</summary>
		[Packet(PacketConst.PK_TOWER_TOP)]
		private void TowerTop(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tower = TowerOf(_request, _reply);
			if (tower == null)
			{
				return;
			}
			var floors = new Dictionary<string, object>();
			List<object> list = Wire.List(Wire.Get(tower, "floors"));
			for (int i = 0; i < list.Count; i++)
			{
				Dictionary<string, object> floor = Wire.Map(list[i]);
				floor.Remove("rival");
				floor.Remove("rewards");
				floors[(i + 1).ToString()] = floor;
			}
			foreach (string key in new[] { "map_id", "effect_id", "area_index", "bgm_type", "type", "shop_id" })
			{
				_reply[key] = Wire.Get(tower, key);
			}
			_reply["floor_index"] = (long)PlayerState.OpenFloorIndex(tower);
			_reply["floor_infos"] = floors;
			_reply["own_battle_status"] = new Dictionary<string, object> { { "init_ac", Wire.Get(tower, "init_ac") } };
			_reply["character_infos"] = new Dictionary<string, object>();
			_reply["is_first_view"] = 0L;
		}

		[Packet(PacketConst.PK_TOWER_GET_REST_RETRY_TIME)]
		private void TowerRetryTime(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tower = TowerOf(_request, _reply);
			if (tower != null)
			{
				_reply["rest_retry_time_second"] = Wire.Get(tower, "rest_retry_time_second");
			}
		}

		[Packet(PacketConst.PK_TOWER_GET_REST_RECOVER_TIME)]
		private void TowerRecoverTime(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tower = TowerOf(_request, _reply);
			if (tower != null)
			{
				_reply["rest_recover_time_second"] = Wire.Get(tower, "rest_recover_time_second");
				_reply["special_character_amount"] = Wire.Get(tower, "special_character_amount");
			}
		}

		/// <summary>No player lends characters here.</summary>
		[Packet(PacketConst.PK_TOWER_GET_RENTAL_CHARACTERS)]
		private void TowerRentals(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (TowerOf(_request, _reply) != null)
			{
				_reply["json_characters"] = "[]";
				_reply["rental_max_count"] = 0L;
				_reply["rental_count"] = 0L;
			}
		}

		/// <summary>The open floor's enemy: its characters (characters.json's, by id) and what clearing it gives.</summary>
		[Packet(PacketConst.PK_TOWER_FLOOR_DETAIL_INFO)]
		private void TowerFloorDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (TowerOf(_request, _reply) == null)
			{
				return;
			}
			Dictionary<string, object> floor = State.GetOpenFloor(Wire.Int(Wire.Get(_request, "event_id")));
			Dictionary<string, object> rival = Wire.Map(Wire.Get(floor, "rival"));
			if (rival == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_TOWER_NOT_BATTLE_FLOOR;
				return;
			}
			_reply["rival_player_info"] = new Dictionary<string, object> { { "player_id", 0L }, { "name", Wire.Get(rival, "name") } };
			_reply["rival_characters"] = RivalCharacters(rival);
			_reply["rewards"] = Wire.Get(floor, "rewards");
			_reply["is_npc_enemy"] = 1L;
			_reply["battle_count"] = 0L;
		}

		private List<object> RivalCharacters(Dictionary<string, object> _rival)
		{
			var characters = new List<object>();
			Dictionary<string, object> held = State.Section("characters");
			foreach (object id in Wire.List(Wire.Get(_rival, "character_ids")))
			{
				Dictionary<string, object> character = Wire.Map(Wire.Get(held, Wire.Str(id)));
				character["player_id"] = 0L;
				characters.Add(character);
			}
			return characters;
		}

		/// <summary>A floor's treasure, before it is taken.</summary>
		[Packet(PacketConst.PK_TOWER_REWARD_DETAIL_INFO)]
		private void TowerRewardDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tower = TowerOf(_request, _reply);
			foreach (object floor in Wire.List(Wire.Get(tower, "floors")))
			{
				if (Wire.Get(Wire.Map(floor), "floor_id").Equals(Wire.Long(Wire.Get(_request, "floor_id"))))
				{
					_reply["floor_id"] = Wire.Get(Wire.Map(floor), "floor_id");
					_reply["rewards"] = Wire.Get(Wire.Map(floor), "rewards");
				}
			}
		}

		/// <summary>The open floor's treasure, if it is a reward floor; the area is cleared with its last floor.</summary>
		[Packet(PacketConst.PK_TOWER_GET_REWARD)]
		private void TowerGetReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var rewards = new List<object>();
			_reply["state_code"] = (long)State.TakeTowerReward(Wire.Int(Wire.Get(_request, "event_id")), rewards);
			_reply["reward_items"] = rewards;
			_reply["is_area_clear"] = State.GetOpenFloor(Wire.Int(Wire.Get(_request, "event_id"))) == null ? 1L : 0L;
		}

		/// <summary>The battle of the open floor: its enemy, sealed with the token its end brings back.</summary>
		[Packet(PacketConst.PK_TOWER_BATTLE_START)]
		private void TowerBattleStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int eventId = Wire.Int(Wire.Get(_request, "event_id"));
			Dictionary<string, object> tower = TowerOf(_request, _reply);
			string token = Guid.NewGuid().ToString("N");
			if (tower == null)
			{
				return;
			}
			_reply["state_code"] = (long)State.StartTowerBattle(eventId, token);
			if (Wire.Long(_reply["state_code"]) != StateConst.STATE_OK)
			{
				return;
			}
			Dictionary<string, object> floor = State.GetOpenFloor(eventId);
			var battle = new Dictionary<string, object>
			{
				{ "tk", token },
				{ "rival_characters", RivalCharacters(Wire.Map(Wire.Get(floor, "rival"))) },
				{ "tower_stage_id", Wire.Get(floor, "floor_id") },
				{ "battle_floor_no", Wire.Get(floor, "battle_floor_no") },
				{ "type", Wire.Get(floor, "type") },
				{ "battle", new Dictionary<string, object> {
					{ "own", new Dictionary<string, object> { { "lb", 0L }, { "init_ac", Wire.Get(tower, "init_ac") } } },
					{ "rival", new Dictionary<string, object> { { "lb", 0L }, { "init_ac", Wire.Get(tower, "init_ac") } } } } },
				{ "seed", (long)Environment.TickCount & 0x7fffffff },
			};
			_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(battle)));
		}

		/// <summary>The battle's end: a win clears the floor and gives its rewards ("results").</summary>
		[Packet(PacketConst.PK_TOWER_BATTLE_END)]
		private void TowerBattleEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> end = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			int eventId = Wire.Int(Wire.Get(end, "event_id"));
			var rewards = new List<object>();
			_reply["state_code"] = (long)State.EndTowerBattle(eventId, Wire.Str(Wire.Get(end, "tk"), null), Wire.Int(Wire.Get(end, "judge")), rewards);
			servers.Log("game: tower " + eventId + " battle end, judge " + Wire.Get(end, "judge") + " -> state " + _reply["state_code"]);
			_reply["results"] = rewards.ConvertAll(_r => (object)new Dictionary<string, object> { { "id", Wire.Get(Wire.Map(_r), "item_id") } });
		}
	}
}
