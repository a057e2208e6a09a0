using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Loads the assets of the login bonus scene before it is shown.
	/// </summary>
	public class LoginBonusAssetLoader : MonoBehaviour
	{
		[SerializeField]
		private string[] spritePaths = new string[0];

		public bool isLoaded { get; private set; }

		/// <summary>
		/// Ends once every listed sprite that exists in the resources is loaded.
		/// </summary>
		public IEnumerator InitCoroutine()
		{
			isLoaded = false;
			var paths = new Dictionary<string, AssetType>();
			foreach (string path in spritePaths)
			{
				if (Singleton<ResourceManager>.Instance.IsExist(path) && !paths.ContainsKey(path))
				{
					paths.Add(path, AssetType.SPRITE);
				}
			}
			if (paths.Count == 0)
			{
				isLoaded = true;
				yield break;
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle(paths, false, (_paths) =>
			{
				isLoaded = true;
			});
			while (!isLoaded)
			{
				yield return null;
			}
		}
	}
}
