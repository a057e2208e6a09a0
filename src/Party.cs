/*
 * Holds a party's id, slot number and an ordered list of up to five character ids, parsed from a
 * server dictionary; ConvertData builds the same key shape back. Create goes through a generic
 * factory that constructs the party and then calls Initialize, which runs UpdateParameters. That
 * method first removes null-valued entries from the caller's own dictionary, then reads party_id,
 * slot and character_id_1 to character_id_5.
 */
using System.Collections.Generic;

namespace Saga
{
	public class Party
	{
		private const int MAX_PARTY_MEMBER = 5;

		/// <summary>
		/// The fixed party ids, CommonConst.PARTY_ID_*, by what the party is entered for.
		/// </summary>
		public enum EntryType
		{
			NORMAL_QUEST = CommonConst.PARTY_ID_QUEST,
			ARENA = CommonConst.PARTY_ID_ARENA,
			ARENA_DEFENSE = CommonConst.PARTY_ID_ARENA_DEFENSE,
			GRANDARENA = CommonConst.PARTY_ID_GRAND_ARENA_1,
			GRANDARENA1 = CommonConst.PARTY_ID_GRAND_ARENA_2,
			GRANDARENA2 = CommonConst.PARTY_ID_GRAND_ARENA_3,
			GRANDARENA_DEFENSE = CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1,
			GRANDARENA_DEFENSE1 = CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2,
			GRANDARENA_DEFENSE2 = CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3,
			GUILD_BATTLE = CommonConst.PARTY_ID_GUILD_BATTLE,
			GUILD_BATTLE_DEFENSE = CommonConst.PARTY_ID_GUILD_BATTLE_DEFENSE,
			NORMAL_QUEST_ADMISSION = CommonConst.PARTY_ID_LOCKED_QUEST,
		}

		public List<int> units { get; private set; }
		public int partyId { get; private set; }
		public int slotNum { get; private set; }

		public Party()
		{
			units = new List<int>();
			slotNum = 1;
		}

		/// <summary>
		/// Limited to Party types that have a parameterless constructor, so derived parties can
		/// reuse the order of construction followed by Initialize.
		/// </summary>
		protected class InstanceFactory<T> where T : Party, new()
		{
			public static T Create(Dictionary<string, object> _data)
			{
				var _instance = new T();
				_instance.Initialize(_data);
				return _instance;
			}
		}

		public static Party Create(Dictionary<string, object> _parameters)
		{
			return Party.InstanceFactory<Party>.Create(_parameters);
		}

		public void Initialize(Dictionary<string, object> _parameters)
		{
			UpdateParameters(_parameters);
		}

		//値がnullの場合、それが欲しいプロパティがnullになる
		//_parameterには、キーだけでも、バリューがnullのデータが混入する危険性が潜んでいて、
		///_parameters["party_id"]とするとエラーになることがあるので、
		//値がnullのキー・バリューをあらじめここで削除しておく
		//MiniJsonはnullを代入しないので、懸念事項だったが、
		//Dictionary.Add(key,null)のパターンですべての要素をnullにするやり方を見つけたので発生する可能性あり
		private void RejectNullParameters(Dictionary<string, object> _parameters)
		{
			// The keys are copied to an array first, because removing from a Dictionary while
			// enumerating its Keys throws.
			string[] keys = new string[_parameters.Keys.Count];
			_parameters.Keys.CopyTo(keys, 0);
			foreach (string key in keys)
			{
				if (_parameters[key] != null)
				{
					continue;
				}
				_parameters.Remove(key);
			}
		}

		public void UpdateParameters(Dictionary<string, object> _parameters)
		{
			RejectNullParameters(_parameters);
			if (_parameters.ContainsKey("party_id")) {
				partyId = _parameters["party_id"].ToInt();
			}
			if (_parameters.ContainsKey("slot")) {
				slotNum = _parameters["slot"].ToInt();
			}
			// units is rebuilt on every call, so missing slots drop out and later members move up.
			// Example: only character_id_1 and character_id_3 give a two-element list.
			units = new List<int>();
			for(var i=1; i <= MAX_PARTY_MEMBER; i++) {
				if(_parameters.ContainsKey("character_id_"+i))
				{
					units.Add(_parameters["character_id_"+i].ToInt());
				}
			}
		}

		/// <summary>
		/// Members are numbered from 1 in list order. There is no limit of five here, and slot is
		/// not written.
		/// </summary>
		public static Dictionary<string, object> ConvertData(int _partyId, List<int> _characterIds)
		{
			Dictionary<string, object> output = new Dictionary<string, object>();
			output.Add("party_id", _partyId);
			for (var i = 0; i < _characterIds.Count; i++)
			{
				output.Add("character_id_" + (i + 1), _characterIds[i]);
			}
			return output;
		}
	}
}
