// The player: what the engine does on a device (scene table, first scene, frame loop), with the stand-in servers, and typed commands standing in for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
			{ "Blacksmith", "BlacksmithMain" },
			{ "Inventory", "InventoryMain" },
			{ "FriendList", "FriendListMain" },
			{ "Achievement", "AchievementMain" },
			{ "Option", "OptionMain" },
			{ "TestMotion", "TestMotion" },
			{ "TestBattle", "TestBattle" },
			{ "SuperUser", "SuperUser" },
			{ "TestLoading", "TestLoadingMain" },
			{ "LoginBonus", "LoginBonusMain" },
		};

		/// <summary>
		/// The objects a scene holds besides its main, which the code finds by name or type and Unity's scene would
		/// hold: the scenes (a space between; "*" each but LoginBonus, which loads over home), the object's name
		/// and its component (none: a plain object, whose children and components come as the code asks for them).
		/// </summary>
		public static readonly string[,] SceneObjects =
		{
			{ "*", "EventSystem", "UnityEngine.EventSystems.EventSystem" },
			{ "Home QuestMap Party Event EventSummary MissionEvent CampaignLanding ConnectBattle Arena GrandArena Tower Guild GuildBattle Ranking Shop SelectTicket CharacterList Blacksmith Inventory FriendList Achievement Option TestMotion SuperUser TestLoading", "UIRoot", "" },
			{ "Home QuestMap CharacterList Blacksmith Inventory Gacha Shop FriendList Achievement Option", "MainMenu", "Saga.HomeMainMenu" },
			{ "QuestMap", "Character Render Camera", "UnityEngine.Camera" },
			{ "Gacha", "UIRoot", "Saga.GachaUIView" },
			{ "QuestBattle", "UIRoot", "Saga.BattleUIView" },
			{ "Gacha CharacterList", "Main Camera", "UnityEngine.Camera" },
			{ "TestMotion TestBattle QuestBattle", "Main Camera", "UnityEngine.Camera" },
			{ "CharacterList", "CharacterEffectionInCharacter", "Saga.Characters.CharacterEffection" },
			{ "CharacterList", "EF_Evolution", "" },
			{ "Arena GrandArena", "PartyFormation", "Saga.PartyFormation2" },
			{ "ConnectBattle QuestBattle", "ResultCameraTarget", "" },
			{ "ConnectBattle QuestBattle", "ResultCamera01", "" },
			{ "ConnectBattle QuestBattle", "ResultCamera02", "" },
			{ "ConnectBattle QuestBattle", "UltimateBurst", "" },
			{ "ConnectBattle QuestBattle", "BurstCameraTarget", "" },
			{ "ConnectBattle QuestBattle", "BurstCamera", "UnityEngine.Camera" },
			{ "QuestBattle", "BattleWorld", "Saga.BattleWorldView" },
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
				// the named objects come first, so that the main's Awake finds them active
				List<string> names = new List<string>();
				List<Type> roots = new List<Type>();
				for (int k = 0; k < SceneObjects.GetLength(0); k++)
				{
					string scenes = SceneObjects[k, 0];
					if (scenes == "*" ? Scenes[i, 0] == "LoginBonus" : Array.IndexOf(Split(scenes), Scenes[i, 0]) < 0) continue;
					names.Add(SceneObjects[k, 1]);
					roots.Add(SceneObjects[k, 2] == "" ? typeof(Transform) : FindType(SceneObjects[k, 2]));
				}
				names.Add(null);
				roots.Add(main);
				PlayerLoop.RegisterScene(Scenes[i, 0], names.ToArray(), roots.ToArray());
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
			StandInOptions options = new StandInOptions { AuthPort = 0 };
			int player = Array.IndexOf(_args, "--player");
			if (player >= 0 && player + 1 < _args.Length) options.PlayerDataPath = _args[player + 1];
			using (StandInServers servers = StandInServers.Start(options))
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

		/// <summary>The first word of _rest, or its "quoted" text, taken off _rest.</summary>
		static string Take(ref string _rest)
		{
			_rest = _rest.TrimStart();
			bool quoted = _rest.StartsWith("\"");
			int end = quoted ? _rest.IndexOf('"', 1) : _rest.IndexOfAny(new char[] { ' ', '\t' });
			if (end < 0) end = _rest.Length;
			string word = quoted ? _rest.Substring(1, Math.Max(end - 1, 0)) : _rest.Substring(0, end);
			_rest = _rest.Substring(Math.Min(end + (quoted ? 1 : 0), _rest.Length));
			return word;
		}

		/// <summary>
		/// One typed command: "call Class|PATH Method [args...]", "tap PATH", "type PATH TEXT", "load SCENE", "scene",
		/// "frames N", "quit" (or "help"). False once the player should stop.
		/// </summary>
		public static bool Execute(string _line, TextWriter _output)
		{
			string[] words = Split(_line);
			if (words.Length == 0) return true;
			string rest = _line.TrimStart().Substring(words[0].Length);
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
				case "tap":
					if (words.Length < 2) break;
					_output.WriteLine(Tap(Take(ref rest)));
					return true;
				case "type":
					if (words.Length < 3) break;
					string path = Take(ref rest);
					_output.WriteLine(TypeInto(path, rest.Trim().StartsWith("\"") ? Take(ref rest) : rest.Trim()));
					return true;
				case "load":
					if (words.Length < 2) break;
					if (!Application.CanStreamedLevelBeLoaded(words[1]))
					{
						_output.WriteLine("no scene " + words[1]);
						return true;
					}
					UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
					_output.WriteLine("ok");
					return true;
			}
			_output.WriteLine("commands: call Class|PATH Method [args...] | tap PATH | type PATH TEXT | load SCENE | scene | frames N | quit");
			return true;
		}

		/// <summary>
		/// Calls a public method of the live component of that class, as a button of the scene would; Class#N
		/// the N-th live one (from 0, in the order `scene` lists them), as a finger picks one row of a list; given a
		/// PATH (with a "/") in place of the class, the component of that active object that has the method.
		/// </summary>
		public static string Call(string _className, string _method, string[] _args)
		{
			string[] pick = _className.Contains("/") ? new[] { _className } : _className.Split('#');
			int at = 0;
			Type type = FindType(pick[0]);
			UnityEngine.Object[] live;
			if (_className.Contains("/"))
			{
				GameObject go = FindPath(_className);
				if (go == null) return "no active " + _className;
				live = Array.FindAll(go.GetComponents<Component>(), (Component _c) => _c.GetType().GetMember(_method).Length > 0);
				if (live.Length == 0) return "no method " + _method + " on " + PathOf(go);
				type = live[0].GetType();
			}
			else
			{
				if (type == null || !typeof(Component).IsAssignableFrom(type) || !int.TryParse(pick.Length > 1 ? pick[1] : "0", out at)) return "no class " + _className;
				live = UnityEngine.Object.FindObjectsOfType(type);
			}
			if (live.Length <= at) return "no live " + _className;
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
						values[i] = p.IsEnum ? Enum.Parse(p, _args[i], true) : p == typeof(Dictionary<string, object>) ? Wire.FromJson(_args[i]) : Convert.ChangeType(_args[i], p, System.Globalization.CultureInfo.InvariantCulture);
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
					result = method.Invoke(method.IsStatic ? null : live[at], values);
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

		/// <summary>
		/// Presses the active object at that path as a finger would: pointer down, up and click, each to the first
		/// handler on the object or its parents.
		/// </summary>
		public static string Tap(string _path)
		{
			GameObject go = FindPath(_path);
			if (go == null) return "no active " + _path;
			// the finger's release, which the code polls for in the coming frame
			Input.MouseUp[0] = true;
			PointerEventData data = new PointerEventData(EventSystem.current) { eligibleForClick = true, clickCount = 1, rawPointerPress = go };
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
			bool up = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler) != null;
			bool click = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) != null;
			return (data.pointerPress != null || up || click ? "tapped " : "nothing takes a tap on ") + PathOf(go);
		}

		/// <summary>Types _text into the InputField at that path as the keyboard would: its text changes, then the edit ends.</summary>
		public static string TypeInto(string _path, string _text)
		{
			GameObject go = FindPath(_path);
			InputField[] fields = go == null ? new InputField[0] : go.GetComponents<InputField>();
			if (fields.Length == 0) return "no active InputField " + _path;
			fields[0].text = _text;
			if (fields[0].isFocused) fields[0].DeactivateInputField();
			else fields[0].onEndEdit.Invoke(fields[0].text);
			return "typed \"" + fields[0].text + "\" into " + PathOf(go);
		}

		/// <summary>
		/// The active object whose path is _path or ends with it; of several, the last made (the dialog on top);
		/// PATH#N the N-th of them (from 0, in the order `scene` lists them), as a finger picks one of alike cells.
		/// </summary>
		public static GameObject FindPath(string _path)
		{
			GameObject found = null;
			int hash = _path.LastIndexOf('#'), at = -1;
			if (hash > 0 && int.TryParse(_path.Substring(hash + 1), out at)) _path = _path.Substring(0, hash);
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				string path = PathOf(go);
				if (path != _path && !path.EndsWith("/" + _path)) continue;
				if (at-- == 0) return go;
				found = go;
			}
			return at < -1 ? found : null;
		}

		static string PathOf(GameObject _go)
		{
			StringBuilder path = new StringBuilder(_go.name);
			for (Transform t = _go.transform.parent; t != null; t = t.parent) path.Insert(0, t.name + "/");
			return path.ToString();
		}

		/// <summary>The active scene, then each active object's path with its Text's text.</summary>
		public static void PrintScene(TextWriter _output)
		{
			_output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				StringBuilder path = new StringBuilder(PathOf(go));
				// GetComponents: a placeholder object would get a Text added by GetComponent
				Text[] texts = go.GetComponents<Text>();
				if (texts.Length > 0 && !string.IsNullOrEmpty(texts[0].text)) path.Append(" \"").Append(texts[0].text.Replace("\n", "\\n")).Append('"');
				_output.WriteLine(path.ToString());
			}
		}
	}
}
