/*
 * Drives the debug scenes through SagaPlayer.Program's command lines against the servers that
 * StartPathTests.Home starts, and checks both the client's holders and the server's state. One
 * test walks the scenes in order: SuperUser's debug packets, then home's present box, then
 * TestLoading, TestMotion and TestBattle. Each step waits on the dumped scene text or the active
 * scene before it acts, because each command only starts work that finishes on later frames.
 */
using System.IO;
using System.Linq;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The debug scenes started by name from home: SuperUser's debug requests add an equipment (an id the data lacks
	/// refused) and send an item to the present box, which home receives into the items; TestLoading lists the
	/// loading screens' characters; TestMotion's buttons play the character's motions; TestBattle's random parties play a battle.
	/// </summary>
	public class DebugScenesJobTests : IClassFixture<World>
	{
		/// <summary>
		/// Output is thrown away into TextWriter.Null; results are read back from the scene dump or
		/// the game's holders instead.
		/// </summary>
		static void Run(string _line)
		{
			SagaPlayer.Program.Execute(_line, TextWriter.Null);
		}

		/// <summary>
		/// Gives false instead of throwing when the time runs out, so callers assert on it and pass
		/// the scene dump as the failure message.
		/// </summary>
		static bool Shows(string _text, int _seconds)
		{
			return StartPathTests.Until(() => StartPathTests.Scene().Contains(_text), _seconds);
		}

		[Fact]
		public void SuperUserAddsAnEquipmentAndAPresentTestLoadingAndTestMotionShowTheirs()
		{
			using (StandInServers servers = StartPathTests.Home("debugscenes"))
			{
				// Taken before anything changes, so the check after receiving the present can
				// expect exactly held + 2.
				long held = servers.State.ItemAmount(11003);
				Run("load SuperUser");
				// Waiting for the selected equipment's name makes sure SuperUser has finished
				// loading before any packet is sent.
				Assert.True(Shows("SuperUser/selectedEquipmentText \"name_510001\"", 20), StartPathTests.Scene());
				// Packet 100019 carries an equipment id that the data lacks; the server's refusal
				// shows up as an error dialog carrying state code 7.
				Run("call SuperUser OnSendPacket 100019 {\"id\":599999}");
				Assert.True(Shows("更新失敗しました\\nState Code : 7", 10), StartPathTests.Scene());
				// Closing the dialog first keeps it from covering the scene for the next request.
				Run("tap ModalDialog/Buttons/Button(Clone)");
				// Counting copies of 510003 beforehand keeps the check correct whatever the
				// server's data already holds.
				int held510003 = GameManager.Instance.equipmentHolder.Gets().Values.Count(_e => _e.equipmentId == 510003);
				Run("call SuperUser OnSendPacket 100019 {\"id\":510003}");
				Assert.True(Shows("PacketType:PK_DEBUG_EQUIPMENT_ADD_EQUIPMENT", 10), StartPathTests.Scene());
				Assert.Equal(held510003 + 1, GameManager.Instance.equipmentHolder.Gets().Values.Count(_e => _e.equipmentId == 510003));
				// After the add, the client's equipment count must equal the server's equipments
				// section, so the two lists stay in step.
				Assert.Equal(servers.State.Section("equipments").Count, GameManager.Instance.equipmentHolder.Gets().Count);
				Run("call SuperUser OnSendPacket 100030 {\"content_type\":3,\"content_id\":11003,\"content_amount\":2}");
				// The inbox reaching 3 entries shows that the server stored the present.
				Assert.True(StartPathTests.Until(() => servers.State.ListSection("inbox").Count == 3, 10));

				Run("call SceneManager LoadScene HOME");
				// The stash button is pressed only once Home is active and its loading screen is
				// gone.
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 30));
				Run("call HomeMain PressStashButton");
				Assert.True(Shows("infiniteScroll/2/textComment \"debug\"", 10), StartPathTests.Scene());
				Run("tap infiniteScroll/2/receiveButton");
				Assert.True(Shows("ItemReceived(Clone)/textAmount \"x 2\"", 10), StartPathTests.Scene());
				Assert.Equal(held + 2, GameManager.Instance.itemHolder.Get(11003).amount);

				Run("load TestLoading");
				Assert.True(Shows("imagesParent/imagePrefab(Clone)/description \"2 - 2\"", 20), StartPathTests.Scene());
				// Each description line's text sits between its first pair of quotes; the three
				// names are expected in scene order.
				Assert.Equal(new[] { "name_101001", "name_102001", "name_103001" }, StartPathTests.Scene().Split('\n')
					.Where(_l => _l.Contains("charactersParent/characterPrefab(Clone)/description")).Select(_l => _l.Split('"')[1]));

				Run("load TestMotion");
				// The character's body path appears only after its model has loaded, so the motion
				// buttons are tapped after this.
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("chr101001_1_1/body") != null, 30));
				Run("tap TestMotion/buttons/button(Clone)#3");
				// Program.Call prefixes its result with "ok: ", and the animator's state integer
				// must equal the tapped button's motion.
				Assert.Equal("ok: " + (int)CharacterConst.CharacterState.ATTACK, SagaPlayer.Program.Call("Animator#1", "GetInteger", new[] { "state" }));
				Run("tap TestMotion/buttons/button(Clone)#7");
				Assert.Equal("ok: " + (int)CharacterConst.CharacterState.WIN, SagaPlayer.Program.Call("Animator#1", "GetInteger", new[] { "state" }));
				// the random parties, drawn from the three held characters, play the debug battle
				Run("load TestBattle");
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "TestBattle", 10));
				Run("call TestBattle RandomCharacterData PLAYER");
				Run("call TestBattle RandomCharacterData ENEMY");
				Run("call TestBattle OnBattleStart");
				// The null-conditional chain keeps the wait false while the controller or its
				// model is still missing; any wave phase past NONE means the battle has begun.
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<BattleTestController>()?.model?.currentWavePhase > BattleConst.QuestBattleWavePhase.NONE, 60), StartPathTests.Scene());
				// Six battle characters are both random parties together.
				Assert.Equal(6, UnityEngine.Object.FindObjectOfType<BattleTestController>().model.BattleCharacters().Count);
				Run("quit");
			}
		}
	}
}
