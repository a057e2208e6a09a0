using System.Collections;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Shows a login bonus calendar, one cell per day; closing destroys the view.
	/// </summary>
	public class CalendarLoginBonusView : MonoBehaviour
	{
		[SerializeField]
		private Transform dayContent;

		/// <summary>
		/// Cell template; its "Obtained" and "Today" children, when present, mark received days and
		/// the day received now.
		/// </summary>
		[SerializeField]
		private ItemReceivedListItemView dayPrefab;

		public IEnumerator Initialize(CalendarLoginBonusData _data)
		{
			if (_data == null)
			{
				yield break;
			}
			foreach (var reward in _data.rewards)
			{
				ItemReceivedListItemView cell = Instantiate(dayPrefab);
				cell.transform.SetParent(dayContent, false);
				cell.name = reward.Count.ToString();
				cell.Initialize(new ReceivedItem(reward));
				Transform obtained = cell.transform.Find("Obtained");
				if (obtained != null)
				{
					obtained.gameObject.SetActive(reward.Obtained);
				}
				Transform today = cell.transform.Find("Today");
				if (today != null)
				{
					today.gameObject.SetActive(reward.Count == _data.currentCount);
				}
			}
			yield return null;
		}

		public void OnClickCloseButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			Destroy(gameObject);
		}
	}
}
