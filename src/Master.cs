using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// マスターデータ: the fixed game tables that ship with the client under
	/// SystemConst.MASTER_PATH, one JSON file per master.
	/// </summary>
	public class Master
	{
		public CommonMaster CommonMaster { get; private set; }
		public PlayerMaster PlayerMaster { get; private set; }
		public CharacterMaster CharacterMaster { get; private set; }
		public CharacterOffsetMaster CharacterOffsetMaster { get; private set; }
		public EquipmentMaster EquipmentMaster { get; private set; }
		public ShopMaster ShopMaster { get; private set; }
		public ShopUpdateMaster ShopUpdateMaster { get; private set; }
		public TowerMaster TowerMaster { get; private set; }
		public BattleMaster BattleMaster { get; private set; }
		public CombineMaster CombineMaster { get; private set; }

		MasterBase[] masters;

		public Master()
		{
			CommonMaster = new CommonMaster();
			PlayerMaster = new PlayerMaster();
			CharacterMaster = new CharacterMaster();
			CharacterOffsetMaster = new CharacterOffsetMaster();
			EquipmentMaster = new EquipmentMaster();
			ShopMaster = new ShopMaster();
			ShopUpdateMaster = new ShopUpdateMaster();
			TowerMaster = new TowerMaster();
			BattleMaster = new BattleMaster();
			CombineMaster = new CombineMaster();
			masters = new MasterBase[] {
				CommonMaster, PlayerMaster, CharacterMaster, CharacterOffsetMaster, EquipmentMaster,
				ShopMaster, ShopUpdateMaster, TowerMaster, BattleMaster, CombineMaster,
			};
		}

		/// <summary>
		/// Loads every master in turn on the given behaviour; each one's isInitialized turns true as
		/// soon as its own file is read.
		/// </summary>
		public IEnumerator LoadData(MonoBehaviour _owner)
		{
			for (int i = 0; i < masters.Length; i++) {
				yield return _owner.StartCoroutine(masters[i].Load());
			}
		}

		public void UnloadData()
		{
			for (int i = 0; i < masters.Length; i++) {
				masters[i].Unload();
			}
		}
	}

	/// <summary>
	/// One master table and its loading state.
	/// </summary>
	public abstract class MasterBase
	{
		protected readonly string path;

		public bool isInitialized { get; protected set; }

		protected MasterBase(string _fileName)
		{
			path = SystemConst.MASTER_PATH + _fileName;
		}

		public IEnumerator Load()
		{
			isInitialized = false;
			ResourceRequest request = Resources.LoadAsync<TextAsset>(path);
			yield return request;
			TextAsset file = request.asset as TextAsset;
			if (file == null) {
				Debug.LogError("master not found: " + path);
				yield break;
			}
			Parse(file.text);
			isInitialized = true;
		}

		public void Unload()
		{
			isInitialized = false;
			Clear();
		}

		protected abstract void Parse(string _json);
		protected abstract void Clear();
	}

	public abstract class MasterBase<T> : MasterBase where T : class
	{
		/// <summary>
		/// The loaded table; null until Load has read the file and after Unload.
		/// </summary>
		public T Data { get; private set; }

		protected MasterBase(string _fileName) : base(_fileName) {}

		protected override void Parse(string _json)
		{
			Data = Parse(JSON.Parse(_json));
		}

		/// <summary>
		/// Builds the table from the file's JSON object.
		/// </summary>
		protected abstract T Parse(JSONNode _node);

		/// <summary>
		/// Each element of a JSON array, in file order; an absent array gives an empty list.
		/// </summary>
		protected static List<TItem> ParseList<TItem>(JSONNode _array, Func<JSONNode, TItem> _parse)
		{
			List<TItem> list = new List<TItem>();
			foreach (JSONNode node in _array.Childs) {
				list.Add(_parse(node));
			}
			return list;
		}

		protected override void Clear()
		{
			Data = null;
		}
	}
}
