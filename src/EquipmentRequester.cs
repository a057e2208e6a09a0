/*
 * Sends blacksmith and equipment requests to the game server and handles their replies. Each
 * request method sets waiting and sends one packet. The handler with the matching PacketDispatch
 * attribute clears waiting, stores the reply's state code in state and copies results into public
 * fields such as tempEquipment, evolutionCost, bonusResult or capacityExtendInfo for the caller to
 * read. Selling, enhancing and evolving remember the ids being consumed in processingIds. On
 * success, consumed items are removed from the local equipment holder, either by those ids or,
 * once the preset feature is open, by the ids the server lists. The packet handler is registered
 * in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Saga
{
	public class EquipmentRequester : IDisposable, IServerRequester
	{
		private SessionBase.EventHandler packetDispatchHandler;

        public int state { get; private set; }
		public bool waiting { get; private set; }

        public Equipment tempEquipment = null;
        public int evolutionCost = 0;
        public BlacksmithConst.BonusRate bonusResult = BlacksmithConst.BonusRate.NORMAL;
        public int skillLevelUpRate = 0;
        public int successRate = 100;
        public string campaignTextKey = string.Empty;

        // エンチャなどの処理前に消費予定のものを一時的に格納しておく
        protected List<long> processingIds = new List<long>();
        // 機能開放前は無いパラメータのためデフォルト(null)値を持たせておく
        public System.Action favoriteCallback = null;

        public Dictionary<string, int> capacityExtendInfo { get; private set; }

        /// <summary>
        /// Registers this object's packet handler with the network layer and gives the object to
        /// SceneManager as a disposable, which pairs with Dispose below.
        /// </summary>
        public EquipmentRequester()
		{
			this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
			
			SceneManager.Instance.SetDisposable(this);

            this.processingIds = new List<long>();
			this.waiting = false;
		}

        /// <summary>
        /// キャンペーン文言キーをセット
        /// </summary>
        /// <param name="_data">Data.</param>
        private void SetCampaignTextKey(Dictionary<string, object> _data)
        {
            if (_data.ContainsKey("campaign_text_key"))
            {
                // The key is read only when present: a null or empty value clears the stored key,
                // and an absent key leaves the earlier one in place.
                if (_data["campaign_text_key"] != null && (string)_data["campaign_text_key"] != string.Empty)
                {
                    campaignTextKey = _data["campaign_text_key"].ToString();
                }
                else
                {
                    campaignTextKey = string.Empty;
                }
            }
        }

	    #region Network

		/// <summary>
		/// トップ画面初期化
		/// </summary>
		public void GetBlacksmithTop()
		{
			this.waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER));
		}
		
		[PacketDispatch(PacketConst.PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER)]
		public PacketResult ReceivedGetBlacksmithTop(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;
			// State code 26 passes like an OK state; any other failure asks for a popup and a
			// scene reload.
			if (_msg.StateCode != 26 && !_msg.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
            // キャンペーン文言キーをセット
            SetCampaignTextKey(_msg.MessageData);
			return PacketResult.SUCCESS;
		}

        /// <summary>
        /// 装備情報の売却
        /// </summary>
        /// <param name="_sequenceIds"></param>
        public void SellEquipments(List<Int64> _sequenceIds)
        {
            this.processingIds = new List<long>();
            // processingIds now refers to the caller's own list, and the reply handler uses it to
            // remove sold items locally.
            this.processingIds = _sequenceIds;

            this.waiting = true;
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"sequence_ids", _sequenceIds}
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_SELL, param));
        }

        [PacketDispatch(PacketConst.PK_EQUIPMENT_SELL)]
        public PacketResult ReceivedSellEquipments(IMessage _msg)
        {
            this.waiting = false;
            this.state = _msg.StateCode;
            switch (this.state)
            {
                case 1:
                    // With the preset feature open, the server's removed-id list is used, which
                    // also strips the items from presets; otherwise the locally remembered ids are
                    // removed.
                    if (GameManager.GetFeature().IsOpened("equipment_preset"))
                    {
                        RemoveEquipments(_msg);
                    }
                    else
                    {
                        GameManager.Instance.equipmentHolder.Remove(this.processingIds);
                    }
                    return PacketResult.SUCCESS;
                case 1711:
                    // 存在しない場合は処理解除しスタート画面へ遷移させる
                    return PacketResult.POPUP_FAILURE_JUMP_START;
                default:
                    return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
            }
        }

		/// <summary>
		/// 鍛冶画面で強化時のレベルを取得
		/// </summary>
		public void GetEnhancementInfo(long _sequenceId, List<long> _materialSequenceIds)
		{
            this.processingIds = new List<long>();
            this.processingIds = _materialSequenceIds;

			this.waiting = true;
			// Cleared first, so tempEquipment stays null and skillLevelUpRate 0 until a successful
			// reply fills them.
			this.tempEquipment = null;
            this.skillLevelUpRate = 0;
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"sequence_id", _sequenceId},
				{"material_sequence_ids", _materialSequenceIds}
			};
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_ENHANCEMENT_INFO, param));
		}
		
		[PacketDispatch(PacketConst.PK_EQUIPMENT_ENHANCEMENT_INFO)]
		public PacketResult ReceivedEnhancementInfo(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;
			if (_msg.IsStateOK)
			{
                // The enhanced item arrives as a JSON string inside the message and is parsed into
                // a preview Equipment; the local holder is not changed.
                Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["enhanced_equipment"].ToString());
                tempEquipment = Equipment.Create(dict);
                this.skillLevelUpRate = _msg.MessageData["skill_level_up_rate"].ToInt();
				return PacketResult.SUCCESS;
			}
			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}

		/// <summary>
		/// 鍛冶画面での進化後に使われるコストを取得
		/// </summary>
		public void GetEvolutionInfo(long _sequenceId)
		{
			this.waiting = true;
			this.tempEquipment = null;
			this.evolutionCost = 0;
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"sequence_id", _sequenceId}
			};
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_EVOLUTION_INFO, param));
		}

		[PacketDispatch(PacketConst.PK_EQUIPMENT_EVOLUTION_INFO)]
		public PacketResult ReceivedEvolutionInfo(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;
			
			if (_msg.IsStateOK)
			{
                Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["evolved_equipment"].ToString());
                tempEquipment = Equipment.Create(dict);
				evolutionCost = _msg.MessageData["evolution_cost"].ToInt();
				return PacketResult.SUCCESS;
			}
			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}

		/// <summary>
        /// 鍛冶画面で特定の装備情報のレベルを上げる
		/// </summary>
		public void EnhanceEquipment(long _sequenceId, List<long> _materialSequenceIds)
		{
            this.processingIds = new List<long>();
            this.processingIds = _materialSequenceIds;

            // Reset here because the reply sets these only when its keys are present; without them
            // NORMAL and 100 remain.
            this.bonusResult = BlacksmithConst.BonusRate.NORMAL;
            this.successRate = 100;
			this.waiting = true;
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"sequence_id", _sequenceId},
                {"material_sequence_ids", _materialSequenceIds}
			};
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_ENHANCEMENT, param));
		}
		
		[PacketDispatch(PacketConst.PK_EQUIPMENT_ENHANCEMENT)]
		public PacketResult ReceivedEnhanceEquipment(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;

			switch (this.state)
			{
				case 1:
					// The reply's equipment list is applied before the consumed materials are
					// removed.
					GameManager.Instance.equipmentHolder.ReceiveEquipmentList(_msg);
					// PRバージョンの最近増えた機能なので有ることを確認の上、アクセス
					if (_msg.MessageData.ContainsKey("success_type"))
					{
						this.bonusResult = (BlacksmithConst.BonusRate)_msg.MessageData["success_type"].ToInt();
					}
                    if (_msg.MessageData.ContainsKey("success_rate"))
                    {
                        this.successRate = _msg.MessageData["success_rate"].ToInt();
                    }
                    if (GameManager.GetFeature().IsOpened("equipment_preset"))
                    {
                        RemoveEquipments(_msg);
                    }
                    else
                    {
					GameManager.Instance.equipmentHolder.Remove(this.processingIds);
                    }
                    // キャンペーン文言キーをセット
                    SetCampaignTextKey(_msg.MessageData);
					return PacketResult.SUCCESS;
				// State 205 returns SUCCESS without changing local data; state keeps 205 for the
				// caller to check.
				case 205:
					// ※強化素材のスキルレベルが上回っている
					return PacketResult.SUCCESS;
                case 1712:
					return PacketResult.POPUP_FAILURE_JUMP_START;
				default:
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
		}

		/// <summary>
		/// 鍛冶画面で特定の装備情報を進化させる
		/// </summary>
		public void EvolutionEquipment(long _sequenceId, List<long> _materialSequenceIds)
		{
            this.processingIds = new List<long>();
            this.processingIds = _materialSequenceIds;

			this.waiting = true;
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"sequence_id", _sequenceId},
				{"material_sequence_ids", _materialSequenceIds}
			};
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_EVOLUTION, param));
		}
		
		[PacketDispatch(PacketConst.PK_EQUIPMENT_EVOLUTION)]
		public PacketResult ReceivedEvolutioneEquipment(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;
            switch (this.state)
            {
                case 1:
					GameManager.Instance.equipmentHolder.ReceiveEquipmentList(_msg);
                    if (GameManager.GetFeature().IsOpened("equipment_preset"))
                    {
                        RemoveEquipments(_msg);
                    }
                    else
                    {
					GameManager.Instance.equipmentHolder.Remove(this.processingIds);
                    }
                    // キャンペーン文言キーをセット
                    SetCampaignTextKey(_msg.MessageData);
					return PacketResult.SUCCESS;
				case 205:
					// 対象のスキルレベルのほうが上回っている
					return PacketResult.SUCCESS;
                case 1712:
                    // 存在しない場合は処理解除しスタート画面へ遷移させる
                    return PacketResult.POPUP_FAILURE_JUMP_START;
                default:
					return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
		}

		/// <summary>
		/// お気に入りに登録する
		/// </summary>
		public void FavoriteEquipment(Equipment _equipment)
		{
			this.waiting = true;
			Dictionary<string, object> param = new Dictionary<string, object>
			{
				{"sequence_id", _equipment.id},
				{"equipment_id", _equipment.equipmentId}
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_SET_FAVORITE, param));
		}

		[PacketDispatch(PacketConst.PK_EQUIPMENT_SET_FAVORITE)]
		public PacketResult ReceivedFavoriteEquipment(IMessage _msg)
		{
			this.waiting = false;
			this.state = _msg.StateCode;

			if (_msg.IsStateOK)
			{
				GameManager.Instance.equipmentHolder.ReceiveEquipmentList(_msg);
                // The callback runs after the refreshed list is applied, and it is skipped while
                // it is still null.
                if (null != favoriteCallback)
                {
                    favoriteCallback();
                }
				return PacketResult.SUCCESS;
			}
			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
        }

        /// <summary>
        /// 装備が消失した際のレスポンス
        /// </summary>
        /// <param name="_msg"></param>
        private void RemoveEquipments(IMessage _msg)
        {
            if (!_msg.MessageData.ContainsKey("removed_sequence_ids"))
            {
                return;
            }
            // Each listed id is converted with ToLong; an absent key or an empty list leaves both
            // holders untouched.
            List<object> equipments = (List<object>)_msg.MessageData["removed_sequence_ids"];
            List<long> removeEquipmentIds = new List<long>();
            for (int i = 0; i < equipments.Count; i++)
            {
                removeEquipmentIds.Add(equipments[i].ToLong());
            }
            if (removeEquipmentIds.Count == 0)
            {
                return;
            }

            GameManager.Instance.equipmentHolder.Remove(removeEquipmentIds);
            // Removed items are also taken out of equipment presets.
            GameManager.Instance.equipmentPresetHolder.RemoveEquipments(removeEquipmentIds);
        }

        /// <summary>
        /// 装備所持数拡張情報取得
        /// </summary>
        public void GetCapacityExtendInfo()
        {
			this.waiting = true;
            // Cleared first because the handler below returns SUCCESS either way; a null
            // afterwards means the reply was not OK.
            this.capacityExtendInfo = null;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND_INFO));
        }

        [PacketDispatch(PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND_INFO)]
        public PacketResult ReceivedGetCapacityExtendInfoInfo(IMessage _msg)
        {
			this.waiting = false;
			this.state = _msg.StateCode;
            if (_msg.IsStateOK)
            {
                this.capacityExtendInfo = new Dictionary<string, int>
                {
                    { "num", _msg.MessageData["num"].ToInt() },
                    { "cost", _msg.MessageData["cost"].ToInt() }
                };
            }
            // Returns SUCCESS even on a failed state, leaving capacityExtendInfo null; callers
            // check state or the null.
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// 装備所持数拡張
        /// </summary>
        public void CapacityExtend()
        {
			this.waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND));
        }
        
        [PacketDispatch(PacketConst.PK_EQUIPMENT_CAPACITY_EXTEND)]
        public PacketResult ReceivedCapacityExtend(IMessage _msg)
        {
			this.waiting = false;
			this.state = _msg.StateCode;
            if (_msg.IsStateOK)
            {
            }
            // No local data changes here; the outcome is reported only through state.
            return PacketResult.SUCCESS;
        }

		#endregion

		#region IDisposable

		public void Dispose()
		{
			// Undoes the registration made in the constructor, so replies stop reaching this
			// object.
			Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
			this.packetDispatchHandler = null;
		}

		#endregion
	}
}
