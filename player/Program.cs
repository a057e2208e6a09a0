// The player: what the engine does on a device (scene table, first scene, frame loop), with the stand-in servers, and typed commands standing in for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using StandIn.Server;

namespace SagaPlayer
{
	public static class Program
	{
		/// <summary>
		/// The scenes in build order (the splash first), each to the class of the main component
		/// the scene holds. Scenes whose class is not in the game's build yet are left out.
		/// </summary>
		public static readonly string[,] Scenes =
		{
			{ "Splash", "TalrorixSpash" },
			{ "ZALTEVIK_CI_Animation", "CIPlayer" },
			{ "Start", "StartMain" },
			{ "Home", "HomeMain" },
			{ "QuestMap", "QuestMapMain" },
			{ "QuestBattle", "QuestBattleScene" },
			{ "Party", "PartyMain" },
			{ "Event", "EventMain" },
			{ "EventSummary", "EventSummaryMain" },
			{ "MissionEvent", "MissionEventMain" },
			{ "CampaignLanding", "CampaignLandingMain" },
			{ "ConnectBattle", "ConnectBattleMain" },
			{ "Arena", "ArenaUIView" },
			{ "GrandArena", "GrandArenaUIView" },
			{ "Tower", "TowerMain" },
			{ "Guild", "GuildMain" },
			{ "GuildBattle", "GuildBattleMain" },
			{ "Ranking", "RankingMain" },
			{ "Shop", "ShopMain" },
			{ "Gacha", "GachaMain" },
			{ "SelectTicket", "SelectTicketMain" },
			{ "CharacterList", "CharactersMain" },
			{ "Inventory", "InventoryMain" },
			{ "FriendList", "FriendListMain" },
			{ "Achievement", "AchievementMain" },
			{ "Option", "OptionMain" },
			{ "TestMotion", "TestMotion" },
			{ "TestBattle", "TestBattle" },
		};

		/// <summary>Hosts the game names by a fixed address, all served by the stand-ins' HTTP server.</summary>
		static readonly string[] WebHostNames =
		{
			"version-control.example", "203.0.113.10", "203.0.113.87", "verctrl.syzh.example", "webpatch.syzh.example", "support.example",
		};

		static Assembly Game { get { return typeof(Saga.SystemConst).Assembly; } }

