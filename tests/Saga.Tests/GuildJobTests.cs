using System.IO;
using StandIn.Server;
using UnityEngine.UI;
using Xunit;
using Program = SagaPlayer.Program;

namespace Saga.Tests
{
	/// <summary>
	/// The guild screen reached from the home screen against the stand-in servers: a player with no
	/// guild creates one (an empty name refused by the server, an emblem picked from the reference
	/// book), or (in a world of its own) joins the server's guilds, takes the place of an absent
	/// master and gives a role.
	/// </summary>
	public class GuildJobTests : IClassFixture<World>
	{
		internal static Guild OpenGuild()
		{
			Guild guild = GameManager.GetGuild();
			Assert.Equal("ok", Program.Call("HomeMain", "PressGuildButton", new string[0]));
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Guild" && guild.IsInitialized() && Text("recommend/view/textGuildName") != null && !StartPathTests.LoadingShown(), 30));
			Assert.Null(guild.playerGuild);
			return guild;
		}

		internal static string Text(string _path)
		{
			UnityEngine.GameObject go = Program.FindPath(_path);
			return go == null ? null : go.GetComponent<Text>().text;
		}

		/// <summary>Presses the OK of the popup on top, which closes at the end of the frame.</summary>
		internal static void Ok()
		{
			Program.Call("UIRecommend", "OnOk", new string[0]);
			UnityEngine.PlayerLoop.Run(5);
		}

		internal static void Wait(Guild _guild)
		{
			Assert.True(StartPathTests.Until(() => !_guild.waiting && !StartPathTests.LoadingShown(), 10));
		}

		[Fact]
		public void CreatedGuildReadsBackWithItsNameEmblemAndThePlayerAsMaster()
		{
			using (StandInServers servers = StartPathTests.Home("guild-create"))
			{
				Guild guild = OpenGuild();
				Program.Call("GuildRecommendUIView", "OnGenerateGuild", new string[0]);
				foreach (string name in new[] { "", "Stand-in Guild" })
				{
					Program.Call("GuildGenerateUIView", "EditGuildName", new string[0]);
					Program.TypeInto("guildGenerate/inputField", name);
					Program.Call("GuildGenerateUIView", "ChangeGuildName", new string[0]);
					Program.Call("GuildGenerateUIView", "CreateGuild", new string[0]);
					Wait(guild);
					if (name.Length == 0)
					{
						// the client leaves an empty name to the server, which refuses it and keeps nothing
						Assert.Equal("error_space_only", Text("MessageBox(Clone)/Text"));
						Assert.Equal(0L, Wire.Long(servers.State.Section("player")["guild_id"]));
						Program.Call("GuildGenerateUIView", "ShowEmblemPopup", new string[0]);
						Assert.True(StartPathTests.Until(() => Program.FindPath("generatorEquipment/infiniteScroll/0/baseObject(Clone)") != null, 10));
						Program.Tap("generatorEquipment/infiniteScroll/0/baseObject(Clone)");
						Program.Call("EmblemEditorUIView", "OnSubmit", new string[0]);
					}
				}
				Assert.True(StartPathTests.Until(() => guild.playerGuild != null && Text("information/textGuildName") == "Stand-in Guild", 10));
				Assert.Equal(520001, guild.playerGuild.emblemEquipmentId);
				Assert.Equal(GuildConst.ROLE.MASTER, guild.playerRole);
				Assert.Equal(GameManager.GetPlayer().playerId, Assert.Single(guild.playerGuild.GetRoleMembers(GuildConst.ROLE.MASTER)).playerId);
				Assert.Equal(guild.playerGuild.guildId, GameManager.GetPlayer().guildId);
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}

	public class GuildJoinJobTests : IClassFixture<World>
	{
		[Fact]
		public void JoinedGuildShowsItsMembersAndARoleGivenReadsBack()
		{
			using (StandInServers servers = StartPathTests.Home("guild-join"))
			{
				Guild guild = GuildJobTests.OpenGuild();
				Program.Call("GuildRecommendUIView", "OnSearchGuild", new string[0]);
				Program.TypeInto("inputGuildName", "of the");
				Program.Call("GuildSearchUIView", "OnSearch", new string[0]);
				Assert.True(StartPathTests.Until(() => GuildJobTests.Text("search/generator/infiniteScroll/2/textGuildName") == "Keepers of the Flame", 10));

				// the guild that approves keeps the request; the one that takes anyone takes the player and drops it
				foreach (int row in new[] { 1, 0 })
				{
					Program.Call("search/generator/infiniteScroll/" + row, "OnRequest", new string[0]);
					GuildJobTests.Ok();
					GuildJobTests.Wait(guild);
					if (row == 1)
					{
						Assert.Equal("request_cancel", GuildJobTests.Text("search/generator/infiniteScroll/1/textButtonRequest"));
						GuildJobTests.Ok();
					}
				}
				GuildJobTests.Ok();
				Assert.True(StartPathTests.Until(() => guild.playerGuild != null && Program.FindPath("ChangeGuildMaster(Clone)") != null, 10));
				Assert.Equal("Order of the Dawn", guild.playerGuild.name);
				Assert.Equal(GuildConst.ROLE.MEMBER, guild.playerRole);
				Assert.Empty(servers.State.EnrolledGuildIds());
				Assert.Equal("role_3", GuildJobTests.Text("memberListGenerator/infiniteScroll/1/role/text"));

				// the master has been away for weeks: the player takes the place, then makes Brenna an explorer
				Program.Call("ChangeGuildMasterUIView", "OnOk", new string[0]);
				Assert.True(StartPathTests.Until(() => GuildJobTests.Text("memberListGenerator/infiniteScroll/0/role/text") == "role_2" && !guild.waiting && !StartPathTests.LoadingShown(), 10));
				Assert.Equal(GuildConst.ROLE.MASTER, guild.playerRole);
				Assert.Equal("Brenna", GuildJobTests.Text("memberListGenerator/infiniteScroll/2/textName"));
				Program.Call("memberListGenerator/infiniteScroll/2", "OnButtonRole", new string[0]);
				Program.Tap("roleTemplate(Clone)");
				UnityEngine.PlayerLoop.Run(5);
				Assert.Equal("ok", Program.Call("GuildConfirmChangeRoleUIView", "OnOK", new string[0]));
				Assert.True(StartPathTests.Until(() => GuildJobTests.Text("memberListGenerator/infiniteScroll/2/role/text") == "role_7", 10));
				Assert.Equal(GuildConst.ROLE.EXPLORER, guild.playerGuild.GetMembers().Find(_member => _member.name == "Brenna").role);
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
