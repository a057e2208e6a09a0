/*
 * Feeds the client's guild holder and its guild battle classes packets built by the Answers helper
 * and checks what they keep. Each holder test starts the game and reads the next sequence before
 * Initialize sends its request, so an answer can carry that sequence or an older one. The battle
 * tests make a view, let packets arrive and run a frame so the view handles them, then read its
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The guild holder and the guild battle's answers, pushes and maintenance states.
	/// </summary>
	public class GuildTests : IClassFixture<World>
	{
		/// <summary>
		/// Guild 77 with two members; the tests read the role 1 entry as the player's own and as
		/// MEMBER, and role 2 as MASTER.
		/// </summary>
		const string OwnGuild = "{\"guild_id\":77,\"name\":\"g\",\"level\":4,\"chat_room_name\":\"room77\",\"members\":[{\"player_id\":42,\"role\":1},{\"player_id\":5,\"role\":2}]}";

		/// <summary>
		/// Draining leftover messages here means the maintenance test's empty check sees only
		/// messages from its own run.
		/// </summary>
		public GuildTests()
		{
			Answers.UiPrefabs();
			Answers.TakeMessages();
		}

		/// <summary>
		/// The sequence is taken before Initialize so that it matches the request Initialize sends;
		/// waiting stays true until an answer with that sequence comes.
		/// </summary>
		static Guild NewGuild(out long _sequence)
		{
			CharacterTests.Game();
			Guild guild = GameManager.GetGuild();
			_sequence = Answers.NextSequence();
			guild.Initialize();
			Assert.True(guild.waiting);
			return guild;
		}

		[Fact]
		public void GuildHomeAnswerGivesThePlayersGuildAndRole()
		{
			long sequence;
			Guild guild = NewGuild(out sequence);

			// an answer to an older request is dropped
			Answers.Deliver(guild, Answers.Make(1901, 1, "sequence", sequence - 1, "json_guild", OwnGuild));
			Assert.Null(guild.playerGuild);

			// With the matching sequence the answer is taken: the guild, its enrolment count of 3
			// and the player's guild id 77 are all set.
			Answers.Deliver(guild, Answers.Make(1901, 1, "sequence", sequence, "json_guild", OwnGuild, "cnt_enrolls", 3));
			Assert.True(guild.IsInitialized());
			Assert.False(guild.waiting);
			Assert.Equal(77, guild.playerGuild.guildId);
			Assert.Equal(4, guild.playerGuild.level);
			Assert.Equal(3, guild.playerGuild.cntEnrolls);
			Assert.Equal(GuildConst.ROLE.MEMBER, guild.playerRole);
			Assert.Equal(77, GameManager.GetPlayer().guildId);
		}

		[Fact]
		public void GuildMasterIsReadyOnlyOnceTheEnrolmentsAreCounted()
		{
			long sequence;
			Guild guild = NewGuild(out sequence);
			// Turning role 1 into 2 makes the player the master, and a master's holder keeps
			// waiting for the enrolment list.
			Answers.Deliver(guild, Answers.Make(1901, 1, "sequence", sequence, "json_guild", OwnGuild.Replace("\"role\":1", "\"role\":2")));
			Assert.Equal(GuildConst.ROLE.MASTER, guild.playerRole);
			Assert.False(guild.IsInitialized());
			Assert.True(guild.waiting);

			// The 1908 answer's two entries give enrollNum 2, which finishes initializing.
			Answers.Deliver(guild, Answers.Make(1908, 1, "json_enrolls", "[{\"player_id\":60},{\"player_id\":61}]"));
			Assert.True(guild.IsInitialized());
			Assert.Equal(2, guild.enrollNum);
			Assert.False(guild.IsEnrollMax());
		}

		[Fact]
		public void GuildHomeAnswerWithoutAGuildLeavesThePlayerUnjoined()
		{
			long sequence;
			Guild guild = NewGuild(out sequence);
			// Not being in a guild is still a finished initialization, with no guild, role NONE
			// and that state kept.
			Answers.Deliver(guild, Answers.Make(1901, StateConst.STATE_GUILD_NOT_IN_GUILD, "sequence", sequence));
			Assert.True(guild.IsInitialized());
			Assert.Null(guild.playerGuild);
			Assert.Equal(GuildConst.ROLE.NONE, guild.playerRole);
			Assert.Equal(StateConst.STATE_GUILD_NOT_IN_GUILD, guild.state);
		}

		[Fact]
		public void GuildDetailAnswerHandsTheGuildDataToTheCaller()
		{
			long sequence;
			Guild guild = NewGuild(out sequence);
			GuildData got = null;
			guild.GetGuildData(77, _guild => got = _guild);
			Answers.Deliver(guild, Answers.Make(1905, 1, "json_guild", OwnGuild, "need_change_master", 1));
			Assert.Equal("g", got.name);
			Assert.Equal(2, got.members.Count);
			Assert.True(got.needChangeMaster);
			Assert.Single(got.GetRoleMembers(GuildConst.ROLE.MASTER));

			// A failing detail answer (state 2) still calls back, with null, replacing the earlier
			// data.
			guild.GetGuildData(78, _guild => got = _guild);
			Answers.Deliver(guild, Answers.Make(1905, 2));
			Assert.Null(got);
		}

		[Fact]
		public void GuildBattlePushesArePooledOnceInArrivalOrderForTheBattleScene()
		{
			// (the battle scene's main itself is not made here: starting a scene main reloads the whole game data)
			GuildBattlePushPacketReciever reciever = Answers.View<GuildBattlePushPacketReciever>();
			reciever.EnableRecievePacket();
			// Enabling twice still pools each push only once.
			reciever.EnableRecievePacket();

			Answers.Arrive(Answers.Make(PacketConst.PK_GUILD_BATTLE_END_NOTIFICATION, 1));
			Answers.Arrive(Answers.Make(PacketConst.PK_GUILD_BATTLE_INFO, 1));
			Answers.Arrive(Answers.Make(PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION, 1));
			// Of the three arrivals only the end and own-map pushes are pooled, in arrival order;
			// the info answer is not.
			PlayerLoop.RunFrame();

			Assert.True(reciever.isPoolExist);
			Assert.Equal(PacketConst.PK_GUILD_BATTLE_END_NOTIFICATION, reciever.PopMessage().PacketType);
			Assert.Equal(PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION, reciever.PopMessage().PacketType);
			Assert.False(reciever.isPoolExist);
			Object.DestroyImmediate(reciever.gameObject);
		}

		[Theory]
		[InlineData(StateConst.STATE_PACKET_NOT_IMPLEMENTED)]
		[InlineData(StateConst.STATE_GUILD_BATTLE_CLOSE)]
		public void GuildBattleMaintenanceAnswerClosesTheBattleAndHidesTheBanner(int _state)
		{
			UIGuildBattleBanner banner = Answers.View<UIGuildBattleBanner>();
			long sequence = Answers.NextSequence();
			// CheckBanner sends an info request with the sequence read just before, so the answer
			// below is matched to it.
			banner.CheckBanner();
			Assert.True(banner.Waiting);

			// Either state closes the battle: the banner hides and no message box is queued.
			Answers.Arrive(Answers.Make(PacketConst.PK_GUILD_BATTLE_INFO, _state, "sequence", sequence));
			PlayerLoop.RunFrame();
			Assert.False(banner.Waiting);
			Assert.False(banner.gameObject.activeSelf);
			Assert.Empty(Answers.TakeMessages());
		}

		[Fact]
		public void GuildBattleInfoAnswerReadsTheStateAndAFailureKeepsWaiting()
		{
			PKGuildBattleInfo open = new PKGuildBattleInfo(false);
			// Battle state 2 reads as Open; no started_info gives a null StartedInfo.
			open.DummySend(Answers.Dict("state_code", 1, "battle_state", 2, "battle_rest_time", 600, "is_first_view", 1,
				"ended_info", new Dictionary<string, object>()));
			Assert.False(open.keepWaiting);
			Assert.Equal((int)GuildBattleConst.BattleState.Open, open.BattleState);
			Assert.Equal(600, open.BattleRestTime);
			Assert.True(open.IsFirstView);
			Assert.NotNull(open.EndedInfo);
			Assert.Null(open.StartedInfo);

			PKGuildBattleInfo failed = new PKGuildBattleInfo(false);
			// A state code of 2 leaves keepWaiting set.
			failed.DummySend(Answers.Dict("state_code", 2));
			Assert.True(failed.keepWaiting);
		}
	}
}
