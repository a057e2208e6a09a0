/*
 * Holds the player's friend lists as the game server last sent them, with the follow, follower and
 * block counts. Each Get...FromServer call clears its ready flag and sends a request; the matching
 * Receive handler fills its dictionary through ReceivePage and sets the flag again, whether or not
 * the reply succeeded. Follow, follower and block pages share one dictionary, and both
 * dictionaries share one pair of paging fields, so whichever reply arrives last is what callers
 * read. The constructor registers the packet handler and Kill unregisters it; Initialize only
 * fetches the counts.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// フレンド: the page of follows, followers or blocked players last fetched, the page of search
	/// results, and the player's follow, follower and block counts.
	/// </summary>
	public class FriendsHolder : GameManager.IStateChange
	{
		/// <summary>
		/// Follow, follower and block pages share this list; it holds whichever arrived last.
		/// </summary>
		Dictionary<long, OtherPlayer> friends = new Dictionary<long, OtherPlayer>();
		/// <summary>
		/// Filled by both the name or id search and the recommended list; the last of the two
		/// replies wins.
		/// </summary>
		Dictionary<long, OtherPlayer> searches = new Dictionary<long, OtherPlayer>();

		/// <summary>
		/// Set only by the follow count reply, failed or not.
		/// </summary>
		bool isInitialized = false;
		/// <summary>
		/// Each is false from its request until its reply is handled, even a failed one.
		/// </summary>
		bool isInitializedFollows = false;
		bool isInitializedFollowers = false;
		bool isInitializedBlocks = false;
		bool isInitializedSearches = false;

		/// <summary>
		/// GetSearchFromServer sends the id when it is not 0, else this name, which may be empty.
		/// </summary>
		string searchPlayerName = string.Empty;
		int searchPlayerId = 0;

		SessionBase.EventHandler packetDispatchHandler;

		public int countFollow { get; private set; }
		public int countFollower { get; private set; }
		public int countBlock { get; private set; }
		public int limitFollow { get; private set; }
		/// <summary>
		/// Paging of whichever page reply came last, friends or searches; 1 when the reply has no
		/// paging.
		/// </summary>
		public int currentPageNum { get; private set; }
		public int maxPageNum { get; private set; }

		public FriendsHolder()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>
		/// With the error flag set, any use of this property fails to compile; callers go through
		/// GameManager.Instance.friendsHolder.
		/// </summary>
		[Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
		public static FriendsHolder Instance
		{
			get {
				return GameManager.Instance.friendsHolder;
			}
		}

		public void Initialize()
		{
			isInitialized = false;
			friends.Clear();
			searches.Clear();
			// Reset so that paging read before any list reply shows a single page.
			currentPageNum = 1;
			maxPageNum = 1;
			// The reply sets isInitialized; until then IsInitialized returns false.
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_GET_FOLLOW_COUNT, null, 30));
		}

		public bool IsInitialized()
		{
			return isInitialized;
		}

		public void Kill()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			friends.Clear();
			searches.Clear();
			isInitialized = false;
		}

		/// <summary>
		/// "count" is the number of follows and "limit" the most the player may have (the player's
		/// own, which the follow button checks); the follower and block counts come along when the
		/// server sends them.
		/// </summary>
		[PacketDispatch(PacketConst.PK_FRIEND_GET_FOLLOW_COUNT)]
		public PacketResult ReceiveFollowCount(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				Dictionary<string, object> data = _msg.MessageData;
				// The assignment inside the call stores the count both here and on the player. A
				// missing key keeps the value held before, and a failed reply changes no count at
				// all.
				if (data.ContainsKey("count")) GameManager.GetPlayer().SetFollowNum(countFollow = data["count"].ToInt());
				if (data.ContainsKey("limit")) GameManager.GetPlayer().SetFollowLimit(limitFollow = data["limit"].ToInt());
				if (data.ContainsKey("follower_count")) countFollower = data["follower_count"].ToInt();
				if (data.ContainsKey("block_count")) countBlock = data["block_count"].ToInt();
			}
			// Set even when the reply failed.
			isInitialized = true;
			return PacketResult.SUCCESS;
		}

		#region フォロー・フォロワー・ブロック一覧
		public Dictionary<long, OtherPlayer> GetFriends()
		{
			return friends;
		}

		public bool IsInitializedFollows()
		{
			return isInitializedFollows;
		}

		public bool IsInitializedFollowers()
		{
			return isInitializedFollowers;
		}

		public bool IsInitializedBlocks()
		{
			return isInitializedBlocks;
		}

		/// <summary>
		/// _orderField is the server's number for the sort column; _isAsc is the direction.
		/// </summary>
		public void GetFollowFromServer(int _pageNum, int _orderField, bool _isAsc)
		{
			isInitializedFollows = false;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_FOLLOW_LIST, new Dictionary<string, object>() {
				{ "page", _pageNum },
				{ "order_field", _orderField },
				{ "is_asc", _isAsc },
			}, 30));
		}

		[PacketDispatch(PacketConst.PK_FRIEND_FOLLOW_LIST)]
		public PacketResult ReceiveFollowList(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				ReceivePage(_msg, friends);
				// Refreshes count and limit here only; just ReceiveFollowCount passes them on to
				// the player.
				if (_msg.MessageData.ContainsKey("count")) countFollow = _msg.MessageData["count"].ToInt();
				if (_msg.MessageData.ContainsKey("limit")) limitFollow = _msg.MessageData["limit"].ToInt();
			}
			isInitializedFollows = true;
			// On failure the dictionary keeps the page shown before.
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}

		public void GetFollowerFromServer(int _pageNum)
		{
			isInitializedFollowers = false;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_FOLLOWER_LIST, new Dictionary<string, object>() {
				{ "page", _pageNum },
			}, 30));
		}

		[PacketDispatch(PacketConst.PK_FRIEND_FOLLOWER_LIST)]
		public PacketResult ReceiveFollowerList(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				ReceivePage(_msg, friends);
				if (_msg.MessageData.ContainsKey("count")) countFollower = _msg.MessageData["count"].ToInt();
			}
			isInitializedFollowers = true;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}

		public void GetBlockFromServer(int _pageNum, int _orderField, bool _isAsc)
		{
			isInitializedBlocks = false;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_BLOCK_LIST, new Dictionary<string, object>() {
				{ "page", _pageNum },
				{ "order_field", _orderField },
				{ "is_asc", _isAsc },
			}, 30));
		}

		[PacketDispatch(PacketConst.PK_FRIEND_BLOCK_LIST)]
		public PacketResult ReceiveBlockList(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				ReceivePage(_msg, friends);
				if (_msg.MessageData.ContainsKey("count")) countBlock = _msg.MessageData["count"].ToInt();
			}
			isInitializedBlocks = true;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}

		/// <summary>
		/// ブロックが成立したプレイヤーを反映する
		/// </summary>
		public void AddBlockUser(OtherPlayer _other)
		{
			// The guard keeps the count right: blocking the same player twice raises countBlock
			// once.
			if (!_other.state.block) {
				_other.SetBlock(true);
				countBlock++;
			}
		}

		public void RemoveBlockUser(OtherPlayer _other)
		{
			// The count drops only for a player marked as blocked, but the player is taken out of
			// the list in either case.
			if (_other.state.block) {
				_other.SetBlock(false);
				countBlock--;
			}
			// The block page no longer lists a player who is unblocked.
			friends.Remove(_other.playerId);
		}
		#endregion

		#region 検索
		public Dictionary<long, OtherPlayer> GetSearches()
		{
			return searches;
		}

		public bool IsInitializedSearches()
		{
			return isInitializedSearches;
		}

		/// <summary>
		/// Searching by name clears a player id given before, and the other way round.
		/// </summary>
		public void SetSearchPlayerName(string _name)
		{
			searchPlayerName = _name;
			searchPlayerId = 0;
		}

		public void SetSearchPlayerId(int _playerId)
		{
			searchPlayerId = _playerId;
			searchPlayerName = string.Empty;
		}

		public void GetSearchFromServer(int _pageNum)
		{
			isInitializedSearches = false;
			Dictionary<string, object> param = new Dictionary<string, object>() {
				{ "page", _pageNum },
			};
			// Example: after SetSearchPlayerId(123), GetSearchFromServer(2) sends page 2 and
			// player_id 123 with no name.
			if (searchPlayerId != 0) {
				param.Add("player_id", searchPlayerId);
			} else {
				param.Add("name", searchPlayerName);
			}
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_SEARCH, param, 30));
		}

		/// <summary>
		/// おすすめプレイヤーを取得する
		/// </summary>
		public void GetRecommendedFriendFromServer()
		{
			isInitializedSearches = false;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_FRIEND_SEARCH_LIST, null, 30));
		}

		[PacketDispatch(PacketConst.PK_FRIEND_SEARCH)]
		public PacketResult ReceiveSearch(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				ReceivePage(_msg, searches);
			} else {
				// A failed search empties the results and still returns SUCCESS, unlike the
				// recommended list, which keeps its old entries and asks for a popup.
				searches.Clear();
			}
			isInitializedSearches = true;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_FRIEND_SEARCH_LIST)]
		public PacketResult ReceiveRecommendedFriend(IMessage _msg)
		{
			if (_msg.IsStateOK) {
				ReceivePage(_msg, searches);
			}
			isInitializedSearches = true;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}
		#endregion

		/// <summary>
		/// Replaces _list with the "players" of the reply, keyed by player id, and takes the page
		/// position; a reply without paging is a single page.
		/// </summary>
		void ReceivePage(IMessage _msg, Dictionary<long, OtherPlayer> _list)
		{
			Dictionary<string, object> data = _msg.MessageData;
			// Cleared first, so a reply without "players" leaves the list empty.
			_list.Clear();
			List<object> players = data.ContainsKey("players") ? data["players"] as List<object> : null;
			if (players != null) {
				for (int i = 0; i < players.Count; i++) {
					OtherPlayer player = new OtherPlayer((Dictionary<string, object>)players[i]);
					// Players with the same id keep only the last entry.
					_list[player.playerId] = player;
				}
			}
			// Example: a reply with page 3 and no max_page gives currentPageNum 3 and maxPageNum
			// 1.
			currentPageNum = data.ContainsKey("page") ? data["page"].ToInt() : 1;
			maxPageNum = data.ContainsKey("max_page") ? data["max_page"].ToInt() : 1;
		}
	}
}
