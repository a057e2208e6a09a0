/*
 * A Unity view for the friend screen that switches between follow, follower, block, search and
 * rental tabs and shows one page of players at a time in an InfiniteScroll. Toggle listeners added
 * in Start call the Change*Content methods, which start ChangeTab; for list tabs ChangeTab starts
 * SetupFriendContentsCoroutine, sets which panels and headers are visible, waits while isSetup is
 * true, then writes the counts. SetupFriendContentsCoroutine asks
 * GameManager.Instance.friendsHolder for data and polls it until it is loaded. It then copies the
 * result into the sorted friends list that GetFriend reads by index, and refreshes the scroll,
 * footer and sort label. Sort settings persist through EncryptedPlayerPrefs, and the player
 * listener registered in Start is removed in Dispose.
 */
namespace Saga
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>フレンドリストview</summary>
	public class FriendListUIView : MonoBehaviour, IDisposable, Player.IChangeFollowListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Its isInitialized flag decides whether the follow, search and rental toggles play the
		/// button sound; the follower and block toggles play it unconditionally.
		/// </summary>
		[SerializeField]
		private FriendListMain main;
		/// <summary>プレイヤの情報テーブル</summary>
		[SerializeField]
		private Transform transformFriendContents;
		[SerializeField]
		private RectTransform rtBodyList;
		[SerializeField]
		private Toggle toggleFollow;
		[SerializeField]
		private Toggle toggleFollower;
		[SerializeField]
		private Toggle toggleSearch;
		[SerializeField]
		private Toggle toggleBlock;
		[SerializeField]
		private Toggle toggleRental;
		[SerializeField]
		private Text textFollow;
		[SerializeField]
		private Text textFollower;
		[SerializeField]
		private Text textBlock;
		[SerializeField]
		private Text textSearchResult;
		[SerializeField]
		private GameObject goReloadButton;
		[SerializeField]
		private GameObject labelNoPlayerCommon;
		[SerializeField]
		private GameObject labelNoPlayerSearch;
		[SerializeField]
		private GameObject scrollContentsCommon;
		[SerializeField]
		private GameObject scrollContentsSearch;
		[SerializeField]
		private GameObject ScrollBar;
		[SerializeField]
		private GameObject BodyBg;
		[SerializeField]
		private GameObject goCommonFriend;
		[SerializeField]
		private GameObject goSearchFriend;
		[SerializeField]
		private RentalMain rentalMain;
		[SerializeField]
		private GameObject goRentalNotifyBadge;
		[SerializeField]
		private GameObject goHeaderFollow;
		[SerializeField]
		private GameObject goHeaderFollower;
		[SerializeField]
		private GameObject goHeaderBlock;
		[SerializeField]
		private GameObject goHeaderSearch;
		[SerializeField]
		private GameObject goFooter;
		[SerializeField]
		private GameObject goButtonPrev;
		[SerializeField]
		private GameObject goButtonNext;
		[SerializeField]
		private Text textPage;
		/// <summary>
		/// The common scroll and rect serve the follow, follower and block tabs; the search pair
		/// serves only the search tab.
		/// </summary>
		[SerializeField]
		private InfiniteScroll infiniteScrollCommon;
		[SerializeField]
		private InfiniteScroll infiniteScrollSearch;
		[SerializeField]
		private RectTransform rectScrollCommon;
		[SerializeField]
		private RectTransform rectScrollSearch;

		/// <summary>ソート用のテキスト</summary>
		[SerializeField]
		protected Text textSort;
		/// <summary>ソート用のテキスト</summary>
		[SerializeField]
		protected GameObject goSort;
		/// <summary>昇順表示のオブジェクト</summary>
		[SerializeField]
		protected GameObject goSortAsc;
		/// <summary>降順表示のオブジェクト</summary>
		[SerializeField]
		protected GameObject goSortDesc;

		/// <summary>フレンドをソートに利用するパラメータ</summary>
		public Dictionary<OrderField, int> orderFieldNum = new Dictionary<OrderField, int>(){
			{OrderField.FOLLOW, 0},
			{OrderField.PLAYER_LV, 1},
			{OrderField.PLAYER_NAME, 2},
			{OrderField.LAST_LOGIN, 3},
			{OrderField.TOTAL_POWER, 4},
		};
		protected Color colorLabelOn = new Color(0.24f, 0.22f, 0.18f);
		protected Color colorLabelOff = new Color(0.77f, 0.53f, 0.25f);
		protected Color colorOutlineOn = new Color(1f, 1f, 1f, 0.5f);
		protected Color colorOutlineOff = new Color(0f, 0f, 0f, 0.5f);

		/// <summary>
		/// Set to true at the start of each SetupFriendContentsCoroutine run and false at its end;
		/// ChangeTab polls it before reading counts from the holder.
		/// </summary>
		private bool isSetup;
		/// <summary>
		/// Cached so that ChangeFollowNum and ChangeFollowLimit can each update one part of the
		/// "count/limit" text.
		/// </summary>
		private int followCount;
		private int followLimit;
		/// <summary>
		/// Changed by SetBlockCount, which replaces the value, and by AddBlockNum, which adds a
		/// delta to it.
		/// </summary>
		private int blockCount;

		/// <summary>ソート順</summary>
		public Order order { get; private set; }
		/// <summary>ソート順フィールド</summary>
		public OrderField orderField { get; private set; }
		/// <summary>タブ設定</summary>
		public TypeTabGroups typeTab = TypeTabGroups.FOLLOW;

		/// <summary>フレンド一覧のリスト</summary>
		private List<OtherPlayer> friends;
		/// <summary>このシーンを読んでから何度目かを判定するフラグ</summary>
		public bool isInitialized = false;

		/// <summary>
		/// Holds the most recent ChangeTab enumerator; the default branch of ChangeTab passes it to
		/// StopCoroutine.
		/// </summary>
		private IEnumerator coroutine;
		public TypeTabGroups firstTypeTab;

		private void Start()
		{
			this.toggleFollow.onValueChanged.AddListener((bool _bool) => {
				this.ChangeFollowContent(_bool);
			});
			this.toggleFollower.onValueChanged.AddListener((bool _bool) => {
				this.ChangeFollowerContent(_bool);
			});
			this.toggleSearch.onValueChanged.AddListener((bool _bool) => {
				this.ChangeSearchContent(_bool);
			});
			this.toggleBlock.onValueChanged.AddListener((bool _bool) => {
				this.ChangeBlockContent(_bool);
			});
			this.toggleRental.onValueChanged.AddListener((bool _bool) => {
				this.ChangeRentalContent(_bool);
			});

			// NextSceneId NextSceneData を渡している可能性があれば渡す
			Dictionary<string, object> parameters = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.FRIEND_LIST) as Dictionary<string, object>;
			// Defaults to FOLLOW, then takes the integer "tab" scene parameter if one is present;
			// for example 3 becomes SEARCH.
			firstTypeTab = TypeTabGroups.FOLLOW;
			if (parameters != null)
			{
				if (parameters.ContainsKey("tab"))
				{
					var tab = parameters["tab"].ToInt();
					firstTypeTab = (TypeTabGroups)tab;
				}
			}
			// Saved sort settings are restored before a tab is selected, so the first load already
			// uses them; a missing key leaves the enum default (FOLLOW, ASC).
			if (EncryptedPlayerPrefs.HasKey("friend_order_field"))
			{
				this.orderField = (OrderField)EncryptedPlayerPrefs.GetInt("friend_order_field");
			}
			if (EncryptedPlayerPrefs.HasKey("friend_order"))
			{
				this.order = (Order)EncryptedPlayerPrefs.GetInt("friend_order");
			}

			// A Toggle only raises onValueChanged when its value changes, so clearing it first
			// makes the assignment below fire ChangeFollowContent even if the toggle starts
			// switched on.
			toggleFollow.isOn = false;
			// Only FOLLOW, SEARCH and RENTAL have their own case; FOLLOWER (1), BLOCK (2) or an
			// out-of-range number fall to default and open the follow tab.
			switch(firstTypeTab)
			{
			case TypeTabGroups.FOLLOW:
				toggleFollow.isOn = true;
				break;
			case TypeTabGroups.SEARCH:
				toggleSearch.isOn = true;
				break;
			case TypeTabGroups.RENTAL:
				toggleRental.isOn = true;
				break;
			default:
				toggleFollow.isOn = true;
				break;
			}

			// Lets the IChangeFollowListener methods below keep the counts current; Dispose
			// removes the registration.
			GameManager.Instance.AddPlayerListener(this);

			SceneManager.Instance.SetDisposable(this);

			this.EnableRentalNotifyBadge(GameManager.GetGameAnnounce().EnableOperationRentalReward);

			this.isInitialized = true;
		}

		public void EnableRentalNotifyBadge(bool _bool)
		{
			this.goRentalNotifyBadge.SetActive(_bool);
		}

		/// <summary>
		/// Acts only on the toggle that turns on, so the off event from the previously selected tab
		/// is ignored.
		/// </summary>
		public void ChangeFollowContent(bool _isOn)
		{
			if (_isOn)
			{
				if (this.main.isInitialized)
				{
					SoundPlayer.Instance.PlayButtonOK();
				}
				this.coroutine = this.ChangeTab(TypeTabGroups.FOLLOW);
				StartCoroutine(this.coroutine);
			}
		}

		public void ChangeFollowerContent(bool _isOn)
		{
			if (_isOn)
			{
				SoundPlayer.Instance.PlayButtonOK();
				this.coroutine = this.ChangeTab(TypeTabGroups.FOLLOWER);
				StartCoroutine(this.coroutine);
			}
		}


		public void ChangeBlockContent(bool _isOn)
		{
			if (_isOn)
			{
				SoundPlayer.Instance.PlayButtonOK();
				this.coroutine = this.ChangeTab(TypeTabGroups.BLOCK);
				StartCoroutine(this.coroutine);
			}
		}

		public void ChangeSearchContent(bool _isOn)
		{
			if (_isOn)
			{
				if (this.main.isInitialized)
				{
					SoundPlayer.Instance.PlayButtonOK();
				}
				this.EnableRecommendHeader(true);
				this.coroutine = this.ChangeTab(TypeTabGroups.SEARCH);
				StartCoroutine(this.coroutine);
			}
		}

		public void ChangeRentalContent(bool _isOn)
		{
			if (_isOn)
			{
				if (this.main.isInitialized)
				{
					SoundPlayer.Instance.PlayButtonOK();
				}
				this.coroutine = this.ChangeTab(TypeTabGroups.RENTAL);
				StartCoroutine(this.coroutine);
			}
		}

		/// <summary>
		/// List tabs start their load here and run in parallel with this coroutine; the rental tab
		/// hides the list parts and shows rentalMain instead.
		/// </summary>
		private IEnumerator ChangeTab(TypeTabGroups _typeTab)
		{
			typeTab = _typeTab;

			// Must equal the name of a child under the "TypeTabGroups" transform for that tab's
			// label to be highlighted.
			String findName = null;
			bool activeCommon = false;
			bool activeSearch = false;
			bool activeSort = false;
			bool activeFollow = false;
			bool activeFollower = false;
			bool activeBlock = false;

			switch(typeTab)
			{
			case TypeTabGroups.FOLLOW:
				findName = "Follow";
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab) );
				activeCommon = true;
				activeSort = true;
				activeFollow = true;
				break;
			case TypeTabGroups.FOLLOWER:
				findName = "Follower";
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab) );
				activeCommon = true;
				activeFollower = true;
				break;
			case TypeTabGroups.BLOCK:
				findName = "Block";
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab) );
				activeCommon = true;
				activeSort = true;
				activeBlock = true;
				break;
			case TypeTabGroups.SEARCH:
				findName = "Search";
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab) );
				activeSearch = true;
				break;
			// No load is started, so all the active flags stay false and every list panel and
			// header is hidden below.
			case TypeTabGroups.RENTAL:
				findName = "Rental";
				scrollContentsSearch.SetActive(false);
				ScrollBar.SetActive(false);
				BodyBg.SetActive(false);
				EnableFooter(false);
				rentalMain.Show();
				break;
			// Reached only for a value outside the enum; coroutine was set to this enumerator just
			// before it was started.
			default:
				StopCoroutine(this.coroutine);
				yield return null;
				break;
			}

			this.goCommonFriend.SetActive(activeCommon);
			this.goSearchFriend.SetActive(activeSearch);
			this.goSort.SetActive( activeSort );
			this.goHeaderFollow.SetActive( activeFollow );
			this.goHeaderFollower.SetActive( activeFollower );
			this.goHeaderBlock.SetActive( activeBlock );
			this.goHeaderSearch.SetActive( activeSearch );

			// Every child of "TypeTabGroups" needs a "Label" child with a StyledText: the selected
			// tab gets STYLE_A and all others STYLE_D.
			foreach (Transform tabGroup in this.transform.Find("TypeTabGroups"))
			{
				var label = tabGroup.Find("Label");
				if (tabGroup.name == findName)
				{
					label.GetComponent<StyledText>().SetColor(StyledText.COLORS.STYLE_A);
				}
				else
				{
					label.GetComponent<StyledText>().SetColor(StyledText.COLORS.STYLE_D);
				}
			}

			// The counts below come from friendsHolder, which the load started above fills in;
			// reading them earlier would show the previous tab's numbers.
			while (this.isSetup)
			{
				yield return null;
			}

			// The search and rental tabs show no count, so they have no case here.
			switch (_typeTab)
			{
			case TypeTabGroups.FOLLOW:
				this.SetFollowCount(GameManager.Instance.friendsHolder.countFollow, GameManager.Instance.friendsHolder.limitFollow);
				break;
			case TypeTabGroups.FOLLOWER:
				this.SetFollowerCount(GameManager.Instance.friendsHolder.countFollower);
				break;
			case TypeTabGroups.BLOCK:
				this.SetBlockCount(GameManager.Instance.friendsHolder.countBlock);
				break;
			}
		}

		void Player.IChangeFollowListener.ChangeFollowNum(int _param)
		{
			this.followCount = _param;
			this.SetFollowCountText();

			// The no-player label follows the follow count only on the follow tab; on any other
			// tab this callback hides it.
			switch (this.typeTab)
			{
				case TypeTabGroups.FOLLOW:
					this.EnableNoPlayerCommon(this.followCount == 0);
					break;
				default:
					this.EnableNoPlayerCommon(false);
					break;
			}
		}

		void Player.IChangeFollowListener.ChangeFollowLimit(int _param)
		{
			this.followLimit = _param;
			this.SetFollowCountText();
		}

		/// <summary>
		/// Adds a delta instead of replacing the value; for example, a blockCount of 3 with _param
		/// 1 shows "4/100". The label is shown whenever the total reaches 0, whatever the current
		/// tab.
		/// </summary>
		void Player.IChangeFollowListener.AddBlockNum(int _param)
		{
			this.blockCount += _param;
			this.SetBlockCountText();

			this.EnableNoPlayerCommon(this.blockCount == 0);
		}

		/// <summary>
		/// Intentionally empty; this view does not react to block list changes through this
		/// callback.
		/// </summary>
		void Player.IChangeFollowListener.ChangeBlockList()
		{
		}

		/// <summary>フォロー数を設定</summary>
		public void SetFollowCount(int _count, int _limit)
		{
			// Called by ChangeTab after loading, and overwrites any values received earlier
			// through the listener callbacks.
			this.followCount = _count;
			this.followLimit = _limit;
			this.SetFollowCountText();

			this.EnableNoPlayerCommon(_count == 0);
		}

		private void SetFollowCountText()
		{
			// For example, 12 followed with a limit of 50 shows "12/50".
			this.textFollow.text = this.followCount + "/" + this.followLimit;
		}

		/// <summary>フォロワー数を設定</summary>
		public void SetFollowerCount(int _count)
		{
			this.textFollower.text = _count.ToString();

			this.EnableNoPlayerCommon(_count == 0);
		}

		/// <summary>ブロック数を設定</summary>
		public void SetBlockCount(int _count)
		{
			this.blockCount = _count;
			this.SetBlockCountText ();

			this.EnableNoPlayerCommon(_count == 0);
		}

		private void SetBlockCountText()
		{
			// The limit in the text is fixed at 100; for example, 7 blocks shows "7/100".
			this.textBlock.text = this.blockCount + "/" + 100;
		}

		/// <summary>フレンドコンテンツ設定</summary>
		public IEnumerator SetupFriendContentsCoroutine(TypeTabGroups _typeTab, int? _pageNum = null, bool _isUpdate = false)
		{
			// 初期化/クリア
			this.isSetup = true;
			// The number of loaded entries; it drives the empty labels and the item count given to
			// InfiniteScroll.
			int count = 0;

			InfiniteScroll infiniteScroll = null;
			RectTransform rectScroll = null;

			// ローディング表示
			LoadingManager.Instance.ShowLoading(1f);

			// Brings back the list parts that the rental tab hides.
			this.scrollContentsSearch.SetActive(true);
			this.ScrollBar.SetActive(true);
			this.BodyBg.SetActive(true);
			this.rentalMain.Hide();

			switch (_typeTab)
			{
				case TypeTabGroups.FOLLOW:
					// The page defaults to 1, and the sort is sent as a number from orderFieldNum
					// plus an ascending flag; for example, LAST_LOGIN with DESC on the first page
					// sends (1, 3, false).
					GameManager.Instance.friendsHolder.GetFollowFromServer(_pageNum != null ? (int)_pageNum : 1, this.orderFieldNum[this.orderField], (this.order == Order.ASC));
					// Polls once per frame until the holder reports that the follow list has
					// loaded.
					while (!GameManager.Instance.friendsHolder.IsInitializedFollows())
					{
						yield return null;
					}
					// Follow, follower and block all read the same GetFriends collection, so it
					// holds whichever list was loaded last.
					count = GameManager.Instance.friendsHolder.GetFriends().Count;
					this.SetFriendData(GameManager.Instance.friendsHolder.GetFriends());
					break;

				case TypeTabGroups.FOLLOWER:
					// Followers are requested by page only, so the sort settings do not apply to
					// this tab.
					GameManager.Instance.friendsHolder.GetFollowerFromServer( _pageNum != null ? (int)_pageNum : 1 );
					while (!GameManager.Instance.friendsHolder.IsInitializedFollowers())
					{
						yield return null;
					}
					count = GameManager.Instance.friendsHolder.GetFriends().Count;
					this.SetFriendData(GameManager.Instance.friendsHolder.GetFriends());
					break;

				case TypeTabGroups.BLOCK:
					GameManager.Instance.friendsHolder.GetBlockFromServer(_pageNum != null ? (int)_pageNum : 1, this.orderFieldNum[this.orderField], (this.order == Order.ASC));

					while (!GameManager.Instance.friendsHolder.IsInitializedBlocks())
					{
						yield return null;
					}

					count = GameManager.Instance.friendsHolder.GetFriends().Count;
					this.SetFriendData(GameManager.Instance.friendsHolder.GetFriends());
					break;

				case TypeTabGroups.SEARCH:
					// A page number requests that page of search results; with no page number,
					// recommended players are requested instead.
					if( _pageNum != null )
					{
						GameManager.Instance.friendsHolder.GetSearchFromServer((int)_pageNum);
					}
					else
					{
						GameManager.Instance.friendsHolder.GetRecommendedFriendFromServer();
					}
						
					while (!GameManager.Instance.friendsHolder.IsInitializedSearches())
					{
						yield return null;
					}

					count = GameManager.Instance.friendsHolder.GetSearches().Count;
					this.SetFriendData(GameManager.Instance.friendsHolder.GetSearches());
					break;
			}

			// The search tab uses its own panel, empty label and scroll; every other tab uses the
			// common set.
			switch(_typeTab)
			{
			case TypeTabGroups.SEARCH:
				this.goCommonFriend.SetActive(false);
				this.goSearchFriend.SetActive(true);
				this.EnableNoPlayerSearch( (count == 0) );
				infiniteScroll = this.infiniteScrollSearch;
				rectScroll = this.rectScrollSearch; 
				break;
			default:
				this.goCommonFriend.SetActive(true);
				this.goSearchFriend.SetActive(false);
				this.EnableNoPlayerCommon( (count == 0) );
				infiniteScroll = this.infiniteScrollCommon;
				rectScroll = this.rectScrollCommon; 
				break;
			}

			// The footer appears only when there are at least 2 pages; for example, a maxPageNum
			// of 1 hides it.
			this.EnableFooter( (GameManager.Instance.friendsHolder.maxPageNum >= 2) );

			// An update keeps the scroll position and refreshes the existing items; otherwise the
			// scroll returns to the top and is rebuilt with count items.
			if( _isUpdate )
			{
				// ページを変えずにフォローを変える場合であるため
				this.UpdateItems();
			}
			else
			{
				rectScroll.anchoredPosition = Vector2.zero;
				// ResetData is called only after a previous Initialize, so the first load just
				// initializes.
				if( infiniteScroll.isInitialized )
				{
					infiniteScroll.ResetData();
				}
				infiniteScroll.Initialize(count, 0);
			}
				
			// ソート条件のテキスト
			string sortText = string.Empty;
			switch(this.orderField)
			{
			case OrderField.FOLLOW:
				sortText = I18n.Instance.t("order_of_follow");
				break;
			case OrderField.PLAYER_LV:
				sortText = I18n.Instance.t("player_level_short");
				break;
			case OrderField.PLAYER_NAME:
				sortText = I18n.Instance.t("player_name");
				break;
			case OrderField.LAST_LOGIN:
				sortText = I18n.Instance.t("last_play_time");
				break;
			case OrderField.TOTAL_POWER:
				sortText = I18n.Instance.t("total_power");
				break;
			}
			this.textSort.text = sortText;

			// フッター
			this.ChangeFooterState();

			// ローディング非表示
			LoadingManager.Instance.HideLoading();

			// 終了
			this.isSetup = false;
		}
			
		/// <summary>フッター表示切り替え</summary>
		private void EnableFooter(bool _bool)
		{
			// フッター表示
			this.goFooter.SetActive(_bool);

			// スクロール範囲の上下幅を修正
			RectTransform trans = this.scrollContentsSearch.GetComponent<RectTransform>();
			// The bottom inset of both scroll areas is 55 with the footer and 10 without it, so
			// the list stays clear of the footer.
			trans.offsetMin = new Vector2(trans.offsetMin.x, (_bool ? 55 : 10));
			trans = this.scrollContentsCommon.GetComponent<RectTransform>();
			trans.offsetMin = new Vector2(trans.offsetMin.x, (_bool ? 55 : 10));
		}

		/// <summary>フレンド情報をセット</summary>
		protected void SetFriendData(Dictionary<long, OtherPlayer> _data)
		{
			// A new list is built on each call, so GetFriend always indexes the latest load.
			this.friends = new List<OtherPlayer>();
			foreach (OtherPlayer friend in _data.Values)
			{
				this.friends.Add(friend);
			}
			// Sorts ascending by each player's sort value rather than by dictionary order; for
			// example, sort values 2 and 5 give -3, which puts the player with 2 first.
			this.friends.Sort((OtherPlayer a, OtherPlayer b) => {
				return a.sort - b.sort;
			});
		}
			
		/// <summary>表示切り替え</summary>
		/// <param name="_bool">表示状態のBool</param>
		public void EnableNoPlayerCommon(bool _bool = true)
		{
			this.labelNoPlayerCommon.SetActive(_bool);
		}

		/// <summary>表示切り替え</summary>
		/// <param name="_bool">表示状態のBool</param>
		public void EnableNoPlayerSearch(bool _bool = true)
		{
			this.labelNoPlayerSearch.SetActive(_bool);
		}

		public OtherPlayer GetFriend(int _num)
		{
			// Returns null when the index is past the end; for example, with 3 entries, index 3
			// gives null.
			return this.friends.Count > _num ? this.friends[_num] : null;
		}

		/// <summary>ソート時にデータを並び替え</summary>
		public void SortData(Order _order, OrderField _orderField)
		{
			// Stores and saves the new settings, then reloads the current tab from page 1, because
			// no page number is passed.
			this.order = _order;
			this.orderField = _orderField;

			EncryptedPlayerPrefs.SetInt("friend_order_field", (int)this.orderField);
			EncryptedPlayerPrefs.SetInt("friend_order", (int)this.order);

			StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab) );
		}
		public void PressChangeAsc()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.SortData(Order.ASC, this.orderField);
			// Only the indicator for the chosen direction stays visible.
			this.goSortAsc.gameObject.SetActive(true);
			this.goSortDesc.gameObject.SetActive(false);
		}
		public void PressChangeDesc()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.SortData(Order.DESC, this.orderField);
			this.goSortAsc.gameObject.SetActive(false);
			this.goSortDesc.gameObject.SetActive(true);
		}
		/// <summary>ソート条件のリセット</summary>
		public void ResetSort()
		{
			// Changes only the in-memory settings; it does not save them or reload the list.
			this.order = Order.ASC;
			this.orderField = OrderField.FOLLOW;
		}

		/// <summary>フレンドの除去処理</summary>
		///<param name="_id">除去するフレンドの_id</param>
		public void RemoveFriendData(int _id)
		{
			// Reloads the current page with _isUpdate set, so the list refreshes in place without
			// scrolling back to the top.
			StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab, GameManager.Instance.friendsHolder.currentPageNum, true) );
		}

		/// <summary>おすすめプレイヤー表示アップデート</summary>
		public void EnableRecommendHeader(bool _bool)
		{
			// true shows the recommended-player title and the reload button; false shows the
			// search-result title and hides the button.
			this.textSearchResult.text = _bool ? I18n.Instance.t("recommended_player") : I18n.Instance.t("search_result", "friend");
			this.goReloadButton.SetActive(_bool);
		}

		/// <summary>フレンド情報を更新</summary>
		public void UpdateItems()
		{
			// Only the tabs that use the common scroll are refreshed; search and rental do nothing
			// here.
			switch(this.typeTab)
			{
			case TypeTabGroups.FOLLOW:
				this.infiniteScrollCommon.UpdateItems( this.friends.Count );
				break;
			case TypeTabGroups.FOLLOWER:
				this.infiniteScrollCommon.UpdateItems( this.friends.Count );
				break;
			case TypeTabGroups.BLOCK:
				this.infiniteScrollCommon.UpdateItems( this.friends.Count );
				break;
			}
		}

		/// <summary>前のページ</summary>
		public void OnPrev()
		{
			var holder = GameManager.Instance.friendsHolder;
			// The previous page is requested only after page 1, so page 1 never goes back further.
			if( holder.currentPageNum > 1 ) 
			{
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab,  holder.currentPageNum - 1) );
			}
		}

		/// <summary>次のページ</summary>
		public void OnNext()
		{
			var holder = GameManager.Instance.friendsHolder;
			// The next page is requested only while pages remain, e.g. from page 2 of 5.
			if( holder.currentPageNum < holder.maxPageNum )
			{
				StartCoroutine( this.SetupFriendContentsCoroutine(this.typeTab,  holder.currentPageNum + 1) );
			}
		}

		private void ChangeFooterState()
		{
			// For example, page 2 of 5 puts "2/5" into the localized format, shows the next button
			// (2 < 5) and shows the previous button (2 > 1).
			this.textPage.text = string.Format( I18n.Instance.t("page_with_num", "friend"), GameManager.Instance.friendsHolder.currentPageNum + "/" + GameManager.Instance.friendsHolder.maxPageNum);
			this.goButtonNext.SetActive( GameManager.Instance.friendsHolder.currentPageNum < GameManager.Instance.friendsHolder.maxPageNum );
			this.goButtonPrev.SetActive( GameManager.Instance.friendsHolder.currentPageNum > 1 );
		}

		public void Dispose()
		{
			// Undoes the registration made in Start and hides the rental panel.
			GameManager.Instance.RemovePlayerListener(this);

			this.rentalMain.Hide();
		}


		/// <summary>ソート順</summary>
		public enum Order
		{
			ASC		= 0,
			DESC	= 1
		}
		/// <summary>ソートフィールド</summary>
		public enum OrderField
		{
			/// <summary>
			/// Saved as integers under "friend_order_field" and mapped to server values through
			/// orderFieldNum, so reordering these members changes what saved settings mean.
			/// </summary>
			FOLLOW,
			PLAYER_LV,
			PLAYER_NAME,
			LAST_LOGIN,
			TOTAL_POWER
		}

		/// <summary>のタブの種類</summary>
		public enum TypeTabGroups
		{
			/// <summary>
			/// Start casts the integer "tab" scene parameter to this enum, so these positions give
			/// the meaning of that parameter.
			/// </summary>
			FOLLOW,
			FOLLOWER,
			BLOCK,
			SEARCH,
			RENTAL
		}
	}
}
