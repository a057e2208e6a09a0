/*
 * Holds the team win/lose icon objects plus the prefabs for an icon and its effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// チーム勝敗アイコン
	/// </summary>
	public class GrandArenaBattleTeamIconsUIView : MonoBehaviour
	{
		public GameObject[] teamIcons;
		public Object teamIconPrefab;
		public Object teamIconEffectPrefab;
	}
}
