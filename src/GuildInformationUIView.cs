/*
 * Fills the guild information screen either for the player's own guild or for another guild,
 * depending on the state given to Initilize. Initilize writes the shared header (name, level,
 * rankings, emblem) and then calls InitializeForMember or InitializeForOther. The member path
 * hooks the member list callbacks once and shows the topic line, the role-gated management button,
 * the join-request badge and the guild battle indicators. The other path shows the guild's
 * settings and a join-request toggle. Button handlers hand navigation and requests to GuildMain.
 * Cheering runs as a coroutine that polls guild.waiting. OnEnable and OnDisable do nothing until
 * initialized is set, and only the member path sets it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class GuildInformationUIView : MonoBehaviour
	{
		#region serialize fields

		[SerializeField] GuildMain		main;
		[SerializeField] GuildSearchUIView search;

		[SerializeField] GameObject     goHeaderMember;
		[SerializeField] GameObject     goHeaderOther;
		[SerializeField] GameObject     goContentsMember;
		[SerializeField] GameObject     goContentsOther;
		[SerializeField] Transform      trnEmblem;
		[SerializeField] Text           textGuildName;
		[SerializeField] Text           textGuildLevel;
		[SerializeField] Text           textGuildBattleRanking;
		[SerializeField] Text           textGuildBattleRankPoint;
		[SerializeField] Text           textGuildRanking;
		[SerializeField] GameObject     goButtonInformation;
		[SerializeField] GameObject     goButtonManagement;
		[SerializeField] GameObject     goGuildNotifyBadge;
		[SerializeField] Text textStrategy;
		[SerializeField] Text textTopics;
		[SerializeField] Text textSort;
		[SerializeField] Text textMemberNum;
		[SerializeField] GameObject goSortAsc;
		[SerializeField] GameObject goSortDesc;
		[SerializeField] GameObject labelMemberNum;
		[SerializeField] GameObject iconMemberNum;
		[SerializeField] Text textOtherMemberNum;
		[SerializeField] Text textActivity;
		[SerializeField] Text textChat;
		[SerializeField] Text textPlayPeak;
		[SerializeField] Text textJoinRule;
		[SerializeField] Text textTerrain;
		[SerializeField] Text textLocaleId;
		[SerializeField] Text textIntroduction;
		[SerializeField] Text textButtonRequest;
		[SerializeField] ToggleDisableButton tdbRequest;
		[SerializeField] GuildMembersListGenerator memberListGenerator;
		[SerializeField] GuildMembersListGenerator otherMemberListGenerator;
		[SerializeField] GameObject guildBattleButton;
		[SerializeField] GameObject guildBattleOutbreaking;
		[SerializeField] GameObject guildBattleCanOutbreak;

		#endregion

		#region member variables
		
		private GuildData data;
		private Guild     guild;

		/// <summary>
		/// Decides which of the two layouts Initilize builds and whether the information buttons
		/// may be shown.
		/// </summary>
		private GuildMain.State state = GuildMain.State.INFORMATION;
		/// <summary>
		/// Starts empty and is replaced only on the member path. It feeds the topic line and the
		/// activity popup.
		/// </summary>
		private List<Guild.ActivityLog> activityLogs = new List<Guild.ActivityLog>();

		/// <summary>
		/// Set only at the end of InitializeForMember. It guards OnEnable and OnDisable, and it
		/// keeps the member list events from being subscribed twice.
		/// </summary>
		private bool initialized;

		#endregion member variables
		

		#region MoBehaviour Methods

		private void OnEnable()
		{
			if (!this.initialized) {
				return;
			}

			// Restores the buttons that OnDisable hid. Management appears only for a master or sub
			// master, and only in the information state.
			this.goButtonInformation.SetActive(this.state == GuildMain.State.INFORMATION);
			this.goButtonManagement.SetActive((this.guild.playerRole == GuildConst.ROLE.MASTER ||
			                                   this.guild.playerRole == GuildConst.ROLE.SUB_MASTER) && this.state == GuildMain.State.INFORMATION);
		}

		private void OnDisable()
		{
			if (!this.initialized) {
				return;
			}

			if (this.goButtonInformation != null) {
				this.goButtonInformation.SetActive(false);
			}
			if (this.goButtonManagement != null) {
				this.goButtonManagement.SetActive(false);
			}
		}

		#endregion MoBehaviour Methods
		

		#region public methods
		
		/// <summary>
		/// Callers must pass data for the guild to show; the player's own Guild is always fetched
		/// from GameManager for role and log checks.
		/// </summary>
		public void Initilize(GuildData _data, GuildMain.State _state)
		{
			this.data = _data;
			this.state = _state;
			this.guild = GameManager.GetGuild();

			// Every section starts hidden, and the chosen branch turns on only its own header and
			// contents.
			this.goHeaderMember.SetActive(false);
			this.goContentsMember.SetActive(false);
			this.goHeaderOther.SetActive(false);
			this.goContentsOther.SetActive(false);
			this.goButtonInformation.SetActive(false);
			this.goButtonManagement.SetActive(false);
			textGuildName.text = this.data.name;
			this.textGuildLevel.text = string.Format(I18n.Instance.t("guild_level_with_num"), this.data.level);
			string battleRanking = string.Empty;
			// A ranking of zero or below counts as unranked and is shown as "-" in the place
			// format.
			if (this.data.guildBattleRanking <= 0) {
				battleRanking = string.Format(I18n.Instance.t("place"), "-");
			} else {
				battleRanking = string.Format(I18n.Instance.t("place"), this.data.guildBattleRanking);
			}

			string guildRanking = string.Empty;
			// While rankings are being aggregated, a message replaces the placement; otherwise a
			// ranking of 0 is shown as "-".
			if (this.data.isAggregatingBestRanking) {
				guildRanking = I18n.Instance.t("aggregating_ranking", "guild");
			} else {
				if (this.data.ranking == 0) {
					guildRanking = string.Format(I18n.Instance.t("place"), "-");
				} else {
					guildRanking = string.Format(I18n.Instance.t("place"), this.data.ranking);
				}
			}

			this.textGuildBattleRanking.text = this.data.guildBattleRankString + "  " + battleRanking;
			// Uses Replace on "{0}" rather than string.Format. "#,0" groups thousands, so 12345
			// becomes "12,345" under a culture that uses commas.
			this.textGuildBattleRankPoint.text = I18n.Instance.t("point_string_format").Replace("{0}", this.data.guildBattleRankPoint.ToString("#,0"));
			this.textGuildRanking.text = guildRanking;

			// Cleared so the other-guild view shows no topic; the member path puts the first log
			// entry here.
			this.textTopics.text = string.Empty;
			// Syncs the sort arrows and label with the member list generator before any list is
			// built.
			this.SetCurrentOrderText();

			// Destroy is deferred to the end of the frame, so the loop removes old emblems while
			// the new icon is attached safely afterwards.
			foreach (Transform child in this.trnEmblem) {
				UnityEngine.Object.Destroy (child.gameObject);
			}

			GuildIcon icon = GuildHelper.CreateIcon(this.data);
			// false keeps the icon's local transform instead of its world position under the new
			// parent.
			icon.transform.SetParent(this.trnEmblem, false);

			// Any other state leaves both sections hidden.
			if (this.state == GuildMain.State.INFORMATION) {

				this.activityLogs = this.guild.playerGuild.activityLogs;
				this.InitializeForMember();

			} else if (this.state == GuildMain.State.OTHER_INFORMATION) {

				this.InitializeForOther();
			}

			// hide some parameters
			this.textChat.transform.parent.gameObject.SetActive(false);
			this.textPlayPeak.transform.parent.gameObject.SetActive(false);
			this.textTerrain.transform.parent.gameObject.SetActive(false);
			this.textLocaleId.transform.parent.gameObject.SetActive(false);

			// active name list covered text
			this.textChat.transform.parent.gameObject.SetActive(true);
			this.textPlayPeak.transform.parent.gameObject.SetActive(true);
		}

		private void InitializeForMember()
		{
			this.goHeaderMember.SetActive(true);
			this.goContentsMember.SetActive(true);

			this.textStrategy.text = this.data.strategy;

			// The refresh action of the role popup runs this method again, so the guard stops
			// handlers from piling up.
			if (!this.initialized) {
				this.memberListGenerator.onClickRole += this.OnButtonRole;
				this.memberListGenerator.onClickCheer += this.OnButtonCheer;
			}

			this.textMemberNum.text = this.data.cntMembers + "/" + this.data.maxMembers;
			// Japanese shows a text label beside the member count; other languages show an icon
			// instead.
			if (I18n.Instance.isJapanese) {
				this.labelMemberNum.SetActive(true);
				this.iconMemberNum.SetActive(false);
			} else {
				this.labelMemberNum.SetActive(false);
				this.iconMemberNum.SetActive(true);
			}

			this.memberListGenerator.Initialize(this.data.GetMembers());
			this.memberListGenerator.Sort();
			this.memberListGenerator.Generate();

			// The first log entry becomes the topic line; with no logs the text stays empty.
			if (this.activityLogs.Count > 0) {
				this.textTopics.text = this.activityLogs[0].message;
			}

			this.goButtonInformation.SetActive(true);
			this.goButtonManagement.SetActive((this.guild.playerRole == GuildConst.ROLE.MASTER ||
			                                 this.guild.playerRole == GuildConst.ROLE.SUB_MASTER));

			// The badge shows only for a master or sub master while enrollNum is above zero; every
			// other role hides it.
			if(this.goGuildNotifyBadge != null) {
				bool enableForBadge = false;
				switch(this.guild.playerRole) {
				case GuildConst.ROLE.MASTER:
				case GuildConst.ROLE.SUB_MASTER:
					enableForBadge = (0 < this.guild.enrollNum);
					break;
				}
				this.goGuildNotifyBadge.SetActive(enableForBadge);
			}

			// The default case hides both indicators but leaves the battle button as it is, while
			// Close hides the button as well.
			switch(this.main.guildBattleState) {
			default:
				this.guildBattleOutbreaking.SetActive(false);
				this.guildBattleCanOutbreak.SetActive(false);
				break;

			case GuildBattleConst.BattleState.Close:
				this.guildBattleButton.SetActive(false);
				this.guildBattleOutbreaking.SetActive(false);
				this.guildBattleCanOutbreak.SetActive(false);
				break;

			case GuildBattleConst.BattleState.Open:
				this.guildBattleOutbreaking.SetActive(true);
				this.guildBattleCanOutbreak.SetActive(false);
				break;

			case GuildBattleConst.BattleState.Ready:
				this.guildBattleOutbreaking.SetActive(false);

				if(this.guild.playerRole == GuildConst.ROLE.MASTER ||
				   this.guild.playerRole == GuildConst.ROLE.SUB_MASTER) {
					// Leaders see the start indicator only once the waiting time has reached zero
					// or less.
					if(this.main.guildBattleStartWaitingTime <= 0) {
						this.guildBattleCanOutbreak.SetActive(true);
					} else {
						this.guildBattleCanOutbreak.SetActive(false);
					}
				} else {
					this.guildBattleCanOutbreak.SetActive(false);
				}
				break;
			}

			this.initialized = true;
		}

		private void InitializeForOther()
		{
			this.goHeaderOther.SetActive(true);
			this.goContentsOther.SetActive(true);

			this.otherMemberListGenerator.Initialize(this.data.GetMembers());
			this.otherMemberListGenerator.Sort(GuildMembersListGenerator.OrderField.LOGIN_AT, GuildMembersListGenerator.Order.ASC);
			this.otherMemberListGenerator.Generate();

			this.textOtherMemberNum.text = this.data.cntMembers + "/" + this.data.maxMembers;
			// Keys are built from the config values padded to two digits, so cfgActivity 3 looks
			// up "guild_activity_03".
			this.textActivity.text = I18n.Instance.t(string.Format("guild_activity_{0:D2}",    (int)this.data.cfgActivity), "guild");
			this.textPlayPeak.text = I18n.Instance.t(string.Format("guild_play_peak_{0:D2}",    (int)this.data.cfgPlayPeak), "guild");
			this.textChat.text = I18n.Instance.t(string.Format("guild_chat_{0:D2}",             (int)this.data.cfgChat), "guild");
			this.textJoinRule.text = I18n.Instance.t(string.Format("guild_join_rule_{0:D2}",    (int)this.data.cfgJoinRule), "guild");
			this.textTerrain.text = I18n.Instance.t(string.Format("terrain_region_{0:D2}", (int)this.data.cfgTerrain), "guild");
			this.textLocaleId.text = I18n.Instance.GetTextFromLocaleId(this.data.cfgLocaleId);
			this.textIntroduction.text = this.data.intro;
			// The button offers cancel when a request exists, and the toggle is active only while
			// none has been sent.
			this.textButtonRequest.text = I18n.Instance.t(this.data.hasEnrolled ? "request_cancel" : "request", "guild");
			this.tdbRequest.SetActive(!this.data.hasEnrolled);
		}
		
		#endregion public methods
		

		#region button events

		public void OnButtonRanking()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.RANKING);
		}

		public void OnButtonManagement()
		{
			SoundPlayer.Instance.PlayButtonOK();
			main.ShowManage();
		}

		public void OnTopics()
		{
			SoundPlayer.Instance.PlayButtonOK();
			var popup = GuildActivityPopup.Show(850, 600);
			popup.SetContents(this.activityLogs);
			popup.transform.SetParent(this.transform.parent, false);
		}

		public void OnButtonInformation()
		{
			SoundPlayer.Instance.PlayButtonOK();
			main.ShowDetail();
		}

		public void OnButtonRequest()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// hasEnrolled chooses between join and cancel. The view changes only through the
			// SetHasEnrolled callback passed to GuildMain.
			if (!this.data.hasEnrolled) {
				// request
				this.main.JoinRequest(this.data, () => SetHasEnrolled(true));
			} else {
				// cancel
				this.main.CancelJoinRequest(this.data, () => SetHasEnrolled(false), true);
			}

		}


		/// <summary>
		/// Keeps the data object, the search list row and this button in agreement after a request
		/// or cancel.
		/// </summary>
		public void SetHasEnrolled(bool _hasEnrolled)
		{
			this.data.SetHasEnrolled(_hasEnrolled);
			this.search.SetHasEnrollForView(this.data, _hasEnrolled);

			this.textButtonRequest.text = I18n.Instance.t(this.data.hasEnrolled ? "request_cancel" : "request", "guild");
			this.tdbRequest.SetActive(!this.data.hasEnrolled);

		}

		public void OnButtonSort()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.memberListGenerator.ShowSortPopup(this.main.transform, this.textSort);
		}

		public void PressChangeAsc()
		{
			// Re-sorts the member list ascending and shows only the matching arrow.
			this.memberListGenerator.SortAsc();
			this.goSortAsc.gameObject.SetActive(true);
			this.goSortDesc.gameObject.SetActive(false);
		}

		public void PressChangeDesc()
		{
			this.memberListGenerator.SortDesc();
			this.goSortAsc.gameObject.SetActive(false);
			this.goSortDesc.gameObject.SetActive(true);
		}

		public void OnButtonRole(GuildMember _member)
		{
			SoundPlayer.Instance.PlayButtonOK();
			var popup = GuildRolePopup.Show();
			popup.SetContents(_member, this.main.transform);
			// After a role change, data is rebound to the player's guild and the member layout is
			// rebuilt.
			popup.AddRefreshAction(() => {
				this.data = guild.playerGuild;
				this.activityLogs = guild.playerGuild.activityLogs;
				this.InitializeForMember();
			});

			// データの再取得
			popup.SetInitializeGuildAction(() => {
				this.main.Initialize();
			});

			popup.transform.SetParent(transform.parent, false);
		}

		public void OnButtonCheer(GuildMemberUIView _view)
		{
			// Three local checks run before any server call: already cheered, stamina at its
			// limit, and this period's cheer count used up.
			if (_view.data.isAlreadyCheered) {
				MessageBox.Show(I18n.Instance.t("message_already_cheered", "guild"));
				return;
			}

			if (GameManager.GetPlayer().stamina >= GameManager.Instance.master.CommonMaster.Data.STAMINA_LIMIT) {
				MessageBox.Show(I18n.Instance.t("alert_cannot_cheer_whith_stamina_max", "guild"));
				return;
			}

			// Example: with cheerMaxCount 3 and three members already cheered, the message shows
			// the reset time as HH:mm.
			if (this.guild.playerGuild.cheerMaxCount <= this.guild.playerGuild.cheerSendMembers.Count) {
				MessageBox.Show(string.Format(I18n.Instance.t("message_cannot_cheer_with_time", "guild"), this.guild.playerGuild.cheerResetAt.ToString("HH:mm")));
				return;
			}

			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(CheerCoroutine(_view));
		}

		/// <summary>
		/// Shows loading and waits each frame until guild.waiting clears. On success it refreshes
		/// the guild data before the popup, so the remaining count (max minus sent) includes this
		/// cheer. States other than the three listed show no message. The member list is updated
		/// and loading hidden whatever the outcome.
		/// </summary>
		private System.Collections.IEnumerator CheerCoroutine(GuildMemberUIView _view)
		{
			LoadingManager.Instance.ShowLoading(1);
			this.guild.Cheer(_view.data.playerId);
			while (this.guild.waiting) yield return null;

			switch (this.guild.state) {
			case StateConst.STATE_OK:
				this.guild.UpdateData();
				while (this.guild.waiting) yield return null;
				var popup = MessageCheerPopup.Show(650, 350);
				popup.SetContents(_view.data.name, this.guild.playerGuild.cheerMaxCount - this.guild.playerGuild.cheerSendMembers.Count, this.guild.playerGuild.cheerRewardStamina);
				popup.transform.SetParent(this.transform.parent, false);
				break;

			case StateConst.STATE_GUILD_MAX_CHEER:
				MessageBox.Show(string.Format(I18n.Instance.t("message_cannot_cheer_with_time", "guild"), this.guild.playerGuild.cheerResetAt.ToString("HH:mm")));
				break;

			case StateConst.STATE_GUILD_ALREAY_CHEER:
				MessageBox.Show(I18n.Instance.t("message_already_cheered", "guild"));
				break;
			}

			this.memberListGenerator.UpdateData(this.guild.playerGuild.GetMembers());
			LoadingManager.Instance.HideLoading();
		}
		#endregion button events

		/// <summary>
		/// Syncs the arrows and label with the generator's current order; an unlisted field leaves
		/// the label empty.
		/// </summary>
		private void SetCurrentOrderText()
		{
			bool isAsc = memberListGenerator.order == GuildMembersListGenerator.Order.ASC;
			this.goSortAsc.SetActive(isAsc);
			this.goSortDesc.SetActive(!isAsc);
			string str = string.Empty;
			switch(memberListGenerator.orderField)
			{
			case GuildMembersListGenerator.OrderField.TOTAL_POWER:
				str = I18n.Instance.t("total_power");
				break;
			case GuildMembersListGenerator.OrderField.ROLE:
				str = I18n.Instance.t("role");
				break;
			case GuildMembersListGenerator.OrderField.TODAY_EXP:
				str = I18n.Instance.t("todays_exp");
				break;
			case GuildMembersListGenerator.OrderField.LOGIN_AT:
				str = I18n.Instance.t("order_login");
				break;
			}
			textSort.text = str;
		}
	}
}
