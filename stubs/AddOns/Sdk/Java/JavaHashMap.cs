// Stand-in for Java's java.util.HashMap with its entry set, iterator and entries (Java not on this machine).
using System.Collections.Generic;

namespace PlatformSdkJava
{
	public class JavaHashMap
	{
		public class Entry
		{
			private readonly string key;
			private readonly string value;

			public Entry(string _key, string _value)
			{
				key = _key;
				value = _value;
			}

			public string getKey()
			{
				return key;
			}

			public string getValue()
			{
				return value;
			}
		}

		public class EntrySet
		{
			private readonly List<Entry> entries;

			public EntrySet(List<Entry> _entries)
			{
				entries = _entries;
			}

			public Iterator iterator()
			{
				return new Iterator(entries);
			}
		}

		public class Iterator
		{
			private readonly List<Entry> entries;
			private int position;

			public Iterator(List<Entry> _entries)
			{
				entries = _entries;
			}

			public bool hasNext()
			{
				return position < entries.Count;
			}

			public Entry next()
			{
				return entries[position++];
			}
		}

		private readonly Dictionary<string, string> map = new Dictionary<string, string>();

		public JavaHashMap()
		{
		}

		/// <summary>
		/// Stores the value under the key and gives back the value it replaced, or null.
		/// </summary>
		public string put(string _key, string _value)
		{
			string previous;
			map.TryGetValue(_key, out previous);
			map[_key] = _value;
			return previous;
		}

		public EntrySet entrySet()
		{
			List<Entry> entries = new List<Entry>();
			foreach (KeyValuePair<string, string> pair in map)
			{
				entries.Add(new Entry(pair.Key, pair.Value));
			}
			return new EntrySet(entries);
		}
	}
}
