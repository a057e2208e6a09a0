/*
 * Holds the state of the single quest being prepared, fought and settled, and exchanges its start,
 * end and raid messages with the game server. A caller fills the quest in with one of the
 * Set...Information methods, each of which first resets shared fields through Initialize, then
 * sets the party and calls Start. The start reply handler decrypts the enemy waves into
 * battleData, which readyForStart reports. After the battle, End returns the verify key from that
 * reply with the outcome, and Raid asks for repeated runs; both replies may report an opened shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

namespace Saga
{
	/// <summary>
	/// One shared instance reached through Singleton&lt;Quest&gt;.Instance; the fields describe
	/// only the current quest and are overwritten by the next Set...Information call.
	/// </summary>
	public class Quest : Singleton<Quest>
	{
		/// <summary>
		/// Kinds of battleType: a boss quest (QuestConst.QUEST_TYPE_BOSS) is fought by the party
		/// together.
		/// </summary>
		public enum BattleType
		{
			COOP = QuestConst.QUEST_TYPE_BOSS,
		}

		/// <summary>
		/// Stored and handed back unchanged; Initialize replaces it with a new empty dictionary,
		/// not null.
		/// </summary>
		private Dictionary<string, object> battleInitializeData = new Dictionary<string, object>();

		/// <summary>
		/// Holds the enemy waves as List&lt;Enemy&gt; under "wave1", "wave2" and so on, plus
		/// "stageId" (and "battleMode" for the debug sample); null until a start reply carrying
		/// "enc" arrives.
		/// </summary>
		private Dictionary<string, object> battleData;

		/// <summary>
		/// The "qk" value from the decrypted start reply; End does nothing while it is null, and
		/// Initialize leaves it untouched, so it lasts until the next start reply replaces it.
		/// </summary>
		private string questClearVerifyKey;

		/// <summary>
		/// Rewards from the start reply's quest section; each stays 0 from Initialize when its key
		/// is absent.
		/// </summary>
		private int expPlayer;

		private int expCharacter;

		private int rewardMana;

		/// <summary>
		/// One entry per run from the last raid reply, plus a trailing mana-only entry when a bonus
		/// came; Raid replaces the list before sending.
		/// </summary>
		private List<RaidResult> raidResultDatas = new List<RaidResult>();

		/// <summary>
		/// Non-null once RegisterPacket has registered this object's [PacketDispatch] methods,
		/// which stops a second registration.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;

		/// <summary>
		/// Created lazily; Initialize nulls it so each new quest starts without keys.
		/// </summary>
		private LockedQuestSpendKeys spendKeys;

		/// <summary>
		/// True from End or Raid sending until their reply handler runs; Start does not set it.
		/// </summary>
		public bool waiting { get; private set; }

		/// <summary>
		/// Set by failed replies; cleared by Initialize and Raid, but not by Start or End.
		/// </summary>
		public bool isError;

		public int questId { get; private set; }

		public int chapterId { get; private set; }

		public int battleType { get; private set; }

		/// <summary>
		/// Non-null makes Start use packet 2504 instead of 603 and send this id as additional_id.
		/// </summary>
		public int? characterId { get; private set; }

		/// <summary>
		/// Null and 0 both mean the quest is not an event quest; any other value makes Start send
		/// the event request.
		/// </summary>
		public int? eventId { get; private set; }

		public int? difficulty { get; private set; }

		public int moduleId { get; private set; }

		public QuestMap questMap { get; private set; }

		public int star { get; private set; }

		public int stageId { get; private set; }

		/// <summary>
		/// Taken from a shop_info block in an end or raid reply; 0 means no shop, and Start, End
		/// and Raid reset it before sending.
		/// </summary>
		public int opendShopId { get; private set; }

		public string opendShopCharacterName { get; private set; }

		public bool isOpendShop
		{
			get
			{
				return opendShopId != 0;
			}
		}

		/// <summary>
		/// The three wave times default to 90 in Initialize and are replaced by wave_time_1 to
		/// wave_time_3 when the start reply has them.
		/// </summary>
		public int wave1Time { get; private set; }

		public int wave2Time { get; private set; }

		public int wave3Time { get; private set; }

		public int spendStamina { get; private set; }

		/// <summary>
		/// Defaults to 1 and is replaced by failed_spend_stamina from the start reply.
		/// </summary>
		public int retireStamina { get; private set; }

		public int cameraId { get; private set; }

		/// <summary>
		/// The caller's list reference is kept as is. Initialize zeroes the rental ids but keeps
		/// this list and the preset slot, so SetPartyUnitIds must follow the Set...Information
		/// call.
		/// </summary>
		private List<int> unitList = new List<int>();

		private int equipmentPresetSlot;

		/// <summary>
		/// Creates an empty key set on first read so callers never see null.
		/// </summary>
		public LockedQuestSpendKeys SpendKeys
		{
			get
			{
				if (spendKeys == null)
				{
					spendKeys = new LockedQuestSpendKeys();
				}
				return spendKeys;
			}
		}

		public bool readyForStart
		{
			get { return battleData != null; }
		}

		public List<RaidResult> GetRaidResult()
		{
			return raidResultDatas;
		}

		/// <summary>
		/// Initialize sets it to 1; the end reply stores its state code here on success or failure,
		/// and a failed raid reply stores its code.
		/// </summary>
		public int state { get; private set; }

		public int rentalPlayerId
		{
			get;
			private set;
		}

		public int rentalCharacterId
		{
			get;
			private set;
		}

		/// <summary>
		/// The fallbacks stageId 701, wave times 90 and retireStamina 1 stay in place when the
		/// start reply omits those keys. chapterId, star, questMap, battleType, shop fields, raid
		/// results, party list, slot and verify key are not touched here.
		/// </summary>
		public void Initialize()
		{
			rentalPlayerId = 0;
			rentalCharacterId = 0;
			questId = 0;
			stageId = 701;
			expPlayer = 0;
			expCharacter = 0;
			rewardMana = 0;
			isError = false;
			state = 1;
			battleData = null;

			characterId = null;
			moduleId = 0;

			wave1Time = 90;
			wave2Time = 90;
			wave3Time = 90;
			spendStamina = 0;
			retireStamina = 1;
			cameraId = 0;
			eventId = null;
			difficulty = null;
			spendKeys = null;

			battleInitializeData = new Dictionary<string, object>();
		}

		/// <summary>
		/// Normal or character quest: the event id and difficulty are cleared so Start takes the
		/// non-event branch, and star is looked up in _questMap, which must be non-null and know
		/// the quest.
		/// </summary>
		public void SetQuestInformation(int _id, int _chapterId, int _type, int _battleType, QuestMap _questMap, int _spendStamina, int? _characterId = null)
		{
			Initialize();

			questId = _id;
			chapterId = _chapterId;
			characterId = _characterId;
			battleType = _battleType;
			questMap = _questMap;
			star = questMap.GetQuestInformation(questId).star;
			spendStamina = _spendStamina;
			eventId = null;
			difficulty = null;
		}

		/// <summary>
		/// Event quest without a map, so star is 0; moduleId goes out as additional_id in the event
		/// start request.
		/// </summary>
		public void SetEventQuestInformation(int _id, int _eventId, int _difficulty, int _battleType, int _spendStamina, int _moduleId)
		{
			Initialize();

			questId = _id;
			chapterId = 0;
			moduleId = _moduleId;
			battleType = _battleType;
			questMap = null;
			star = 0;
			spendStamina = _spendStamina;
			eventId = _eventId;
			difficulty = _difficulty;
		}

		/// <summary>
		/// Carries both a map and event data; a non-zero _eventId sends the event request,
		/// otherwise the 603/2504 request goes out without moduleId.
		/// </summary>
		public void SetScenarioQuestInformation(int _id, int _eventId, int _difficulty, int _battleType, int _chapterId, int _moduleId, QuestMap _questMap, int _spendStamina, int? _characterId = null)
		{
			Initialize();

			questId = _id;
			chapterId = _chapterId;
			characterId = _characterId;
			battleType = _battleType;
			questMap = _questMap;
			star = questMap.GetQuestInformation(questId).star;
			spendStamina = _spendStamina;
			eventId = _eventId;
			difficulty = _difficulty;
			moduleId = _moduleId;
		}

		/// <summary>
		/// Setting both characterId and difficulty makes IsLockedQuest true, and IsCharacterQuest
		/// too, so Start would use packet 2504.
		/// </summary>
		public void SetLockedQuestInformation(int _questid, int _difficulty, int _characterId)
		{
			Initialize();

			questId = _questid;
			chapterId = 0;
			characterId = _characterId;
			battleType = 0;
			questMap = null;
			star = 0;
			eventId = null;
			difficulty = _difficulty;
			spendStamina = 0;
		}

		/// <summary>
		/// Must be called after SetLockedQuestInformation, because its Initialize discards any keys
		/// set earlier.
		/// </summary>
		public void SetLockedQuestSpendKeyInformation(int _keyId, int _keyAmount, int _superKeyAmount)
		{
			if (spendKeys == null)
			{
				spendKeys = new LockedQuestSpendKeys();
			}
			spendKeys.SetSpendKeys(_keyId, _keyAmount, _superKeyAmount);
		}

		public void SetPartyUnitIds(List<int> _unitList, int _rentalPlayerId, int _rentalCharacterId)
		{
			unitList = _unitList;
			rentalPlayerId = _rentalPlayerId;
			rentalCharacterId = _rentalCharacterId;
		}

		public void SetPartySlot(int _slot)
		{
			equipmentPresetSlot = _slot;
		}

		public void SetBattleInitializeData(Dictionary<string, object> _data)
		{
			battleInitializeData = _data;
		}

		public Dictionary<string, object> GetBattleInitializeData()
		{
			return battleInitializeData;
		}

		/// <summary>
		/// Clears battleData so readyForStart stays false until the reply. Event quests send 2803
		/// with moduleId, event id and difficulty; others send 2504 when characterId is set or 603
		/// otherwise, with characterId or 0 as additional_id. Both include the party and preset
		/// slot.
		/// </summary>
		public void Start()
		{
			opendShopId = 0;
			battleData = null;

			RegisterPacket();

			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);

			if (eventId != null && eventId != 0)
			{
				Dictionary<string, object> d = new Dictionary<string, object> {
					{ "quest_id", questId },
					{ "chapter_id", chapterId },
					{ "additional_id", moduleId },
					{ "party", new Dictionary<string, object> {
						{ "own", unitList },
						{ "rental_player_id", rentalPlayerId},
						{ "rental_character_id", rentalCharacterId },
						{ "slot", equipmentPresetSlot }
					} },
					{ "event_id", eventId },
					{ "difficulty", difficulty }
				};
				
				Network.Instance.GameServer.Send(PacketMessage.Create(2803, d));
			}
			else
			{
				int packetType = characterId != null ? 2504 : 603;
				Dictionary<string, object> d = new Dictionary<string, object> {
					{ "quest_id", questId },
					{ "chapter_id", chapterId },
					{ "additional_id", characterId != null ? characterId.Value : 0 },
					{ "party", new Dictionary<string, object> {
						{ "own", 	unitList },
						{ "rental_player_id", rentalPlayerId},
						{ "rental_character_id", rentalCharacterId },
						{ "slot", equipmentPresetSlot }
					} }
				};
				Network.Instance.GameServer.Send(PacketMessage.Create( packetType, d));
			}
		}

		/// <summary>
		/// State code 2201 shows a message whose OK loads the event scene, without setting isError;
		/// every other reply, failed or not, goes on to ReceivedQuestStartCheck.
		/// </summary>
		[PacketDispatch(2803)]
		public PacketResult ReceivedEventQuestStartCheck(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (object _sender, MessageBoxConst.MsgBoxResult _result) =>
						{
							SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
						}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
			}
			return ReceivedQuestStartCheck(_msg);
		}

		[PacketDispatch(603)]
		[PacketDispatch(2504)]
		public PacketResult ReceivedQuestStartCheck(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				isError = true;
				return PacketResult.SUCCESS;
			}

			if (_msg.MessageData.ContainsKey("enc"))
			{
				// The reply body is encrypted with the shared session key, so without it the reply
				// counts as an error.
				if (RSAUtils.SharedKey == null)
				{
					isError = true;
					return PacketResult.SUCCESS;
				}

				RC4 rc4 = new RC4();
				rc4.SetKey(RSAUtils.SharedKey);

				Dictionary<string, object> decrypt = null;
				// During the tutorial a plain JSON "tutorial" field is used in place of the
				// encrypted body.
				if (Saga.Tutorials.Tutorial.isTutorialQuesting && _msg.MessageData.ContainsKey("tutorial"))
				{
					decrypt = Json.Deserialize(_msg.MessageData["tutorial"].ToString()) as Dictionary<string, object>;
				}
				else
				{
					byte[] pass = Convert.FromBase64String(_msg.MessageData["enc"].ToString());
					decrypt = Json.Deserialize(rc4.Decrypt(pass)) as Dictionary<string, object>;
				}

				// The waves are built before the optional fields are read, and stageId is added
				// only after them.
				battleData = GenerateBattleData(decrypt["items"] as Dictionary<string, object>);

				questClearVerifyKey = decrypt["qk"].ToString();
				System.Collections.IDictionary data = decrypt["quest"] as System.Collections.IDictionary;
				if (data.Contains("exp_player"))
				{
					expPlayer = Extensions.ToInt(data["exp_player"]);
				}
				if (data.Contains("exp_character"))
				{
					expCharacter = Extensions.ToInt(data["exp_character"]);
				}
				if (data.Contains("reward_mana"))
				{
					rewardMana = Extensions.ToInt(data["reward_mana"]);
				}
				if (data.Contains("stage_id"))
				{
					stageId = Extensions.ToInt(data["stage_id"]);
				}
				if (data.Contains("failed_spend_stamina"))
				{
					retireStamina = Extensions.ToInt(data["failed_spend_stamina"]);
				}
				if (data.Contains("wave_time_1"))
				{
					wave1Time = Extensions.ToInt(data["wave_time_1"]);
				}
				if (data.Contains("wave_time_2"))
				{
					wave2Time = Extensions.ToInt(data["wave_time_2"]);
				}
				if (data.Contains("wave_time_3"))
				{
					wave3Time = Extensions.ToInt(data["wave_time_3"]);
				}
				if (data.Contains("camera_id"))
				{
					cameraId = Extensions.ToInt(data["camera_id"]);
				}
				// Holds the reply's stage or the 701 default; GenerateBattleData only creates
				// "wave" keys, so this Add cannot collide.
				battleData.Add("stageId", stageId);
			}

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Expects keys "1" to "N", where N is the entry count, so a gap in the numbering throws.
		/// Each wave maps enemy keys to record lists, flattened into one List&lt;Enemy&gt;; for
		/// example {"1": {...}, "2": {...}} gives "wave1" and "wave2". Each record's "items" list
		/// becomes the enemy's drop ids.
		/// </summary>
		public Dictionary<string, object> GenerateBattleData(Dictionary<string, object> _data)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			for (int i = 1; i <= _data.Count; i++)
			{
				System.Collections.IDictionary dic = _data[i.ToString()] as System.Collections.IDictionary;

				List<Enemy> list = new List<Enemy>();
				foreach (string key in dic.Keys)
				{
					foreach (Dictionary<string, object> item in dic[key] as System.Collections.IList)
					{
						Enemy e = Enemy.Create(item);
						foreach (object dropItem in item["items"] as System.Collections.IList)
						{
							e.dropItems.Add(Extensions.ToInt(dropItem));
						}
						list.Add(e);
					}
				}

				result.Add("wave" + i, list);
			}
			return result;
		}

		/// <summary>
		/// Returns without setting waiting when no verify key exists. Own characters go into party;
		/// any other owner's character becomes the rental, and the last one wins if there are
		/// several. The JSON is encrypted with the shared key, Base64-encoded and sent as "enc"
		/// with 604.
		/// </summary>
		public void End(int judge, int _star, List<Character> partyUnits)
		{
			if (questClearVerifyKey == null)
			{
				return;
			}

			RegisterPacket();

			waiting = true;
			opendShopId = 0;

			int playerId = GameManager.GetPlayer().playerId;

			List<int> party = new List<int>();

			int rentalCharacterId = 0;

			int rentalPlayerId = 0;

			foreach (Character c in partyUnits)
			{
				if (c.ownerPlayerId == playerId)
				{
					party.Add(c.characterId);

					// A judge of 3 skips recording the characters' pre-result parameters.
					if (judge != 3)
					{
						LevelUpCharacterUIView.AddCharactersParamBeforeResult(c);
					}
				}
				else
				{
					rentalPlayerId = c.ownerPlayerId;
					rentalCharacterId = c.characterId;
				}
			}

			string v = Json.Serialize(new Dictionary<string, object> {
				{ "qk", questClearVerifyKey },
				{ "cleared_quest", judge },
				{ "star", _star },
				{ "party", new Dictionary<string, object> {
					{ "own", party },
					{ "rental_player_id", rentalPlayerId },
					{ "rental_character_id", rentalCharacterId }
				} }
			});

			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] pass = rc4.Encrypt(v);
			string encryptString = Convert.ToBase64String(pass);

			Network.Instance.GameServer.Send(PacketMessage.Create(604, new Dictionary<string, object> { { "enc", encryptString } }));
		}

		/// <summary>
		/// The state is stored before the check, so callers see the code on both paths, and waiting
		/// is cleared on both paths.
		/// </summary>
		[PacketDispatch(604)]
		public PacketResult ReceivedQuestEndCheck(IMessage _msg)
		{
			state = _msg.StateCode;

			Utility.VarDump(_msg.MessageData);
			if (!_msg.IsStateOK)
			{
				isError = true;
				waiting = false;
				return PacketResult.SUCCESS;
			}

			if (_msg.MessageData.ContainsKey("shop_info"))
			{
				// shop_info arrives as a JSON string inside the message, so it is parsed
				// separately; the close time is saved only when remain_time is present.
				Dictionary<string, object> shopData = MiniJSON.Json.Deserialize(_msg.MessageData["shop_info"].ToString()) as Dictionary<string, object>;

				opendShopId = Extensions.ToInt(shopData["shop_id"]);
				opendShopCharacterName = shopData["character_name"].ToString();
				if (shopData.ContainsKey("remain_time"))
				{
					GameShopChecker.SaveLimitShopCloseTime(Extensions.ToInt(shopData["shop_id"]), Extensions.ToInt(shopData["remain_time"]));
				}
			}
			waiting = false;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Start, End and Raid all call this, so only the first of them registers the handlers.
		/// </summary>
		private void RegisterPacket()
		{
			if (packetDispatchHandler != null)
			{
				return;
			}

			packetDispatchHandler = Network.Instance.GetPacketHandler<Quest>(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>
		/// Debug builds only: with no quest set, 1010 is stored and returned.
		/// </summary>
		public int GetQuestId()
		{
			if (questId == 0 && Debug.isDebugBuild)
			{
				questId = 1010;
			}

			return questId;
		}

		/// <summary>
		/// Without server data, debug builds build a sample in the decrypted "items" shape: waves 1
		/// to waveCount from QuestBattleParameter, with enemy ids from enemy1 to enemy3 and zeros
		/// skipped. Release builds return null until a start reply arrives.
		/// </summary>
		public Dictionary<string, object> GetBattleData()
		{
			if (battleData == null && Debug.isDebugBuild)
			{
				int wave = (int)QuestBattleParameter.Instance.waveCount;
				int stage = (int)QuestBattleParameter.Instance.stageId;
				int[] enemy1 = QuestBattleParameter.Instance.enemy1;
				int[] enemy2 = QuestBattleParameter.Instance.enemy2;
				int[] enemy3 = QuestBattleParameter.Instance.enemy3;

				Dictionary<string, object> resultSampleCharDic = new Dictionary<string, object>();
				for (int i = 1; i <= wave; i++)
				{
					string waveText = i.ToString();
					Dictionary<string, List<Dictionary<string, object>>> enemySampleCharDic = new Dictionary<string, List<Dictionary<string, object>>>();

					// Waves beyond 3 reuse enemy1.
					int[] enemyList = enemy1;
					switch (i)
					{
						case 1:
							enemyList = enemy1;
							break;
						case 2:
							enemyList = enemy2;
							break;
						case 3:
							enemyList = enemy3;
							break;
					}

					foreach (int enemy in enemyList)
					{
						if (enemy == 0)
						{
							continue;
						}

						string enemyText = enemy.ToString();
						// A repeated id within one wave appends to the same list and becomes a
						// separate Enemy.
						if (!enemySampleCharDic.ContainsKey(enemyText))
						{
							enemySampleCharDic.Add(enemyText, new List<Dictionary<string, object>>());
						}
						// 装備情報のサンプルの作成
						Dictionary<string, object> eqpSeqDic = new Dictionary<string, object>();
						Dictionary<string, object> eqpInfoDic = new Dictionary<string, object>();
						List<object> seqgearList = new List<object>();
						List<object> seqaccessoryList = new List<object>();

						// Equipment is filled in only when eChara.Has; otherwise both equipment
						// dictionaries stay empty.
						Character eChara = GameManager.Instance.charactersHolder.Get(enemy.ToInt());
						if (eChara.Has)
						{
							foreach (Equipment eq in eChara.GetsGear())
							{
								// Null slots are skipped, and a sequence id seen earlier in this
								// gear list is skipped so eqpInfoDic.Add does not repeat it.
								if (eq == null || seqgearList.Contains(eq.id))
								{
									continue;
								}
								seqgearList.Add(eq.id);
								eqpInfoDic.Add(eq.id.ToString(), new Dictionary<string, object>
								{
									{"skill_level", eq.skillLevel},
									{"equipment_type", eq.equipmentType},
									{"sequence_id", eq.id},
									{"auto_skill_id", eq.autoSkillId},
									{"equipment_id", eq.equipmentId},
								});
							}

							eqpSeqDic.Add(1.ToString(), seqgearList);

							foreach (Equipment eq in eChara.GetsAccessory())
							{
								if (eq == null || seqaccessoryList.Contains(eq.id))
								{
									continue;
								}
								seqaccessoryList.Add(eq.id);
								eqpInfoDic.Add(eq.id.ToString(), new Dictionary<string, object> 
								{
									{"skill_level", eq.skillLevel},
									{"equipment_type", eq.equipmentType},
									{"sequence_id", eq.id},
									{"auto_skill_id", eq.autoSkillId},
									{"equipment_id", eq.equipmentId},
								});
							}

							eqpSeqDic.Add(2.ToString(), seqaccessoryList);
						}

						// The base parameters are fixed sample values; only level and the other
						// character fields come from eChara.
						Dictionary<string, object> dataDic = new Dictionary<string, object> {
							{"character_id", enemyText },
							{"aviation", eChara.aviation },
							{"gender", eChara.gender},
							{"grade", eChara.grade },
							{"physical_critical", eChara.critical },
							{"star", eChara.star},
							{"total_parameter", eChara.totalPower},
							{"type", eChara.type},
							{"sort", eChara.sort},
							{"max_grade", eChara.maxGrade},
							{"items", new List<int>(){ 610011 } },
							{"base_parameters", new Dictionary<string, object>() {
								{"agility", 90},
								{"dodge", 80},
								{"heavy", 3030},
								{"hit", 10},
								{"hp", 11000},
								{"level", eChara.level},
								{"physical_attack", 121},
								{"physical_defense", 108},
								{"magic_attack", 121},
								{"magic_defense", 108}
							} },
							{"revision_attr_none", eChara.revisionAttrNone },
							{"revision_attr_light", eChara.revisionAttrLight },
							{"revision_attr_water", eChara.revisionAttrWater },
							{"revision_attr_earth", eChara.revisionAttrEarth },
							{"revision_attr_dark", eChara.revisionAttrDark },
							{"revision_attr_fire", eChara.revisionAttrFire },
							{"ultimate_id", eChara.ultimeteSkillId },
							{"attack_type", eChara.actionType },
							{"action_skill_id", eChara.actionSkillId },
							{"scale_rate", 400 },
							{"boss_flag", "1" },
							{"equipped_sequence_ids", eqpSeqDic},
							{"equipments", eqpInfoDic},
						};

						// 結果に設定
						enemySampleCharDic[enemyText].Add(dataDic);
					}

					// 結果に設定
					resultSampleCharDic.Add(waveText, enemySampleCharDic);
				}

				// The sample overwrites stageId and is the only path that adds "battleMode".
				stageId = stage;
				battleData = GenerateBattleData(resultSampleCharDic);
				battleData.Add("stageId", stageId);
				battleData.Add("battleMode", 1);
			}
			return battleData;
		}

		public int GetExpPlayer()
		{
			return expPlayer;
		}

		public int GetExpCharacter()
		{
			return expCharacter;
		}

		public int GetRewardMana()
		{
			return rewardMana;
		}

		/// <summary>
		/// Walks "wave1", "wave2" and so on until a key is missing, concatenating drop ids with
		/// duplicates kept. Because it goes through GetBattleData, it needs a start reply in
		/// release builds.
		/// </summary>
		public List<int> GetResultItems()
		{
			Dictionary<string, object> battleData = GetBattleData();
			List<int> dropItem = new List<int>();

			int i = 1;
			while (true)
			{
				if (!battleData.ContainsKey("wave" + i))
				{
					break;
				}

				List<Enemy> enemyDatas = (List<Enemy>)battleData["wave" + i];
				foreach (Enemy enemyData in enemyDatas)
				{
					foreach (int item in enemyData.dropItems)
					{
						dropItem.Add(item);
					}
				}
				i++;
			}

			return dropItem;
		}

		/// <summary>
		/// A map holder that is not ready, or a quest with no map (event and locked quests), counts
		/// as large; otherwise the quest's symbolId must be 10 or more.
		/// </summary>
		public bool IsLargeQuest()
		{
			if (!GameManager.Instance.questMapHolder.IsInitialized() || questMap == null)
			{
				return true;
			}

			return questMap.GetQuestInformation(questId).symbolId >= 10;
		}

		public bool IsCharacterQuest()
		{
			return characterId != null;
		}

		public bool IsEventQuest()
		{
			return eventId != null && eventId != 0;
		}

		/// <summary>
		/// Also true for a scenario quest given a character id, since that call sets difficulty as
		/// well.
		/// </summary>
		public bool IsLockedQuest()
		{
			return characterId != null && difficulty != null;
		}

		/// <summary>
		/// Clears earlier results, errors and shop state before sending 605 with _amount; key
		/// quests add the spend keys read through the shared instance.
		/// </summary>
		public void Raid(int _amount, bool _isKeyQuest)
		{
			RegisterPacket();

			raidResultDatas = new List<RaidResult>();
			waiting = true;
			isError = false;
			opendShopId = 0;

			Dictionary<string, object> d= new Dictionary<string, object>
			{
				{ "quest_id", questId },
				{ "chapter_id", chapterId },
				{ "additional_id", characterId != null ? characterId : 0},
				{ "amount", _amount },
			};
			if (_isKeyQuest)
			{
				d.Add("keys", new Dictionary<string, object>{
					{ "key_id", Singleton<Quest>.Instance.SpendKeys.KeyId },
					{ "key_amount", Singleton<Quest>.Instance.SpendKeys.KeyAmount },
					{ "super_key_amount", Singleton<Quest>.Instance.SpendKeys.SuperKeyAmount }
				});
			}
			Network.Instance.GameServer.Send(PacketMessage.Create(605, d));
		}

		/// <summary>
		/// waiting is cleared first so a failure also ends the wait; a failure stores its state and
		/// returns POPUP_FAILURE_JUMP_START.
		/// </summary>
		[PacketDispatch(605)]
		public PacketResult ReceivedRaid(IMessage _msg)
		{
			waiting = false;

			if (!_msg.IsStateOK)
			{
				state = _msg.StateCode;
				isError = true;
				return PacketResult.POPUP_FAILURE_JUMP_START;
			}

			Dictionary<string, object> dic = _msg.MessageData;

			// "quest" is a JSON string holding one entry per run; each entry's items map item id
			// strings to counts.
			System.Collections.IList quest = MiniJSON.Json.Deserialize(dic["quest"].ToString()) as System.Collections.IList;

			int bonus = Extensions.ToInt(dic["bonus"]);

			foreach (System.Collections.IDictionary data in quest)
			{
				List<Item> itemlist = new List<Item>();

				System.Collections.IDictionary items = data["items"] as System.Collections.IDictionary;

				foreach (string key in items.Keys)
				{
					itemlist.Add(Item.Create(Extensions.ToInt(key), Extensions.ToInt(items[key])));
				}

				raidResultDatas.Add(
					new RaidResult(
						Extensions.ToInt(data["exp"]),
						Extensions.ToInt(data["mana"]),
						itemlist
					)
				);
			}

			// ボーナスマナあり
			if (bonus != 0)
			{
				raidResultDatas.Add(
					new RaidResult(0,bonus, new List<Item>())
				);
			}

			if (_msg.MessageData.ContainsKey("shop_info"))
			{
				Dictionary<string, object> shopData = MiniJSON.Json.Deserialize(_msg.MessageData["shop_info"].ToString()) as Dictionary<string, object>;

				opendShopId = Extensions.ToInt(shopData["shop_id"]);
				opendShopCharacterName = shopData["character_name"].ToString();
				if (shopData.ContainsKey("remain_time"))
				{
					GameShopChecker.SaveLimitShopCloseTime(Extensions.ToInt(shopData["shop_id"]), Extensions.ToInt(shopData["remain_time"]));
				}
			}

			return PacketResult.SUCCESS;
		}
	}
}
