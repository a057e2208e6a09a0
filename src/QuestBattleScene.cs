using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The quest battle scene's main. Its controller (the battle kind's BattleController) is set in
	/// the scene and is given this scene on waking.
	/// </summary>
	public class QuestBattleScene : SceneMainBase
	{
		public BattleController controller;

		protected override void Awake()
		{
			base.Awake();
			if (controller != null)
			{
				controller.questBattleScene = this;
			}
		}
	}
}
