// Stand-in for the game's servers: runs them as a program until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandIn.Server
{
	public static class Program
	{
		/// <summary>
		/// Options: --http-port N, --auth-port N (default 9003), --game-port N, --battle-port N,
		/// --player FILE, --heartbeat SECONDS. A port of 0 takes a free one.
		/// </summary>
		public static int Main(string[] _args)
		{
			var options = new StandInOptions();
			for (int i = 0; i + 1 < _args.Length; i += 2)
			{
				string value = _args[i + 1];
				switch (_args[i])
				{
					case "--http-port": options.HttpPort = int.Parse(value); break;
					case "--auth-port": options.AuthPort = int.Parse(value); break;
					case "--game-port": options.GamePort = int.Parse(value); break;
					case "--battle-port": options.ConnectBattlePort = int.Parse(value); break;
					case "--player": options.PlayerDataPath = value; break;
					case "--heartbeat": options.HeartbeatSeconds = int.Parse(value); break;
					default:
						Console.Error.WriteLine("unknown option " + _args[i]);
						return 2;
				}
			}

			var done = new ManualResetEventSlim(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				done.Set();
			};
			using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, (context) =>
			{
				context.Cancel = true;
				done.Set();
			});
			using (StandInServers servers = StandInServers.Start(options))
			{
				done.Wait();
			}
			return 0;
		}
	}
}
