using System;
using System.IO;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The ranking screen reached from home against the stand-in servers' ranking data: each tab's rows and the
	/// player's own rank, a row's description, and a tab whose answer fails.
	/// </summary>
	public class RankingTests : IClassFixture<World>
	{
		[Fact]
		public void TabsShowTheServersRowsAndOwnRankAndAFailedTabOffersAReload()
		{
			using (StandInServers servers = StartPathTests.Home("ranking"))
			{
				Run("call HomeMain PressRankingButton");

				// the total power tab: the rows by score, the player's own row 4th with its score
				Assert.True(Shows("rankingScroll/4/playerNameText \"Brann\"", 60), Run("scene"));
				string scene = Run("scene");
				Assert.Contains("rankingScroll/0/playerNameText \"Marika\"", scene);
				Assert.Contains("rankingScroll/0/messageText \"48200\"", scene);
				Assert.Contains("rankingScroll/4/playerRankText \"5\"", scene);
				Assert.Contains("playerItem/playerRankText \"4\"", scene);
				Assert.Contains("playerItem/messageText \"3100\"", scene);

				// the event tab: its own rows and the player's score there
				Run("tap Tab10");
				Assert.True(Shows("rankingScroll/0/playerNameText \"Vesna\"", 30), Run("scene"));
				Assert.Contains("playerItem/messageText \"980\"", Run("scene"));

				// a row's description shows that player's details
				Run("tap rankingScroll/1/descriptionButton");
				Assert.True(Shows("OtherPlayerInformation(Clone)/playerNameText \"Tobin\"", 30), Run("scene"));
				Run("tap Popup/CloseButton");

				// the tab whose answer fails offers a reload, which shows the first tab again
				Run("tap Tab3");
				Assert.True(Shows("ModalDialog/Buttons/Button", 30), Run("scene"));
				Run("tap ModalDialog/Buttons/Button");
				Assert.True(Shows("rankingScroll/0/playerNameText \"Marika\"", 60), Run("scene"));
				Run("quit");
			}
		}

		static string Run(string _command)
		{
			StringWriter output = new StringWriter();
			SagaPlayer.Program.Execute(_command, output);
			return output.ToString();
		}

		static bool Shows(string _line, int _seconds)
		{
			return StartPathTests.Until(() => Run("scene").Contains(_line), _seconds);
		}
	}
}
