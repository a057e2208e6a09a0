using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

namespace Saga
{
	/// <summary>
	/// The parties of the test battle: up to UNIT_MAX characters for the player and the enemy,
	/// each made from a character's parameters and kept within the level and grade limits. The
	/// parties are saved and loaded as JSON by the save popup.
	/// </summary>
	public class TestBattle : MonoBehaviour
	{
		public enum UnitType
		{
			PLAYER,		// プレイヤー
			ENEMY,		// 敵
		}

		public enum EquipmentType
		{
			GEAR = 1,		// 武具
			ACCESSORY = 2,	// アクセサリー
		}

		public const int UNIT_MAX = 5;

		/// <summary>
		/// Grades 1 to the highest grade, in order, for the grade limit dropdown.
		/// </summary>
		public static List<Dropdown.OptionData> gradeList = Enumerable.Range(1, CharacterConst.GRADE_TO_BORDER_COLOR.Keys.Max())
			.Select(x => new Dropdown.OptionData(x.ToString())).ToList();

		/// <summary>
		/// A character of a test party, made from parameters like those the server sends.
		/// </summary>
		public class CustomCharacter : Character
		{
			public static CustomCharacter Create(Dictionary<string, object> _parameters)
			{
				return InstanceFactory<CustomCharacter>.Create(_parameters, new CharacterEquipmentDisposable());
			}
		}

		protected int levelLimit = 50;
		protected int gradeLimit = 12;
		// The parameters each slot's character was made from; null for an empty slot.
		protected Dictionary<UnitType, Dictionary<string, object>[]> characterDatas = new Dictionary<UnitType, Dictionary<string, object>[]>();
		protected Dictionary<UnitType, CustomCharacter[]> characters = new Dictionary<UnitType, CustomCharacter[]>();

		[SerializeField]
		TestBattleConfigPopup configPopup;

		protected virtual void Awake()
		{
			InitializeCharacterData();
		}

		/// <summary>
		/// Plays the parties in the battle scene as the debug battle (BattleTestController): the player's
		/// characters, the enemies as one wave, and the config popup's settings.
		/// </summary>
		public void OnBattleStart()
		{
			configPopup.LoadData();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, new Dictionary<string, object>() {
				{ "battleId", BattleConst.BATTLE_ID_DEBUG },
				{ "characterIds", characters[UnitType.PLAYER].Where(x => x != null).Cast<Character>().ToList() },
				{ "enemies", new List<List<Enemy>>() { characterDatas[UnitType.ENEMY].Where(x => x != null).Select(x => Enemy.Create(x)).ToList() } },
				{ "config", configPopup.configDatas },
			});
		}

		/// <summary>
		/// Empties every slot of both parties.
		/// </summary>
		public void InitializeCharacterData()
		{
			foreach (UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				characterDatas[unitType] = new Dictionary<string, object>[UNIT_MAX];
				characters[unitType] = new CustomCharacter[UNIT_MAX];
			}
		}

		/// <summary>
		/// Fills the party with different characters drawn at random from the player's own, at the
		/// level and grade limits.
		/// </summary>
		public void RandomCharacterData(UnitType _unitType)
		{
			Dictionary<int, Character> owned = GameManager.Instance.charactersHolder.Gets();
			List<int> ids = owned.Keys.ToList();
			for (int i = 0; i < UNIT_MAX; i++) {
				if (ids.Count <= 0) {
					SetCharacterData(_unitType, i, null);
					continue;
				}
				int index = UnityEngine.Random.Range(0, ids.Count);
				SetCharacterData(_unitType, i, new Dictionary<string, object>() {
					{ "character_id", ids[index] },
					{ "star", owned[ids[index]].star },
					{ "type", (int)owned[ids[index]].type },
					{ "base_parameters", BaseParameters(owned[ids[index]].baseParameter) },
					{ "level", levelLimit },
					{ "grade", gradeLimit },
				});
				ids.RemoveAt(index);
			}
		}

		/// <summary>A character's base parameters in the form the server sends them.</summary>
		static Dictionary<string, object> BaseParameters(CharacterParameter _p)
		{
			return new Dictionary<string, object>() {
				{ "hp", (int)_p.hp }, { "heavy", (int)_p.heavy }, { "physical_attack", (int)_p.physicalAttack }, { "magic_attack", (int)_p.magicAttack },
				{ "physical_defense", (int)_p.physicalDefense }, { "magic_defense", (int)_p.magicDefense }, { "agility", (int)_p.agility },
				{ "hit", (int)_p.hit }, { "dodge", (int)_p.dodge }, { "critical", (int)_p.critical },
			};
		}

		public void ChangeLevelLimit(int _levelLimit)
		{
			levelLimit = _levelLimit;
			ApplyLimit("level", levelLimit);
		}

		public void ChangeGradeLimit(int _gradeLimit)
		{
			gradeLimit = _gradeLimit;
			ApplyLimit("grade", gradeLimit);
		}

		public string SerializeSaveData()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("level_limit", levelLimit);
			data.Add("grade_limit", gradeLimit);
			foreach (UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				data.Add(unitType.ToString(), characterDatas[unitType].Select(x => (object)x).ToList());
			}
			return Json.Serialize(data);
		}

		/// <summary>
		/// Loads what SerializeSaveData wrote; a party missing from the data is emptied.
		/// </summary>
		public void DeserializeSaveData(string _saveData)
		{
			Dictionary<string, object> data = Json.Deserialize(_saveData) as Dictionary<string, object>;
			if (data == null) {
				return;
			}
			InitializeCharacterData();
			if (data.ContainsKey("level_limit")) {
				levelLimit = data["level_limit"].ToInt();
			}
			if (data.ContainsKey("grade_limit")) {
				gradeLimit = data["grade_limit"].ToInt();
			}
			foreach (UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				List<object> list = data.ContainsKey(unitType.ToString()) ? data[unitType.ToString()] as List<object> : null;
				if (list == null) {
					continue;
				}
				for (int i = 0; i < UNIT_MAX && i < list.Count; i++) {
					SetCharacterData(unitType, i, list[i] as Dictionary<string, object>);
				}
			}
		}

		protected void SetCharacterData(UnitType _unitType, int _index, Dictionary<string, object> _data)
		{
			characterDatas[_unitType][_index] = _data;
			characters[_unitType][_index] = _data != null ? CustomCharacter.Create(_data) : null;
		}

		/// <summary>
		/// Lowers the value under _key to _limit in every slot above it and makes that slot's
		/// character again.
		/// </summary>
		void ApplyLimit(string _key, int _limit)
		{
			foreach (UnitType unitType in Enum.GetValues(typeof(UnitType))) {
				Dictionary<string, object>[] datas = characterDatas[unitType];
				for (int i = 0; i < datas.Length; i++) {
					if (datas[i] == null || !datas[i].ContainsKey(_key) || datas[i][_key].ToInt() <= _limit) {
						continue;
					}
					datas[i][_key] = _limit;
					SetCharacterData(unitType, i, datas[i]);
				}
			}
		}
	}
}
