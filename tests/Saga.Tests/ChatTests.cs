using System.IO;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The chat window on the home screen against the stand-in servers: the world channel the game server
	/// gives, a channel changed from the channel popup, and a message that the refused chat library never sends.
	/// </summary>
	public class ChatTests : IClassFixture<World>
	{
		[Fact]
		public void ChatWindowShowsTheServersChannelsAndASendWithoutTheLicenceStaysUnsent()
		{
			using (StandInServers servers = StartPathTests.Home("chat"))
			{
				Assert.NotNull(ChatRoot.Instance.ChatWindow);
				foreach (string line in new[] { "call HomeUIAnimationController StartChatLineAnimation", "tap channelSelector/channelSelector" })
				{
					SagaPlayer.Program.Execute(line, TextWriter.Null);
				}
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("infScroll/1/channel1 \"频道53\""), 30), StartPathTests.Scene());
				Assert.Contains("channelSelector/channelText \"频道51\"", StartPathTests.Scene());
				SagaPlayer.Program.Execute("tap infScroll/1/channel1", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("channelSelector/channelText \"频道53\""), 10), StartPathTests.Scene());
				Assert.Equal(53L, servers.State.Section("chat")["world_room_id"]);

				// not connected (the licence refused), the send leaves the typed text where it was
				foreach (string line in new[] { "call ChatWindow OpenPrivateChat 20001", "type inputMessage hello", "call ChatWindow OnPressSend" })
				{
					SagaPlayer.Program.Execute(line, TextWriter.Null);
				}
				Assert.Contains("inputMessage/m_TextComponent \"hello\"", StartPathTests.Scene());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
