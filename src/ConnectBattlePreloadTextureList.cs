/*
 * A Unity asset, creatable from the Create menu, holding texture strings.
 */
using UnityEngine;

namespace Saga
{
	[CreateAssetMenu]
	public class ConnectBattlePreloadTextureList : ScriptableObject {
		public string[] textureList;
	}
}
