/*
 * Keeps the client-side state of one tower event. It sends numbered requests to the game server
 * and stores what comes back: the floors, your own and rival character battle data, treasure
 * chests, and the retry and recovery countdowns. Each request sets Waitinig, and the handler
 * picked by the matching PacketDispatch id clears it once the reply has been applied, so callers
 * can poll it. A countdown is stored as a seconds value together with the Unity timeSinceLevelLoad
 * at which it arrived, and its getters subtract the time elapsed since then. Gem costs for
 * recovery and instant chest opening come from TowerMaster tables, and the handler registered in
 * the constructor stays registered until Dispose.
 */
using System;
using System.Collections.Generic;
using SafeValue = Saga.SafeValue;

namespace Saga {
	[System.Serializable]
	public class Tower : System.IDisposable
	{
		/// <summary>
		/// Slot capacity for displayed treasure chests; HasMaxSlotTreasure reports full once
		/// slotTreasureList holds this many or more.
		/// </summary>
		public const int MAX_TREASURES = 3;

		/// <summary>
		/// Handler obtained from Network for this instance; it routes incoming messages to the
		/// PacketDispatch-tagged methods below until Dispose unregisters it.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;

		private int eventId;
		private int towerId;
		private int towerType;
		/// <summary>
		/// Defaults used until a tower data reply carries shop_id or shop_icon_name; a reply
		/// without those keys leaves the current values in place.
		/// </summary>
		private int shopId = 9;
		private string shopIconName = "icon_shop_expedition";
		private int amountSpecialCharacters;
		private int mapId;
		private string bgmMapPostfix;
		private int effectId;
		private List<Floor> floorList = new List<Floor>();
		private Dictionary<string, CharacterBattleData> characterParams = new Dictionary<string, CharacterBattleData>();
		/// <summary>
		/// Your own starting AC from own_battle_status. ParseCharactersInfo uses it as the fallback
		/// AC for characters whose entry has no ac, so it must be updated first.
		/// </summary>
		private SafeValue.SafeInt initAc = 0;
		private int areaIndex;
		private int floorIndex;
		/// <summary>
		/// Time at which the last retry countdown arrived; it is paired with retrySecondsRemain so
		/// GetReteySecondsRemain can subtract the time elapsed since then.
		/// </summary>
		private float retryDataGetTimeSinceLevelLoad = 0;
		private int retrySecondsRemain = 0;
		/// <summary>
		/// Same pairing as the retry fields, for the recovery countdown, which is set by both the
		/// recover data and recover-all replies.
		/// </summary>
		private float recoverDataGetTimeSinceLevelLoad = 0;
		private int recoverSecondsRemain = 0;
		/// <summary>
		/// True when the last character_infos map was empty, meaning no character entries were
		/// reported.
		/// </summary>
		private bool allRecoverd = false;
		/// <summary>
		/// Treasures whose is_displayed flag is 1; the list is rebuilt on every tower data reply.
		/// </summary>
		private List<Treasure> slotTreasureList = new List<Treasure>();
		/// <summary>
		/// The one treasure not yet displayed; if a reply holds several undisplayed treasures, the
		/// last one parsed is kept.
		/// </summary>
		private Treasure slotNewTreasure = null;
		private int statusRevisionRate;
		/// <summary>
		/// Starts at 1 and is overwritten with the state code of every get-reward reply, whether or
		/// not that reply succeeded.
		/// </summary>
		private int state = 1;
		/// <summary>
		/// Set by every Request method and cleared by the matching handler on success. Error paths
		/// return before clearing it.
		/// </summary>
		private bool waitinig;
		private bool isInitializedSlotTreasures = false;

		/// <summary>
		/// Holds the results list from the latest chest-open or instant-open reply; it is replaced,
		/// not merged.
		/// </summary>
		public List<object> rewardsSlotTreasure = new List<object>();

		/// <summary>
		/// reward_items from the latest successful get-reward reply.
		/// </summary>
		public List<object> RewardItemParams = new List<object>();

		/// <summary>
		/// Registers the packet handler before any request can be sent, and hands this instance to
		/// SceneManager as a disposable so the registration can later be released through Dispose.
		/// </summary>
		public Tower(int _eventId, int _towerId)
		{
			if (this.packetDispatchHandler == null)
			{
				this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
			}

			SceneManager.Instance.SetDisposable(this);
			this.eventId = _eventId;
			this.towerId = _towerId;
		}

		/**
		 * プロパティ
		 */
		public int EventId
		{
			get { return this.eventId; }
		}

		public int TowerId
		{
			get { return towerId; }
		}

		public int TowerType
		{
			get { return this.towerType; }
		}

		public int ShopId
		{
			get { return this.shopId; }
		}

		public string ShopIconName
		{
			get { return this.shopIconName; }
		}

		public int AmountSpecialCharacters
		{
			get { return this.amountSpecialCharacters; }
		}

		public int MapId
		{
			get { return this.mapId; }
		}

