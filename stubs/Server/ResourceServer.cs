// Stand-in for the game's servers: the resource server (asset bundle manifest, file list and bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace StandIn.Server
{
	/// <summary>
	/// The asset bundles that Frog.AssetBundles.AssetBundleManager fetches under
	/// res_addr + "/AssetBundles/Android/": "Manifest.unity3d" (holding the "AssetBundleManifest"),
	/// "filelist.unity3d" (holding the text "assets/bundles/filelist.txt", one "path,bundle name"
	/// row per asset path) and one bundle per path, fetched as bundle name + "?ver=" + hash.
	///
	/// Bundle form, for the engine stand-in's AssetBundle.LoadFromMemory: a ZIP archive with one
	/// entry per asset, named "Type/asset name" (Type is the Unity type's name: TextAsset, Sprite,
	/// GameObject, Font, AssetBundleManifest...). A TextAsset entry holds the asset's bytes, a
	/// ScriptableObject entry (named by the game's class) may hold its fields as JSON; any
	/// other entry is empty and stands for a blank placeholder of that type. The
	/// AssetBundleManifest entry is text, one line per bundle: "bundle name\thash\tdependency,...",
	/// the hash being 32 hex digits as Hash128.Parse reads them.
	///
	/// A bundle is made for each of the game's text assets (the files under the game's Resources
	/// folder, by path without extension, holding that text as a TextAsset named by file name) and
	/// for each placeholder path listed in bundles.txt and in each bundles/*.txt beside it ("path,Type"
	/// per line, or "path,Type,text" for a text or JSON the servers supply themselves). In a path,
	/// "{a,b}" stands for each of its words and "{0-12}" for each number from the first to the
	/// last, written as wide as the first is: the paths the game forms from ids.
	/// </summary>
	public class ResourceServer
	{
		public const string MANIFEST_BUNDLE = "Manifest.unity3d";
		public const string FILE_LIST_BUNDLE = "filelist.unity3d";
		public const string MANIFEST_ASSET = "AssetBundleManifest";
		public const string FILE_LIST_ASSET = "assets/bundles/filelist.txt";

		private static readonly DateTimeOffset EntryTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);

		private readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>(StringComparer.Ordinal);

		/// <summary>res_hash: changes whenever any bundle changes.</summary>
		public string VersionHash { get; private set; }

		/// <summary>Each asset path the file list names, with its bundle name.</summary>
		public Dictionary<string, string> Paths { get; private set; }

		public ResourceServer(string _textAssetsDirectory, string _placeholderList)
		{
			Paths = new Dictionary<string, string>(StringComparer.Ordinal);
			var assets = new SortedDictionary<string, KeyValuePair<string, byte[]>>(StringComparer.Ordinal);

			if (_textAssetsDirectory != null && Directory.Exists(_textAssetsDirectory))
			{
				foreach (string file in Directory.GetFiles(_textAssetsDirectory, "*", SearchOption.AllDirectories))
				{
					string relative = Path.GetRelativePath(_textAssetsDirectory, file).Replace('\\', '/');
					string path = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
					assets[path] = new KeyValuePair<string, byte[]>("TextAsset/" + Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				}
			}
			var lists = new List<string>();
			if (_placeholderList != null && File.Exists(_placeholderList))
			{
				lists.Add(_placeholderList);
				string more = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_placeholderList)), "bundles");
				if (Directory.Exists(more))
				{
					string[] files = Directory.GetFiles(more, "*.txt");
					Array.Sort(files, StringComparer.Ordinal);
					lists.AddRange(files);
				}
			}
			foreach (string list in lists)
			{
				foreach (string line in File.ReadAllLines(list))
				{
					string row = line.Trim();
					if (row.Length == 0 || row.StartsWith("#"))
					{
						continue;
					}
					// the path's "{a,b}" hold commas of their own
					string pattern = Regex.Match(row, @"^(\{[^}]*\}|[^,{])*").Value;
					string[] cols = row.Substring(pattern.Length).Split(',');
					string type = cols.Length > 1 ? cols[1].Trim() : "Object";
					byte[] text = cols.Length > 2 ? Encoding.UTF8.GetBytes(string.Join(",", cols, 2, cols.Length - 2)) : new byte[0];
					foreach (string path in Expand(pattern.Trim()))
					{
						if (!assets.ContainsKey(path))
						{
							// named by its path, which the game loads it by as well as by its file name
							assets[path] = new KeyValuePair<string, byte[]>(type + "/" + path, text);
						}
					}
				}
			}

			var hashes = new SortedDictionary<string, string>(StringComparer.Ordinal);
			var fileList = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<string, byte[]>> asset in assets)
			{
				string bundleName = asset.Key.ToLowerInvariant() + ".unity3d";
				byte[] bundle = MakeBundle(new[] { asset.Value });
				bundles[bundleName] = bundle;
				hashes[bundleName] = Hash(bundle);
				Paths[asset.Key] = bundleName;
				fileList.Append(asset.Key).Append(',').Append(bundleName).Append('\n');
			}

			byte[] fileListBundle = MakeBundle(new[] { new KeyValuePair<string, byte[]>("TextAsset/" + FILE_LIST_ASSET, Encoding.UTF8.GetBytes(fileList.ToString())) });
			bundles[FILE_LIST_BUNDLE] = fileListBundle;
			hashes[FILE_LIST_BUNDLE] = Hash(fileListBundle);

			var manifest = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in hashes)
			{
				manifest.Append(pair.Key).Append('\t').Append(pair.Value).Append('\t').Append('\n');
			}
			byte[] manifestText = Encoding.UTF8.GetBytes(manifest.ToString());
			bundles[MANIFEST_BUNDLE] = MakeBundle(new[] { new KeyValuePair<string, byte[]>(MANIFEST_ASSET + "/" + MANIFEST_ASSET, manifestText) });
			VersionHash = Hash(manifestText);
		}

		/// <summary>The bundle of this name ("Manifest.unity3d", "filelist.unity3d" or a file list bundle name), or null.</summary>
		public byte[] Get(string _bundleName)
		{
			byte[] bundle;
			return bundles.TryGetValue(_bundleName, out bundle) ? bundle : null;
		}

		/// <summary>Each path a list's path stands for: its first "{...}" replaced by each of its words or numbers, then the rest alike.</summary>
		private static IEnumerable<string> Expand(string _path)
		{
			int open = _path.IndexOf('{');
			int close = open < 0 ? -1 : _path.IndexOf('}', open);
			if (close < 0)
			{
				yield return _path;
				yield break;
			}
			string body = _path.Substring(open + 1, close - open - 1);
			string[] range = body.Split('-');
			var words = new List<string>(body.Split(','));
			int first, last;
			if (range.Length == 2 && int.TryParse(range[0], out first) && int.TryParse(range[1], out last))
			{
				words.Clear();
				for (int n = first; n <= last; n++)
				{
					words.Add(n.ToString().PadLeft(range[0].Length, '0'));
				}
			}
			foreach (string word in words)
			{
				foreach (string rest in Expand(_path.Substring(close + 1)))
				{
					yield return _path.Substring(0, open) + word + rest;
				}
			}
		}

		private static byte[] MakeBundle(IEnumerable<KeyValuePair<string, byte[]>> _entries)
		{
			using (var stream = new MemoryStream())
			{
				using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
				{
					foreach (KeyValuePair<string, byte[]> entry in _entries)
					{
						ZipArchiveEntry e = zip.CreateEntry(entry.Key, CompressionLevel.Optimal);
						e.LastWriteTime = EntryTime;
						using (Stream s = e.Open())
						{
							s.Write(entry.Value, 0, entry.Value.Length);
						}
					}
				}
				return stream.ToArray();
			}
		}

		private static string Hash(byte[] _data)
		{
			return Convert.ToHexString(MD5.HashData(_data)).ToLowerInvariant();
		}
	}
}
