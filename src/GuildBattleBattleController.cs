/*
 * Runs one guild battle as a round trip with the game server and steps through the wave-start
 * sequence. BattleStart sends the party and target cell. Init then waits until ReceiveBattleStart
 * has decrypted the reply, filled battleData with the rival enemies, burst points, rival status
 * and seed, and cleared waiting; only then is the model initialised and readyForStart set.
 * InitBattleWaveStart places both parties, and RunBattleWaveStart advances through numbered phases
 * held in waveInitPhase. BattleEnd encrypts the outcome and sends it, and End waits for
 * ReceiveBattleEnd the same way, so the waiting flag is the handshake between each send, its
 * coroutine and its handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Saga.JsonUtils;

namespace Saga
{
	/// <summary>
	/// GuildBattle controller.
	/// </summary>
	public class GuildBattleBattleController : BattleController
	{
		/// <summary>
		/// Both flags are static, so the chosen speed and auto setting are shared by every instance
		/// of this controller and are exposed through the overridden properties below.
		/// </summary>
		protected static bool highSpeedPlay = false;
		protected static bool autoPlay;
		/// <summary>
		/// Set only by ReceiveBattleEnd for error states it does not handle itself; End reads it
		/// after waiting clears, shows a closing error and leaves the scene.
		/// </summary>
		public bool isError = false;

		protected Dictionary<string, object> battleData;

		protected int targetCellId;

		/// <summary>
		/// Taken from "gbk" in the decrypted start reply and sent back inside the encrypted end
		/// payload.
		/// </summary>
		protected string guildBattleClearVerifyKey;

		protected BattleConst.Judge judge;

		/// <summary>
		/// Stays 0 unless End sees a WIN judge, in which case it becomes 1; BackScene hands it to
		/// the guild battle scene.
		/// </summary>
		protected int updateCompleteRate;

		/// <summary>
		/// -1 means no value was given; it is set from the rival "init_ac" entry and used as the
		/// default skill point for rival statuses only when it is above 0.
		/// </summary>
		public int enemyInitSkillPoint = -1;

		/// <summary>
		/// Both stay -1 until the start reply arrives; InitBattleWaveStart adds 0 for any negative
		/// value.
		/// </summary>
		public int playerBurstPoint = -1;
		public int enemyBurstPoint = -1;

		/// <summary>
		/// True from a send until its packet handler clears it; Init and End yield one frame at a
		/// time while it holds.
		/// </summary>
		public bool waiting{ get; protected set;}

		public GuildBattleBattleController ()
		{
		}

		#region BattleController method

		public override bool HighSpeedPlay {
			get {
				return highSpeedPlay;
			}
			set {
				highSpeedPlay = value;
			}
		}
		public override bool AutoPlay {
			get {
				return autoPlay;
			}
			set {
				autoPlay = value;
			}
		}

		#endregion



		protected override void InitPlayerParty() {
			base.InitPlayerParty ();

			for (int i = 0; i < model.partyManager.playerParty.Count; i++) {
				Actor actor = model.partyManager.playerParty [i];
				CharacterBaseController actorController = (CharacterBaseController)actor.controller;	
				Vector3 arrangePosition = model.partyManager.GetHeroFormationArenaBattlePosition (i);
				// Each hero is moved 5.5 units left on x from its arena formation slot.
				arrangePosition.x = arrangePosition.x - 5.5f;
				actorController.model.SetPosition (arrangePosition.x, arrangePosition.y, arrangePosition.z);
			}
		}
		public override void InitBattleWaveStart() {
			BattlePartyManager partyManager = model.partyManager;
			partyManager.ResetParty (CharacterConst.PartyType.ENEMY);

			// The previous enemy party is reset first, then the party for the current wave is
			// taken from the stacked parties by waveCount.
			partyManager.enemyParty = partyManager.enemyStackParty [model.waveCount];
			model.partyManager.InitFormationPosition (model.GetNowWavePosition());

			float deltaTime = 1.0f;
			for (int i = 0; i < partyManager.enemyParty.Count; i++) {
				Actor enemyActor = partyManager.enemyParty [i];
				CharacterBaseController enemyActorController = (CharacterBaseController)enemyActor.controller;	
				enemyActorController.view.SetActive (true);
				InitActor (enemyActor);

				// Reward mana is divided by the total enemy count and given to each enemy.
				enemyActorController.model.SetParamMana (model.RewardMana / model.TotalEnemiesNum);

				// Staggers the action timers: the first enemy keeps its full delay and each next
				// one is scaled by 0.1 less, so 1.0, 0.9, 0.8 and so on.
				enemyActorController.model.actionDeltaTime = enemyActorController.model.actionDeltaTime * deltaTime;
				deltaTime -= 0.1f;

				Vector3 arrangePosition = model.partyManager.GetEnemyFormationArenaBattlePosition (i);
				enemyActorController.model.SetFormationPosition (arrangePosition);
				enemyActorController.view.Destination = arrangePosition;
				Animator componentAnim = enemyActorController.view.GetComponent<Animator>();
				// Each enemy starts the wait animation at a random point between 0 and 0.9 of its
				// length, so idle poses are out of step.
				componentAnim.Play("wait_switch", 0, UnityEngine.Random.Range(0.0f, 0.9f));
			}

			// The factor is reset so players get their own 1.0, 0.9, ... sequence, which skips
			// null and disabled actors without using up a step.
			deltaTime = 1.0f;

			List<Actor> charaList = model.partyManager.playerParty;
			for (int i = 0; i < charaList.Count; i++)
			{
				Actor actor = charaList[i];
				if (actor == null) continue;
				if(! actor.controller.IsEnable()) continue;

				CharacterBaseModel actorModel = (CharacterBaseModel)actor.model;
				actorModel.ResetFormationPosition ();
				actorModel.SetAttackDeltaMax ();
				actorModel.actionDeltaTime = actorModel.actionDeltaTime * deltaTime;
				deltaTime -= 0.1f;
			}

			model.AddUltimatePoint (playerBurstPoint >= 0 ? playerBurstPoint : 0);
			model.AddUltimatePointEnemy (enemyBurstPoint >= 0 ? enemyBurstPoint : 0);
			this.ultimateburstController.AddSkillData (CharacterConst.PartyType.ENEMY);

			// Restarts RunBattleWaveStart at phase 0.
			waveInitPhase = 0;
		}
		/// <summary>
		/// Each call advances at most one phase. Phase 0 starts the start camera, 1 waits for it to
		/// finish, 2 and 3 count down, 4 fires passive skills and moves everyone to formation, 5
		/// waits 1.5 seconds and then enters the main wave phase. After that, calls do nothing.
		/// </summary>
		public override void RunBattleWaveStart() {
			switch (waveInitPhase)
			{
			case 0:
				StartCoroutine(cameraController.RunBattleStartCamera());
				waveInitPhase++;
				break;
			case 1:
				// Assumes the camera controller is a GuildBattleCameraController; any other type
				// throws an InvalidCastException here.
				GuildBattleCameraController gBCameraContoller = (GuildBattleCameraController)cameraController;
				if (gBCameraContoller.IsFinished)
				{
					cameraController.WaveInit();
					model.WaveInit();
					waveInitPhase++;
				}
				break;
			case 2:
				// Each step takes off at most 0.05 seconds, so one slow frame cannot skip most of
				// the wait.
				waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
				if (waveInitTime <= 0.0f)
				{
					// Worked values from the camera time: 3.0 gives 1.5 - 0.5 = 1.0; 2.0 gives 0.5
					// - 0.5 = 0.0; 1.0 gives 0.65 - 0.5 = 0.15.
					if (1.5f < cameraController.waveInitTime)
					{
						waveInitTime = cameraController.waveInitTime - 1.5f;
					}
					else
					{
						waveInitTime = cameraController.waveInitTime * 0.65f;
					}
					waveInitTime -= 0.5f;
				}
				// Phase 2 advances whether or not the countdown had reached zero; the value is
				// only recomputed when it had, and phase 3 keeps counting down.
				waveInitPhase++;
				break;
			case 3:
				waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
				if (waveInitTime <= 0.0f)
				{
					waveInitPhase++;
				}

				break;
				
			case 4:

				// Enemy passives are applied before player passives.
				UsePassiveSkill(CharacterConst.PartyType.ENEMY);
				UsePassiveSkill(CharacterConst.PartyType.PLAYER);

				List<Actor> actors = new List<Actor>();
				actors.AddRange(model.partyManager.enemyParty);
				actors.AddRange(model.partyManager.playerParty);
				for(int i = 0; i < actors.Count; i++) {
					Actor actor = actors[i];
					if (! actor.controller.IsEnable()) continue;

					CharacterBaseModel actorModel = (CharacterBaseModel)actor.model;
					Vector3 formationPos = model.partyManager.GetFormationPosition(actor.ActorId, actorModel.partyType, actorModel.info.type);
					actorModel.ChangePhaseWaveMove(formationPos.x, formationPos.y, formationPos.z);
				}
				waveInitTime = 1.5f;
				waveInitPhase++;
				break;
				
			case 5:
				// This wait uses the unclamped Time.deltaTime, unlike phases 2 and 3.
				waveInitTime -= Time.deltaTime;
				if (waveInitTime <= 0.0f)
				{
					SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
					waveInitPhase++;
				}
				break;
				
			default:
				break;
			}
		}

		#region private method

		/// <summary>
		/// Returns the character ids in party order, or an empty list for an empty party.
		/// </summary>
		protected List<int> MakeCharacterIds(List<Character> _partyList)
		{
			List<int> ids = new List<int>();
			for (int i = 0; i < _partyList.Count; i++)
			{
				ids.Add(_partyList[i].characterId);
			}

			return ids;
		}

		protected void HideHeaderArea()
		{
			var ur = GameObject.Find("UIRoot");
			var waveTime = ur.transform.Find("HeaderArea/WaveTime").gameObject;
			if (waveTime != null)
				waveTime.SetActive(false);
			var waveCount = ur.transform.Find("HeaderArea/WaveCount").gameObject;
			if (waveCount != null)
				waveCount.SetActive(false);
			var treasure = ur.transform.Find("HeaderArea/Tresure").gameObject;
			if (treasure != null)
				treasure.SetActive(false);
			var mana = ur.transform.Find("HeaderArea/Mana").gameObject;
			if (mana != null)
				mana.SetActive(false);
		}

		#endregion

		#region BattleController method

		/// <summary>
		/// _params must be non-null and hold "characterIds" as a List&lt;Character&gt;. Without a
		/// packet handler, an error box returns to the guild battle scene before anything is sent.
		/// </summary>
		public override void BattleStart(Dictionary<string, object> _params = null)
		{
			// not connecting network
			if (packetHandler == null)
			{
				MessageBox.Show(I18n.Instance.t("error_unexpected", "error"), string.Empty, (sender, result) => {
					BackScene ();
				}, TextAnchor.UpperCenter);
				return;
			}

			if (_params.ContainsKey ("targetCellId")) {
				targetCellId = _params["targetCellId"].ToInt();
			}

			// Fixed header values; SetGuildBattleBattleStartParameter adds the enemy wave, stage
			// and timeout before Init hands this to the model.
			battleData = new Dictionary<string, object>() {
				{"questId", 1},
				{"battleId", 9},
				{"battleMode", 9},
				{"party", _params["characterIds"] as List<Character>},
				{"isAutoEnable", true},
				{"isResultStar", false}
			};

			HideHeaderArea ();

			{
				GameObject ui = GameObject.Find ("UIRoot");
				// Turns on the pressed state of the auto button.
				var autoObj = ui.transform.Find ("ButtonAuto/Press").gameObject;
				if (autoObj != null)
					autoObj.SetActive (true);
			}

			// Set before sending so Init cannot go on before the reply is handled.
			waiting = true;
			// network send process wait until gotten response for start battle
			Network.Instance.GameServer.Send(PacketMessage.Create(8016,
				new Dictionary<string, object>() {
					{"target_cell_id", targetCellId},
					{"party", new Dictionary<string, object>() {
						{"own", MakeCharacterIds(_params["characterIds"] as List<Character>)}
					}}
				}, 30));

			StartCoroutine(Init());

		}

		private IEnumerator Init() {

			while (waiting) {
				yield return null;
			}

			// Runs only after ReceiveBattleStart has completed battleData and cleared waiting.
			model.InitBattle (battleData);
			model.isAutoEnemyBurst = true;

			readyForStart = true;
		}

		/// <summary>
		/// Receives the battle start response from gd battle
		/// </summary>
		/// <param name='_msg'>
		/// _msg
		/// </param>
		[PacketDispatch(8016)]
		public PacketResult ReceiveBattleStart(IMessage _msg) {

			// Every error path shows a message and goes back to the guild battle scene; waiting is
			// left set, so Init never initialises the model.
			if (! _msg.IsStateOK)
			{
				// These two groups of state codes show the message for that code; any other
				// failure shows the generic connection error.
				if(_msg.StateCode == 8020 || _msg.StateCode == 8021){
					MessageBox.Show(_msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				if(_msg.StateCode == 8035 || _msg.StateCode == 8003 || _msg.StateCode == 8018){
					MessageBox.Show(_msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult result) {
					BackScene();
				}, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			// hash明白化
			if (! _msg.MessageData.ContainsKey ("enc"))
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult result) {
					BackScene();
				}, MessageBoxConst.MsgBoxButton.OK);
				return PacketResult.SUCCESS;
			}

			// The "enc" field is Base64, decoded and then decrypted with RC4 keyed by
			// RSAUtils.SharedKey; the plain text is JSON.
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] cipherBytes = Convert.FromBase64String(_msg.MessageData["enc"].ToString());
			string responseStr = rc4.Decrypt(cipherBytes);

			Dictionary<string, object> responseNode = (Dictionary<string, object>)MiniJSON.Json.Deserialize(responseStr);
			SetGuildBattleBattleStartParameter (responseNode);

			// Cleared only after all parameters are stored, which lets Init continue.
			waiting = false;

			return PacketResult.SUCCESS;
		}

		protected void SetGuildBattleBattleStartParameter(Dictionary<string, object> decData)
		{
			// "gbk", "rival_characters", "guild_battle_stage_id" and "seed" are read without a
			// check, so a reply missing any of them throws.
			guildBattleClearVerifyKey = decData["gbk"].ToString();

			// Enemies are added to the inherited list in reply order; the status loop below
			// matches them by this index.
			foreach(Dictionary<string, object> characterData in (IList)decData["rival_characters"])
			{
				Enemy enemy = Enemy.Create(characterData);
				enemies.Add(enemy);
			}

			// Both sides start from the same point derived from the battle id unless the reply
			// gives an "lb" value for that side.
			playerBurstPoint = CalculateBattle.UltimateburstStartPoint(model.BattleId);
			enemyBurstPoint = CalculateBattle.UltimateburstStartPoint(model.BattleId);
			enemyInitSkillPoint = -1;

			if (decData.ContainsKey ("battle")) {
				Dictionary<string, object> battles = (Dictionary<string, object>)decData["battle"];
				if (battles.ContainsKey ("own")) {
					 Dictionary<string, object> battleOwn = (Dictionary<string, object>)battles["own"];
					if (battleOwn.ContainsKey ("lb")) {
						playerBurstPoint = (battleOwn["lb"]).ToInt();
					}
				}
				if (battles.ContainsKey ("rival")) {
					Dictionary<string, object> battleRivar = (Dictionary<string, object>)battles["rival"];
					if (battleRivar.ContainsKey ("lb")) {
						enemyBurstPoint = (battleRivar["lb"]).ToInt();
					}
					if (battleRivar.ContainsKey ("init_ac")) {
						enemyInitSkillPoint = (battleRivar["init_ac"]).ToInt();
					}
				}
			}

			if (decData.ContainsKey("rival_characters_status"))
			{
				IList rivalCharactersStatus = (IList)decData["rival_characters_status"];

				if (rivalCharactersStatus != null)
				{
					Dictionary<Enemy, BattleCharacterStatus> cs = new Dictionary<Enemy, BattleCharacterStatus>();

					// Statuses are matched to enemies by index, up to the shorter list: 5 statuses
					// and 3 enemies pair only the first 3.
					int count = rivalCharactersStatus.Count;
					if (enemies.Count < count)
					{
						count = enemies.Count;
					}

					for(int i = 0; i < count; i++)
					{
						if(rivalCharactersStatus[i] == null || enemies[i] == null)
						{
							continue;
						}

						Dictionary<string, object> charDict = (Dictionary<string, object>)rivalCharactersStatus[i];
						var status = new BattleCharacterStatus();
						
						if (charDict.ContainsKey("index")) status.index = charDict["index"].ToInt();
						if (charDict.ContainsKey("hp")) status.currentHp = charDict["hp"].ToInt();
						// "ac" overrides the init_ac default, and init_ac is applied only when it
						// is positive.
						if (0 < enemyInitSkillPoint) status.skillPoint = enemyInitSkillPoint;
						if (charDict.ContainsKey("ac")) status.skillPoint = charDict["ac"].ToInt();
						
						cs.Add(enemies[i], status);
					}

					battleData.Add ("enemy1CharactersStatus", cs);
				}
			}

			Dictionary<string, object> bData = new Dictionary<string, object>();
			bData.Add("stageId", decData["guild_battle_stage_id"].ToInt());
			bData.Add("wave1", enemies);

			battleData.Add("battleData", bData);
			if (decData.ContainsKey("battle_timeout_sec"))
			{
				battleData.Add("wave1Time", decData["battle_timeout_sec"].ToInt());
			}

			// BattleRandom is seeded from the server value before Init starts the model.
			BattleRandom.Init(decData["seed"].ToInt());
		}

		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			// AddGuildBattleParam fills _params by reference; "judge", "party_own" and
			// "party_rival" are read from it below.
			model.AddGuildBattleParam (ref _params);
			readyForStart = false;
			LevelUpCharacterUIView.Finalized ();
			foreach (Character c in model.PartyUnits)
			{
				LevelUpCharacterUIView.AddCharactersParamBeforeResult(c);
			}
			// Stored so End can tell a win after the reply arrives.
			judge = (BattleConst.Judge)_params["judge"];
			string sendData = CustomJson.SerializeObject(new Dictionary<string, object> {
				{"gbk", guildBattleClearVerifyKey},
				{"target_cell_id", targetCellId},
				{"judge", _params["judge"]},
				{"character_ids", MakeCharacterIds(model.PartyUnits)},
				{"party", new Dictionary<string, object> {
					{"own", _params["party_own"]},
					{"rival", _params["party_rival"]}
				}}
			});

			// The payload is encrypted with the same RC4 shared key as the start reply and sent as
			// Base64 in "enc".
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] cipherBytes = rc4.Encrypt(sendData);
			string cipherBase64String = Convert.ToBase64String(cipherBytes);

			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(8017,
				new Dictionary<string, object>() {
				{"enc", cipherBase64String}
			}, 30));

			StartCoroutine(End());
		}

		private IEnumerator End()
		{
			while (waiting) {
				yield return null;
			}

			// Set by ReceiveBattleEnd for unhandled error states; readyForStart then stays false.
			if (isError)
			{
				MessageBox.Show(I18n.Instance.t("error_close_process", "error"), null, delegate(object sender, MessageBoxConst.MsgBoxResult resultOK){
					BackScene();
				}, TextAnchor.MiddleCenter);
				yield break;
			}
			if(judge == BattleConst.Judge.WIN)
			{
				updateCompleteRate = 1;
			}

			readyForStart = true;
		}

		/// <summary>
		/// Receives the battle result response from BattleResults.
		/// </summary>
		/// <param name='_msg'>
		/// _msg
		/// </param>
		[PacketDispatch(8017)]
		public PacketResult ReceiveBattleEnd(IMessage _msg) {

			// For the listed codes the handler returns to the scene directly and leaves waiting
			// set; any other failure sets isError before clearing waiting, so End shows the
			// closing error.
			if (! _msg.IsStateOK)
			{
				if(_msg.StateCode == 8035 || _msg.StateCode == 8018){
					MessageBox.Show(_msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				isError = true;
				waiting = false;
				return PacketResult.SUCCESS;
			}

			// "results" is optional; without it the model gets no results, but End still goes on.
			if (_msg.MessageData.ContainsKey ("results")) {
				var res = _msg.MessageData["results"] as List<object>;
				model.SetGuildBattleResults(res);
			}

			waiting = false;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Waves the end.
		/// </summary>
		/// <param name='_params'>
		/// _params
		/// </param>
		public override void WaveEnd(Dictionary<string, object> _params = null)
		{

		}

		/// <summary>
		/// Battles the result end.
		/// </summary>
		/// <param name='_params'>
		/// _params
		/// </param>
		public override void BattleResultEnd(Dictionary<string, object> _params = null)
		{

		}

		/// <summary>
		/// Backs the scene.
		/// </summary>
		public override void BackScene() {
			// Passes 1 after a reported win and 0 otherwise.
			SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD_BATTLE, new Dictionary<string, object>() {
				{"updateCompleteRate", updateCompleteRate}
			});
		}
		
		#endregion
		
	}
}
