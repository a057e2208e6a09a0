/*
 * Drives an automatic arena battle against another player's party, with the server supplying the
 * setup and judging the result. BattleStart stores the parameters and runs Init, which builds
 * battleData, adjusts the UI and sends packet 2903. ReceiveArenaBattleStart decrypts the reply,
 * fills battleData with the party, enemies, judges and seed, hands it to the model and sets
 * readyForStart. InitBattleWaveStart places both sides, and RunBattleWaveStart steps a phase
 * machine from the camera intro to the main wave phase. BattleEnd encrypts the outcome into packet
 * 2904; its handler stores rankings and rewards, which BattleResultEnd shows before NextScene
 * reloads or leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GrandArenaBattleController : BattleController
	{
		/// <summary>
		/// Static, so the chosen speed carries over to later instances, such as the one created
		/// when NextScene reloads the battle scene.
		/// </summary>
		private static bool highSpeedPlay = false;

		/// <summary>
		/// Shared by Init, both packet handlers, BattleEnd and BattleResultEnd; Init creates it, so
		/// nothing may read it before BattleStart has run.
		/// </summary>
		private Dictionary<string, object> battleData;

		/// <summary>
		/// NewRecord popup instance parented under the result view; BattleResultEnd reads its
		/// NewRecordUIView.
		/// </summary>
		private GameObject newRecord;

		/// <summary>
		/// Ranking panel taken out of the NewRecord prefab and moved onto the Win result panel in
		/// place of the hidden reward line.
		/// </summary>
		private Transform rankingTransform;

		/// <summary>
		/// Starts as own_ranking from the start parameters and is replaced by the ranking in the
		/// 2904 reply; shown when no ranking update arrives.
		/// </summary>
		private int currentRanking;

		/// <summary>
		/// Best-ranking label, first filled from the local player record and later from the server
		/// value in BattleResultEnd.
		/// </summary>
		private Text textBestRanking;

		/// <summary>
		/// Verification value "gk" from the decrypted 2903 reply, sent back unchanged inside the
		/// encrypted 2904 request.
		/// </summary>
		private string arenaClearVerifyKey;

		/// <summary>
		/// Kept so NextScene can reload the battle scene with identical parameters when another
		/// battle follows.
		/// </summary>
		private Dictionary<string, object> battleStartParams;

		public override bool HighSpeedPlay
		{
			get
			{
				return highSpeedPlay;
			}
			set
			{
				highSpeedPlay = value;
			}
		}
		/// <summary>
		/// Always reports true and ignores assignments, so auto play cannot be switched off in this
		/// mode.
		/// </summary>
		public override bool AutoPlay
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		/// <summary>
		/// After the base setup, each player actor is placed at its arena formation position
		/// shifted 5.5 units toward negative x. Phase 4 of RunBattleWaveStart later moves actors to
		/// their formation positions.
		/// </summary>
		protected override void InitPlayerParty()
		{
			base.InitPlayerParty();

			for (int i = 0; i < model.partyManager.playerParty.Count; ++i)
			{
				var actor = model.partyManager.playerParty[i];
				var controller = actor.controller as CharacterBaseController;
				var pos = model.partyManager.GetHeroFormationArenaBattlePosition(i);
				pos.x -= 5.5f;
				controller.model.SetPosition(pos.x, pos.y, pos.z);
			}
		}

		/// <summary>
		/// Loads enemyStackParty[waveCount] as the enemy side, shares out the mana reward, staggers
		/// action timers and gives both sides the same starting ultimate points. It then resets
		/// waveInitPhase so RunBattleWaveStart begins at phase 0.
		/// </summary>
		public override void InitBattleWaveStart()
		{
			BattlePartyManager partyManager = model.partyManager;
			partyManager.ResetParty(CharacterConst.PartyType.ENEMY);
			partyManager.enemyParty = partyManager.enemyStackParty[model.waveCount];
			model.partyManager.InitFormationPosition(model.GetNowWavePosition());
			float deltaRatio = 1f;
			for (int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				controller.view.SetActive(true);
				InitActor(actor);

				// Each enemy carries an equal share of the mana reward. For example, a RewardMana
				// of 100 over a TotalEnemiesNum of 5 gives 20 per enemy.
				controller.model.SetParamMana(model.RewardMana / model.TotalEnemiesNum);

				// Staggers first actions: the first enemy keeps its actionDeltaTime (ratio 1.0),
				// the second gets 0.9 of it, the third 0.8, and so on.
				controller.model.actionDeltaTime = (float)controller.model.actionDeltaTime * deltaRatio;
				deltaRatio -= 0.1f;

				Vector3 formation = model.partyManager.GetEnemyFormationArenaBattlePosition(i);
				controller.model.SetFormationPosition(formation);
				controller.view.Destination = formation;
				var animator = controller.view.GetComponent<Animator>();
				// A random start point between 0 and 0.9 of the clip keeps the enemies' idle
				// animations out of step with each other.
				animator.Play("wait_switch", 0, Random.Range(0f, 0.9f));
			}
			// The player side restarts at ratio 1.0 and gets the same stagger. Null or disabled
			// members are skipped without using up a ratio step.
			deltaRatio = 1f;
			List<Actor> party = model.partyManager.playerParty;
			for (int i = 0; i < party.Count; ++i)
			{
				Actor actor = party[i];
				if (actor == null)
				{
					continue;
				}
				if (!actor.controller.IsEnable())
				{
					continue;
				}
				CharacterBaseModel characterModel = actor.model as CharacterBaseModel;
				characterModel.ResetFormationPosition();
				characterModel.SetAttackDeltaMax();
				characterModel.actionDeltaTime = (float)characterModel.actionDeltaTime * deltaRatio;
				deltaRatio -= 0.1f;
			}

			// Both sides receive the same starting amount, derived from the battle id.
			model.AddUltimatePoint(CalculateBattle.UltimateburstStartPoint(model.BattleId));
			model.AddUltimatePointEnemy(CalculateBattle.UltimateburstStartPoint(model.BattleId));
			ultimateburstController.AddSkillData(CharacterConst.PartyType.ENEMY);
			waveInitPhase = 0;
		}

		/// <summary>
		/// Called repeatedly while the wave starts. Each call handles the phase in waveInitPhase
		/// and advances it when that phase's condition is met, so phases 1, 3 and 5 may span many
		/// calls.
		/// </summary>
		public override void RunBattleWaveStart()
		{
			switch (waveInitPhase)
			{
				case 0:
					// Phase 0 only starts the intro camera coroutine; phase 1 waits until the
					// arena camera reports IsFinished.
					StartCoroutine(cameraController.RunBattleStartCamera());
					waveInitPhase += 1;
					break;
				case 1:
					var grandArenaCameraController = cameraController as GrandArenaCameraController;
					if (grandArenaCameraController.IsFinished)
					{
						cameraController.WaveInit();
						model.WaveInit();
						waveInitPhase += 1;
					}
					break;
				case 2:
					// Frame time is capped at 0.05 s. When the timer runs out it is refilled from
					// the camera's wave time: 2.0 s gives 2.0 − 1.5 − 0.5 = 0.0, and 1.0 s gives
					// 1.0 × 0.65 − 0.5 = 0.15. This phase advances after a single call either way.
					waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					if (waveInitTime <= 0)
					{
						if (cameraController.waveInitTime > 1.5f)
						{
							waveInitTime = cameraController.waveInitTime - 1.5f;
						}
						else
						{
							waveInitTime = cameraController.waveInitTime * 0.65f;
						}
						waveInitTime -= 0.5f;    // メニュー開くまでの時間を残す
					}
					waveInitPhase += 1;
					break;
				case 3:
					// Counts down the remaining time with the same 0.05 s cap before passive
					// skills fire.
					waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					if (waveInitTime <= 0)
					{
						waveInitPhase += 1;
					}
					break;
				case 4:
					// Enemy passives fire before the player's. Then every enabled actor on both
					// sides starts a wave move toward its formation position.
					UsePassiveSkill(CharacterConst.PartyType.ENEMY);
					UsePassiveSkill(CharacterConst.PartyType.PLAYER);

					var party = new List<Actor>();
					party.AddRange(model.partyManager.enemyParty);
					party.AddRange(model.partyManager.playerParty);
					for (int i = 0; i < party.Count; ++i)
					{
						Actor actor = party[i];
						if (!actor.controller.IsEnable())
						{
							continue;
						}
						CharacterBaseModel characterModel = actor.model as CharacterBaseModel;
						CharacterBaseView characterView = actor.view as CharacterBaseView;
						Vector3 waveMovePosition = model.partyManager.GetFormationPosition(actor.ActorId, characterModel.partyType, characterModel.info.type);
						characterView.Destination = new Vector3(0, 0, 0);
						characterModel.ChangePhaseWaveMove(waveMovePosition.x, waveMovePosition.y, waveMovePosition.z);
					}
					// A fixed 1.5 s of movement time, counted in phase 5 with uncapped
					// Time.deltaTime.
					waveInitTime = 1.5f;
					waveInitPhase += 1;
					break;
				case 5:
					waveInitTime -= Time.deltaTime;
					if (waveInitTime <= 0)
					{
						// Advancing to 6 leaves a phase that no case handles, so further calls do
						// nothing until InitBattleWaveStart resets it.
						SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
						waveInitPhase += 1;
					}
					break;
			}
		}

		/// <summary>
		/// BattleStart 非Coroutine から呼ばれる場合があるので、別途Coroutine化したinit()を呼ぶ.
		/// </summary>
		public override void BattleStart(Dictionary<string, object> _params = null)
		{
			// With no packetHandler, an error box is shown, BackScene runs after OK, and no
			// request is sent.
			if (packetHandler == null)
			{
				MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, (sender, result) =>
				{
					BackScene();
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return;
			}
			// Stored before Init runs so NextScene can reuse them.
			battleStartParams = _params;
			StartCoroutine(Init(_params));
		}

		/// <summary>
		/// Init never yields before its final yield break, so its whole body runs inside the
		/// StartCoroutine call. _params must contain questId, battleId, ranking, playerId,
		/// playerName, own_ranking, iconId and frameId.
		/// </summary>
		private IEnumerator Init(Dictionary<string, object> _params)
		{
			// "ranking" holds the rival's ranking until the 2904 reply overwrites it. Keys such as
			// "party", "judges" and "battleData" are added later by ReceiveArenaBattleStart.
			battleData = new Dictionary<string, object>
			{
				{ "questId", _params["questId"].ToInt() },
				{ "battleId", _params["battleId"].ToInt() },
				{ "battleMode", 8 },
				{ "isAutoEnable", false },
				{ "IsResultStar", false },
				{ "ranking", _params["ranking"].ToInt() },
				{ "rivalId", _params["playerId"].ToInt() },
				{ "rivalName", _params["playerName"].ToString() }
			};

			// Sends the rival's ranking and player id. battleData already exists at this point,
			// and the reply handler depends on that because it adds keys to it.
			Network.Instance.GameServer.Send(PacketMessage.Create(2903,
				new Dictionary<string, object>
				{
					{ "rival_ranking", _params["ranking"].ToInt() },
					{ "rival_player_id", _params["playerId"].ToInt() }
				}, 30));
			currentRanking = _params["own_ranking"].ToInt();

			GameObject uiRoot = GameObject.Find("UIRoot");
			// ヘッダーボタン表示切替
			GameObject waveTime = uiRoot.transform.Find("HeaderArea/WaveTime").gameObject;
			if (waveTime != null)
			{
				waveTime.SetActive(false);
			}
			GameObject waveCount = uiRoot.transform.Find("HeaderArea/WaveCount").gameObject;
			if (waveCount != null)
			{
				waveCount.SetActive(false);
			}
			GameObject tresure = uiRoot.transform.Find("HeaderArea/Tresure").gameObject;
			if (tresure != null)
			{
				tresure.SetActive(false);
			}
			GameObject mana = uiRoot.transform.Find("HeaderArea/Mana").gameObject;
			if (mana != null)
			{
				mana.SetActive(false);
			}
			GameObject button = uiRoot.transform.Find("HeaderArea/ButtonPause").gameObject;
			if (button != null)
			{
				button.SetActive(false);
			}
			// The auto button is shown locked, with its press indicator on, matching AutoPlay
			// being forced on.
			GameObject lockIcon = uiRoot.transform.Find("ButtonAuto/LockIcon").gameObject;
			if (lockIcon != null)
			{
				lockIcon.SetActive(true);
			}
			GameObject pressProgress = uiRoot.transform.Find("ButtonAuto/Press").gameObject;
			if (pressProgress != null)
			{
				pressProgress.SetActive(true);
			}

			var totalAttack = uiRoot.transform.Find("UIPopupRoot/ResultView/TotalAttackValuesPopup").GetComponent<TotalAttackValuesPopup>();
			if (totalAttack != null)
			{
				totalAttack.SetRivalPlayerName(_params["playerName"].ToString());
			}

			// Fight banner, added inactive under the UI root, with "(Clone)" stripped so its name
			// matches the prefab's.
			GameObject prefab = Resources.Load<GameObject>("UI/Arena/Arenabattlefight");
			GameObject instance = Instantiate(prefab);
			if (instance != null)
			{
				instance.SetActive(false);
				instance.name = instance.name.Replace("(Clone)", string.Empty);
				instance.transform.SetParent(uiRoot.transform, false);
			}

			// The same name-plate prefab is instantiated twice: "PlayerName" for the local player
			// and "RivalName" for the opponent. Each gets an avatar icon at x −70, scaled to 0.8,
			// and starts inactive.
			prefab = Resources.Load<GameObject>("UI/Arena/ArenaPlayerName");
			instance = Instantiate(prefab);
			if (instance != null)
			{
				instance.name = "PlayerName";
				instance.transform.SetParent(uiRoot.transform, false);
				var playerIcon = AvatarHelper.CreateIcon(GameManager.GetPlayer().iconId, GameManager.GetPlayer().iconFrameId, GameManager.GetPlayer().playerId);
				if (playerIcon != null)
				{
					playerIcon.transform.localPosition = new Vector3(-70, 0, 0);
					playerIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					playerIcon.transform.SetParent(instance.transform.Find("IconEmitter").transform, false);
				}

				instance.transform.Find("PlayerName").GetComponent<StyledText>().text = GameManager.GetPlayer().name;
				instance.SetActive(false);
			}

			instance = Instantiate(prefab);
			if (instance != null)
			{
				instance.name = "RivalName";
				instance.transform.SetParent(uiRoot.transform, false);
				var rivalIcon = AvatarHelper.CreateIcon(_params["iconId"].ToInt(), _params["frameId"].ToInt(), _params["playerId"].ToInt());
				if (rivalIcon != null)
				{
					rivalIcon.transform.localPosition = new Vector3(-70, 0, 0);
					rivalIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					rivalIcon.transform.SetParent(instance.transform.Find("IconEmitter").transform, false);
				}

				instance.transform.Find("PlayerName").GetComponent<StyledText>().text = _params["playerName"].ToString();
				instance.SetActive(false);
			}

			// The NewRecord popup stays inactive. Its Ranking child is moved onto the Win panel
			// 200 units down, while the LineReward line is hidden.
			prefab = Resources.Load<GameObject>("UI/Arena/NewRecord");
			newRecord = Instantiate(prefab);
			if (newRecord != null)
			{
				newRecord.SetActive(false);
				newRecord.name = newRecord.name.Replace("(Clone)", string.Empty);
				newRecord.transform.SetParent(uiRoot.transform.Find("UIPopupRoot/ResultView"), false);
				rankingTransform = newRecord.transform.Find("Ranking");
				if (rankingTransform != null)
				{
					uiRoot.transform.Find("UIPopupRoot/ResultView/Win/LineReward").gameObject.SetActive(false);
					rankingTransform.SetParent(uiRoot.transform.Find("UIPopupRoot/ResultView/Win"), false);
					rankingTransform.localPosition = new Vector3(0, -200, 0);
					rankingTransform.gameObject.SetActive(false);

					Transform bestRanking = rankingTransform.Find("LatestRank/TextRank");
					if (bestRanking != null)
					{
						textBestRanking = bestRanking.GetComponent<StyledText>();
						// A highest ranking of 0 is shown as "-". Any other value is inserted into
						// the localized "place" pattern.
						textBestRanking.text = string.Format(I18n.Instance.t("place", string.Empty), GameManager.GetPlayer().grandArenaHighestRanking == 0 ? "-" : GameManager.GetPlayer().grandArenaHighestRanking.ToString());
					}
				}
			}

			var camera = cameraController as GrandArenaCameraController;
			camera.SetUIData(uiRoot.transform);
			yield break;
		}

		/// <summary>
		/// Sends the battle outcome as packet 2904 and clears readyForStart until a reply handler
		/// sets it again. It needs battleData["party"] from the 2903 reply; if that is not a
		/// character list, nothing is sent. _params must hold "judge", and "decision" is optional.
		/// </summary>
		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			readyForStart = false;

			var characterIds = new List<int>();
			var party = battleData["party"] as List<Character>;
			if (party == null)
			{
				return;
			}

			// ステに保存状態で使われてしまうと、補正以前の値が保存されてしまうので補正前の値でクリーンアップしておく
			LevelUpCharacterUIView.Finalized();

			foreach (Character character in party)
			{
				LevelUpCharacterUIView.AddCharactersParamBeforeResult(character);
				characterIds.Add(character.characterId);
			}

			// "gk" returns the verification value from the start reply; battle_count comes from
			// the model.
			var clearParams = new Dictionary<string, object>
				{
					{ "gk", arenaClearVerifyKey },
					{ "judge", _params["judge"] },
					{ "character_ids", characterIds },
					{ "battle_count", model.BattleCount }
				};
			if (_params.ContainsKey("decision"))
			{
				clearParams.Add("decision", _params["decision"].ToInt());
			}

			// The request is serialized to JSON, encrypted with the RC4 class under
			// RSAUtils.SharedKey and Base64-encoded. This is the reverse of how the 2903 reply is
			// decoded.
			var jsonString = JsonUtils.CustomJson.SerializeObject(clearParams);

			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			var encryptedKey = rc4.Encrypt(jsonString);
			string clearKey = System.Convert.ToBase64String(encryptedKey);

			Network.Instance.GameServer.Send(PacketMessage.Create(2904,
				new Dictionary<string, object>
				{
					{ "enc", clearKey }
				}, 30));
		}

		/// <summary>
		/// Forwards the wave parameters unchanged as packet 60004.
		/// </summary>
		public override void WaveEnd(Dictionary<string, object> _params = null)
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(60004, _params, 30));
		}

		/// <summary>
		/// Applies the 2904 results to the result screen. Without "updateRanking", the view only
		/// shows currentRanking. With it, SetRecord receives the ranking, the updated ranking, the
		/// best ranking and the gem and mana rewards, and the popup is shown.
		/// </summary>
		public override void BattleResultEnd(Dictionary<string, object> _params = null)
		{
			// サーバーの値でベストランキングを更新
			if (textBestRanking != null && battleData.ContainsKey("bestRanking"))
			{
				textBestRanking.text = string.Format(I18n.Instance.t("place", string.Empty), battleData["bestRanking"].ToInt());
			}

			NewRecordUIView view = newRecord.GetComponent<NewRecordUIView>();
			if (!battleData.ContainsKey("updateRanking"))
			{
				if (view != null)
				{
					view.SetResultRanking(currentRanking);
				}
				return;
			}

			if (view == null)
			{
				return;
			}
			view.SetRecord(battleData["ranking"].ToInt(), battleData["updateRanking"].ToInt(), battleData["bestRanking"].ToInt(), battleData["reward_gem"].ToInt(), battleData["reward_mana"].ToInt());
			view.Show();
		}

		/// <summary>
		/// If another battle is queued, the battle scene reloads with the same start parameters;
		/// otherwise play returns to the arena scene.
		/// </summary>
		public override void NextScene()
		{
			if (model.IsNextBattleExist())
			{
				// 次のバトル
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, battleStartParams);
			}
			else
			{
				BackScene();
			}
		}

		/// <summary>
		/// On any error state, a message is shown (a level-limit code gets its own text) and
		/// BackScene runs after OK. Otherwise the "enc" payload is Base64-decoded, RC4-decrypted
		/// with the shared key and parsed as JSON before the battle is set up. The handler always
		/// returns SUCCESS.
		/// </summary>
		[PacketDispatch(2903)]
		public PacketResult ReceiveArenaBattleStart(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == StateConst.STATE_ARENA_LEVEL_LIMIT)
				{
					MessageBox.Show(I18n.Instance.t("error_level_not_enough", "error"), (sender, result) =>
					{
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), (sender, result) =>
					{
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				}
				return PacketResult.SUCCESS;
			}

			var dicEnc = (System.Collections.Generic.Dictionary<string, object>)_msg.MessageData;
			if (!dicEnc.ContainsKey("enc"))
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), (sender, result) =>
				{
					BackScene();
				}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return PacketResult.SUCCESS;
			}

			var rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);

			var data = dicEnc["enc"].ToString();
			var bytes = (System.Convert.FromBase64String(data));

			var dic = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(rc4.Decrypt(bytes));

			// プレイヤーキャラ
			var playerPartys = new List<Character>();
			// Ids that the local character holder cannot resolve are dropped, so the party may be
			// shorter than the server's list.
			foreach (var playerCharacterId in (System.Collections.IList)dic["player_character_ids"])
			{
				Character playerCharacter = GameManager.Instance.charactersHolder.Get(playerCharacterId.ToInt());
				if (playerCharacter != null)
				{
					playerPartys.Add(playerCharacter);
				}
			}
			battleData.Add("party", playerPartys);

			//敵キャラ
			foreach (System.Collections.IDictionary enemyCharacters in (System.Collections.IList)dic["rival_characters"])
			{
				Enemy enemy = Enemy.Create((System.Collections.Generic.Dictionary<string, object>)enemyCharacters);
				enemies.Add(enemy);
			}

			arenaClearVerifyKey = dic["gk"].ToString();

			int MaxCount = dic["max_battle_count"].ToInt();
			battleData.Add("max_battle_count", MaxCount);
			battleData.Add("battle_count", dic["battle_count"].ToInt());

			var judges = new List<int>();
			if (dic.ContainsKey("judges"))
			{
				foreach (var judge in (System.Collections.IList)dic["judges"])
				{
					judges.Add(judge.ToInt());
				}
			}
			// Pads judges with 0 up to max_battle_count. For example, a maximum of 3 with one
			// judge received gives [judge, 0, 0].
			while (judges.Count < MaxCount)
			{
				judges.Add(0);
			}
			battleData.Add("judges", judges);

			if (dic.ContainsKey("battle_timeout_sec"))
			{
				battleData.Add("wave1Time", dic["battle_timeout_sec"].ToInt());
			}

			// Seeds BattleRandom with the value supplied by the server.
			BattleRandom.Init(dic["seed"].ToInt());

			// Enemies are placed as wave1 of the arena stage.
			var arenaBattleData = new Dictionary<string, object>();
			arenaBattleData.Add("stageId", dic["grand_arena_stage_id"].ToInt());
			arenaBattleData.Add("wave1", enemies);
			battleData.Add("battleData", arenaBattleData);

			// Only the timeout decision sets isJudgmentTimeout; other decision values leave it
			// unchanged.
			if (dic.ContainsKey("arena_battle_decision"))
			{
				int decision = dic["arena_battle_decision"].ToInt();
				if (decision == BattleConst.ARENA_BATTLE_JUDGMENT_TIMEOUT)
				{
					isJudgmentTimeout = true;
				}
			}

			// readyForStart is raised only after the model has been initialised from battleData.
			model.InitBattle(battleData);
			model.autoPlay = true;
			model.isAutoEnemyBurst = true;

			readyForStart = true;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// On failure, an error is shown and the arena scene is loaded. If is_next is true, the
		/// next battle is scheduled on the model. Only when no next battle exists are the judges,
		/// per-battle character lists, ranking and rewards stored for BattleResultEnd.
		/// readyForStart is set on both success paths.
		/// </summary>
		[PacketDispatch(2904)]
		public PacketResult ReceiveArenaBattleEnd(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result) =>
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA, null);
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return PacketResult.SUCCESS;
			}
			// 次バトルの情報があれば更新
			if (_msg.MessageData.ContainsKey("is_next") && System.Convert.ToBoolean(_msg.MessageData["is_next"]))
			{
				model.SetNextBattle(_msg.MessageData["rest_next_battle_second"].ToInt());
			}
			if (!model.IsNextBattleExist())
			{
				// 結果報告
				var judge = BattleConst.Judge.NONE;
				judge = (BattleConst.Judge)_msg.MessageData["total_judge"].ToInt();

				var judges = new List<BattleConst.Judge>();
				foreach (int value in (System.Collections.IList)_msg.MessageData["judges"])
				{
					judges.Add((BattleConst.Judge)value);
				}

				//プレイヤーキャラ
				var playerCharacters = new List<List<Character>>();

				//キャラクター
				foreach (var battleRecord in (System.Collections.IList)_msg.MessageData["player_characters"])
				{
					var Players = new List<Character>();
					// Unresolved ids are kept here as null entries, so each inner list has the
					// length the server sent.
					foreach (var id in (System.Collections.IList)battleRecord)
					{
						Character player = GameManager.Instance.charactersHolder.Get(id.ToInt());
						Players.Add(player);
					}
					playerCharacters.Add(Players);
				}
				model.SetBattleResult(judge, judges, playerCharacters);

				// Replaces the rival's ranking from Init with the player's ranking after the
				// battle. updateRanking and bestRanking are added only when the server sends them.
				battleData["ranking"] = _msg.MessageData["ranking"].ToInt();
				if (_msg.MessageData.ContainsKey("update_ranking_num"))
				{
					battleData.Add("updateRanking", _msg.MessageData["update_ranking_num"].ToInt());
				}
				if (_msg.MessageData.ContainsKey("origin_best_grand_arena_ranking"))
				{
					battleData.Add("bestRanking", _msg.MessageData["origin_best_grand_arena_ranking"].ToInt());
				}

				// Rewards default to 0, so BattleResultEnd can read both keys whenever
				// updateRanking is present.
				battleData["reward_gem"] = 0;
				if (_msg.MessageData.ContainsKey("best_ranking_reward_gem"))
				{
					battleData["reward_gem"] = _msg.MessageData["best_ranking_reward_gem"].ToInt();
				}

				battleData["reward_mana"] = 0;
				if (_msg.MessageData.ContainsKey("best_ranking_reward_mana"))
				{
					battleData["reward_mana"] = _msg.MessageData["best_ranking_reward_mana"].ToInt();
				}

				currentRanking = _msg.MessageData["ranking"].ToInt();
			}
			readyForStart = true;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Error replies are ignored and leave readyForStart unchanged; a successful reply sets it.
		/// </summary>
		[PacketDispatch(60002)]
		public PacketResult ReceivedBattleLog(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				return PacketResult.SUCCESS;
			}
			readyForStart = true;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Always loads the arena scene with no parameters.
		/// </summary>
		public override void BackScene()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA, null);
		}
	}
}
