// Stand-in for the game's servers: the tutorial's progress, read (2301) and saved (2302) as PlayerState keeps it.
using System.Collections.Generic;
using System.Text;
using PacketConst = Saga.PacketConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>Each tutorial's saved progress ("tutorials": name to {version, step, phase}), as StartMain reads it.</summary>
		[Packet(PacketConst.PK_TUTORIAL_GET_PROGRESS)]
		private void GetTutorialProgress(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tutorials = State.Section("tutorials");
			_reply["tutorials"] = tutorials;
			StringBuilder read = new StringBuilder();
			foreach (KeyValuePair<string, object> tutorial in tutorials)
			{
				read.Append(' ').Append(TutorialProgressText(tutorial.Key, tutorial.Value as Dictionary<string, object>));
			}
			servers.Log(socket.Name + ": tutorial progress read:" + (read.Length == 0 ? " none" : read.ToString()));
		}

		/// <summary>A step's progress; kept when the game marks it "save".</summary>
		[Packet(PacketConst.PK_TUTORIAL_SET_PROGRESS)]
		private void SetTutorialProgress(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.SaveTutorialProgress(_request);
			servers.Log(socket.Name + ": tutorial progress " + TutorialProgressText(Wire.Str(Wire.Get(_request, "name")), _request)
				+ (Wire.Long(Wire.Get(_request, "save")) == 0 ? "" : ", saved"));
		}

		private static string TutorialProgressText(string _name, Dictionary<string, object> _progress)
		{
			return _name + " (version " + Wire.Get(_progress, "version") + ", step " + Wire.Get(_progress, "step") + ", phase " + Wire.Get(_progress, "phase") + ")";
		}
	}
}
