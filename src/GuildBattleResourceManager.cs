/*
 * Keeps the wall and king icon prefabs loaded from Resources, so map code can instantiate them
 * often without loading them again. Each getter loads its prefab on first access and returns the
 * cached one after that.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ギルドバトルのマップで何度も作るアイコンのプレハブを、初めて使うときに1回だけ読み込んで持つ。
	/// </summary>
	public class GuildBattleResourceManager : SingletonBehaviour<GuildBattleResourceManager>
	{
		private const string WALL_ICON_PATH = "Additional/GuildBattle/WallIcon/GuildBattleWallIcon";
		private const string KING_ICON_PATH = "Additional/GuildBattle/KingIcon/GuildBattleKingIcon";

		private GameObject _wallIconPrefab;
		private GameObject _kingIconPrefab;

		public GameObject wallIconPrefab
		{
			get
			{
				// If the load returns null, this check fails again and every later access retries
				// the load.
				if (_wallIconPrefab == null)
				{
					_wallIconPrefab = Resources.Load<GameObject>(WALL_ICON_PATH);
				}
				return _wallIconPrefab;
			}
		}

		public GameObject kingIconPrefab
		{
			get
			{
				if (_kingIconPrefab == null)
				{
					_kingIconPrefab = Resources.Load<GameObject>(KING_ICON_PATH);
				}
				return _kingIconPrefab;
			}
		}
	}
}
