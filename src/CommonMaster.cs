/*
 * Reads the master named "common_master" from JSON into one CommonMasterData, whose fields carry
 * the same names as the JSON keys. Parse copies each key across with AsInt, except the three float
 * fields, which it reads with AsFloat.
 */
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 共通マスター: game-wide limits and ids read by many screens.
	/// </summary>
	public class CommonMaster : MasterBase<CommonMasterData>
	{
		public CommonMaster() : base("common_master") {}

		/// <summary>
		/// Builds a new CommonMasterData on each call, so an instance returned by an earlier call
		/// is not changed by a later one.
		/// </summary>
		protected override CommonMasterData Parse(JSONNode _node)
		{
			CommonMasterData data = new CommonMasterData();
			// Each key string must match both the JSON and the field name exactly; a key
			// misspelled here leaves its field unread from the master.
			data.QUEST_CHANCES_LEFT_MAX = _node["QUEST_CHANCES_LEFT_MAX"].AsInt;
			data.QUEST_RAID_CHANCES_LEFT_DEFAULT = _node["QUEST_RAID_CHANCES_LEFT_DEFAULT"].AsInt;
			data.QUEST_RAID_CHANCES_LEFT_MAX = _node["QUEST_RAID_CHANCES_LEFT_MAX"].AsInt;
			data.LOCKED_QUEST_SUPER_KEY_ID = _node["LOCKED_QUEST_SUPER_KEY_ID"].AsInt;
			data.LOCKED_QUEST_SILVER_KEY_MIN = _node["LOCKED_QUEST_SILVER_KEY_MIN"].AsInt;
			data.LOCKED_QUEST_SILVER_KEY_MAX = _node["LOCKED_QUEST_SILVER_KEY_MAX"].AsInt;
			data.LOCKED_QUEST_GOLD_KEY_MIN = _node["LOCKED_QUEST_GOLD_KEY_MIN"].AsInt;
			data.LOCKED_QUEST_GOLD_KEY_MAX = _node["LOCKED_QUEST_GOLD_KEY_MAX"].AsInt;
			data.MANA_LIMIT = _node["MANA_LIMIT"].AsInt;
			data.GEM_LIMIT = _node["GEM_LIMIT"].AsInt;
			data.STAMINA_LIMIT = _node["STAMINA_LIMIT"].AsInt;
			data.GUILD_JOIN_REQUEST_MAX = _node["GUILD_JOIN_REQUEST_MAX"].AsInt;
			data.GEM_SHOP_BUY_STATE_OK = _node["GEM_SHOP_BUY_STATE_OK"].AsInt;
			data.GEM_SHOP_BUY_STATE_LIMIT_LEVEL = _node["GEM_SHOP_BUY_STATE_LIMIT_LEVEL"].AsInt;
			// The three float fields use AsFloat so a fractional value in the master keeps its
			// fraction; an int read would not keep it.
			data.LIMIT_MAX_SEC = _node["LIMIT_MAX_SEC"].AsFloat;
			data.TUTORIAL_QUEST_ID = _node["TUTORIAL_QUEST_ID"].AsInt;
			data.TUTORIAL_ADD_SKILL_POINT = _node["TUTORIAL_ADD_SKILL_POINT"].AsFloat;
			data.TUTORIAL_ADD_BURST_POINT = _node["TUTORIAL_ADD_BURST_POINT"].AsFloat;
			return data;
		}
	}

	public class CommonMasterData
	{
		public int QUEST_CHANCES_LEFT_MAX;				// クエスト挑戦可能回数
		public int QUEST_RAID_CHANCES_LEFT_DEFAULT;		// 周回の初期回数
		public int QUEST_RAID_CHANCES_LEFT_MAX;			// 周回の上限回数
		public int LOCKED_QUEST_SUPER_KEY_ID;			// 鍵付きクエストの万能鍵アイテムID
		public int LOCKED_QUEST_SILVER_KEY_MIN;			// 銀の鍵アイテムIDの範囲
		public int LOCKED_QUEST_SILVER_KEY_MAX;
		public int LOCKED_QUEST_GOLD_KEY_MIN;			// 金の鍵アイテムIDの範囲
		public int LOCKED_QUEST_GOLD_KEY_MAX;
		public int MANA_LIMIT;							// 所持上限
		public int GEM_LIMIT;
		public int STAMINA_LIMIT;
		public int GUILD_JOIN_REQUEST_MAX;				// ギルド加入申請の上限数
		public int GEM_SHOP_BUY_STATE_OK;				// 課金商品の購入状態
		public int GEM_SHOP_BUY_STATE_LIMIT_LEVEL;
		public float LIMIT_MAX_SEC;						// ウルトラバーストのチャージ時間
		public int TUTORIAL_QUEST_ID;
		public float TUTORIAL_ADD_SKILL_POINT;			// チュートリアル戦闘で加算するゲージ
		public float TUTORIAL_ADD_BURST_POINT;
	}
}
