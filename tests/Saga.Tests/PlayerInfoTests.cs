using System;
using System.IO;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The player's information popup from the home header against the stand-in servers: a name of
	/// spaces refused as empty, a new name and comment kept by the server and shown by the header, and
	/// a held character's face from the avatar list as the header's avatar.
	/// </summary>
	public class PlayerInfoTests : IClassFixture<World>
	{
		internal static void Play(string _commands)
		{
			foreach (string line in _commands.Split('\n'))
			{
				SagaPlayer.Program.Execute(line, TextWriter.Null);
			}
		}

		[Fact]
		public void NameCommentAndAvatarAreKeptByTheServerAndShownInTheHeader()
		{
			using (StandInServers servers = StartPathTests.Home("playerinfo"))
			{
				Player player = GameManager.GetPlayer();
				Text header = SagaPlayer.Program.FindPath("playerInfo/playerName").GetComponent<Text>();
				SagaPlayer.Program.Call("HomePlayerInfo", "ShowPopupPlayerInformation", new string[0]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<PlayerInformationUIView>() != null, 10));

				Play("call PlayerInformationUIView EditPlayerName\ntype inputNameField \"   \"\ncall PlayerInformationUIView ChangePlayerName");
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("MessageBox(Clone)/Text") != null, 10));
				Assert.Equal("error_space_only", SagaPlayer.Program.FindPath("MessageBox(Clone)/Text").GetComponent<Text>().text);
				Assert.Equal("Stand-in Player", servers.State.Section("player")["name"]);

				Play("tap ModalDialog/Buttons/Button\ncall PlayerInformationUIView EditPlayerName\ntype inputNameField Alice\ncall PlayerInformationUIView ChangePlayerName");
				Play("call PlayerInformationUIView EditComment\ntype inputCommentField \"Tower climber\"\ncall PlayerInformationUIView ChangeComment");
				Assert.True(StartPathTests.Until(() => player.comment == "Tower climber", 10));
				Assert.Equal(new object[] { "Alice", "Alice", "Tower climber" }, new object[] { header.text, servers.State.Section("player")["name"], servers.State.Section("player")["comment"] });

				// the faces of the three held characters (each at display levels 1 and 2); the third is character 102001's first
				Play("call PlayerInformationUIView ShowAvatorEditor\nframes 5");
				Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<UIAvatarPanel>().Length);
				Play("call UIAvatarPanel#2 OnClick\ncall AvatarEditorUIView OnSubmit");
				Assert.True(StartPathTests.Until(() => player.iconId == 10200101, 10));
				Assert.Equal(10200101, SagaPlayer.Program.FindPath("playerInfo/trnAvatar/AvatarIcon(Clone)").GetComponent<AvatarIcon>().iconId);
				Assert.Equal(10200101L, servers.State.Section("player")["icon_id"]);
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
