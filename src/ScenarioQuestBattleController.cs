/*
 * Drives a scenario quest battle through its network round trips. BattleStart resets questData and
 * starts Init, which sends the start request and waits on isWating until the start reply handler
 * decrypts the payload, stores the verification key, collects wave drops and fills questData; Init
 * then adds the caller's values and initialises the model. BattleEnd sends an RC4-encrypted,
 * Base64-encoded end request and starts a wait that marks the controller ready once the end reply
 * handler has stored shop and result data on the model. BattleResultEnd, BackScene and NotifyRetry
 * read that data. The boss subclass repositions both parties and plays a phased wave intro.
 */
using System.Collections.Generic;
namespace Saga
{
	public class ScenarioQuestBattleController : QuestBattleController
	{
		private const string VAR_JUDGE = "judge";

		/// <summary>
		/// Static, so the auto and high-speed settings behind the overridden properties are shared
		/// by every instance of this controller and its boss subclass, and they outlast a single
		/// battle.
		/// </summary>
		private static bool autoPlay = false;
		private static bool highSpeedPlay = false;

		/// <summary>
		/// Filled partly by the start reply handler and partly by Init after its wait; both use
		/// Add, which throws on a repeated key, so BattleStart replaces it with a fresh dictionary
		/// each time.
		/// </summary>
		private Dictionary<string, object> questData = null;
		/// <summary>
		/// Verification key taken from the decrypted start reply and sent back as "qk" in the
		/// encrypted end request.
		/// </summary>
		private string clearVerifyKey;
		private int chapterId;
		private int eventId;
		private int moduleId = 0;
		private int difficulty = 0;
		/// <summary>
		/// Set by Init just before the start request and cleared by the start reply handler on
		/// success; Init polls it once per frame.
		/// </summary>
		private bool isWating = false;

		/// <summary>
		/// Zero when the caller passes no rental; the values are sent as they are in both the start
		/// and the end requests.
		/// </summary>
		private int rentalPlayerId = 0;
		private int rentalCharacterId = 0;

		/// <summary>
		/// クエストバトル終了で通信待ちのフラグ
		/// </summary>
		private bool isReceiveScenarioQuestBattleEnd = true;

		/// <summary>
		/// シナリオクエストの次の列車の有無（ダンジョン用）
		/// </summary>
		private int mapClearState = -1;

		/// <summary>
		/// シナリオクエストの次の次の列車の難易度（ダンジョン用）
		/// </summary>
		private int mapClearNextDifficulty = -1;


		#region Propaty
		public override bool HighSpeedPlay
		{
			get { return ScenarioQuestBattleController.highSpeedPlay; }
			set { ScenarioQuestBattleController.highSpeedPlay = value; }
		}
		public override bool AutoPlay
		{
			get { return ScenarioQuestBattleController.autoPlay; }
			set { ScenarioQuestBattleController.autoPlay = value; }
		}

		/// <summary>
		/// シナリオクエストクリアで開放されたshop_id
		/// </summary>
		/// <value>The opend shop identifier.</value>
		public int opendShopId { get; private set; }

		/// <summary>
		/// shop_idが開放されているかどうか
		/// </summary>
		/// <value><c>true</c> if this instance is opend shop; otherwise, <c>false</c>.</value>
		public bool isOpendShop { get { return (this.opendShopId != 0) ? true : false; } }
		#endregion


		public override void BattleStart(Dictionary<string, object> _params = null)
		{
			// Held false until the start reply has arrived and the model is initialised at the end
			// of Init.
			this.readyForStart = false;
			questData = new Dictionary<string, object>();
			StartCoroutine (Init (_params));
		}

		private System.Collections.IEnumerator Init(Dictionary<string, object> _params)
		{
			if( this.packetHandler == null )
			{
				MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty,
					(sender, result)=> { this.BackScene(); });
				yield break;
			}

