/*
 * Runs the guild scene. On wake it reads the scene-open data for a guild ID or an invite guild ID,
 * then waits for base readiness and the "error" text set. It then loads the player's guild and
 * pending join requests through the shared Guild object and shows the player's own guild page,
 * another guild's page or a recommendation. Every screen change goes through Display, which turns
 * on one panel and keeps a most-recent-first history that PressBackButton walks. The join,
 * cancel-request and leave flows chain confirmation popups to coroutines; each coroutine starts a
 * call on the shared Guild, polls its waiting flag every frame and then branches on its state
 * code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルドメイン
	/// </summary>
	public class GuildMain : SceneMainBase
	{
		/// <summary>
		/// 遷移先ステート
		/// </summary>
		public enum State : int
		{
			/// <summary>
			/// Display has no case for NONE, so showing it hides every panel; it is used only
			/// behind the disbanded-guild message.
			/// </summary>
			NONE = 0,
			INFORMATION,
			OTHER_INFORMATION,
			RECOMMEND,
			GENERATE,
			SEARCH,
			/// <summary>
			/// No method in this class passes SEARCH_RECOMMEND to Display; Display and
			/// PressBackButton handle it the same way as SEARCH.
			/// </summary>
			SEARCH_RECOMMEND,
			DETAIL,
			MANAGE,
		}

		/// <summary>
		/// The panel roots from goInformation to goManage are all hidden by Display, which then
		/// re-enables the one for the new state.
		/// </summary>
		[SerializeField]
		private GameObject goInformation = null;
		[SerializeField]
		private GameObject goRecommend = null;
		[SerializeField]
		private GameObject goGenerate = null;
		[SerializeField]
		private GameObject goDetail = null;
		[SerializeField]
		private GameObject goSearch = null;
		[SerializeField]
		private GameObject goManage = null;
		/// <summary>
		/// The search and shop buttons are toggled by EnableButtons and Display; the help button is
		/// hidden on every Display call.
		/// </summary>
		[SerializeField]
		private GameObject goBtnSearch = null;
		[SerializeField]
		private GameObject goBtnShop = null;
		[SerializeField]
		private GameObject goBtnHelp = null;
		/// <summary>
		/// Referenced only in Dispose, where its sprite is cleared.
		/// </summary>
		[SerializeField]
		private Image background = null;
		/// <summary>
		/// The same information view serves both the player's guild and other guilds; the State
		/// passed to Initilize tells it which one it is showing.
		/// </summary>
		[SerializeField]
		private GuildInformationUIView information = null;
		[SerializeField]
		private GuildRecommendUIView recommend = null;
		[SerializeField]
		private GuildGenerateUIView guildGenerate = null;
		[SerializeField]
		private GuildDetailUIView detail = null;
		[SerializeField]
		private GuildSearchUIView search = null;
		[SerializeField]
		private GuildManageUIView manage = null;
		/// <summary>
		/// Gets a localized sprite from a global sprite sheet when the language is not Japanese.
		/// </summary>
		[SerializeField]
		private Image imageButtonInformation = null;

		/// <summary>
		/// Shared Guild object from GameManager; after each request the coroutines poll its waiting
		/// flag and then read its state code, where 1 is treated as success.
		/// </summary>
		private Guild guild = null;

		/// <summary>
		/// 招待されたギルドID
		/// </summary>
		public int? inviteGuildId { get; private set; } = null;
		/// <summary>
		/// ギルバトの状態
		/// </summary>
		public GuildBattleConst.BattleState guildBattleState { get; private set; }

		/// <summary>
		/// ギルバトの開始待機時間
		/// </summary>
		public int guildBattleStartWaitingTime { get; private set; } = 0;

		/// <summary>
		/// Holds the latest JoinRequestCoroutine so that popup handlers, and the coroutine itself,
		/// can stop it by reference.
		/// </summary>
		private IEnumerator coroutine = null;

		/// <summary>
		/// 検索毎に申請済みチェックAPIを叩かない様にするため、取得済みの申請情報をキャッシュしておく
		/// </summary>
		public List<int> enrollGuildIds = new List<int>();
		/// <summary>
		/// Kept in fetched order, and enrollGuildIds is rebuilt from it in the same order; the
		/// first entry is the one offered for cancellation when the request limit is reached.
		/// </summary>
		public List<GuildData> enrollGuilds = new List<GuildData>();

		/// <summary>
		/// Makes the loading fade-in run only once per component; Initialize does not reset it, so
		/// rebuilding the page later does not fade again.
		/// </summary>
		private bool finishInitializeFade = false;
		/// <summary>
		/// ステート
		/// </summary>
		public State? state = null;
		/// <summary>
		/// 前のステートの履歴
		/// </summary>
		private List<State> prevStates = new List<State>();

		/// <summary>
		/// Name handed to the base class's tutorial handling.
		/// </summary>
		public override string GetTutorialName(){ return "guild"; }

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			int? guildId = null;

			// Any scene data that is not a string-keyed dictionary becomes null through the as
			// cast, and the scene starts with no guild ID.
			Dictionary<string, object> openData = SceneManager.Instance.LoadSceneData(this.SceneId) as Dictionary<string, object>;
			this.inviteGuildId = null;
			if (openData != null)
			{
				// "guildId" wins over "inviteGuildId". Only the invite key sets inviteGuildId,
				// which later lets invite-only guilds be joined and sets the invite flag on the
				// join request.
				if (openData.ContainsKey("guildId"))
				{
					guildId = (int)openData["guildId"].ToInt();
				}
				else if (openData.ContainsKey("inviteGuildId"))
				{
					guildId = (int)openData["inviteGuildId"].ToInt();
					this.inviteGuildId = guildId;
				}
			}
			// The BGM is set right after the coroutine is started, so music begins before any
			// guild data arrives.
			this.Initialize(guildId);
			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.GUILD);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="_guildId">ギルドID(あれば他ギルドの情報を表示)</param>
		public void Initialize(int? _guildId = null)
		{
			// Both caches are emptied before the asynchronous load. The method is called again
			// after a join, a leave or a leader change to rebuild the whole page.
			this.guild = GameManager.GetGuild();
			this.enrollGuildIds = new List<int>();
			this.enrollGuilds = new List<GuildData>();
			base.StartCoroutine(this.InitializeCoroutine(_guildId));
		}

		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="_guildId">ギルドID(あれば他ギルドの情報を表示)</param>
		private IEnumerator InitializeCoroutine(int? _guildId)
		{
			// readyForStart comes from the base class; no request is sent before it turns true.
			while (!readyForStart)
			{
				yield return null;
			}

			if (!I18n.Instance.IsLoaded("error"))
			{
				I18n.Instance.Load("error");
			}

			// プレイヤーに紐づくギルドの情報を取得
			this.guild.Initialize();
			// Guild.Initialize is asynchronous; the coroutine waits a frame at a time until
			// waiting clears.
			while (this.guild.waiting)
			{
				yield return null;
			}

			// 申請済みギルドの情報を取得
			this.GetEnrollGuilds();
			// GetEnrollGuilds uses the same waiting flag, so the enrolled caches are filled before
			// any screen is chosen.
			while (this.guild.waiting)
			{
				yield return null;
			}

			// History and state are reset so that a rebuilt page cannot step back into screens
			// from before the rebuild.
			this.state = null;
			this.prevStates = new List<State>();

			// ボタン画像取得(日本語対応の為)
			if (!I18n.Instance.isJapanese)
			{
				// The sprite swap happens in the asset-bundle callback, which may run after the
				// page is already shown.
				string images_path = "UI/Guild/";
				string images_name = "guild";
				string key_global_path = ResourceManager.DIR_IMAGE_GLOBAL + images_path + images_name;
				if (Singleton<ResourceManager>.Instance.IsExist(key_global_path))
				{
					Singleton<ResourceManager>.Instance.GetAssetBundle(key_global_path, AssetType.SPRITESHEET, false,
							(UnityEngine.Object _object) =>
							{
								this.imageButtonInformation.sprite = Singleton<ResourceManager>.Instance.FetchGlobalSprite(images_path, images_name,"btn_information");
							}
					);
				}
			}

			// Readiness and the error texts are checked again before branching, so the chosen
			// screen has its error strings.
			while (!readyForStart || !I18n.Instance.IsLoaded("error"))
			{
				yield return null;
			}

			// ギルドに所属しているかどうか
			if (this.guild.playerGuild != null)
			{
				// IDパスされていて違うギルドの時は何もしない
				if (!_guildId.HasValue || this.guild.playerGuild.guildId == ((int)_guildId))
				{
					// entry guildbattle information
					{
						// The battle info request decides the battle state stored for other views
						// and whether a finished-battle effect is shown.
						var req = new PKGuildBattleInfo(true);
						req.Send();
						yield return req;

						// 定時メンテ中
						if (req.recivePacket.StateCode == 26 || req.recivePacket.StateCode == 8035) // メンテナンス中
						{
							// For the two codes that the inline comment marks as maintenance, the
							// state is forced to Close and guildBattleStartWaitingTime keeps its
							// earlier value, 0 on first load.
							this.guildBattleState = GuildBattleConst.BattleState.Close;
						}
						else
						{
							this.guildBattleState = (GuildBattleConst.BattleState)req.BattleState;
							this.guildBattleStartWaitingTime = req.StartWaitingTime;
						}
						// The information page is shown before any leader-change popup or battle
						// effect, so these appear over it.
						this.ShowInformation();

						if (this.guild.playerGuild.needChangeMaster)
						{
							// The leader-change popup shows at most once per calendar day. An
							// empty stored value counts as never shown; a stored date of yesterday
							// gives dt < Today and shows the popup, while today's date suppresses
							// it.
							bool isFirstPopup = true;
							var lastDate = EncryptedPlayerPrefs.GetString("change_master_popup_flag", string.Empty);
							if (lastDate != string.Empty)
							{
								var dt = DateTime.Parse(lastDate);
								isFirstPopup = dt < DateTime.Today;
							}
							if (isFirstPopup)
							{
								// Parented to the scene; pressing OK starts the automatic leader
								// change.
								ChangeGuildMasterPopup popup = ChangeGuildMasterPopup.Show(650f, 400f);
								popup.transform.SetParent(this.transform, false);
								popup.SetOnOKAction(() => {
									this.StartCoroutine(this.ChangeMasterCoroutine());
								});
							}
						}

						// ギルドバトル終了ポップアップ
						var endedInfo = req.EndedInfo;
						// A null EndedInfo means there is no finished battle to report, and no
						// effect runs.
						if (endedInfo != null)
						{
							GuildBattleRankChangeEffection rankChangeEffection = null;
							// ランク変化があれば演出表示
							if (endedInfo.beforeRank != endedInfo.rank)
							{
								// The rank effect arrives through a callback, so the loop waits
								// until it exists and can be handed to the victory or defeat
								// effect. When the rank did not change, the effects receive null.
								GuildBattleRankChangeEffection.Show(this.transform, _efRank =>
								{
									rankChangeEffection = _efRank;
									rankChangeEffection.Initialize(endedInfo.rank);
								});
								while (rankChangeEffection == null)
								{
									yield return null;
								}
							}


							// ギルドバトル終了演出
							switch (endedInfo.judge)
							{
								// 勝利演出
								case GuildBattleConst.Judge.WIN:
									{
										// The loop waits only until the effect object is loaded
										// and queued. The end-confirmation request is sent, and
										// the effect played, only when PopupManager runs the
										// queued factory.
										bool vicrotyEffectionLoaded = false;
										GuildBattleVictoryEffection.Show(this.transform, _ef =>
										{
											PopupManager.Instance.AddImmediately(() =>
											{
												var req2 = new PKGuildBattleEndedConfirm((int)endedInfo.guildBattleId);
												req2.Send();
												_ef.Play(GameManager.GetGuild().playerGuild, endedInfo.changedRankPoint, endedInfo.rankPoint, rankChangeEffection);
												return _ef.gameObject;															
											});

											vicrotyEffectionLoaded = true;
										});
										while (!vicrotyEffectionLoaded)
										{
											yield return null;
										}
										break;
									} // WIN
								// 敗北時演出
								case GuildBattleConst.Judge.FAILED:
								// リタイア演出
								case GuildBattleConst.Judge.RETIRE:
								// 時間切れ演出
								case GuildBattleConst.Judge.TIMEOUT:
									{
										// Defeat, retire and timeout share one effect, and the
										// bool argument marks retire. Judge values outside these
										// cases show no effect.
										bool failedEffectionLoaded = false;
										GuildBattleFailedEffection.Show(this.transform, _ef =>
										{
											PopupManager.Instance.AddImmediately(() =>
											{
												var req2 = new PKGuildBattleEndedConfirm((int)endedInfo.guildBattleId);
												req2.Send();
												_ef.Play(GameManager.GetGuild().playerGuild, endedInfo.changedRankPoint, endedInfo.rankPoint, endedInfo.judge == GuildBattleConst.Judge.RETIRE, rankChangeEffection);
												return _ef.gameObject;
											});

											failedEffectionLoaded = true;
										});
										while (!failedEffectionLoaded)
										{
											yield return null;
										}
										break;
									}
							}
						}
					}

					// Ends the coroutine so the other-guild and recommendation fallbacks below are
					// not reached.
					yield break;
				}
			}

			// Reached with no guild, or with an ID for a different guild. For example, a member of
			// guild 5 opened with guildId 8 sees guild 8's page.
			if (_guildId.HasValue)
			{
				this.ShowOtherInformation((int)_guildId);
			}
			else
			{
				// With no guild and no ID, the recommendation screen is shown.
				this.ShowRecommend();
			}
		}
		/// <summary>
		/// リーダーの自動交代 共通処理
		/// </summary>
		private IEnumerator ChangeMasterCoroutine()
		{
			// The first member holding the MASTER role is passed to ChangeMaster.
			LoadingManager.Instance.ShowLoading(1);
			this.guild.ChangeMaster(this.guild.playerGuild.GetRoleMembers(GuildConst.ROLE.MASTER)[0].playerId);
			while(this.guild.waiting)
			{
				yield return null;
			}
			// The state code of the change call is kept. If the code after reloading equals it,
			// the "changed to you" message shows; otherwise the "changed to other" message shows.
			int resultState = this.guild.state;
			this.guild.Initialize();
			while (this.guild.waiting)
			{
				yield return null;
			}
			// Restarts the full page load, which also resets the history, while the result popup
			// is shown.
			this.Initialize();
			RecommendPopup popup = RecommendPopup.Show(600f, 350f);
			popup.SetContents(this.guild.state == resultState ? RecommendPopup.Type.GUILD_CHANGE_MASTER_TO_YOU : RecommendPopup.Type.GUILD_CHANGE_MASTER_TO_OTHER);
			popup.SetTransformParent(this.transform);
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// 申請済みのギルドを取得する
		/// </summary>
		public void GetEnrollGuilds()
		{
			// Asynchronous; callers poll guild.waiting. The callback replaces both caches
			// together, so the ID list always matches enrollGuilds entry for entry.
			this.guild.GetEnrollGuilds(_datas =>
			{
				this.enrollGuilds = _datas;
				this.enrollGuildIds = new List<int>();
				for(int i = 0; i < this.enrollGuilds.Count; i++)
				{
					GuildData data = this.enrollGuilds[i];
					this.enrollGuildIds.Add(data.guildId);
				}
			});
		}

		/// <summary>
		/// Informationの表示
		/// </summary>
		/// <param name="_back">戻る処理かどうか</param>
		public void ShowInformation(bool _back = false)
		{
			// Display runs first so the history records the earlier screen before the view is
			// filled.
			this.Display(State.INFORMATION, _back);
			this.information.Initilize(this.guild.playerGuild, State.INFORMATION);
			if (!this.finishInitializeFade)
			{
				LoadingManager.Instance.FadeIn(0.2f, false);
				this.finishInitializeFade = true;
			}
		}

		/// <summary>
		/// 別ギルドのInformationの表示
		/// </summary>
		/// <param name="_guildId">表示するギルドのID</param>
		public void ShowOtherInformation(int _guildId)
		{
			// The loading indicator is hidden in the callback, except on the very first page,
			// where the fade-in runs instead of HideLoading.
			LoadingManager.Instance.ShowLoading(1);
			this.guild.GetGuildData(_guildId, _data =>
			{
				// The guild cannot be shown when no data arrives or the state code is 1927; the
				// player then gets the disbanded message and is sent to the home scene.
				if (_data == null
					||  this.guild.state == 1927)
				{
					// NONE hides every panel behind the message box.
					this.Display(State.NONE);
					MessageBox.Show(I18n.Instance.t("message_broke_up_this_guild", "guild"), string.Empty, (_sender, _result) =>
					{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
					});
				}
				else
				{
					// 申請済み一覧に該当ギルドが存在してたら申請済みフラグを立てておく
					if (this.enrollGuildIds.Count > 0
						&& this.enrollGuildIds.Contains(_data.guildId))
					{
						// Sets the enrolled flag from the cached IDs, so no further check call is
						// needed for this guild.
						_data.SetHasEnrolled(true);
					}
					this.Display(State.OTHER_INFORMATION);
					this.information.Initilize(_data, State.OTHER_INFORMATION);
				}

				if (!this.finishInitializeFade)
				{
					LoadingManager.Instance.FadeIn(0.2f, false);
					this.finishInitializeFade = true;
				}
				else
				{
					LoadingManager.Instance.HideLoading();
				}
			});
		}

		/// <summary>
		/// RecommendのMessageのみ表示
		/// </summary>
		/// <param name="_back">戻る処理かどうか</param>
		private void ShowRecommend(bool _back = false)
		{
			// The loading indicator is shown only when going back; on first entry the fade-in
			// covers the wait.
			if(_back)
			{
				LoadingManager.Instance.ShowLoading(1);
			}
			this.guild.GetRecommend(_datas =>
			{
				// The screen switches only once data arrives. RECOMMEND always clears the history,
				// so _back has no effect on it.
				this.Display(State.RECOMMEND, _back);
				// Only the first recommended guild is shown, or null when the list is empty.
				this.recommend.Initialize(_datas.Count > 0 ? _datas[0] : null);
				if (!this.finishInitializeFade)
				{
					LoadingManager.Instance.FadeIn(0.2f, false);
					this.finishInitializeFade = true;
				}
				if(_back)
				{
					LoadingManager.Instance.HideLoading();
				}
			});
		}

		/// <summary>
		/// Generate表示
		/// </summary>
		public void ShowGenerate()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// ShowGenerate, ShowDetail, ShowManage and ShowSearch follow one pattern: play the
			// click sound, push the history with Display, then initialize that panel.
			this.Display(State.GENERATE);
			this.guildGenerate.Initialize();
		}

		/// <summary>
		/// Detailの表示
		/// </summary>
		public void ShowDetail()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.Display(State.DETAIL);
			this.detail.Initialize(this.guild.playerGuild);
		}
		
		/// <summary>
		/// 管理の一覧
		/// </summary>
		public void ShowManage()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.Display(State.MANAGE);
			this.manage.Initialize(this.guild.playerGuild, true);
		}
		
		/// <summary>
		/// 検索一覧の表示
		/// </summary>
		public void ShowSearch()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.Display(State.SEARCH);
			this.search.Initialize();
		}

		/// <summary>
		/// 参加リクエストの共通処理
		/// </summary>
		/// <param name="_data">参加するギルドのデータ</param>
		/// <param name="_callback">Callback</param>
		public void JoinRequest(GuildData _data, UnityAction _callback = null)
		{
			// Asks for confirmation first; OK runs CheckJoinRequest, which other flows also call
			// again after a leave or a cancel.
			RecommendPopup popup = RecommendPopup.Show(600f, 350f);
			popup.SetContents(RecommendPopup.Type.GUILD_JOIN_REQUEST);
			popup.SetTransformParent(this.transform);
			popup.SetOnOKAction(() =>
			{
				this.CheckJoinRequest(_data, _callback);
			});
		}

		/// <summary>
		/// 参加リクエストの共通処理
		/// </summary>
		/// <param name="_data">参加するギルドのデータ</param>
		/// <param name="_callback">Callback</param>
		public void CheckJoinRequest(GuildData _data, UnityAction _callback = null)
		{
			RecommendPopup popup = null;
			// 募集が招待制の場合には、招待からでないと参加できない
			if (_data.cfgJoinRule == GuildConst.JOIN_RULE.INVITE)
			{
				// An invite-only guild can be joined only when the scene was opened with an invite
				// guild ID; otherwise an explanation shows and nothing is sent.
				if (!this.inviteGuildId.HasValue)
				{
					// 招待制ギルドメッセージ
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.GUILD_INVITE_ONLY);
					popup.SetTransformParent(this.transform);
					return;
				}
			}

			// ギルド所属時団長の場合には参加不可
			if (GameManager.GetGuild().playerRole == GuildConst.ROLE.MASTER)
			{
				// The leader check runs before the membership check, so a guild leader gets the
				// cannot-join message and not the leave offer.
				popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GUILD_CANNOT_JOIN_WITH_MASTER);
				popup.SetTransformParent(this.transform);
				return;
			}

			// 所属している場合
			if (GameManager.GetGuild().playerGuild != null)
			{
				// ギルドを脱退して参加申請
				popup = RecommendPopup.Show(600f, 350f);
				// Two confirmations are needed. LeaveGuild is then given a callback, which skips
				// its own popup, and the check runs again with the player no longer in a guild.
				popup.SetContents(RecommendPopup.Type.GUILD_CONFIRM_JOIN_REQUEST_WITH_LEFT);
				popup.SetTransformParent(this.transform);
				popup.SetOnOKAction(() =>
				{
					RecommendPopup popupMulti = RecommendPopup.Show(600f, 350f);
					popupMulti.SetContents(RecommendPopup.Type.GUILD_CONFIRM_LEFT_GUILD_AGAIN);
					popupMulti.SetTransformParent(this.transform);
					popupMulti.SetOnOKAction(() =>
					{
						this.LeaveGuild(() =>
						{
							this.CheckJoinRequest(_data, _callback);
						});
					});
				});
				return;
			}

			// 申請済みのギルドが上限の場合
			// 募集が招待制・非招待制にかかわらず、限界数のリクエストが上がっている場合は１つキャンセル
			if (this.enrollGuildIds.Count >= GameManager.Instance.master.CommonMaster.Data.GUILD_JOIN_REQUEST_MAX)
			{
				// At the limit the first cached request is offered for cancellation; after it is
				// cancelled the check runs again. With a limit of 3 and 3 cached requests,
				// enrollGuilds[0] is offered.
				this.JoinRequestWithCancelJoinRequest(_data, _callback, this.enrollGuilds[0]);
				return;
			}

			// 所属せず、他申請状態の場合
			// 非招待制の場合
			if (_data.cfgJoinRule == GuildConst.JOIN_RULE.AUTO && this.enrollGuildIds.Count > 0)
			{
				// リクエストを取り消して新たなリクエストをするかどうか
				popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GUILD_CONFIRM_JOIN_GUILD_WITH_CANCEL);
				popup.SetTransformParent(this.transform);
				popup.SetOnOKAction(() =>
				{
					// Stored in coroutine so later handlers can stop this run.
					this.coroutine = this.JoinRequestCoroutine(_data, _callback);
					base.StartCoroutine(this.coroutine);
				});
			}
			// 完全に新規の時
			else
			{
				this.coroutine = this.JoinRequestCoroutine(_data, _callback);
				base.StartCoroutine(this.coroutine);
			}
		}

		/// <summary>
		/// 参加リクエストのコルーチン
		/// </summary>
		/// <param name="_data">参加するギルドのデータ</param>
		/// <param name="_callback">Callback</param>
		private IEnumerator JoinRequestCoroutine(GuildData _data, UnityAction _callback)
		{
			RecommendPopup popup = null;
			LoadingManager.Instance.ShowLoading(1);
			// The second argument is 1 only when the invite guild ID equals the target guild,
			// otherwise 0.
			this.guild.JoinRequest(_data.guildId, this.inviteGuildId.HasValue && this.inviteGuildId.Value == _data.guildId ? 1 : 0);

			while (this.guild.waiting)
			{
				yield return null;
			}

			// 処理成功
			if (this.guild.state == 1)
			{
				// AUTO and INVITE joins are reported as joined, while APPROVE joins are reported
				// as requested.
				switch (_data.cfgJoinRule)
				{
					// 非招待制の場合
					case GuildConst.JOIN_RULE.AUTO:
					// 招待制の場合
					case GuildConst.JOIN_RULE.INVITE:
						// 参加メッセージ
						popup = RecommendPopup.Show(600f, 350f);
						popup.SetContents(RecommendPopup.Type.GUILD_JOINED, new Dictionary<string, object>() { { "guild_name", _data.name } });
						popup.SetTransformParent(this.transform);
						break;

					// 承認制の場合
					case GuildConst.JOIN_RULE.APPROVE:
						popup = RecommendPopup.Show(600f, 350f);
						popup.SetContents(RecommendPopup.Type.GUILD_JOIN_REQUESTED, new Dictionary<string, object>() { { "guild_name", _data.name } });
						popup.SetTransformParent(this.transform);
						break;
				}
				// 申請中リストを再取得
				this.GetEnrollGuilds();
				// The caches are refreshed before the callback, so the callback sees the new
				// pending list.
				while (this.guild.waiting)
				{
					yield return null;
				}

				// コールバック内でギルド情報を取得する為、必ずコールバック呼び出すのは後にしておく
				if (_callback != null)
				{
					_callback();
				}

				switch (_data.cfgJoinRule)
				{
					// 非招待制の場合
					case GuildConst.JOIN_RULE.AUTO:
					// 招待制の場合
					case GuildConst.JOIN_RULE.INVITE:
						// ギルドページに移動
						base.StopCoroutine(this.coroutine);
						// After an AUTO or INVITE join the page is rebuilt as the player's own
						// guild; an APPROVE request stays on the current screen.
						this.Initialize();
						break;
				}
			}
			else
			{
				switch (this.guild.state)
				{
					// 上限に達していて参加できない
					case 1903:
					// 1903 and 1904 share the message the inline comment gives for a full guild.
					case 1904:
						{
							popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.GUILD_CANNOT_JOIN_WITH_MAX);
							popup.SetTransformParent(this.transform);
							break;
						}
					// 無所属で申請上限に到達済みの時は上限の時と同様に一旦キャンセル処理を表示
					case 1907:
						{
							// With an empty cache, code 1907 shows nothing.
							if (this.enrollGuilds.Count > 0)
							{
								this.JoinRequestWithCancelJoinRequest(_data, _callback, this.enrollGuilds[0]);
							}
							break;
						}

					case 1901: // 既に所属している
						{
							popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.GUILD_CONFIRM_JOIN_REQUEST_WITH_LEFT);
							popup.SetTransformParent(this.transform);
							popup.SetOnOKAction(() =>
							{
								RecommendPopup popup2 = RecommendPopup.Show(600f, 350f);
								popup2.SetContents(RecommendPopup.Type.GUILD_CONFIRM_LEFT_GUILD_AGAIN);
								popup2.SetTransformParent(this.transform);
								popup2.SetOnOKAction(() =>
								{
									// The stored run is stopped before leaving; the check then
									// runs again once the leave succeeds.
									base.StopCoroutine(this.coroutine);
									this.LeaveGuild(() =>
									{
										this.CheckJoinRequest(_data, _callback);
									});
								});
							});
							break;
						}
					default:
						{
							// Any code not listed reloads the current scene.
							SceneManager.Instance.LoadScene(SceneManager.Instance.CurrentScene);
							break;
						}
				}
			}
			// Reached on every branch, so the loading indicator from the start of the coroutine is
			// hidden.
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// 申請中取消しの共通処理
		/// </summary>
		/// <param name="_data">取り消すギルドのデータ</param>
		/// <param name="_callback">Callback</param>
		public void CancelJoinRequest(GuildData _data, UnityAction _callback = null, bool _confirm = true)
		{
			// The limit flow passes _confirm as false, because its own popup has already asked the
			// player.
			if (_confirm)
			{
				RecommendPopup popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GUILD_CANCEL_JOIN_REQUEST);
				popup.SetTransformParent(this.transform);
				popup.SetOnOKAction(() =>
				{
					this.StartCoroutine(this.CancelJoinRequestCoroutine(_data, _callback));
				});
			}
			else
			{
				this.StartCoroutine(this.CancelJoinRequestCoroutine(_data, _callback));
			}
		}

		/// <summary>
		/// 申請中取消しのコルーチン
		/// </summary>
		/// <param name="_data">取り消すギルドのデータ</param>
		/// <param name="_callback">Callback</param>
		private IEnumerator CancelJoinRequestCoroutine(GuildData _data, UnityAction _callback)
		{
			LoadingManager.Instance.ShowLoading(1);
			// Cancels by guild ID through the shared Guild, and the result is read from its state
			// afterwards.
			this.guild.CancelEnrollWithGuildId(_data.guildId);

			while (this.guild.waiting)
			{
				yield return null;
			}

			// 処理成功
			if (this.guild.state == 1)
			{
				// 申請済みフラグをOffにしておく
				this.search.SetHasEnrollForView(_data, false);

				// 申請リストを再取得
				this.GetEnrollGuilds();
				// The caches are refreshed before the callback, so a following CheckJoinRequest
				// counts one request fewer. For example, 3 at a limit of 3 becomes 2 and passes
				// the limit check.
				while (this.guild.waiting)
				{
					yield return null;
				}

				if (_callback != null)
				{
					_callback();
				}
			}
			// On failure the callback is skipped and only the loading indicator is hidden.
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// ギルド脱退の共通処理
		/// </summary>
		/// <param name="_callback">Callback</param>
		public void LeaveGuild(Action _callback = null)
		{
			// A null callback means a leave the player started here, so a confirmation is shown.
			// With a callback the leave runs at once, since the caller's popups have already
			// confirmed it.
			if (_callback == null)
			{
				RecommendPopup popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GUILD_LEFT);
				popup.SetTransformParent(this.transform);
				popup.SetOnOKAction(() =>
				{
					this.StartCoroutine(this.LeaveGuildCoroutine(_callback));
				});
			}
			else
			{
				this.StartCoroutine(this.LeaveGuildCoroutine(_callback));
			}
		}

		/// <summary>
		/// ギルド脱退のコルーチン
		/// </summary>
		private IEnumerator LeaveGuildCoroutine(Action _callback)
		{
			LoadingManager.Instance.ShowLoading(1);
			this.guild.LeaveGuild();
			while (this.guild.waiting)
			{
				yield return null;
			}
			// 処理成功
			if (this.guild.state == 1)
			{
				// コールバックがない場合
				if (_callback == null)
				{
					// A plain leave shows the done popup and rebuilds the page, which now takes
					// the no-guild path.
					RecommendPopup popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.GUILD_LEFT_DONE);
					popup.SetTransformParent(this.transform);
					this.Initialize();
				}
				// コールバックをする場合
				else
				{
					// A chained leave hands control back to the caller instead, for example to
					// re-run the join check. On failure neither happens.
					_callback();
				}
			}
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// 上限に達したのでリクエストをキャンセルするかどうか
		/// </summary>
		/// <param name="_callback">Callback</param>
		/// <param name="_cancelGuildData">キャンセルするギルドのデータ</param>
		private void JoinRequestWithCancelJoinRequest(GuildData _joinGuildData, UnityAction _callback, GuildData _cancelGuildData)
		{
			// The popup names the guild whose request will be cancelled.
			RecommendPopup popup = RecommendPopup.Show(600f, 350f);
			popup.SetContents(RecommendPopup.Type.GUILD_CONFIRM_JOIN_REQUEST_WITH_CANCEL, new Dictionary<string, object>() { { "guild_name", _cancelGuildData.name } });
			popup.SetTransformParent(this.transform);
			popup.SetOnOKAction(() =>
			{
				// Cancel処理、その後Join処理の順番で行う
				base.StopCoroutine(this.coroutine);
				// The cancel runs without a second confirmation, and the join check runs again
				// only if the cancel succeeds.
				this.CancelJoinRequest(_cancelGuildData, () =>
				{
					this.CheckJoinRequest(_joinGuildData, _callback);
				}, false);
				return;
			});
		}
		/// <summary>
		/// History rules: RECOMMEND clears it; a back move drops the head entry, which is the
		/// screen being returned to; any other move pushes the current state to the front.
		/// INFORMATION, then SEARCH, then OTHER_INFORMATION gives [SEARCH, INFORMATION], and Back
		/// then shows SEARCH with [INFORMATION] left.
		/// </summary>
		private void Display(State _state, bool _back = false)
		{
			if (_state == State.RECOMMEND)
			{
				this.prevStates.Clear();
			}
			else if (_back)
			{
				this.prevStates.RemoveAt(0);
			}
			else if (this.state.HasValue)
			{
				this.prevStates.Insert(0, (State)this.state);
			}
			this.state = _state;

			// All panels are hidden first so that exactly one is turned on by the switch below.
			this.goInformation.SetActive(false);
			this.goRecommend.SetActive(false);
			this.goGenerate.SetActive(false);
			this.goDetail.SetActive(false);
			this.goSearch.SetActive(false);
			this.goManage.SetActive(false);

			// The buttons are reset to visible on every change. DETAIL and MANAGE hide search and
			// shop, and SEARCH hides only its own button.
			this.EnableButtons(true);
			this.goBtnSearch.SetActive(true);
			switch (this.state)
			{
				case State.INFORMATION:
				case State.OTHER_INFORMATION:
					this.goInformation.SetActive(true);
					break;
				case State.RECOMMEND:
					this.goRecommend.SetActive(true);
					break;
				case State.GENERATE:
					this.goGenerate.SetActive(true);
					break;
				case State.DETAIL:
					this.goDetail.SetActive(true);
					this.EnableButtons(false);
					break;
				case State.SEARCH:
				case State.SEARCH_RECOMMEND:
					this.goSearch.SetActive(true);
					this.goBtnSearch.SetActive(false);
					break;
				case State.MANAGE:
					this.goManage.SetActive(true);
					this.EnableButtons(false);
					break;
			}
		}

		/// <summary>
		/// The help button is hidden whatever the argument is.
		/// </summary>
		private void EnableButtons(bool _bool)
		{
			this.goBtnSearch.SetActive(_bool);
			this.goBtnShop.SetActive(_bool);
			this.goBtnHelp.SetActive(false);
		}

		public void PressHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			var popup = InformationPopup.Show(980, 660);
			// Show may return null, and then nothing further happens.
			if (popup == null)
			{
				return;
			}
			popup.LoadRequestHelp("guild");
		}

		public override void PressBackButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();

			// ギルドのmain画面の状態であればトップに戻る
			if (this.prevStates.Count == 0)
			{
				// With an empty history, the base class's back behaviour runs.
				base.PressBackButton();
				return;
			}

			// Only the head of the history is read. INFORMATION and RECOMMEND reload the guild
			// data and then pick the player's page or the recommendation by current membership.
			switch (this.prevStates[0])
			{
				case State.INFORMATION:
				case State.RECOMMEND:
					base.StartCoroutine(this.ReloadInformationCoroutine());
					return;

				case State.OTHER_INFORMATION:
				case State.SEARCH:
				case State.SEARCH_RECOMMEND:
				case State.DETAIL:
					// These screens are shown again with a back move, which drops the history
					// head, without initializing their views again.
					this.Display(this.prevStates[0], true);
					return;
				default:
					// GENERATE, MANAGE and NONE fall through to the base class's back behaviour.
					base.PressBackButton();
					break;
			}
		}

		private IEnumerator ReloadInformationCoroutine()
		{
			LoadingManager.Instance.ShowLoading(1);
			this.guild.Initialize();
			while(this.guild.waiting)
			{
				yield return null;
			}

			// ギルドに所属
			if (this.guild.playerGuild != null)
			{
				// Passing true makes Display drop the history head that PressBackButton just read.
				ShowInformation(true);
			}
			else
			{
				// Called without the back flag, since RECOMMEND clears the history anyway.
				ShowRecommend();
			}
			LoadingManager.Instance.HideLoading();
		}

		public void PressShopButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, 7);
		}

		public void PressGuildBattleButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD_BATTLE);
		}

		public override void Dispose()
		{
			// Clears the two sprites after the base dispose so that these Images no longer hold
			// them.
			base.Dispose();
			if (this.background != null)
			{
				this.background.sprite = null;
			}
			if (this.imageButtonInformation != null)
			{
				this.imageButtonInformation.sprite = null;
			}
		}
	}
}
