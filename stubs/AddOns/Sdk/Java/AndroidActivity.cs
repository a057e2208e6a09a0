// Stand-in for the Android side that com.unity3d.player.UnityPlayer's current activity gives the game (Android not on this machine).
using System.Collections.Generic;
using UnityEngine;

namespace PlatformSdkJava
{
	/// <summary>
	/// com.unity3d.player.UnityPlayer: the player holding the game's activity.
	/// </summary>
	public class UnityPlayer
	{
		public static readonly Activity currentActivity = new Activity();
	}

	public class Activity
	{
		private readonly PackageManager packageManager = new PackageManager();
		private readonly Intent intent = new Intent();

		public PackageManager getPackageManager()
		{
			return packageManager;
		}

		public Intent getIntent()
		{
			return intent;
		}
	}

	/// <summary>
	/// The game was started directly, not through a link, so the intent carries no data.
	/// </summary>
	public class Intent
	{
		public string getDataString()
		{
			return null;
		}
	}

	/// <summary>
	/// The only application on this machine is the game itself.
	/// </summary>
	public class PackageManager
	{
		public JavaList getInstalledApplications(int _flags)
		{
			JavaList list = new JavaList();
			if (!string.IsNullOrEmpty(Application.identifier))
			{
				list.add(new ApplicationInfo(Application.identifier));
			}
			return list;
		}
	}

	public class ApplicationInfo
	{
		public readonly string packageName;

		public ApplicationInfo(string _packageName)
		{
			packageName = _packageName;
		}
	}

	/// <summary>
	/// java.util.List as the activity's answers give it.
	/// </summary>
	public class JavaList
	{
		private readonly List<object> items = new List<object>();

		public bool add(object _item)
		{
			items.Add(_item);
			return true;
		}

		public int size()
		{
			return items.Count;
		}

		public object get(int _index)
		{
			return items[_index];
		}
	}
}
