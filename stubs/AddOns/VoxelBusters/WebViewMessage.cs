// Stand-in for VoxelBusters Native Plugins' WebViewMessage (plugin not on this machine).
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public class WebViewMessage
	{
		public string SchemeName { get; set; }
		public string Host { get; set; }
		public string SchemeSpecificpart { get; set; }
		public Dictionary<string, string> Arguments { get; set; }
	}
}
