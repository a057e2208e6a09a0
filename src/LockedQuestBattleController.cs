/*
 * Runs a quest battle paid for with keys, with an optional rental character and a shop that may
 * open afterwards. BattleStart resets state and starts Init, which sends the start request (10004)
 * and waits on isWating until ReceiveLockedQuestBattleStart decrypts the reply into questData.
 * Init then adds the remaining fields and initializes the model. BattleEnd sends the encrypted
 * result (10005), and EndMercenaryWait holds readyForStart until both the mercenary step and the
 * server reply are done. ReceiveLockedQuestBattleEnd records any opened shop, which
 * BattleResultEnd shows as a popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Network = Saga.Network;


namespace Saga
{
	public class LockedQuestBattleController : QuestBattleController
	{
		// オートプレイ中
		private static bool autoPlay = false;

		/// <summary>
		/// 倍速中
		/// </summary>
		/// <remarks>マスターデータ等は保存できないのでstaticにしています</remarks>
		private static bool highSpeedPlay = false;
		/// <summary>
		/// 倍速中
		/// </summary>
		/// <value></value>
		public override bool HighSpeedPlay {
			get { return highSpeedPlay; }
			set { highSpeedPlay = value; }
		}
		/// <summary>
		/// オート中
		/// </summary>
		/// <value></value>
		public override bool AutoPlay {
			get { return autoPlay; }
			set { autoPlay = value; }
		}

		/// <summary>
		/// クエスト情報
		/// </summary>
		private Dictionary<string, object> questData;
		/// <summary>
		/// クリア判定情報参照キー
		/// </summary>
		private string clearVerifyKey;

		/// <summary>
		/// 開いたショップID
		/// </summary>
		/// <value></value>
		public int opendShopId	{ get; private set; }
		/// <summary>
		/// 開いたショップがある
		/// </summary>
		/// <value></value>
		public bool isOpendShop => opendShopId != 0;
		// レンタル相手のプレイヤーID
		private int rentalPlayerId;
		// レンタル相手のキャラID
		private int rentalCharacterId;

		// 通信待ち
		private bool	isWating;

		/// <summary>
		/// バトルスタート（バックエンド）
		/// </summary>
		/// <param name='_params'>
		/// _params.
		/// </param>
		public override void BattleStart( Dictionary<string,object> _params = null)
		{
			// Stays false until Init finishes.
			this.readyForStart = false;

			// Recreated on each start; the handler fills it with Dictionary.Add, which throws on
			// keys left over from an earlier battle.
			questData = new Dictionary<string, object>();

			StartCoroutine(Init(_params));
		}

		private IEnumerator Init( Dictionary<string,object> _params )
		{
			if (packetHandler == null)
			{
				MessageBox.Show( I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					BackScene();
				}, TextAnchor.UpperCenter);
				yield break;
			}

			// characterIds is optional; if absent, partyList keeps its previous value.
			if (_params.ContainsKey("characterIds")) {
				this.partyList = _params["characterIds"] as List<Character>;
			}

			// レンタル相手のプレイヤーID
			if(_params.ContainsKey("rental_player_id"))
			{
				this.rentalPlayerId = _params["rental_player_id"].ToInt();
			}
			// レンタル相手のキャラID
			if(_params.ContainsKey("rental_character_id"))
			{
				this.rentalCharacterId = _params["rental_character_id"].ToInt();
			}

			if(_params.ContainsKey("slot")) {
				this.slot = _params["slot"].ToInt();
			}

			// Only the current player's own characters are sent. Nulls and other players'
			// characters are dropped, so a party of own A, null and rental B sends only A's ID.
			var unitList = new List<int>();
			for (int ii = 0; ii < this.partyList.Count; ii++) {
                if (this.partyList[ii] == null) continue;
                if (this.partyList[ii].ownerPlayerId != GameManager.GetPlayer().playerId) continue;
                unitList.Add(this.partyList[ii].characterId);
            }

			this.isWating = true;

			// Quest, difficulty and key spending come from the Quest singleton; chapter_id is
			// always 0.
			Network.Instance.GameServer.Send(PacketMessage.Create(10004,
				new Dictionary<string, object>(){
					{"quest_id",Singleton<Quest>.Instance.questId},
					{"chapter_id",0},
					{"additional_id", Singleton<Quest>.Instance.characterId},
					{"difficulty", Singleton<Quest>.Instance.difficulty},
					{"keys",new Dictionary<string, object>{
							{ "key_id", Singleton<Quest>.Instance.SpendKeys.KeyId },
							{ "key_amount", Singleton<Quest>.Instance.SpendKeys.KeyAmount },
							{ "super_key_amount", Singleton<Quest>.Instance.SpendKeys.SuperKeyAmount },
						}
					},
					{"party",new Dictionary<string, object>{
							{ "own", unitList },
							{ "rental_player_id", this.rentalPlayerId },	// サーバー側で譲渡成立チェック
							{ "rental_character_id", this.rentalCharacterId },	// レンタル回数消費のため
							{ "slot", slot },
						}
					},
				}, 30));

			// Waits until the start handler has filled questData with the battle data, reward
			// items and wave times.
			while (this.isWating)
			{
				yield return null;
			}
			opendShopId = 0;

			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);

			// battleId is copied from the params. A questId key only triggers the add; the value
			// used comes from the Quest singleton.
			if (_params.ContainsKey("battleId")) {
				questData.Add("battleId", _params["battleId"].ToInt());
			}

			if (_params.ContainsKey("questId")) {
				questData.Add("questId", Singleton<Quest>.Instance.questId);
			}

			// isResultStar is added only when the locked_quest_ticket feature is open.
			if( GameManager.GetFeature().IsOpened( "locked_quest_ticket" ) ) {
				questData.Add("isResultStar", true);
			}
			questData.Add("isAutoEnable", true);
			questData.Add("party", this.partyList);

			otherPlayer = Utility.GetTableData<OtherPlayer>(_params, "otherPlayer");
			rentalSort = Utility.GetTableData<int>(_params, "rentalSort");

			this.model.InitBattle( questData );
			this.readyForStart = true;
		}


		/// <summary>
		/// バトルエンド（バックエンド）
		/// </summary>
		/// <param name='_params'>
		/// _params.
		/// </param>
		public override void BattleEnd(Dictionary<string,object> _params = null)
		{
			this.readyForStart = false;

			// 勝利 or 敗北
			var judge = _params["judge"].ToInt();

			// EndMercenaryWait waits on isEndMercenary, so it is set first, and EndMercenary runs
			// only when a rental player is present.
			isEndMercenary = true;
			if( this.otherPlayer != null ) {
				EndMercenary( judge );
			}

			var rewardItems = new List<int>();

			List<Character> partyList = this.questData["party"] as List<Character>;
			// With no party list, it returns early: nothing is sent and readyForStart stays false.
			if( partyList == null ) return;

			LevelUpCharacterUIView.Finalized();
			for (int i = 0; i < partyList.Count; i++) {
				LevelUpCharacterUIView.AddCharactersParamBeforeResult( partyList[i] );
				rewardItems.Add(partyList[i].characterId);
			}
			var party = new List<int>();
			// Uses the same ownership filter as Init, so rental and null slots are left out.
			for (int ii = 0; ii < this.partyList.Count; ii++) {
                if (this.partyList[ii] == null) continue;
                if (this.partyList[ii].ownerPlayerId != GameManager.GetPlayer().playerId) continue;
                party.Add(this.partyList[ii].characterId);
            }

			var sendData = new Dictionary<string, object>(){
				{ "qk", clearVerifyKey },

				{ "cleared_quest", judge },
				{ "star", _params["star"].ToInt() },
				{ "party", new Dictionary<string, object>{
						{ "own", party },
						{ "rental_player_id", this.rentalPlayerId },	// サーバー側で譲渡存在チェック
						{ "rental_character_id", this.rentalCharacterId },	// レンタル回数消費のため
					}
				},
			};
			// Encoded the same way as the start reply: JSON, RC4 with the shared key, then Base64.
			var json = Saga.JsonUtils.CustomJson.SerializeObject( sendData );
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] encBytes = rc4.Encrypt(json);
			string enc = System.Convert.ToBase64String(encBytes);

			this.isWating = true;

			Network.Instance.GameServer.Send(PacketMessage.Create( 10005, new Dictionary<string,object>(){
					{"enc",enc},
			}, 30));

			StartCoroutine( EndMercenaryWait() );
		}
		IEnumerator EndMercenaryWait()
		{
			// Checks once per frame until the mercenary step is done and the end reply has
			// arrived.
			while( !isEndMercenary || isWating ) { yield return 0; }

			this.readyForStart = true;
		}
		/// <summary>
		/// バトルの結果動作を規定する
		/// （次遷移先）
		/// </summary>
		/// <param name="_params">Parameters.</param>
		public override void BattleResultEnd( Dictionary<string,object> _params = null )
		{
			// Popups are attached under UIPopupRoot.
			Transform UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;
			if( isOpendShop ) {
				PopupManager.Instance.AddImmediately( ()=>{ var popup = RandomShopOpenPopup.Show( opendShopId ); popup.transform.SetParent( UIRoot.transform, false ); return popup.gameObject; } );
			}
			var friends = GameManager.Instance.friendsHolder;
			// The follow prompt appears only when a rental player exists, is not already followed,
			// and the follow count is below the limit.
			if( this.otherPlayer != null
			 && !this.otherPlayer.state.follow
			 && friends.countFollow < friends.limitFollow ) {
				PopupManager.Instance.AddImmediately( ()=>{ var popup = FollowConfirmPopup.Show( this.otherPlayer ); popup.transform.SetParent( UIRoot.transform, false ); return popup.gameObject; } );
			}
		}

		/// <summary>
		/// クエスト画面に戻る
		/// </summary>
		public override void BackScene()
		{
			// 直前のシーンデータを一緒に活用
			SceneManager.Instance.StoreSceneData( SceneManager.SceneId.QUEST_MAP, new Dictionary<string, object>{{ "questType", 7 }} );			
			// Data for QUEST_MAP is stored before going back, so that scene receives it.
			SceneManager.Instance.BackScene();
		}

		/// <summary>
		/// 浄鍵囚棟クエストバトルスタート受信
		/// </summary>
		/// <param name='_msg'>
		/// _msg.
		/// </param>
		[PacketDispatch(10004)]
		public PacketResult ReceiveLockedQuestBattleStart(IMessage _msg)
		{
			// Failures show a message with the packet type and state code; a key shortage gets its
			// own message instead. Either way the player goes back.
			if(!_msg.IsStateOK) {
				string message = string.Format(I18n.Instance.t("error_netowork_state", "error"), (" " + _msg.PacketType + "-" + _msg.StateCode));
				if( _msg.StateCode == StateConst.STATE_LOCKED_QUEST_LESS_KEY ) {
					message = I18n.Instance.t("locked_quest_key_not_enough");
				}
				MessageBox.Show( message, delegate(object _obj, MessageBoxConst.MsgBoxResult _res)
				{
					BackScene();
				}, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			if (_msg.MessageData.ContainsKey("enc") == false) {
				MessageBox.Show( I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					BackScene();
				});
				return PacketResult.SUCCESS;
			}

			// With no shared key, the handler returns POPUP_FAILURE_JUMP_START instead of
			// decrypting.
			if(RSAUtils.SharedKey == null) {
				return PacketResult.POPUP_FAILURE_JUMP_START;
			}

			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			Dictionary<string, object> data = null;
			byte[] encBytes = System.Convert.FromBase64String(_msg.MessageData["enc"].ToString());
			data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(rc4.Decrypt(encBytes));
			// Kept for BattleEnd, which sends it as qk.
			this.clearVerifyKey = data["qk"].ToString();
			var battle = Singleton<Quest>.Instance.GenerateBattleData((Dictionary<string, object>)data["items"]);

			var items = new List<int>();
			// Collects the drop items from wave1, wave2 and so on, stopping at the first missing
			// index. With wave1 and wave2 present and wave3 absent, two waves are scanned.
			for (int i = 1; ; i++) {

				if (!battle.ContainsKey("wave"+ i)) {
					break;
				}

				var enemyes = (List<Enemy>)battle["wave"+ i];

				foreach(var enemy in enemyes)
				{
					foreach(var item in enemy.dropItems)
					{
						items.Add(item);
					}
				}
			}

			// Optional quest fields are copied under new keys, and missing ones are left out.
			// stage_id goes into the battle data rather than questData.
			IDictionary quest = (IDictionary)data["quest"];
			if (quest.Contains("stage_id")) {
				battle.Add("stageId", Extensions.ToInt(quest["stage_id"]));
			}
			if (quest.Contains("wave_time_1")) {
				questData.Add("wave1Time", Extensions.ToInt(quest["wave_time_1"]));
			}
			if (quest.Contains("wave_time_2")) {
				questData.Add("wave2Time", Extensions.ToInt(quest["wave_time_2"]));
			}
			if (quest.Contains("wave_time_3")) {
				questData.Add("wave3Time", Extensions.ToInt(quest["wave_time_3"]));
			}
			if (quest.Contains("camera_id")) {
				questData.Add("camera_id", Extensions.ToInt(quest["camera_id"]));
			}
			if (quest.Contains("spend_stamina")) {
				questData.Add("spendStamina", Extensions.ToInt(quest["spend_stamina"]));
			}
			if (quest.Contains("failed_spend_stamina")) {
				questData.Add("retireStumina", Extensions.ToInt(quest["failed_spend_stamina"]));
			}
			if (quest.Contains("exp_player")) {
				questData.Add("rewardExpPlayer", Extensions.ToInt(quest["exp_player"]));
			}
			if (quest.Contains("exp_character")) {
				questData.Add("rewardExpCharacter", Extensions.ToInt(quest["exp_character"]));
			}
			if(quest.Contains("reward_mana")) {
				questData.Add("rewardMana", Extensions.ToInt( quest["reward_mana"] ));
			}
			questData.Add("rewardItems", items);
			questData.Add("battleData", battle);

			// Releases the Init coroutine.
			this.isWating = false;

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// 浄鍵囚棟クエストバトルエンド受信
		/// </summary>
		/// <param name='_msg'>
		///  message.
		/// </param>
		[PacketDispatch(10005)]
		public PacketResult ReceiveLockedQuestBattleEnd(IMessage _msg)
		{
			// On failure, an error box is shown and the player goes back; isWating stays set, so
			// EndMercenaryWait keeps waiting.
			if(!_msg.IsStateOK)
			{
				MessageBox.Show( I18n.Instance.t("error_close_process", "error"), (string)null, delegate(object sender, MessageBoxConst.MsgBoxResult resultOK)
				{
					BackScene();
				}, TextAnchor.MiddleCenter);
				return PacketResult.SUCCESS;
			}
			// shop_info arrives as a JSON string and is parsed separately. The shop ID is
			// recorded, along with its close time when remain_time is present.
			if(_msg.MessageData.ContainsKey( "shop_info" ) ) {
				var shopInfo = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_msg.MessageData["shop_info"].ToString());
				this.opendShopId = Extensions.ToInt( shopInfo["shop_id"] );
				if( shopInfo.ContainsKey("remain_time")) {
					GameShopChecker.SaveLimitShopCloseTime( Extensions.ToInt( shopInfo["shop_id"] ), Extensions.ToInt( shopInfo["remain_time"] ) );
				}
			}

			// Lets EndMercenaryWait finish.
			this.isWating = false;

			return PacketResult.SUCCESS;
		}
	}
}