			// _params must not be null and must hold "questId", which the request reads without a
			// ContainsKey check; the other keys are optional and keep their previous or default
			// values.
			if( _params.ContainsKey("characterIds") )
			{
				partyList = _params["characterIds"] as List<Character>;
			}
			if( _params.ContainsKey("chapter_id") )
			{
				chapterId = _params["chapter_id"].ToInt();
			}
			if( _params.ContainsKey("event_id") )
			{
				eventId = _params["event_id"].ToInt();
			}
			if (_params.ContainsKey ("rental_player_id")) {
				this.rentalPlayerId = _params ["rental_player_id"].ToInt ();
			}
			if (_params.ContainsKey ("rental_character_id")) {
				this.rentalCharacterId = _params ["rental_character_id"].ToInt ();
			}
			if (_params.ContainsKey ("mapclear_state")) {
				mapClearState = _params["mapclear_state"].ToInt();
			}
			if (_params.ContainsKey ("mapclear_next_difficulty")) {
				mapClearNextDifficulty = _params["mapclear_next_difficulty"].ToInt();
			}
			if (_params.ContainsKey ("slot")) {
				this.slot = _params ["slot"].ToInt ();
			}

			/// パーティデータをリクエスト用に加工する
			List<int> unitList = new List<int>();
			// Only characters owned by the current player go in "own"; a rental character is sent
			// through its ids instead. Example: a party of [own id 5, rental owned by another
			// player, null] gives unitList [5].
			for( int i=0; i<partyList.Count; i++ )
			{
				if( partyList[i] == null ) continue;
				if( partyList[i].ownerPlayerId != GameManager.GetPlayer().playerId ) continue;
				unitList.Add(partyList[i].characterId);
			}