		public string BgmMapPostfix
		{
			// Builds a suffix from the server's bgm_type. For example, "2" gives "_2", while null
			// or "0" gives null, meaning no suffix.
			get
			{
				if (bgmMapPostfix == null	|| bgmMapPostfix == "0")
				{
					return null;
				}
				else
				{
					return "_" + bgmMapPostfix;
				}
			}
		}

		public int EffectId
		{
			get { return this.effectId; }
		}

		public int AreaIndex
		{
			get { return this.areaIndex; }
			// Caps the area index at 9999; for example, a server value of 12345 is stored as 9999.
			// Lower values, negatives included, pass through unchanged.
			private set { this.areaIndex = (value > 9999) ? 9999 : value; }
		}

		public int FloorIndex
		{
			get { return this.floorIndex; }
		}

		public int InitAc
		{
			get { return this.initAc; }
		}

		/// <summary>
		/// Set from is_area_clear on a successful get-reward reply with a state code other than the
		/// four codes listed in ReceivedGetReward.
		/// </summary>
		public bool AreaClear { get; private set; }

		public bool AllRecoverd
		{
			get { return this.allRecoverd; }
		}
		
		public int StatusRevisionRate
		{
			get { return this.statusRevisionRate; }
		}
		
		/// <summary>
		/// True when the tower data reply has is_first_view equal to 1.
		/// </summary>
		public bool IsFirstView { get; private set; }
		
		public int State
		{
			get { return this.state; }
			private set { this.state = value; }
		}
		
		public bool Waitinig
		{
			get { return this.waitinig; }
			private set { this.waitinig = value; }
		}

		public bool IsInitializedSlotTreasures
		{
			get { return this.isInitializedSlotTreasures; }
			private set { this.isInitializedSlotTreasures = value; }
		}

