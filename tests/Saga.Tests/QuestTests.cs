using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// Quests: the quest map holder fed the server's answers through Network's dispatch, what the
	/// quest screens ask of it, the quest start's answer, and the tower's top answer.
	/// </summary>
	public class QuestTests : IClassFixture<QuestTests.Online>
	{
		/// <summary>Logged in to the stand-in servers, with the game's holders and masters made as InitializeGameData makes them.</summary>
		public class Online : World, IDisposable
		{
			public readonly StandInServers Servers;

			public Online()
			{
				Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-quest-" + Guid.NewGuid().ToString("N"));
				PlayerLoop.FixedFrameTime = 1f / 30f;
				Servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null });
				PlatformSdk.Register();
				SagaPlayer.Program.PointAt(Servers);
				GameManager game = GameManager.Instance;
				if (!Network.Instance.GameServer.IsConnected())
				{
					Authentication.Instance.Auth(Servers.AuthUrl, (IMessage _msg) => {});
					Until(() => Network.Instance.GameServer.IsConnected());
				}
				if (game.questMapHolder == null)
				{
					game.InitializeGameData().MoveNext();
					PlayerLoop.RunUntil(() => game.master.TowerMaster.isInitialized && game.master.CombineMaster.isInitialized, 600);
				}
			}

			public void Dispose()
			{
				Network.Instance.GameServer.Disconnect();
				Servers.Dispose();
			}
		}

		public QuestTests(Online _online)
		{
			Assert.True(Network.Instance.GameServer.IsConnected(), "not logged in");
		}

		internal static bool Until(Func<bool> _condition, int _seconds = 30)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
			while (DateTime.UtcNow < end && !_condition())
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(2);
			}
			return _condition();
		}

		/// <summary>An answer as Network.Update hands it on: the game models first (then the receiver, see Deliver).</summary>
		static PacketMessage Answer(int _type, int _state, Dictionary<string, object> _data)
		{
			_data["state_code"] = _state;
			PacketMessage msg = PacketMessage.Create(_type, _data);
			GameManager.Instance.UpdateGameModels(msg);
			return msg;
		}

		/// <summary>
		/// An accepted answer handed to the receiver's [PacketDispatch] methods as Network maps them. A refused
		/// one is given to the handler method itself, since Network's error popup needs the dialog prefab.
		/// </summary>
		static void Deliver(object _receiver, int _type, Dictionary<string, object> _data)
		{
			Network.Instance.GetPacketHandler(_receiver)(Answer(_type, 1, _data));
		}

		static Dictionary<string, object> D(params object[] _pairs)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i < _pairs.Length; i += 2)
			{
				d[(string)_pairs[i]] = _pairs[i + 1];
			}
			return d;
		}

		static List<object> L(params object[] _items)
		{
			return new List<object>(_items);
		}

		static Dictionary<string, object> Chapter(int _id, int _openLevel, bool _clear, params Dictionary<string, object>[] _quests)
		{
			Dictionary<string, object> quests = new Dictionary<string, object>();
			foreach (Dictionary<string, object> quest in _quests)
			{
				quests[quest["quest_id"].ToString()] = quest;
			}
			return D("chapter_id", _id, "open_level", _openLevel, "is_clear", _clear, "quest_infos", quests, "star_rewards", L(
				D("star", 3, "is_received", true, "rewards", L(D("content_type", 1, "item_id", 1001, "amount", 2))),
				D("star", 6, "rewards", L(D("content_type", 1, "item_id", 1002, "amount", 1)))));
		}

		[Fact]
		public void QuestMapAnswerFillsTheChaptersTheMapScreenLooksUp()
		{
			QuestMapHolder holder = GameManager.Instance.questMapHolder;
			// the request without a chapter: the server answers with the player's current chapter
			holder.LoadChapterDataFromServer();
			Assert.True(holder.waiting);
			Assert.True(Until(() => !holder.waiting), "the quest map is not answered");
			Assert.True(holder.IsInitialized());
			Assert.Equal(1, holder.Get(1).chapterId);
			Assert.Null(holder.Get(2));
			// the stand-in player's chapter 1 holds three quests, the first cleared with 3 stars
			Assert.Equal(3, holder.Get(1).GetQuestInformations().Count);
			Assert.Equal(3, holder.Get(1).GetQuestInformation(10101).star);

			Deliver(holder, PacketConst.PK_QUEST_MAP_INFO, D("map", Chapter(2, 10, false,
				D("quest_id", 20101, "is_open", true, "is_clear", true, "star", 3, "symbol_id", 12),
				D("quest_id", 20102, "is_current", true, "star", 0))));
			QuestMap two = holder.Get(2);
			Assert.NotNull(holder.Get(1));		// chapters add up in the same maps
			Assert.Same(holder.GetQuestMaps(), two.questMaps);
			Assert.Equal(3, two.GetQuestInformation(20101).star);
			Assert.True(two.GetQuestInformation(20101).isClear);
			Assert.Null(two.GetQuestInformation(20103));
			Assert.Equal(20102, two.lastQuestId);
			Assert.Equal(20102, holder.GetQuestMaps().GetCurrentQuestId());
			Assert.True(two.enabled);
			// the treasure chests open at their stars; the first is received
			Assert.Equal(new List<int>() { 3, 6 }, two.GetNecessaryStarsToOpenTreasures());
			Assert.True(two.IsOpendStarReward(0));
			Assert.False(two.IsOpendStarReward(1));
			Assert.Equal(1001, two.GetStarReward(0).rewards[0].id);
			// a chapter opens at its level; one not fetched yet is let through until it is
			Assert.False(holder.GetQuestMaps().EnableChapter(2, 9));
			Assert.True(holder.GetQuestMaps().EnableChapter(2, 10));
			Assert.True(holder.GetQuestMaps().EnableChapter(7, 1));

			// a refused answer changes nothing and sends the player back to the start
			Assert.Equal(PacketResult.POPUP_FAILURE_JUMP_START, holder.ReceivedQuestMaps(Answer(PacketConst.PK_QUEST_MAP_INFO, 2,
				D("map", Chapter(2, 10, false)))));
			Assert.Equal(2, holder.state);
			Assert.Equal(2, holder.Get(2).GetQuestInformations().Count);
		}

		[Fact]
		public void LockedQuestAnswerListsDifficultiesWithTheirKeys()
		{
			QuestMapHolder holder = GameManager.Instance.questMapHolder;
			Deliver(holder, PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL, D(
				"quests", L(
					D("difficulty", 3, "quest_id", 90103, "character_id", 101001, "spend_key_id", 7003, "spend_key_amount", 3),
					D("difficulty", 1, "quest_id", 90101, "character_id", 101001, "spend_key_id", 7001, "spend_key_amount", 1)),
				"keys", L(7001, 7003)));
			LockedQuest locked = holder.LockedQuestData;
			Assert.Equal(new[] { 1, 3 }, locked.questList.ConvertAll((q) => q.Difficulty));
			Assert.Equal(7003, locked.questList[1].SpendKeyId);
			Assert.Equal(3, locked.questList[1].SpendKeyAmount);
			Assert.Equal(2, locked.keys.Count);

			// a refused answer keeps what was there and reports its state
			Assert.Equal(PacketResult.SUCCESS, holder.ReceivedLockedQuestDifficultyLevel(Answer(PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL, 2, D("quests", L()))));
			Assert.Equal(2, holder.state);
			Assert.Same(locked, holder.LockedQuestData);
			Assert.Equal(2, locked.questList.Count);
		}

		[Fact]
		public void ScenarioChapterAnswerListsChaptersInOrderWithTheCompleteOnes()
		{
			Answers.UiPrefabs();
			QuestMapHolder holder = GameManager.Instance.questMapHolder;
			ScenarioQuestChapters chapters = null;
			holder.GetScenarioQuestChapters(3, 2, (ScenarioQuestChapters _chapters) => chapters = _chapters);
			// the stand-in server answers with no chapter data: the holder only stops waiting
			Assert.True(Until(() => !holder.waiting), "the chapter list is not answered");
			Assert.Null(chapters);
			Deliver(holder, PacketConst.PK_SCENARIO_QUEST_CHAPTER_LIST, D("difficulty", 2, "last_chapter_id", 3,
				"complate", D("1", true, "3", false), "chapters", L(D("chapter_id", 3), D("chapter_id", 1), D("chapter_id", 2))));
			Assert.Equal(2, chapters.difficulty);
			Assert.Equal(3, chapters.lastChapterId);
			Assert.Equal(new[] { 1, 2, 3 }, chapters.chapters.ConvertAll((c) => c.chapterId));
			Assert.Equal(new[] { true, false, false }, chapters.chapters.ConvertAll((c) => c.isComplete));
		}

		[Fact]
		public void QuestStartReadsTheSealedBattleAndTheEndAnswersOrReportsTheRefusal()
		{
			Quest quest = Quest.Instance;
			quest.Initialize();
			Assert.Equal(PacketResult.SUCCESS, quest.ReceivedQuestStartCheck(Answer(603, 2, D())));
			Assert.True(quest.isError);
			Assert.False(quest.readyForStart);

			quest.Initialize();
			Dictionary<string, object> enemy = D("character_id", 103001, "level", 3, "items", L(610011, 610012));
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			string sealedBattle = Convert.ToBase64String(rc4.Encrypt(MiniJSON.Json.Serialize(D(
				"items", D("1", D("1", L(enemy)), "2", D("1", L(enemy, enemy))),
				"qk", "clear-key", "quest", D("stage_id", 2411, "wave_time_1", 60, "exp_player", 12, "reward_mana", 300)))));
			Deliver(quest, 603, D("enc", sealedBattle));
			Assert.False(quest.isError);
			Assert.True(quest.readyForStart);
			Dictionary<string, object> battle = quest.GetBattleData();
			Assert.Equal(2411, battle["stageId"]);
			Assert.Single((List<Enemy>)battle["wave1"]);
			Assert.Equal(2, ((List<Enemy>)battle["wave2"]).Count);
			Assert.Equal(new List<int>() { 610011, 610012 }, ((List<Enemy>)battle["wave1"])[0].dropItems);
			Assert.Equal(60, quest.wave1Time);
			Assert.Equal(90, quest.wave2Time);
			Assert.Equal(12, quest.GetExpPlayer());
			Assert.Equal(300, quest.GetRewardMana());

			// the result goes back sealed with the start's key, and waits for the server's answer: a key
			// the server never gave is refused
			quest.End((int)BattleConst.Judge.WIN, 3, new List<Character>());
			Assert.True(quest.waiting);
			Assert.True(Until(() => !quest.waiting), "the quest end is not answered");
			Assert.True(quest.isError);
			quest.Initialize();
			quest.ReceivedQuestEndCheck(Answer(604, 2, D()));
			Assert.True(quest.isError);
		}

		static Dictionary<string, object> Floor(int _id, bool _clear)
		{
			return D("floor_id", _id, "is_clear", _clear, "x", 10, "y", 20, "id", 3, "type", 0, "battle_floor_no", _id * 1000,
				"is_reload_enabled", _id % 2, "appeal_reward", L(D("item_id", 1001, "amount", 2, "content_type", 1), D("item_id", 9, "amount", 9)));
		}

		static Dictionary<string, object> Treasure(long _sequence, int _slot, int _displayed)
		{
			return D("sequence_id", _sequence, "treasure_chest_type", 1, "slot", _slot, "unlock_max_sec", 3600,
				"unlock_need_gem", 5, "is_displayed", _displayed, "unlock_remain_time", 100);
		}

		[Fact]
		public void TowerTopAnswerOrdersTheFloorsAndSortsOutTheTreasures()
		{
			Tower tower = new Tower(5, 1);
			try
			{
				tower.RequestTowerData();
				Assert.True(tower.Waitinig);
				Deliver(tower, 6001, D("map_id", 4, "effect_id", 2, "area_index", 12000, "floor_index", 1, "bgm_type", "2", "is_first_view", 1,
					"floor_infos", D("3", Floor(103, false), "1", Floor(101, true), "2", Floor(102, false)),
					"treasure_chest_infos", L(Treasure(11, 1, 1), Treasure(12, 2, 1), Treasure(13, 0, 0)),
					"own_battle_status", D("init_ac", 40),
					"character_infos", D("101001", D("hp", 500), "102001", D("hp", 0, "ac", 10))));
				Assert.False(tower.Waitinig);
				Assert.Equal(new[] { 101, 102, 103 }, tower.GetFloorData().ConvertAll((f) => f.FloorId));
				// floor_index counts in that order; the last floor is marked
				Assert.Equal(102, tower.GetCurrentFloorData().FloorId);
				Assert.True(tower.GetFloorData(103).IsLast);
				Assert.False(tower.GetFloorData(102).IsLast);
				Assert.True(tower.GetFloorData(101).IsClear);
				Assert.Equal("99999", tower.GetFloorData(101).FloorNo);
				Assert.Equal(new[] { false, true, false }, tower.GetFloorData().ConvertAll((f) => f.IsReloadEnabled));
				Assert.Equal(1001, tower.GetFloorData(102).AppealRewardId);
				Assert.Equal(9999, tower.AreaIndex);
				Assert.Equal("_2", tower.BgmMapPostfix);
				Assert.True(tower.IsFirstView);
				// shown chests fill the slots; the one not shown yet is the new chest, with its full time
				Assert.Equal(new[] { 11L, 12L }, tower.GetTreasuresInSlots().ConvertAll((t) => t.SequenceId));
				Assert.True(tower.HasNewSlotTreasure());
				Assert.Equal(3600, tower.GetNewSlotTreasure().UnlockRemainTime);
				Assert.Equal(100, tower.GetTreasuresInSlots()[0].UnlockRemainTime);
				Assert.Equal(6, tower.GetNewSlotTreasure().GetRewardTreasurePrefabNum());
				Assert.False(tower.HasMaxSlotTreasure());
				// the party's state: a missing AC is the tower's initial one
				Assert.Equal(40, (int)tower.GetCharacterParams()["101001"].ac);
				Assert.Equal(10, (int)tower.GetCharacterParams()["102001"].ac);
				Assert.False(tower.AllRecoverd);

				// a refused answer: the event is over, or the start again; the floors stay
				Assert.Equal(PacketResult.POPUP_FAILURE_JUMP_START, tower.ReceivedTowerData(Answer(6001, 2, D())));
				Assert.Equal(3, tower.GetFloorData().Count);
			}
			finally
			{
				tower.Dispose();
			}
		}
	}
}
