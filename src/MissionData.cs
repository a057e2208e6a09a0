using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One mission of a mission event; it is shown like an achievement, with the event's texts.
	/// </summary>
	public class MissionData : AchievementData
	{
		public override string i18nTextFile { get { return "mission_event"; } }

		public MissionData(Dictionary<string, object> _data) : base(_data)
		{
			id = Utility.GetTableData(_data, "mission_id", 0);
		}
	}
}
