/*
 * Models one piece of equipment built from string-keyed server dictionaries, derives level
 * progress from the equipment master's level table, and checks whether a character may wear it.
 * Create runs Initialize, which sets level, star and related fields to 1 before calling
 * UpdateParameters. Later replies go through UpdateByServerParameters, so only keys that are
 * present overwrite fields, except the ten stats, which reset to 0 when absent. An optional alias
 * dictionary renames every key read. ValidEquipableStatus names the first failing rule, and
 * GetRestrictions turns it into text. GetInformation and ReceiveInformation are one request and
 * reply over packet 1711.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Saga
{
	public class Equipment
	{
	/*-----------------------------------------------
	 * 変数宣言
	 *-----------------------------------------------*/
        private SessionBase.EventHandler packetDispatchHandler;
		public const int DISPLAY_PARAM_MAX = 4;

		/// <summary>
		/// Keys of the parameters Create reads.
		/// </summary>
		public const string PARAM_EQUIPMENT_ID = "equipment_id";
		public const string PARAM_STAR = "star";
		/// <summary>
		/// Set by GetInformation and invoked with this instance after the reply has updated it. It
		/// is not cleared afterwards.
		/// </summary>
		private Action<Equipment> getInformationCallback;

        /// <summary>
        /// The server's material_type of equipment that is not gear to wear; these can be
        /// neither enhanced nor evolved.
        /// </summary>
        public enum MatrialTypes
        {
            ITEM = 1,
            EVENT_ITEM = 2,
            SPECIAL_WEAPON = 3,
        }

        /// <summary>
        /// ValidEquipableStatus returns either EQUIPABLE or the RESTRICT value of the first rule
        /// that fails; it never returns NONE. GetRestrictions maps each RESTRICT value to display
        /// text.
        /// </summary>
        public enum EquipableState
        {
            NONE = 0,
            EQUIPABLE = 1,
            RESTRICT_GENDER = 2,
            RESTRICT_RACE = 3,
            RESTRICT_FORMATION_TYPE = 4,
            RESTRICT_CHARACTER_ID = 5,
            RESTRICT_SAME_EQUIP_LIMIT = 6,
            RESTRICT_SKIN_LIMIT = 7,
        }

        /// <summary>
        /// Creates parameter up front so UpdateParameters can write stats into it. The restriction
        /// lists stay null until UpdateParameters receives their keys, and skill stays null until
        /// UpdateParameters first runs.
        /// </summary>
        public Equipment()
        {
            parameter = new CharacterParameter();
        }

        /// <summary>
        /// 装備ID
        /// </summary>
		public long id{ get; private set;}

        /// <summary>
        /// プレイヤーID
        /// </summary>
        public int playerId { get; private set; }

        /// <summary>
        /// 装備ID
        /// </summary>
        public int equipmentId { get; private set; }

        /// <summary>
        /// スター
        /// </summary>
        public int star { get; private set; }

        /// <summary>
        /// 経験値
        /// </summary>
        public int exp { get; private set; }

        /// <summary>
        /// レベル
        /// </summary>
        public int level { get; private set; }

        /// <summary>
        /// 現在のレベルでの経験値
        /// </summary>
        public int currentExp
        {
            // Subtracts the accumulated exp stored at levels[level - 1] from the total exp; level
            // 1 counts from zero. For example, level 2 with exp 180 and levels[1].expAccumulated
            // 100 gives 80.
            get
            {
                if (level == 1)
                {
                    return exp;
                }
                else
                {
                    return exp - GameManager.Instance.master.EquipmentMaster.Data.levels[this.level - 1].expAccumulated;
                }
            }
        }
        
        /// <summary>
        /// 次のレベルまで必要な経験値
        /// </summary>
        public int toNextExp {
            // Gives the width of the current level's band: levels[level] minus levels[level - 1]
            // accumulated exp. Level 1 is measured from zero, and 0 is returned when level equals
            // the table's Count. With levels[1] at 100 and levels[2] at 250, level 2 gives 150.
            get
            {
                if (level == 1)
                {
                    return GameManager.Instance.master.EquipmentMaster.Data.levels[this.level].expAccumulated;
                }
                else if(level == GameManager.Instance.master.EquipmentMaster.Data.levels.Count)
                {
                    return 0;
                }
                else
                {
                    return GameManager.Instance.master.EquipmentMaster.Data.levels[this.level].expAccumulated - GameManager.Instance.master.EquipmentMaster.Data.levels[this.level - 1].expAccumulated;
                }
            }
        }

        /// <summary>
        /// 次のレベルまで必要な経験値
        /// </summary>
        public int remainExpToNextLevel {
            // Continuing the example above, 150 - 80 leaves 70.
            get
            {
                return this.toNextExp - this.currentExp;
            }
        }

        /// <summary>
        /// レベルアップゲージの割合
        /// </summary>
        public float levelUpGaugeRate
        {
            // Returns 0 instead of dividing by zero when toNextExp is 0. Otherwise, in the example
            // above, 80 / 150 gives about 0.53.
            get
            {
                if(this.toNextExp == 0)
                {
                    return 0f;
                }
                return (float)this.currentExp / (float)this.toNextExp;
            }
        }

        /// <summary>
        /// 装備レベル上昇で必要な魔晶石
        /// </summary>
        public int manaForEnhancement
        {
            // Reads the mana of levels[level - 1], so level 1 uses the first table entry.
            get
            {
                return GameManager.Instance.master.EquipmentMaster.Data.levels[level - 1].mana;
            }
        }

        /// <summary>
        /// スキルレベル
        /// </summary>
        public int skillLevel { get; private set; }

        /// <summary>
        /// スキルレベルMAX
        /// </summary>
        public int maxSkillLevel { get; private set; }

        /// <summary>
        /// 魔法
        /// </summary>
        public Skill skill { get; private set; }

		/// <summary>
		/// 装備アイテム表示補助用パラメータ キー名
		/// </summary>
		public List<string> displayParameterKeys = new List<string>();

        /// <summary>
        /// 装備キャラクターID
        /// </summary>
        public int equippedCharacterId { get; private set; }

        /// <summary>
        /// 装備キャラIDの制限
        /// </summary>
        public int characterRestrictions { get; private set; }

        /// <summary>
        /// 同一装備装着制限
        /// </summary>
        public int sameEquipmentLimit { get; private set; }

        /// <summary>
        /// 種族の制限
        /// </summary>
        public List<int> raceRestrictions { get; private set; }

        /// <summary>
        /// 職業の制限
        /// </summary>
        public List<int> typeRestrictions { get; private set; }

        /// <summary>
        /// 性別制限
        /// </summary>
        public List<int> genderRestrictions { get; private set; }

        /// <summary>
        /// 並び順
        /// </summary>
        public int sort { get; private set; }

        /// <summary>
        /// 装備種別
        /// </summary>
        public int equipmentType { get; private set; }

        /// <summary>
        /// 自動スキルID
        /// </summary>
        public int autoSkillId { get; private set; }

        /// <summary>
        /// 「装備アイテムの売却魔晶石」または「装備アイテム進化に必要な魔晶石」
        /// </summary>
        public int convertTokenAmount { get; private set; }

        /// <summary>
        /// 進化に必要な素材
        /// </summary>
        public int materialType { get; private set; }
        
        /// <summary>
        /// 進化に必要な素材
        /// </summary>
        public int materialAmount { get; private set; }

		/// <summary>
		/// レベル上限
		/// </summary>
		public int maxLevel { get; private set; }

		/// <summary>
		/// 星の数
		/// </summary>
		public int maxStar { get; private set; }

		/// <summary>
		/// パラメータ
		/// </summary>
		public CharacterParameter parameter { get; protected set; }

		/// <summary>
		/// 表示用パラメータ
		/// </summary>
		public int GetDisplayParameter(int _id)
		{
			// _id indexes displayParameterKeys, not parameter, so it must be below
			// displayParameterKeys.Count. The key found there is then looked up in parameter.
			return this.parameter[displayParameterKeys[_id]];
		}

        public Dictionary<string,int> GetDisplayParameters()
        {
            // Pairs follow displayParameterKeys order. Add would throw on a repeated key; the
            // appends in UpdateParameters check Contains first to avoid that.
            Dictionary<string,int> ret = new Dictionary<string, int>();
            for(int i=0; i< displayParameterKeys.Count; i++)
            {
                ret.Add(displayParameterKeys[i],this.parameter[displayParameterKeys[i]]);
            }

            return ret;
        }

        /// <summary>
        /// 物理装備値
        /// </summary>
        public int physicalTotalPower {get; private set;}

        /// <summary>
        /// 魔法装備値
        /// </summary>
        public int magicTotalPower {get; private set;}

		/// <summary>
		/// 総合装備値
		/// </summary>
		public int totalPower { get; private set; }

        /// <summary>
        /// お気に入りフラグ(0:お気に入りでない,1:お気に入り)
        /// </summary>
        public bool favorite { get; private set; }

        /// <summary>
        /// NEWフラグ(0:NEWではない,1:NEW)
        /// </summary>
        public bool isNew { get; private set; }

        /// <summary>
        /// スキンフラグ(0:通常装備,1:スキン装備)
        /// </summary>
        public bool isSkin { get; private set; }

        /// <summary>
        /// スキンを装備しているキャラクターID
        /// </summary>
        public int skinEquippedCharacterId{ get; private set; }

        public string itemName
        {
            // The translation key is "name_" plus equipmentId in the equipment table, so equipment
            // 500 looks up name_500. itemDetail below does the same with "detail_".
            get { return I18n.Instance.t("name_" + equipmentId.ToString(), "equipment"); }
        }
        
        public string itemDetail
        {
            get { return I18n.Instance.t("detail_" + equipmentId.ToString(), "equipment"); }
        }

    /*********************************************************************
     * パブリック関数
     *********************************************************************/
        /// <summary>
        /// アセットパスを取得
        /// </summary>
        public string GetIconPath()
        {
        	return ResourceManager.GetItemAssetPath(equipmentId);
        }

        /// <summary>
        /// アセットパスを取得
        /// </summary>
        public static string GetIconPath( int _equipmentId ) {
        	return ResourceManager.GetItemAssetPath(_equipmentId);
        }

        /// <summary>
        /// アセットパスを取得
        /// </summary>
        public string GetStarPath()
        {
        	// Reuses Character's star icon path, keyed by this item's star count.
        	return Character.GetStarPath(star);
        }

        public static Equipment Create(Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null)
        {
            // Always goes through Initialize, so fields missing from the parameters start at the
            // defaults of 1 set there rather than at 0.
            Equipment _equipment = new Equipment() ;
            _equipment.Initialize(_parameters, _alias) ;
            return _equipment ;
        }

        /// <summary>
		/// 初期化
        /// </summary>
        public void Initialize(Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null)
        {
        	// Level defaults to 1, which keeps the levels[level - 1] lookups non-negative when the
        	// server sends no level.
        	level = 1;
            maxLevel = 1;
	        skillLevel = 1;
            maxSkillLevel = 1;
        	star = 1;
        	maxStar = 1;
        	equipmentType = 1;

            UpdateParameters(_parameters, _alias);
        }

        /// <summary>
        /// サーバーから受け取ったパラメータで装備アイテム情報を更新
        /// </summary>
		public void UpdateByServerParameters(Dictionary<string, object> _parameters, Dictionary<string, object> _alias = null)
		{
            // Resets no defaults, unlike Initialize, so fields absent from a partial update keep
            // their current values.
            UpdateParameters(_parameters, _alias);
		}

        /// <summary>
        /// パラメータを更新
        /// </summary>
		public void UpdateParameters(Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
		{
            // Each scalar field changes only when its key, after alias mapping, is present.
            if (ContainsKey("sequence_id", _params , _alias))
            {
                this.id = GetValue("sequence_id", _params , _alias).ToLong();
            }
            if (ContainsKey("player_id", _params , _alias))
            {
                this.playerId = GetValue("player_id", _params , _alias).ToInt();
            }
            if (ContainsKey("equipment_id", _params , _alias))
            {
                this.equipmentId = GetValue("equipment_id", _params , _alias).ToInt();
            }
            if (ContainsKey("star", _params , _alias))
            {
                this.star = GetValue("star", _params , _alias).ToInt();
            }
            if (ContainsKey("exp", _params , _alias))
            {
                this.exp = GetValue("exp", _params , _alias).ToInt();
            }
            if (ContainsKey("level", _params , _alias))
            {
                this.level = GetValue("level", _params , _alias).ToInt();
            }
            if (ContainsKey("skill_level", _params , _alias))
            {
                this.skillLevel = GetValue("skill_level", _params , _alias).ToInt();
            }
            if (ContainsKey("max_skill_level", _params , _alias))
            {
                this.maxSkillLevel = GetValue("max_skill_level", _params , _alias).ToInt();
            }
            if (ContainsKey("character_restrictions", _params , _alias))
            {
                this.characterRestrictions = GetValue("character_restrictions", _params , _alias).ToInt();
            }
            if (ContainsKey("same_equipment_limit", _params , _alias))
            {
                this.sameEquipmentLimit = GetValue("same_equipment_limit", _params , _alias).ToInt();
            }
            if (ContainsKey("sort", _params , _alias))
            {
                this.sort = GetValue("sort", _params , _alias).ToInt();
            }
            if (ContainsKey("equipment_type", _params , _alias))
            {
                this.equipmentType = GetValue("equipment_type", _params , _alias).ToInt();
            }
            if (ContainsKey("auto_skill_id", _params , _alias))
            {
                this.autoSkillId = GetValue("auto_skill_id", _params , _alias).ToInt();
            }
            if (ContainsKey("sell_token_price", _params , _alias))
            {
                this.convertTokenAmount = GetValue("sell_token_price", _params , _alias).ToInt();
            }
            // When both sell_token_price and convertTokenAmount are present, this later check
            // wins, so convertTokenAmount replaces the sell price.
            if (ContainsKey("convertTokenAmount", _params , _alias))
            {
                this.convertTokenAmount = GetValue("convertTokenAmount", _params , _alias).ToInt();
            }
            // Each of these flags is true only for the value 1; 0, 2 and any other number read as
            // false.
            if (ContainsKey("is_favorite", _params , _alias))
            {
                this.favorite = GetValue("is_favorite", _params , _alias).ToInt() == 1;
            }
            if (ContainsKey("new", _params , _alias))
            {
                this.isNew = GetValue("new", _params , _alias).ToInt() == 1;
            }
            if (ContainsKey("is_skin", _params , _alias))
            {
                this.isSkin = GetValue("is_skin", _params , _alias).ToInt() == 1;
            }
            if (ContainsKey("material_type", _params , _alias))
            {
                this.materialType = GetValue("material_type", _params , _alias).ToInt();
            }
            if (ContainsKey("material_amount", _params , _alias))
            {
                this.materialAmount = GetValue("material_amount", _params , _alias).ToInt();
            }
            if (ContainsKey("max_star", _params , _alias))
            {
                this.maxStar = GetValue("max_star", _params , _alias).ToInt();
            }
            if (ContainsKey("max_level", _params , _alias))
            {
                this.maxLevel = GetValue("max_level", _params , _alias).ToInt();
            }
            if (ContainsKey("total_parameter", _params , _alias))
            {
                this.totalPower = GetValue("total_parameter", _params , _alias).ToInt();
            }

            // UpdateByEquipmentPreset can also set the same two ids directly.
            UpdateEquippedCharacterIds(_params, _alias);

			// Each restriction list accepts either a JSON array string, parsed with SimpleJSON, or
			// an already decoded List<object>. A present key replaces the list rather than merging
			// into it, and a value of any other type leaves the previous list untouched. For
			// example, the string "[1,3]" yields raceRestrictions 1 and 3.
			if (ContainsKey("race_restrictions_list",_params,_alias))
			{
                if(GetValue("race_restrictions_list",_params,_alias) is string)
                {
					this.raceRestrictions = new List<int>();
		            SimpleJSON.JSONNode raceRestrictionsList = SimpleJSON.JSONNode.Parse(GetValue("race_restrictions_list",_params,_alias).ToString());
					for (int i = 0 ; i < raceRestrictionsList.Count ; i++)
					{
						this.raceRestrictions.Add(raceRestrictionsList[i].AsInt);
					}
                }
                else if(GetValue("race_restrictions_list",_params,_alias) is List<object>)
                {
					this.raceRestrictions = new List<int>();
		            List<object> raceRestrictionsList = (List<object>)GetValue("race_restrictions_list",_params,_alias);
					for (int i = 0 ; i < raceRestrictionsList.Count ; i++)
					{
						this.raceRestrictions.Add(raceRestrictionsList[i].ToInt());
					}
                }
			}

			if (ContainsKey("type_restrictions_list",_params,_alias))
			{
                if(GetValue("type_restrictions_list",_params,_alias) is string)
                {
					this.typeRestrictions = new List<int>();
		            SimpleJSON.JSONNode typeRestrictionsList = SimpleJSON.JSONNode.Parse(GetValue("type_restrictions_list",_params,_alias).ToString());
					for (int i = 0 ; i < typeRestrictionsList.Count ; i++)
					{
						this.typeRestrictions.Add(typeRestrictionsList[i].AsInt);
					}
                }
                else if(GetValue("type_restrictions_list",_params,_alias) is List<object>)
                {
					this.typeRestrictions = new List<int>();
		            List<object> typeRestrictionsList = (List<object>)GetValue("type_restrictions_list",_params,_alias);
					for (int i = 0 ; i < typeRestrictionsList.Count ; i++)
					{
						this.typeRestrictions.Add(typeRestrictionsList[i].ToInt());
					}
                }
			}

			if (ContainsKey("gender_restrictions_list",_params,_alias))
			{
                if(GetValue("gender_restrictions_list",_params,_alias) is string)
                {
					this.genderRestrictions = new List<int>();
		            SimpleJSON.JSONNode genderRestrictionsList = SimpleJSON.JSONNode.Parse(GetValue("gender_restrictions_list",_params,_alias).ToString());
					for (int i = 0 ; i < genderRestrictionsList.Count ; i++)
					{
						this.genderRestrictions.Add(genderRestrictionsList[i].AsInt);
					}
                }
                else if(GetValue("gender_restrictions_list",_params,_alias) is List<object>)
                {
					this.genderRestrictions = new List<int>();
		            List<object> genderRestrictionsList = (List<object>)GetValue("gender_restrictions_list",_params,_alias);
					for (int i = 0 ; i < genderRestrictionsList.Count ; i++)
					{
						this.genderRestrictions.Add(genderRestrictionsList[i].ToInt());
					}
                }
			}

            // Unlike the fields above, each of these ten stats falls back to 0 when its key is
            // missing, so every call rewrites the whole stat set.
            this.parameter.UpdateParameters(
                new Dictionary<string, object>()
                {
                  {"hp", ContainsKey("hp", _params, _alias) ? GetValue("hp", _params, _alias).ToInt() : 0},
                  {"heavy", ContainsKey("heavy", _params, _alias) ? GetValue("heavy", _params, _alias).ToInt() : 0},
                  {"physical_attack", ContainsKey("physical_attack", _params, _alias) ? GetValue("physical_attack", _params, _alias).ToInt() : 0},
                  {"magic_attack", ContainsKey("magic_attack", _params, _alias) ? GetValue("magic_attack", _params, _alias).ToInt() : 0},
                  {"physical_defense", ContainsKey("physical_defense", _params, _alias) ? GetValue("physical_defense", _params, _alias).ToInt() : 0},
                  {"magic_defense", ContainsKey("magic_defense", _params, _alias) ? GetValue("magic_defense", _params, _alias).ToInt() : 0},
                  {"agility", ContainsKey("agility", _params, _alias) ? GetValue("agility", _params, _alias).ToInt() : 0},
                  {"hit", ContainsKey("hit", _params, _alias) ? GetValue("hit", _params, _alias).ToInt() : 0},
                  {"dodge", ContainsKey("dodge", _params, _alias) ? GetValue("dodge", _params, _alias).ToInt() : 0},
                  {"critical", ContainsKey("critical", _params, _alias) ? GetValue("critical", _params, _alias).ToInt() : 0}
                }
            );

            // The totals must follow the stat update above. They also read skillLevel, which was
            // set earlier in this same call.
            this.physicalTotalPower = this.parameter.CalcPhysicalTotalPower(this.skillLevel);
            this.magicTotalPower = this.parameter.CalcMagicTotalPower(this.skillLevel);

			// Keys whose value is nonzero are appended in this list's order. Keys are never
			// removed, so a stat that later drops to 0 stays in displayParameterKeys.
			List<string> displayParamKey = new List<string>(){
				"hp",
				"physical_attack",
				"magical_attack",
				"physical_defence",
				"magical_defence",
				"agility",
				"dodge",
				"hit"
			};
			for(int i = 0; i < displayParamKey.Count; ++i)
			{
				string key = displayParamKey[i];
				if(this.parameter[key] != 0 && !displayParameterKeys.Contains(key))
				{
					displayParameterKeys.Add(key);
				}
			}

            // The skill object is created only once, and its type is chosen only then: passive for
            // equipmentType 2, auto otherwise. Later calls reuse the stored skillType with the
            // current autoSkillId and skillLevel.
            SkillConst.Type skillType;
            if (this.skill == null)
            {
                this.skill = new Skill();
                skillType = SkillConst.Type.TYPE_AUTO;
                if (this.equipmentType == 2)
                {
                    skillType = SkillConst.Type.TYPE_PASSIVE;
                }
            }
            else
            {
                skillType = this.skill.skillType;
            }
            this.skill.SkillUpdate(this.autoSkillId, this.skillLevel, skillType);
        }

        /// <summary>
        /// Each id changes only when its key is present.
        /// </summary>
        private void UpdateEquippedCharacterIds(Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
        {
            if(ContainsKey("equipped_character_id", _params, _alias))
            {
                this.equippedCharacterId = GetValue("equipped_character_id", _params, _alias).ToInt();
            }

            if(ContainsKey("skin_equipped_character_id", _params, _alias))
            {
                this.skinEquippedCharacterId = GetValue("skin_equipped_character_id", _params, _alias).ToInt();
            }
        }

        /// <summary>
        /// Sets both ids directly, including 0, and changes no other field.
        /// </summary>
        public void UpdateByEquipmentPreset(int _equippedCharacterId, int _skinEquippedCharacterId)
        {
            equippedCharacterId = _equippedCharacterId;
            skinEquippedCharacterId = _skinEquippedCharacterId;
        }

		/// <summary>
		/// An alias entry maps the canonical key to the key actually used in _params. For example,
		/// alias {"equipment_id": "id"} makes this check _params["id"]. Without an entry, the key
		/// is used unchanged.
		/// </summary>
		private bool ContainsKey(string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
		{
			if(_alias != null && _alias.ContainsKey(_key))
			{
				_key = _alias[_key].ToString();
			}

			return _params.ContainsKey(_key);
		}

		/// <summary>
		/// Resolves the key the same way as ContainsKey, then indexes _params directly. Callers
		/// check ContainsKey first, because a missing key throws KeyNotFoundException.
		/// </summary>
		private object GetValue(string _key, Dictionary<string, object> _params, Dictionary<string, object> _alias = null)
		{
			if(_alias != null && _alias.ContainsKey(_key))
			{
				_key = _alias[_key].ToString();
			}

			return _params[_key];
		}

        /// <summary>
        /// Checks run in a fixed order: character id, race, type, gender, same-equipment count,
        /// then skin count, and the first failure is returned. A characterRestrictions of 0 or an
        /// empty list means that rule is off. All three restriction lists are read, so
        /// UpdateParameters must have set them. _baseEquipment lowers a count by one when it shares
        /// the equipmentId or, for the skin rule, is a skin.
        /// </summary>
        public static EquipableState ValidEquipableStatus(Equipment _equipment, Character _chara, Equipment _baseEquipment = null)
        {
            //装備キャラクターID
            if (_equipment.characterRestrictions != 0 && _equipment.characterRestrictions != _chara.characterId)
            {
                return EquipableState.RESTRICT_CHARACTER_ID;
            }

            //種族制限
            if (_equipment.raceRestrictions.Count > 0 && !_equipment.raceRestrictions.Contains((int)_chara.race))
            {
                return EquipableState.RESTRICT_RACE;
            }

            //職業制限
            if (_equipment.typeRestrictions.Count > 0 && !_equipment.typeRestrictions.Contains((int)_chara.type))
            {
                return EquipableState.RESTRICT_FORMATION_TYPE;
            }

            //性別制限
            if (_equipment.genderRestrictions.Count > 0 && !_equipment.genderRestrictions.Contains((int)_chara.gender))
            {
                return EquipableState.RESTRICT_GENDER;
            }

            //同一装備装着制限
            if (_equipment.sameEquipmentLimit != 0)
            {
                List<Equipment> equipments = new List<Equipment>();
                // equipmentType 1 counts against the character's gear; any other type counts
                // against accessories.
                if (_equipment.equipmentType == 1)
                {
                    equipments = _chara.GetsGear();
                }
                else
                {
                    equipments = _chara.GetsAccessory();
                }
                // Nulls and this very instance are excluded, so re-checking an item that is
                // already worn does not count it against itself.
                List<Equipment> sameEquipments = equipments.FindAll(eqp => eqp != null && eqp != _equipment && _equipment.equipmentId == eqp.equipmentId);
                int equipCount = sameEquipments.Count;
                // For example, with limit 2, two other copies worn and _baseEquipment one of them,
                // the count drops from 2 to 1. Since 2 <= 1 is false, the check passes.
                if (_baseEquipment != null && _baseEquipment.equipmentId == _equipment.equipmentId)
                {
                    equipCount--;
                }

                if (_equipment.sameEquipmentLimit <= equipCount)
                {
                    //同じ種類の武器はこれ以上つけられません。
                    return EquipableState.RESTRICT_SAME_EQUIP_LIMIT;
                }
            }

            //スキン装備制限
            if (_equipment.isSkin)
            {
                // Skins are counted across both gear and accessories, excluding nulls and this
                // instance.
                List<Equipment> gears = _chara.GetsGear().FindAll(eqp => eqp != null && eqp != _equipment && eqp.isSkin);
                List<Equipment> accessories = _chara.GetsAccessory().FindAll(eqp => eqp != null && eqp != _equipment && eqp.isSkin);
                int equipCount = gears.Count + accessories.Count;
                if (_baseEquipment != null && _baseEquipment.isSkin)
                {
                    equipCount--;
                }

                // With skinEquipmentLimit 1 and one other skin worn, the count of 1 reaches the
                // limit unless _baseEquipment is a skin, which lowers it to 0.
                if (equipCount >= _chara.skinEquipmentLimit)
                {
                    return EquipableState.RESTRICT_SKIN_LIMIT;
                }
            }

            return EquipableState.EQUIPABLE;
        }

        /// <summary>
        /// Copies only the listed fields; id, star and the restriction lists stay at their default
        /// values. The clone shares the same displayParameterKeys list and skill object as this
        /// instance, while parameter comes from its own GetClone.
        /// </summary>
        public Equipment GetClone()
        {
            // 装備する一時キャラを複製する。
            Equipment clone = new Equipment() {
                equipmentId = this.equipmentId,
                equipmentType = this.equipmentType,
                level = this.level,
                maxLevel = this.maxLevel,
                exp = this.exp,
                displayParameterKeys = this.displayParameterKeys,
                skill = this.skill,
                skillLevel = this.skillLevel,
                maxSkillLevel = this.maxSkillLevel,
                parameter = this.parameter.GetClone(),
            };
            return clone;
        }
        // 装備制限があるか判定します。
        public bool IsRestrictions()
        {
            // Returns true only when characterRestrictions is 0 and the race, type and gender
            // lists are all empty.
            return characterRestrictions == 0 && raceRestrictions.Count == 0 && typeRestrictions.Count == 0 && genderRestrictions.Count == 0;
        }
        
        // 装備制限を選択中アイテムに変換します。
        public string GetRestrictions(EquipableState _state, Character _chara = null)
        {
            // Describes only the state passed in. List restrictions append one text per entry,
            // with "・" between entries. For example, genderRestrictions [1, 2] gives the male
            // text, the separator, then the female text.
            string result = string.Empty;
            switch (_state)
            {
                case EquipableState.RESTRICT_GENDER:
                    //性別制限
                    foreach (var gender in genderRestrictions.Select((v, i) => new { v, i }))
                    {
                        if(gender.i != 0)
                        {
                            result += "・";
                        }
                        switch (gender.v)
                        {
                            case 1:
                                result += I18n.Instance.t("male");
                                break;
                            case 2:
                                result += I18n.Instance.t("female");
                                break;
                        }
                    }
                    break;

                case EquipableState.RESTRICT_RACE:
                    //種族制限
                    foreach (var race in raceRestrictions.Select((v, i) => new { v, i }))
                    {
                        if(race.i != 0)
                        {
                            result += "・";
                        }
                        // The key is "race_" plus the value, so race 3 looks up race_3.
                        result += I18n.Instance.t("race_" + race.v);
                    }
                    break;

                case EquipableState.RESTRICT_FORMATION_TYPE:
                    //職業制限
                    foreach (var type in typeRestrictions.Select((v, i) => new { v, i }))
                    {
                        if (type.i != 0)
                        {
                            result += "・";
                        }
                        switch (type.v)
                        {
                            case 1:
                                result += I18n.Instance.t("position_front");
                                break;
                            case 2:
                                result += I18n.Instance.t("position_majic");
                                break;
                            case 3:
                                result += I18n.Instance.t("position_back");
                                break;
                        }
                    }
                    break;

                // Uses the name_ key of the restricted character id in the characters table.
                case EquipableState.RESTRICT_CHARACTER_ID:
                    //装備キャラクターID
                    result = I18n.Instance.t("name_" + characterRestrictions, "characters");
                    break;

                case EquipableState.RESTRICT_SAME_EQUIP_LIMIT:
                    result = string.Format(I18n.Instance.t("same_equipment_limit_text"), sameEquipmentLimit);
                    break;

                case EquipableState.RESTRICT_SKIN_LIMIT:
                    // Without _chara there is no limit to show, so the result stays empty.
                    if (_chara != null)
                    {
                        result = string.Format(I18n.Instance.t("skin_equipment_limit_text"), _chara.skinEquipmentLimit);
                    }
                    break;
                    
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Stores the callback, registers this instance's packet handlers and then sends packet
        /// 1711. Loading stays visible until ReceiveInformation runs.
        /// </summary>
        public void GetInformation(int _equipmentId, Action<Equipment> _callback)
        {
            LoadingManager.Instance.ShowLoading(1f);
            this.getInformationCallback = _callback;
            packetDispatchHandler = Network.Instance.GetPacketHandler<Equipment>(this);
            Network.Instance.RegisterPacketHandler(packetDispatchHandler);

            Network.Instance.GameServer.Send(PacketMessage.Create(1711,
                new Dictionary<string, object>()
                {
                    { "equipment_id", _equipmentId }
                }));
        }

        [PacketDispatch(1711)]
        public PacketResult ReceiveInformation(IMessage _msg)
        {
            // Unregistering happens before the reply is read, on both the success and the failure
            // path.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
            if (_msg.MessageData.ContainsKey("equipment"))
            {
                var parameters = (Dictionary<string, object>)_msg.MessageData["equipment"];
                this.UpdateByServerParameters(parameters, null);

                // The callback runs before HideLoading, with this instance already updated from
                // the reply.
                if (this.getInformationCallback != null)
                {
                    this.getInformationCallback(this) ;
                }
            }
            else
            {
                //取得失敗
                LoadingManager.Instance.HideLoading();
                return PacketResult.POPUP_FAILURE;
            }
            LoadingManager.Instance.HideLoading();

            return PacketResult.SUCCESS;
        }
	}
}
