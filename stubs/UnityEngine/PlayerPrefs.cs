// Stand-in for Unity's UnityEngine.PlayerPrefs: keys kept in a file so a second start sees what the first saved (engine not on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;
		static string storagePath;

		// the file the keys live in; the start program may point it elsewhere before the first use
		public static string StoragePath
		{
			get { return storagePath ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
			set { lock (gate) { storagePath = value; values = null; } }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Read(StoragePath);
				return values;
			}
		}

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			if (!File.Exists(path)) return d;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				string raw = Uri.UnescapeDataString(parts[2]);
				switch (parts[0])
				{
					case "i": d[key] = int.Parse(raw, CultureInfo.InvariantCulture); break;
					case "f": d[key] = float.Parse(raw, CultureInfo.InvariantCulture); break;
					default: d[key] = raw; break;
				}
			}
			return d;
		}

		static void Write()
		{
			string path = StoragePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string raw = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(raw)).Append('\n');
			}
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = value;
				// Every change is written to the file at once, through a .tmp file moved over the
				// old one; Unity keeps changes in memory and writes them to disk on Save or when
				// the application quits.
				Write();
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (gate)
			{
				object v;
				if (Values.TryGetValue(key, out v) && v is T) return (T)v;
				return defaultValue;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static bool HasKey(string key)
		{
			lock (gate) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
			{
				if (Values.Remove(key)) Write();
			}
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (gate)
			{
				if (values != null) Write();
			}
		}
	}
}
