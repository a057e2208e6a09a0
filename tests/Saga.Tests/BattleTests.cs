using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn.Server;
using UnityEngine;
using Xunit;
using PartyType = Saga.CharacterConst.PartyType;

namespace Saga.Tests
{
	/// <summary>
	/// The battle's rules as BattleController joins them: a BattleModel holding two parties of
	/// characters (a character list answer, the shipped masters; logged in as QuestTests is), hits
	/// resolved through the controller's notifications and the logic manager's command queue.
	/// </summary>
	public class BattleTests : IClassFixture<QuestTests.Online>
	{
		/// <summary>
		/// A battle of the given characters (id, hp, attack, defense, agility) against the given
		/// enemies, their data delivered as a character list answer.
		/// </summary>
		static BattleModel Battle(int[][] _players, int[][] _enemies)
		{
			GameManager game = GameManager.Instance;
			if (!game.charactersHolder.IsInitialized())
			{
				game.charactersHolder.Initialize();
				Assert.True(QuestTests.Until(() => game.charactersHolder.IsInitialized()), "the character list is not answered");
			}
			if (GameManager.GetPlayer().playerId == 0)
			{
				game.UpdateGameModels(PacketMessage.Create(PacketConst.PK_PLAYER_INFO, new Dictionary<string, object>() {
					{ "state_code", 1 }, { "player", MiniJSON.Json.Serialize(new Dictionary<string, object>() { { "player_id", 42 }, { "level", 30 } }) } }));
			}
			Dictionary<string, object> characters = new Dictionary<string, object>();
			foreach (int[] c in _players.Concat(_enemies))
			{
				characters[c[0].ToString()] = new Dictionary<string, object>() {
					{ "character_id", c[0] }, { "player_id", GameManager.GetPlayer().playerId }, { "level", 10 }, { "star", 1 }, { "grade", 1 },
					{ "base_parameters", new Dictionary<string, object>() { { "hp", c[1] }, { "physical_attack", c[2] }, { "magic_attack", c[2] },
						{ "physical_defense", c[3] }, { "magic_defense", c[3] }, { "agility", c[4] } } },
					{ "orbs", Enumerable.Repeat<object>(new Dictionary<string, object>() { { "orb_id", 0 }, { "orb_state", 0 } }, 6).ToList() },
				};
			}
			PacketMessage answer = PacketMessage.Create(PacketConst.PK_CHARACTER_GET_LIST, new Dictionary<string, object>() {
				{ "state_code", 1 }, { "characters", MiniJSON.Json.Serialize(characters) } });
			game.UpdateGameModels(answer);

			BattleModel battle = new BattleModel();
			BattleLogicManager.Instance.SetBattleModel(battle);
			foreach (int[] c in _players)
			{
				battle.partyManager.playerParty.Add(Join(battle, game.charactersHolder.Get(c[0]), PartyType.PLAYER));
			}
			foreach (int[] c in _enemies)
			{
				battle.partyManager.enemyParty.Add(Join(battle, game.charactersHolder.Get(c[0]), PartyType.ENEMY));
			}
			return battle;
		}

		/// <summary>
		/// BattleModel.CreateActor's steps (Actor.CreateCharacterBase, party type, AI), with the debug
		/// view the game makes when the model's bundle is missing, given the animator controller a
		/// character prefab carries.
		/// </summary>
		static Actor Join(BattleModel _battle, Character _info, PartyType _type)
		{
			CharacterBaseView view = CharacterBaseView.DebugCreateCharacter(_info);
			view.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			CharacterBaseModel model = new CharacterBaseModel(_battle.CreateActorId(), _info);
			Actor actor = new Actor(model, view, new CharacterBaseController());
			model.SetPartyType(_type);
			_battle.AddActor(actor);
			actor.logic = new CharacterAI(_battle, model);
			return actor;
		}

		static CharacterBaseModel Model(Actor _actor)
		{
			return (CharacterBaseModel)_actor.model;
		}

		static AttackInformation Hit(Actor _attacker, Actor _target)
		{
			AttackInformation attack = new AttackInformation();
			attack.SetActorId(_attacker.ActorId);
			attack.targets = new List<string>() { _target.ActorId };
			attack.enableDodge = false;
			return attack;
		}