			// Raised before sending, so the reply handler's reset cannot be overwritten
			// afterwards.
			isWating = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SCENARIO_QUEST_START,
				new Dictionary<string, object> {
					{ "additional_id",	eventId },
					{ "chapter_id",		chapterId },
					{ "quest_id", _params["questId"].ToInt() },
					{ "party", new Dictionary<string, object> {
							{ "own", unitList },
							{ "rental_player_id", this.rentalPlayerId },
							{ "rental_character_id", this.rentalCharacterId },
							{ "slot", this.slot }
					} },
				} ) );

			while( isWating ) yield return null;

			/* 以下通信完了後の処理 */
			opendShopId = 0;
			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp( 0 );

			// These keys go into questData only after the wait, and none of them clash with the
			// keys the reply handler added.
			if(_params.ContainsKey("module_id"))
				this.moduleId = _params["module_id"].ToInt();
			if(_params.ContainsKey("difficulty"))
				this.difficulty = _params["difficulty"].ToInt();
			if(_params.ContainsKey("battleId"))
				questData.Add("battleId", _params["battleId"].ToInt() );
			if(_params.ContainsKey("questId"))
				questData.Add("questId", _params["questId"].ToInt() );
			// Only the value 1 maps to true; 0 or 2 map to false.
			if(_params.ContainsKey("isLargeQuest"))
				questData.Add("isResultStar", (_params["isLargeQuest"].ToInt() == 1) ? true : false );

			questData.Add("isAutoEnable", true);
			// By this point partyList may be the server-built, sort-ordered list that the start
			// handler put in place of the caller's list.
			questData.Add("party", partyList );
			// otherPlayer stays null when the caller passed none; BattleEnd and BattleResultEnd
			// treat null as a battle without a mercenary request.
			this.otherPlayer = Utility.GetTableData<OtherPlayer>(_params, "otherPlayer", null);
			this.rentalSort = Utility.GetTableData<int>(_params, "rentalSort", 0);
			
			model.InitBattle(questData);
			this.readyForStart = true;
		}

		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			// Cleared again until EndMercenaryWait sees both the mercenary end and the end reply.
			this.readyForStart = false;
			// Set back to true only by a successful end reply.
			this.isReceiveScenarioQuestBattleEnd = false;

			int questStatus = _params[VAR_JUDGE].ToInt();
			this.isEndMercenary = true; //アサクエ終了を通知するのでFALSEにはしない
			if(this.otherPlayer != null) //傭兵依頼でないなら通信しない
			{
				this.EndMercenary(questStatus);
			}

			List<int> characterIds = new List<int>();
			// With no party list the method returns here, sending no end request and leaving
			// readyForStart false.
			List<Character> characterList = questData["party"] as List<Character>;
			if (characterList == null) {
				return;
			}
			// The level-up view is reset, then given each party member's parameters as they stand
			// before the result is applied.
			LevelUpCharacterUIView.Finalized ();
			for (int i = 0; i < characterList.Count; i++) {
				LevelUpCharacterUIView.AddCharactersParamBeforeResult (characterList [i]);
				characterIds.Add(characterList[i].characterId);
			}

			/// パーティデータをリクエスト用に加工する
			List<int> unitList = new List<int>();
			// Uses the same owner filter as Init, so rental characters are again identified only
			// by the rental ids.
			for( int i=0; i<partyList.Count; i++ )
			{
				if( partyList[i] == null ) continue;
				if( partyList[i].ownerPlayerId != GameManager.GetPlayer().playerId ) continue;
				unitList.Add(partyList[i].characterId);
			}

			/// クエストクリア通信
			Dictionary<string, object> requestData = new Dictionary<string, object> ();
			requestData.Add ("qk", clearVerifyKey);
			requestData.Add ("cleared_quest", questStatus);
			// _params must hold "star", and on a clear it must also hold every sub-mission key
			// read below.
			requestData.Add ("star", _params ["star"].ToInt ());
			requestData.Add ("party", new Dictionary<string, object> {
					{ "own", unitList },
					{ "rental_player_id", this.rentalPlayerId },
					{ "rental_character_id", this.rentalCharacterId },
			});
			/// クリアの場合だけサブミッション情報付与
			if (questStatus == 1) {
				requestData.Add ("sub_missions", new Dictionary<string, object> {
						{ "finish_type", _params["finish_type"].ToInt() },
						{ "status_ailments", _params["status_ailments"] as List<int> },
						{ "play_time", _params["play_time"].ToInt() },
						{ "action_skills", _params["action_skills"] as List<int> },
						{ "limit_bursts", _params["limit_bursts"] as List<int> },
						{ "defeat_count", _params["defeat_count"].ToInt() },
				});
			}

			// The encoding mirrors how the start reply is decoded: JSON, then RC4 with the shared
			// key, then Base64 under the single "enc" field.
			string jsonStr = Saga.JsonUtils.CustomJson.SerializeObject( requestData );

			/// RC4暗号化
			RC4 rc = new RC4 ();
			rc.SetKey( RSAUtils.SharedKey );
			byte[] bytes = rc.Encrypt( jsonStr );

			/// Base64エンコード
			string encStr = System.Convert.ToBase64String( bytes );

			/// 送信
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SCENARIO_QUEST_END,
																  new Dictionary<string, object> { { "enc", encStr } }));
			StartCoroutine( this.EndMercenaryWait() );
		}

		private System.Collections.IEnumerator EndMercenaryWait()
		{
			// Polled once per frame; both flags must be true before the controller is marked
			// ready.
			while( this.isEndMercenary == false || this.isReceiveScenarioQuestBattleEnd == false )
				yield return null;
			this.readyForStart = true;
		}

		public override void BattleResultEnd(Dictionary<string, object> _params = null)
		{
			// Popups are parented under this scene object, which is looked up by path on each
			// call.
			UnityEngine.Transform UIRoot  = UnityEngine.GameObject.Find ("UIRoot/UIPopupRoot").transform;
			// ショップ開放ポップアップ
			if (this.isOpendShop == true) {
				// Queued only when the end reply set a nonzero shop id.
				PopupManager.Instance.AddImmediately( ()=>{
					RandomShopOpenPopup popup = RandomShopOpenPopup.Show(this.opendShopId);
					popup.transform.SetParent(UIRoot.transform, false);
					return popup.gameObject;
				});
			}
			// フォローホルダーの上限チェック
			FriendsHolder holder = GameManager.Instance.friendsHolder;
			// The follow offer needs a mercenary that is not yet followed and room in the follow
			// list. With countFollow 49 and limitFollow 50 it is offered; at 50 it is not.
			if (this.otherPlayer != null && this.otherPlayer.state.follow == false &&
			    holder.countFollow < holder.limitFollow) {
				PopupManager.Instance.AddImmediately(()=>{
					FollowConfirmPopup popup = FollowConfirmPopup.Show(this.otherPlayer);
					popup.transform.SetParent(UIRoot.transform, false);
					return popup.gameObject;
				});
			}
		}

		public override void BackScene()
		{
			// モジュールシーンに戻る
			Dictionary<string, object> data = new Dictionary<string, object>() {
				{ "chapterId", this.chapterId },
				{ "event_id", this.eventId },
				{ "difficulty", this.difficulty },
				{ "module_id", this.moduleId },
			};

			// Map-clear values from the end reply go in first. The values Init received then
			// override them, but only when both of Init's values differ from -1.
			if( this.model.scenarioQuestEndData != null )
			{
				data.Add( "mapclear_state", this.model.scenarioQuestEndData.MapclearState );
				data.Add( "mapclear_next_difficulty", this.model.scenarioQuestEndData.MapClearNextDifficulty );
			}
			// Example: reply state 1, and Init state 0 with next difficulty 2, sends 0 and 2; if
			// Init left either value at -1, the reply's values stay. Index assignment replaces an
			// existing key where Add would throw.
			if (this.mapClearState != -1 && this.mapClearNextDifficulty != -1)
			{
				if (data.ContainsKey ("mapclear_state")) {
					data ["mapclear_state"] = this.mapClearState;
				} else {
					data.Add ("mapclear_state", this.mapClearState);
				}
				if (data.ContainsKey ("mapclear_next_difficulty")) {
					data ["mapclear_next_difficulty"] = this.mapClearNextDifficulty;
				} else {
					data.Add ("mapclear_next_difficulty", this.mapClearNextDifficulty);
				}
			}

			SceneManager.Instance.StoreSceneData( SceneManager.SceneId.QUEST_MAP, data );

			SceneManager.Instance.BackScene();
		}

		public override void NotifyRetry()
		{
			// The keys match those Init reads from its parameters, including "characterIds" for
			// the party list.
			Dictionary<string, object> reqData = new Dictionary<string, object>() {
				{ "battleId", this.model.BattleId },
				{ "characterIds", this.partyList },
				{ "questId", this.model.QuestId },
				{ "chapter_id", this.chapterId },
				{ "event_id", this.eventId },
				{ "difficulty", this.difficulty },
				{ "module_id", this.moduleId },
				{ "isLargeQuest", this.model.IsResultStar },
			};
			// Same precedence as in BackScene: the reply's values go in first, and Init's values
			// replace them when both are set.
			if (this.model.scenarioQuestEndData != null) {
				reqData.Add ("mapclear_state", this.model.scenarioQuestEndData.MapclearState);
				reqData.Add ("mapclear_next_difficulty", this.model.scenarioQuestEndData.MapClearNextDifficulty);
			}
			if (this.mapClearState != -1 && this.mapClearNextDifficulty != -1) {
				if (reqData.ContainsKey ("mapclear_state")) {
					reqData ["mapclear_state"] = this.mapClearState;
				} else {
					reqData.Add ("mapclear_state", this.mapClearState);
				}
				if (reqData.ContainsKey ("mapclear_next_difficulty")) {
					reqData ["mapclear_next_difficulty"] = this.mapClearNextDifficulty;
				} else {
					reqData.Add ("mapclear_next_difficulty", this.mapClearNextDifficulty);
				}
			}
			this.RetryLoadScene(reqData);
		}


		[PacketDispatch(PacketConst.PK_SCENARIO_QUEST_START)]
		public PacketResult ReceivScenarioQuestBattleStart(IMessage _msg)
		{
			if( !_msg.IsStateOK )
			{
				// On these failures isWating is not cleared, so Init stays suspended while the
				// message box leads to the home scene.
				switch( _msg.StateCode )
				{
					// These three states show the event-unavailable message; any other state shows
					// a generic network error with the packet type and state code appended.
					case StateConst.STATE_EVEMT_OUT_OF_SERVICE:
					case StateConst.STATE_QUEST_NOT_YET:
					case StateConst.STATE_QUEST_ILLIGAL_PARTY:
						MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
								(_sender, _result)=>
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME); });
						break;
					default:
						string err = string.Format(I18n.Instance.t("error_netowork_state", "error"), string.Format(" {0}-{1}", _msg.PacketType, _msg.StateCode));
						MessageBox.Show(err,
								(_obj, _res)=>
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME); }
						);
						break;
				}
				return PacketResult.SUCCESS;
			}

			// エラーが無いか再チェック
			if( !_msg.IsStateOK )
			{
				this.isWating = false;
				return PacketResult.SUCCESS;
			}
			if( _msg.MessageData.ContainsKey("enc"))
			{
				// Without a shared key the handler returns before clearing isWating.
				if( RSAUtils.SharedKey == null ) return PacketResult.SUCCESS;

				RC4 rc = new RC4 ();
				rc.SetKey( RSAUtils.SharedKey );
				Dictionary<string, object> data = null;

				// The payload is Base64, then RC4 with the shared key, then JSON whose root must
				// be an object.
				byte[] bytes = System.Convert.FromBase64String(_msg.MessageData["enc"].ToString());
				data = (Dictionary<string, object>)MiniJSON.Json.Deserialize( rc.Decrypt(bytes) );
				clearVerifyKey = data["qk"].ToString();
				Dictionary<string, object> questinfo = (Dictionary<string, object>)data["quest"];
				// The battle data built from "items" is read below as one enemy list per wave
				// under "wave1", "wave2" and so on.
				Dictionary<string, object> battleData = Quest.Instance.GenerateBattleData( (Dictionary<string, object>)data["items"] );

				/// ドロップを取得
				List<int> items = new List<int>();
				// Waves are read from 1 upward until the first missing key. With wave1 and wave2
				// present and wave3 absent, two waves are read, and a later wave4 would be
				// skipped. Every drop id is kept, repeats included.
				int ctWave = 1;
				while( true )
				{
					if( !battleData.ContainsKey("wave" + ctWave) ) break;
					List<Enemy> wave = (List<Enemy>)battleData["wave"+ctWave];
					foreach( Enemy enemy in wave )
					{
						foreach( int itemId in enemy.dropItems )
						{
							items.Add(itemId);
						}
					}
					ctWave++;
				}

				// stageId goes into battleData, which is itself stored under questData's
				// "battleData".
				battleData.Add( "stageId", questinfo["stage_id"].ToInt() );
				// Each key here is new to questData because BattleStart recreated it; a second
				// reply for the same battle would make Add throw.
				questData.Add( "rewardMana", questinfo["reward_mana"].ToInt() );
				questData.Add( "wave1Time", questinfo["wave_time_1"].ToInt() );
				questData.Add( "wave2Time", questinfo["wave_time_2"].ToInt() );
				questData.Add( "wave3Time", questinfo["wave_time_3"].ToInt() );
				questData.Add( "rewardExpPlayer", questinfo["exp_player"].ToInt() );
				questData.Add( "rewardExpCharacter", questinfo["exp_character"].ToInt() );
				questData.Add( "spendStamina", questinfo["spend_stamina"].ToInt() );
				questData.Add( "retireStumina", questinfo["failed_spend_stamina"].ToInt() );
				questData.Add( "camera_id", questinfo["camera_id"].ToInt() );
				questData.Add( "rewardItems", items );
				questData.Add( "battleData", battleData );
				questData.Add( "event_id", this.eventId );

				if( data.ContainsKey("own_characters") )
				{
					List<object> characterListData = data["own_characters"] as List<object>;
					// The caller's party is replaced by characters built from the reply, then
					// ordered ascending by sort; sort values 3, 1, 2 give 1, 2, 3.
					partyList = CreateOwnCharacters( characterListData );
					// 戦闘順でソートする
					partyList.Sort( (Character a, Character b) => { return a.sort - b.sort; } );
				}
			}

			// Wakes Init, which then finishes filling questData and initialises the model.
			this.isWating = false;

			return PacketResult.SUCCESS;
		}

		public override System.Collections.IEnumerator WaitForLoadSkillData()
		{
			// Gathers the action, passive and auto skills of each non-null enemy and each party
			// member, drops null entries, then waits frame by frame until every skill reports
			// isReady.
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < this.enemies.Count; ++i) {
				Enemy enemy = this.enemies [i];
				if (enemy == null) {
					continue;
				}

				skills.Add (enemy.GetActionSkill ());
				skills.AddRange (enemy.GetsPassiveSkill ());
				skills.AddRange (enemy.GetsAutoSkill ());
			}

			for (int i = 0; i < this.partyList.Count; ++i) {
				skills.Add (this.partyList [i].GetActionSkill ());
				skills.AddRange (this.partyList [i].GetsPassiveSkill ());
				skills.AddRange (this.partyList [i].GetsAutoSkill ());
			}

			skills.RemoveAll ((Skill skill) => {
				return skill == null;
			});

			bool isWait = true;
			while (isWait) {
				int count = 0;
				for (int i = 0; i < skills.Count; ++i) {
					Skill skill = skills [i];
					if (skill.isReady) {
						++count;
					}
				}
				// Example: 10 skills with 8 ready yields a frame and recounts. With no skills, the
				// count 0 is not below 0, so the wait ends at once.
				if (count < skills.Count) {
					yield return null;
				} else {
					isWait = false;
				}
			}

			yield break;
		}

		private List<Character> CreateOwnCharacters( List<object> characterListData )
		{
			// Each element must be a dictionary; order follows the reply until the caller sorts
			// the list.
			List<Character> characterList = new List<Character>();
			for( int i = 0; i < characterListData.Count; ++i ) {
				Character character = Character.Create( (Dictionary<string, object>)characterListData[i] );
				characterList.Add( character );
			}
			return characterList;
		}

		[PacketDispatch(PacketConst.PK_SCENARIO_QUEST_END)]
		public PacketResult ReceiveScenarioQuestBattleEnd (IMessage _msg)
		{
			// Dumps the reply data before any check.
			Utility.VarDump (_msg.MessageData, 5);
			// On failure isReceiveScenarioQuestBattleEnd stays false, so EndMercenaryWait never
			// marks the controller ready, and the message box returns to the previous scene.
			if (_msg.IsStateOK == false) {
				MessageBox.Show(
						I18n.Instance.t("error_close_process", "error"), null,
						(sender, resultOK)=> { this.BackScene(); },
						UnityEngine.TextAnchor.MiddleCenter
						);
				return PacketResult.SUCCESS;
			}
			if (_msg.MessageData.ContainsKey ("shop_info")) {
				// shop_info arrives as a JSON string and is parsed a second time; the shop id it
				// yields makes BattleResultEnd queue the shop popup.
				Dictionary<string, object> opend = (Dictionary<string, object>)MiniJSON.Json.Deserialize( _msg.MessageData["shop_info"].ToString() );
				this.opendShopId = opend["shop_id"].ToInt();
				if( opend.ContainsKey("remain_time") )
				{
					// The close time is saved only when the reply gives a remaining time.
					GameShopChecker.SaveLimitShopCloseTime( opend["shop_id"].ToInt(), opend["remain_time"].ToInt() );
				}
			}

			/// クエストの結果情報
			if (_msg.MessageData.ContainsKey ("sceanrio_quest")) {
				Dictionary<string, object> scenarioData = (Dictionary<string, object>)_msg.MessageData["sceanrio_quest"];
				BattleModel.ScenarioQuestEndData scenarioEndData = new BattleModel.ScenarioQuestEndData();
				scenarioEndData.Difficulty = this.difficulty;
				// サブミッション
				int[] submission = new int[3];
				if (scenarioData.ContainsKey ("sub_missions")) {
					List<object> cleared = (List<object>)scenarioData ["sub_missions"];
					for (int i = 0; i < cleared.Count; ++i) {
						submission [i] = cleared [i].ToInt ();
					}
				}
				scenarioEndData.ClearScenarioSubmissions = submission;
				// MAPCLEAR情報
				if (scenarioData.ContainsKey ("mapclear")) {
					Dictionary<string, object> mapClear = (Dictionary<string, object>)scenarioData ["mapclear"];
					if (mapClear.ContainsKey ("state")) {
						// Read later by BackScene and NotifyRetry, which let Init's map-clear
						// values override these.
						scenarioEndData.MapclearState = mapClear ["state"].ToInt ();
					}
					if (mapClear.ContainsKey ("next_difficulty")) {
						scenarioEndData.MapClearNextDifficulty = mapClear ["next_difficulty"].ToInt ();
					}
				}
				// サブミッション報酬
				if (scenarioData.ContainsKey ("submission_complete")) {
					Dictionary<string, object> bonus = (Dictionary<string, object>)scenarioData ["submission_complete"];
					scenarioEndData.SubMissionCompItem = new BattleModel.ResultItem (bonus);
				}
				// サブミッション後にミッション達成報酬
				if (scenarioData.ContainsKey ("difficulty_submission_complete")) {
					Dictionary<string, object> bonus = (Dictionary<string, object>)scenarioData ["difficulty_submission_complete"];
					scenarioEndData.SubMissionFullCompItem = new BattleModel.ResultItem (bonus);
				}
				// The model gets new end data only when the reply has this block; otherwise any
				// earlier value stays.
				this.model.scenarioQuestEndData = scenarioEndData;
			}

			/// イベントのバトルスコアを get する
			if( _msg.MessageData.ContainsKey("event_score") ) {
				this.model.SetResultEventScore( (Dictionary<string, object>)_msg.MessageData["event_score"] );
			}

			/// カットイン選択情報
			if (_msg.MessageData.ContainsKey ("cutin")) {
				Dictionary<string, object> cutinData = (Dictionary<string, object>)_msg.MessageData["cutin"];
				if( cutinData != null )
				{
					this.model.SetResultCutin (cutinData);
				}
			}

			// Set last, so EndMercenaryWait can proceed only after the model holds the result
			// data.
			this.isReceiveScenarioQuestBattleEnd = true;

			return PacketResult.SUCCESS;
		}
	}

	public class ScenarioQuestBossBattleController : ScenarioQuestBattleController
	{
		public override void initialize()
		{
			// The wave counter is hidden before base initialisation.
			this.uiView.waveCount.SetActive(false);
			base.initialize();
		}

		protected override void InitPlayerParty()
		{
			// Each hero starts 3 units toward negative x from its boss-battle slot; phase 3 of
			// RunBattleWaveStart later moves it onto the slot itself, producing the entry walk.
			base.InitPlayerParty();
			for (int i=0; i<this.model.partyManager.playerParty.Count; ++i){
				Actor actor = this.model.partyManager.playerParty [i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				UnityEngine.Vector3 phasePos = this.model.partyManager.GetHeroFormationBossBattlePosition (i) - UnityEngine.Vector3.right * 3.0f;
				controller.model.SetPosition (phasePos.x, phasePos.y, phasePos.z);
				// Heroes here and enemies in InitBattleWaveStart both use the boss AI.
				actor.logic = new BossBattleCharacterAI (this.model, controller.model);
			}
		}

		public override void InitBattleWaveStart()
		{
			// リセット
			BattlePartyManager partyManager = this.model.partyManager;
			partyManager.ResetParty (CharacterConst.PartyType.ENEMY);
			// The current wave's enemies come from the stacked parties, indexed by waveCount.
			partyManager.enemyParty = partyManager.enemyStackParty [this.model.waveCount];
			this.model.partyManager.InitFormationPosition (this.model.GetNowWavePosition ());

			float bossRadius = 1.0f;
			float deltaScale = 1.0f;
			for (int i=0; i<partyManager.enemyParty.Count; i++) {
				Actor enemyActor = partyManager.enemyParty [i];
				// キャラ
				CharacterBaseController controller = enemyActor.controller as CharacterBaseController;
				controller.view.SetActive (true);
				this.InitActor (enemyActor);
				// Each enemy gets an equal share of the reward mana; 300 over 4 enemies gives 75
				// each.
				controller.model.SetParamMana (this.model.RewardMana / this.model.TotalEnemiesNum);
				// Action timers are staggered by list order: the first enemy keeps 1.0, the second
				// 0.9, the third 0.8.
				controller.model.actionDeltaTime *= deltaScale;
				deltaScale -= 0.1f;
				enemyActor.logic = new BossBattleCharacterAI (this.model, controller.model);

				// 配置位置
				UnityEngine.Vector3 formationPosition = this.model.partyManager.GetEnemyFormationBossBattlePosition (i, bossRadius);
				if (controller.model.info.IsBoss) {
					controller.model.SetScale (controller.model.info.scale);
					if (controller.model.info.scale != 1.0f) {
						// A scaled boss is pushed along x by its scale times its collider radius;
						// scale 2 with radius 0.5 moves it 1.0.
						formationPosition.x += (controller.model.info.scale * controller.view.GetCharacterController.radius);
					}
					controller.model.SetPosition (formationPosition.x, formationPosition.y, formationPosition.z);
					controller.model.SetFormationPosition (formationPosition);

					int cameraId = this.model.CameraId;
					// The camera controller must be a BossCameraController here; it is given the
					// boss's camera id, view and model.
					BossCameraController cameraCntroller = this.cameraController as BossCameraController;
					cameraCntroller.SetBossCameraId ((BattleConst.QuestBattleBossCameraId)cameraId);
					cameraCntroller.SetBossView (controller.view);
					cameraCntroller.SetBossModel (controller.model);
					bossRadius = controller.model.info.scale;
				} else {
					controller.model.SetPosition (formationPosition.x, formationPosition.y, formationPosition.z);
					controller.model.SetFormationPosition (formationPosition);
					// Non-boss enemies start in the BURST animation state.
					controller.model.SetAnimation (CharacterConst.CharacterState.BURST);
				}
			}

			// プレイヤーのポジションをセットする
			List<Actor> partyActors = this.model.partyManager.playerParty;
			deltaScale = 1.0f;
			for (int i=0; i<partyActors.Count; i++) {
				Actor actor = partyActors [i];
				// Null or disabled heroes are skipped; the rest get their formation reset, their
				// next action cleared and their timers staggered like the enemies'.
				if (actor == null || actor.controller.IsEnable () == false)
					continue;
				CharacterBaseModel model = actor.model as CharacterBaseModel;
				model.ResetFormationPosition ();
				model.SetNextAction (0);
				model.SetAttackDeltaMax ();
				model.actionDeltaTime *= deltaScale;
				deltaScale -= 0.1f;
			}
			
			// ウエーブ初期化
			this.model.WaveInit ();
			// Resetting the phase makes RunBattleWaveStart begin at case 0.
			this.waveInitPhase = 0;
		}
		
		public override void RunBattleWaveStart()
		{
			// Moves forward one phase per call as each step completes; after phase 4 the value 5
			// matches no case, so later calls do nothing.
			switch (this.waveInitPhase) {
			case 0:
				this.cameraController.WaveInit ();
				this.waveInitPhase++;
				break;
			case 1:
				if (!this.cameraController.IsStartEffectEnd)
					this.waveInitPhase++;
				break;
			case 2:
				// BGM Se.ぬけぬけ
				SoundPlayer.Instance.PlaySE (SoundPlayer.SE.BATTLE_START);
				// ボスバトル開始演出
				this.uiView.ShowBattleEffect ("boss_battle");
				this.waveInitPhase++;
				break;
			case 3:
				// 移動位置セット
				for (int i=0; i<this.model.partyManager.playerParty.Count; i++) {
					Actor actor = this.model.partyManager.playerParty [i];
					if (actor.controller.IsEnable () == false)
						continue;
					
					CharacterBaseModel model = actor.model as CharacterBaseModel;
					UnityEngine.Vector3 phasePos = this.model.partyManager.GetHeroFormationBossBattlePosition (i);
					// Walks each enabled hero from its offset start onto its slot.
					model.ChangePhaseWaveMove (phasePos.x, phasePos.y, phasePos.z);
					model.SetFormationPosition (phasePos);
				}
				
				// Passive skills fire for both sides once the positions are set.
				this.UsePassiveSkill (CharacterConst.PartyType.PLAYER);
				this.UsePassiveSkill (CharacterConst.PartyType.ENEMY);

				StartCoroutine (this.cameraController.RunBattleStartCamera ());

				// A 1.2-second countdown that phase 4 runs down by frame time; at 60 frames per
				// second this takes about 72 calls.
				this.waveInitTime = 1.2f;
				this.waveInitPhase++;
				break;
			case 4:
				this.waveInitTime -= UnityEngine.Time.deltaTime;
				
				if (this.waveInitTime <= 0f) {
					// When the countdown runs out, the boss HP gauge container is shown and the
					// wave moves to the main phase.
					this.uiView.bossHpGuage.transform.parent.gameObject.SetActive(true);
					this.SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
					this.waveInitPhase++;
				}
				break;
			}
		}
	}
}
