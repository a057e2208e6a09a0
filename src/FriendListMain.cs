/*
 * Scene controller for the friend list. Awake starts an Initialize coroutine that waits for
 * readyForStart, loads the "item" localization, waits for it and for the view's own
 * initialization, opens the view's first tab, and fades in. The button handlers drive
 * FriendListUIView: search by name or numeric id through the friends holder, refresh, search-tab
 * switches that set a label and the placeholder, and a sort popup whose choice comes back through
 * OnSort.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class FriendListMain : SceneMainBase
	{
		[SerializeField]
		private FriendListUIView view;

		[SerializeField]
		private Toggle playerNameTab;

		[SerializeField]
		private Toggle playerIdTab;

		[SerializeField]
		private GameObject playerNameTabLabel;

		[SerializeField]
		private GameObject playerIdTabLabel;

		[SerializeField]
		private InputField inputSearch;

		[SerializeField]
		private Text textPlaceholder;

		/// <summary>
		/// Set to true only after the first tab is opened. Before that, OnSearchPlayerNameTab plays
		/// no sound.
		/// </summary>
		public bool isInitialized
		{
			get;
			private set;
		}

		public override string GetTutorialName()
		{
			return "friend";
		}

		protected override void Awake()
		{
			base.Awake();
			base.StartCoroutine(this.Initialize());
		}

		private IEnumerator Initialize()
		{
			while (!base.readyForStart)
			{
				yield return null;
			}
			I18n.Instance.Load("item");
			while (!I18n.Instance.IsLoaded("item") || !this.view.isInitialized)
			{
				yield return null;
			}
			// SEARCH and RENTAL open their content directly. Any other first tab opens the follow
			// content and also applies the name-search tab state.
			switch (this.view.firstTypeTab)
			{
			case FriendListUIView.TypeTabGroups.SEARCH:
				this.view.ChangeSearchContent(true);
				break;
			case FriendListUIView.TypeTabGroups.RENTAL:
				this.view.ChangeRentalContent(true);
				break;
			default:
				this.view.ChangeFollowContent(true);
				// Runs while isInitialized is still false, so this setup call plays no button
				// sound.
				this.OnSearchPlayerNameTab();
				break;
			}
			this.isInitialized = true;
			LoadingManager.Instance.FadeIn(0.2f, false);
			yield break;
		}

		public void PlayerSearch()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.view.ResetSort();
			// The sort is reset even when the input turns out to be empty. Empty input only shows
			// a message and does not search.
			if (this.inputSearch.text == string.Empty)
			{
				MessageBox.Show(I18n.Instance.t("enter_search_word", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return;
			}
			FriendsHolder friendsHolder = GameManager.Instance.friendsHolder;
			// The search mode depends on whether the name label is active. Otherwise the input is
			// treated as a player id.
			if (this.playerNameTabLabel.activeSelf)
			{
				friendsHolder.SetSearchPlayerName(this.inputSearch.text);
			}
			else
			{
				// Any character outside ASCII 0-9 and full-width ０-９ rejects the input, so "12a"
				// fails. "１２" passes and goes through Utility.ZenNum2HanNum and then ToInt.
				if (Regex.IsMatch(this.inputSearch.text, "[^0-9０-９]"))
				{
					MessageBox.Show(I18n.Instance.t("error_enter_numeric", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return;
				}
				friendsHolder.SetSearchPlayerId(Utility.ZenNum2HanNum(this.inputSearch.text).ToInt());
			}
			this.view.EnableRecommendHeader(false);
			// A new search hides the recommend header and requests page 1 explicitly.
			base.StartCoroutine(this.view.SetupFriendContentsCoroutine(FriendListUIView.TypeTabGroups.SEARCH, new int?(1), false));
		}

		public void OnRefresh()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Reloads the search content with null in place of a page number.
			base.StartCoroutine(this.view.SetupFriendContentsCoroutine(FriendListUIView.TypeTabGroups.SEARCH, null, false));
		}

		public void OnSearchPlayerNameTab()
		{
			if (this.isInitialized)
			{
				SoundPlayer.Instance.PlayButtonOK();
			}
			// The label follows the toggle's current state, but the placeholder text is set
			// whether the toggle is on or off.
			this.playerNameTabLabel.SetActive(this.playerNameTab.isOn);
			this.textPlaceholder.text = I18n.Instance.t("search_with_player_name", string.Empty);
		}

		public void OnSearchPlayerIdTab()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.playerIdTabLabel.SetActive(this.playerIdTab.isOn);
			this.textPlaceholder.text = I18n.Instance.t("search_with_player_id", string.Empty);
		}

		public void ShowSortPopup()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SortSettingPopup sortSettingPopup = SortSettingPopup.Show();
			// The popup receives this controller and the current sort settings. The chosen sort
			// returns through OnSort.
			sortSettingPopup.SetContents(this, this.view.orderField, this.view.order);
			sortSettingPopup.transform.SetParent(this.view.transform, false);
		}

		public void OnSort(FriendListUIView.Order _order, FriendListUIView.OrderField _orderField)
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.view.SortData(_order, _orderField);
		}

		public override void PressBackButton()
		{
			base.PressBackButton();
		}

		public void PressShopButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, 3);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