		/**
		 * APIリクエスト
		 */
		public void RequestTowerData()
		{
			// Sends message 6001 with only the event id; ReceivedTowerData applies the reply.
			this.Waitinig = true;

			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};

			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6001, req, 30));
		}
		
		public void RequestTowerRetry()
		{
			// Sends message 6002. Its handler only clears Waitinig, so tower data has to be
			// requested again to see any changes.
			this.Waitinig = true;

			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};

			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6002, req, 30));
		}
		
		public void RequestFloorData(bool _isUpdate)
		{
			this.Waitinig = true;

			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};

			// The update key is added only when asked for; a plain request sends just the event
			// id.
			if (_isUpdate)
			{
				req.Add("update", 1);
			}

			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6003, req, 30));
		}

		public void RequestRewardData(int _floorId)
		{
			this.Waitinig = true;

			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId },
				{ "floor_id", _floorId }
			};

			// Sends message 6004 for a given floor. ReceivedRewardData finds that floor again by
			// the floor_id in the reply, not by this argument.
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6004, req, 30));
		}

		public void RequestGetReward()
		{
			this.Waitinig = true;
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};

			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6007, req, 30));
		}

		public void RequestRecoverAllCharacters()
		{
			this.Waitinig = true;

			// use_gem is computed now from the current recovery countdown and the
			// special-character count, so a fresh recover data reply (6012) should be applied
			// before this call.
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId },
				{ "use_gem", this.GetRecoverDiamonds() }
			};

			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6008, req, 30));
		}

		public void RequestRetryData()
		{
			this.Waitinig = true;
			
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};
			
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6011, req, 30));
		}

		public void RequestRecoverData()
		{
			this.Waitinig = true;
			
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId }
			};
			
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6012, req, 30));
		}
		
		/// <summary>
		/// 宝箱を開ける
		/// </summary>
		/// <param name="sequenceId"></param>
		public void RequestSlotTreasureOpen(long sequenceId)
		{
			this.Waitinig = true;
			
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId },
				{ "sequence_id", sequenceId }
			};
			// Sends message 6017 for the chest identified by sequenceId; ReceivedSlotTreasureOpen
			// stores the results.
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6017, req, 30));
		}
		
		/// <summary>
		/// 宝箱になった経過時間（秒）とダイヤで即開ける
		/// </summary>
		public void RequestSlotTreasureInstantOpen(long sequenceId)
		{
			this.Waitinig = true;
			
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId },
				{ "sequence_id", sequenceId }
			};
			// Same payload as the normal open, sent as message 6018; the gem cost itself is not
			// sent.
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6018, req, 30));
		}

		/// <summary>
		/// 宝箱を捨てる＝削除
		/// </summary>
		public void RequestSlotTreasureRemove(long sequenceId)
		{
			this.Waitinig = true;
			
			var req = new Dictionary<string, object>()
			{
				{ "event_id", this.eventId },
				{ "sequence_id", sequenceId }
			};
			// Sends message 6019. The reply handler does not remove the chest from
			// slotTreasureList, so the list changes only on the next tower data reply.
			Network.Instance.GameServer.Send(Saga.PacketMessage.Create(6019, req, 30));
		}
		
		/**
		 * APIレスポンス
		 */
		[PacketDispatch(6001)]
		public PacketResult ReceivedTowerData(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				// State code 2201 shows the error_event_notexists message, and the OK button loads
				// the HOME scene. The handler reports SUCCESS because it has already dealt with
				// the error; every handler here repeats this branch.
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
								}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					// Unlike the other handlers, which ask for a scene reload, a failed tower data
					// reply returns POPUP_FAILURE_JUMP_START.
					return PacketResult.POPUP_FAILURE_JUMP_START;
				}
			}
			
			var msgdata = _msg.MessageData;
			
			// These five keys are required; if any is missing, nothing is changed and a scene
			// reload is requested.
			if (!msgdata.ContainsKey("map_id") || !msgdata.ContainsKey("effect_id") || !msgdata.ContainsKey("area_index") || !msgdata.ContainsKey("floor_index") || !msgdata.ContainsKey("floor_infos"))
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			this.mapId = Extensions.ToInt(msgdata["map_id"]);
			this.effectId = Extensions.ToInt(msgdata["effect_id"]);
			// Assigned through the property so that the 9999 cap applies.
			this.AreaIndex = Extensions.ToInt(msgdata["area_index"]);
			this.floorIndex = Extensions.ToInt(msgdata["floor_index"]);
			if (msgdata.ContainsKey("bgm_type"))
			{
				this.bgmMapPostfix = msgdata["bgm_type"].ToString();
			}

			// Floors are rebuilt from scratch each time, so Current and IsLast flags from an
			// earlier reply do not survive.
			this.floorList.Clear();
			var floorsData = (Dictionary<string,object >)msgdata["floor_infos"];
			foreach (var key in floorsData.Keys)
			{
				var floor = new Floor((Dictionary<string,object >)floorsData[key]);
				// floor_infos is a map keyed by numeric strings; the key becomes SortKey, since
				// dictionary enumeration order is not used for ordering.
				floor.SortKey = Extensions.ToInt(key);
				this.floorList.Add(floor);
			}
			
			// Sorts in ascending key order. For example, keys "3", "1", "2" end up in the order 1,
			// 2, 3.
			this.floorList.Sort(delegate(Floor a, Floor b)
			{
				return a.SortKey - b.SortKey;
			});
			// floor_index is a position in the sorted list, not a key. With keys 1, 2, 3 and
			// floor_index 1, the floor with key 2 becomes Current. An index outside the list marks
			// no floor, and GetCurrentFloorData then returns null.
			for (var i = 0; i < this.floorList.Count; i++)
			{
				if (i == this.floorIndex)
				{
					this.floorList[i].Current = true;
				}
			}
			// After sorting, the floor with the highest key is flagged as the last one.
			this.floorList[this.floorList.Count - 1].IsLast = true;

			// Both the slot list and the new treasure are reset, so a reply without
			// treasure_chest_infos leaves no treasures at all.
			this.slotTreasureList.Clear();
			this.slotNewTreasure = null;
			if (msgdata.ContainsKey("treasure_chest_infos"))
			{
				var treasures = (List<object>)msgdata["treasure_chest_infos"];
				foreach (Dictionary<string, object> treasureInfo in treasures)
				{
					var treasure = new Treasure(treasureInfo);
					if (treasure.IsDisplayed)
					{
						this.slotTreasureList.Add(treasure);
					}
					else
					{
						// Undisplayed treasures are kept apart from the slots. Their remaining
						// time starts at the full unlock time; see the Treasure constructor.
						this.slotNewTreasure = treasure;
					}
				}
			}

			if (msgdata.ContainsKey("type"))
			{
				this.towerType = Extensions.ToInt(msgdata["type"]);
			}

			// Optional keys: if one is absent, the previous value, or the field default, is kept.
			if (msgdata.ContainsKey("shop_id"))
			{
				this.shopId = Extensions.ToInt(msgdata["shop_id"]);
			}

			if (msgdata.ContainsKey("shop_icon_name"))
			{
				this.shopIconName = msgdata["shop_icon_name"].ToString();
			}

			if (msgdata.ContainsKey("rival_character_status_revision_rate"))
			{
				this.statusRevisionRate = Extensions.ToInt(msgdata["rival_character_status_revision_rate"]);
			}

			// ParseOwnBattleStatus runs first because ParseCharactersInfo uses the refreshed
			// initAc as the fallback AC.
			this.ParseOwnBattleStatus(msgdata);
			this.ParseCharactersInfo(msgdata);

			// Unlike the keys above, is_first_view is read without a presence check.
			this.IsFirstView = Extensions.ToInt(msgdata["is_first_view"]) == 1;

			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6002)]
		public PacketResult ReceivedTowerRetry(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
								}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}

			// A successful retry only clears the wait flag; no tower state is changed here.
			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}
		
		[PacketDispatch(6003)]
		public PacketResult ReceivedFloorData(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
								}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}
			
			var msgdata = _msg.MessageData;
			
			if (!msgdata.ContainsKey("rival_player_info") || !msgdata.ContainsKey("rival_characters"))
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			// The rival data is applied to the floor currently flagged Current by the last tower
			// data reply.
			var currentFloor = this.GetCurrentFloorData();
			currentFloor.UpdateFloorData(msgdata);

			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6008)]
		public PacketResult ReceivedRecoverAllCharacters(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
							{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
							}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}

			// Restarts the recovery countdown from now, if the reply includes one.
			if (_msg.MessageData.ContainsKey("rest_recover_time_second"))
			{
				this.recoverDataGetTimeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
				this.recoverSecondsRemain = Extensions.ToInt(_msg.MessageData["rest_recover_time_second"]);
			}

			if (_msg.MessageData.ContainsKey("notice_rest_recover_time_second"))
			{
				// Hands the notice time to LocalNotification so the scheduled recovery
				// notification follows the new value.
				LocalNotification.Instance.ChangeTowerRecoverMaxTime(Extensions.ToLong(_msg.MessageData["notice_rest_recover_time_second"]));
			}

			// Same order as in ReceivedTowerData, so the character AC fallback uses the new
			// initAc.
			this.ParseOwnBattleStatus(_msg.MessageData);
			this.ParseCharactersInfo(_msg.MessageData);

			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6004)]
		public PacketResult ReceivedRewardData(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
								{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
								}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}
			
			var msgdata = _msg.MessageData;
			
			if (!msgdata.ContainsKey("floor_id"))
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			var floorId = Extensions.ToInt(msgdata["floor_id"]);
			// Looks up the floor by the floor_id in the reply; the first floor with that id is
			// updated.
			var currentFloor = this.GetFloorData(floorId);
			currentFloor.UpdateFloorData(_msg.MessageData);
			
			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6007)]
		public PacketResult ReceivedGetReward(IMessage _msg)
		{
			// The raw state code is stored before anything else, so callers can tell which branch
			// below was taken.
			this.State = _msg.StateCode;
			switch (_msg.StateCode)
			{
			// These four codes clear Waitinig without reading reward_items or is_area_clear, and
			// the method reports SUCCESS; State keeps the code for the caller.
			case 203:
			case 209:
			case 219:
			case 502:
				this.Waitinig = false;
				break;
			default:
				// エラーチェック
				if (!_msg.IsStateOK)
				{
					if (_msg.StateCode == 2201)
					{
						MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
							, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
									{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
									}
							, UnityEngine.TextAnchor.UpperCenter
							, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
						return PacketResult.SUCCESS;
					}
					else
					{
						return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
					}
				}
			
				// Replaces RewardItemParams with the list from the reply; is_area_clear then sets
				// AreaClear when it equals 1.
				this.RewardItemParams = (List<object>) _msg.MessageData["reward_items"];
				this.AreaClear = Extensions.ToInt(_msg.MessageData["is_area_clear"]) == 1;
				this.Waitinig = false;
				break;
			}

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6011)]
		public PacketResult ReceivedRetryData(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
							{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
							}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}

			var msgdata = _msg.MessageData;
			
			if (!msgdata.ContainsKey("rest_retry_time_second"))
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			// Records when the retry seconds arrived, so GetReteySecondsRemain can count down from
			// this moment.
			this.retryDataGetTimeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
			this.retrySecondsRemain = Extensions.ToInt(_msg.MessageData["rest_retry_time_second"]);

			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6012)]
		public PacketResult ReceivedRecoverData(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
							{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
							}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}

			var msgdata = _msg.MessageData;
			
			if (!msgdata.ContainsKey("rest_recover_time_second"))
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			this.recoverDataGetTimeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
			this.recoverSecondsRemain = Extensions.ToInt(_msg.MessageData["rest_recover_time_second"]);

			if (msgdata.ContainsKey("notice_rest_recover_time_second"))
			{
				LocalNotification.Instance.ChangeTowerRecoverMaxTime(Extensions.ToLong(msgdata["notice_rest_recover_time_second"]));
			}

			// Kept only if present. This count selects the recovery tables in GetTowerRecoverTimes
			// and GetTowerRecoverMaxSecond.
			if (msgdata.ContainsKey("special_character_amount"))
			{
				this.amountSpecialCharacters = Extensions.ToInt(msgdata["special_character_amount"]);
			}
			
			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6017)]
		public PacketResult ReceivedSlotTreasureOpen(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
					}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else if (_msg.StateCode == 6014
				    || _msg.StateCode == 6015
				    || _msg.StateCode == 6016
				    || _msg.StateCode == 6017
				    || _msg.StateCode == 6018)
				{
					// State codes 6014 to 6018 show the error_tower_invalid_treasure message and
					// return to HOME, like the 2201 branch.
					MessageBox.Show(I18n.Instance.t("error_tower_invalid_treasure", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
						{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
					}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}

			// The existing list is emptied and then replaced by the reply's results list.
			this.rewardsSlotTreasure.Clear();
			this.rewardsSlotTreasure = (List<object>)_msg.MessageData["results"];

			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6018)]
		public PacketResult ReceivedSlotTreasureInstantOpen(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
					}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else if (_msg.StateCode == 6014
				    || _msg.StateCode == 6015
				    || _msg.StateCode == 6016
				    || _msg.StateCode == 6017
				    || _msg.StateCode == 6018)
				{
					MessageBox.Show(I18n.Instance.t("error_tower_invalid_treasure", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
						{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
					}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}
			
			// Same handling as the normal open: results from the reply replace
			// rewardsSlotTreasure.
			this.rewardsSlotTreasure.Clear();
			this.rewardsSlotTreasure = (List<object>)_msg.MessageData["results"];
			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(6019)]
		public PacketResult ReceivedSlotTreasureRemove(IMessage _msg)
		{
			// エラーチェック
			if (!_msg.IsStateOK)
			{
				if (_msg.StateCode == 2201)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty
						, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{ SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
					}
						, UnityEngine.TextAnchor.UpperCenter
						, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					return PacketResult.SUCCESS;
				}
				else
				{
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
				}
			}
			
			// Only clears the wait flag; slotTreasureList changes on the next tower data reply.
			this.Waitinig = false;
			return PacketResult.SUCCESS;
		}
		
		public float GetReteySecondsRemain()
		{
			// Seconds left on retry: the received value minus the time elapsed since it arrived.
			// For example, 300 received at t=10 gives 240 at t=70. The result is not clamped and
			// goes negative once time runs out.
			return this.retrySecondsRemain - (UnityEngine.Time.timeSinceLevelLoad - this.retryDataGetTimeSinceLevelLoad);
		}

		public float GetRecoverSecondsRemain()
		{
			// Same calculation for recovery. GetRecoverDiamonds subtracts this from the maximum to
			// get the elapsed recovery time.
			return this.recoverSecondsRemain - (UnityEngine.Time.timeSinceLevelLoad - this.recoverDataGetTimeSinceLevelLoad);
		}

		private List<RecoverData> GetTowerRecoverTimes()
		{
			var miscMaster = GameManager.Instance.master.TowerMaster;
			
			List<RecoverData> selectedData = null;
			
			// Picks the gem table by special-character count: 1 uses recoverTime1, 2 uses
			// recoverTime2, and any other value, including 0, uses recoverTime0.
			if (this.AmountSpecialCharacters == 1)
			{
				selectedData = miscMaster.Data.recoverTime1;
			}
			else if (this.AmountSpecialCharacters == 2)
			{
				selectedData = miscMaster.Data.recoverTime2;
			}
			else
			{
				selectedData = miscMaster.Data.recoverTime0;
			}

			return selectedData;
		}
		
		private int GetTowerRecoverMaxSecond()
		{
			var miscMaster = GameManager.Instance.master.TowerMaster;
			// 特殊キャラの数に応じて回復時間を変更
			if (this.AmountSpecialCharacters >= miscMaster.Data.recoverMaxSeconds.Count)
			{
				// When the count is at or past the end of recoverMaxSeconds, the first row is
				// used. For example, with 3 rows, a count of 5 uses row 0.
				return miscMaster.Data.recoverMaxSeconds[0].maxSecond;
			}
			else
			{
				return miscMaster.Data.recoverMaxSeconds[this.AmountSpecialCharacters].maxSecond;
			}
		}
		
		public int GetRecoverDiamonds()
		{
			// The gem cost grows with elapsed recovery time: it is the Diamonds value of the last
			// table row whose Seconds is at or below the elapsed time.
			var recoverTimes = this.GetTowerRecoverTimes();
			int diamond = 0;
			// Despite its name, remainSeconds holds elapsed time. For example, a maximum of 3600
			// with 1000 seconds still remaining gives 2600.
			var remainSeconds = this.GetTowerRecoverMaxSecond() - this.GetRecoverSecondsRemain();
			// The loop assumes ascending Seconds. With rows (600,10), (1800,20), (3000,30) and
			// 2600 elapsed, it takes 10, then 20, then stops at 3000 and returns 20. If the
			// elapsed time is below the first row, the cost is 0.
			for (int i = 0; i < recoverTimes.Count; i++)
			{
				if(remainSeconds < recoverTimes[i].Seconds)
				{
					break;
				}
				diamond = recoverTimes[i].Diamonds;
			}
			return diamond;
		}

		private static void UpdateCharacterParams(Dictionary<string, CharacterBattleData> _target, Dictionary<string, object> _params, int _defaultAc)
		{
			// The target is cleared first, so characters missing from the new map are dropped
			// rather than kept.
			_target.Clear();
			foreach (string characterId in _params.Keys)
			{
				var param = (Dictionary<string, object>)_params[characterId];
				// A missing hp becomes -1, and a missing ac falls back to the given default AC.
				var battleData = new CharacterBattleData(param.ContainsKey("hp") ? Extensions.ToInt(param["hp"]) : -1, 
				                                         param.ContainsKey("ac") ? Extensions.ToInt(param["ac"]) : _defaultAc);
				_target.Add(characterId, battleData);
			}
		}

		public Dictionary<string, CharacterBattleData> GetCharacterParams()
		{
			return this.characterParams;
		}

		public Dictionary<string, CharacterBattleData> GetEnemyParams()
		{
			// Returns null when no floor is flagged Current, for example before any tower data
			// reply.
			if (this.GetCurrentFloorData() == null)
			{
				return null;
			}
			return this.GetCurrentFloorData().characterParams;
		}

		public List<Floor> GetFloorData()
		{
			return this.floorList;
		}

		public Floor GetFloorData(int _flootId)
		{
			// Linear search that returns the first floor with a matching FloorId, or null.
			for (int i = 0; i < this.floorList.Count; i++)
			{
				if (this.floorList[i].FloorId == _flootId)
				{
					return this.floorList[i];
				}
			}

			return null;
		}

		public Floor GetCurrentFloorData()
		{
			// Returns the first floor flagged Current. Only ReceivedTowerData sets that flag.
			for (int i = 0; i < this.floorList.Count; i++)
			{
				if (this.floorList[i].Current)
				{
					return this.floorList[i];
				}
			}
			
			return null;
		}

		private bool ParseCharactersInfo(Dictionary<string, object> data)
		{
			if (data.ContainsKey("character_infos"))
			{
				var characterInfos = (Dictionary<string, object>)data["character_infos"];
				UpdateCharacterParams(this.characterParams, characterInfos, this.initAc);
				// An empty character_infos map counts as all recovered; when the key is absent,
				// the flag is left unchanged and false is returned.
				this.allRecoverd = characterInfos.Count <= 0;
				return true;
			}

			return false;
		}

		private bool ParseOwnBattleStatus(Dictionary<string, object> data)
		{
			if (data.ContainsKey("own_battle_status"))
			{
				var own = (Dictionary<string, object>)data["own_battle_status"];
				// init_ac is read without a presence check once own_battle_status exists.
				this.initAc = Extensions.ToInt(own["init_ac"]);
				return true;
			}

			return false;
		}

		/// <summary>
		/// The "type" of a floor: a passage is a battle floor, which shows its floor number.
		/// </summary>
		public enum EM_FLOOR_TYPE
		{
			PASSAGE = 0,
		}

		[Serializable]
		public class Floor
		{
			/// <summary>
			/// One map node of the tower, built from a floor_infos entry. Rival data is added later
			/// through UpdateFloorData.
			/// </summary>
			public int FloorId;
			public bool IsClear;
			public int x;
			public int y;
			public int SymbolId;
			public string FloorNo;
			public int Type;
			public int Stamina;
			public int StatusRevisionRate;
			public int SortKey;
			public string EnemyName = string.Empty;
			public List<object> EnemyParams = new List<object>();
			public List<object> ItemParams = new List<object>();
			public bool Current;
			public bool IsLast;
			public bool IsReloadEnabled = true;
			public int EnemyId;
			public bool IsNpcEnemy;
			public int BattleCount;
			public int UpdateUseMana;
			public Dictionary<string, CharacterBattleData> characterParams = new Dictionary<string, CharacterBattleData>();
			public SafeValue.SafeInt initAc = 0;
			public int AppealRewardId;
			public int AppealRewardAmount;
			public int AppealRewardType;

			public Floor(Dictionary<string, object> _map)
			{
				this.FloorId = Extensions.ToInt(_map["floor_id"]);
				// is_clear is parsed from its string form, so the server value must read as "True"
				// or "False" in any letter case.
				this.IsClear = bool.Parse(_map["is_clear"].ToString());
				this.x = Extensions.ToInt(_map["x"]);
				this.y = Extensions.ToInt(_map["y"]);
				this.SymbolId = Extensions.ToInt(_map["id"]);

				if (_map.ContainsKey("battle_floor_no"))
				{
					// Floor numbers above 99999 are shown as "99999"; for example, 123456 becomes
					// "99999". Otherwise the server's text is kept unchanged.
					this.FloorNo = (Extensions.ToInt(_map["battle_floor_no"]) > 99999)
						? 99999.ToString() : _map["battle_floor_no"].ToString();
				}

				this.Type = Extensions.ToInt(_map["type"]);
				
				if (_map.ContainsKey("spend_stamina"))
				{
					this.Stamina = Extensions.ToInt(_map["spend_stamina"]);
				}

				if (_map.ContainsKey("is_reload_enabled"))
				{
					var isReloadEnabled = Extensions.ToInt(_map["is_reload_enabled"]);
					// The server flag is inverted: 0 makes reloading enabled, and any other value
					// disables it. When the key is absent, the default true stays.
					this.IsReloadEnabled = (isReloadEnabled == 0) ? true : false;
				}

				if (_map.ContainsKey("is_npc_enemy"))
				{
					var isNpcEnemy = Extensions.ToInt(_map["is_npc_enemy"]);
					this.IsNpcEnemy = (isNpcEnemy == 1) ? true : false;
				}

				if (_map.ContainsKey("is_npc_enemy"))
				{
					var npcEnemy = Extensions.ToInt(_map["is_npc_enemy"]);
					this.IsNpcEnemy = (npcEnemy == 1) ? true : false;
				}

				if (_map.ContainsKey("appeal_reward"))
				{
					var appealRewards = (List<object>) _map[ "appeal_reward"];
					// Only the first appeal reward entry is read; the break at the end of the loop
					// body skips any others.
					foreach (var reward in appealRewards)
					{
						var param = (Dictionary<string, object>) reward;
						if (param.ContainsKey("item_id"))
						{
							AppealRewardId = Extensions.ToInt( param["item_id"] );
						}

						if (param.ContainsKey("amount"))
						{
							AppealRewardAmount = Extensions.ToInt(param["amount"]);
						}
						if (param.ContainsKey("content_type"))
						{
							AppealRewardType = Extensions.ToInt(param["content_type"]);
						}

						break;
					}
				}
			}

			/// <summary>
			/// Only keys present in the map are applied, so the same method serves both floor data
			/// (6003) and reward data (6004) replies, which carry different subsets.
			/// </summary>
			public void UpdateFloorData(Dictionary<string, object> _map)
			{
				// 敵のNPCか敵プレイヤーのデータを抜き出す
				if (_map.ContainsKey("rival_player_info"))
				{
					var rival = (Dictionary<string, object>)_map["rival_player_info"];
					this.EnemyId = Extensions.ToInt(rival["player_id"]);
					this.EnemyName = rival["name"].ToString();
				}
				
				//敵のパラメータ
				if (_map.ContainsKey("rival_characters"))
				{
					this.EnemyParams = (List<object>)_map["rival_characters"];
				}

				//チェストからゲットできるアイテム詰め合わせ？
				if (_map.ContainsKey("rewards"))
				{
					this.ItemParams = (List<object>)_map["rewards"];
				}

				//味方の初期AC
				if (_map.ContainsKey("own_battle_status"))
				{
					// The floor's own initAc is set before rival_characters_status is parsed,
					// because it is the fallback AC for rival characters without an ac value.
					var own = (Dictionary<string, object>)_map["own_battle_status"];
					this.initAc = Extensions.ToInt(own["init_ac"]);
				}

				//強化値
				if (_map.ContainsKey("rival_characters_status"))
				{	
					// 敵キャラの状態 現状は AC の補正値が含まれる
					UpdateCharacterParams(this.characterParams, (Dictionary<string, object>)_map["rival_characters_status"]
					                          , this.initAc);
				}

				//フロア戦でプレイヤーがバトルした回数
				if (_map.ContainsKey("battle_count"))
				{
					this.BattleCount = Extensions.ToInt(_map["battle_count"]);
				}

				//フロア戦でMANA解放分で計算に使う
				if (_map.ContainsKey("update_use_mana"))
				{
					this.UpdateUseMana = Extensions.ToInt(_map["update_use_mana"]);
				}

				//NPCの強化値参照
				if (_map.ContainsKey("rival_character_status_revision_rate"))
				{
					this.StatusRevisionRate = Extensions.ToInt(_map["rival_character_status_revision_rate"]);
				}
				
				if (_map.ContainsKey("is_reload_enabled"))
				{
					var isReloadEnabled = Extensions.ToInt(_map["is_reload_enabled"]);
					this.IsReloadEnabled = (isReloadEnabled == 0) ? true : false;
				}

				if (_map.ContainsKey("is_npc_enemy"))
				{
					var isNpcEnemy = Extensions.ToInt(_map["is_npc_enemy"]);
					this.IsNpcEnemy = (isNpcEnemy == 1) ? true : false;
				}
			}
		}

		[Serializable]
		public class RecoverData
		{
			/// <summary>
			/// One row of a recovery gem table: the elapsed-seconds threshold and the gem cost that
			/// applies from it.
			/// </summary>
			public int Seconds;
			public int Diamonds;
			public RecoverData(int _seconds,int _diamonds)
			{
				this.Seconds = _seconds;
				this.Diamonds = _diamonds;
			}
		}

		[Serializable]
		public class RecoverMaxSecond
		{
			/// <summary>
			/// One row of recoverMaxSeconds, indexed by the special-character count.
			/// </summary>
			public int maxSecond;
			public RecoverMaxSecond(int _maxSecond)
			{
				this.maxSecond = _maxSecond;
			}
		}

		public Treasure GetNewSlotTreasure()
		{
			return this.slotNewTreasure;
		}

		public bool HasNewSlotTreasure()
		{
			// True while the last tower data reply contained an undisplayed treasure.
			return (this.slotNewTreasure != null);
		}

		public bool HasMaxSlotTreasure()
		{
			// Uses >= so the slots also count as full if the server sends more than MAX_TREASURES
			// displayed treasures.
			return (this.slotTreasureList.Count >= MAX_TREASURES);
		}

		public List<Treasure> GetTreasuresInSlots()
		{
			return this.slotTreasureList;
		}

		[Serializable]
		public class Treasure
		{
			/// <summary>
			/// One treasure chest from treasure_chest_infos. Its countdown starts from the moment
			/// the object is built.
			/// </summary>
			public long SequenceId;
			public int Type;
			public int Slot;
			public float UnlockMaxTime;
			public int UnlockRemainTime;
			public int UnlockNeedGem;
			public bool IsDisplayed;

			/// <summary>宝箱获得时的系统时间</summary>
			private float recoverDataGetTimeSinceLevelLoad = 0;
			private TowerMasterData towerMasterData;
			/// <summary>
			/// Maps chest Type to a box count; types not in the map use the entry for type 0.
			/// </summary>
			private Dictionary<int, int> REWARD_BOX_NUM = new Dictionary<int, int>() { { 0, 6 }, { 1, 7 } };

			public Treasure(Dictionary<string, object> _map)
			{
				this.SequenceId = Extensions.ToLong(_map["sequence_id"]);
				this.Type = Extensions.ToInt(_map["treasure_chest_type"]);
				this.Slot = Extensions.ToInt(_map["slot"]);
				this.UnlockMaxTime = Extensions.ToFloat(_map["unlock_max_sec"]);
				this.UnlockNeedGem = Extensions.ToInt(_map["unlock_need_gem"]);

				var isDisplayed = Extensions.ToInt(_map["is_displayed"]);
				this.IsDisplayed = (isDisplayed == 1);

				// A displayed chest uses the server's remaining time; an undisplayed one starts
				// from the full UnlockMaxTime, converted to int.
				this.UnlockRemainTime = this.IsDisplayed ? Extensions.ToInt(_map["unlock_remain_time"]) : Extensions.ToInt(this.UnlockMaxTime);
				this.recoverDataGetTimeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
				
				// The master data is read once at construction, and GetUnlockPayGem uses it.
				this.towerMasterData = GameManager.Instance.master.TowerMaster.Data;
			}

			public int GetRewardTreasurePrefabNum()
			{
				// Type 1 gives 7 - 1 = 6; type 0, or any unknown type, gives 6 - 1 = 5.
				var num = REWARD_BOX_NUM.ContainsKey(this.Type) ? REWARD_BOX_NUM[this.Type] : REWARD_BOX_NUM[0];
				return num - 1;
			}

			public float GetUnlcokSecondsRemain()
			{
				// Remaining unlock time since this chest was parsed, clamped at 0. For example,
				// 120 seconds received, with 30 seconds gone, gives 90.
				var remaining = (this.UnlockRemainTime - (UnityEngine.Time.timeSinceLevelLoad - this.recoverDataGetTimeSinceLevelLoad));
				return (remaining < 0)? 0 : remaining;
			}

			/// <summary>
			/// アンロックの必要ダイヤ
			/// </summary>
			public int GetUnlockGem()
			{
				return this.UnlockNeedGem;
			}


			/// <summary>
			/// 残り時間を時間短縮させるダイヤ
			/// </summary>
			public int GetUnlockPayGem()
			{
				var usePayGem = 0;
				
				var remainTimeSec =  this.GetUnlcokSecondsRemain();
				// Under one second left counts as unlocked, so no gems are needed.
				if (remainTimeSec < 1f)
				{
					return usePayGem;
				}
				
				// The loop assumes treasureOpenRemainTime is in descending Seconds order. With
				// rows (3600,50), (1800,30), (600,10) and 1000 seconds left, it takes 50, then 30,
				// then stops at 600 and returns 30.
				for (int i = 0; i < this.towerMasterData.treasureOpenRemainTime.Count; i++)
				{
					if(remainTimeSec >= this.towerMasterData.treasureOpenRemainTime[i].Seconds)
					{
						break;
					}
					usePayGem = this.towerMasterData.treasureOpenRemainTime[i].Diamonds;
				}

				return usePayGem;
			}
		}

		[Serializable]
		public class TreasureOpenData
		{
			/// <summary>
			/// A seconds and gem-cost pair, shaped like the rows GetUnlockPayGem reads from
			/// treasureOpenRemainTime.
			/// </summary>
			public int Seconds;
			public int Diamonds;
			public TreasureOpenData(int _seconds,int _diamonds)
			{
				this.Seconds = _seconds;
				this.Diamonds = _diamonds;
			}
		}

		public void Dispose()
		{
			// Unregisters the handler from the constructor so no further replies reach this
			// instance.
			Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
			this.packetDispatchHandler = null;
		}
	}
}
