/*
 * Shows the rival guild candidates as rows cloned from a hidden template, each with a flag, name,
 * rank point, scout button and start button. Scout closes the popup and moves to the scout map.
 * Start asks for confirmation, then closes the popup and runs the battle-start request on
 * GuildBattleMain's coroutine runner. Refresh requests a new candidate list and rebuilds the rows
 * from the reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 開戦できる相手ギルドの一覧。偵察するか、開戦するかを選ぶ。候補は選び直せる。
	/// </summary>
	public class GuildBattleGuildListPopup : Popup
	{
		private const string prefabPath = "UI/Popup/GuildBattleGuildList";

		private GuildBattleMain main;
		private Transform content;
		private GameObject template;
		/// <summary>
		/// Rows currently shown, kept so a rebuild can destroy them before cloning new ones.
		/// </summary>
		private List<GameObject> rows = new List<GameObject>();

		public static GuildBattleGuildListPopup Show(Transform _parent, List<GuildData> _guilds, GuildBattleMain _main)
		{
			GuildBattleGuildListPopup popup = Popup.Create(900f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleGuildListPopup>();
			}, false) as GuildBattleGuildListPopup;
			popup.SetContents(_guilds, _main);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(List<GuildData> _guilds, GuildBattleMain _main)
		{
			main = _main;
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabPath));
			obj.transform.SetParent(contents.transform, false);
			content = obj.transform.Find("Content");
			template = obj.transform.Find("Template").gameObject;
			template.SetActive(false);
			obj.transform.Find("ButtonRefresh").GetComponent<Button>().onClick.AddListener(OnRefresh);
			SetGuilds(_guilds);
		}

		private void SetGuilds(List<GuildData> _guilds)
		{
			foreach (var row in rows)
			{
				Destroy(row);
			}
			rows.Clear();
			foreach (var guild in _guilds)
			{
				var guildData = guild;
				var row = UnityEngine.Object.Instantiate(template);
				row.transform.SetParent(content, false);
				row.SetActive(true);
				row.transform.Find("GuildFlag").GetComponent<GuildFlag>().Initialize(guildData);
				row.transform.Find("TextGuildName").GetComponent<Text>().text = guildData.name;
				// Rank points use the #,0 format, so 12345 shows as 12,345 in a culture with comma
				// grouping.
				row.transform.Find("TextRankPoint").GetComponent<Text>().text = guildData.guildBattleRankPoint.ToString("#,0");
				row.transform.Find("ButtonScout").GetComponent<Button>().onClick.AddListener(() => OnScout(guildData));
				row.transform.Find("ButtonStart").GetComponent<Button>().onClick.AddListener(() => OnStart(guildData));
				rows.Add(row);
			}
		}

		private void OnScout(GuildData _guild)
		{
			SoundPlayer.Instance.PlayButtonOK();
			Hide();
			main.GotoScoutMap(_guild.guildId);
		}

		private void OnStart(GuildData _guild)
		{
			SoundPlayer.Instance.PlayButtonOK();
			MessagePopup.Show(transform.parent, I18n.Instance.t("guild_battle_message_battle_start_confirm"), (result) => {
				if (result == MessageBoxConst.MsgBoxResult.OK) {
					Hide();
					// The request runs as a coroutine on main, not on this popup, which has just
					// been hidden.
					main.StartCoroutine(main.SendBattleStart(_guild.guildId));
				}
			});
		}

		private void OnRefresh()
		{
			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(RefreshProcess());
		}

		private IEnumerator RefreshProcess()
		{
			// 候補を選び直してもらい、届いた一覧で作り直す
			var sendGetGuildList = main.SendGetGuildList(1);
			yield return main.StartCoroutine(sendGetGuildList);
			// After the coroutine finishes, Current holds the last value SendGetGuildList yielded,
			// and that value must be the guild list packet for this cast to succeed.
			SetGuilds(((PKGuildBattleGetGuildList)sendGetGuildList.Current).Guilds);
		}
	}
}
