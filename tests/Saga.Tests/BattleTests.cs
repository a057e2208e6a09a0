using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;
using PartyType = Saga.CharacterConst.PartyType;

namespace Saga.Tests
{
	/// <summary>
	/// The battle's rules as BattleController joins them: a BattleModel holding two parties of the
	/// player's characters (from the stand-in servers and the shipped masters), hits resolved
	/// through the controller's notifications and the logic manager's command queue; nothing drawn.
	/// </summary>
	public class BattleTests : IClassFixture<BattleTests.Online>
	{
		/// <summary>Logged in and the game data loaded, as the start does it.</summary>
		public class Online : IDisposable
		{
			readonly StandInServers servers;

			public Online()
			{
				Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-battle-" + Guid.NewGuid().ToString("N"));
				PlayerLoop.FixedFrameTime = 1f / 30f;
				servers = StandInServers.Start(new StandInOptions { AuthPort = 0 });
				PlatformSdk.Register();
				SagaPlayer.Program.PointAt(servers);
				bool answered = false;
				Authentication.Instance.Auth(servers.AuthUrl, (IMessage _msg) => answered = true);
				Until(() => answered && Network.Instance.GameServer.IsConnected());
				GameManager.Instance.StartCoroutine(GameManager.Instance.InitializeGameData());
				Until(() => GameManager.Instance.IsInitializedGameData);
			}

			public void Dispose()
			{
				Network.Instance.GameServer.Disconnect();
				servers.Dispose();
			}
		}

		public BattleTests(Online _online)
		{
			Master m = GameManager.Instance.master;
			Assert.True(GameManager.Instance.IsInitializedGameData, "the game data does not load " + (m == null ? "no master" : m.CommonMaster.isInitialized + " " + m.BattleMaster.isInitialized + " " + m.TowerMaster.isInitialized) + " player " + (GameManager.GetPlayer() != null) + " frame " + Time.frameCount);
		}

		static bool Until(Func<bool> _condition, int _seconds = 30)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
			while (DateTime.UtcNow < end && !_condition())
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(2);
			}
			return _condition();
		}

		/// <summary>A battle of the given characters against the given enemies, set up as the battle scene does.</summary>
		static BattleModel Battle(int[] _players, int[] _enemies)
		{
			BattleModel battle = new BattleModel();
			BattleLogicManager.Instance.SetBattleModel(battle);
			foreach (int id in _players)
			{
				battle.partyManager.playerParty.Add(battle.CreateActor(GameManager.Instance.charactersHolder.Get(id), PartyType.PLAYER));
			}
			foreach (int id in _enemies)
			{
				battle.partyManager.enemyParty.Add(battle.CreateActor(GameManager.Instance.charactersHolder.Get(id), PartyType.ENEMY));
			}
			return battle;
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
			BattleModel battle = Battle(new[] { 101001, 102001 }, new[] { 103001 });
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
				int afterOne = Model(foe).currentHp;
				Assert.InRange(afterOne, 0, full - 1);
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
	}
}
