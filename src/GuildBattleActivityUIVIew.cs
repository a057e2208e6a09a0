/*
 * Displays a guild battle's activity list in an infinite scroll and shows a placeholder object
 * when the list is empty; Initialize needs a non-null list, because its Count drives both the
 * placeholder and the scroll's item count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルドバトルの出来事の一覧。各行 (GuildBattleActivityPanel) に一覧を渡し、行は番号で中身を取る。
	/// </summary>
	public class GuildBattleActivityUIVIew : MonoBehaviour
	{
		[SerializeField] private InfiniteScroll infiniteScroll;
		[SerializeField] private GameObject goNoActivity;

		public void Initialize(List<GuildBattleHistoryDetailData.Activity> _activities)
		{
			goNoActivity.SetActive(_activities.Count == 0);
			// 行が中身を埋める前に一覧を渡しておく
			infiniteScroll.GenerateItemList();
			foreach (RectTransform item in infiniteScroll.GetItemList())
			{
				item.GetComponent<GuildBattleActivityPanel>().SetData(_activities);
			}
			infiniteScroll.Initialize(_activities.Count, 0);
		}
	}
}
