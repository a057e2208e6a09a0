/*
 * Feeds hand-built server answers to the game's holders without a socket. Game builds the holders
 * and masters and seeds a player, once for each CharactersHolder instance. Answer wraps a
 * dictionary as a packet with a state code and runs it through GameManager.UpdateGameModels.
 * Deliver does the same with the OK state and then, if a receiver is given, passes the packet to
 * that receiver's dispatched handler. The tests read characters, orbs, equipment, party results
 * and limits back from the holders, and Serialized sets a field by reflection.
 */
using System.Collections.Generic;
using MiniJSON;
using Saga;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// Characters, equipment, party and item lists, fed server answers as Network hands them on:
	/// GameManager.UpdateGameModels first, then the receiver's [PacketDispatch] methods.
	/// </summary>
	public class CharacterTests : IClassFixture<World>
	{
		/// <summary>
		/// The CharactersHolder the one-time set-up last ran for; a different holder instance, as
		/// after a new game set-up, makes Game initialize the holders and seed the player again.
		/// </summary>
		static CharactersHolder madeFor;

		/// <summary>The game's holders and masters, made as InitializeGameData makes them, with a player.</summary>
		internal static GameManager Game()
		{
			GameManager game = GameManager.Instance;
			// A null holder means InitializeGameData has not run; MoveNext takes only the
			// coroutine's first step, and the masters are then waited for below.
			if (game.charactersHolder == null)
			{
				PlatformSdk.Register();		// as the start program does, before any game code
				game.InitializeGameData().MoveNext();
			}
			// Runs on every call, so no test starts before the combine master has loaded, even
			// when another test began the set-up.
			UnityEngine.PlayerLoop.RunUntil(() => game.master.CombineMaster.isInitialized, 600);
			// While the holder is unchanged, the data earlier tests delivered stays held, which is
			// why each test uses its own character and sequence ids (1001, 1003, 11 and 12, 21 and
			// 22).
			if (madeFor != game.charactersHolder)
			{
				madeFor = game.charactersHolder;
				game.charactersHolder.Initialize();
				game.equipmentHolder.Initialize();
				game.itemHolder.Initialize();
				// Delivered without a receiver, so only UpdateGameModels sees it: player 42 at
				// level 30 with 1000 mana and 50 free gems.
				Deliver(null, PacketConst.PK_PLAYER_INFO, new Dictionary<string, object>() {
					{ "player", Json.Serialize(new Dictionary<string, object>() { { "player_id", 42 }, { "level", 30 }, { "mana", 1000 }, { "gem_free", 50 }, { "gem_paid", 0 } }) },
				});
			}
			return game;
		}

		/// <summary>
		/// An answer as Network.Update hands it on: the game models first, then the receiver's
		/// [PacketDispatch] methods. A refused answer is given to the handler method directly
		/// (Answer), since Network's error popup needs the dialog prefab the test world lacks.
		/// </summary>
		internal static PacketMessage Deliver(object _receiver, int _type, Dictionary<string, object> _data)
		{
			// State 1 is the OK code, the same one CoreTests uses for a reply that reaches both
			// the holders and the handler.
			PacketMessage msg = Answer(_type, _data, 1);
			if (_receiver != null)
			{
				// The handler is built from the receiver's [PacketDispatch] methods; with a null
				// receiver only the game models are updated.
				Network.Instance.GetPacketHandler(_receiver)(msg);
			}
			return msg;
		}

		internal static PacketMessage Answer(int _type, Dictionary<string, object> _data, int _state)
		{
			// Writes into the caller's dictionary, so a dictionary passed twice carries the last
			// state written.
			_data["state_code"] = _state;
			PacketMessage msg = PacketMessage.Create(_type, _data);
			GameManager.Instance.UpdateGameModels(msg);
			return msg;
		}

		[Fact]
		public void CharacterFromServerDataTotalsBaseOrbAndCoordinateParameters()
		{
			GameManager game = Game();
			var chara = new Dictionary<string, object>() {
				{ "character_id", 1001 }, { "player_id", 42 }, { "level", 10 }, { "star", 3 }, { "grade", 2 },
				{ "base_parameters", new Dictionary<string, object>() { { "hp", 1000 }, { "physical_attack", 200 }, { "agility", 150 } } },
				{ "orb_parameters", new Dictionary<string, object>() { { "hp", 10 }, { "physical_attack", 10 } } },
				{ "coordinate_parameters", new Dictionary<string, object>() { { "physical_attack", 20 } } },
			};
			Deliver(null, PacketConst.PK_CHARACTER_GET_LIST, new Dictionary<string, object>() {
				{ "characters", Json.Serialize(new Dictionary<string, object>() { { "1001", chara } }) },
			});

			Character c = game.charactersHolder.Get(1001);
			Assert.True(c.Has);
			Assert.Equal(10, c.level);
			// Orb and coordinate values act as percentages applied in turn: hp 1000 plus 10% is
			// 1100; attack 200 plus 10% is 220, plus 20% is 264; agility has neither and stays
			// 150.
			Assert.Equal(1100, c.hp);					// 1000 * 110%
			Assert.Equal(264, c.physicalAttack);		// 200 * 110% * 120%
			Assert.Equal(150, c.agility);
		}

		/// <summary>
		/// The arguments alternate sequence id and level, so Equipments(11, 1, 12, 1) gives two
		/// pieces of equipment 100 at level 1; an odd count fails on the missing level.
		/// </summary>
		static Dictionary<string, object> Equipments(params object[] _sequenceAndLevel)
		{
			var list = new Dictionary<string, object>();
			for (int i = 0; i < _sequenceAndLevel.Length; i += 2)
			{
				list[_sequenceAndLevel[i].ToString()] = new Dictionary<string, object>() {
					{ "sequence_id", _sequenceAndLevel[i] }, { "equipment_id", 100 }, { "level", _sequenceAndLevel[i + 1] },
				};
			}
			return new Dictionary<string, object>() { { "equipments", Json.Serialize(list) } };
		}

		[Fact]
		public void OrbSlotsFollowTheServerStateTheHeldOrbsAndTheirLevel()
		{
			GameManager game = Game();
			var items = new Dictionary<string, object>();
			var orbMasters = new Dictionary<string, object>();
			foreach (int orb in new[] { 612, 613 })
			{
				items[orb.ToString()] = new Dictionary<string, object>() { { "item_id", orb }, { "amount", 1 }, { "amount_max", 99 } };
				// With the character at level 10, orb 612 (needs level 5) can be set and 613
				// (needs level 20) cannot.
				orbMasters[orb.ToString()] = new Dictionary<string, object>() { { "necessity_level", orb == 612 ? 5 : 20 } };
			}
			Deliver(null, PacketConst.PK_ITEM_LIST, new Dictionary<string, object>() { { "items", Json.Serialize(items) } });
			// Given to itemHolder as the receiver, since the orb masters reach it through its
			// handler.
			Deliver(game.itemHolder, PacketConst.PK_ITEM_GET_ORB_MASTERS, new Dictionary<string, object>() { { "orb_masters", Json.Serialize(orbMasters) } });
			var orbs = new List<object>();
			foreach (int orb in new[] { 611, 612, 613, 614, 615, 616 })
			{
				// Only 611 is sent as set (state 1); 614 to 616 are not held, so their slots read
				// NONE.
				orbs.Add(new Dictionary<string, object>() { { "orb_id", orb }, { "orb_state", orb == 611 ? 1 : 0 } });
			}
			Deliver(null, PacketConst.PK_CHARACTER_GET_LIST, new Dictionary<string, object>() {
				{ "characters", Json.Serialize(new Dictionary<string, object>() { { "1003", new Dictionary<string, object>() {
					{ "character_id", 1003 }, { "player_id", 42 }, { "level", 10 }, { "orbs", orbs } } } }) },
			});

			Character c = game.charactersHolder.Get(1003);
			Assert.Equal(Character.OrbState.EQUIPED, c.GetOrbState(0));
			Assert.Equal(Character.OrbState.EQUIP, c.GetOrbState(1));
			Assert.Equal(Character.OrbState.NOT_EQUIP, c.GetOrbState(2));		// needs level 20
			Assert.Equal(Character.OrbState.NONE, c.GetOrbState(3));
			Assert.True(c.IsOrbsEquipable());
		}

		[Fact]
		public void EnhancementAnswerLevelsTheEquipmentAndSpendsItsMaterials()
		{
			GameManager game = Game();
			Deliver(null, PacketConst.PK_EQUIPMENT_GET_ALL, Equipments(11, 1, 12, 1));
			var requester = new EquipmentRequester();

			requester.EnhanceEquipment(11, new List<long>() { 12 });
			Assert.True(requester.waiting);
			// The answer lists only piece 11, now at level 5, and the material 12 is gone from the
			// holder afterwards.
			var answer = Equipments(11, 5);
			answer["success_type"] = (int)BlacksmithConst.BonusRate.SUPER;
			Deliver(requester, PacketConst.PK_EQUIPMENT_ENHANCEMENT, answer);

			Assert.False(requester.waiting);
			Assert.Equal(5, game.equipmentHolder.Get(11).level);
			Assert.Null(game.equipmentHolder.Get(12));
			Assert.Equal(BlacksmithConst.BonusRate.SUPER, requester.bonusResult);
			requester.Dispose();
		}

		/// <summary>
		/// Each row is a refused state and the result its handler returns; the answer still carries
		/// piece 21 at level 9, yet the level stays 1 and the material stays held.
		/// </summary>
		[Theory]
		[InlineData(205, PacketResult.SUCCESS)]		// the material's skill level is higher: nothing spent
		[InlineData(1712, PacketResult.POPUP_FAILURE_JUMP_START)]		// the equipment is gone
		[InlineData(3, PacketResult.POPUP_FAILURE_SCENE_RELOAD)]
		public void EnhancementNotGrantedKeepsTheMaterials(int _state, PacketResult _result)
		{
			GameManager game = Game();
			Deliver(null, PacketConst.PK_EQUIPMENT_GET_ALL, Equipments(21, 1, 22, 1));
			var requester = new EquipmentRequester();

			requester.EnhanceEquipment(21, new List<long>() { 22 });
			// Answer is called directly, so UpdateGameModels runs with the refused state and the
			// handler's result is read without Network's error popup.
			Assert.Equal(_result, requester.ReceivedEnhanceEquipment(Answer(PacketConst.PK_EQUIPMENT_ENHANCEMENT, Equipments(21, 9), _state)));

			Assert.Equal(_state, requester.state);
			Assert.NotNull(game.equipmentHolder.Get(22));
			Assert.Equal(1, game.equipmentHolder.Get(21).level);
			requester.Dispose();
		}

		[Fact]
		public void EvolutionInfoAnswerGivesTheEvolvedEquipmentAndCost()
		{
			Game();
			var requester = new EquipmentRequester();
			// Sequence 31 was never delivered to the holder; the answer alone supplies the evolved
			// equipment 101 and the cost.
			requester.GetEvolutionInfo(31);
			Deliver(requester, PacketConst.PK_EQUIPMENT_EVOLUTION_INFO, new Dictionary<string, object>() {
				{ "evolved_equipment", Json.Serialize(new Dictionary<string, object>() { { "sequence_id", 31 }, { "equipment_id", 101 }, { "level", 1 } }) },
				{ "evolution_cost", 3000 },
			});
			Assert.Equal(101, requester.tempEquipment.equipmentId);
			Assert.Equal(3000, requester.evolutionCost);
			requester.Dispose();
		}

		[Fact]
		public void RefusedPartySaveIsNeverReady()
		{
			GameManager game = Game();
			PartyHolder parties = game.partyHolder;
			parties.Initialize();

			parties.SaveParty((int)Party.EntryType.ARENA, new Dictionary<string, object>() { { "character_id_1", 1001 }, { "character_id_2", 1002 } });
			// State 3 with empty data: the party save returns a jump to start, where the same
			// state on an enhancement returns a scene reload.
			Assert.Equal(PacketResult.POPUP_FAILURE_JUMP_START, parties.ReceivedSaveParty(Answer(PacketConst.PK_PARTY_SAVE, new Dictionary<string, object>(), 3)));
			Assert.False(parties.ready);
		}

		[Fact]
		public void LimitsFollowTheMasterAndTheHeldAmounts()
		{
			GameManager game = Game();
			int gemLimit = game.master.CommonMaster.Data.GEM_LIMIT;
			Deliver(null, PacketConst.PK_ITEM_LIST, new Dictionary<string, object>() {
				{ "items", Json.Serialize(new Dictionary<string, object>() {
					{ "501", new Dictionary<string, object>() { { "item_id", 501 }, { "amount", 95 }, { "amount_max", 99 } } },
				}) },
			});

			// The gem limit is read from the master, so these bounds follow whatever GEM_LIMIT the
			// shipped data holds.
			Assert.False(LimitChecker.WillGemLimit(gemLimit - GameManager.GetPlayer().gem));		// landing on the limit is allowed
			Assert.True(LimitChecker.WillGemLimit(gemLimit - GameManager.GetPlayer().gem + 1));
			// Item 501 holds 95 of 99: adding 4 lands on 99 and passes, adding 5 would make 100
			// and is over.
			Assert.False(LimitChecker.IsItemLimit(501, 4));
			Assert.True(LimitChecker.IsItemLimit(501, 5));
			Assert.False(LimitChecker.IsItemLimit(502, 1000));		// nothing held: never over
		}

		/// <summary>Sets a [SerializeField], as the scene file would.</summary>
		internal static void Serialized(object _component, string _field, object _value)
		{
			// Climbs from the runtime type through its base types, because GetField with these
			// flags does not return a private field declared on a base class; when no type
			// declares the name, the component is left unchanged.
			for (System.Type type = _component.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				if (field != null) { field.SetValue(_component, _value); return; }
			}
		}
	}
}
