// The player: the components a scene's objects carry that the code finds by type and nothing references (a list's controller, its rows), as the scene would hold them.
using System;
using UnityEngine;

namespace SagaPlayer
{
	public static class SceneParts
	{
		/// <summary>
		/// The scene, the path of the object in it (the names the scene's fields give) and the class of
		/// the component it holds: a list (InfiniteScroll) holds its controller, its row prototype
		/// (m_itemBase, inactive) the row, which each copied row carries; a scene that shows the player's mana, its header.
		/// </summary>
		public static readonly string[,] Parts =
		{
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon/m_itemBase", "Saga.ItemFriend" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch/m_itemBase", "Saga.ItemFriend" },
			{ "Shop", "ShopMain/generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Shop", "ShopMain/generator/infiniteScroll/m_itemBase", "Saga.ShopTabUIView" },
			{ "Shop", "ShopMain", "Saga.GlobalPlayerHeader" },
			{ "UI/Shop/ShopMedal", "", "Saga.ShopMedalUIView" },
			{ "UI/Shop/ShopMedal", "infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "UI/Shop/ShopMedal", "infiniteScroll/m_itemBase", "Saga.ShopMedalListGeneratorRow" },
		};

		/// <summary>Gives each scene, once loaded, the parts of the table; a prefab's (named by its resource path, the object by its path in the prefab) it gives the prefab, which each copy carries.</summary>
		public static void Register()
		{
			for (int i = 0; i < Parts.GetLength(0); i++)
			{
				GameObject prefab = Parts[i, 0].Contains("/") ? Resources.Load<GameObject>(Parts[i, 0]) : null;
				Transform part = prefab == null ? null : Parts[i, 1] == "" ? prefab.transform : prefab.transform.Find(Parts[i, 1]);
				Type type = part == null ? null : Program.FindType(Parts[i, 2]);
				if (type != null)
				{
					Give(part.gameObject, type, Parts[i, 1]);
				}
			}
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (_scene, _mode) =>
			{
				for (int i = 0; i < Parts.GetLength(0); i++)
				{
					GameObject go = Parts[i, 0] == _scene.name ? GameObject.Find(Parts[i, 1]) : null;
					Type type = go == null ? null : Program.FindType(Parts[i, 2]);
					if (type != null)
					{
						Give(go, type, Parts[i, 1]);
					}
				}
			};
		}

		/// <summary>A list's row prototype is held inactive (the list shows its copies); a blank object makes the component it is asked for as the scene's would be, filled.</summary>
		static void Give(GameObject _go, Type _type, string _path)
		{
			if (_path.EndsWith("m_itemBase"))
			{
				_go.SetActive(false);
			}
			if (_go.GetComponent(_type) == null)
			{
				_go.AddComponent(_type);
			}
		}
	}
}
