using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The mission screen: one list per tab, filled from the achievement holder, with reward
	/// claims one by one or for the whole tab.
	/// </summary>
	public class AchievementUIView : AchievementBaseView
	{
		[SerializeField]
		private InfiniteScroll achievementScrollContent;

		/// <summary>
		/// One toggle per tab, in the order of AchievementConst.AchievementCategory.
		/// </summary>
		[SerializeField]
		private Toggle[] categoryToggles = new Toggle[0];

		[SerializeField]
		private Button receiveAllRewardsButton;

		private AchievementConst.AchievementCategory currentCategory = AchievementConst.AchievementCategory.DAILY;

		private AchievementHolder holder { get { return GameManager.Instance.achievementHolder; } }

		/// <summary>
		/// Shows only the tabs the server enables and builds the list of the first of them.
		/// </summary>
		public IEnumerator Initialize()
		{
			bool isSelected = false;
			for (int i = 0; i < categoryToggles.Length; i++)
			{
				var category = (AchievementConst.AchievementCategory)(i + 1);
				bool enabled = holder.IsEnabledCategory(category);
				categoryToggles[i].gameObject.SetActive(enabled);
				if (enabled && !isSelected)
				{
					isSelected = true;
					currentCategory = category;
					categoryToggles[i].isOn = true;
				}
			}
			CreateList();
			yield break;
		}

		/// <summary>
		/// Called by a tab toggle with the tab's category value.
		/// </summary>
		public void PressCategoryTab(int _category)
		{
			var category = (AchievementConst.AchievementCategory)_category;
			if (category == currentCategory)
			{
				return;
			}
			SoundPlayer.Instance.PlayButtonOK();
			currentCategory = category;
			CreateList();
		}

		public override IEnumerator UpdateListCoroutine()
		{
			LoadingManager.Instance.ShowLoading(1f);
			holder.GetAchievementFromServer();
			while (!holder.IsInitializedAchievement())
			{
				yield return null;
			}
			CreateList();
			LoadingManager.Instance.HideLoading();
		}

		public override void AchievedUpdateList(AchievementData _achievementData)
		{
			StartCoroutine(ReceiveRewardsCoroutine(() => holder.GetRewardFromServer(_achievementData.id)));
		}

		public override AchievementData GetAchievementData(int _index)
		{
			if (_index < achievementData.Count)
			{
				return achievementData[_index];
			}
			return null;
		}

		/// <summary>
		/// Takes the rewards of every finished mission of the current tab.
		/// </summary>
		public void PressReceiveAllAchievementRewards()
		{
			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(ReceiveRewardsCoroutine(() => holder.GetAllAchievementRewardsByCategoryFromServer((int)currentCategory)));
		}

		private void CreateList()
		{
			achievementData = holder.GetAchievementDataList(currentCategory) ?? new List<AchievementData>();
			if (achievementScrollContent.isInitialized)
			{
				achievementScrollContent.ResetData();
			}
			// The rows get this view first, then the list is built again so they show their data.
			achievementScrollContent.Initialize(achievementData.Count, 0);
			foreach (RectTransform item in achievementScrollContent.GetItemList())
			{
				var itemAchievement = item.GetComponent<ItemAchievement>();
				if (itemAchievement != null)
				{
					itemAchievement.SetAchievementView(this);
				}
			}
			achievementScrollContent.Initialize(achievementData.Count, 0);
			if (receiveAllRewardsButton != null)
			{
				receiveAllRewardsButton.gameObject.SetActive(holder.IsReceiveAllFlag() && holder.GetCountAchievedMissionWithCategory(currentCategory) > 0);
			}
		}

		/// <summary>
		/// Sends the claim, refreshes the list and then shows what was received; the level-up check
		/// waits until that popup closes.
		/// </summary>
		private IEnumerator ReceiveRewardsCoroutine(Action _request)
		{
			LoadingManager.Instance.ShowLoading(1f);
			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);
			_request();
			while (holder.waiting)
			{
				yield return null;
			}
			// Copied before the refresh, which sends a new request.
			var rewards = new List<Dictionary<string, int>>(holder.GetRecievedAwardDataList() ?? new List<Dictionary<string, int>>());
			int state = holder.state;

			yield return StartCoroutine(UpdateListCoroutine());

			if (rewards.Count > 0)
			{
				var itemReceivedPopup = ItemReceivedPopup.Show(rewards, transform, state, null);
				if (itemReceivedPopup != null)
				{
					itemReceivedPopup.SetCloseAction(() =>
					{
						var sceneMain = GetComponent<SceneMainBase>();
						if (sceneMain != null && sceneMain.CheckAndShowPlayerLevelup())
						{
							sceneMain.CheckUnlockFeature();
						}
					});
					SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01, null);
				}
			}
		}
	}
}
