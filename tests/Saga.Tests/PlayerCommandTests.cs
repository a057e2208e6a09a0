using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Saga.Tests
{
	/// <summary>The player's touch and keyboard commands, typed as a user types them.</summary>
	public class PlayerCommandTests : IClassFixture<World>
	{
		[Fact]
		public void TapPressesTheDialogOnTopAndTypeEndsTheEdit()
		{
			List<string> results = new List<string>();
			MessageBox.Show("under", null, (obj, result) => results.Add("under " + result));
			MessageBox.Show("top", null, (obj, result) => results.Add("top " + result), TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL);
			PlayerLoop.RunFrame();

			// both dialogs hold ModalDialog/Buttons/Button (OK below, cancel on top): the one on top takes the tap
			SagaPlayer.Program.Execute("tap ModalDialog/Buttons/Button", TextWriter.Null);
			Assert.Equal(new[] { "top CANCEL" }, results);
			// #0: the first made of them, the dialog under it; #9, none
			Assert.Null(SagaPlayer.Program.FindPath("ModalDialog/Buttons/Button#9"));
			SagaPlayer.Program.Execute("tap ModalDialog/Buttons/Button#0", TextWriter.Null);
			Assert.Equal(new[] { "top CANCEL", "under OK" }, results);

			InputField field = new GameObject("NameField").AddComponent<InputField>();
			field.characterLimit = 8;
			List<string> ended = new List<string>();
			field.onEndEdit.AddListener(ended.Add);
			SagaPlayer.Program.Execute("type NameField A very long name", TextWriter.Null);
			SagaPlayer.Program.Execute("type NameField \"\"", TextWriter.Null);
			Assert.Equal(new[] { "A very l", "" }, ended);
		}
	}
}
