/*
 * Keeps the player's characters in a dictionary keyed by character id, filled from server data.
 * The constructor registers a packet handler with Network, and Kill unregisters it. Initialize
 * loads the "characters" text set, resets the dictionary and requests the list, and
 * ReceiveCharacterList fills it and marks the holder initialized. UptodateHolder sends a
 * full-refresh request and keeps IsWaiting true until ReceiveUptodateHolder answers. Lookups
 * filter by ownership (Has) and by the disabled flag, keeping disabled characters limited to a
 * given event. A second map stores one CharacterParameterBeforeLevelUp snapshot per character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MiniJSON;
using Saga;

namespace Saga
{
	/// <summary>
	/// プレイヤーが持つ<see cref="Character"/>全体を取り仕切るクラス.
	/// </summary>
	public class CharactersHolder : IDataHolder<Character, int>, GameManager.IStateChange
	{
		/// <summary>
		/// Null until Initialize; Gets, IsInvalidEvolutionItem and AddCharacterInstance read it
		/// without a null check, so Initialize must run first.
		/// </summary>
		Dictionary<int, Character> characters;
		/// <summary>
		/// Becomes true only in ReceiveCharacterList.
		/// </summary>
		bool isInitialize = false;
		bool isWaiting = false;

		int				playerId;
			
		Dictionary<int, CharacterParameterBeforeLevelUp>	charactersBeforeResult = new Dictionary<int, CharacterParameterBeforeLevelUp>();

		SessionBase.EventHandler	packetDispatchHandler;

		public CharactersHolder()
		{
			// The handler delegate is kept so that Kill can unregister the same instance that was
			// registered here.
			packetDispatchHandler = Network.Instance.GetPacketHandler<CharactersHolder>(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>
		/// The true argument makes any use of this property a compile error.
		/// </summary>
		[Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
		public static CharactersHolder Instance
		{
			get {
				return GameManager.Instance.charactersHolder;
			}
		}

		public bool IsInitialized()
		{
			return characters != null && isInitialize;
		}

		public bool IsWaiting
		{
			get { return isWaiting; }
		}

		public void Initialize()
		{
			I18n.Instance.Load("characters");
			characters = new Dictionary<int, Character>();
			// Reset so that IsInitialized reports false until the list has been received again.
			isInitialize = false;

			this.RequireCharactersList();
		}

		/// <summary>
		/// Only sends the request; nothing here waits for the reply or sets isInitialize.
		/// </summary>
		public void RequireCharactersList()
		{
			// キャラクター一覧を要求する
			Network.Instance.GameServer.Send( PacketMessage.Create
			(
				PacketConst.PK_CHARACTER_GET_LIST
				,
				new Dictionary< string, object >(){	// キャラクターの更新データバージョンを指定する。	Character.Create で指定があれば取得するように
					{ ".ver", 2 }
				}
				,
				PacketMessage.DEFAULT_TIMEOUT
			) );
		}

		public void Kill()
		{
			// The dictionary is cleared, not nulled, so later Get calls return null rather than
			// failing.
			if (characters != null)
				characters.Clear();
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			isInitialize = false;
		}

		public void UptodateHolder()
		{
			// Stays true until ReceiveUptodateHolder runs; this holder has no timeout of its own.
			isWaiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CHARACTER_INITIALIZE,
			                                                      null, PacketMessage.DEFAULT_TIMEOUT));
		}

		/// <summary>
		/// キャラクター全更新API(313)のレスポンス
		/// </summary>
		/// <param name="_msg">Message.</param>
		[PacketDispatch(PacketConst.PK_CHARACTER_INITIALIZE)]
		public PacketResult ReceiveUptodateHolder(IMessage _msg)
		{
			isWaiting = false;
			// The refreshed data only feeds the equipment preset check when that feature is open;
			// the character dictionary is not updated here.
			if(GameManager.GetFeature().IsOpened("equipment_preset"))
			{
				Dictionary<string, object> data = _msg.MessageData;
				if(data.ContainsKey("characters"))
				{
					// The "characters" value arrives as JSON text and is deserialized a second
					// time.
					Dictionary<string, object> charactersData = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["characters"].ToString());
					GameManager.Instance.equipmentPresetHolder.CheckDisableCharacter(charactersData);
				}
			}
			return PacketResult.SUCCESS;
		}

	    /// <summary>
	    /// キャラクターデータを取得.
		/// ※Character.Missingのオブジェクトが取れる場合があるので、判定(IsMissing()が必要)
	    /// </summary>
	    public Character Get(int id)
	    {
			// Defaults to hasOnly = true, so characters the player does not own come back as null.
			return Get(id, true);
	    }

		/// <summary>
		/// Returns null for an unknown id, before Initialize, or, with hasOnly, for a character
		/// whose Has is false.
		/// </summary>
		public Character Get(int id, bool hasOnly){
			Character chara = null;
			if(characters != null && characters.ContainsKey(id)){
				chara = characters[id];
			}
			if(chara != null && hasOnly){
				chara = chara.Has ? chara : null;
			}
	        return chara;
	    }
	    public Dictionary<int, Character> Gets()
	    {
			return Gets(true);
	    }
	    public Dictionary<int, Character> Gets(bool hasOnly)
	    {
			return Gets(hasOnly, 0);
	    }
	    public Dictionary<int, Character> Gets(bool hasOnly, int eventId)
        {
            Dictionary<int, Character> dic = new Dictionary<int, Character>();
			if(hasOnly)
			{
				foreach(var p in characters)
				{
					if(!p.Value.Has)continue;
					dic.Add(p.Key, p.Value);
				}
			}else{
				// Both branches end in ToDictionary below, so callers always get a new dictionary
				// and never the internal one.
				dic = characters;
			}
            // Example: a disabled character limited to event 5 is returned by Gets(true, 5) but
            // not by Gets(true, 0).
            if (eventId > 0)
            {
                dic = dic.Where(p => (p.Value.IsLimitedCharacter(eventId) || !p.Value.IsDisabled)).ToDictionary(p => p.Key, p => p.Value); // 選択中のイベントに限定キャラクターが存在する時のみ、限定キャラクターを表示させる
            }
            else
            {
                dic = dic.Where(p => !p.Value.IsDisabled).ToDictionary(p => p.Key, p => p.Value);
            }
			return dic;
	    }

		/// <summary>
		/// 進化素材として選択できないアイテムかどうかを判定する
		/// </summary>
		public bool IsInvalidEvolutionItem(int _itemId)
		{
			// Checks every stored character, owned or not: true when one that uses _itemId for
			// evolution is disabled and not limited to STATIC_EVENT_ID.
			return characters.Any (c => c.Value.GetEvolutionItemId () == _itemId && !c.Value.IsLimitedCharacter (Character.STATIC_EVENT_ID) && c.Value.IsDisabled);
		}

		// キャラクターデータ受信
		public void ReceiveCharacterList(IMessage _msg)
		{
			Dictionary<string, object> alias = null;
			Dictionary<string, object> msg = null;
			// The alias map is only taken from a message whose state is OK; "characters" is read
			// either way.
			if( _msg.IsStateOK && _msg.MessageData.ContainsKey( ".alias" ) ){
				alias = (Dictionary<string, object>)_msg.MessageData[ ".alias" ];
			}
		
			// "characters" must be present, or the dictionary indexer throws KeyNotFoundException.
			msg = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["characters"].ToString());
			if(msg != null)
			{
				foreach(KeyValuePair<string, object> data in msg)
				{
					AddCharacterInstance((Dictionary<string, object>)data.Value, alias);
				}
			}
			// Set even when the payload deserialized to null and nothing was added.
			isInitialize = true;
		}
		// キャラクターデータの更新 (IDで管理)
		public void AddCharacterInstance(Dictionary<string, object> _data, Dictionary <string, object> _alias = null)
		{
			// Default keys; an alias entry renames them, e.g. mapping "character_id" to "c" makes
			// the id read from _data["c"].
			string alias_chId = "character_id";	// character_id
			string alias_plId = "player_id";	// player_id
			string alias_has = "has";			// has

			if( _alias != null ){
				if( _alias.ContainsKey( "character_id" ) ){
					alias_chId = _alias[ "character_id" ].ToString ();
				}
				if( _alias.ContainsKey( "player_id" ) ){
					alias_plId = _alias[ "player_id" ].ToString ();
				}
				if( _alias.ContainsKey( "has" ) ){
					alias_has = _alias[ "has" ].ToString ();
				}
			}

			// The id key must exist in _data, or the indexer throws.
			int		nCharacterId = Extensions.ToInt (_data [alias_chId]);	// character_id


			// playerId チェック
			if(_data.ContainsKey(alias_plId))
			{
				int playerId = Extensions.ToInt(_data[alias_plId]);
				// Mutates the caller's _data: a player id of 0 becomes the current player's id
				// with has = false, and any non-zero id sets has = true; without the key, has is
				// left as sent.
				if(playerId == 0)
				{
					_data[alias_plId] = GameManager.GetPlayer().playerId;
					_data[alias_has] = false;
				}else{
					_data[alias_has] = true;
				}
			}

			// A known id is updated in place, so references held elsewhere stay valid; a new one
			// is created with an empty CharacterEquipment and stored under its own characterId.
			if(characters.ContainsKey(nCharacterId))
			{
				characters[nCharacterId].UpdateByServerParameters(_data, _alias);
			}
			else
			{
				Character chara = Character.Create(_data, new CharacterEquipment(), _alias);
				characters.Add(chara.characterId, chara);
			}
		}

		public List<Character> GetFinalEvolutionCharacters()
		{
			// Only owned, enabled characters with star exactly 5.
			return Gets().Values.Where(character => character.star == 5).ToList();
		}

		public void ClearCharactersParamBeforeResult()
		{
			// Replaces the map instead of clearing it, so a map obtained earlier keeps its old
			// entries.
			charactersBeforeResult = new Dictionary<int, CharacterParameterBeforeLevelUp>();
		}

		public void AddCharactersParamBeforeResult(Character _character)
		{
			// Replaces any earlier snapshot for the same character.
			if(charactersBeforeResult.ContainsKey(_character.characterId))
			{
				charactersBeforeResult.Remove(_character.characterId);
			}
			charactersBeforeResult.Add(_character.characterId, new CharacterParameterBeforeLevelUp(_character));
		}

		public void AddCharactersParamBeforeResult(int _characterId)
		{
			// Goes through Get(id), so only characters the player owns are found.
			AddCharactersParamBeforeResult(Get(_characterId));
		}

		public CharacterParameterBeforeLevelUp GetCharacterBeforeResult(int _characterId)
		{
			// The indexer throws KeyNotFoundException when no snapshot was added for the id.
			return charactersBeforeResult[_characterId];
		}

		/// <summary>
		/// 装備してないスロットに装備されているオーブIDリストを取得する
		/// </summary>
		/// <returns>The not equip unique orb.</returns>
		public List<int> SelectNotEquipUniqueOrbId()
		{
			// Collects the orb ids in slots 0–5 of every owned, enabled character. Example: orbs
			// [3, 7] and [3, 9] give [3, 7, 9]; ids already collected are filtered out, and
			// Distinct also removes repeats within one character.
			Dictionary<int, Character> charas = Gets();
			List<int> resultIds = new List<int>();
			foreach( KeyValuePair< int, Character > ch in charas )
			{
				// 同一IDが存在しなくなったらスキップ
				var resultOrbList = SelectNotEquipUniqueOrbId(ch.Value).Where(orbId => {
					return resultIds.IndexOf(orbId) == -1;
				}).ToList();
				if(resultOrbList.Count == 0)
				{
					continue;
				}
				resultIds.AddRange(resultOrbList);
			}
			return resultIds.Distinct().ToList ();
		}

		/// <summary>
		/// 指定したキャラクターのオーブリストを取得する
		/// </summary>
		/// <returns>The not equip unique orb.</returns>
		/// <param name="_chara">キャラクター情報</param>
		public List<int> SelectNotEquipUniqueOrbId(Character _chara)
		{
			List<int> resultIds = new List<int>();
			// Reads exactly six slots, indexes 0 to 5.
			for(int i = 0; i < 6; i++)
			{
				// 装備オーブリスト作成
				resultIds.Add(_chara.GetOrbId(i));
			}
			return resultIds;
		}
	}
}
