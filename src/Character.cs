/*
 * Holds one game character's state and the rules built on it. Server and master data arrive as
 * string-keyed dictionaries, optionally renamed through an alias map. UpdateParameters copies each
 * present key into properties, rebuilds the event entries, orbs and action skill, then hands the
 * equipped sequence ids to an ICharacterEquipment object that resolves equipment and skills. Stats
 * are derived lazily: totalParameter caches the merged base, orb, equipment and coordinate
 * parameters until an update or preset change invalidates it. Level, evolution, grade and orb
 * checks read GameManager's master tables, item holder and current player level, while static
 * helpers build asset paths and standing-image materials from a character id and display level.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// キャラクタークラス
	/// </summary>
	public partial class Character
	{
		/// <summary>
		/// Acts as a wildcard event id: when this value is passed, IsLimitedCharacter and
		/// IsEventSpecialCharacter let any entry match, whatever that entry's own eventId. It
		/// equals int.MaxValue and is a public, non-readonly static.
		/// </summary>
		public static int STATIC_EVENT_ID = 2147483647;

		public int              characterId { get; protected set; }                 // キャラクターマスタID
		/// <summary>
		/// Display strings are not stored; each read fetches localized text from the characters
		/// table, keyed by a prefix plus characterId, e.g. characterId 12 reads name_12, story_12,
		/// detail_12 or cv_12.
		/// </summary>
		public string           characterName { get { return I18n.Instance.t("name_" + characterId, "characters"); } }
		public string			characterStory { get { return I18n.Instance.t("story_" + characterId, "characters"); } }
		public string			characterDetail { get { return I18n.Instance.t("detail_" + characterId, "characters"); } }
		public string           characterVoiceActorName { get { return I18n.Instance.t("cv_" + characterId, "characters"); } }
		public int              ownerPlayerId { get; protected set; }               // 所有プレイヤーID
		public string           ownerPlayerName { get; protected set; }             // 所有プレイヤー名
		/// <summary>
		/// Compares against GameManager.GetPlayer() on every read, so the result follows whichever
		/// player is current.
		/// </summary>
		public bool             Own { get { return (ownerPlayerId == GameManager.GetPlayer().playerId); } }
		public int              level { get; protected set; }                       // キャラクターレベル
		public int              grade { get; protected set; }                       // グレード
		public int              maxGrade { get; protected set; }                    // 最大グレード
		/// <summary>
		/// Set only together with maxGrade in UpdateParameters, as the integer value of the border
		/// color GetFrameColor picks for maxGrade; UpdateEquipments and UpdateByEquipmentPreset
		/// pass it to the equipment source.
		/// </summary>
		public int              maxSkillCycle { get; protected set; }               // 最大グレードから算出されるスキルのサイクル最大
		public int              initStar { get; protected set; }                    // 初期☆
		public int              star { get; protected set; }                        // ☆
		public int              exp { get; protected set; }                         // EXP
		/// <summary>
		/// Rebuilt wholesale whenever an update contains event_info; updates without that key keep
		/// the earlier entries.
		/// </summary>
		private List<EventInfo> eventInfos = new List<EventInfo>();
		/// <summary>
		/// Immutable per-event flags for this character; endAt bounds the time-limited checks
		/// below.
		/// </summary>
		public class EventInfo {
			public EventInfo(bool _isLimited, bool _isSpecial, int _eventId, int _specialType, DateTime _endAt) {
				isLimited = _isLimited;
				isSpecial = _isSpecial;
				eventId = _eventId;
				specialType = _specialType;
				endAt = _endAt;
			}
			public bool isLimited { get; private set; }
			public bool isSpecial { get; private set; }
			public int eventId { get; private set; }
			public int specialType { get; private set; }
			public DateTime endAt { get; private set; }
		}
		public bool HasEventInfos { get { return eventInfos.Count > 0; } }

		/// <summary>
		/// True if one entry matches the event id (or the wildcard), has not yet reached endAt by
		/// TimeUtil.UtcNow, and is flagged limited, while the character itself is also disabled.
		/// </summary>
		public bool IsLimitedCharacter(int _eventId) {
			return eventInfos.Exists(eventInfo => (eventInfo.eventId == _eventId || (Character.STATIC_EVENT_ID == _eventId && 0 < _eventId)) && TimeUtil.UtcNow < eventInfo.endAt && eventInfo.isLimited && this.isDisabled);
		}
		/// <summary>
		/// Same matching and expiry rules as IsLimitedCharacter, but needs the special flag instead
		/// of limited and ignores the disabled state.
		/// </summary>
		public bool IsEventSpecialCharacter(int _eventId) {
			return eventInfos.Exists(eventInfo => (eventInfo.eventId == _eventId || (Character.STATIC_EVENT_ID == _eventId && 0 < _eventId)) && TimeUtil.UtcNow < eventInfo.endAt && eventInfo.isSpecial);
		}
		/// <summary>
		/// Unlike the checks above, these use an exact eventId match only, ignore the wildcard and
		/// expiry, and read the first matching entry; no match gives false or 0.
		/// </summary>
		public bool IsSpecial(int _eventId) {
			var val = eventInfos.Find(eventInfo => eventInfo.eventId == _eventId);
			return val != null ? val.isSpecial : false;
		}
		public int GetSpecialType(int _eventId) {
			var val = eventInfos.Find(eventInfo => eventInfo.eventId == _eventId);
			return val != null ? val.specialType : 0;
		}
		/// <summary>
		/// Set from disabled_state, true when that value is above zero; updates that omit the key
		/// leave it unchanged.
		/// </summary>
		private bool isDisabled = false;
		public bool IsDisabled { get { return isDisabled; } }        // キャラクター使用不可状態

		public CharacterConst.GenderType gender { get; protected set; }             // 性別
		public CharacterConst.FormationType type { get; protected set; }            // タイプ
		public CharacterConst.Aviation aviation { get; protected set; }             // 属性
		public CharacterConst.Race race { get; protected set; }                     // 種族

		public int sort { get; protected set; }                             // ソート値
		/// <summary>
		/// With the equipment_preset feature open, power is the server-side character power plus
		/// each non-null gear and accessory's own totalPower, via CalculateTotalPower; otherwise
		/// only the server value from total_parameter is returned.
		/// </summary>
		public int totalPower {
			get {
				if( GameManager.GetFeature().IsOpened("equipment_preset")) {
					var equipments = new List<Equipment>();
					equipments.AddRange( GetsGear());
					equipments.AddRange( GetsAccessory());
					return CalculateTotalPower( equipments);
				} else {
					return _totalCharacterPower;
				}
			}
		}

		public int actionType { get; protected set; }                       // 通常攻撃タイプ    1:物理 2:魔力

		public int actionSkillId { get; protected set; }					// 通常攻撃スキルID

		public int ultimeteSkillId { get; protected set; }                  // 奥義スキルのマスタID

		public int soul { get; protected set; }                             // 進化用ソウル数

		/// <summary>
		/// Item id of the evolution material; IsEvolutionable looks up its held amount and
		/// GetEvolutionItemId returns it.
		/// </summary>
		protected int soulItemId { get; private set; }

		public int revisionAttrNone { get; protected set; }
		public int revisionAttrLight { get; protected set; }
		public int revisionAttrWater { get; protected set; }
		public int revisionAttrEarth { get; protected set; }
		public int revisionAttrDark { get; protected set; }
		public int revisionAttrFire { get; protected set; }

		public CharacterParameter   baseParameter { get; protected set; }       // 基礎ステータス
		public CharacterParameter   orbParameter { get; protected set; }        // オーブステータス
		public CharacterParameter   equipmentParameter { get; protected set; }  // 装備品から算出されたステータス
		public CharacterParameter   coordinateParameter { get; protected set; }	// コーディネートステータス

		private CharacterParameter _totalParameter = null;
		/// <summary>
		/// Lazily computed cache, rebuilt when UpdateParameters has cleared it or
		/// UpdateByEquipmentPreset raised calcTotalParameter. Each rebuild starts
		/// equipmentParameter fresh, adds the parameter of every non-null gear then accessory, and
		/// merges it with base, orb and coordinate parameters through
		/// CharacterParameter.CalcTotalParameter. Changes that go through neither path are not seen
		/// until one of them runs.
		/// </summary>
		public CharacterParameter	totalParameter {									        // 計算済みステータス
			get {
				if (_totalParameter == null || calcTotalParameter) {
					equipmentParameter = new CharacterParameter();
					List<Equipment> equipments = GetsGear();
					equipments.AddRange(GetsAccessory());
					for (int i = 0; i < equipments.Count; i++) {
						if (equipments[i] == null) continue;
						equipmentParameter += equipments[i].parameter;
					}
					_totalParameter = CharacterParameter.CalcTotalParameter(this.baseParameter, this.orbParameter, this.equipmentParameter, coordinateParameter);
					calcTotalParameter = false;
				}
				return _totalParameter;
			}
		}

		/// <summary>
		/// Dirty flag for totalParameter, raised by UpdateByEquipmentPreset and lowered after each
		/// rebuild.
		/// </summary>
		private bool    calcTotalParameter = false;     // 装備品によるステータス変更計算を行うか

		public ConnectBattleParameters connectParameters { get; protected set; }    // ボスレイドの同時攻撃用パラメーター

		/// <summary>
		/// Filled from total_parameter; totalPower and CalculateTotalPower add equipment power on
		/// top of it.
		/// </summary>
		private int _totalCharacterPower = 0;                                           // 取得されるのはサーバー上のステータスから算出された値
		/// <summary>
		/// Starts at the enum's zero value; UpdateParameters treats a change from zero to TRUE as
		/// newly obtained and raises isNew.
		/// </summary>
		protected CharacterConst.HasStatus hasStatus;  // 所持状態 （1:所持 0:未所持）
		public bool         Has { get { return hasStatus == CharacterConst.HasStatus.TRUE; } }
		public bool         isNew { get; protected set; }   // N E W
		private bool _isBoss = false;
		public bool IsBoss { get { return _isBoss; } }
		public float scale { get; protected set; }

		public bool hasKingSkill { get; protected set; }
		public BossStepInfo[] bossStepInfo { get; protected set; }

		/// <summary>
		/// Each stat getter reads totalParameter, so the first read after an update can trigger the
		/// full rebuild, and the stored value is truncated to int.
		/// </summary>
		public int agility { get { return (int)totalParameter.agility; } }                                  // 素早さ
		public int critical { get { return (int)totalParameter.critical; } }                               // クリティカル
		public int dodge { get { return (int)totalParameter.dodge; } }                                      // 回避率
		public int heavy { get { return (int)totalParameter.heavy; } }                                      // ヘビー率
		public int hit { get { return (int)totalParameter.hit; } }                                          // 命中率
		public int hp { get { return (int)totalParameter.hp; } }                                            // HP
		public int physicalAttack { get { return (int)totalParameter.physicalAttack; } }                    // 物理攻撃力
		public int physicalDefense { get { return (int)totalParameter.physicalDefense; } }                  // 物理防御力
		public int magicAttack { get { return (int)totalParameter.magicAttack; } }                          // 魔法攻撃力
		public int magicDefense { get { return (int)totalParameter.magicDefense; } }                        // 魔法防御力

		public Skill actionSkill { get; protected set; }                                    // 通常攻撃スキル

		public int damage { get; protected set; }                                           // 戦闘開始時の残ダメージ

		public int currentSkillPoint { get; protected set; }                                // 戦闘開始時の奥義使用可能回数

		public int modelId { get; protected set; }                                          // モデルID
		public int isNotEvolution { get; protected set; }
		public int texturePattern { get; protected set; }

		public int DisplayLevel { get { return GetDisplayLevel(star, isNotEvolution); } }
		/// <summary>
		/// Uses truncated total hp against the damage carried into battle; equality counts as
		/// defeated, e.g. hp 1200 with damage 1200 gives true.
		/// </summary>
		public bool IsDefeat { get { return ((int)totalParameter.hp - damage) <= 0; } }     //!Summary 敗北しているかを確認

		protected Orb[] orbs;
		/// <summary>
		/// Maps equipment type (1 gear, 2 accessory, as the calls below use) to slot-ordered
		/// sequence ids, where 0 marks an empty slot.
		/// </summary>
		protected Dictionary<int, List<int>> equippedSequenceIds;
		/// <summary>
		/// Resolves sequence ids to Equipment and supplies auto and passive skills;
		/// UpdateEquipments assigns it once and later updates keep it.
		/// </summary>
		protected ICharacterEquipment iEquipment;

		public bool isUnlockSkinEquipment { get; protected set; }         // スキン装備の解放状態
		public int  skinEquippedSequenceId { get; protected set; }        // 装備中のスキン装備一意ID
		public int  skinEquippedId { get; protected set; }                // 装備中のスキン装備マスタID
		public int  skinEquipmentLimit { get; protected set; }            // スキン装備の装備可能数
		/// <summary>
		/// Any nonzero skin sequence id counts as wearing a skin.
		/// </summary>
		public bool isWearingSkin { get { return skinEquippedSequenceId != 0 ; } }

		/// <summary>
		/// Grade and star default to 1 so display, evolution and cost lookups have a usable index
		/// before any update; a null _totalParameter forces a compute on first read.
		/// </summary>
		public Character() {
			equippedSequenceIds = new Dictionary<int, List<int>>();
			baseParameter = new CharacterParameter();
			orbParameter = new CharacterParameter();
			coordinateParameter = new CharacterParameter();
			_totalParameter = null;
			grade = 1;
			star = 1;
			isNew = false;
			skinEquippedSequenceId = 0;
			skinEquippedId = 0;
		}

		/// <summary>
		/// Uses a CharacterEquipmentDisposable as the equipment source; the other overload lets the
		/// caller choose the source and pass an alias map.
		/// </summary>
		public static Character Create( Dictionary<string, object> _parameters) {
			Character character = InstanceFactory<Character>.Create(_parameters, new CharacterEquipmentDisposable());

			return character;
		}
		public static Character Create( Dictionary<string, object> _parameters, ICharacterEquipment _iEquipment, Dictionary<string, object> _alias = null) {
			Character character = InstanceFactory<Character>.Create(_parameters, _iEquipment, _alias);

			return character;
		}

		/// <summary>
		/// Runs right after construction through InstanceFactory. A null equipment source is
		/// replaced with a new CharacterEquipment so later equipment and skill calls have an object
		/// to use; owner, damage and skill-point fields are read after the main pass.
		/// </summary>
		public void Initialize ( Dictionary<string, object> _parameters, ICharacterEquipment _iEquipment, Dictionary<string, object> _alias = null ) {
			isUnlockSkinEquipment = true;

			if ( _iEquipment == null ) {
				UpdateParameters(_parameters, new CharacterEquipment(), _alias);
			} else {
				UpdateParameters(_parameters, _iEquipment, _alias);
			}

			UpdateOptionalParameters(_parameters, _alias);
		}

		/// <summary>
		/// Builds a display-only character whose soul_item_id is copied from the holder's character
		/// with the same id, so charactersHolder must already contain that id.
		/// </summary>
		public static Character CreateFor3DModel( int _characterId, int _star, int _initStar) {
			return Create (
				new Dictionary<string, object>() {
					{ "character_id"		       , _characterId },
					{ "star"				       , _star},
					{ "init_star"			       , _initStar},
					{ "soul_item_id"		       , GetEvolutionItemId(_characterId) }
					,
				}
			);
		}

		/// <summary>
		/// Same payload as CreateFor3DModel minus soul_item_id, so it does not consult
		/// charactersHolder.
		/// </summary>
		public static Character CreateFor3DModel2( int _characterId, int _star, int _initStar ) {
			return Create (
				new Dictionary<string, object> () {
					{ "character_id"		, _characterId },
					{ "star"				, _star },
					{ "init_star"			, _initStar },
				}
			);
		}

		public static Character CreateFor3DModel( int _characterId, int _star, int _initStar, int _skinEquipmentId ) {
			Dictionary<string, object> parameters = new Dictionary<string, object>() {
				{ "character_id"		       , _characterId },
				{ "star"				       , _star},
				{ "init_star"			       , _initStar},
				{ "soul_item_id"		       , GetEvolutionItemId(_characterId) }
				, 
			};

			// The sequence id only has to be nonzero so isWearingSkin is true; skinEquippedId then
			// lets GetModelPrefabPath try the skin prefab first.
			if ( _skinEquipmentId != 0 ) {
				parameters.Add( "skin_equipped_sequence_id" , 1L );
				parameters.Add( "skin_equipped_id"          , _skinEquipmentId );
			}

			return Create(parameters);
		}

		/// <summary>
		/// Built once as ownerPlayerId, underscore, characterId, e.g. owner 12 and character 345
		/// give 12_345. While ownerPlayerId is 0 the result stays empty, and once built it is not
		/// rebuilt if either id later changes.
		/// </summary>
		public string UniqueId()	{
			if( ownerPlayerId != 0 && string.IsNullOrEmpty( uniqueId ) )
			{
				uniqueId = string.Format( "{0}_{1}", ownerPlayerId, characterId );
			}

			return uniqueId;
		}
		private string uniqueId = string.Empty;

		/// <summary>
		/// Applies one payload: most fields change only when their key, after alias mapping, is
		/// present, so partial payloads keep earlier values; modelId, isNotEvolution,
		/// texturePattern, hasKingSkill and bossStepInfo are instead reset on every call. Clearing
		/// _totalParameter makes the next stat read rebuild from the new data.
		/// </summary>
		protected void UpdateParameters ( Dictionary<string, object> _parameters, ICharacterEquipment _iEquipment, Dictionary<string, object> _alias = null ) {
			// Removes null values from the caller's own dictionary, so every ContainsKey below
			// also means the value is present and non-null.
			RejectNullParameters( _parameters );
			_totalParameter = null;
			if ( ContainsKey( "aviation" , _parameters, _alias )) {
				this.aviation = (CharacterConst.Aviation)Extensions.ToInt( GetValue( "aviation" , _parameters, _alias ) );
			}
			if ( ContainsKey( "character_id" , _parameters, _alias )) {
				this.characterId = Extensions.ToInt( GetValue( "character_id" , _parameters, _alias ) );
			}
			if ( ContainsKey( "player_id" , _parameters, _alias )) {
				this.ownerPlayerId = Extensions.ToInt( GetValue( "player_id" , _parameters, _alias ) );
			}
			if ( ContainsKey( "player_name" , _parameters, _alias )) {
				this.ownerPlayerName = GetValue( "player_name" , _parameters, _alias ).ToString();
			}
			if ( ContainsKey( "exp" , _parameters, _alias )) {
				this.exp = Extensions.ToInt( GetValue( "exp" , _parameters, _alias ) );
			}
			if ( ContainsKey( "gender" , _parameters, _alias )) {
				this.gender = (CharacterConst.GenderType)Extensions.ToInt( GetValue( "gender" , _parameters, _alias ) );
			}
			if ( ContainsKey( "grade" , _parameters, _alias )) {
				this.grade = Extensions.ToInt( GetValue( "grade" , _parameters, _alias ) );
			}
			if ( ContainsKey( "max_grade" , _parameters, _alias )) {
				this.maxGrade = Extensions.ToInt( GetValue( "max_grade" , _parameters, _alias ) );
				// Derived here because UpdateEquipments, further down, passes maxSkillCycle to the
				// equipment source; the value is the border color enum converted to int.
				this.maxSkillCycle = Extensions.ToInt(GetFrameColor(maxGrade));
			}
			if ( ContainsKey( "has" , _parameters, _alias )) {
				var has = (CharacterConst.HasStatus)Extensions.ToInt( GetValue( "has" , _parameters, _alias ) );
				// Marks the character new only on a change from not owned to owned after the
				// character holder has finished initializing, so the initial load does not flag
				// every owned character.
				if (this.hasStatus == 0 && has == CharacterConst.HasStatus.TRUE &&
				   GameManager.Instance.charactersHolder.IsInitialized())
				{
					this.isNew = true;
				}
				this.hasStatus = has;
			}
			if ( ContainsKey( "soul" , _parameters, _alias )) {
				this.soul = Extensions.ToInt( GetValue( "soul" , _parameters, _alias ) );
			}
			if ( ContainsKey( "soul_item_id" , _parameters, _alias )) {
				this.soulItemId = Extensions.ToInt( GetValue( "soul_item_id" , _parameters, _alias ) );
			}			
			if ( ContainsKey( "ultimate_id" , _parameters, _alias )) {
				this.ultimeteSkillId = Extensions.ToInt( GetValue( "ultimate_id" , _parameters, _alias ) );
			}
			if ( ContainsKey( "attack_type" , _parameters, _alias )) {
				this.actionType = Extensions.ToInt( GetValue( "attack_type" , _parameters, _alias ) );
			}
			if ( ContainsKey( "scale_rate" , _parameters, _alias ) ) {
				// Converts an integer percent to a factor, e.g. 150 becomes 1.5.
				this.scale = Extensions.ToInt( GetValue( "scale_rate" , _parameters, _alias ) ) / 100f;
			}
			if ( ContainsKey( "boss_flag" , _parameters, _alias ) ) {
				this._isBoss = Extensions.ToInt( GetValue( "boss_flag" , _parameters, _alias ) ) == 1;
			}

			// Missing flags default to false and missing ids to 0; a missing end_at parses to a
			// fixed past timestamp, so the time checks in IsLimitedCharacter and
			// IsEventSpecialCharacter fail for that entry.
			if (ContainsKey("event_info", _parameters, _alias)) {
				eventInfos.Clear();
				var val = (List<object>)GetValue("event_info", _parameters, _alias);
				foreach (object obj in val) {
					var eventInfo = (Dictionary<string, object>)obj;
					eventInfos.Add(new EventInfo(
						(ContainsKey("is_limited", eventInfo, _alias) && Extensions.ToInt(GetValue("is_limited", eventInfo, _alias)) == 1 ? true : false),
						(ContainsKey("is_special", eventInfo, _alias) && Extensions.ToInt(GetValue("is_special", eventInfo, _alias)) == 1 ? true : false),
						(ContainsKey("event_id", eventInfo, _alias) ? Extensions.ToInt(GetValue("event_id", eventInfo, _alias)) : 0),
						(ContainsKey("special_type", eventInfo, _alias) ? Extensions.ToInt(GetValue("special_type", eventInfo, _alias)) : 0),
						(ContainsKey("end_at", eventInfo, _alias) ? System.DateTime.Parse(GetValue("end_at", eventInfo, _alias).ToString()) : System.DateTime.Parse("2000-01-01 00:00:00"))
					));
				}
			}

			if (ContainsKey("disabled_state", _parameters, _alias)) {
				this.isDisabled = (Extensions.ToInt(GetValue("disabled_state", _parameters, _alias)) > 0);
			}

			// HPの算出の為にキャラクターレベルの更新処理は最初に行う
			if ( ContainsKey( "level" , _parameters, _alias )) {
				this.level = Extensions.ToInt( GetValue( "level" , _parameters, _alias ) );
			}

			if ( ContainsKey( "base_parameters" , _parameters, _alias )) {
				// Each nested block replaces the old CharacterParameter instead of merging into
				// it; base parameters use the alias map, orb and coordinate parameters do not.
				this.baseParameter = new CharacterParameter();
				this.baseParameter.UpdateParameters( (Dictionary<string,object>)GetValue( "base_parameters" , _parameters, _alias ), _alias );
			}
			if ( ContainsKey( "orb_parameters" , _parameters, _alias )) {
				this.orbParameter = new CharacterParameter();
				this.orbParameter.UpdateParameters( (Dictionary<string,object>)GetValue( "orb_parameters" , _parameters, _alias ), null );
			}
			if ( ContainsKey( "coordinate_parameters" , _parameters, _alias)) {
				this.coordinateParameter = new CharacterParameter();
				this.coordinateParameter.UpdateParameters((Dictionary<string, object>)GetValue("coordinate_parameters", _parameters, _alias), null);
			}
			if ( ContainsKey( "orbs" , _parameters, _alias )) {
				var orbs = (List<object>)GetValue( "orbs" , _parameters, _alias );
				// The orb array is replaced entirely and sized to the payload list.
				this.orbs = new Orb[orbs.Count];
				for ( int i = 0; i < orbs.Count; i++ ) {
					var orb = (Dictionary<string, object>)orbs[i];
					this.orbs[i] = new Orb();
					// orb_id and orb_state are read without a presence check, so every orb entry
					// must carry both; state 0 maps to NONE and any other value to EQUIPED.
					this.orbs[i].UpdateParameters(Extensions.ToInt(GetValue("orb_id", orb, _alias)), (((Extensions.ToInt(GetValue("orb_state", orb, _alias))) == 0) ? OrbState.NONE : OrbState.EQUIPED));
				}
			}
			// Processed after boss_flag and scale_rate, so is_boss and boss_scale_rate here
			// override them; an existing ConnectBattleParameters object is reused across updates.
			if ( ContainsKey( "connect_parameters" , _parameters, _alias )) {
				if ( this.connectParameters == null ) {
					this.connectParameters = new ConnectBattleParameters();
				}
				var connectParameters = GetValue( "connect_parameters" , _parameters, _alias )as Dictionary<string, object>;
				if ( ContainsKey( "is_boss" , connectParameters, _alias ) ) {
					this._isBoss = Convert.ToBoolean(GetValue( "is_boss" , connectParameters, _alias ).ToString());
				}
				if ( ContainsKey( "boss_scale_rate" , connectParameters, _alias ) ) {
					this.scale = Extensions.ToInt( GetValue( "boss_scale_rate", connectParameters, _alias ) ) / 100f;
				}
				this.connectParameters.UpdateParameters(connectParameters);
			}

			if ( ContainsKey( "action_skill_id" , _parameters, _alias ) ) {
				this.actionSkillId = Extensions.ToInt( GetValue( "action_skill_id" , _parameters, _alias ) );
				// Relies on IsBoss and scale already being final, hence its place after
				// connect_parameters. A boss whose scale differs from 1 gets 200000 added to its
				// skill id; scale stays 0 if no scale key ever arrived, which also differs from 1.
				if ( this.IsBoss && this.scale != 1f ) {
					this.actionSkillId += 200000;
				}
				if ( 0 != this.actionSkillId ) {
					// Rebuilds the Skill only when none exists, it has no param, or the id
					// changed, so repeated updates with the same id keep the existing instance.
					if ( null == this.actionSkill || null == this.actionSkill.param || this.actionSkill.skillId != this.actionSkillId ) {
						Skill skill = new Skill();
						skill.SkillUpdate( this.actionSkillId, 1, SkillConst.Type.TYPE_ACTION );
						this.actionSkill = skill;
					}
				} else {
					// An id of 0 falls back to skill id 1 at level 1.
					this.actionSkill = new Skill();
					this.actionSkill.SkillUpdate( 1, 1, SkillConst.Type.TYPE_ACTION );
				}
			}
			
			// Runs after maxSkillCycle is known; the equipment and skin keys are read inside it
			// without alias mapping.
			UpdateEquipments(_parameters, _iEquipment);

			if ( ContainsKey( "sort" , _parameters, _alias ) ) {
				this.sort = Extensions.ToInt( GetValue( "sort" , _parameters, _alias ) );
			}
			if ( ContainsKey( "star" , _parameters, _alias ) ) {
				this.star = Extensions.ToInt( GetValue( "star" , _parameters, _alias ) );
			}
			if ( ContainsKey( "init_star" , _parameters, _alias ) ) {
				this.initStar = Extensions.ToInt( GetValue( "init_star" , _parameters, _alias ) );
			}
			if ( ContainsKey( "total_parameter" , _parameters, _alias ) ) {
				this._totalCharacterPower = Extensions.ToInt( GetValue( "total_parameter" , _parameters, _alias ) );
			}
			if ( ContainsKey( "type" , _parameters, _alias ) ) {
				this.type = (CharacterConst.FormationType)Extensions.ToInt( GetValue( "type" , _parameters, _alias ) );
			}
			if ( ContainsKey( "race" , _parameters, _alias ) ) {
				this.race = (CharacterConst.Race)Extensions.ToInt( GetValue( "race" , _parameters, _alias ) );
			}
			
			if ( ContainsKey( "revision_attr_none", _parameters, _alias ) ) {
				this.revisionAttrNone = Extensions.ToInt( GetValue( "revision_attr_none", _parameters, _alias ) );
			}
			if ( ContainsKey( "revision_attr_light", _parameters, _alias ) ) {
				this.revisionAttrLight = Extensions.ToInt( GetValue( "revision_attr_light", _parameters, _alias ) );
			}
			if ( ContainsKey( "revision_attr_water", _parameters, _alias ) ) {
				this.revisionAttrWater = Extensions.ToInt( GetValue( "revision_attr_water", _parameters, _alias ) );
			}
			if ( ContainsKey( "revision_attr_earth", _parameters, _alias ) ) {
				this.revisionAttrEarth = Extensions.ToInt( GetValue( "revision_attr_earth", _parameters, _alias ) );
			}
			if ( ContainsKey( "revision_attr_dark", _parameters, _alias ) ) {
				this.revisionAttrDark = Extensions.ToInt( GetValue( "revision_attr_dark", _parameters, _alias ) );
			}
			if ( ContainsKey( "revision_attr_fire", _parameters, _alias ) ) {
				this.revisionAttrFire = Extensions.ToInt( GetValue( "revision_attr_fire", _parameters, _alias ) );
			}

			// modelId follows characterId unless a positive model_id is supplied; 0 and negative
			// values are ignored.
			this.modelId = this.characterId;
			if ( ContainsKey("model_id", _parameters, _alias ) && Extensions.ToInt( GetValue("model_id", _parameters, _alias) ) > 0 ) {
				this.modelId = Extensions.ToInt( GetValue( "model_id", _parameters, _alias ) );
			}
			this.isNotEvolution = 0;
			// Negative values are ignored and leave 0; any non-negative value is kept, though
			// IsNotEvolutionCharacter only treats 1 as non-evolving.
			if ( ContainsKey("is_not_evolution", _parameters, _alias ) && Extensions.ToInt( GetValue("is_not_evolution", _parameters, _alias) ) >= 0 ) {
				this.isNotEvolution = Extensions.ToInt( GetValue( "is_not_evolution", _parameters, _alias ) );
			}
			this.texturePattern = 0;
			if ( ContainsKey("texture_pattern", _parameters, _alias ) && Extensions.ToInt( GetValue("texture_pattern", _parameters, _alias) ) >= 0 ) {
				this.texturePattern = Extensions.ToInt( GetValue( "texture_pattern", _parameters, _alias ) );
			}
			this.hasKingSkill = false;
			if ( ContainsKey( "has_king_skill" , _parameters, _alias ) ) {
				this.hasKingSkill = Extensions.ToInt( GetValue( "has_king_skill" , _parameters, _alias ) ) == 1;
			}
			// Reset each update; list entries without ratio are skipped, so the array can be
			// shorter than the payload list.
			this.bossStepInfo = null;
			if ( ContainsKey( "boss_step_info" , _parameters, _alias ) ) {
				var p = GetValue("boss_step_info", _parameters, _alias) as List<object>;
				List<BossStepInfo> l = new List<BossStepInfo>();

				for (int i = 0, count = p.Count; i < count; ++i) {
					var q = (Dictionary<string, object>)p[i];
					if (ContainsKey("ratio", q, _alias)) { 
						l.Add(new BossStepInfo(Extensions.ToInt(GetValue("ratio", q, _alias))));
					}
				}
				this.bossStepInfo = l.ToArray();
			}
		}


		/// <summary>
		/// Passes a null equipment source so the one set at creation stays; UpdateEquipments only
		/// assigns a source when none exists yet.
		/// </summary>
		public void UpdateByServerParameters ( Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null ) {
			UpdateParameters(_parameters, null, _alias);
			UpdateOptionalParameters(_parameters, _alias);
		}
		/// <summary>
		/// Keeps the caller's dictionary itself rather than a copy, pushes it to the equipment
		/// source, sets the skin ids directly, and marks totalParameter for a rebuild on its next
		/// read.
		/// </summary>
		public void UpdateByEquipmentPreset( Dictionary<int, List<int>> _equipments, int _skinEquippedSequenceId, int _skinEquippedId )
		{
			equippedSequenceIds = _equipments;
			iEquipment.UpdateParameter( equippedSequenceIds, maxSkillCycle, null );

			this.skinEquippedSequenceId = _skinEquippedSequenceId;
			this.skinEquippedId = _skinEquippedId;

			this.calcTotalParameter = true;
		}

		/// <summary>
		/// 辞書内キー存在チェック.
		/// エイリアスされたキーの場合、エイリアスのキーで引当
		/// </summary>
		/// <returns><c>true</c>, if key was containsd, <c>false</c> otherwise.</returns>
		/// <param name="key"></param>
		/// <param name="parameters"></param>
		/// <param name="alias"></param>
		private bool ContainsKey ( string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null ) {
			// The alias maps a canonical key to the payload's actual key, e.g. an alias entry
			// character_id to id makes this test for id; keys absent from the alias are looked up
			// as given.
			if ( null != _alias && _alias.ContainsKey( _key ) ) {
				_key = _alias[_key].ToString();
			}

			return _params.ContainsKey( _key );
		}

		/// <summary>
		/// 辞書内Value取得.
		/// エイリアスされたキーの場合、エイリアスのキーで引当
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="alias">Alias.</param>
		private object GetValue ( string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null ) {
			if ( null != _alias && _alias.ContainsKey( _key ) ) {
				_key = _alias[_key].ToString();
			}
			// Throws KeyNotFoundException when the key is absent, so callers test ContainsKey
			// first with the same alias.
			return _params[_key];
		}

		/// <summary>
		/// Null slots are skipped; e.g. equipment powers 300 and 200 with a server power of 1000
		/// give 1500.
		/// </summary>
		public int CalculateTotalPower ( List<Equipment> _equipments) {
			int weapon = 0;

			for ( int i = 0, count = _equipments.Count; i < count; ++i ) {
				if ( _equipments[i] == null ) continue;
				weapon += _equipments[i].totalPower;
			}

			return weapon + _totalCharacterPower;
		}

		private void UpdateEquipments ( Dictionary<string, object> _parameters, ICharacterEquipment _iEquipment) {
			// Only the first non-null source is kept; later non-null arguments are ignored here,
			// unlike UpdateIEquipmentByDebug.
			if( null == iEquipment && null != _iEquipment )
			{
				iEquipment = _iEquipment;
			}

			if( _parameters.ContainsKey( "equipped_sequence_ids" ) ) {
				equippedSequenceIds = new Dictionary<int, List<int>>();						/// 装備品受け取り時は装備一覧をリセット

				// 装備中の情報を更新しておく
				var sequenceIdsByType = (Dictionary<string, object>)_parameters["equipped_sequence_ids"];
				// Only types 1 and 2 are read, under string keys; a type missing from the payload
				// is absent afterwards, so GetsEquipment returns an empty list for it.
				var keys = new[] {1,2};
				foreach ( int key in keys ) {
					if ( sequenceIdsByType.ContainsKey( key.ToString() ) ) {
						var sequenceIds = (List<object>)sequenceIdsByType[key.ToString()];
						equippedSequenceIds[key] = new List<int>();
						for ( int i = 0, count = sequenceIds.Count; i < count; ++i ) {
							equippedSequenceIds[key].Add(Extensions.ToInt( sequenceIds[i] ));
						}
					}
				}
				// iEquipment must be set by this point; Initialize guarantees that for characters
				// built through the factory.
				iEquipment.UpdateParameter( equippedSequenceIds, maxSkillCycle, _parameters );
			}
			
			// スキン装備
			if( _parameters.ContainsKey( "skin_equipped_sequence_id" ) ) {
				isUnlockSkinEquipment = true;	// 解放されてなかったら、表示状態の正常化をここでも行う.
				this.skinEquippedSequenceId = Extensions.ToInt( _parameters["skin_equipped_sequence_id"] );
			}
			if( _parameters.ContainsKey( "skin_equipped_id" ) ) {
				isUnlockSkinEquipment = true;	// 解放されてなかったら、表示状態の正常化をここでも行う.
				this.skinEquippedId = Extensions.ToInt( _parameters["skin_equipped_id"] );
			}
			if( _parameters.ContainsKey( "skin_equipment_limit" ) ) {
				this.skinEquipmentLimit = Extensions.ToInt( _parameters["skin_equipment_limit"] );
			}
		}
		/// <summary>
		/// Replaces the equipment source whenever the argument is non-null, without touching
		/// equippedSequenceIds or the totalParameter cache.
		/// </summary>
		public void UpdateIEquipmentByDebug( ICharacterEquipment _iEquipment )
		{
			if( null != _iEquipment )
			{
				iEquipment = _iEquipment;
			}
		}


		/// <summary>
		/// スキルIDにマッチするスキルを返す
		/// </summary>
		/// <param name="_skillId"></param>
		/// <returns></returns>
		public virtual Skill GetSkill ( int _skillId ) {
			if ( null == actionSkill ) {		//	diposed
				return null;
			}

			// Search order is action skill, then gear auto skills, then accessory auto skills; the
			// first match wins, so a duplicated id resolves to the earliest slot.
			if ( actionSkill.skillId == _skillId ) {
				return actionSkill;
			}

			List<Equipment> gears = GetsEquipment(1); //装備の方は CommonConst.EQUIP_TYPE.GEAR = 1
			if ( null != gears ) {
				for ( int i = 0, count = gears.Count; i < count; ++i ) {
					if ( gears[i] == null ) continue;
					if ( gears[i].autoSkillId == _skillId ) {
						return gears[i].skill;
					}
				}
			}

			List<Equipment> accessories = GetsEquipment(2); //装備の方は CommonConst.EQUIP_TYPE.ACCESSORY = 2
			if ( null != accessories ) {
				for ( int i = 0, count = accessories.Count; i < count; ++i ) {
					if ( accessories[i] == null ) continue;
					if ( accessories[i].autoSkillId == _skillId ) {
						return accessories[i].skill;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// キャラクターがもつ全てのスキルを返す
		/// </summary>
		/// <returns></returns>
		public virtual List<Skill> GetsSkill () {
			// Collects action, auto and passive skills in that order and drops nulls;
			// GetsAutoSkill and GetsPassiveSkill are called again on every loop test and element
			// access, so each call reaches the equipment source.
			var list = new List<Skill>();
			if ( null != actionSkill ) {
				list.Add(actionSkill);
			}
			for ( int i = 0; i < this.GetsAutoSkill().Count; i++ ) {
				list.Add( this.GetsAutoSkill()[i] );
			}
			for ( int i = 0; i < this.GetsPassiveSkill().Count; i++ ) {
				list.Add( this.GetsPassiveSkill()[i] );
			}
			list.RemoveAll( delegate( Skill x ) {
				return (null == x);
			});
			return list;
		}

		public virtual Skill GetActionSkill (  ) {
		    return actionSkill;
		}

		public virtual Skill GetAutoSkill ( int _index ) {
			// Auto and passive skill queries are all delegated to iEquipment.
			return iEquipment.GetAutoSkill(_index);
		}

		public virtual List<Skill> GetsAutoSkill () {
			return iEquipment.GetsAutoSkill();
		}

		public virtual Skill GetPassiveSkill ( int _index ) {
			return iEquipment.GetPassiveSkill(_index);
		}

		public virtual List<Skill> GetsPassiveSkill () {
			return iEquipment.GetsPassiveSkill();
		}

		/// <summary>
		/// Keys are copied first because removing entries while enumerating the dictionary's Keys
		/// would throw.
		/// </summary>
		private void RejectNullParameters( Dictionary<string, object> _parameters )
		{
			string[] keys = new string[_parameters.Keys.Count];
			_parameters.Keys.CopyTo(keys, 0);
			foreach ( string key in keys ) {
				if ( null != _parameters[key] ) { continue; }
				_parameters.Remove( key );
			}
		}


		/// <summary>
		/// Reads raw keys without alias mapping and runs after UpdateParameters, so user_name
		/// overwrites any player_name set there. damage and skill_point use a direct unboxing cast,
		/// so they must be boxed int values; a boxed long or double throws InvalidCastException.
		/// </summary>
		protected void UpdateOptionalParameters( Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null ) {
			if ( _parameters.ContainsKey( "player_id" ) ) {
				this.ownerPlayerId = Extensions.ToInt( _parameters[ "player_id" ] );
			}
			if ( _parameters.ContainsKey( "user_name" ) ) {
				this.ownerPlayerName = (string)_parameters[ "user_name" ];
			}
			if ( _parameters.ContainsKey( "damage" ) ) {
				this.damage = (int)_parameters[ "damage" ];
			}

			if ( _parameters.ContainsKey( "skill_point" ) ) {
				this.currentSkillPoint = (int)_parameters[ "skill_point" ];
			}
		}
		//カスタマイズ
		#region UTILITY

		#region  Level And EXP

		//!Summary 取得しているEXP分を加算する。レベルも適時更新する
		/// <summary>
		/// 現在のEXPにパラメーターのEXPを加算し、キャラクターのレベルアップを行います。
		/// </summary>
		/// <returns>レベルアップで上がった数</returns>
		/// <param name="_exp">加算するEXP</param>
		public int AddExp ( int _exp ) {
			// exp is first capped at the total for the player's level, then level climbs while exp
			// reaches levels[level], never past the player level. E.g. levels[1]=100,
			// levels[2]=250, level 1, exp 0, AddExp(260) with player level 2: exp caps to 250,
			// level becomes 2, next would be 3 above the player level, so it stops and returns 1.
			int prevLevel = this.level;
			this.exp += _exp;
			if ( this.GetMaxLevelTotalExp() < this.exp ) {
				this.exp = this.GetMaxLevelTotalExp();
			}
			var masterDatas = GameManager.Instance.master.CharacterMaster.Data;
			while ( this.exp >= masterDatas.levels[this.level].expAccumulated ) {
				int next = this.level + 1;
				if ( GameManager.GetPlayer().level < next ) {
					break;
				}
				this.level++;
			}

			return (this.level - prevLevel);
		}

		//!Summary AddExpで上げたexpが減らないのでGet時に再計算
		public int GetCurrentExp () {
			return GetCurrentExp(exp, level);
		}

		/// <summary>
		/// Experience within the current level: total exp minus the accumulated total at
		/// levels[level-1], with level 1 starting from zero. E.g. exp 180 at level 2 with
		/// levels[1]=100 gives 80.
		/// </summary>
		public int GetCurrentExp ( int _exp, int _level ) {
			if ( _level == 1 ) {
				return _exp;
			}
			else {
				return _exp - GameManager.Instance.master.CharacterMaster.Data.levels[_level - 1].expAccumulated;
			}
		}

		public int GetToNextLevelExp () {
			return GetToNextLevelExp(this.level);
		}

		/// <summary>
		/// Span between the accumulated totals of this level and the previous one; a level at or
		/// beyond the table count gives 0.
		/// </summary>
		public static int GetToNextLevelExp ( int _level ) {
			//!Summary レベル1の場合は１へ到達しているため、そのまま値を返す
			if ( _level == 1  ) {
				return GameManager.Instance.master.CharacterMaster.Data.levels[_level].expAccumulated;
			}
			//!Summary 最大レベルの場合は0を返す
			else if (GameManager.Instance.master.CharacterMaster.Data.levels.Count <= _level) {
				return 0;
			}
			//!Summary 上記以外はパラメーターのレベルが必要で、次のLvでの到達値からレベルの現在値を減算する
			else {
				return (GameManager.Instance.master.CharacterMaster.Data.levels[_level].expAccumulated - GameManager.Instance.master.CharacterMaster.Data.levels[_level - 1].expAccumulated);
			}
		}

		//!Summary 最大レベルまでに必要なEXPを返します
		public int GetToMaxLevelExp () {
			return (GetMaxLevelTotalExp() - this.exp);
		}

		/// <summary>
		/// The cap follows the current player's level, not a maximum of the character's own.
		/// </summary>
		private int GetMaxLevelTotalExp () {
			return GameManager.Instance.master.CharacterMaster.Data.levels[GameManager.GetPlayer().level].expAccumulated;
		}
		#endregion

		#region equipments

		/// <summary>
		/// Returns null when the type has no list, the slot is past its end, or the slot holds 0;
		/// otherwise the equipment source resolves the sequence id.
		/// </summary>
		public Equipment GetEquipment ( int _CommonConst_EQUIP_TYPE, int _equipSlotIndex ) {
			if ( !equippedSequenceIds.ContainsKey( _CommonConst_EQUIP_TYPE ) ) {
				return null;
			}
			if ( equippedSequenceIds[_CommonConst_EQUIP_TYPE].Count <= _equipSlotIndex ) {
				return null;
			}
			int sequenceId = equippedSequenceIds[_CommonConst_EQUIP_TYPE][_equipSlotIndex];
			if ( 0 == sequenceId ) {
				return null;
			}
			return iEquipment.GetBySequenceId( sequenceId );
		}

		/// <summary>
		/// A type with no list gives a new empty list rather than null.
		/// </summary>
		private List<Equipment> GetsEquipment ( int _CommonConst_EQUIP_TYPE ) {
			if ( equippedSequenceIds.ContainsKey( _CommonConst_EQUIP_TYPE ) ) {
				return iEquipment.GetsBySequenceId( equippedSequenceIds[_CommonConst_EQUIP_TYPE] );
			}
			else {
				return new List<Equipment>();
			}
		}

		public Equipment GetGear ( int _slotIndex ) {
			return GetEquipment(1, _slotIndex );
		}
		public List<Equipment> GetsGear () {
			return GetsEquipment(1);
		}
		/// <summary>
		/// Index in a freshly fetched list, -1 when not found.
		/// </summary>
		public int GetGearIndexOf ( Equipment _equipment ) {
			return GetsGear().IndexOf(_equipment);
		}

		public Equipment GetAccessory ( int _slotIndex ) {
			return GetEquipment(2, _slotIndex );
		}
		public List<Equipment> GetsAccessory () {
			return GetsEquipment(2);
		}
		public int GetAccessoryIndexOf ( Equipment _equipment ) {
			return GetsAccessory().IndexOf(_equipment);
		}

		/// <summary>
		/// A skin sequence id of 0 means no skin, so no lookup is made.
		/// </summary>
		public Equipment GetSkinEquipment ( ) {
			if ( this.skinEquippedSequenceId == 0 ) {
				return null;
			}

			return iEquipment.GetBySequenceId(this.skinEquippedSequenceId);
		}
		#endregion

		#region orbs

		public enum OrbState {
			NONE,
			CAN_ONLY_CRAFT,
			CRAFT,
			NOT_EQUIP,
			EQUIP,
			EQUIPED,
		};

		public enum StandingPath {
			BASE_IMAGE,
			MASK_IMAGE,
			OUTLINE_IMAGE
		}

		/// <summary>
		/// キャラクターに装着されているオーブID
		/// </summary>
		/// <returns>The orb identifier.</returns>
		/// <param name="_orbIndex">装備スロットのインデックス</param>
		public int GetOrbId ( int _orbIndex ) {
			// orbs is only assigned when a payload carried orbs; both lookups index it directly.
			return orbs[_orbIndex].orbId;
		}

		public OrbState GetOrbState ( int _orbIndex ) {
			var orb = orbs[_orbIndex];
			// Equipped orbs return at once. Otherwise the orb item's make state decides, with
			// lvenable splitting each case by whether the character's level meets the orb's
			// necessity level: craftable gives CRAFT or CAN_ONLY_CRAFT, held gives EQUIP or
			// NOT_EQUIP. A missing item or orb detail gives NONE.
			if ( OrbState.EQUIPED == orb.orbState ) {
				return OrbState.EQUIPED;
			}

			var item = GameManager.Instance.itemHolder.Get( orb.orbId );

			if ( null == item || null == item.orbDetail ) {
				return OrbState.NONE;
			}

			var lvenable = item.orbDetail.necessityLevel <= level;

			switch ( item.makeState ) {
			case Item.MakeStatus.NONE:
				return OrbState.NONE;
			case Item.MakeStatus.CRAFTABLE:
				return (lvenable ? OrbState.CRAFT : OrbState.CAN_ONLY_CRAFT);
			case Item.MakeStatus.HAVE:
				return (lvenable ? OrbState.EQUIP : OrbState.NOT_EQUIP);
			}

			// Reached only for make states other than the three handled above; a positive held
			// amount then counts as held.
			if ( 0 < item.amount ) {
				return (lvenable ? OrbState.EQUIP : OrbState.NOT_EQUIP);
			}

			return OrbState.NONE;
		}

		public bool IsOrbsEquipable () {
			if ( !this.Has ) {
				return false;
			}
			// Checks the first six orb slots, so orbs must hold at least six entries; returns true
			// as soon as one slot can be crafted or equipped now.
			for ( int i = 0; i < 6; i++ ) {
				var orbState = GetOrbState(i);
				if ( orbState == OrbState.CRAFT || orbState == OrbState.EQUIP ) {
					return true;
				}
			}
			return false;
		}

		#endregion

		#region characters
		/// <summary>
		/// キャラクターの進化素材を取得します。
		/// </summary>
		/// <returns>The evolution item identifier.</returns>
		public int GetEvolutionItemId () {
			return this.soulItemId;
		}

		/// <summary>
		/// 進化素材を取得します
		/// </summary>
		/// <returns></returns>
		public static int GetEvolutionItemId( int _characterId ) {
			// charactersHolder must already hold this id; the result is that instance's
			// soulItemId.
			Character chara = GameManager.Instance.charactersHolder.Get(_characterId, false);
			return chara.GetEvolutionItemId();
		}

		/// <summary>
		/// キャラクターが最大進化に到達しているか取得します。
		/// </summary>
		/// <returns><c>true</c>, if max evolution was ised, <c>false</c> otherwise.</returns>
		public bool IsMaxEvolution () {
			return IsMaxEvolution(this.star);
		}

		/// <summary>
		/// 引数でかえてきた進化状態が最大進化状態いの値かを取得します
		/// </summary>
		/// <returns></returns>
		public static bool IsMaxEvolution( int _star ) {
			// Star 5 is the top value here, matching the cut-off in GetNeedEvolutionItemAmount.
			return (_star == 5);
		}

		/// <summary>
		/// キャラクターが進化可能が取得します。
		/// </summary>
		/// <returns><c>true</c>, if evolutionable was ised, <c>false</c> otherwise.</returns>
		public bool IsEvolutionable () {
			//最大進化状態の場合
			if ( this.IsMaxEvolution() == true ) {
				return false;
			}
			//進化に必要なアイテム数と現在の所持数を比較(必要数が同じか現在の所持数より小さい場合は進化可能)
			var needItemNum = GetNeedEvolutionItemAmount();
			var hasItem = GameManager.Instance.itemHolder.Get(this.soulItemId);
			return needItemNum <= hasItem.amount;
		}

		/// <summary>
		/// 引数でかえてきた非進化が非進化状態いの値かを取得します
		/// </summary>
		/// <returns></returns>
		public static bool IsNotEvolutionCharacter( int _isNotEvolution ) {
			if(_isNotEvolution == 1){
				return true;
			}
			return false;
		}

		/// <summary>
		/// 次のキャラクター進化状態に移行しするために必要な触媒数を取得します
		/// </summary>
		/// <returns></returns>
		public int GetNeedEvolutionItemAmount () {
			int needItemAmount = 0;
			// Owned characters need the evolutions entry at their current star, or 0 at star 5 and
			// above. Unowned ones sum entries 0 through initStar-1, e.g. initStar 3 sums
			// evolutions[0], [1] and [2].
			if ( this.Has ) {
				if ( 5 <= this.star ) {
					needItemAmount = 0;
				}
				else {
					needItemAmount = GameManager.Instance.master.CharacterMaster.Data.evolutions[this.star].needSoulStones;
				}
			}
			else {
				for ( int i = 0; i < this.initStar; ++i ) {
					needItemAmount += GameManager.Instance.master.CharacterMaster.Data.evolutions[i].needSoulStones;
				}
			}
			return needItemAmount;
		}

		/// <summary>
		/// 未所持時に進化させる際、今までの初期時間からの加算値を所持前提としたソウルSTONE引き継ぎ数を取得します
		/// </summary>
		/// <returns></returns>
		public int GetConvertSoulAmount () {
			return GetConverSoulAmount( initStar );
		}
		
		/// <summary>
		/// 未所持時に進化させる際、今までの初期時間からの加算値を所持前提としたソウルSTONE引き継ぎ数を取得します
		/// </summary>
		/// <returns></returns>
		public static int GetConverSoulAmount( int _initStar ) {
			// Indexed by initStar-1, so initStar must be at least 1.
			return GameManager.Instance.master.CharacterMaster.Data.convertSoulStones[_initStar - 1].souls;
		}

		/// <summary>
		/// 進化に必要なマナ数を状態から取得
		/// 進化できない状態のキャラだと配列的にErrorる
		/// </summary>
		/// <returns></returns>
		public int GetNeedManaForEvolution() {
			//!Note 進化できない等の状態のキャラだとここまで来たときに配列的にErrorる
			return GameManager.Instance.master.CharacterMaster.Data.evolutions[this.star].useMana;
		}

		/// <summary>
		/// レベルアップに必要なマナ数を状態から取得
		/// 上限でここを呼び出すと配列的にErrorるかも
		/// </summary>
		/// <returns></returns>
		public int GetNeedManaForGradeUp() {
			//!Note 上限でここが呼び出されたときにErrorが出るはず
			return GameManager.Instance.master.CharacterMaster.Data.gradeUp[this.grade].mana;
		}


		/// <summary>
		/// キャラクターがレベルアップも可能かどうかを返す。
		/// </summary>
		/// <returns><c>true</c>, if grade up was ised, <c>false</c> otherwise.</returns>
		public bool UpGradable () {
			if ( this.IsMaxGrade() == true ) {
				return false;
			}
			// Grade-up needs grade below maxGrade and all six orb slots EQUIPED.
			for ( int i = 0; i < 6; i++ ) {
				if ( this.GetOrbState( i ) != Character.OrbState.EQUIPED ) {
					return false;
				}
			}
			return true;
		}
		public bool IsMaxGrade () {
			return this.maxGrade <= this.grade;
		}

		
		public bool IsNotifyBadge () {
			//!Summary　進化可能かをチェック
			bool isNew = false;
			// Checks run in order and stop at the first true one, so orb and grade checks are
			// skipped once evolution is possible; the result does not depend on the order.
			if ( this.IsEvolutionable() ) {
				isNew = true;
			}
			//!Summary　オーブ装着可能かをチェック
			else if ( this.IsOrbsEquipable() ) {
				isNew = true;
			}
			//!Summary　レベルアップ可能かをチェック
			else if ( this.UpGradable() ) {
				isNew = true;
			}
			return isNew;
		}

		#region ResourcePath

		public static string GetModelPrefabPath ( Character _chara ) {
			return GetModelPrefabPath( _chara.modelId, _chara.DisplayLevel, _chara.skinEquippedId );
		}

		public static string GetModelPrefabPath( int _modelId, int _displayLevel, int _equipmentId = 0 ) {
			// A display level of 0 is treated as 1. With a skin equipment id, the skin prefab
			// chr{model}_1_{equipment} is used if it exists; otherwise the plain path, e.g. model
			// 101 at display level 2 gives chr101_2.
			if ( 0 == _displayLevel ) {
				_displayLevel = 1;
			}

			if ( 0 != _equipmentId ) {
				string path = string.Format( "Additional/Characters/Prefab/chr{0}_1_{1}", _modelId, _equipmentId );
				if ( Singleton<ResourceManager>.Instance.IsExist(path) ) {
					return path;
				}
			}
			return string.Format( "Additional/Characters/Prefab/chr{0}_{1}", _modelId, _displayLevel );
		}

		public static int GetDisplayLevel( Character _chara ){
			return GetDisplayLevel(_chara.star, _chara.isNotEvolution);
		}

		/// <summary>
		/// 引数でかえってきた非進化が非進化状態いの値かと最高状態かを取得します
		/// </summary>
		/// <returns></returns>
		public static int GetDisplayLevel( int _star, int _isNotEvolution  ) {
			// Non-evolving characters show display level 1; otherwise only star 5 shows 2.
			if ( IsNotEvolutionCharacter( _isNotEvolution) ) {
				return 1;
			}
			
			if ( Character.IsMaxEvolution( _star ) == true ) {
				return 2;
			}
			return 1;
		}

		public static string GetFramePath ( Character _chara ) {
			return GetFramePath(_chara.grade);
		}

		public static string GetFramePath ( int _grade ) {
			return ResourceManager.GetCharacterFrameAssetPath();
		}

		/// <summary>
		/// 現在のグレードから適用する色を返す
		/// とあるグレードまでは変わらないドロップデータ仕様なので変わらないグレードなら前回と同じものが表示されます
		/// </summary>
		/// <returns>The frame color.</returns>
		/// <param name="_grade">Grade.</param>
		public static CharacterConst.GradeBorderColor GetFrameColor( int _grade ) {
			// Walks GRADE_TO_BORDER_COLOR in its enumeration order, keeping the last color whose
			// starting grade is at or below _grade, so the table must be ordered by ascending
			// grade. E.g. with entries 1 GRAY and 5 GREEN, grade 6 gives GREEN and grade 0 gives
			// NONE.
			CharacterConst.GradeBorderColor borderColor = CharacterConst.GradeBorderColor.NONE;

			foreach (var color in CharacterConst.GRADE_TO_BORDER_COLOR)
			{
				var count = color.Key;
				if (_grade < count)
				{
					break;
				}
				borderColor = color.Value;
			}

			return borderColor;
		}

		/// <summary>
		/// Maps each border color to its CharacterConst equip index; colors not listed give
		/// EQUIP_INDEX_NONE.
		/// </summary>
		public static int GetEquipIndex( CharacterConst.GradeBorderColor _borderColor){
			switch(_borderColor)
			{
			case CharacterConst.GradeBorderColor.GRAY: return CharacterConst.EQUIP_INDEX_GRAY;
			case CharacterConst.GradeBorderColor.GREEN: return CharacterConst.EQUIP_INDEX_GREEN;
			case CharacterConst.GradeBorderColor.BLUE: return CharacterConst.EQUIP_INDEX_BLUE;
			case CharacterConst.GradeBorderColor.PURPLE: return CharacterConst.EQUIP_INDEX_PURPLE;
			case CharacterConst.GradeBorderColor.ORANGE: return CharacterConst.EQUIP_INDEX_ORANGE;
			case CharacterConst.GradeBorderColor.RED: return CharacterConst.EQUIP_INDEX_RED;
			}
			return CharacterConst.EQUIP_INDEX_NONE;
		}

		/// <summary>
		/// 色でのグレードのインデックス番号を返す
		/// </summary>
		/// <param name="_grade"></param>
		/// <returns></returns>
		public static int GetGradeColorIndex(int _grade)
		{
			var color = GetFrameColor(_grade);

			// Offset of _grade within its color band: count ends as the key of the last entry
			// whose color value does not exceed the grade's color. E.g. with GREEN starting at
			// grade 5, grade 7 gives 2.
			var count = 0;
			foreach (var c in CharacterConst.GRADE_TO_BORDER_COLOR) {
				if ((int)c.Value > (int)color) {
					break;
				}
				count = c.Key;
			}
			return _grade - count;
		}

		/// <summary>
		/// grade時点で使用している色の全グレード数を返す
		/// </summary>
		/// <param name="_grade"></param>
		/// <returns></returns>
		public static int GetGradeColorIndexCount( int _grade ) {
			var color = GetFrameColor(_grade);
			return GetGradeColorIndexCount(color);
		}

		/// <summary>
		/// _grade時点で使用している色の全グレード数を返す
		/// </summary>
		/// <param name="_grade"></param>
		/// <returns></returns>
		public static int GetGradeColorIndexCount( CharacterConst.GradeBorderColor _boderColor ) {
			// start becomes the key of the last entry at or below the color and end the key of the
			// first entry above it; e.g. GREEN from 5 and BLUE from 10 give 5.
			var start = 0; // 現在の色の開始グレード
			var end = 0;  // 現在の色の終了グレード

			foreach (var c in CharacterConst.GRADE_TO_BORDER_COLOR) {
				if ((int)c.Value > (int)_boderColor) {
					end = c.Key;
					break;
				}
				start = c.Key;
			}
			return end - start;
		}


		/// <summary>
		/// キャラクター画像へのアセットバンドル名を取得
		/// </summary>
		/// <returns></returns>
		public static string GetIconPath(Character _chara) {
			return GetIconPath(_chara.characterId, _chara.DisplayLevel);
		}

		public static string GetIconPath( int _characterId, int _displayLevel ) {
			return ResourceManager.GetCharacterAssetPath(_characterId, _displayLevel);
		}

		public static string GetTypePath( Character _chara ) {
			return GetTypePath((int)_chara.type);
		}

		public static string GetTypePath( int _type ) {
			// 今見た感じ、ResourceManagerの結果をそのままで運用されているっぽい
			return ResourceManager.GetCharacterFrameAssetPath();
		}

		public static string GetStarPath( Character _chara ) {
			return GetStarPath(_chara.star);
		}

		public static string GetStarPath( int _star ) {
			// 今見た感じ、ResourceManagerの結果をそのままで運用されているっぽい
			return ResourceManager.GetCharacterFrameAssetPath();
		}

		/// <summary>
		/// Always lists base and mask, then the outline if requested and a cutout mask for a
		/// positive mask type.
		/// </summary>
		public static List<string> GetStandingImagePaths(int _characterId, int _displayLevel, bool _isOutline = false, int _cutoutMask = 0) {
			var paths = new List<string> {
				GetStandingImagePath(_characterId, _displayLevel),
				GetStandingMaskImagePath(_characterId, _displayLevel)
			};

			if (_isOutline) {
				paths.Add(GetStandingOutlineImagePath(_characterId, _displayLevel));
			}
			if (_cutoutMask > 0) {
				paths.Add(GetStandingCutoutImagePath(_cutoutMask));
			}

			return paths;
		}
		public static string GetStandingImagePath(int _characterId, int _displayLevel) {
			// Standing images are keyed by characterId, underscore, displayLevel, e.g. 12_2.
			return GetStandingImagePath(_characterId + "_" + _displayLevel);
		}

		public static string GetStandingImagePath(string _characterName) {
			return string.Format("Additional/Characters/Standing/img_character_{0}_base", _characterName);
		}

		public static string GetStandingMaskImagePath(int _characterId, int _displayLevel) {
			return GetStandingMaskImagePath(_characterId + "_" + _displayLevel);
		}

		public static string GetStandingMaskImagePath(string _characterName) {
			return string.Format("Additional/Characters/Standing/img_character_{0}_mask", _characterName);
		}

		private static string GetStandingOutlineImagePath(int _characterId, int _displayLevel) {
			return string.Format("Additional/Characters/Outline/outline_character_{0}_{1}", _characterId, _displayLevel);
		}

		/// <summary>
		/// Cutout masks are shared by mask type rather than by character.
		/// </summary>
		private static string GetStandingCutoutImagePath(int _maskType) {
			return "Additional/Characters/Mask/character_mask_" + _maskType;
		}
		#endregion

		#region CharacterMaterial

		/// <summary>
		/// 立ち絵表示用のマテリアルを生成し、画像を生成する
		/// 画像としてベースとマスクの二つをかけ合わせる
		/// </summary>
		/// <returns>マテリアル</returns>
		/// <param name="_characterString">characterId + _ + characterLv</param>
		/// <param name="_callback">リソース取得後にコールバック</param>
		public static Material CreateStandingMaterial(int _characterId, int _displayLevel, Action _callBack = null,  Material _mat = null, int _mask = 0) {
			// Joins id and display level into the key the string overload expects, e.g. 12 and 2
			// give 12_2.
			return CreateStandingMaterial(_characterId + "_" + _displayLevel, _callBack, _mat, _mask);
		}

		public static Material CreateStandingMaterial(string _characterId, int _displayLevel, Action _callBack = null,  Material _mat = null, int _mask = 0) {
			return CreateStandingMaterial(_characterId + "_" + _displayLevel, _callBack, _mat, _mask);
		}


		/// <summary>
		/// キャラクター用立ち絵画像アセットをアンロードする
		/// </summary>
		/// <param name="_characterId">The characteraId.</param>
		/// <param name="_characterLv">The character lv.</param>
		public static void UnloadStandingImages(int _characterId, int _displayLevel, Action _callBack = null) {
			// Unloads the base and mask images under the same characterId_displayLevel key the
			// material builders load.
			string characterString = _characterId + "_" + _displayLevel;

			var pathMain = GetStandingImagePath(characterString);
			var pathMask = GetStandingMaskImagePath(characterString);

			Singleton<ResourceManager>.Instance.Unload(pathMain, true);
			Singleton<ResourceManager>.Instance.Unload(pathMask, true);
		}

		/// <summary>
		/// 立ち絵表示用のマテリアルを生成し、画像を生成する
		/// 画像としてベースとマスクの二つをかけ合わせる
		/// </summary>
		/// <returns>マテリアル</returns>
		/// <param name="_characterString">characterId + _ + characterLv</param>
		/// <param name="_callback">リソース取得後にコールバック</param>
		public static Material CreateStandingMaterial(string _characterString, Action _callBack = null,  Material _mat = null, int _mask = 0) {
			string pathMain = GetStandingImagePath(_characterString);
			string pathMask = GetStandingMaskImagePath(_characterString);
			string pathMask2 = GetStandingCutoutImagePath(_mask);
			var pathes = new Dictionary<string, AssetType>();
			pathes.Add(pathMain, AssetType.COMMON);
			pathes.Add(pathMask, AssetType.COMMON);
			if (_mask > 0) pathes.Add(pathMask2, AssetType.COMMON);

			// A null _mat gets a new instance of the character_mask material from Resources; the
			// material is returned at once either way.
			if (_mat == null) {
				_mat = GameObject.Instantiate(Resources.Load<Material>("QuestBattle/CharacterOutline/character_mask"));
			}

			// Textures are assigned only inside this callback, so the returned material carries
			// them once it has run; _callBack fires after the assignment.
			Singleton<ResourceManager>.Instance.GetAssetBundle(pathes, false, (_pathes) => {
				_mat.SetTexture(Shader.PropertyToID("_MainTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMain));
				_mat.SetTexture(Shader.PropertyToID("_MaskTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMask));
				if (_mask > 0) {
					_mat.SetTexture(Shader.PropertyToID("_MaskTex2"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMask2));
				} else {
					// Cleared when no cutout is requested so a reused material loses an earlier
					// cutout texture.
					_mat.SetTexture(Shader.PropertyToID("_MaskTex2"), null);
				}

				if (_callBack != null)
					_callBack();
			}, false);

			return _mat;
		}

		public static bool IsExistStandingMaterial(string _characterString) {
			string pathMain = GetStandingImagePath(_characterString);
			string pathMask = GetStandingMaskImagePath(_characterString);

			// True only if both base and mask exist.
			return (Singleton<ResourceManager>.Instance.IsExist(pathMain) && Singleton<ResourceManager>.Instance.IsExist(pathMask));
		}

		/// <summary>
		/// キャラクター用立ち絵画像をアンロードする
		/// 画像としてベースとマスクの二つをアンロードする
		/// アウトラインであるoutlineもアンロードする
		/// </summary>
		/// <param name="_characterId">The characteraId.</param>
		/// <param name="_characterLv">The character lv.</param>
		public static void UnloadStandingOutlineImages(int _characterId, int _displayLevel) {
			string characterString = _characterId + "_" + _displayLevel;
			var pathMain = GetStandingImagePath(characterString);
			var pathMask = GetStandingMaskImagePath(characterString);
			var pathOutline = GetStandingOutlineImagePath(_characterId, _displayLevel);

			Singleton<ResourceManager>.Instance.Unload(pathMain, true);
			Singleton<ResourceManager>.Instance.Unload(pathMask, true);
			Singleton<ResourceManager>.Instance.Unload(pathOutline, true);
		}

		/// <summary>
		/// 立ち絵表示用のマテリアルを生成し、画像を生成する
		/// 画像としてベースとマスクの二つをかけ合わせる
		/// ついでにアウトライン画像もアサイン
		/// </summary>
		/// <returns>マテリアル</returns>
		/// <param name="_characterId">キャラクターID</param>
		/// <param name="_characterLv">キャラクターLv</param>
		/// <param name="_callback">リソース取得後にコールバック</param>
		public static Material CreateStandingOutlineMaterial(int _characterId, int _displayLevel, Action _callBack = null, Material _mat = null) {
			// Like CreateStandingMaterial but always adds the outline texture and, when no
			// material is given, starts from the character_outline material; textures are set in
			// the bundle callback.
			string pathMain = GetStandingImagePath(_characterId, _displayLevel);
			string pathMask = GetStandingMaskImagePath(_characterId, _displayLevel);
			string pathOutline = GetStandingOutlineImagePath(_characterId, _displayLevel);
			var pathes = new Dictionary<string, AssetType>();
			pathes.Add(pathMain, AssetType.COMMON);
			pathes.Add(pathMask, AssetType.COMMON);
			pathes.Add(pathOutline, AssetType.COMMON);

			if (_mat == null) {
				_mat = CreateStandingOutlineMaterialInstance();
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle(pathes, false, (_pathes) => {
				_mat.SetTexture(Shader.PropertyToID("_MainTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMain));
				_mat.SetTexture(Shader.PropertyToID("_MaskTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMask));
				_mat.SetTexture(Shader.PropertyToID("_OutlineTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathOutline));

				if (_callBack != null)
					_callBack();
			}, false);

			return _mat;
		}

		public static Material CreateStandingOutlineMaterialInstance() {
			return CreateStandingMaterialInstance("QuestBattle/CharacterOutline/character_outline");
		}

		/// <summary>
		/// Each call builds a new Material copied from the loaded resource, so changes to it leave
		/// the shared asset alone.
		/// </summary>
		public static Material CreateStandingMaterialInstance(string _path = "QuestBattle/CharacterOutline/character_mask") {
			return new Material(Resources.Load<Material>(_path));
		}

		public static Material CreateIconStory(int _characterId, int _displayLevel, Action _callBack = null, Material _mat = null) {
			// Story icons use their own base and mask paths under IconStory; otherwise this
			// follows CreateStandingMaterial without a cutout.
			string pathMain = "Additional/Characters/IconStory/img_character_story_" + _characterId + "_" + _displayLevel + "_base";
			string pathMask = "Additional/Characters/IconStory/img_character_story_" + _characterId + "_" + _displayLevel + "_mask";
			var pathes = new Dictionary<string, AssetType>();
			pathes.Add(pathMain, AssetType.COMMON);
			pathes.Add(pathMask, AssetType.COMMON);

			if (_mat == null) {
				_mat = new Material(Resources.Load<Material>("QuestBattle/CharacterOutline/character_mask"));
			}

			Singleton<ResourceManager>.Instance.GetAssetBundle(pathes, false, (_pathes) => {
				_mat.SetTexture(Shader.PropertyToID("_MainTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMain));
				_mat.SetTexture(Shader.PropertyToID("_MaskTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMask));

				if (_callBack != null)
					_callBack();
			}, false);

			return _mat;
		}
		#endregion
		#endregion

		#region CharacterOffset

		/// <summary>
		/// キャラクター位置のオフセット値が登録されたマスター参照
		/// </summary>
		/// <param name="_characterId"></param>
		/// <returns></returns>
		public static CharacterOffset GetStandingImageOffset(int _characterId) {
			// Looks up the offset for this character id in the offset master.
			return GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(_characterId);
		}
		#endregion

		#endregion
	}
}
