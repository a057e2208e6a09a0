using System.IO;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The options screen from the footer menu against the stand-in servers: the guild battle push turned off
	/// in the settings panel is saved by the server when the panel closes, and a code typed in the popup of the
	/// redeem code button grants its items once, the second time refused with the server's text.
	/// </summary>
	public class OptionTests : IClassFixture<World>
	{
		internal static string Message()
		{
			GameObject text = SagaPlayer.Program.FindPath("MessageBox(Clone)/Text");
			return text == null ? null : text.GetComponent<Text>().text;
		}

		[Fact]
		public void TheSettingIsSavedByTheServerAndARedeemCodeGrantsItsItemsOnce()
		{
			using (StandInServers servers = StartPathTests.Home("option"))
			{
				PlayerInfoTests.Play("call HomeMainMenu PressToOption");
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Option" && !StartPathTests.LoadingShown(), 30));
				PlayerInfoTests.Play("call OptionMain PressGameSettingButton");
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("gameSetting/guildBattleNotificationOn") != null, 10));
				Assert.True(SagaPlayer.Program.FindPath("gameSetting/guildBattleNotificationOn").GetComponent<Toggle>().isOn);
				PlayerInfoTests.Play("tap gameSetting/guildBattleNotificationOff\ncall OptionMain PressBackButton");
				Assert.True(StartPathTests.Until(() => (long)servers.State.Section("player_config")["1"] == 0, 10));

				string redeem = "call RedeemCodeUIView EditRedeemCode\ntype inputRedeemCode ITEM11003X3\ncall RedeemCodeUIView ChangeRedeemCode\ncall RedeemCodeUIView OnClickSendRedeemCode";
				PlayerInfoTests.Play("call OptionMain PressChangeLocaleButton\n" + redeem);
				Assert.True(StartPathTests.Until(() => Message() == "item 11003 x3. redeem_change_sucess", 10));
				Assert.Equal(5, GameManager.Instance.itemHolder.Get(11003).amount);
				PlayerInfoTests.Play("tap ModalDialog/Buttons/Button\n" + redeem);
				Assert.True(StartPathTests.Until(() => Message() == "The code has been used. ", 10));
				Assert.Equal(5L, servers.State.ItemAmount(11003));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
