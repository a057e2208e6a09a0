using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Debug battle settings: the quest and stage, the player's party (character ids, 0 for an
	/// empty slot), and the enemy character ids of each wave, used when no battle data came from
	/// the server.
	/// </summary>
	public class QuestBattleParameter : SingletonBehaviour<QuestBattleParameter>
	{
		public int questId;
		public int stageId;
		public int waveCount = 1;
		public int[] party = new int[0];
		public int[] enemy1 = new int[0];
		public int[] enemy2 = new int[0];
		public int[] enemy3 = new int[0];
	}
}
