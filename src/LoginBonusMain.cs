using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The login bonus scene, loaded over the home screen. It shows today's reward and then each
	/// one-time reward in turn, and unloads itself after the last one is closed.
	/// </summary>
	public class LoginBonusMain : MonoBehaviour
	{
		private const string SCENE_NAME = "LoginBonus";

		public static LoginBonusMain Instance { get; private set; }

		/// <summary>
		/// True from Load until the scene is closed.
		/// </summary>
		public static bool IsLevelWasLoaded { get; private set; }

		[SerializeField]
		private LoginBonusAssetLoader assetLoader;

		private LoginBonus loginBonus;
		private Queue<LoginBonus.ObtainItem> obtainItems = new Queue<LoginBonus.ObtainItem>();

		public static AsyncOperation Load()
		{
			IsLevelWasLoaded = true;
			return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_NAME, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
				IsLevelWasLoaded = false;
			}
		}

		public LoginBonusAssetLoader GetAssetLoader()
		{
			return assetLoader;
		}

		public void SetLoginBonusData(LoginBonus _loginBonus)
		{
			loginBonus = _loginBonus;
		}

		/// <summary>
		/// Today's reward comes first, then the one-time rewards in the server's order.
		/// </summary>
		public void StartAnmation()
		{
			obtainItems.Clear();
			if (loginBonus != null)
			{
				if (loginBonus.GetCurrentObtainItem() != null)
				{
					obtainItems.Enqueue(loginBonus.GetCurrentObtainItem());
				}
				foreach (var item in loginBonus.GetOnceObtainItems())
				{
					obtainItems.Enqueue(item);
				}
			}
			ShowNext();
		}

		/// <summary>
		/// Called by LoginBonusPopup when a reward popup is closed.
		/// </summary>
		public void OnClickObtained()
		{
			ShowNext();
		}

		private void ShowNext()
		{
			if (obtainItems.Count == 0)
			{
				Close();
				return;
			}
			LoginBonusPopup.Show(obtainItems.Dequeue(), this);
		}

		private void Close()
		{
			IsLevelWasLoaded = false;
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(SCENE_NAME);
		}
	}
}
