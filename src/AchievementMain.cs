/*
 * Controls the achievement scene. Awake loads the common background and starts a coroutine that
 * waits for readiness, starts a free-stamina check and an achievement fetch from the server, and
 * waits for both. It then initializes the view, subscribes to list-update notifications, sets the
 * home BGM and fades in. Later notifications refresh the list only once achievements are loaded
 * and the scene is ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class AchievementMain : SceneMainBase
	{
		[SerializeField]
		private AchievementUIView view;
		[SerializeField]
		private Image background;

		public override string GetTutorialName()
		{
			return "achievement";
		}

		protected override void Awake()
		{
			base.Awake();
			string bgPath = "Additional/Images/Backgrounds/bg_common";
			Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, delegate
			{
				if (background != null)
				{
					background.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
					// Opaque white is set only once the sprite has arrived.
					background.color = new Color(1f, 1f, 1f, 1f);
				}
			});
			StartCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			while (!readyForStart)
			{
				yield return null;
			}
			GameMissionChecker checker = new GameMissionChecker();
			checker.FreeStaminaCheckStart();
			GameManager.Instance.achievementHolder.GetAchievementFromServer();
			// readyForStart is checked again together with both loads.
			while (!checker.IsCompleted || !GameManager.Instance.achievementHolder.IsInitializedAchievement() || !readyForStart)
			{
				yield return null;
			}
			checker.Dispose();
			yield return view.Initialize();
			// Subscribing after view.Initialize keeps a notification from starting a refresh
			// before the view is set up.
			Singleton<NotificationCenter>.Instance.AddObserver(this, "GlobalNotifyUpdateAchievementList");
			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);
			LoadingManager.Instance.FadeIn();
		}

		public override void Dispose()
		{
			base.Dispose();
			Singleton<NotificationCenter>.Instance.RemoveAllObserver(this);
		}

		public override void PressBackButton()
		{
			base.PressBackButton();
			SoundPlayer.Instance.PlayButtonCancel();
		}

		[GlobalNotification]
		public void GlobalNotifyUpdateAchievementList()
		{
			// This loop returns on its first pass, so it works like an if.
			while (!GameManager.Instance.achievementHolder.IsInitializedAchievement() || !readyForStart)
			{
				return;
			}
			if (view != null)
			{
				StartCoroutine(view.UpdateListCoroutine());
			}
		}
	}
}
