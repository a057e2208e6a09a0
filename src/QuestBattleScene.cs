using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The quest battle scene's main. Its controller is the battle kind's BattleController, by the
	/// battle id the party's start hands on as the scene data (the id each controller's battle
	/// parameters name), with the kind's camera; it is given this scene on waking, and the scene
	/// starts the battle once the game data is ready.
	/// </summary>
	public class QuestBattleScene : SceneMainBase
	{
		public BattleController controller;

		/// <summary>The controller and camera of each battle id.</summary>
		private static readonly Dictionary<int, Type[]> kinds = new Dictionary<int, Type[]>()
		{
			{ BattleConst.BATTLE_ID_QUEST, new[] { typeof(QuestBattleController), typeof(BattleCameraController) } },
			{ BattleConst.BATTLE_ID_BOSS, new[] { typeof(QuestBossBattleController), typeof(BossCameraController) } },
			{ BattleConst.BATTLE_ID_ARENA, new[] { typeof(ArenaBattleController), typeof(ArenaCameraController) } },
			{ BattleConst.BATTLE_ID_TOWER, new[] { typeof(TowerBattleController), typeof(TowerCameraController) } },
			{ BattleConst.BATTLE_ID_GRAND_ARENA, new[] { typeof(GrandArenaBattleController), typeof(GrandArenaCameraController) } },
			{ BattleConst.BATTLE_ID_GUILD_BATTLE, new[] { typeof(GuildBattleBattleController), typeof(GuildBattleCameraController) } },
			{ BattleConst.BATTLE_ID_GUILD_BATTLE_BOSS, new[] { typeof(GuildBattleBossBattleController), typeof(GuildBattleBossCameraController) } },
			{ BattleConst.BATTLE_ID_SCENARIO_QUEST, new[] { typeof(ScenarioQuestBattleController), typeof(BattleCameraController) } },
			{ BattleConst.BATTLE_ID_SCENARIO_QUEST_BOSS, new[] { typeof(ScenarioQuestBossBattleController), typeof(BossCameraController) } },
			{ BattleConst.BATTLE_ID_LOCKED_QUEST, new[] { typeof(LockedQuestBattleController), typeof(BattleCameraController) } },
			{ BattleConst.BATTLE_ID_DEBUG, new[] { typeof(BattleTestController), typeof(BattleCameraController) } },
		};

		private Dictionary<string, object> battleData;
		private Type cameraKind = typeof(BattleCameraController);

		protected override void Awake()
		{
			base.Awake();
			battleData = SceneManager.Instance.LoadSceneData(SceneId) as Dictionary<string, object>;
			Type[] kind;
			if (controller != null && battleData != null && battleData.ContainsKey("battleId") && kinds.TryGetValue(battleData["battleId"].ToInt(), out kind))
			{
				cameraKind = kind[1];
				BattleController held = (BattleController)controller.gameObject.GetComponent(kind[0]);
				if (held != controller)
				{
					Destroy(controller);
					controller = held;
				}
			}
			if (controller != null)
			{
				controller.questBattleScene = this;
			}
		}

		protected override void Start()
		{
			base.Start();
			StartCoroutine(StartBattle());
		}

		/// <summary>The battle goes with the scene: its controller's observers, actors and views.</summary>
		public override void Dispose()
		{
			base.Dispose();
			if (controller != null) controller.Dispose();
		}

		/// <summary>
		/// The battle's start: its model and camera, the controller's start with the scene data,
		/// then, once the controller is ready (its battle's parameters set), the characters' models
		/// and the ailment and ultimate icons loaded and their actors made (a chest for each enemy's drop), the skills loaded, the UI and the controller's first wave.
		/// </summary>
		private IEnumerator StartBattle()
		{
			while (!readyForStart || controller == null)
			{
				yield return null;
			}
			BattleModel model = new BattleModel();
			controller.uiView.model = model;
			controller.cameraController = (BattleCameraController)Activator.CreateInstance(cameraKind);
			controller.cameraController.Init(model);
			controller.model = model;
			controller.BattleStart(battleData);
			while (!controller.readyForStart)
			{
				yield return null;
			}
			ResourceManager resources = Singleton<ResourceManager>.Instance;
			List<string> paths = new List<string>() { BattleConst.AILMENT_ICON_PATH, BattleConst.ULTIMATE_ICON_PATH };
			foreach (Character character in model.BattleCharacters())
			{
				paths.Add(Character.GetModelPrefabPath(character));
			}
			foreach (string path in paths)
			{
				resources.GetAssetBundle(path, AssetType.COMMON);
				while (resources.GetLoadingState(path) == Frog.AssetBundles.AssetBundleManager.LoadingState.IN_QUEUE || resources.GetLoadingState(path) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADING)
				{
					yield return null;
				}
			}
			model.CreateParties();
			GameObject treasureBox = Resources.Load<GameObject>("QuestBattle/TresureBox");
			foreach (Character character in model.BattleCharacters())
			{
				for (int i = character is Enemy ? ((Enemy)character).dropItems.Count : 0; i > 0; i--) model.CreateTresureBox(treasureBox);
			}
			yield return StartCoroutine(controller.WaitForLoadSkillData());
			yield return StartCoroutine(controller.uiView.Init());
			controller.initialize();
		}
	}
}
