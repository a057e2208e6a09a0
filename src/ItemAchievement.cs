using UnityEngine;
using UnityEngine.EventSystems;

namespace Saga
{
	/// <summary>
	/// One row of a mission list; it shows the mission that its list view holds at the row's index.
	/// </summary>
	[RequireComponent(typeof(AchievementContentView))]
	public class ItemAchievement : UIBehaviour, Saga.InfiniteScrolls.Item
	{
		[SerializeField]
		private AchievementContentView contentView;

		private AchievementBaseView achievementView;

		public void SetAchievementView(AchievementBaseView _view)
		{
			achievementView = _view;
		}

		public void UpdateItem(int _count)
		{
			if (achievementView == null)
			{
				return;
			}
			AchievementData data = achievementView.GetAchievementData(_count);
			if (data == null)
			{
				return;
			}
			contentView.Initialize(data, achievementView);
		}
	}
}
