/*
 * Hands the game's holders server answers as packets and checks what they keep and which message
 * boxes open. Answers builds a PacketMessage from a type, a state code and name/value pairs and
 * passes it to the handler Network holds for the receiver. It also lays out the dialog and loading
 * prefab nodes message boxes need, and TakeMessages reads and destroys the open boxes, so each
 * test sees only what its own answers raised. Tests cover the arena, grand arena, friends, rental
 * reward notice and chat channel views.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// Server answers handed to the game's holders through Network's packet dispatch, as a received
	/// packet is; shared by the social, guild and event tests.
	/// </summary>
	internal static class Answers
	{
		/// <summary>
		/// Fields alternate name and value; the loop stops at the last full pair, so ("a", 1, "b")
		/// sets only a. A pair named packet_type or state_code overrides the values set first.
		/// </summary>
		public static PacketMessage Make(int _type, int _state, params object[] _fields)
		{
			Dictionary<string, object> data = new Dictionary<string, object> { { "packet_type", _type }, { "state_code", _state } };
			for (int i = 0; i + 1 < _fields.Length; i += 2)
			{
				data[(string)_fields[i]] = _fields[i + 1];
			}
			return PacketMessage.Deserialize(data);
		}

		public static void Deliver(object _receiver, IMessage _msg)
		{
			// Going through the handler Network registered for the receiver makes the answer
			// follow the game's own dispatch instead of a direct method call.
			Network.Instance.GetPacketHandler(_receiver)(_msg);
		}

		/// <summary>
		/// The dialog and loading prefabs carry no content in the engine stand-in; their named nodes are
		/// laid out here as the game's prefabs have them, so message boxes and the loading canvas open.
		/// </summary>
		public static void UiPrefabs()
		{
			GameObject dialog = Resources.Load<GameObject>(ModalDialog.DIALOG_PREFAB_NAME);
			// Once the ModalDialog node exists the prefab is already laid out, so a later call
			// returns before adding nodes or components twice.
			if (dialog.transform.Find("ModalDialog") != null) return;
			dialog.AddComponent<Canvas>();
			Node(dialog, "ModalDialog/ContentsRoot/Title", typeof(UnityEngine.UI.Text));
			Node(dialog, "ModalDialog/ContentsRoot/Contents", typeof(UnityEngine.UI.ScrollRect));
			// This creates Button as a bare intermediate node for its Text child; the next line
			// finds that node and adds the Button component to it.
			Node(dialog, "ModalDialog/Buttons/Button/Text", typeof(UnityEngine.UI.Text));
			Node(dialog, "ModalDialog/Buttons/Button", typeof(UnityEngine.UI.Button));
			Node(Resources.Load<GameObject>("UI/Dialogs/MessageBox"), "Text", typeof(UnityEngine.UI.Text));
			GameObject loading = Resources.Load<GameObject>("UI/LoadingManager/LoadingCanvas");
			Node(loading, "FadeMask", typeof(CanvasGroup));
			Node(loading, "FadeMask/ReadingMaterial", typeof(CanvasGroup));
			Node(loading, "FadeMask/LoadingSmall/Loading", typeof(StyledText));
			Node(loading, "FadeMask/LoadingSmall/Download/StyledText", typeof(StyledText));
			Node(loading, "FadeMask/LoadingStatus/Status", typeof(StyledText));
			Node(loading, "PosLoading/loading_grm");
		}

		/// <summary>
		/// Walks the slash-separated path, reusing existing children and creating missing ones on a
		/// RectTransform parented without keeping world position; components go only on the last
		/// node, so FadeMask/ReadingMaterial gets its own CanvasGroup beside FadeMask's.
		/// </summary>
		static void Node(GameObject _root, string _path, params Type[] _components)
		{
			Transform at = _root.transform;
			foreach (string name in _path.Split('/'))
			{
				Transform next = at.Find(name);
				if (next == null)
				{
					next = new GameObject(name).AddComponent<RectTransform>();
					next.SetParent(at, false);
				}
				at = next;
			}
			foreach (Type type in _components)
			{
				at.gameObject.AddComponent(type);
			}
		}

		/// <summary>A UI prefab's instance (a UI object, so on a RectTransform) with its view filled in.</summary>
		public static T View<T>() where T : Component
		{
			GameObject prefab = Resources.Load<GameObject>("UI/" + typeof(T).Name);
			prefab.AddComponent<RectTransform>();
			return UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
		}

		/// <summary>Text of the message boxes now open; each call closes them.</summary>
		public static List<string> TakeMessages()
		{
			List<string> texts = new List<string>();
			foreach (MessageBox box in UnityEngine.Object.FindObjectsOfType<MessageBox>())
			{
				// A box without text at this path gives a null entry, so the list still has one
				// entry per box found.
				Transform text = box.transform.Find("ModalDialog/ContentsRoot/Contents/MessageBox(Clone)/Text");
				texts.Add(text == null ? null : text.GetComponent<UnityEngine.UI.Text>().text);
				// Destroyed at once so neither the next call nor the next test finds this box
				// again.
				UnityEngine.Object.DestroyImmediate(box.gameObject);
			}
			return texts;
		}

		/// <summary>A message arriving on the game session, handed to Network as the socket hands it on, and one frame run.</summary>
		public static void Arrive(IMessage _msg)
		{
			// The session's private handler field is read by reflection and called as if the
			// socket had delivered the message; the frame run afterwards lets the game act on it.
			FieldInfo field = typeof(SessionBase).GetField("handler", BindingFlags.NonPublic | BindingFlags.Instance);
			((SessionBase.EventHandler)field.GetValue(Network.Instance.GameServer))(_msg);
			PlayerLoop.RunFrame();
		}

		/// <summary>The sequence number the next packet the game makes will carry.</summary>
		public static long NextSequence()
		{
			// Makes a throwaway packet of type 0 and adds one to its sequence number: if it
			// carries 41, the result is 42.
			return PacketMessage.Create(0).SequenceID + 1;
		}

		public static Dictionary<string, object> Dict(params object[] _fields)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			for (int i = 0; i + 1 < _fields.Length; i += 2)
			{
				data[(string)_fields[i]] = _fields[i + 1];
			}
			return data;
		}
	}

	public class SocialTests : IClassFixture<World>
	{
		/// <summary>
		/// Two rivals, player ids 11 and 12 at rankings 3 and 7, as the JSON text both arena info
		/// answers carry.
		/// </summary>
		const string Rivals = "[{\"player_id\":11,\"name\":\"a\",\"ranking\":3,\"state\":{},\"party\":{},\"options\":{}},"
			+ "{\"player_id\":12,\"name\":\"b\",\"ranking\":7,\"state\":{},\"party\":{},\"options\":{}}]";

		public SocialTests()
		{
			// Each test starts with the prefabs laid out and no message box left open by an
			// earlier test.
			Answers.UiPrefabs();
			Answers.TakeMessages();
		}

		static Arena ArenaWithInfo()
		{
			Arena arena = new Arena(Answers.View<ArenaUIView>());
			arena.RequestArenaGetInfo();
			Assert.True(arena.IsWaiting);
			// The reward of -5 is expected back as a Reward of 0; the other values come back as
			// sent.
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_GET_INFO, 1, "ranking", 40, "reward", -5, "reward_per_hour", 12,
				"cool_down_time", 90, "cool_down_reset_price", 30, "arena_group_no", 2, "rivals", Rivals, "grand_arena_notice", 1));
			return arena;
		}

		[Fact]
		public void ArenaInfoAnswerGivesRankingRewardsAndRivals()
		{
			Arena arena = ArenaWithInfo();
			Assert.False(arena.IsWaiting);
			Assert.Equal(40, arena.Ranking);
			Assert.Equal(0, arena.Reward);
			Assert.Equal(12, arena.HourReward);
			Assert.Equal(90, arena.CoolDownSecond);
			Assert.Equal(2, arena.GroupNo);
			Assert.Equal(1, arena.RewardNotice);
			Assert.Equal(new[] { 3, 7 }, arena.rivals.ConvertAll(r => r.Ranking));
			Assert.Equal(12, arena.rivals[1].info.playerId);
			arena.Dispose();
		}

		[Fact]
		public void ArenaBattleStartCheckRefusalsTellWhyAndOpenNoParty()
		{
			Arena arena = ArenaWithInfo();
			// Stored party data is cleared first so the later check shows these refusals stored
			// none.
			SceneManager.Instance.RemoveSceneData(SceneManager.SceneId.PARTY);

			// a rival who is fighting now, and one whose ranking changed: a message each, no party screen
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_BATTLE_START_CHECK, StateConst.STATE_ARENA_RAIVAL_IS_BATTLING));
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_BATTLE_START_CHECK, StateConst.STATE_ARENA_CHANGED_RANKING));
			Assert.Equal(new[] { I18n.Instance.t("arena_during_battle"), I18n.Instance.t("arena_update_rival_information") }, Answers.TakeMessages().ToArray());
			Assert.False(SceneManager.Instance.IsStoredSceneData(SceneManager.SceneId.PARTY));

			// any other refusal: the connection error
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_BATTLE_START_CHECK, 2));
			Assert.Equal(new[] { I18n.Instance.t("error_connection", "error") }, Answers.TakeMessages().ToArray());
			arena.Dispose();
		}

		[Fact]
		public void ArenaCoolDownResetWithNothingToResetIsNoError()
		{
			Arena arena = ArenaWithInfo();
			// Not-in-cool-down counts as no error: no message, and the 90 seconds from the info
			// answer stay; any other failing state gives one message.
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_RESET_COOLDOWN_TIME, StateConst.STATE_ARENA_NOT_COOLDOWN_TIME));
			Assert.Empty(Answers.TakeMessages());
			Assert.Equal(90, arena.CoolDownSecond);
			Answers.Deliver(arena, Answers.Make(PacketConst.PK_ARENA_RESET_COOLDOWN_TIME, 2));
			Assert.Single(Answers.TakeMessages());
			arena.Dispose();
		}

		[Fact]
		public void GrandArenaInfoAnswerRanksTheUnrankedLastAndALevelLimitTellsWhy()
		{
			GrandArena grand = new GrandArena(Answers.View<GrandArenaUIView>());
			grand.RequestGrandArenaGetInfo();
			// The level-limit refusal tells why but leaves the request waiting; only the later
			// success clears it.
			Answers.Deliver(grand, Answers.Make(PacketConst.PK_GRAND_ARENA_GET_INFO, StateConst.STATE_GRAND_ARENA_LEVEL_LIMIT));
			Assert.Equal(new[] { I18n.Instance.t("unlock_grand_arena_with_player_level") }, Answers.TakeMessages().ToArray());
			Assert.True(grand.IsWaiting);

			// Ranking 0 is expected as 50000, placing the unranked last, and reward_per_hour -1 as
			// 0; RewardNotice follows arena_notice's 0, not grand_arena_notice's 1.
			Answers.Deliver(grand, Answers.Make(PacketConst.PK_GRAND_ARENA_GET_INFO, 1, "ranking", 0, "reward", 8, "reward_per_hour", -1,
				"cool_down_time", 0, "cool_down_reset_price", 0, "grand_arena_group_no", 3, "best_grand_arena_ranking", 9, "rivals", Rivals,
				"grand_arena_notice", 1, "arena_notice", 0));
			Assert.False(grand.IsWaiting);
			Assert.Equal(50000, grand.Ranking);
			Assert.Equal(0, grand.HourReward);
			Assert.Equal(9, grand.HighestRank);
			Assert.Equal(0, grand.RewardNotice);
			Assert.Equal(2, grand.rivals.Count);
			Assert.False(grand.IsFirstView);
			grand.Dispose();
		}

		[Fact]
		public void FriendsFollowListAnswerFillsTheFriendsAndAFailureShowsAnError()
		{
			CharacterTests.Game();
			FriendsHolder friends = GameManager.Instance.friendsHolder;
			friends.GetFollowFromServer(1, 0, true);
			Assert.False(friends.IsInitializedFollows());

			// The players fill the friends in the order sent; the failing answer after this opens
			// one message and keeps those two friends.
			Answers.Deliver(friends, Answers.Make(PacketConst.PK_FRIEND_FOLLOW_LIST, 1, "count", 2, "limit", 50, "max_page", 3,
				"players", new List<object> { Answers.Dict("player_id", 21, "name", "x"), Answers.Dict("player_id", 22, "name", "y") }));
			Assert.True(friends.IsInitializedFollows());
			Assert.Equal(new long[] { 21, 22 }, new List<long>(friends.GetFriends().Keys).ToArray());
			Assert.Equal(2, friends.countFollow);
			Assert.Equal(3, friends.maxPageNum);

			Answers.Deliver(friends, Answers.Make(PacketConst.PK_FRIEND_FOLLOW_LIST, 2));
			Assert.Single(Answers.TakeMessages());
			Assert.Equal(2, friends.GetFriends().Count);
		}

		[Fact]
		public void FriendSearchFindingNoOneEmptiesTheResultsQuietly()
		{
			FriendsHolder friends = CharacterTests.Game().friendsHolder;
			friends.SetSearchPlayerId(21);
			friends.GetSearchFromServer(1);
			Answers.Deliver(friends, Answers.Make(PacketConst.PK_FRIEND_SEARCH, 1, "players", new List<object> { Answers.Dict("player_id", 21) }));
			Assert.True(friends.IsInitializedSearches());
			Assert.Single(friends.GetSearches());

			// A new search clears the initialized flag; a failing answer sets it again with an
			// empty result and no message box.
			friends.GetSearchFromServer(1);
			Assert.False(friends.IsInitializedSearches());
			Answers.Deliver(friends, Answers.Make(PacketConst.PK_FRIEND_SEARCH, 2));
			Assert.True(friends.IsInitializedSearches());
			Assert.Empty(friends.GetSearches());
			Assert.Empty(Answers.TakeMessages());
		}

		/// <summary>
		/// Only state 1 with is_notice 1 lights the badge; a notice of 2 or a session failure
		/// leaves it off, and every row still completes the checker.
		/// </summary>
		[Theory]
		[InlineData(1, 1, true)]
		[InlineData(1, 2, false)]
		[InlineData(StateConst.STATE_SESSION_FAIL, 1, false)]
		public void RentalRewardNoticeLightsTheBadgeOnlyForANoticeOfOne(int _state, int _notice, bool _badge)
		{
			GameRentalRewardChecker checker = new GameRentalRewardChecker();
			checker.CheckStart();
			Assert.False(checker.IsCompleted);

			Answers.Deliver(checker, Answers.Make(PacketConst.PK_RENTAL_GET_REWARD_NOTICE, _state, "is_notice", _notice));
			Assert.True(checker.IsCompleted);
			Assert.Equal(_badge, GameManager.GetGameAnnounce().EnableOperationRentalReward);
			checker.Dispose();
		}

		[Fact]
		public void ChatInfoAnswerSetsTheWorldChannelAndAFailedChannelChangeStaysSilent()
		{
			ChatChannelSelector selector = Answers.View<ChatChannelSelector>();
			string told = null;
			selector.changeWorldChannelEvent += _channel => told = _channel;
			// maxChannel is static, so it is saved here and restored once the info answer's 300
			// has been checked, leaving later tests unaffected.
			int oldMax = ChatWorldChannels.maxChannel;

			Answers.Deliver(selector, Answers.Make(PacketConst.PK_CHAT_INFO, 1, "world_room_id", 51, "world_room_creation", 300));
			Assert.Equal("51", selector.worldChannel);
			Assert.Equal("51", told);
			Assert.Equal(300, ChatWorldChannels.maxChannel);
			ChatWorldChannels.maxChannel = oldMax;

			// The capacity refusal keeps channel 51 and opens no box, so the single box counted
			// after the failing info answer is that answer's.
			Answers.Deliver(selector, Answers.Make(PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL, StateConst.STATE_CHAT_ROOM_CAPACITY));
			Assert.Equal("51", selector.worldChannel);
			Answers.Deliver(selector, Answers.Make(PacketConst.PK_CHAT_INFO, 2));
			Assert.Single(Answers.TakeMessages());
			selector.Dispose();
		}

		[Fact]
		public void ChatWorldChannelsPageAnswerFillsRoomStatesAndAFullRoomIsTold()
		{
			ChatWorldChannels channels = Answers.View<ChatWorldChannels>();
			channels.worldChannel = "51";
			UnityEngine.PlayerLoop.RunFrame();
			Assert.Equal("51-100", channels.selectOptions[1].ToString());
			Assert.Equal("52", channels.CountToChannel(1, 0));

			// json_room_info maps channel to state text, and room_info is a columns-and-values
			// table: the row for 51 gives it 30 members, while 52, with no row, reads as 0.
			Answers.Deliver(channels, Answers.Make(PacketConst.PK_CHAT_ROOM_INFO, 1, "json_room_info", "{\"51\":\"2\",\"52\":\"0\"}",
				"room_info", Answers.Dict("columns", new List<object> { "ch", "members" }, "values", new List<object> { new List<object> { "51", 30 } })));
			Assert.Equal("2", channels.GetRoomState("51"));
			Assert.Equal(30, channels.GetRoomOption("members", "51"));
			Assert.Equal(0, channels.GetRoomOption("members", "52"));

			// Unlike the selector, this view tells the player when the chosen room is full.
			Answers.Deliver(channels, Answers.Make(PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL, StateConst.STATE_CHAT_ROOM_CAPACITY));
			Assert.Equal(new[] { I18n.Instance.t("chat_ch_capacity", "chat") }, Answers.TakeMessages().ToArray());
			channels.Dispose();
		}
	}
}
