using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Runs every registered IScheduler once per Run, in the order they were added.
	/// </summary>
	public class Scheduler : IScheduler
	{
		private List<IScheduler> schedulers = new List<IScheduler>();

		public void AddScheduler(IScheduler _scheduler)
		{
			if (_scheduler != null && !schedulers.Contains(_scheduler))
			{
				schedulers.Add(_scheduler);
			}
		}

		public void RemoveScheduler(IScheduler _scheduler)
		{
			schedulers.Remove(_scheduler);
		}

		/// <summary>
		/// Stops all updates: every entry is removed.
		/// </summary>
		public void RemoveUpdate()
		{
			schedulers.Clear();
		}

		/// <summary>
		/// Entries added or removed while running take effect from the next Run.
		/// </summary>
		public void Run()
		{
			List<IScheduler> list = new List<IScheduler>(schedulers);
			for (int i = 0; i < list.Count; i++)
			{
				list[i].Run();
			}
		}
	}
}
