// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleManifest: a bundle is a ZIP of "Type/asset name" entries, as the servers' stand-in writes them (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	// one line per bundle: "bundle name<TAB>hash<TAB>dependency,..."
	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();
		readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

		internal AssetBundleManifest(string text)
		{
			foreach (string line in text.Split('\n'))
			{
				string[] cols = line.TrimEnd('\r').Split('\t');
				if (cols[0].Length == 0) continue;
				hashes[cols[0]] = cols.Length > 1 ? Hash128.Parse(cols[1]) : new Hash128();
				dependencies[cols[0]] = cols.Length > 2 && cols[2].Length > 0 ? cols[2].Split(',') : new string[0];
			}
		}

		// a bundle the manifest does not know has the blank hash and no dependencies
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 hash;
			hashes.TryGetValue(assetBundleName, out hash);
			return hash;
		}

		public string[] GetDirectDependencies(string assetBundleName)
		{
			string[] names;
			return dependencies.TryGetValue(assetBundleName, out names) ? (string[])names.Clone() : new string[0];
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object assetValue;
		internal Object[] allAssetsValue = new Object[0];
		public Object asset { get { return assetValue; } }
		public Object[] allAssets { get { return allAssetsValue; } }
	}

	// a TextAsset entry holds its bytes, the AssetBundleManifest entry its text, a ScriptableObject entry with data its serialized fields as JSON; any other entry is a blank placeholder made as Resources makes them
	public class AssetBundle : Object
	{
		class Entry
		{
			public string typeName;
			public string assetName;
			public byte[] data;
			public readonly Dictionary<Type, Object> loaded = new Dictionary<Type, Object>();
		}

		readonly List<Entry> entries = new List<Entry>();

		AssetBundle() { }

		// Unity logs and gives null for data that is not a bundle
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						int slash = e.FullName.IndexOf('/');
						if (slash <= 0 || slash == e.FullName.Length - 1) continue;
						MemoryStream data = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(data);
						bundle.entries.Add(new Entry { typeName = e.FullName.Substring(0, slash), assetName = e.FullName.Substring(slash + 1), data = data.ToArray() });
					}
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to read data for the AssetBundle");
				return null;
			}
			return bundle;
		}

		// as Unity matches names: case-insensitive, by the full name or by the file name without extension
		static bool Matches(Entry e, string name)
		{
			return string.Equals(e.assetName, name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(e.assetName), name, StringComparison.OrdinalIgnoreCase);
		}

		static Type EntryType(Entry e)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + e.typeName);
			if (t == null)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (Type x in Engine.TypesOf(a))
						if (x.Name == e.typeName && typeof(ScriptableObject).IsAssignableFrom(x)) t = x;
			return t != null && typeof(Object).IsAssignableFrom(t) ? t : typeof(Object);
		}

		// the entry as the asked type, or null when it is not of that type; the same object on each load until the bundle is unloaded
		Object Load(Entry e, Type type)
		{
			Type entryType = EntryType(e);
			if (type == typeof(Object)) type = entryType;
			Object o;
			if (e.loaded.TryGetValue(type, out o) && o != null) return o;
			string name = Path.GetFileNameWithoutExtension(e.assetName);
			if (entryType == typeof(TextAsset) || entryType == typeof(AssetBundleManifest))
			{
				if (!type.IsAssignableFrom(entryType)) return null;
				if (entryType == typeof(TextAsset)) o = new TextAsset(e.data);
				else o = new AssetBundleManifest(Encoding.UTF8.GetString(e.data));
				o.name = name;
			}
			else if (type == typeof(TextAsset) || type == typeof(AssetBundleManifest)) return null;
			else if (typeof(ScriptableObject).IsAssignableFrom(entryType) && e.data.Length > 0)
			{
				if (!type.IsAssignableFrom(entryType)) return null;
				o = ScriptableObject.CreateInstance(entryType);
				FromJson(JsonDocument.Parse(e.data).RootElement, entryType, o);
				o.name = name;
			}
			else o = Resources.Load(name, type);
			if (o != null) e.loaded[type] = o;
			return o;
		}

		// as Unity's serializer fills serialized fields: numbers, booleans, strings, enums as numbers, lists, and [Serializable] classes made without their constructors
		static object FromJson(JsonElement j, Type t, object target)
		{
			if (j.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return j.GetString();
			if (t.IsEnum) return Enum.ToObject(t, j.GetInt64());
			if (t == typeof(bool)) return j.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(j.GetDouble(), t);
			if (SerializedFields.IsList(t))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in j.EnumerateArray()) list.Add(FromJson(x, t.GetGenericArguments()[0], null));
				return list;
			}
			object o = target ?? RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in SerializedFields.Of(t))
			{
				JsonElement v;
				if (j.TryGetProperty(f.Name, out v)) f.SetValue(o, FromJson(v, f.FieldType, null));
			}
			return o;
		}

		Object LoadAsset(string name, Type type)
		{
			foreach (Entry e in entries)
			{
				if (!Matches(e, name)) continue;
				Object o = Load(e, type);
				if (o != null) return o;
			}
			return null;
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.assetValue = LoadAsset(name, typeof(Object));
			r.allAssetsValue = r.assetValue == null ? new Object[0] : new Object[] { r.assetValue };
			r.Complete();
			return r;
		}

		// a placeholder has no sub-assets: the assets of that name that are (or stand blank for) a T; a sheet's
		// (a Sprite entry whose text names its sprites, comma-separated) are a blank sprite of each name
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Entry e in entries)
			{
				if (!Matches(e, name)) continue;
				T o = Load(e, typeof(T)) as T;
				if (o != null) list.Add(o);
				if (o is Sprite && e.data.Length > 0)
					foreach (string sub in Encoding.UTF8.GetString(e.data).Split(','))
						list.Add(Resources.Load(sub.Trim(), typeof(T)) as T);
			}
			return list.ToArray();
		}

		public Object[] LoadAllAssets()
		{
			List<Object> list = new List<Object>();
			foreach (Entry e in entries)
			{
				Object o = Load(e, typeof(Object));
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.allAssetsValue = LoadAllAssets();
			r.assetValue = r.allAssetsValue.Length > 0 ? r.allAssetsValue[0] : null;
			r.Complete();
			return r;
		}

		// the bundle's data goes; with unloadAllLoadedObjects, so do the objects loaded from it
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Entry e in entries)
					foreach (Object o in e.loaded.Values) DestroyImmediate(o, true);
			entries.Clear();
			destroyed = true;
		}
	}
}