		/// <summary>A class of the game (or the engine stand-in) by its name, or null when it is not built.</summary>
		public static Type FindType(string _name)
		{
			foreach (Assembly assembly in new Assembly[] { Game, typeof(GameObject).Assembly })
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type type in types)
				{
					if (type != null && (type.Name == _name || type.FullName == _name)) return type;
				}
			}
			return null;
		}

		/// <summary>Fills the scene table; returns the scenes left out.</summary>
		public static List<string> RegisterScenes()
		{
			List<string> missing = new List<string>();
			for (int i = 0; i < Scenes.GetLength(0); i++)
			{
				Type main = FindType(Scenes[i, 1]);
				if (main == null || !typeof(Component).IsAssignableFrom(main))
				{
					missing.Add(Scenes[i, 0]);
					continue;
				}
				PlayerLoop.RegisterScene(Scenes[i, 0], main);
			}
			return missing;
		}

		/// <summary>Points the game at the stand-in servers, through its own settings and the host map.</summary>
		public static void PointAt(StandInServers _servers)
		{
			Saga.SystemConst.AUTH_URL = _servers.AuthUrl;
			Saga.EncryptedPlayerPrefs.SetString("debug_server_uri", _servers.GameUrl);
			Saga.EncryptedPlayerPrefs.Save();
			foreach (string host in WebHostNames)
			{
				WebHosts.Map(host, _servers.HttpUrl);
			}
		}

		/// <summary>Registers the SDK stand-ins, fills the scene table and loads the splash.</summary>
		public static void Boot(StandInServers _servers)
		{
			// the console shows each exception's stack under the line the engine writes for it
			Application.logMessageReceived += (string _text, string _stack, LogType _type) =>
			{
				if (_type == LogType.Exception) Console.Error.WriteLine(_stack);
			};
			PlatformSdk.Register();
			PointAt(_servers);
			SceneParts.Register();
			List<string> missing = RegisterScenes();
			if (missing.Count > 0)
			{
				Debug.Log("[player] scenes not built yet: " + string.Join(", ", missing));
			}
			PlayerLoop.LoadFirstScene(Scenes[0, 0]);
		}

		public static int Main(string[] _args)
		{
			// a free port for the auth server too, so that players run side by side; the game takes its address from AUTH_URL
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0 }))
			{
				Boot(servers);
				Play();
			}
			// as the engine does on quit: the game's own threads (socket senders, workers) end with the process
			Environment.Exit(0);
			return 0;
		}

		/// <summary>Runs frames and the typed commands until quit or the end of the input.</summary>
		static void Play()
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) lines.Add(line);
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			// commands run between frames; "frames N" holds the next ones for N frames
			int hold = 0;
			while (true)
			{
				string command;
				while (hold == 0 && lines.TryTake(out command))
				{
					string[] words = Split(command);
					if (words.Length == 2 && words[0] == "frames")
					{
						int.TryParse(words[1], out hold);
						continue;
					}
					if (!Execute(command, Console.Out)) return;
				}
				if (hold == 0 && lines.IsCompleted) return;
				PlayerLoop.Run(1);
				if (PlayerLoop.QuitRequested) return;
				if (hold > 0) hold--;
			}
		}

		static string[] Split(string _line)
		{
			return _line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// One typed command: "call Class Method [args...]", "scene", "frames N", "quit"
		/// (or "help"). False once the player should stop.
		/// </summary>
		public static bool Execute(string _line, TextWriter _output)
		{
			string[] words = Split(_line);
			if (words.Length == 0) return true;
			switch (words[0])
			{
				case "quit":
					Application.Quit();
					return false;
				case "frames":
					int count;
					if (words.Length < 2 || !int.TryParse(words[1], out count)) break;
					PlayerLoop.Run(count);
					return !PlayerLoop.QuitRequested;
				case "scene":
					PrintScene(_output);
					return true;
				case "call":
					if (words.Length < 3) break;
					string[] args = new string[words.Length - 3];
					Array.Copy(words, 3, args, 0, args.Length);
					_output.WriteLine(Call(words[1], words[2], args));
					return true;
			}
			_output.WriteLine("commands: call Class Method [args...] | scene | frames N | quit");
			return true;
		}

		/// <summary>Calls a public method of the live component of that class, as a button of the scene would.</summary>
		public static string Call(string _className, string _method, string[] _args)
		{
			Type type = FindType(_className);
			if (type == null || !typeof(Component).IsAssignableFrom(type)) return "no class " + _className;
			UnityEngine.Object[] live = UnityEngine.Object.FindObjectsOfType(type);
			if (live.Length == 0) return "no live " + _className;
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != _method || parameters.Length < _args.Length) continue;
				object[] values = new object[parameters.Length];
				bool fits = true;
				for (int i = 0; i < parameters.Length && fits; i++)
				{
					if (i >= _args.Length)
					{
						fits = parameters[i].HasDefaultValue;
						values[i] = parameters[i].DefaultValue;
						continue;
					}
					try
					{
						Type p = parameters[i].ParameterType;
						values[i] = p.IsEnum ? Enum.Parse(p, _args[i], true) : Convert.ChangeType(_args[i], p, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						fits = false;
					}
				}
				if (!fits) continue;
				object result;
				try
				{
					result = method.Invoke(method.IsStatic ? null : live[0], values);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
					return _className + "." + _method + " failed: " + e.InnerException.Message;
				}
				return method.ReturnType == typeof(void) ? "ok" : "ok: " + result;
			}
			return "no method " + _className + "." + _method + " for " + _args.Length + " argument(s)";
		}

		/// <summary>The active scene, then each active object's path with its Text's text.</summary>
		public static void PrintScene(TextWriter _output)
		{
			_output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				StringBuilder path = new StringBuilder(go.name);
				for (Transform t = go.transform.parent; t != null; t = t.parent) path.Insert(0, t.name + "/");
				UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
				if (text != null && !string.IsNullOrEmpty(text.text)) path.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
				_output.WriteLine(path.ToString());
			}
		}
	}
}
