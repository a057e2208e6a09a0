/*
 * Shows the detail of one connect battle history entry: the boss icon, difficulty stars, outcome
 * badges, the viewing player's avatar, name and damage, and a scrolling ranking list. Show creates
 * the popup and calls SetContents, which loads the layout asset bundle asynchronously, looks up
 * the child widgets by path and then starts a coroutine. That coroutine registers this object for
 * packet dispatch, waits 0.1 seconds and sends the request under the caller's packet id. The reply
 * reaches ReceiveConnectBattleHistories, which fills the widgets or, on an error, shows a message
 * box that closes the popup. Hide undoes the registration and the coroutine before it runs the
 * result callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Saga
{
	public class ConnectBattlePlayerPopup : Popup
	{
		protected GameObject scrollContent = null;
		private Transform iconEmitter = null;
		private Text textQuestName;
		private Transform difficultyGauge;
		private GameObject knockdownIcon;
		private GameObject victoryIcon;
		private GameObject defeatIcon;
		private Transform avatarIconEmitter = null;
		private Text textPlayerName;
		private Text textDamage;
		private SessionBase.EventHandler packetDispatchHandler = null;
		private Coroutine sendCoroutine = null;
		protected Action resultCallback = null;

		public static ConnectBattlePlayerPopup Show(int _serverId, int _roomId, string _createdAt, int _packetId, Transform _parent, System.Action _resultCallback)
		{
			// Builds an 830 by 640 popup, and the factory lambda attaches this component to the
			// new game object.
			ConnectBattlePlayerPopup popup = Popup.Create(830f, 640f, (_gameObject) => {
					return _gameObject.AddComponent<ConnectBattlePlayerPopup>();
				}) as ConnectBattlePlayerPopup;
			popup.SetContents(_serverId, _roomId, _createdAt, _packetId);
			popup.resultCallback = _resultCallback;
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		protected void SetContents(int _serverId, int _roomId, string _createdAt, int _packetId)
		{
			string assetBundlePath = "Additional/UI/Popup/ConnectBattlePlayers";

			Singleton<ResourceManager>.Instance.GetAssetBundle(assetBundlePath, AssetType.COMMON, true, (UnityEngine.Object bundle) => {
				// The bundle arrives later, so the popup may already be destroyed by then; Unity's
				// overloaded comparison makes a destroyed component equal null, and the callback
				// then does nothing.
				if (this != null)
				{
					GameObject content = UnityEngine.Object.Instantiate(bundle) as GameObject;
					content.transform.SetParent(contents.transform, false);

					scrollContent = content.transform.Find("ScrollView/ScrollContent").gameObject;

					iconEmitter = content.transform.Find("BattleInformation/IconEmitter");
					difficultyGauge = content.transform.Find("BattleInformation/Difficulty/Gauge");
					textQuestName = content.transform.Find("BattleInformation/QuestName").GetComponent<Text>();
					knockdownIcon = content.transform.Find("BattleInformation/KnockdownIcon").gameObject;
					victoryIcon = content.transform.Find("BattleInformation/Victory").gameObject;
					defeatIcon = content.transform.Find("BattleInformation/Defeat").gameObject;

					avatarIconEmitter = content.transform.Find("PlayerInformation/AvatarIconEmitter");
					textPlayerName = content.transform.Find("PlayerInformation/PlayerName/TextPlayerName").GetComponent<Text>();
					textDamage = content.transform.Find("PlayerInformation/TextDamage").GetComponent<Text>();

					// The request is sent only after every widget field above has been set, so the
					// reply handler can fill them in; it treats a null textQuestName as a sign
					// that this content was never built.
					sendCoroutine = StartCoroutine(GetConnectBattleHistoryDetail(_serverId, _roomId,  _createdAt, _packetId));
				}
			});
		}

		private IEnumerator GetConnectBattleHistoryDetail(int _serverId, int _roomId, string _createdAt, int _packetId)
		{
			// Registration comes before the send so that the reply has a handler to reach; Hide
			// later needs this same handler object to unregister.
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			yield return new WaitForSeconds(0.1f);

			Network.Instance.GameServer.Send(PacketMessage.Create(_packetId, new Dictionary<string, object>{
					{"server_id", _serverId},
					{"room_id", _roomId},
					{"room_created_at", _createdAt}
				}));
		}

		[PacketDispatch(5503)]
		[PacketDispatch(5506)]
		public PacketResult ReceiveConnectBattleHistories(IMessage _msg)
		{
			// A reply that arrives after destruction or before the layout exists is ignored, and
			// it is still reported as handled.
			if (this == null || textQuestName == null)
			{
				return PacketResult.SUCCESS;
			}

			// Each of the three failure checks below shows the same connection error, closes the
			// popup through Hide when the box is dismissed, and still returns SUCCESS.
			if (_msg.IsStateOK == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (_sender, _result) => {
					Hide();
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK);

				return PacketResult.SUCCESS;
			}

			if (_msg.MessageData.ContainsKey("detail") == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), (_sender, _result) => {
					Hide();
				}, MessageBoxConst.MsgBoxButton.OK);

				return PacketResult.SUCCESS;
			}

			Dictionary<string, object> detail = _msg.MessageData["detail"] as Dictionary<string, object>;

			if (detail == null)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), (_sender, _result) => {
						Hide();
					}, MessageBoxConst.MsgBoxButton.OK);

				return PacketResult.SUCCESS;
			}

			// クエスト名をセット
			textQuestName.text = string.Empty;
			if (detail.ContainsKey("resources_id"))
			{
				// The quest name key is built from resources_id; for example, 12 gives
				// "event_top_12" in the "event_data" table. Without that field the name stays
				// empty.
				textQuestName.text = I18n.Instance.t(string.Format("event_top_{0}", detail["resources_id"].ToInt()), "event_data");
			}

			// アイコンを表示				
			Character c = Character.Create(new Dictionary<string, object>() {
					{"character_id", detail["boss_character_id"].ToInt()},
					{"star", detail["boss_star"].ToInt()},
					{"level", detail["boss_level"].ToInt()},
					{"grade", detail["boss_grade"].ToInt()}
				});

			CharacterRawIcon icon = CharacterHelper.CreateIcon(c, CharacterRawIcon.DefineParts.SIMPLE_ICON);
			if (icon != null)
			{
				icon.SetIconColor(CharacterRawIcon.IconColors.NORMAL);
				icon.ChangeScale(1f);
				icon.gameObject.transform.SetParent(iconEmitter, false);
			}
						
			// Counts the non-null gauge children so far. Child n is on only while n is below
			// difficulty; for example, difficulty 3 on five stars turns on the first three and
			// turns off the last two.
			int difficultyValue = 0;
			foreach (Transform star in difficultyGauge)
			{
				if (star != null)
				{
					if (difficultyValue < detail["difficulty"].ToInt())
					{
						 star.gameObject.SetActive(true);
					}
					else
					{
						 star.gameObject.SetActive(false);
					}

					difficultyValue += 1;
				}
			}

			// All three badges are reset first, so a state other than 6, 3 or 7 leaves every badge
			// hidden.
			knockdownIcon.SetActive(false);
			victoryIcon.SetActive(false);
			defeatIcon.SetActive(false);
			
			// 戦歴ステータス表示の状態で分岐
			if (detail["state_party"].ToInt() == 6)
			{
				// In state 6 the popup shows the victory and knockdown badges and greys out the
				// boss icon.
				victoryIcon.SetActive(true);
				knockdownIcon.SetActive(true);

				if (icon != null)
				{
					icon.SetIconColor(CharacterRawIcon.IconColors.DISABLE);
				}
			}
			else
			if (detail["state_party"].ToInt() == 3)
			{
				// States 3 and 7 both use the defeat badge and differ only in its text, "defeat"
				// or "time_over".
				Text textDefeat = defeatIcon.transform.Find("TextDefeat").GetComponent<Text>();
				textDefeat.text = I18n.Instance.t("defeat", "main");
				defeatIcon.SetActive(true);
			}
			else
			if (detail["state_party"].ToInt() == 7)
			{
				defeatIcon.SetActive(true);
				Text textDefeat = defeatIcon.transform.Find("TextDefeat").GetComponent<Text>();
				textDefeat.text = I18n.Instance.t("time_over", "main");
			}


			Dictionary<string, object> player = detail["player"] as Dictionary<string, object>;
			// The player block is optional; when it is missing, the avatar, name and damage
			// widgets keep their asset defaults.
			if (player != null)
			{
				int iconId = player["icon_id"].ToInt();
				int iconFrameId = player["icon_frame_id"].ToInt();
				AvatarIcon avatarIcon = AvatarHelper.CreateIcon(iconId, iconFrameId);
				if (avatarIcon != null)
				{
					avatarIcon.transform.localScale = new Vector2(0.65f, 0.65f);
					avatarIcon.transform.SetParent(avatarIconEmitter, false);
				}

				textPlayerName.text = player["name"].ToString();
				textDamage.text = player["damage"].ToString();
			}

			List<OtherPlayer> battlePlayers = new List<OtherPlayer>();
			// Ranking entries that are not dictionaries are skipped, so the list can be shorter
			// than the ranking array.
			List<object> players = detail["ranking"] as List<object>;
			for (int i = 0; i < players.Count; i ++)
			{
				Dictionary<string, object> player1 = players[i] as Dictionary<string, object>;
				if (player1 != null)
				{
					battlePlayers.Add(new OtherPlayer(player1));
				}
			}
				
			InfiniteScroll scrollView = scrollContent.GetComponent<InfiniteScroll>();

			// If the scroll view was already set up, its old data is cleared before it is rebuilt
			// for this reply.
			if (scrollView.isInitialized)
			{
				scrollView.ResetData();
			}

			// The first Initialize creates the item views that GetItemList returns. Each item gets
			// the whole player list rather than one entry, and Initialize then runs again with
			// that list in place.
			scrollView.Initialize(battlePlayers.Count);

			foreach (RectTransform item in scrollView.GetItemList())
			{
				ItemConnectBattlePlayer playerItem = item.GetComponent<ItemConnectBattlePlayer>();

				if (playerItem != null)
				{
					playerItem.SetConnectBattlePlayers(battlePlayers);
				}
			}

			scrollView.Initialize(battlePlayers.Count);
	
			return PacketResult.SUCCESS;
		}

		public override void Hide()
		{
			
			// Unregistering first stops later replies from reaching a closing popup, and stopping
			// the coroutine keeps a pending send from firing. Both fields are nulled, so a second
			// Hide skips these steps.
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}

			if (sendCoroutine != null)
			{
				StopCoroutine(sendCoroutine);
				sendCoroutine = null;
			}			

			// The callback runs on every Hide, including the error-box paths, and it runs before
			// the base class closes the popup.
			if (resultCallback != null)
			{
				resultCallback();
			}

			base.Hide();
		}
	}
}
