/*
 * Builds the ranking screen from the tabs stored in the ranking holder and shows one tab's list
 * fetched from the game server. Initialize makes one toggle per stored tab, picks the tab to show
 * and runs ChangeContentCoroutine; ChangeContent restarts that coroutine when the tab changes. The
 * coroutine records the tab, sends the request through RequestRanking and waits on waiting.
 * ReceivedRanking fills players or guilds and the own rank and score, then the coroutine rebuilds
 * the scroll. GetGuild and GetPayer return rows by index, or null out of range.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The ranking screen: one toggle per tab the server offers, the list of the selected tab and
	/// the player's own row. typeTab holds the ranking type of the shown tab.
	/// </summary>
	public class RankingUIView : MonoBehaviour
	{
		/// <summary>
		/// The ranking types, as the server's "ranking_type".
		/// </summary>
		public enum RankingTab
		{
			PERSONAL_ALL = 1,
			PERSONAL_FRIEND = 2,
			ARENAL_ALL = 3,
			ARENAL_FRIEND = 4,
			GUILD = 5,
			GUILD_BATTLE = 6,
			GRAND_ARENA_ALL = 7,
			GRAND_ARENA_FRIEND = 8,
			ROOKIE_POWER = 9,
			EVENT = 10,
		}

		/// <summary>
		/// The tab a screen opens the ranking on; each names the first ranking type of its group.
		/// </summary>
		public enum TypeRankTabGroups
		{
			PERSONAL = RankingTab.PERSONAL_ALL,
			ARENA = RankingTab.ARENAL_ALL,
			GUILD = RankingTab.GUILD,
			GUILD_BATTLE = RankingTab.GUILD_BATTLE,
			GRAND_ARENA = RankingTab.GRAND_ARENA_ALL,
			/// <summary>
			/// These two share values with GUILD (5) and GUILD_BATTLE (6), so they open the same
			/// tabs as those names.
			/// </summary>
			GUILD_RANKING = RankingTab.GUILD,
			GUILD_RANKING_EVENT = RankingTab.GUILD_BATTLE,
		}

		[SerializeField]
		private InfiniteScroll rankingScroll;
		[SerializeField]
		private ItemRanking playerItem;
		[SerializeField]
		private RankingToggleParam togglePrefab;
		[SerializeField]
		private Transform toggleContent;
		[SerializeField]
		private GameObject noRankingText;

		/// <summary>
		/// typeTab holds a RankingTab value; EventId and eventSeason go with it into every request.
		/// </summary>
		public int typeTab { get; private set; }
		public int EventId { get; private set; }
		private int eventSeason;

		private List<OtherPlayerRanking> players = new List<OtherPlayerRanking>();
		private List<GuildRanking> guilds = new List<GuildRanking>();
		private int playerRank;
		private int playerScore;

		private SessionBase.EventHandler packetDispatchHandler;
		private bool waiting;
		private Coroutine changeContentCoroutine;

		/// <summary>
		/// Builds the tab toggles and shows the tab of the given ranking type, or the first tab when
		/// the server offers none of that type.
		/// </summary>
		public IEnumerator Initialize(int _tabType)
		{
			RankingToggleParam selected = null;
			// the tab is a template the scene holds hidden, whose uiView is this view; each tab is a shown copy
			togglePrefab.gameObject.SetActive(false);
			foreach (var tab in GameManager.Instance.rankingHolder.rankingTabs)
			{
				RankingToggleParam toggle = Instantiate(togglePrefab);
				toggle.transform.SetParent(toggleContent, false);
				toggle.gameObject.SetActive(true);
				// Each tab record gives ranking_type, event_id and event_season, each read with 0
				// when absent.
				toggle.Initialize(Utility.GetTableData(tab, "ranking_type", 0), Utility.GetTableData(tab, "event_id", 0), Utility.GetTableData(tab, "event_season", 0));
				// each tab's toggle, named after its ranking type and one of the content's group, shows its ranking when turned on
				toggle.name = "Tab" + toggle.rankingType;
				Toggle tabToggle = toggle.GetComponent<Toggle>();
				tabToggle.group = toggleContent.GetComponent<ToggleGroup>();
				tabToggle.onValueChanged.AddListener(toggle.OnToggleClick);
				// The first tab is taken at once, and a later tab replaces it only when it matches
				// _tabType and the current pick does not, so the first matching tab wins. Example:
				// tabs of types 1, 3, 3 with _tabType 3 pick the second tab; with _tabType 9 the
				// first tab stays.
				if (selected == null || (toggle.rankingType == _tabType && selected.rankingType != _tabType))
				{
					selected = toggle;
				}
			}
			// With no tabs, only the empty text shows and no ranking request is sent.
			if (selected == null)
			{
				noRankingText.SetActive(true);
				yield break;
			}
			var selectedToggle = selected.GetComponent<Toggle>();
			if (selectedToggle != null)
			{
				// Turns the toggle on without raising onValueChanged, so the listener added above
				// does not run; the content is loaded by the coroutine below.
				selectedToggle.SetIsOnWithoutNotify(true);
			}
			yield return StartCoroutine(ChangeContentCoroutine(selected.rankingType, selected.eventId, selected.eventSeason));
		}

		public void ChangeContent(int _rankingType, int _eventId, int _eventSeason)
		{
			if (changeContentCoroutine != null)
			{
				// A load still running is stopped. The new request reuses the handler if it is
				// still registered, because RequestRanking registers one only when none is held.
				StopCoroutine(changeContentCoroutine);
			}
			changeContentCoroutine = StartCoroutine(ChangeContentCoroutine(_rankingType, _eventId, _eventSeason));
		}

		public GuildRanking GetGuild(int _index)
		{
			return (0 <= _index && _index < guilds.Count) ? guilds[_index] : null;
		}

		public OtherPlayerRanking GetPayer(int _index)
		{
			return (0 <= _index && _index < players.Count) ? players[_index] : null;
		}

		private bool IsGuildTab(int _rankingType)
		{
			// Only types 5 and 6 are guild tabs; every other type lists players.
			return _rankingType == (int)RankingTab.GUILD || _rankingType == (int)RankingTab.GUILD_BATTLE;
		}

		private IEnumerator ChangeContentCoroutine(int _rankingType, int _eventId, int _eventSeason)
		{
			typeTab = _rankingType;
			EventId = _eventId;
			eventSeason = _eventSeason;

			LoadingManager.Instance.ShowLoading();
			RequestRanking();
			while (waiting)
			{
				yield return null;
			}

			// The row count comes from the list that matches the tab kind.
			int count = IsGuildTab(typeTab) ? guilds.Count : players.Count;
			// A scroll that was already built is reset before it is built again with the new
			// count, starting from index 0.
			if (rankingScroll.isInitialized)
			{
				rankingScroll.ResetData();
			}
			rankingScroll.Initialize(count, 0);
			noRankingText.SetActive(count == 0);
			playerItem.UpdatePlayerItem(playerRank, playerScore);

			LoadingManager.Instance.HideLoading();
			changeContentCoroutine = null;
		}

		private void RequestRanking()
		{
			int packetType;
			// Pairs of types that differ only by the friend filter share one packet. EVENT (10)
			// and any unknown type fall through to the event summary packet.
			switch ((RankingTab)typeTab)
			{
			case RankingTab.PERSONAL_ALL:
			case RankingTab.PERSONAL_FRIEND:
				packetType = PacketConst.PK_RANKING_GET_TOTAL_POWER;
				break;
			case RankingTab.ARENAL_ALL:
			case RankingTab.ARENAL_FRIEND:
				packetType = PacketConst.PK_RANKING_GET_ARENA;
				break;
			case RankingTab.GUILD:
				packetType = PacketConst.PK_RANKING_GET_GUILD;
				break;
			case RankingTab.GUILD_BATTLE:
				packetType = PacketConst.PK_RANKING_GET_GUILD_BATTLE;
				break;
			case RankingTab.GRAND_ARENA_ALL:
			case RankingTab.GRAND_ARENA_FRIEND:
				packetType = PacketConst.PK_RANKING_GET_GRAND_ARENA;
				break;
			case RankingTab.ROOKIE_POWER:
				packetType = PacketConst.PK_RANKING_GET_ROOKIE_POWER;
				break;
			default:
				packetType = PacketConst.PK_RANKING_GET_EVENT_SUMMARY;
				break;
			}
			// is_friend is true only for the three FRIEND types; for example, type 4 sends the
			// arena packet with is_friend true.
			bool friendOnly = typeTab == (int)RankingTab.PERSONAL_FRIEND || typeTab == (int)RankingTab.ARENAL_FRIEND || typeTab == (int)RankingTab.GRAND_ARENA_FRIEND;
			var body = new Dictionary<string, object>
			{
				{ "ranking_type", typeTab },
				{ "is_friend", friendOnly },
				{ "event_id", EventId },
				{ "event_season", eventSeason },
			};

			waiting = true;
			// The handler is registered when a request goes out and removed when its reply
			// arrives, so the view listens only while a request is open.
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
			Network.Instance.GameServer.Send(PacketMessage.Create(packetType, body, 30));
		}

		[PacketDispatch(PacketConst.PK_RANKING_GET_TOTAL_POWER)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_ARENA)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_GUILD)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_GUILD_BATTLE)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_GRAND_ARENA)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_ROOKIE_POWER)]
		[PacketDispatch(PacketConst.PK_RANKING_GET_EVENT_SUMMARY)]
		public PacketResult ReceivedRanking(IMessage _msg)
		{
			// The lists are cleared before parsing, so a failed reply leaves them empty, with the
			// own rank and score read as 0 when absent.
			players.Clear();
			guilds.Clear();
			playerRank = Utility.GetTableData(_msg.MessageData, "own_rank", 0);
			playerScore = Utility.GetTableData(_msg.MessageData, "own_score", 0);

			var entries = _msg.IsStateOK ? Utility.GetTableData<List<object>>(_msg.MessageData, "ranking", null) : null;
			if (entries != null)
			{
				foreach (var value in entries)
				{
					var entry = value as Dictionary<string, object>;
					if (entry == null)
					{
						continue;
					}
					// rank and score are read as -1 when an entry lacks them.
					int rank = Utility.GetTableData(entry, "rank", -1);
					int score = Utility.GetTableData(entry, "score", -1);
					// An entry with json_guild becomes a guild row, its text parsed as JSON.
					// Otherwise an entry with player becomes a player row, and any other entry is
					// skipped.
					if (entry.ContainsKey("json_guild"))
					{
						var guild = new GuildRanking();
						guild.SetData(new GuildData(JSONNode.Parse(entry["json_guild"].ToString())), rank, score);
						guilds.Add(guild);
					}
					else if (entry.ContainsKey("player"))
					{
						var player = new OtherPlayerRanking();
						player.SetData(new OtherPlayer((Dictionary<string, object>)entry["player"]), rank, score);
						players.Add(player);
					}
				}
			}

			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			packetDispatchHandler = null;
			// Clearing waiting here ends the wait loop in ChangeContentCoroutine.
			waiting = false;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}

		private void OnDestroy()
		{
			// Removes a handler that is still registered because a reply had not arrived before
			// the view was destroyed.
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
