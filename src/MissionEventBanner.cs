using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Banner of one mission event in the event list of the mission event screen.
	/// </summary>
	public class MissionEventBanner : MonoBehaviour
	{
		public Image image;
		public Button button;
		public StyledText textRemainingTime;
		public StyledText textDescription;

		[SerializeField]
		private GameObject selectedFrame;
		[SerializeField]
		private GameObject clearedMark;
		[SerializeField]
		private GameObject clearedCountBadge;
		[SerializeField]
		private StyledText clearedCountText;

		public void SetSelected(bool _selected)
		{
			if (selectedFrame != null)
			{
				selectedFrame.SetActive(_selected);
			}
		}

		public void SetEventCleared(bool _cleared)
		{
			if (clearedMark != null)
			{
				clearedMark.SetActive(_cleared);
			}
		}

		/// <summary>
		/// The badge shows the number of missions whose reward waits; 0 hides it and 100 or more
		/// shows "99+".
		/// </summary>
		public void SetMissionClearedCount(int _count)
		{
			if (clearedCountBadge != null)
			{
				clearedCountBadge.SetActive(_count > 0);
			}
			if (clearedCountText != null)
			{
				clearedCountText.text = _count >= 100 ? "99+" : _count.ToString();
			}
		}
	}
}
