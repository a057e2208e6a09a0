using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// State shared by the arena and the grand arena: the player's ranking, medal reward,
	/// cooldown, group and rivals, as the info responses filled them in.
	/// </summary>
	public class ArenaModel
	{
		protected int ranking;
		protected int reward;
		protected int hourReward;
		protected int cooldownSecond;
		protected int cooldownResetPrice;
		protected int groupNo;
		protected int highestRank;
		protected bool isEnableMoveGroup;
		protected int rewardNotice;
		/// <summary>
		/// Set by a request whose response the view waits for, and cleared by its handler.
		/// </summary>
		protected bool isWaiting;

		public List<ArenaRival> rivals = new List<ArenaRival>();

		/// <summary>
		/// Ids of the characters shown in the defence party, filled by the view.
		/// </summary>
		public List<int> defensePartyCharacterIds = new List<int>();

		public int Ranking
		{
			get { return ranking; }
		}

		public int Reward
		{
			get { return reward; }
		}

		public int HourReward
		{
			get { return hourReward; }
		}

		public int CoolDownSecond
		{
			get { return cooldownSecond; }
		}

		public int CoolDownResetPrice
		{
			get { return cooldownResetPrice; }
		}

		public int GroupNo
		{
			get { return groupNo; }
		}

		public int HighestRank
		{
			get { return highestRank; }
		}

		public bool IsEnableMoveGroup
		{
			get { return isEnableMoveGroup; }
		}

		public int RewardNotice
		{
			get { return rewardNotice; }
		}

		public bool IsWaiting
		{
			get { return isWaiting; }
		}

		/// <summary>
		/// Ends the cooldown once it has run out on the client.
		/// </summary>
		public void ResetCooldownSecond()
		{
			cooldownSecond = 0;
		}
	}
}
