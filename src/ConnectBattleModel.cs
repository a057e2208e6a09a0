/*
 * Runs a networked boss battle for several players and turns what it knows into commands for the
 * UI and the battle logic. Players are kept in a dictionary keyed by player id. After each join,
 * the dictionary is copied into two arrays, one of all players and one of non-local players, and
 * most loops here walk those arrays. Leaving players are queued under a lock by AddLeavePlayer and
 * removed later by DestroyLeavePlayer. Player characters are placed on a ring around the field
 * centre, and enemies are placed as a boss or as guardians in fixed slots. Target choice combines
 * skill-use counts, battle power and BattleRandom rolls, and UI changes are sent through notify to
 * IChangeParamListener.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
	//	Mobageアクションバトルモデル
	public class ConnectBattleModel : BattleModel
	{
		/// <summary>
		/// The "play_mode" of a connect battle: alone, with others, or either.
		/// </summary>
		public enum PlayMode
		{
			SOLO = BattleConst.CONNECT_BATTLE_SOLO_PLAY,
			MULTI = BattleConst.CONNECT_BATTLE_MULTI_PLAY,
			BOTH = SOLO | MULTI,
		}

		/// <summary>
		/// The "reward_flag" of a connect battle reward: given in any play, only in multiplayer,
		/// or the first time in multiplayer.
		/// </summary>
		public enum RewardType
		{
			DEFAULT,
			MULTI_ONLY,
			MULTI_FIRST,
		}

		/// <summary>
		/// Only code inside this assembly can set this. Player returns the same value.
		/// </summary>
		public ConnectBattlePlayer localPlayer { get; internal set; }
		/// <summary>
		/// Stays null until SetMasterClient or ReplacementMasterClient assigns it. SetBattleReady
		/// and IsReadyAllJoinedPlayer check for null, but CreateSkill and CreateSkillWithId read
		/// PlayerId from it directly.
		/// </summary>
		protected ConnectBattlePlayer masterClientPlayer;

		//	参加プレイヤー情報
		protected Dictionary<int, ConnectBattlePlayer> players = new Dictionary<int, ConnectBattlePlayer>();
		/// <summary>
		/// Snapshot arrays that Players and OtherPlayers return. RebuildPlayerListCopies replaces
		/// them with new arrays instead of changing them in place. They start empty, so PlayerCount
		/// is 0 before anyone joins.
		/// </summary>
		protected ConnectBattlePlayer[] otherPlayerListCopy = new ConnectBattlePlayer[0];
		protected ConnectBattlePlayer[] playerListCopy = new ConnectBattlePlayer[0];

		private int intervalTime;
		private int battleTime;
		/// <summary>
		/// Holds -1 until SetCreateRoomPlayerId is called, so before that IsCreateRoom is true only
		/// if the game's player id is -1.
		/// </summary>
		private int createRoomPlayerId = -1;
		/// <summary>
		/// AddLeavePlayer fills this list and DestroyLeavePlayer drains it. Both take a lock on the
		/// list itself while changing it.
		/// </summary>
		private List<int> leavePlayerList = new List<int>();
		/// <summary>
		/// Base angle in degrees for the ring of player characters. Each placement position adds 90
		/// to it in CreatePlayerCharacter.
		/// </summary>
		private float direction = 180f;
		/// <summary>
		/// Cache keyed by actor id. GetSkillPoints refreshes it and returns this same instance each
		/// time.
		/// </summary>
		private Dictionary<string, int> skillPoints = new Dictionary<string, int>();

		public Transform fieldTransfrom;
		public bool IsMultiPlay = true;
		public bool IsOffline;
		public bool Paused;
		public bool IsBreaked { get; set; }

		private int maxBreakPoint;

		/// <summary>
		/// Guardians sorted by formation type. SettingEnemyCharacter uses their combined count to
		/// pick a default slot, and the Remove and Clear methods shrink them.
		/// </summary>
		private List<Actor> frontGuardians = new List<Actor>();
		private List<Actor> magicGuardians = new List<Actor>();
		private List<Actor> rearGuardians = new List<Actor>();

		public int PlayerCount 
		{
			// Checks for null because Dispose sets the snapshot array to null. After disposal this
			// returns 0 and the player loops do nothing.
			get 
			{
				if (Players != null)
				{
					return Players.Length;
				}
				return 0;
			}
		}

		public ConnectBattlePlayer Player
		{
			get 
			{
				return localPlayer;
			}
		}
		public ConnectBattlePlayer MasterClient
		{
			get
			{
				return masterClientPlayer;
			}
		}

		public bool IsCreateRoom
		{
			get
			{
				// Compares the stored room creator with the id of the game's own player, not with
				// localPlayer.
				return this.createRoomPlayerId == GameManager.GetPlayer().playerId;
			}
		}

		public ConnectBattlePlayer[] Players { get { return playerListCopy; } }

		public ConnectBattlePlayer[] OtherPlayers { get { return otherPlayerListCopy; } }

		/// <summary>
		/// A duplicate id is ignored, so the first object registered for an id is kept. The
		/// snapshots are rebuilt only when a new entry is actually added.
		/// </summary>
		public void AddNewPlayer(int _playerId, ConnectBattlePlayer _player)
		{
			if (!this.players.ContainsKey(_playerId))
			{
				this.players[_playerId] = _player;
				RebuildPlayerListCopies();
			}
		}


		/// <summary>
		/// Only queues the leave; nothing is destroyed here. Unknown ids and ids already queued are
		/// skipped, and after Dispose has nulled players the method returns at once.
		/// </summary>
		public void AddLeavePlayer(int _playerId)
		{
			if (this.players == null)
			{
				return;
			}

			if (this.players.ContainsKey(_playerId) && this.leavePlayerList != null)
			{
				lock (this.leavePlayerList)
				{
					if (!this.leavePlayerList.Contains(_playerId))
					{
						this.leavePlayerList.Add(_playerId);
					}
				}
			}
		}

		/// <summary>
		/// The dictionary entry always goes, but the snapshots are rebuilt only for a remote
		/// player. When the local player is removed, it therefore stays in Players until the next
		/// rebuild.
		/// </summary>
		public void RemovePlayer(int _playerId, ConnectBattlePlayer _player)
		{
			this.players.Remove(_playerId);
			if (!_player.IsLocal)
			{
				RebuildPlayerListCopies();
			}
		}

		/// <summary>
		/// Order follows the dictionary's Values enumeration. The others array keeps the same order
		/// with the local player left out.
		/// </summary>
		private void RebuildPlayerListCopies()
		{
			this.playerListCopy = new ConnectBattlePlayer[players.Count];
			players.Values.CopyTo(playerListCopy, 0);
			List<ConnectBattlePlayer> others = new List<ConnectBattlePlayer>();
			foreach(var p in playerListCopy)
			{
				if(!p.IsLocal)
					others.Add(p);
			}
			this.otherPlayerListCopy = others.ToArray();
		}

		/// <summary>
		/// Returns null for an unknown id, and also after Dispose has cleared players.
		/// </summary>
		public ConnectBattlePlayer GetPlayerWithID(int _playerId)
		{
			if (this.players != null && this.players.ContainsKey(_playerId))
			{
				return this.players[_playerId];
			}

			return null;
		}

		public void SetBattleReady(int _playerId, bool _isReady)
		{
			if (this.players != null && this.players.ContainsKey(_playerId))
			{
				// A player's state changes only while they are not OnBattle. Ready messages that
				// arrive mid-battle therefore leave the state alone, but the icon is still
				// updated.
				if (!this.players[_playerId].OnBattle)
				{
					if (_isReady)
					{
						this.players[_playerId].ChangeState(BattleConst.ConnectBattlePlayerState.READY);
					}
					else
					{
						this.players[_playerId].ChangeState(BattleConst.ConnectBattlePlayerState.STANDBY);
					}
				}

				//	ルーム主人である場合は、常に準備完了ではない状態に変更しておく
				if (this.MasterClient == null ||
					_playerId == this.MasterClient.PlayerId)
				{
					// This also applies while no master is known yet, so the icon shows not ready
					// until a master exists.
					_isReady = false;
				}

				ChangeBattleReadyIcon(_playerId, _isReady);
			}
		}

		/// <summary>
		/// Returns true only when the master actually changes to a known player. For example, with
		/// no master and id 5 in players, 5 becomes master and the result is true. Calling again
		/// with 5 returns false, and an unknown id returns false without touching the current
		/// master.
		/// </summary>
		public bool SetMasterClient(int _playerId)
		{
			bool change = this.masterClientPlayer != null && this.masterClientPlayer.PlayerId != _playerId;
			if (this.masterClientPlayer == null)
			{
				change = true;
			}

			if (!change || !this.players.ContainsKey(_playerId))
			{
				return false;
			}

			this.masterClientPlayer = this.players[_playerId];
			return true;
		}

		/// <summary>
		/// _playerId is the player who is leaving. A positive id that is not the current master
		/// changes nothing, while zero or a negative id always forces a new choice. With players
		/// {3, 7, 12} and 3 leaving, the smallest remaining id, 7, becomes master. With one player
		/// or fewer, the local player takes over.
		/// </summary>
		public void ReplacementMasterClient(int _playerId)
		{
			bool removePlayerIsMaster = this.masterClientPlayer != null && this.masterClientPlayer.PlayerId == _playerId;
			bool leavePlayerIsMasterCandidate = _playerId > 0;
			if (leavePlayerIsMasterCandidate && !removePlayerIsMaster)
			{
				return;
			}

			if (this.players.Count <= 1)
			{
				this.masterClientPlayer = this.localPlayer;
			}
			else
			{
				//	ルームのプレイヤー数が1を越える場合
				int nextID = Int32.MaxValue;
				// Scans every key for the lowest id that is not the leaving one. With more than
				// one entry at least one such key exists, so nextID never stays at Int32.MaxValue
				// when the lookup runs.
				foreach (int id in this.players.Keys)
				{
					if (id < nextID && id != _playerId)
					{
						nextID = id;
					}
				}
				this.masterClientPlayer = this.players[nextID];
			}
		}

		public void SetCreateRoomPlayerId(int _playerId)
		{
			this.createRoomPlayerId = _playerId;
		}

		public void DestroyPlayerObjects(int _playerId, ConnectBattlePlayer _player)
		{
			// Removes actors only for remote players. The local player's actors are left in place.
			if (!_player.IsLocal)
			{
				_player.RemoveAllActor();
			}
		}

		public void DestroyLeavePlayer()
		{
			// This count is read without the lock, and it only serves to skip work when nothing is
			// queued.
			if (this.leavePlayerList.Count <= 0)
			{
				return;
			}

			List<int> destroyList = null;
			// The queue is copied and cleared under the lock, so leaves queued during the loop
			// below wait for the next call. The destroy work itself runs outside the lock.
			lock (this.leavePlayerList)
			{
				destroyList = new List<int>(leavePlayerList);
				this.leavePlayerList.Clear();
			}

			for (int index = 0; index < destroyList.Count; ++index)
			{
				int playerId  = destroyList[index];
				ConnectBattlePlayer player = GetPlayerWithID(playerId);

				// Ids whose player has already been removed are skipped. Actors are removed before
				// the dictionary entry, because DestroyPlayerObjects needs the player object.
				if (player != null)
				{
					DestroyPlayerObjects(playerId, player);
					RemovePlayer(playerId, player);
				}
			}
		}

		/// <summary>
		/// Linear scan over every player's actors in snapshot order. The first actor whose ActorId
		/// matches exactly is returned, and null if none does.
		/// </summary>
		public Actor FindPlayerActor(string _actorId)
		{
			for (int i = 0; i < this.PlayerCount; ++i)
			{
				var player = Players[i];
				for (int j = 0; j < player.ActorCount; ++j)
				{
					Actor result = player.Actors[j];
					if (result.ActorId.Equals(_actorId))
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same scan as FindPlayerActor, but it returns the player who owns the matching actor.
		/// </summary>
		public ConnectBattlePlayer FindPlayerForActorId(string _actorId)
		{
			for(int i = 0; i < this.PlayerCount; ++i)
			{
				var player = Players[i];
				for(int j = 0; j < player.ActorCount; ++j)
				{
					Actor result = player.Actors[j];
					if (result.ActorId.Equals(_actorId))
					{
						return player;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only remote players are recalculated. The life bar notification is sent only when
		/// CalcPlayerLife returns true.
		/// </summary>
		public void CalculatePlayerLife()
		{
			for (int i = 0; i < PlayerCount; ++i)
			{
				if (this.Players[i].IsLocal)
				{
					continue;
				}

				if (this.Players[i].CalcPlayerLife())
				{
					UpdatePlayerLife(this.Players[i].PlayerId, this.Players[i].MaxHP, this.Players[i].CurrentHP, true);
				}
			}
		}

		public int CalculatePlayerPowerAverage()
		{
			int average = 0;

			for (int i = 0; i < PlayerCount; ++i)
			{
				average += this.Players[i].TotalPower;
			}

			// Integer division truncates the result. For example, 1000, 1500 and 1600 sum to 4100,
			// which divided by 3 gives 1366.
			return (average / PlayerCount);
		}

		/// <summary>
		/// Returns true for an empty list. The master client does not need to be ready, but while
		/// no master is known, any player who is not ready makes the result false.
		/// </summary>
		public bool IsReadyAllJoinedPlayer()
		{
			for (int i  = 0; i < PlayerCount; ++i)
			{
				if (!this.Players[i].IsReady)
				{
					if (this.MasterClient == null)
					{
						return false;
					}

					if (this.Players[i].PlayerId != this.MasterClient.PlayerId)
					{
						return false;
					}
				}
			}

			return true;
		}

		public void CancelAllPlayerCharactersAction()
		{			
			for (int i = 0; i < PlayerCount; ++i)
			{
				// Skips the game's own player by id rather than by IsLocal. Only enabled
				// CharacterBaseController actors are set to idle.
				if (this.Players[i].PlayerId == GameManager.GetPlayer().playerId)
				{
					continue;
				}

				for (int j = 0; j < this.Players[i].ActorCount; ++j)
				{
					Actor actor = this.Players[i].Actors[j];
					if (actor == null)
					{
						continue;
					}
					if (!(actor.controller is CharacterBaseController))
					{
						continue;
					}
					CharacterBaseController controller = actor.controller as CharacterBaseController;
					if (!controller.IsEnable())
					{
						continue;
					}
					controller.model.SetAnimationIdle();
				}
			}
		}

		public int GetPlayerActiveCharacterCount(int _playerId)
		{
			ConnectBattlePlayer player = this.GetPlayerWithID(_playerId);
			if (player == null)
			{
				return 0;
			}

			int count = 0;
			for (int i = 0; i < player.ActorCount; ++i)
			{
				Actor actor = player.Actors[i];
				CharacterBaseModel model = actor.model as CharacterBaseModel;
				// Counts actors that are not defeated. An unknown player gives 0.
				if (!model.IsDefeat())
				{
					++count;
				}
			}

			return count;
		}

		public void TargetingSkillUsingPlayer(string _actorId)
		{
			ConnectBattlePlayer player = FindPlayerForActorId(_actorId);
			if (player == null)
			{
				return;
			}

			// Each action skill used by one of this player's actors adds one.
			// GetUsingSkillPlayerId reads the count and clears it.
			player.UsingSkillCount++;
		}

		/// <summary>
		/// Builds a map from player id to skill-use count and reads the boss AI's current target.
		/// Without a boss or BossAI, that target stays 0. Players are then tried in the map's
		/// enumeration order, and each player gets one roll per counted skill. A roll of
		/// BattleRandom.Next(0, 100) at or below 60 picks that player. A result of 0 means no
		/// player was picked.
		/// </summary>
		public int GetUsingSkillPlayerId()
		{
			Dictionary<int, int> targets = new Dictionary<int, int>();
			for (int i = 0; i < PlayerCount; ++i)
			{
				ConnectBattlePlayer player = Players[i];
				if (player.UsingSkillCount > 0)
				{
					targets.Add(player.PlayerId, player.UsingSkillCount);
				}
			}

			int bossTargetPlayerId = 0; 

			Actor bossActor = GetBossActor();

			if (bossActor != null)
			{
				BossAI bossAI = bossActor.logic as BossAI;
				if (bossAI != null)
				{
					bossTargetPlayerId = bossAI.GetCurrentTargetPlayerId();
				}
			}

			if (targets.Count > 0)
			{
				// Counts are reset before the result is chosen, so each skill use affects only
				// this one lottery.
				ClearUsingSkillTarget();

				// If the boss is already targeting a player who used a skill, that player is kept
				// without any roll.
				if (targets.ContainsKey(bossTargetPlayerId))
				{
					return bossTargetPlayerId;
				}

				foreach (var data in targets)
				{
					for (int i = 0; i < data.Value; ++i)
					{

						if (BattleRandom.Next(0, 100) <= 60)
						{
							return data.Key;
						}
					}
				}
			}

			return 0;
		}

		public void ClearUsingSkillTarget()
		{
			for (int i = 0; i < PlayerCount; ++i)
			{
				Players[i].UsingSkillCount = 0;
			}
		}

		/// <summary>
		/// Picks the highest TotalPower among players who are OnBattle, and on a tie the earlier
		/// player in the snapshot wins. If no such player has power above 0, the game's own player
		/// id is used.
		/// </summary>
		public int GetStrongFirstPlayerId()
		{
			int basePower = 0;
			int playerId = 0;
			for (int i = 0; i < PlayerCount; ++i)
			{
				ConnectBattlePlayer player = Players[i];
				if (!player.OnBattle)
				{
					continue;
				}

				if (basePower < player.TotalPower)
				{
					playerId = player.PlayerId;
					basePower = player.TotalPower;
				}
			}

			if (playerId == 0)
			{
				playerId = GameManager.GetPlayer().playerId;
			}

			return playerId;
		}

		/// <summary>
		/// Without a local player, the cached dictionary is returned unchanged. Otherwise each
		/// local actor's current skill point value overwrites its entry, and entries for actor ids
		/// that no longer exist stay in the dictionary.
		/// </summary>
		public Dictionary<string, int> GetSkillPoints()
		{
			if (this.Player == null)
			{
				return this.skillPoints;
			}

			for (int i = 0; i < this.Player.ActorCount; ++i)
			{
				string actorId = Player.Actors[i].ActorId;
				CharacterBaseModel model = Player.Actors[i].model as CharacterBaseModel;
				this.skillPoints[actorId] = (int)model.skillPoint.value;
			}
			return this.skillPoints; 
		}

		/// <summary>
		/// Keeps only enemies that are not null and whose controller is enabled. Sorting and the
		/// count limit are left to partyManager.GetTargets.
		/// </summary>
		private List<Actor> GetTargetInEnemies(Actor _actor, BattleConst.TargetSort _sortType = BattleConst.TargetSort.RANGE_NEAR,
			BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
		{
			List<Actor> actors = new List<Actor>();
			for (int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];

				if (actor == null || !actor.controller.IsEnable())
				{
					continue;
				}

				actors.Add(actor);
			}

			return partyManager.GetTargets(actors.ToArray(), _sortType, _count); 
		}


		/// <summary>
		/// Sorting and the count limit are applied to each OnBattle player separately. With MAX_1,
		/// for example, the result can hold one actor from every such player.
		/// </summary>
		private List<Actor> GetTargetInPlayers(Actor _actor, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC,
			BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
		{
			List<Actor> targets = new List<Actor>();
			for (int i = 0; i < PlayerCount; ++i)
			{
				ConnectBattlePlayer player = Players[i];
				if (player == null)
				{
					continue;
				}

				if (!player.OnBattle)
				{
					continue;
				}

				List<Actor> actors = new List<Actor>();
				for (int j = 0; j < player.ActorCount; ++j)
				{
					Actor actor = player.Actors[j];
					if (actor == null || !actor.controller.IsEnable())
					{
						continue;
					}


					actors.Add(actor);
				}
				targets.AddRange(partyManager.GetTargets(actors.ToArray(), _sortType, _count));
			}

			return targets;
		}

		/// <summary>
		/// Picks the player an enemy targets, in this order: a skill-use lottery winner, then the
		/// only player in a solo room, then the strongest player if the requested one is unknown.
		/// Otherwise the requested player can be swapped for another. For example, with target
		/// power 2000 and an average of 1500 the threshold is 25, so each other OnBattle player in
		/// turn has a roll below 25 to take over. The first success wins; if none succeeds, the
		/// requested player is kept.
		/// </summary>
		public int LotteryTargetPlayer(int _targetPlayerId, string _name = null)
		{
			int playerId = GetUsingSkillPlayerId();
			if (playerId != 0)
			{
				return playerId;
			}

			if (this.PlayerCount == 1)
			{
				return GameManager.GetPlayer().playerId;
			}

			playerId = _targetPlayerId;
			ConnectBattlePlayer connectPlayer = GetPlayerWithID(_targetPlayerId);
			if (connectPlayer == null)
			{
				return GetStrongFirstPlayerId();
			}

			int playerBP = connectPlayer.TotalPower;
			int averageBP = CalculatePlayerPowerAverage();

			// A player below the average is more likely to be swapped away, with a threshold of 40
			// instead of 25.
			int threshold = 40;
			if (playerBP >= averageBP)
			{
				threshold = 25;
			}

			for (int i = 0; i < this.PlayerCount; ++i)
			{
				if (!this.Players[i].OnBattle)
				{
					continue;
				}

				if (_targetPlayerId == this.Players[i].PlayerId)
				{
					continue;
				}

				if(BattleRandom.Next(0, 100) < threshold)
				{
					playerId = Players[i].PlayerId;
					break;
				}
			}

			if (playerId == 0)
			{
				playerId = GameManager.GetPlayer().playerId;
			}

			return playerId;
		}

		/// <summary>
		/// Returns an empty list when the acting actor is not an enemy-side actor found by
		/// FindActor, or when no player can be resolved. An unknown player falls back to the
		/// strongest player. When the player is substituted, a SetTargetPlayer BattleCommand with
		/// the new id is queued for the acting actor.
		/// </summary>
		public List<Actor> GetTargetsInPlayer(int _playerId, string _actorId, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC,
			BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
		{
		    List<Actor> result = new List<Actor>();
			Actor actor = FindActor(_actorId);
			if (actor == null)
			{
				return result;
			}

			var player = GetPlayerWithID(_playerId); 
			if (player == null)
			{
				int playerId = GetStrongFirstPlayerId();
				player = GetPlayerWithID(playerId);
				if (player == null)
				{
					return result;
				}
			}
			if (_playerId != player.PlayerId)
			{
				Singleton<BattleLogicManager>.Instance.AddCommand(new BattleCommand(_actorId, "SetTargetPlayer", new List<object>() { player.PlayerId }));
			}

			// A player who is not OnBattle yields no targets, even after the substitution command
			// has been queued.
			if (!player.OnBattle)
			{
				return result;
			}

			List<Actor> actors = new List<Actor>();
			for (int i = 0; i < player.ActorCount; ++i)
			{
				Actor target = player.Actors[i];
				if (target == null || !target.controller.IsEnable())
				{
					continue;
				}
				actors.Add(target); 
			}

			return partyManager.GetTargets(actors.ToArray(), _sortType, _count);
		}

		/// <summary>
		/// A local character is registered, gets an AI, joins playerParty, loses its fog and gets a
		/// UI icon. A remote NPC is registered and gets an AI but is not added to playerParty. A
		/// remote human character only has its view updated. Every character is then placed on the
		/// ring from _position and _index, and its timings are set.
		/// </summary>
		public Actor CreatePlayerCharacter(int _position, int _index, Character _character, bool _isLocal, int _eventId, bool _isNpc = false, int _combo = 1)
		{
			if (_character == null)
			{
				return null;
			}

			string actorId = _character.connectParameters.actorId;

			CharacterBaseController controller = new CharacterBaseController();

			CharacterBaseModel model = new CharacterBaseModel(actorId, _character);

			CharacterBaseView view = CharacterBaseView.CreateCharacter(_character, true);

			Actor actor = new Actor(model, view, controller);

			view.EnableFog(true, 0.5f);

			if (_isLocal)
			{		
				controller.model.SetPartyType(CharacterConst.PartyType.PLAYER);
				AddActor(actor);

				// Attack values are recorded only outside multiplay. CreateEnemyCharacter follows
				// the same rule.
				if (!IsMultiPlay)
				{
					AddAttackValues(CharacterConst.PartyType.PLAYER, controller.model.info.characterId, controller.model.actorId);
				}

				actor.logic = new ConnectCharacterAI(this, model);
				partyManager.playerParty.Add(actor);

				view.EnableFog(false, 0.0f);

				CreateLocalCharacterIcon(model, _combo, _eventId);
			}
			else
			{
				if (_isNpc)
				{
					controller.model.SetPartyType(CharacterConst.PartyType.PLAYER);
					view.LifeCanvas.UpdateSerifPosition(new Vector3(0.1f, 1.7f, 0.1f));
					AddActor(actor);
					actor.logic = new ConnectCharacterAI(this, model);
				}
				else
				{
					view.NotifyPartyType(CharacterConst.PartyType.PLAYER);
					view.LifeCanvas.UpdateSerifPosition(new Vector3(0.1f, 1.7f, 0.1f));
				}

			}	

			//	初期ポジション
			float cenX = 0f;
			float cenZ = 0f;

			Vector3 formationPosition = new Vector3(cenX, 0, cenZ);


			//	他プレイヤーの回転率を追加させる
			float rad = this.direction + (90 * _position);
			if (rad >= 360)
			{
				rad -= 360;
			}

			// Positions 1 and 3 are turned 30 degrees further toward position 0's side of the
			// ring, 1 by subtracting and 3 by adding.
			if (_position == 1)
			{
				rad -= 30.0f;
			}
			else if (_position == 3)
			{
				rad += 30.0f;
			}


			// Index 0, or any index outside 1 to 4, keeps radius 9 and no angle offset. Odd
			// indexes move clockwise and even indexes counter-clockwise, and both reach farther
			// out as the index rises.
			float plusRadius = 9.0f;
			switch (_index)
			{
				case 1:
					rad += 7.0f;
					plusRadius = 10.5f;
					break;
				case 2:
					rad -= 7.0f;
					plusRadius = 10.5f;
					break;
				case 3:
					rad += 15.0f;
					plusRadius = 11.5f;
					break;
				case 4:
					rad -= 15.0f;
					plusRadius = 11.5f;
					break;
			}

			//	各プレイヤー毎のポジションをずらす差分を算出
			float plusX = (plusRadius * Mathf.Sin(rad * Mathf.Deg2Rad));
			float plusZ = (plusRadius * Mathf.Cos(rad * Mathf.Deg2Rad));

			//	パーティ回転率とプレイヤー毎のポジションをずらす差分で座標をずらす
			formationPosition.x += plusX;
			formationPosition.z += plusZ;

			controller.model.SetPosition(formationPosition.x, formationPosition.y, formationPosition.z);
			controller.view.transform.LookAt(Vector3.forward);
			controller.view.SetParent(fieldTransfrom);
			controller.view.BackupCharacterLocation();
			float interval = CalculateCharacterBase.AttackChageTime(controller.model);
			controller.model.SetAttackInterval(interval);
			controller.model.SetAttackDeltaMax();

			// Each higher index shortens the starting action delta by a tenth. Index 3, for
			// example, keeps 70 percent.
			controller.model.actionDeltaTime = (float)controller.model.actionDeltaTime * (1.0f - (_index * 0.1f));

			return actor; 
		}

		/// <summary>
		/// The boss gets a BossAI and joins enemyParty. Its model is placed on the centre line at z
		/// = scale - 2, facing Vector3.back. If connectParameters gives a position, the view
		/// transform is moved there afterwards.
		/// </summary>
		private void SettingBossCharacter(Actor _actor)
		{
			CharacterBaseController controller = _actor.controller as CharacterBaseController;

			//	AI設定
			_actor.logic = new BossAI(this, controller.model);

			partyManager.enemyParty.Add(_actor);

			controller.view.transform.LookAt(Vector3.back);
			controller.model.SetPosition(0, 0, controller.model.info.scale - 2.0f);
			if (controller.model.info.connectParameters.postion != null)
			{
				Vector3 pos = controller.model.info.connectParameters.postion.Value;
				controller.view.transform.position = new Vector3(pos.x, pos.y, pos.z);
			}
			controller.model.SetScale(controller.model.info.scale);
			controller.view.SetParent(fieldTransfrom);
			controller.view.EnableFog(true, 0.5f);

			controller.view.SetConnectBattleShadowActive();

			float interval = CalculateCharacterBase.AttackChageTime(controller.model);
			controller.model.SetAttackInterval(interval);
			controller.model.SetAttackDeltaMax();
		}

		/// <summary>
		/// A guardian gets a GuardianAI, joins enemyParty and is filed under its formation type. It
		/// then goes either to its configured position, facing along z = -1, or to a default slot.
		/// </summary>
		private void SettingEnemyCharacter(Actor _actor)
		{
			CharacterBaseController controller = _actor.controller as CharacterBaseController;
			CharacterBaseModel model = _actor.model as CharacterBaseModel;

			//	AI設定
			_actor.logic = new GuardianAI(this, controller.model);

			//	Enemyとして登録
			partyManager.enemyParty.Add(_actor);

			switch (model.info.type)
			{
			case CharacterConst.FormationType.FRONT:
				this.frontGuardians.Add(_actor);
				break;
			case CharacterConst.FormationType.MAGIC:
				this.magicGuardians.Add(_actor);
				break;
			case CharacterConst.FormationType.REAR:
				this.rearGuardians.Add(_actor);
				break;
			}
			int guardianCount = this.frontGuardians.Count;
			guardianCount += this.magicGuardians.Count;
			guardianCount += this.rearGuardians.Count;
			// After this guardian has been added, the total minus one is its slot. The first
			// guardian gets 0 and the position (4, -6.5).
			guardianCount -= 1;

			if(model.info.connectParameters.postion != null)
			{
				Vector3 pos = model.info.connectParameters.postion.Value;
				controller.view.transform.position = new Vector3(pos.x, pos.y, pos.z);
				controller.view.transform.LookAt(new Vector3(0, pos.y, -1.0f));
			}
			else
			{
				// The Vector3 values are stored as Vector2, so z is dropped. Each entry's x and y
				// are then used as the world x and z.
				Vector2[] positions = { new Vector3(4f, -6.5f), new Vector3(-4f, -6.5f), new Vector3(7.5f, 0), new Vector3(-7.5f, 0) };
				controller.model.SetPosition(positions[guardianCount].x, 0, positions[guardianCount].y);
				controller.view.transform.LookAt(new Vector3(positions[guardianCount].x, 0, -15.0f));
			}
			controller.view.EnableFog(true, 0.5f);
			controller.view.SetParent(fieldTransfrom);

			float interval = CalculateCharacterBase.AttackChageTime(controller.model);
			controller.model.SetAttackInterval(interval);
			controller.model.SetAttackDeltaMax();

			// The slot staggers the guardian's first action the same way _index does for players:
			// slot 2, for example, gives 80 percent.
			controller.model.actionDeltaTime = (float)controller.model.actionDeltaTime * (1.0f - (guardianCount * 0.1f));
		}

		/// <summary>
		/// Every enemy is registered through AddActor as an ENEMY. _character.IsBoss decides
		/// between boss and guardian setup.
		/// </summary>
		public Actor CreateEnemyCharacter(Character _character)
		{
			string actorId = _character.connectParameters.actorId;

			Actor actor = Actor.CreateCharacterBase(actorId, _character, false);

			CharacterBaseController controller = actor.controller as CharacterBaseController;
			controller.model.SetPartyType(CharacterConst.PartyType.ENEMY);

			AddActor(actor);

			if (!IsMultiPlay)
			{
				AddAttackValues(CharacterConst.PartyType.ENEMY, controller.model.info.characterId, controller.model.actorId); 
			}

			if (_character.IsBoss)
			{
				SettingBossCharacter(actor);
			}
			else
			{
				SettingEnemyCharacter(actor);
			}

			return actor;
		}

		/// <summary>
		/// Resets the default slot numbering for the next guardians. Actors already placed are not
		/// moved.
		/// </summary>
		public void ClearEnemyFormations()
		{
			if (this.frontGuardians != null)
			{
				this.frontGuardians.Clear(); 
			}

			if (this.magicGuardians != null)
			{
				this.magicGuardians.Clear(); 
			}

			if (this.rearGuardians != null)
			{
				this.rearGuardians.Clear(); 
			}
		}

		/// <summary>
		/// Matches by ActorId in all three lists. The lower count changes the slot that the next
		/// guardian without a configured position receives.
		/// </summary>
		public void RemoveEnemyFormations(Actor _enemy)
		{
			if (this.frontGuardians != null)
			{
				this.frontGuardians.RemoveAll(x => x.ActorId == _enemy.ActorId); 
			}

			if (this.magicGuardians != null)
			{
				this.magicGuardians.RemoveAll(x => x.ActorId == _enemy.ActorId); 
			}

			if (this.rearGuardians != null)
			{
				this.rearGuardians.RemoveAll(x => x.ActorId == _enemy.ActorId); 
			}
		}

		public int IntervalTime
		{
			get
			{
				return this.intervalTime;
			}
			set
			{
				this.intervalTime = value;
			}
		}
		public int BattleTime
		{
			get
			{
				return this.battleTime;
			}
			set
			{
				this.battleTime = value;
			}
		}
		public int MaxBreakPoint
		{
			get
			{
				return this.maxBreakPoint;
			}
			set
			{
				this.maxBreakPoint = value;
			}
		}

		public override int BattleId { get { return 6; } }

		/// <summary>
		/// Enemy actors are disposed before base.Dispose and player actors after it. All
		/// collections are then cleared and set to null, so PlayerCount returns 0 and
		/// AddLeavePlayer returns at once.
		/// </summary>
		public override void Dispose()
		{
			//	真っ先に消す
			for (int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];
				if (actor == null)
				{
					continue;
				}

				actor.Dispose();
			}

			base.Dispose();

			for (int i = 0; i < PlayerCount; ++i)
			{
				ConnectBattlePlayer player = Players[i];
				if (player == null)
				{
					continue;
				}

				for (int j = 0; j < Players[i].ActorCount; ++j)
				{
					Actor actor = Players[i].Actors[j];
					if (actor == null)
					{
						continue;
					}

					actor.Dispose();
				}
			}

			if (this.players != null)
			{
				this.players.Clear();
				this.players = null;
			}

			if (this.playerListCopy != null)
			{
				this.playerListCopy = null;
			}

			if (this.otherPlayerListCopy != null)
			{
				this.otherPlayerListCopy = null;
			}

			if (this.leavePlayerList != null)
			{
				this.leavePlayerList.Clear();
				this.leavePlayerList = null;
			}

			if (this.skillPoints != null)
			{
				this.skillPoints.Clear();
				this.skillPoints = null;
			}

			if (this.frontGuardians != null)
			{
				this.frontGuardians.Clear();
				this.frontGuardians = null;
			}
			if (this.magicGuardians != null)
			{
				this.magicGuardians.Clear();
				this.magicGuardians = null;
			}
			if (this.rearGuardians != null)
			{
				this.rearGuardians.Clear();
				this.rearGuardians = null;
			}
		}


		/// <summary>
		/// An owner found through FindActor can issue commands. An owner found only among player
		/// actors cannot. Enemy skills issue commands only on the master client and never count
		/// toward player targeting. A player actor's skill shows its name as speech text, and an
		/// action skill increments its owner's skill-use count.
		/// </summary>
		public override void CreateSkillWithId(string _ownerActorId, int _skillId = 0)
		{
			bool command = true;
			bool targetPlayer = true;
			Actor ownerActor = FindActor(_ownerActorId);
			if (ownerActor == null)
			{
				ownerActor = FindPlayerActor(_ownerActorId);
				if (ownerActor == null)
				{
					return;
				}
				else
				{
					// Actors held only by connected players do not issue commands.
					command = false;
				}
			}

			CharacterBaseController own = ownerActor.controller as CharacterBaseController;
			if (own == null)
			{
				return;
			}

			if (!CharacterConst.IsPartyTypePlayer(own.model.partyType))
			{
				if (this.MasterClient.PlayerId != GameManager.GetPlayer().playerId)
				{
					command = false;
				}

				//	敵スキルの場合はプレイヤーへのターゲット設定は行わない
				targetPlayer = false;
			}

			Skill skill = own.model.info.GetSkill(_skillId);
			if (skill == null)
			{
				return;
			}

			if (CharacterConst.IsPartyTypePlayer(own.model.partyType))
			{
				own.view.ShowSerifText(1, skill.skillName);
			}

			BattleSkillAI obj = new BattleSkillAI(this, ownerActor, skill, command);
			if (targetPlayer && obj != null && skill.skillType == SkillConst.Type.TYPE_ACTION)
			{
				TargetingSkillUsingPlayer(_ownerActorId);
			}
		}

		/// <summary>
		/// Applies the same command and targeting rules as CreateSkillWithId to an actor and skill
		/// that are already known.
		/// </summary>
		public override void CreateSkill(Actor _ownerActor, Skill _skill)
		{
			bool command = true;
			bool targetPlayer = true;
			CharacterBaseController own = _ownerActor.controller as CharacterBaseController;
			if (!CharacterConst.IsPartyTypePlayer(own.model.partyType))
			{
				if (this.MasterClient.PlayerId != GameManager.GetPlayer().playerId)
				{
					command = false;
				}

				targetPlayer = false;
			}

			BattleSkillAI obj = new BattleSkillAI(this, _ownerActor, _skill, command);

			if (targetPlayer && obj != null && _skill.skillType == SkillConst.Type.TYPE_ACTION)
			{
				TargetingSkillUsingPlayer(_ownerActor.ActorId);
			}
		}

		public override void NotifyExecuteUltimateburst(string _path, Vector3 _position, Quaternion _rotation)
		{
			// The object array keeps the order path, position, rotation for whatever receives the
			// global notification.
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyUltimateburstExecute", new object[]
				{
					_path, _position, _rotation
				});
		}

		public override List<BattleCommand> UltimateburstCureAll(float _value)
		{
			// Returns null rather than a list, so callers must handle null.
			return null;
		}

		/// <summary>
		/// ENEMY targets come from the enemy party. For other types, CONNECT_ALL gathers targets
		/// from every player. An actor with owner id 0, which is enemy-side, targets the player its
		/// BossAI or GuardianAI currently tracks. A player-owned actor targets its own owner's
		/// actors. A missing actor, model or AI gives an empty list.
		/// </summary>
		public override List<Actor> GetTargets(string _actorId, CharacterConst.PartyType _type, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
		{
			Actor _actor = FindActor(_actorId);
			if (_actor == null)
			{
				_actor = FindPlayerActor(_actorId);
				if (_actor == null)
				{
					return new List<Actor>();
				}
			}

			if (_type == CharacterConst.PartyType.ENEMY)
			{
				return GetTargetInEnemies(_actor, _sortType, _count);
			}
			else
			{
				if (_count != BattleConst.TargetCount.CONNECT_ALL)
				{
					CharacterBaseModel model = _actor.model as CharacterBaseModel;
					if (model == null)
					{
						return new List<Actor>();
					}

					if (model.info.ownerPlayerId == 0)
					{
						if (model.IsBoss())
						{
							BossAI bossAI = _actor.logic as BossAI;
							if (bossAI == null)
							{
								return new List<Actor>();
							}

							int playerId = bossAI.GetCurrentTargetPlayerId();
							return GetTargetsInPlayer(playerId, _actorId, _sortType, _count);
						}
						else
						{
							GuardianAI guardianAI = _actor.logic as GuardianAI;
							if (guardianAI == null)
							{
								return new List<Actor>();
							}

							int playerId = guardianAI.GetCurrentTargetPlayerId();
							return GetTargetsInPlayer(playerId, _actorId, _sortType, _count);
						}
					}

					return GetTargetsInPlayer(model.info.ownerPlayerId, _actorId, _sortType, _count); 
				}

				return GetTargetInPlayers(_actor, _sortType, _count);
			}
		}

		public override Actor GetNearTarget(string _actorId, CharacterConst.PartyType _type)
		{
			// Asks for the closest single target in ascending order and takes its first element,
			// or null if the list is empty.
			List<Actor> actors = GetTargets(_actorId, _type, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1); 
			if (actors.Count > 0)
			{
				return actors[0];
			}
			return null;
		}


		[GlobalNotification]
		public override void GlobalNotifyShowCharacterSerif(int key, bool _isOnePlay, string _actorId = null)
		{
			// No speech text is shown while a story sequence is playing.
			if (this.isStoryPalying)
			{
				return;
			}

			Actor actor = null;
			List<Actor> actors = new List<Actor>();

			if (!string.IsNullOrEmpty(_actorId))
			{
				actor = FindPlayerActor(_actorId);
				if (actor == null)
				{
					return;
				}
				else
				{
					actors.Add(actor);
				}
			}
			else
			{
				// Without an actor id, the local party is shuffled, so a random willing speaker is
				// picked.
				actors.AddRange(partyManager.playerParty);
				actors = ListExtentions.Shuffle(actors);
			}

			CharacterBaseView cbView = null;
			for (int i = 0; i < actors.Count; i++)
			{
				actor = actors[i];
				cbView = actor.view as CharacterBaseView;
				// The first view that accepts the text stops the loop. If none accepts it, cbView
				// ends on the last view tried.
				if (cbView && cbView.ShowSerifText(key, _isOnePlay))
				{
					break;
				}
			}

			// For a one-shot line, RemoveSerifText is called on that final view right after the
			// loop.
			if (_isOnePlay && actor && cbView)
			{
				cbView.RemoveSerifText(key);
			}
		}

		/// <summary>
		/// Both actors are looked up first among registered actors, then among player actors. If
		/// either is missing, or EffectManager returns no effect, nothing is created.
		/// </summary>
		[GlobalNotification]
		public override void GlobalNotifyArrowCreate(string _attackActorId, string _defenseActorId)
		{
			Actor attack = FindActor(_attackActorId);
			if (attack == null)
			{
				attack = FindPlayerActor(_attackActorId);
				if (attack == null)
				{
					return;
				}
			}
			CharacterBaseController attackController = attack.controller as CharacterBaseController;

			Actor defense = FindActor(_defenseActorId);
			if (defense == null)
			{
				defense = FindPlayerActor(_defenseActorId);
				if (defense == null)
				{
					return;
				}
			}
			CharacterBaseController defenseController = defense.controller as CharacterBaseController;

			GameObject gameObject = Singleton<EffectManager>.Instance.Get(attackController.view.GetAttackEffectPath());
			if (gameObject == null)
			{
				return;
			}

			gameObject.transform.localPosition = attackController.view.Emitter.position;

			MoveLinear moveLinear = gameObject.GetComponent<MoveLinear>();
			if (moveLinear == null)
			{
				moveLinear = gameObject.AddComponent<MoveLinear>();
			}

			// The projectile is wrapped in its own registered Actor under a new id, so
			// NotifyUpdateArrowEnd can remove it by that id on arrival.
			ActorModel model = new ActorModel(CreateActorId());
			Actor actor = new Actor(model, moveLinear, null);
			AttackInformation _atkInfo = attackController.model.atkInfo;
			// The attack's parameters are refreshed at launch. The hit check later uses this
			// snapshot, not the values at impact.
			_atkInfo.parameter = attackController.model.AffectParameter();

			moveLinear.SetTarget(defenseController.view.transform);

			NotifyUpdateArrowEnd(attackController.ActorId, moveLinear, actor, _atkInfo);

			// MAGIC and REAR attackers set their own speeds. Any other type keeps the speed
			// already on the MoveLinear.
			if (attackController.model.info.type == CharacterConst.FormationType.MAGIC)
			{
				moveLinear.Speed = 1.0f;
			}

			if (attackController.model.info.type == CharacterConst.FormationType.REAR)
			{
				moveLinear.Speed = 2.0f;
			}

			AddActor(actor);
		}

		/// <summary>
		/// On arrival, the attacker is looked up again. Offline, a local or NPC player's actor also
		/// counts. The hit check is posted only if the attacker still exists, and the projectile
		/// actor is removed either way.
		/// </summary>
		private void NotifyUpdateArrowEnd(string _actorId, MoveLinear _moveLinear, Actor _actor, AttackInformation _atkInfo)
		{
			if (_moveLinear == null)
			{
				return;
			}

			_moveLinear.OnUpdateEndDelegate = () =>
				{
					Actor attackActor = FindActor(_actorId);
					if (IsOffline && attackActor == null)
					{
						ConnectBattlePlayer player = FindPlayerForActorId(_actorId);
						if (player != null)
						{
							if (player.IsLocal || player.IsNpc)
							{
								attackActor = player.GetActor(_actorId);
							}
						}
					}

					if (attackActor != null)
					{
						Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[]
						{
							_atkInfo
						});
					}

					if (_actor != null)
					{	
						RemoveActorWithId(_actor.ActorId);
					}
				};
		}

		/// <summary>
		/// This and the following methods each pass one UI change through notify to
		/// IChangeParamListener.
		/// </summary>
		public void CreateLocalCharacterIcon(CharacterBaseModel _model, int _combo, int _eventId)
		{
			notify.Notify((IChangeParamListener _listener) =>	{
				_listener.NotifyAddCharacterIcon(_model, _combo, _eventId);
			});
		}

		public void CreateBossIcon(CharacterBaseModel _model, int _max, int _first, int _second)
		{
			notify.Notify((IChangeParamListener _listener) =>	{
				_listener.NotifyAddBossIcon(_model, _max, _first, _second);
			});
		}

		public void CreatePlayerInfo(int _playerId, string _name, int _level, int _iconId, int _frameId, bool _isLocal, int _placement)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyAddPlayerInfo(_playerId, _name, _level, _iconId, _frameId, _isLocal, _placement);
			});
		}

		public void RemovePlayerInfo(int _playerId)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyRemovePlayerInfo(_playerId);
			});
		}

		public void ChangeBattleStartButton(int _playerId, string _key)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyChangeBattleStartButton(_playerId, _key);
			});
		}

		public void ChangeBattleReadyIcon(int _playerId, bool _isReady)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyChangeBattleReadyIcon(_playerId, _isReady);
			});			
		}

		public void ShowEmoticon(int _playerId, string _symbol)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyShowEmoticon(_playerId, _symbol);
			});
		}

		public void UpdatePlayerLife(int _playerId, int _max, int _current, bool _isAnimation)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyUpdateLife(_playerId, _max, _current, _isAnimation);
			});
		}

		public void UpdateBreakGuage(int _max, int _current, bool _isAnimation)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyUpdateBreakGuage(_max, _current, _isAnimation);
			});
		}

		public void LogMessage(string _name, string _message, StyledText.COLORS _color = StyledText.COLORS.STYLE_E)
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyShowLogMessage(_name, _message, _color);
			});
		}

		public void ShowRoarEffect()
		{
			notify.Notify((IChangeParamListener _listener) => {
				_listener.NotifyBossRoarEffect();
			});
		}

		/// <summary>
		/// The interface UI code implements to receive every change that notify passes from this
		/// model.
		/// </summary>
		public interface IChangeParamListener : NotifyHandler.INotifyListener
		{
			void NotifyAddCharacterIcon(CharacterBaseModel _model, int _combo, int _eventId);
			void NotifyAddBossIcon(CharacterBaseModel _model, int _max, int _first, int _second);
			void NotifyAddPlayerInfo(int _playerId, string _name, int _level, int _iconId, int _frameId,bool _isLocal, int _placement);
			void NotifyRemovePlayerInfo(int _playerId);
			void NotifyChangeBattleStartButton(int _playerId, string _key);
			void NotifyChangeBattleReadyIcon(int _playerId, bool _isReady);
			void NotifyShowEmoticon(int _playerId, string _symbol);
			void NotifyUpdateLife(int _playerId, int _max, int _current, bool _isAnimation);
			void NotifyUpdateBreakGuage(int _max, int _current, bool _isAnimation);
			void NotifyShowLogMessage(string _name, string _message, StyledText.COLORS _color);
			void NotifyBossRoarEffect();
		}
	}
}
