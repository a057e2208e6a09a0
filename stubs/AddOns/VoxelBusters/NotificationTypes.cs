// Stand-in for VoxelBusters Native Plugins' notification types (plugin not on this machine).
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Badge = 1 << 0,
		Sound = 1 << 1,
		Alert = 1 << 2,
	}

	public enum eNotificationRepeatInterval
	{
		NONE,
		DAY,
	}

	public class CrossPlatformNotification
	{
		public class iOSSpecificProperties
		{
			public bool HasAction { get; set; }
			public string AlertAction { get; set; }
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
			public string TickerText { get; set; }
			public string LargeIcon { get; set; }
		}

		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public eNotificationRepeatInterval RepeatInterval { get; set; }
		public string SoundName { get; set; }
		public IDictionary UserInfo { get; set; }
		public iOSSpecificProperties iOSProperties { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }
	}
}
