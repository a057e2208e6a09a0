/*
 * Keeps a client-side cache of the player's parties, keyed by party id, and of rental mercenaries,
 * keyed by the owning player's id, and fills both from game-server replies. Each request method
 * clears a ready flag (ready for parties, mercenaryReady for mercenaries) and sends a packet. The
 * matching method marked PacketDispatch then parses the reply into a dictionary and sets the flag
 * again, so the flag is the only sign here that a reply has been handled. Initialize must run
 * before most other members, because it creates both dictionaries and records the player id that
 * party requests carry. Kill undoes the handler registration made in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {
    public class PartyHolder: IDataHolder<Party, int>, GameManager.IStateChange {
        /// <summary>
        /// Keyed by Party.partyId; entries are replaced whole by AddPartyInstance, or created as
        /// placeholders by Get.
        /// </summary>
        private Dictionary<int, Party> parties;
        /// <summary>
        /// Keyed by the owner's player id read from other_player.player_id; each Mercenary holds
        /// that owner's rentable characters.
        /// </summary>
        private Dictionary<int, Mercenary> mercenarys;
        /// <summary>
        /// False from a mercenary request until its reply is handled; IsMercenary reads it.
        /// </summary>
        public bool mercenaryReady;
        /// <summary>
        /// False from a party load or save request until the reply sets it back; some failure
        /// replies return without setting it, so it can stay false.
        /// </summary>
        public bool ready;
        /// <summary>
        /// Kept so that Kill can unregister the same handler that the constructor registered.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;
        private int playerId;

        /// <summary>
        /// Written only by the tower mercenary reply; it keeps its previous value until a
        /// successful tower reply arrives.
        /// </summary>
        private int mercenaryRrentalMaxCount;
        private int mercenaryRrentalCount;

        public PartyHolder() {
            // Registration happens at construction, independently of Initialize, so dispatched
            // replies can reach this object from then on.
            this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
        }

        [System.Obsolete("Please Use GameManager.Inatance.XXXXX")] public static PartyHolder Instance {
            get { return GameManager.Instance.partyHolder; }
        }

        public bool IsInitialized() {
            // An empty dictionary right after Initialize still counts as not initialized until a
            // party reply, or a Get call, stores an entry.
            return parties != null && 0 < parties.Count;
        }

        public bool IsInitializedWithType(int _partyType) {
            return parties != null && 0 < parties.Count && parties.ContainsKey(_partyType);
        }

        public bool IsMercenary {
            // Also true when the last reply returned no mercenaries, because only the flag and the
            // dictionary's existence are checked.
            get { return mercenarys != null && mercenaryReady; }
        }

        public int MercenaryRentalMaxCount {
            get { return this.mercenaryRrentalMaxCount; }
        }

        public int MercenaryRentalCount {
            get { return this.mercenaryRrentalCount; }
            set { this.mercenaryRrentalCount = value; }
        }

        public void Initialize() {
            // Replaces both dictionaries, so cached parties and mercenaries from an earlier
            // session are dropped here.
            this.parties = new Dictionary<int, Party>();
            this.mercenarys = new Dictionary<int, Mercenary>();

            this.playerId = GameManager.GetPlayer().playerId;
            // With a player id of 0, only the message is shown and no request is sent, so parties
            // stays empty and IsInitialized stays false.
            if(playerId==0) {
                MessageBox.Show("Not Found PlayerId");
                return;
            }
            this.InitializeWithType(CommonConst.PARTY_ID_QUEST);
        }

        public void Kill()
        {
            // Only parties is cleared; the mercenary dictionary and its ready flag keep their
            // contents.
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);

            if(this.parties != null) {
                this.parties.Clear();
            }
        }

        /// @brief パーティタイプを指定して初期化を行う
        public void InitializeWithType(int _partyType) {
            this.ready = false;
            Network.Instance.GameServer.Send(
                                             PacketMessage.Create(PacketConst.PK_PARTY_GET,
                                                                  new Dictionary<string, object>() {
                    { "player_id", this.playerId },
                    { "party_id", _partyType },
                },
                                                                  30)
                                             );
        }

        /// <summary>
        /// On a failed reply nothing is stored, but ready is still set to true, so the flag alone
        /// does not separate failure from success.
        /// </summary>
        [PacketDispatch(402)] // PARTY_SINGLE
        public PacketResult ReceivedParty(IMessage _msg) {
            if(false==_msg.IsStateOK) {
            } else {
                this.AddPartyInstance(_msg.MessageData);
            }
            this.ready = true;
            return PacketResult.SUCCESS;
        }

        /// @brief 複数のパーティタイプを指定して初期化を行う
        public void InitializeWithTypes(List<int> _partyTypes) {
            this.ready = false;
            Network.Instance.GameServer.Send(
                                             PacketMessage.Create(PacketConst.PK_PARTY_GETS,
                                                                  new Dictionary<string, object>() {
                    { "party_ids", _partyTypes },
                },
                                                                  30)
                                             );
        }

        [PacketDispatch(404)] // PARTY_MULTI
        public PacketResult ReceivedParties(IMessage _msg) {
            // State code 5 is handled like an empty success: the switch breaks, no party is stored
            // and ready is set. Any other failing code returns before ready is touched, so ready
            // stays false.
            if(false==_msg.IsStateOK) {
                switch(_msg.StateCode) {
                case 5:
                    break;
                default:
                    return PacketResult.POPUP_FAILURE_JUMP_START;
                }
            } else {
                // The parties entry must be a List<object> whose items are dictionaries; a
                // different shape makes the casts throw. Ids that are absent from the list keep
                // their cached parties.
                List<object> data = (List<object>)_msg.MessageData["parties"];
                for(int i=0; i<data.Count; ++i) {
                    this.AddPartyInstance((Dictionary<string, object>)data[i]);
                }
            }
            this.ready = true;
            return PacketResult.SUCCESS;
        }

	public void InitializeMercenary()
	{
		// The request carries no payload, so the server chooses which characters are returned.
		this.mercenaryReady = false;
		Network.Instance.GameServer.Send(
			PacketMessage.Create(
				PacketConst.PK_RENTAL_AVAILABLE_CHARACTERS,
				null,
				30
			)
		);
	}

	[PacketDispatch(PacketConst.PK_RENTAL_AVAILABLE_CHARACTERS)]
	public PacketResult ReceivedMercenary(IMessage _msg) {
		// A failed reply leaves the previous mercenaries in place and still marks them ready.
		if(false==_msg.IsStateOK) {
		} else {
			// The cache is emptied first, so the ContainsKey branch below is taken only when the
			// same owner appears more than once in this reply. For example, two entries with
			// player_id 7 create one Mercenary and then pass the second entry's character, sort
			// and reward_amount to it; Dictionary.Add would throw on the repeated key.
			this.mercenarys.Clear();
			// The characters arrive as a JSON string inside the message data and are parsed with
			// SimpleJSON rather than read as a dictionary.
			SimpleJSON.JSONArray arr = SimpleJSON.JSON.Parse(_msg.MessageData["json_characters"].ToString()).AsArray;
			for(int i=0; i<arr.Count; i++) {
				Mercenary mercenary;
				SimpleJSON.JSONNode node = arr[i];
				int ownerId = node["other_player"]["player_id"].AsInt;
				if(mercenarys.ContainsKey((int)ownerId)) {
					mercenary = mercenarys[(int)ownerId];
					mercenary.UpdateParameters(node["character"].ToString(), node["sort"].AsInt, node["reward_amount"].AsInt);
				}
				else {
					mercenary = Mercenary.Create(node);
					this.mercenarys.Add((int)ownerId, mercenary);
				}
			}
		}

		this.mercenaryReady = true;

		return PacketResult.SUCCESS;
	}

	public void InitializeTowerMercenary(int eventId)
	{
		this.mercenaryReady = false;
		Network.Instance.GameServer.Send(
			PacketMessage.Create(
				PacketConst.PK_TOWER_GET_RENTAL_CHARACTERS,
				new Dictionary<string, object>() {
					{ "event_id", eventId }
				},
				30
			)
		);
	}

	[PacketDispatch(PacketConst.PK_TOWER_GET_RENTAL_CHARACTERS)] // GetBorrowedCharacters
	public PacketResult ReceivedTowerMercenary(IMessage _msg) {
		if(false==_msg.IsStateOK) {
			// For state code 2201, a localized error is shown and pressing OK loads the home
			// scene. The method returns early, so mercenaryReady stays false. Other failing codes
			// fall through: the cache and both rental counts keep their old values, and the flag
			// is set.
			if((int)_msg.StateCode == 2201){
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error" ), string.Empty, (_sender, _result) =>
				                {
							SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return PacketResult.SUCCESS;
			}
		} else {
			// Same owner-merging loop as ReceivedMercenary, applied to the tower character list.
			this.mercenarys.Clear();
			SimpleJSON.JSONArray arr = SimpleJSON.JSON.Parse(_msg.MessageData["json_characters"].ToString()).AsArray;
			for(int i=0; i<arr.Count; i++) {
				Mercenary mercenary;
				SimpleJSON.JSONNode node = arr[i];
				int ownerId = node["other_player"]["player_id"].AsInt;
				if(mercenarys.ContainsKey((int)ownerId)) {
					mercenary = mercenarys[(int)ownerId];
					mercenary.UpdateParameters(node["character"].ToString(), node["sort"].AsInt, node["reward_amount"].AsInt);
				}
				else {
					mercenary = Mercenary.Create(node);
					this.mercenarys.Add((int)ownerId, mercenary);
				}
			}
			// Both rental counts are read only on success and come from the top-level message
			// data, not from the JSON array.
			this.mercenaryRrentalMaxCount = _msg.MessageData["rental_max_count"].ToInt();
			this.mercenaryRrentalCount = _msg.MessageData["rental_count"].ToInt();
		}

		this.mercenaryReady = true;

		return PacketResult.SUCCESS;
	}

	/// <summary>
	/// Requires Initialize to have created the dictionary. When playerId is 0 or not a known owner,
	/// the result concatenates every owner's characters in dictionary enumeration order; for
	/// example, GetMercenary(99) with no owner 99 returns everyone's characters, not an empty list.
	/// </summary>
	public List<Character> GetMercenary(int playerId = 0) {
		List<Character> list = new List<Character>();
		if(playerId != 0 && mercenarys.ContainsKey(playerId)) {
			list.AddRange(mercenarys[playerId].characters);
		}
		else {
			foreach(KeyValuePair<int, Mercenary> kv in mercenarys) {
				list.AddRange(kv.Value.characters);
			}
		}
		return list;
	}

	public void ClearMercenary() {
		// The dictionary instance is kept and emptied, so later replies can fill it again without
		// Initialize.
		this.mercenaryReady = false;
		if(mercenarys != null) {
			mercenarys.Clear();
		}
	}

	/// <summary>
	/// Returns null for an unknown owner or before Initialize, instead of throwing.
	/// </summary>
	public OtherPlayer GetMercenaryOwnerPlayer(int _playerId) {
		if(mercenarys != null && mercenarys.ContainsKey(_playerId)) {
			return mercenarys[_playerId].ownerPlayer;
		}

		return null;
	}

	/// <summary>
	/// Returns 0 for an unknown owner; for a known owner the result is whatever that Mercenary's
	/// GetSort gives for the character.
	/// </summary>
	public int GetMercenarySort(int _playerId, int _characterId) {
		if(mercenarys != null && mercenarys.ContainsKey(_playerId)) {
			return mercenarys[_playerId].GetSort(_characterId);
		}

		return 0;
	}

	public int GetMercenaryReward(int _playerId, int _characterId) {
		if(mercenarys != null && mercenarys.ContainsKey(_playerId)) {
			return mercenarys[_playerId].GetReward(_characterId);
		}

		return 0;
	}

        /// <summary>
        /// A party with an id that is already cached replaces the old instance outright; nothing is
        /// merged into it.
        /// </summary>
        public void AddPartyInstance(Dictionary<string, object> _data) {
            Party instance = Party.Create(_data);
            if(this.parties.ContainsKey(instance.partyId)) {
                this.parties[instance.partyId] = instance;
            } else {
                this.parties.Add(instance.partyId, instance);
            }
        }

        /// <summary>
        /// Never returns null. A missing id gets a placeholder Party, initialized with only
        /// party_id, which is stored and later replaced by a reply. A side effect is that any
        /// lookup makes IsInitialized return true.
        /// </summary>
        public Party Get(int _partyId) {
            if(this.parties==null) {
                this.parties = new Dictionary<int, Party>();
            }
            if(!this.parties.ContainsKey(_partyId)) {
                Party instance = new Party();
                var param = new Dictionary<string, object>() {
                    { "party_id", _partyId },
                };
                instance.Initialize(param);
                this.parties.Add(_partyId, instance);
            }
            return this.parties[_partyId];
        }

        /// <summary>
        /// Requires Initialize or Get to have created the dictionary.
        /// </summary>
        public void ClearParty() {
            parties.Clear();
        }

        public void ClearParty(int _partyId) {
            if(parties.ContainsKey(_partyId)) {
                this.parties.Remove(_partyId);
            }
        }

        /// <summary>
        /// Returns the live cache itself, so changes the caller makes to it also change what this
        /// holder sees.
        /// </summary>
        public Dictionary<int, Party> Gets() {
            return this.parties;
        }

        /// <summary>
        /// Adds player_id and party_id to the caller's own dictionary, so passing one that already
        /// has either key makes Add throw. The cached Party is updated before the send, and a
        /// failed reply does not roll it back.
        /// </summary>
        public void SaveParty(int _partyType, Dictionary<string, object> _params) {
            this.ready = false;
            _params.Add("player_id", this.playerId);
            _params.Add("party_id", _partyType);
            Party target = this.Get(_params["party_id"].ToInt());
            target.UpdateParameters(_params);
            Network.Instance.GameServer.Send(
                                             PacketMessage.Create(PacketConst.PK_PARTY_SAVE,
                                                                  _params,
                                                                  30)
                                             );
        }

        [PacketDispatch(401)] // PARTY_UPDATE
        public PacketResult ReceivedSaveParty(IMessage _msg) {
            // On failure, ready is left false and the caller receives the popup result.
            if(!_msg.IsStateOK) {
                return PacketResult.POPUP_FAILURE_JUMP_START;
            }
            this.ready = true;
            return PacketResult.SUCCESS;
        }

        /// @brief 複数のパーティタイプを指定してまとめて保存処理を行う
        public void SaveParties(Dictionary<int, List<int>> _parties, int _slot = 0) {
            this.ready = false;
            List<object> saveData = new List<object>();
            foreach(KeyValuePair<int, List<int>> pair in _parties) {
                Dictionary<string, object> data = Party.ConvertData(pair.Key, pair.Value);
                Party instance = this.Get(data["party_id"].ToInt());
                data.Add("slot", _slot);
                instance.UpdateParameters(data);
                saveData.Add(data);
            }
            Network.Instance.GameServer.Send(
                                             PacketMessage.Create(PacketConst.PK_PARTY_SAVES,
                                                                  new Dictionary<string, object>() {
                    { "parties", saveData },
                    { "slot", _slot },
                },
                                                                  30)
                                             );
        }

        [PacketDispatch(403)] // PARTY_MULTI_UPDATE
        public PacketResult ReceivedSaveParties(IMessage _msg) {
            // Like ReceivedSaveParty, a failure leaves ready false and the locally applied party
            // changes stay in place.
            if(!_msg.IsStateOK) {
                return PacketResult.POPUP_FAILURE_JUMP_START;
            }
            this.ready = true;
            return PacketResult.SUCCESS;
        }
    }
}
