// Stand-in for Unity's UnityEngine.Resources: text/json/bytes files from one resources folder, blank placeholders for art and prefabs that are not there (engine not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal Object assetValue;
		public Object asset { get { return assetValue; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, Type> assetExtensions = new Dictionary<string, Type>
		{
			{ ".prefab", typeof(GameObject) }, { ".mat", typeof(Material) }, { ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) },
			{ ".jpeg", typeof(Texture2D) }, { ".anim", typeof(AnimationClip) }, { ".controller", typeof(RuntimeAnimatorController) },
			{ ".wav", typeof(AudioClip) }, { ".mp3", typeof(AudioClip) },
			{ ".ogg", typeof(AudioClip) }, { ".ttf", typeof(Font) }, { ".otf", typeof(Font) }, { ".shader", typeof(Shader) },
		};

		// the folder that ships with the game; the start program may point it elsewhere
		public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(Folder)) return null;
			string full = Path.Combine(Folder, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string fileName = Path.GetFileName(f);
				if (fileName.EndsWith(".meta")) continue;
				if (Path.GetFileNameWithoutExtension(fileName) == stem) return f;
			}
			return null;
		}

		static bool IsImage(string file)
		{
			return Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		static string LastSegment(string path)
		{
			int slash = path.LastIndexOfAny(new char[] { '/', '\\' });
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			Object cached;
			if (cache.TryGetValue(key, out cached) && cached != null) return cached;
			// one asset per path: an untyped load gets what a typed one already loaded there
			if (type == typeof(Object))
				foreach (KeyValuePair<string, Object> p in cache)
					if (p.Key.EndsWith("|" + path) && p.Value != null) return p.Value;
			Object loaded = LoadNew(path, type);
			if (loaded != null) cache[key] = loaded;
			return loaded;
		}

		static Object LoadNew(string path, Type type)
		{
			string name = LastSegment(path);
			string file = FindFile(path);
			if (file != null)
			{
				// an untyped load takes the asset's type from its file's extension
				Type byExtension;
				if (type == typeof(Object) && assetExtensions.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out byExtension)) type = byExtension;
				if (IsImage(file) && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(file));
					tex.name = name;
					if (type != typeof(Sprite)) return tex;
					Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					s.name = name;
					return s;
				}
				if (!IsImage(file) && (type == typeof(TextAsset) || type == typeof(Object)))
				{
					TextAsset t = new TextAsset(File.ReadAllBytes(file));
					t.name = name;
					return t;
				}
			}
			// Unity returns null for a path with no asset of the asked type; this stub returns
			// null only for a TextAsset and otherwise hands back a blank placeholder prefab,
			// component or asset.
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return PlaceholderPrefab(name, null);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = PlaceholderPrefab(name, type);
				return prefab.GetComponent(type);
			}
			return AutoFill.Blank(Engine.ConcreteType(type), name, null, false);
		}

		// a prefab whose content is not written: an empty object; GetComponent on its instances adds what is asked for
		internal static GameObject PlaceholderPrefab(string name, Type component)
		{
			GameObject go = AutoFill.Placeholder(name);
			go.isAsset = true;
			if (component != null) go.GetComponent(component);
			return go;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) if (o is T) list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(Folder, (path ?? "").Replace('\\', '/'));
			// Only text files are loaded, and only for a TextAsset or untyped request; Unity would
			// also return the images, prefabs and other assets under the folder.
			if (Directory.Exists(dir) && (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)))
			{
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (f.EndsWith(".meta") || IsImage(f)) continue;
					string rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					Object o = Load(rel, typeof(TextAsset));
					if (o != null) list.Add(o);
				}
			}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			// The load runs at once and the request is already complete on return; in Unity it
			// finishes on a later frame.
			r.assetValue = Load(path, type);
			r.Complete();
			return r;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(p.Value, assetToUnload)) cache.Remove(p.Key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded here; Unity frees the assets no longer referenced.
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfTypeAll(type); }

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Object.FindObjectsOfTypeAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		/// <summary>
		/// Reads from the resources folder like Load, where Unity takes the engine's built-in
		/// resources.
		/// </summary>
		public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }
		public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
	}
}
