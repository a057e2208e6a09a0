namespace Saga
{
	public class QuestMap
	{
		public class QuestInformation
		{
			public class Enemy
			{
			}
		}
		public class StarReward
		{
		}
		public class StarRewardItem
		{
		}
	}
}