		[Fact]
		public void BattleIsWonWhenTheHitsOfOnePartyFellTheOther()
		{
			BattleModel battle = Battle(new[] { new[] { 911001, 1000, 300, 300, 100 }, new[] { 912001, 1000, 300, 300, 100 } }, new[] { new[] { 913001, 2000, 100, 300, 100 } });
			BattleController controller = new GameObject("battle").AddComponent<BattleController>();
			controller.model = battle;
			NotificationCenter.Instance.AddObserver(controller, "GlobalNotifyAttackHitCheck");
			NotificationCenter.Instance.AddObserver(controller, "GlobalNotifyDefeatCharacter");
			try
			{
				Actor hero = battle.partyManager.playerParty[0];
				Actor foe = battle.partyManager.enemyParty[0];
				int full = Model(foe).currentHp;
				Assert.True(full > 0);

				NotificationCenter.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[] { Hit(hero, foe) });
				BattleLogicManager.Instance.ExecuteCommand(battle);
				// attack 300 on defense 300: (300/2500*1300*300/300 + 300/1400*1800) = 541, spread by 0.9..1.1
				Assert.InRange(full - Model(foe).currentHp, 487, 596);
				Assert.Equal(BattleConst.QuestBattlePhase.START, battle.currentPhase);

				for (int i = 0; i < 1000 && !Model(foe).IsDefeat(); i++)
				{
					NotificationCenter.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[] { Hit(hero, foe) });
					BattleLogicManager.Instance.ExecuteCommand(battle);
				}
				Assert.True(Model(foe).IsDefeat(), "the enemy does not fall");
				Assert.Equal(0, battle.GetActiveCount(PartyType.ENEMY));
				Assert.Equal(2, battle.GetActiveCount(PartyType.PLAYER));
				// the finishing blow on the last wave wins the battle, with every member standing: 3 stars
				Assert.Equal(BattleConst.QuestBattlePhase.BATTLE_WIN, battle.currentPhase);
				Assert.Equal(3, battle.GetResultStar());
			}
			finally
			{
				NotificationCenter.Instance.RemoveAllObserver(controller);
				UnityEngine.Object.Destroy(controller.gameObject);
				Time.timeScale = 1f;
			}
		}

		/// <summary>One hit of _attacker on _target, queued and run as the controller's hit check does; the damage dealt.</summary>
		static int Strike(BattleModel _battle, Actor _attacker, Actor _target)
		{
			int before = Model(_target).currentHp;
			BattleLogicManager.Instance.AddRange(CalculateCharacterBase.Damage(_battle, _target, Hit(_attacker, _target), true));
			BattleLogicManager.Instance.ExecuteCommand(_battle);
			return before - Math.Max(0, (int)Model(_target).currentHp);
		}

		[Fact]
		public void FallenMembersCostStarsAndTheLastOneLosesTheParty()
		{
			BattleModel battle = Battle(new[] { new[] { 911001, 500, 300, 300, 100 }, new[] { 912001, 500, 300, 300, 100 }, new[] { 914001, 500, 300, 300, 100 } },
				new[] { new[] { 913001, 5000, 3000, 300, 100 } });
			List<Actor> party = battle.partyManager.playerParty;
			Actor foe = battle.partyManager.enemyParty[0];

			Strike(battle, foe, party[0]);
			Assert.True(Model(party[0]).IsDefeat(), "a hit far above the HP does not fell");
			Assert.Equal(2, battle.GetActiveCount(PartyType.PLAYER));
			Assert.Equal(2, battle.GetResultStar());
			// a fallen member takes no more damage
			Assert.Empty(CalculateCharacterBase.Damage(battle, party[0], Hit(foe, party[0])));

			Strike(battle, foe, party[1]);
			Strike(battle, foe, party[2]);
			Assert.Equal(0, battle.GetActiveCount(PartyType.PLAYER));
			Assert.Equal(1, battle.GetActiveCount(PartyType.ENEMY));
			// never less than one star
			Assert.Equal(1, battle.GetResultStar());
		}

		[Fact]
		public void AilmentsChangeTheDamageTaken()
		{
			BattleModel battle = Battle(new[] { new[] { 911001, 1000, 300, 300, 100 } }, new[] { new[] { 913001, 90000, 100, 300, 100 } });
			Actor hero = battle.partyManager.playerParty[0];
			Actor foe = battle.partyManager.enemyParty[0];

			// asleep: every hit is critical (x1.3 of 541, spread 0.9..1.1), and the hit wakes it
			Model(foe).AddAilment(SkillConst.StatusAilment.SLEEP, 1, 0, BattleConst.AttackType.NONE, BattleConst.Element.NONE, BattleConst.EffectParamsType.TEMPORARY);
			Assert.True(Model(foe).IsAilment(SkillConst.StatusAilment.SLEEP));
			Assert.InRange(Strike(battle, hero, foe), 633, 775);
			Assert.False(Model(foe).IsAilment(SkillConst.StatusAilment.SLEEP));
			Assert.InRange(Strike(battle, hero, foe), 487, 596);

			// defenceless at 100%: defense counts as 1, (300/2500*1300*300 + 386) = 47186, spread 0.9..1.1
			Model(foe).AddAilment(SkillConst.StatusAilment.DEFENSELESS, 1, 100, BattleConst.AttackType.NONE, BattleConst.Element.NONE, BattleConst.EffectParamsType.TEMPORARY);
			Assert.InRange(Strike(battle, hero, foe), 42467, 51905);
		}

		[Fact]
		public void FasterCharactersActSoonerAndSkillsPickTargetsByTheirSort()
		{
			BattleModel battle = Battle(new[] { new[] { 911001, 1000, 300, 300, 3000 } },
				new[] { new[] { 913001, 900, 100, 300, 100 }, new[] { 914001, 400, 100, 300, 0 }, new[] { 915001, 700, 100, 300, 2000 } });
			CharacterBaseModel fast = Model(battle.partyManager.playerParty[0]);
			List<Actor> foes = battle.partyManager.enemyParty;

			// wait before a normal attack: 4.1 - 2.9*a/(a+1500) + a^-0.02 + 0..0.3
			Assert.InRange(CalculateCharacterBase.AttackChageTime(fast), 3.01f, 3.33f);
			Assert.InRange(CalculateCharacterBase.AttackChageTime(Model(foes[0])), 4.83f, 5.14f);
			// no agility counts as 1, not a division by zero
			Assert.InRange(CalculateCharacterBase.AttackChageTime(Model(foes[1])), 5.09f, 5.41f);
			Assert.Equal(4f * (3000 + 700) / 3000 + 17f, CalculateCharacterBase.SkillChageTime(fast), 3);

			string hero = battle.partyManager.playerParty[0].ActorId;
			Assert.Equal(new[] { foes[1] }, battle.GetTargets(hero, PartyType.ENEMY, BattleConst.TargetSort.HP_ASC));
			Assert.Equal(new[] { foes[2], foes[0] }, battle.GetTargets(hero, PartyType.ENEMY, BattleConst.TargetSort.AGILITY_DESC, BattleConst.TargetCount.MAX_2));
			// a fallen enemy is no target; a count above the party returns all that are left
			Strike(battle, battle.partyManager.playerParty[0], foes[1]);
			Assert.True(Model(foes[1]).IsDefeat());
			Assert.Equal(new[] { foes[0], foes[2] }, battle.GetTargets(hero, PartyType.ENEMY, BattleConst.TargetSort.HP_DESC, BattleConst.TargetCount.MAX_5));
		}

		[Fact]
		public void ActionSkillIsTakenOnlyInTheWaveAndOnlyWhenEnabled()
		{
			BattleModel battle = Battle(new[] { new[] { 911001, 1000, 300, 300, 100 } }, new[] { new[] { 913001, 2000, 100, 300, 100 } });
			BattleController controller = new GameObject("battle").AddComponent<BattleController>();
			controller.model = battle;
			try
			{
				Actor hero = battle.partyManager.playerParty[0];
				Skill skill = new Skill();
				skill.SkillUpdate(990001, 1, SkillConst.Type.TYPE_ACTION);
				// a skill without an asset is ready at once, with no sequences
				Assert.True(skill.isReady);
				Assert.Null(skill.param);

				// a chargeable skill already charging: another request raises the charge count
				Model(hero).IsChargeSkill = true;
				Model(hero).ChargeSkillCount = 1;
				Model(hero).IsActionSkillEnable = true;
				Func<int> request = () => {
					controller.GlobalNotifySkillCreate(hero.ActorId, skill);
					BattleLogicManager.Instance.ExecuteCommand(battle);
					return Model(hero).ChargeSkillCount;
				};
				Assert.Equal(1, request());		// before the wave
				battle.currentPhase = BattleConst.QuestBattlePhase.BATTLE_WAVE;
				battle.currentWavePhase = BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START;
				Assert.Equal(1, request());		// the wave not yet under way
				battle.currentWavePhase = BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN;
				Assert.Equal(2, request());
				Model(hero).AddAilment(SkillConst.StatusAilment.SLEEP, 1, 0, BattleConst.AttackType.NONE, BattleConst.Element.NONE, BattleConst.EffectParamsType.TEMPORARY);
				Assert.Equal(2, request());		// asleep: skills are blocked
			}
			finally
			{
				UnityEngine.Object.Destroy(controller.gameObject);
			}
		}
	}
	/// <summary>
	/// The boss quest in the run that cleared the quest before it (the second battle of one scene's
	/// kind, whose first controller went with its scene): the boss's wave and gauge, the ultimate the player fires
	/// when its gauge is full, whose damage step the boss loses, and auto to the win, which gives the server's rewards of the quest.
	/// </summary>
	public class BossQuestJobTests : IClassFixture<World>
	{
		static BattleController Battle(int _questId)
		{
			SagaPlayer.Program.Tap("baseMapIcon(" + _questId + ")");
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]) == "ok", 20));
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]) == "ok", 20));
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "QuestBattle", 20));
			BattleController battle = UnityEngine.Object.FindObjectOfType<QuestBattleScene>().controller;
			Assert.True(StartPathTests.Until(() => battle.model != null && battle.model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN, 60));
			return battle;
		}

		[Fact]
		public void BossWaveTakesTheUltimateAndFallsToAuto()
		{
			using (StandInServers servers = StartPathTests.Home("bossquest"))
			{
				var boss = (Dictionary<string, object>)Wire.List(Wire.List(((Dictionary<string, object>)servers.State.Section("quests")["10104"])["waves"])[0])[0];
				SagaPlayer.Program.Call("HomeMain", "PressQuestButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Tap("Buttons/Button").StartsWith("tapped"), 20));
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10103)") != null, 60));
				BattleController battle = Battle(10103);
				Assert.True(StartPathTests.Until(() => battle.model.autoPlay || SagaPlayer.Program.Call("BattleUIView", "OnAutoButton", new string[0]) == null, 30));
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ResultView/Win/ButtnNext") != null, 120));
				SagaPlayer.Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10104)/imageArrow") != null, 60));
				long mana = Wire.Long(servers.State.Section("player")["mana"]);

				battle = Battle(10104);
				Assert.IsType<QuestBossBattleController>(battle);
				CharacterBaseModel bossModel = (CharacterBaseModel)battle.model.GetBossActor().model;
				Assert.Equal(Wire.Int(Wire.Get(Wire.Map(boss["base_parameters"]), "hp")), bossModel.info.hp);
				UnityEngine.UI.Slider gauge = battle.uiView.bossHpGuage.GetComponent<UnityEngine.UI.Slider>();
				Assert.True(StartPathTests.Until(() => gauge.value < 0.9f, 60), "the boss's gauge does not fall");
				Assert.InRange(gauge.value, bossModel.currentHp / (float)bossModel.info.hp - 0.01f, 1f);

				// the gauge full, its button turns the party's icons to their ultimates; a member's icon fires it
				Assert.True(StartPathTests.Until(() => (int)battle.model.ultimatePoint == 100, 300), "the ultimate gauge does not fill: " + battle.model.currentPhase + " " + battle.model.ultimatePoint);
				SagaPlayer.Program.Call("BattleUIView", "OnCharacterModeChange", new string[0]);
				CharacterUIView member = UnityEngine.Object.FindObjectsOfType<CharacterUIView>().First(v => v.battleModel == battle.model && ((CharacterBaseModel)battle.model.FindActor(v.ActorId).model).IsEnableSkill());
				CharacterBaseModel memberModel = (CharacterBaseModel)battle.model.FindActor(member.ActorId).model;
				// the boss, the first enemy, loses the ultimate's damage step, which its first step (paralysis) keeps it from
				// dodging: the step's rate on the boss, within the damage's spread (0.9 to 1.1 of it, 1.3 on a critical), or
				// all it had left
				int hp = (int)bossModel.currentHp;
				member.OnPointerUp();
				Assert.Equal(BattleConst.QuestBattlePhase.ULTIMATE_BURST, battle.model.currentPhase);
				Assert.True(StartPathTests.Until(() => battle.model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WAVE, 60), "the ultimate does not end");
				Skill ultimate = new Skill();
				ultimate.SkillUpdate(memberModel.info.ultimeteSkillId, 1, SkillConst.Type.TYPE_ULTIMATE);
				Assert.True(StartPathTests.Until(() => ultimate.isReady, 10));
				SkillSeqActivate step = ultimate.param.seqActivate.First(s => s.effecttype == SkillConst.EffectType.DAMAGE);
				var info = new AttackInformation() { atkRate = step.GetPower() / 100f, element = step.element, attributeRate = battle.model.attributeRate };
				info.SetAttackType(step.attackType);
				List<int> damages = Enumerable.Range(0, 400).Select(i => {
					info.IsCritical = i % 2 == 1;
					BattleConst.Bonus bonus = BattleConst.Bonus.NORMAL;
					return CalculateCharacterBase.GetDamage(memberModel, bossModel, info, ref bonus);
				}).ToList();
				Assert.InRange(hp - Math.Max(0, (int)bossModel.currentHp), Math.Min(damages.Min(), hp), Math.Min(damages.Max(), hp));

				Assert.True(StartPathTests.Until(() => bossModel.IsDefeat() || battle.model.autoPlay || SagaPlayer.Program.Call("BattleUIView", "OnAutoButton", new string[0]) == null, 30));
				Assert.True(StartPathTests.Until(() => battle.model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_WIN, 300), "the boss does not fall");
				Assert.True(StartPathTests.Until(() => Wire.Long(servers.State.Section("player")["mana"]) != mana, 30));
				Assert.Equal(mana + Wire.Long(((Dictionary<string, object>)servers.State.Section("quests")["10104"])["reward_mana"]), Wire.Long(servers.State.Section("player")["mana"]));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
