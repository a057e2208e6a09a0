/*
 * Lists past battles by cloning a hidden template row for each history entry into a prefab loaded
 * from Resources. Each row's detail button fetches that battle's activity detail through the main
 * object's coroutine and opens the detail popup beside this one. The replay button hides this
 * popup and asks the main object to go to the replay map. SetContents stores the main reference
 * that both handlers rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 過去の対戦の一覧。対戦ごとに出来事を見るか、再生するかを選ぶ。
	/// </summary>
	public class GuildBattleHistoryPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleHistory";

		private GuildBattleMain main;

		public static GuildBattleHistoryPopup Show(Transform _parent, List<GuildBattleHistoryData> _histories, GuildBattleMain _main)
		{
			GuildBattleHistoryPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleHistoryPopup>();
			}, false) as GuildBattleHistoryPopup;
			popup.SetContents(_histories, _main);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(List<GuildBattleHistoryData> _histories, GuildBattleMain _main)
		{
			main = _main;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			var content = obj.transform.Find("Content");
			var template = obj.transform.Find("Template").gameObject;
			// The template stays inactive so only its clones appear as rows.
			template.SetActive(false);
			// The NoHistory label is shown only when the list is empty.
			obj.transform.Find("NoHistory").gameObject.SetActive(_histories.Count == 0);
			foreach (var history in _histories)
			{
				// The button lambdas below capture this per-row copy, so each button acts on its
				// own battle id.
				var historyData = history;
				var row = UnityEngine.Object.Instantiate(template);
				row.transform.SetParent(content, false);
				row.SetActive(true);
				if (historyData.rivalGuildData != null)
				{
					row.transform.Find("TextGuildName").GetComponent<Text>().text = historyData.rivalGuildData.name;
				}
				row.transform.Find("TextDate").GetComponent<Text>().text = TimeUtil.ToLocalTimeString(historyData.endedAt);
				// Non-negative changes get a leading plus, and negatives already carry their
				// minus: 12 shows as "+12", 0 as "+0" and -5 as "-5".
				row.transform.Find("TextRankPoint").GetComponent<Text>().text = (historyData.changedRankPoint >= 0 ? "+" : string.Empty) + historyData.changedRankPoint;
				row.transform.Find("Win").gameObject.SetActive(historyData.judge == GuildBattleConst.Judge.WIN);
				// Any judge other than WIN shows the Lose mark, so exactly one of the two marks is
				// active.
				row.transform.Find("Lose").gameObject.SetActive(historyData.judge != GuildBattleConst.Judge.WIN);
				row.transform.Find("ButtonDetail").GetComponent<Button>().onClick.AddListener(() => OnDetail(historyData.guildBattleId));
				row.transform.Find("ButtonReplay").GetComponent<Button>().onClick.AddListener(() => OnReplay(historyData.guildBattleId));
			}
		}

		private void OnDetail(long _guildBattleId)
		{
			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(DetailProcess(_guildBattleId));
		}

		private IEnumerator DetailProcess(long _guildBattleId)
		{
			var sendHistoryDetail = main.SendGuildBattleHistoryDetail(_guildBattleId);
			// Runs the request on the main object and waits for it to finish. The enumerator's
			// Current is then read as the response packet.
			yield return main.StartCoroutine(sendHistoryDetail);
			var detail = ((PKGuildBattleHistoryDetail)sendHistoryDetail.Current).guildBattleHistoryDetail;
			// 出来事が無ければ何も出さない
			if (detail != null)
			{
				// Opened under this popup's parent, so it sits alongside the list rather than
				// inside it.
				GuildBattleHistoryDetailPopup.Show(transform.parent, detail);
			}
		}

		private void OnReplay(long _guildBattleId)
		{
			SoundPlayer.Instance.PlayButtonOK();
			// This popup is hidden before the main object switches to the replay map.
			Hide();
			main.GotoReplayMap(_guildBattleId);
		}
	}
}
