using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Scene controller of the event summary: it fetches the summary of the event given in the
	/// scene data, hands it to the view and runs the view's reward, history and banner requests.
	/// </summary>
	public class EventSummaryMain : SceneMainBase
	{
		[SerializeField]
		private EventSummaryUIView view;
		[SerializeField]
		private SoundPlayer.BGM bgm = SoundPlayer.BGM.HOME;

		/// <summary>
		/// Static, so the id survives scene reloads and GetEventSummaryId works without an instance.
		/// </summary>
		private static int eventSummaryId = 0;

		public EventSummaryData eventSummary { get; private set; }

		private bool waiting = false;
		private IMessage receivedMessage;

		public override string GetTutorialName()
		{
			return "event_summary";
		}

		public static int GetEventSummaryId()
		{
			return eventSummaryId;
		}

		protected override void Awake()
		{
			base.Awake();

			var sceneData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.EVENT_SUMMARY) as Dictionary<string, object>;
			if (sceneData != null && sceneData.ContainsKey("event_summary_id"))
			{
				eventSummaryId = sceneData["event_summary_id"].ToInt();
			}
			// Stored back, so returning from the shop or the ranking reopens the same summary.
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.EVENT_SUMMARY, sceneData);

			StartCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			while (!readyForStart)
			{
				yield return null;
			}

			yield return StartCoroutine(Request(PacketConst.PK_EVENT_SUMMARY_TOP, null));
			if (receivedMessage == null || !receivedMessage.IsStateOK)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (object _sender, MessageBoxConst.MsgBoxResult _result) =>
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK);
				yield break;
			}
			eventSummary = new EventSummaryData(receivedMessage.MessageData);

			// The fade-in waits until the view has loaded all of its images.
			yield return view.Initialize(eventSummary, eventSummaryId);

			SoundPlayer.Instance.SetBGM(bgm);
			LoadingManager.Instance.FadeIn(0.2f, false);
		}

		public override void PressBackButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			base.PressBackButton();
		}

		public void ShowRewardInformationPopup()
		{
			EventSummaryRewardInformationPopup.Show(view.transform, eventSummaryId, eventSummary.season);
		}

		/// <summary>
		/// Shows the ranking reward of the season, from where it can be taken.
		/// </summary>
		public IEnumerator ShowRewardPopupProcess(int _season)
		{
			LoadingManager.Instance.ShowLoading();
			yield return StartCoroutine(Request(PacketConst.PK_EVENT_SUMMARY_GET_RANKING_REWARD, new Dictionary<string, object> { { "season", _season } }));
			LoadingManager.Instance.HideLoading();
			if (receivedMessage == null || !receivedMessage.IsStateOK)
			{
				MessageBox.Show(receivedMessage != null ? receivedMessage.StateCode : 0);
				yield break;
			}
			EventSummaryRewardPopup.Show(view.transform, new EventSummaryRewardData(receivedMessage.MessageData));
		}

		/// <summary>
		/// Takes the ranking reward of the season and shows what was received.
		/// </summary>
		public IEnumerator GetRankingReward(int _season)
		{
			LoadingManager.Instance.ShowLoading();
			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);
			yield return StartCoroutine(Request(PacketConst.PK_EVENT_SUMMARY_SEND_RANKING_REWARD, new Dictionary<string, object> { { "season", _season } }));
			LoadingManager.Instance.HideLoading();
			if (receivedMessage == null || !receivedMessage.IsStateOK)
			{
				MessageBox.Show(receivedMessage != null ? receivedMessage.StateCode : 0);
				yield break;
			}

			eventSummary.unacquiredRewardSeasons.Remove(_season);
			view.SetSeasonRewardIcon(eventSummary.IsRewardExist());

			var rewards = new List<Dictionary<string, object>>();
			var contents = Utility.GetTableData<List<object>>(receivedMessage.MessageData, "receive_content", null);
			if (contents != null)
			{
				foreach (var value in contents)
				{
					var content = value as Dictionary<string, object>;
					if (content != null)
					{
						rewards.Add(content);
					}
				}
			}
			if (rewards.Count > 0)
			{
				var popup = ItemReceivedPopup.Show(rewards, view.transform, receivedMessage.StateCode, null);
				if (popup != null)
				{
					popup.SetCloseAction(() =>
					{
						if (CheckAndShowPlayerLevelup())
						{
							CheckUnlockFeature();
						}
					});
				}
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01, null);
			}
		}

		public IEnumerator SetEventSummarySeasonHistoryPopup()
		{
			LoadingManager.Instance.ShowLoading();
			yield return StartCoroutine(Request(PacketConst.PK_EVENT_SUMMARY_RANKING_HISTORY, null));
			LoadingManager.Instance.HideLoading();
			if (receivedMessage == null || !receivedMessage.IsStateOK)
			{
				MessageBox.Show(receivedMessage != null ? receivedMessage.StateCode : 0);
				yield break;
			}
			EventSummarySeasonHistoryPopup.Show(view.transform, new EventSummarySeasonHistoryData(receivedMessage.MessageData));
		}

		/// <summary>
		/// The URL opens only after the server acknowledges the displayed flag, and only banners
		/// showing the New or Badge icon send that update.
		/// </summary>
		public IEnumerator ClickBannerProcess(EventSummaryBannerData _eventSummaryBannerData)
		{
			if (_eventSummaryBannerData.isEnableNewIcon || _eventSummaryBannerData.isEnableBadgeIcon)
			{
				yield return StartCoroutine(Request(PacketConst.PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG, new Dictionary<string, object>
				{
					{ "event_summary_banner_id", _eventSummaryBannerData.eventSummaryBannerId },
				}));
			}
			SchemeReceiver.Instance.OpenURL(_eventSummaryBannerData.urlScheme);
		}

		/// <summary>
		/// Sends a request about the current event summary and waits for its reply, which is left
		/// in receivedMessage.
		/// </summary>
		private IEnumerator Request(int _packetType, Dictionary<string, object> _args)
		{
			var args = _args ?? new Dictionary<string, object>();
			args["event_summary_id"] = eventSummaryId;
			receivedMessage = null;
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(_packetType, args, 30));
			while (waiting)
			{
				yield return null;
			}
		}

		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_TOP)]
		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_GET_RANKING_REWARD)]
		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_SEND_RANKING_REWARD)]
		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_RANKING_HISTORY)]
		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG)]
		public PacketResult ReceivedEventSummary(IMessage _msg)
		{
			receivedMessage = _msg;
			waiting = false;
			return PacketResult.SUCCESS;
		}
	}
}
