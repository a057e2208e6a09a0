/*
 * Represents an item stack: a mutable Core record of id, category, prices, amounts and crafting
 * figures, wrapped by Item, which adds lazily cached derived values. Instances come only from the
 * static Create overloads. One builds from an id and an amount and copies the rest from the item
 * that GameManager's itemHolder already holds; the other wraps an existing Core. Changing the
 * amount of an item whose makeState is not DISABLE runs UpdateMakeStatus, which asks itemHolder
 * for the new MakeStatus and, in its callback, refreshes the craftable count and the parents'
 * status. Static helpers classify key items by id ranges from the common master data.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Saga
{
	public class Item
	{
		/// <summary>
		/// Content types of what an icon shows; the values are CommonConst's.
		/// </summary>
		public enum Kind
		{
			TOKEN = CommonConst.CONTENT_TYPE_TOKEN,
		}

		/// <summary>
		/// Divisor used by GetCharacterId: a soul item's character id is its item id modulo this
		/// value, so 4000123 gives 123.
		/// </summary>
		private static int SOUL_ID_RULE = 4000000;

		/// <summary>
		/// Returned by Add and Sub. Compare against the members, because SUCCESS is 999 and not 1.
		/// </summary>
		public enum Valid
		{
			FAILURE		= 0,
			SUCCESS		= 999,
		}

		public enum MakeStatus
		{
			//生成品じゃない
			DISABLE		= 0,
			//生成物だけど、足りない素材がある
			NONE		= 1,
			//生成物だし、全部そろってる
			CRAFTABLE	= 2,
			//自分が持ってる
			HAVE		= 3
		}

		/// <summary>
		/// A plain field bag that Item exposes through read-only properties. Create(Core) wraps the
		/// given instance without copying it, so anything else holding the same Core sees every
		/// change.
		/// </summary>
		public class Core
		{
			public int id = 0;
			public ItemConst.Category category = 0;
			public int sellPrice = 0;
			public int convertTokenAmount = 0;
			public int amount = 0;
			public int grade = 0;
			public int maxAmount = 0;
			public int craftableAmount = 0;
			public int combineCost = 0;
			public int sort = 0;
		}

		private Item.Core core;
		/// <summary>
		/// These three fields are lazy caches for orbCategory, star and orbDetail. Each is filled
		/// on first read and then kept.
		/// </summary>
		private ItemConst.OrbCategory m_OrbCategory;
		private int m_Star;
		private OrbDetail m_OrbDetail;



		public int id { get{ return this.core.id; }}
		public ItemConst.Category category { get { return this.core.category; }}


		public ItemConst.OrbCategory orbCategory
		{
			get
			{
				// NONE doubles as "not yet computed", so an id that ResourceManager judges to be
				// NONE is judged again on every read.
				if (m_OrbCategory == ItemConst.OrbCategory.NONE) {
					m_OrbCategory = ResourceManager.JudgeOrbCategory (id);
				}
				return m_OrbCategory;
			}
		}


		public string itemName
		{
			get
			{
				// Equipment ids pass "equipment" as the second argument and every other id passes
				// "item". The key is name_ plus the id, and description below does the same with
				// detail_.
				if (ResourceManager.JudgeItemCategory (id) == ResourceManager.ITEM_RES_CATEGORY.EQUIP) {
					return I18n.Instance.t ("name_" + this.core.id, "equipment");
				} else {
					return I18n.Instance.t ("name_" + this.core.id, "item");
				}
			}
		}


		public string description
		{
			get
			{
				if (ResourceManager.JudgeItemCategory (id) == ResourceManager.ITEM_RES_CATEGORY.EQUIP) {
					return I18n.Instance.t ("detail_" + this.core.id, "equipment");
				} else {
					return I18n.Instance.t ("detail_" + this.core.id, "item");
				}
			}
		}


		public int sellPrice { get{ return this.core.sellPrice; }}
		public int grade { get{ return this.core.grade; }}

		public int star {
			get {
				// A star of 0 means not yet computed. GradeToStar returns 0 for grades above 18,
				// so those items recompute on every read. The cached value is kept when core.grade
				// changes later.
				if (m_Star == 0) {
					m_Star = GradeToStar (grade);
				}
				return m_Star;
			}
		}

		public int convertTokenAmount { get{ return this.core.convertTokenAmount; }}
		/// <summary>
		/// When makeState is DISABLE the value is only stored. Otherwise UpdateMakeStatus runs only
		/// on a real change, so setting 5 on an amount of 5 skips it.
		/// </summary>
		public int amount { get{ return this.core.amount; } protected set
			{
				if (makeState == MakeStatus.DISABLE)
				{
					core.amount = value;
				}
				else
				{
					int oldAmount = core.amount;
					core.amount = value;

					if (oldAmount != core.amount)
					{
						UpdateMakeStatus();
					}
				}
			}
		}
		public bool isNew { get; protected set; }
		public int combineCost { get{ return this.core.combineCost; }}

		//仕様書でいうところのG/H/X/nullの表示をさせるためのもの

		public MakeStatus makeState { get; private set; }

		/// <summary>
		/// A DISABLE state is first replaced by NONE, and then itemHolder reports the new state
		/// through the delegate, with an empty ignore list when null is passed. HAVE and CRAFTABLE
		/// always refresh the craftable count and propagate to the parents. NONE does so only when
		/// the state changed, so repeated NONE results end the propagation.
		/// </summary>
		public void UpdateMakeStatus(List<int> _ignoreList = null)
		{
			//デフォはdisable
			if (makeState == MakeStatus.DISABLE)
			{
				makeState = MakeStatus.NONE;
			}

			//このアイテム一個を作る上での最小ステートを初期値として渡す
			GameManager.Instance.itemHolder.UpdateMakeStatus(core.id, delegate(MakeStatus _makeState)
			{
				MakeStatus oldMakeState = makeState;
				makeState = _makeState;

				bool isChanged = !(oldMakeState == _makeState);

				switch (makeState)
				{
				case MakeStatus.HAVE:
				case MakeStatus.CRAFTABLE:
					UpdateCraftableCount();
					GameManager.Instance.itemHolder.UpdateParentMakeStatus(id);
					break;
				case MakeStatus.NONE:
					//ステータスが変わったときだけ計算する
					if (isChanged)
					{
						UpdateCraftableCount();
						GameManager.Instance.itemHolder.UpdateParentMakeStatus(id);
					}
					break;

				default:
					break;
				}
			}
			, _ignoreList ?? new List<int>());
		}

		//所持数から作成可能数を動的計算する
		//作る上で使用する素材にステータスを渡したいので、パッケージングしてない
		private void UpdateCraftableCount()
		{
			// The count comes from itemHolder and is not computed here. It is refreshed only from
			// UpdateMakeStatus's callback.
			core.craftableAmount = GameManager.Instance.itemHolder.CalculateCraftAmount(id);
		}

		//所持可能数の上限
		//orb only
		public int maxAmount { get{ return this.core.maxAmount; }}

		//作成可能数
		//orb only
		//UpdateMakeStatusで勝手に計算される
		public int craftableAmount { get {return core.craftableAmount; }}

		public int sort { get{ return this.core.sort; }}

		public OrbDetail orbDetail
		{
			get
			{
				if (m_OrbDetail == null)
				{
					m_OrbDetail = GameManager.Instance.itemHolder.GetOrbDetail(id);
				}
				return m_OrbDetail;
			}
		}

		public ItemHolder.CombineState GetCombineState()
		{
			return GameManager.Instance.itemHolder.GetCombineState(id);
		}



		private Item()
		{
			isNew = false;
		}


		/// <summary>
		/// Amount is written to core directly and bypasses the property setter, so no make-status
		/// update runs here. Sort is not copied from the held item and stays 0.
		/// </summary>
		public static Item Create(int _id, int _amount = 0)
		{
			var instance = new Item();
			instance.core = new Item.Core();
			instance.core.id = _id;
			instance.core.amount = _amount;
			//マスターのデータを参照して、足りない部分の最大補完
			if (GameManager.Instance.itemHolder.Has(_id))
			{
				Item item = GameManager.Instance.itemHolder.Get(_id);
				instance.core.grade = item.grade;
				instance.core.sellPrice = item.sellPrice;
				instance.core.convertTokenAmount = item.convertTokenAmount;
				instance.core.category = item.category;
				instance.core.maxAmount = item.maxAmount;
				instance.core.craftableAmount = item.craftableAmount;
				instance.core.combineCost = item.combineCost;
			}
			return instance;
		}

		/// <summary>
		/// makeState keeps its default, DISABLE, because nothing here sets it.
		/// </summary>
		public static Item Create(Item.Core _core)
		{
			Item item = new Item();
			item.core = _core;
			return item;
		}

		/// <summary>
		/// An addition that would exceed core.maxAmount is rejected and amount is left unchanged.
		/// Example: amount 8, max 10, adding 3 gives 11, so the result is FAILURE. A maxAmount of 0
		/// rejects every positive addition.
		/// </summary>
		public Item.Valid Add(int _addAmount)
		{
			int res = amount + _addAmount;
			if (core.maxAmount < res) {
				return Item.Valid.FAILURE;
			}
			amount = res;
			return Item.Valid.SUCCESS;
		}

		/// <summary>
		/// The amount is left unchanged when the result would fall below 0. Subtracting exactly the
		/// held amount succeeds and leaves 0.
		/// </summary>
		public Item.Valid Sub(int _subAmount)
		{
			int res = amount - _subAmount;
			if (res < 0) {
				return Item.Valid.FAILURE;
			}
			amount = res;
			return Item.Valid.SUCCESS;
		}


		/// <summary>
		/// Grades up to 2 give 1 star, 3 to 8 give 2 and 9 to 18 give 3. Any grade above 18 gives
		/// 0.
		/// </summary>
		private static int GradeToStar(int _grade)
		{
			int star = 0;
			if (_grade <= 2) {
				star = 1;
			} else if (_grade <= 8) {
				star = 2;
			} else if (_grade <= 18) {
				star = 3;
			}
			return star;
		}


		/// <summary>
		/// Only keys present in the payload are applied, and a payload that carries a different
		/// item_id is ignored as a whole. Amount goes through the property setter, so a changed
		/// amount can run UpdateMakeStatus. The other fields are written straight into core.
		/// </summary>
		public void UpdateByServerParameters(Dictionary<string, object> _params)
		{

			//item_idが違うなら、外部から無理やり受け入れない
			if (_params.ContainsKey("item_id") && _params["item_id"].ToInt() != core.id) {
				return;
			}
			if (core == null) {
				core = new Item.Core();
			}
			if (_params.ContainsKey("item_id")) {
				core.id = _params["item_id"].ToInt();
			}
			if (_params.ContainsKey("item_type")) {
				// isNew is raised when the incoming category differs from the current one. This
				// happens only once itemHolder reports it is initialized, so updates that arrive
				// earlier never mark the item new.
				var inCategory = (ItemConst.Category)_params["item_type"].ToInt();
				if (category != inCategory
					&& GameManager.Instance.itemHolder.IsInitialized())
				{
					isNew = true;
				}
				core.category = inCategory;
			}
			if (_params.ContainsKey("sell_price")) {
				core.sellPrice = _params["sell_price"].ToInt();
			}
			if (_params.ContainsKey("grade")) {
				core.grade = _params["grade"].ToInt();
			}
			if (_params.ContainsKey("convert_token_amount")) {
				core.convertTokenAmount = _params["convert_token_amount"].ToInt();
			}
			if (_params.ContainsKey("amount")) {
				amount = _params["amount"].ToInt();
			}
			if (_params.ContainsKey("amount_max")) {
				core.maxAmount = _params["amount_max"].ToInt();
			}
			if (_params.ContainsKey("combine_cost")) {
				core.combineCost = _params["combine_cost"].ToInt();
			}
			if (_params.ContainsKey("sort")) {
				core.sort = _params["sort"].ToInt();
			}

			//リフレクションで対応したいけど、パフォーマンスが劣るらしいので、
			//試行錯誤した結果①の形に落ち着いた
			//①ちんたらフィールドを書き換える(今のやり方)
			//②コンストラクタ使いまわす
			//  ここに入る時点で_coreがnullの可能性低いので、var _item = Create(_core);とかしてやれば、変数のメモリの書き換え完了->はず)
			Item item = Item.Create(core);
			core = item.core;


		}

		public static string GetBaseFramePath()
		{
			return "Additional/Images/icon_item_base";
		}

		/// <summary>
		/// Items that are not souls return 0.
		/// </summary>
		public static int GetCharacterId(Item _item)
		{
			int result = 0;
			if (_item.category == ItemConst.Category.SOUL)
			{
				result = _item.id % SOUL_ID_RULE;
			}
			return result;
		}


		//鍵かどうか
		//銀鍵
		public static bool IsSilverKey(int _id)
		{
			// Both bounds are inclusive, and they are read from the common master data on each
			// call, as the gold and super key checks also are.
			if (GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SILVER_KEY_MIN <= _id
					&& _id <= GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SILVER_KEY_MAX)
			{
				return true;
			}
			return false;
		}

		//金鍵
		public static bool IsGoldKey(int _id)
		{
			if (GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_GOLD_KEY_MIN <= _id
					&& _id <= GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_GOLD_KEY_MAX)
			{
				return true;
			}
			return false;
		}

		public static bool IsSuperKey(int _id)
		{
			if (GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID == _id)
			{
				return true;
			}
			return false;
		}

		public static bool IsKey(int _id)
		{
			if (IsSilverKey(_id) || IsGoldKey(_id) || IsSuperKey(_id))
			{
				return true;
			}
			return false;
		}

		//銀鍵、金鍵に紐づくキャラクターIDを取得する
		public static int GetCharacterIdFromKeyId(int _id)
		{
			// A key's character id is its offset from the start of its range, so silver MIN plus 5
			// gives 5. Silver is checked first. The super key and ids that are not keys return 0.
			if (IsSilverKey(_id))
			{
				return _id - GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SILVER_KEY_MIN;
			}
			else if (IsGoldKey(_id))
			{
				return _id - GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_GOLD_KEY_MIN;
			}
			return 0;
		}

		/// <summary>
		/// Every silver key maps to the silver minimum and every gold key to the gold minimum, so
		/// all keys of one kind share one resource id. The super key and all other ids pass through
		/// unchanged.
		/// </summary>
		public static int ConvertResourceId(int _id)
		{
			if (IsSilverKey(_id))
			{
				return GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SILVER_KEY_MIN;
			}
			else if (IsGoldKey(_id))
			{
				return GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_GOLD_KEY_MIN;
			}
			else
			{
				return _id;
			}
		}
	}
}
