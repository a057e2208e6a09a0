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
		/// (m_itemBase) the row, which each copied row carries; a scene that shows the player's mana, its header.
		/// </summary>
		public static readonly string[,] Parts =
		{
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollCommon/m_itemBase", "Saga.ItemFriend" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "FriendList", "FriendListMain/view/infiniteScrollSearch/m_itemBase", "Saga.ItemFriend" },
			{ "Inventory", "InventoryMain/view/generator/infiniteScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Inventory", "InventoryMain/view/generator/infiniteScroll/m_itemBase", "Saga.ItemsListGeneratorRow" },
			{ "Inventory", "InventoryMain", "Saga.GlobalPlayerHeader" },
			{ "Ranking", "RankingMain/view/rankingScroll", "Saga.InfiniteScrolls.ItemControllerLimited" },
			{ "Ranking", "RankingMain/view/rankingScroll/m_itemBase", "Saga.ItemRanking" },
		};

		/// <summary>Gives each scene, once loaded, the parts of the table.</summary>
		public static void Register()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (_scene, _mode) =>
			{
				for (int i = 0; i < Parts.GetLength(0); i++)
				{
					GameObject go = Parts[i, 0] == _scene.name ? GameObject.Find(Parts[i, 1]) : null;
					Type type = go == null ? null : Program.FindType(Parts[i, 2]);
					// a blank object of the scene makes the component it is asked for as the scene's would be, filled
					if (type != null && go.GetComponent(type) == null)
					{
						go.AddComponent(type);
					}
				}
			};
		}
	}
}
