/*
 * A ScriptableObject asset, creatable from the Unity Assets menu, that holds two lists of
 * bundle-name strings.
 */
using UnityEngine;

namespace Frog.AssetBundles
{
	[CreateAssetMenu]
	public class IgnoreUnloadBundleList : ScriptableObject
	{
		public string[] ignoreList;
		public string[] unloadFileWhitelist;
	}
}
