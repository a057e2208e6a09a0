/*
 * Builds one gacha category from a JSON node: display settings, appeal entries, display contents,
 * character and equipment lookups by id, and a dictionary of gachas that each pair a GachaMaster
 * with a GachaCounter. Create builds a new instance, and CheckData can test for the required keys
 * beforehand. UpdateByParameters refreshes the same instance in place: it clears and refills the
 * lists and merges the gacha dictionary through ExpandGachaNode. Countdowns are stored as absolute
 * UTC instants, taken from the server's remaining seconds when the node is parsed, so remainTime
 * and nextFreeRemainTime shrink as the clock advances. Gacha combines master and counter data into
 * the free-roll checks that GachaMenu reads.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Runtime.Serialization;

namespace Saga
{
	/// <summary>
	/// Gacha category model.
	/// </summary>
	public class GachaModel
	{
        /// <summary>
        /// ガチャを変更できる臨界地点.
        /// </summary>
        private DateTime closeDateTime;

        /// アピール文言一つ分の情報
        public struct Appeal
        {
            public readonly int id;
            public readonly int type;

            public Appeal(int _id, int _type)
            {
                this.id = _id;
                this.type = _type;
            }
        }

        public struct DisplayContent
        {
            public readonly int contentId;
            public readonly int contentType;
            public readonly int iconType;
            public readonly bool isNew;
            public readonly bool isRateUp;
            public readonly bool isLimitedTime;

            public DisplayContent(JSONNode _node)
            {
                this.contentId = _node["id"].AsInt;
                this.contentType = _node["type"].AsInt;
                this.iconType = _node["icon_type"].AsInt;
                // Each flag is true when the numeric value is nonzero, e.g. is_new 1 sets isNew
                // and is_new 0 clears it.
                this.isNew = (0 != _node["is_new"].AsInt);
                this.isRateUp = (0 != _node["is_rate_up"].AsInt);
                this.isLimitedTime = (0 != _node["is_limited_time"].AsInt);
            }

            /// <summary>
            /// Determines whether this instance is add icon.
            /// </summary>
            /// <returns><c>true</c> if this instance is add icon; otherwise, <c>false</c>.</returns>
            public bool IsAddIcon()
            {
                // True if any one of the three flags is set, e.g. isRateUp alone gives true.
                return (this.isNew || this.isRateUp || this.isLimitedTime);
            }
        }

        #region properties

        /// <summary>
        /// gacha category id.
        /// </summary>
        /// <value>The category identifier.</value>
        public int categoryId { get; protected set; }

        /// <summary>
        /// ボタンの画像.
        /// </summary>
        /// <value>The name of the button image.</value>
        public string buttonImageName { get; protected set; }

        /// <summary>
        /// バナーに表示するimage.
        /// </summary>
        /// <value>The name of the banner object.</value>
        public string bannerObjectName { get; protected set; }

        /// <summary>
        /// 吹き出しのタイプ.
        /// </summary>
        public int balloonType { get; protected set; }

        /// <summary>
        /// 表示順.
        /// </summary>
        /// <value>The sort.</value>
        public int sort { get; protected set; }

        /// <summary>
        /// 次のガチャが変わるまでの時間.
        /// </summary>
		public int remainTime
		{
			get
			{
                // Subtracts now from the stored close instant and truncates the result to int,
                // e.g. remain_time 90 parsed 30.4 seconds ago gives 59, and the value turns
                // negative once the instant has passed.
                return (int)(this.closeDateTime - TimeUtil.UtcNow).TotalSeconds;
			}
		}

        /// <value><c>true</c> if full time flag; otherwise, <c>false</c>.</value>
        public bool fullTimeFlag { get; protected set; }

        /// <summary>
        /// ガチャ選択のレイアウト番号.
        /// </summary>
        /// <value>The layout number.</value>
        public int layoutNumber { get; protected set; }

        /// <summary>
        /// アピール文言.
        /// </summary>
        /// <value>The appeals.</value>
        public readonly List<Appeal> appeals = new List<Appeal>();
        /// <summary>
        /// Gets the display content.
        /// </summary>
        /// <value>The display content.</value>
        public readonly List<DisplayContent> displayContents = new List<DisplayContent>();

        /// <summary>
        /// charactersMaster.
        /// </summary>
        /// <value>The characters.</value>
        public readonly Dictionary<int, JSONNode> charactersMaster = new Dictionary<int, JSONNode>();
        /// <summary>
        /// equipmentsMaster.
        /// </summary>
        /// <value>The equipments.</value>
        public readonly Dictionary<int, JSONNode> equipmentsMaster = new Dictionary<int, JSONNode>();

        /// <summary>
        /// gacha json.
        /// </summary>
        /// <value>The gacha ids.</value>
        public readonly Dictionary<int, Gacha> gachas = new Dictionary<int, Gacha>();
        #endregion

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private GachaModel(JSONNode _node)
        {
            this.categoryId = _node["gacha_category_id"].AsInt;
            this.sort = _node["sort"].AsInt;
            this.buttonImageName = _node["button"];
            this.layoutNumber = _node["layout_no"].AsInt;
            this.bannerObjectName = _node["banner"];
            this.balloonType = _node["balloon_type"].AsInt;

            // With remain_time, the close instant becomes now plus that many seconds; without it,
            // only fullTimeFlag is set and closeDateTime keeps its default value.
            if (_node.ContainsKey("remain_time"))
            {
    		    this.closeDateTime = TimeUtil.UtcNow.AddSeconds(_node["remain_time"].AsDouble);
                this.fullTimeFlag = false;
            }
            else
            {
                this.fullTimeFlag = true;
            }
            foreach (JSONNode appealNode in _node["appeals"].Childs)
            {
                int id = appealNode["appeal_id"].AsInt;
                int type = appealNode["appeal_type"].AsInt;
                // Drops entries where either id or type is 0, e.g. appeal_id 5 with appeal_type 0
                // is not added.
                if (id == 0 || type == 0)
                {
                    continue;
                }
                this.appeals.Add(new Appeal(id, type));
            }

            foreach (JSONNode contentNode in _node["display_contents"].Childs)
            {
                this.displayContents.Add(new DisplayContent(contentNode));
            }

            foreach (JSONNode charactersMasterNode in _node["characters_master"].Childs)
            {
                // Dictionary.Add throws on a repeated key, so two entries with the same
                // character_id (or equipment_id below) make construction fail.
                this.charactersMaster.Add(charactersMasterNode["character_id"].AsInt, charactersMasterNode);
            }
            foreach (JSONNode equipmentsMasterNode in _node["equipments_master"].Childs)
            {
                this.equipmentsMaster.Add(equipmentsMasterNode["equipment_id"].AsInt, equipmentsMasterNode);
            }

            // The gachas dictionary is still empty here, so every key takes the add branch of
            // ExpandGachaNode, and no callback is passed.
            this.ExpandGachaNode(_node["gacha"]);
        }

        public static GachaModel Create(JSONNode _node)
        {
            return new GachaModel(_node);
        }

        /// <summary>
        /// CheckData
        /// </summary>
        /// <param name="_node"></param>
        public static bool CheckData(JSONNode _node)
        {
			// Requires only these seven keys; appeals, display_contents, the master lists and
			// remain_time may be absent.
			if (	_node.ContainsKey("gacha_category_id")
				&&	_node.ContainsKey("sort")
				&&	_node.ContainsKey("button")
				&&	_node.ContainsKey("layout_no")
				&&	_node.ContainsKey("banner")
				&&	_node.ContainsKey("balloon_type")
				&&	_node.ContainsKey("gacha")) {
				return true;
			}
            return false;
        }

        /// <summary>
        /// ガチャに使用しているアイテム
        /// </summary>
        /// <returns>The content identifier.</returns>
        public ConsumeItem GetConsumeItem()
        {
            // Starts at 0 and 0, so an empty gachas dictionary returns a zero item.
            ConsumeItem item = new ConsumeItem{
                           contentType = 0,
                           contentId = 0
                    };

            // Each pass overwrites both fields, so the result comes from whichever gacha is
            // enumerated last, not from all of them.
            foreach (KeyValuePair<int, Gacha> gachaItem in this.gachas)
            {
                item.contentId = gachaItem.Value.master.contentId;
                item.contentType = gachaItem.Value.master.contentType;
            }
            return item;
        }

        public class ConsumeItem
        {
            public int contentType; //!< ガチャに必要なコンテンツタイプ
            public int contentId; //!< ガチャに必要なコンテンツID
        }

        #region パラメータ変更時更新

        /// <summary>
        /// Updates the by parameters.
        /// </summary>
        /// <param name="_node">_node.</param>
        /// <param name="_callBack">(int)ガチャのID,(int)ボタンのID.</param>
        public void UpdateByParameters(JSONNode _node, Action<int, int> _callBack = null)
        {
            // categoryId is not reassigned, so the category identity stays as set at creation.
            this.sort = _node["sort"].AsInt;
            this.buttonImageName = _node["button"];
            this.layoutNumber = _node["layout_no"].AsInt;
            this.bannerObjectName = _node["banner"];
            this.balloonType = _node["balloon_type"].AsInt;

            // Without remain_time, fullTimeFlag is set but closeDateTime keeps its previous value.
            if (_node.ContainsKey("remain_time"))
			{
			    this.closeDateTime = TimeUtil.UtcNow.AddSeconds(_node["remain_time"].AsDouble);
                this.fullTimeFlag = false;
            }
            else
            {
                this.fullTimeFlag = true;
            }
            // Clearing before refilling makes each list reflect only the new node; a repeated id
            // in the master lists still throws from Add.
            this.appeals.Clear();
            foreach (JSONNode appealNode in _node["appeals"].Childs)
            {
                int id = appealNode["appeal_id"].AsInt;
                int type = appealNode["appeal_type"].AsInt;
                if (id == 0 || type == 0)
                {
                    continue;
                }
                this.appeals.Add(new Appeal(id, type));
            }

            this.displayContents.Clear();
            foreach (JSONNode contentNode in _node["display_contents"].Childs)
            {
                this.displayContents.Add(new DisplayContent(contentNode));
            }

            this.charactersMaster.Clear();
            foreach (JSONNode charactersMasterNode in _node["characters_master"].Childs)
            {
                this.charactersMaster.Add(charactersMasterNode["character_id"].AsInt, charactersMasterNode);
            }

            this.equipmentsMaster.Clear();
            foreach (JSONNode equipmentsMasterNode in _node["equipments_master"].Childs)
            {
                this.equipmentsMaster.Add(equipmentsMasterNode["equipment_id"].AsInt, equipmentsMasterNode);
            }

            this.ExpandGachaNode(_node["gacha"], _callBack);
        }

        /// <summary>
        /// Merges a JSON object, keyed by numeric strings, into gachas. A key whose stored gacha_id
        /// differs is rebuilt and reported through the callback. A key with the same gacha_id is
        /// refreshed in place, and a new key is added without a callback. Keys that are missing
        /// from the node stay in the dictionary.
        /// </summary>
        private void ExpandGachaNode(JSONNode _gachaNode, Action<int, int> _callBack = null)
        {
            JSONClass _gachaClass = _gachaNode.AsObject;
            foreach (string gachaItem in _gachaClass.GetKeys())
            {
                int key = gachaItem.ToInt();
                // Example: key 3 holds gacha_id 10 and the node carries gacha_id 12, so the entry
                // is replaced and the callback gets (3, 12).
                if (this.gachas.ContainsKey(key) && this.gachas[key].master.gachaId != _gachaClass[gachaItem]["gacha_master"]["gacha_id"].AsInt)
                {
                    this.gachas.Remove(key);
                    // The Gacha constructor throws InvalidGachaParameterException when button_id
                    // is 0, and that exception escapes this method and its caller.
                    gachas.Add(key, new Gacha(
                        new GachaMaster(_gachaClass[gachaItem]["gacha_master"]),
                        new GachaCounter(_gachaClass[gachaItem]["gacha_count"])
                    ));
                    if (_callBack != null)
                    {
                        _callBack(key, gachas[key].gachaId);
                    }
                }

                // Also runs right after a replacement, which only re-reads content_amount and the
                // counter into the new objects.
                if (this.gachas.ContainsKey(key))
                {
                    // The master refresh updates only contentAmount, so while gacha_id stays the
                    // same, other master fields such as freeCount keep their first parsed values.
                    this.gachas[key].master.UpdateByParameter(_gachaClass[gachaItem]["gacha_master"]);
                    this.gachas[key].counter.UpdateByParameter(_gachaClass[gachaItem]["gacha_count"]);
                }
                else
                {
                    this.gachas.Add(key, new Gacha(
                        new GachaMaster(_gachaClass[gachaItem]["gacha_master"]),
                        new GachaCounter(_gachaClass[gachaItem]["gacha_count"])
                    ));
                }
            }
        }
        #endregion

        /// <summary>
        ///ガチャの詳細データ.
        /// </summary>
        public class GachaMaster
        {
            public readonly int buttonId;
            public readonly int contentType;
            public readonly int contentId;
            public readonly int rollingCount; //!< 定額ガチャ回数
            public readonly DateTime startAt; //!< ガチャ開始日時
            public readonly DateTime endAt; //!< ガチャ終了日時
            public readonly int freeResetInterval; //!< 1日に何回無料ガチャが引けるかなどの回数制限リセット周期
            public readonly int freeCooldownInterval; //!< 無料ガチャのリロード周期
            public readonly int freeCount; //!< 無料ガチャを引ける回数

#region properties
            /// <summary>
            /// Gets the id of the gacha.
            /// </summary>
            /// <value>The gacha identifier.</value>
            public int gachaId { get; protected set; }

            public int contentAmount { get; protected set; } //!< ガチャで引けるアイテム数
#endregion

            /// <summary>
            /// The readonly fields are fixed here; only contentAmount can change later.
            /// </summary>
            public GachaMaster(JSONNode _masterNode)
            {
                this.buttonId = _masterNode["button_id"].AsInt;
                this.gachaId = _masterNode["gacha_id"].AsInt;
                this.contentType = _masterNode["content_type"].AsInt;
                this.contentId = _masterNode["content_id"].AsInt;
                this.rollingCount = _masterNode["rolling_count"].AsInt;
                DateTime startDate;
                // Parsed with DateTime.TryParse using the current culture. A missing or
                // unparseable start_at becomes MinValue, and a missing or unparseable end_at
                // becomes MaxValue, which leaves the range open on that side.
                if (DateTime.TryParse((string)_masterNode["start_at"], out startDate))
                {
                    this.startAt = startDate;
                }
                else
                {
                    this.startAt = DateTime.MinValue;
                }
                DateTime endDate;
                if (DateTime.TryParse((string)_masterNode["end_at"], out endDate))
                {
                    this.endAt = endDate;
                }
                else
                {
                    this.endAt = DateTime.MaxValue;
                }
                this.freeResetInterval = _masterNode["free_reset_interval"].AsInt;
                this.freeCooldownInterval = _masterNode["free_cooldown_interval"].AsInt;
                this.freeCount = _masterNode["free_count"].AsInt;
                // Sets contentAmount through the same method that ExpandGachaNode uses for later
                // refreshes.
                this.UpdateByParameter(_masterNode);
            }

            public void UpdateByParameter(JSONNode _masterNode)
            {
                this.contentAmount = _masterNode["content_amount"].AsInt;
            }
        }

        /// <summary>
        /// ガチャの回数に関する情報.
        /// </summary>
        public class GachaCounter
        {
		    /// <summary>
		    /// Absolute UTC instant of the next free roll, computed when the node is parsed.
		    /// </summary>
		    private DateTime nextFreeTime;

#region properties
            public GachaCounter() { }
            public GachaCounter(JSONNode _counterNode)
                :this()
            {
                this.UpdateByParameter(_counterNode);
            }

            /// <summary>
            /// プレイヤーが排出ガチャを引いた回数
            /// </summary>
            /// <value>The count.</value>
            public int count { get; private set; }

            /// <summary>
            /// 定額ガチャにおいて,引ける上限回数を引いているか
            /// </summary>
            /// <value>The total count.</value>
            public int totalCount { get; private set; }

            /// <summary>
            /// [補完プロパティ]ガチャにおいて,無料で引いた回数
            /// </summary>
            /// <value>The free count.</value>
            public int freeCount
            { 
                // Returns the same value as count.
                get
                { 
                    return this.count;
                }
            }

            /// <summary>
            /// ガチャにおいて,次引けるまでの残り時間
            /// </summary>
            /// <value>The free remain time.</value>
            public int nextFreeRemainTime
            {
                get
                {
                    // Positive while the free roll is still cooling down; zero or negative once it
                    // is available.
                    return (int)(this.nextFreeTime - TimeUtil.UtcNow).TotalSeconds;
                }
            }
#endregion

            public void UpdateByParameter(JSONNode _counterNode)
            {
                this.count = _counterNode["count"].AsInt;
                this.totalCount = _counterNode["total_count"].AsInt;
                // Example: next_free_remain_time 300 sets the instant to now plus 300 s; 0 makes
                // the free roll available immediately.
                this.nextFreeTime = TimeUtil.UtcNow.AddSeconds(_counterNode["next_free_remain_time"].AsDouble);
            }
        }

        /// <summary>
        /// 1ガチャのデータ.
        /// </summary>
		public class Gacha
		{
            // ローカル
            public GachaMaster master { get; private set; }
		    public GachaCounter counter { get; private set; }

#region Properties
            /// <summary>
            /// ガチャボタンID
            /// </summary>
            /// <value>The button identifier.</value>
            public int buttonId { get { return this.master.buttonId; } }
            /// <summary>
            /// ガチャID
            /// </summary>
            /// <value>The gacha identifier.</value>
            public int gachaId { get { return this.master.gachaId; } }
#endregion

            public Gacha(GachaMaster _master, GachaCounter _counter)
			{
				// A zero buttonId aborts construction, so no Gacha exists without a button id.
				if (_master.buttonId == 0) {
                    throw new InvalidGachaParameterException("don't accept missing buttonId.");
				}
                this.master = _master;
                this.counter = _counter;
            }

            /// <summary>
            /// 無料ガチャか.
            /// </summary>
            /// <returns><c>true</c>, if free was ised, <c>false</c> otherwise.</returns>
            public bool IsFree()
            {
                // A gacha counts as free whenever the master's freeCount is nonzero.
                return (this.master.freeCount != 0);
            }

            /// <summary>
            /// 無料ガチャ回数の上限が有効か
            /// </summary>
            /// <returns><c>true</c> if this instance is limited free count; otherwise, <c>false</c>.</returns>
            public bool IsLimitedFreeCount()
            {
                // Capped once the counter's count reaches the master's limit, e.g. limit 3 with
                // count 3 gives true and count 2 gives false.
                return (this.IsFree() && this.master.freeCount <= this.counter.freeCount);
            }

            /// <summary>
            /// Determines whether this instance is rollable free.
            /// </summary>
            /// <returns><c>true</c> if this instance is rollable free; otherwise, <c>false</c>.</returns>
            public bool IsRollableFree()
            {
                // Example: limit 3, count 1 and nextFreeRemainTime -5 give true; count 3 or
                // nextFreeRemainTime 120 gives false.
                return (this.IsFree() && !this.IsLimitedFreeCount() && this.counter.nextFreeRemainTime <= 0);
            }

            /// <summary>
            /// 無料ガチャが待機中か
            /// </summary>
            /// <returns><c>true</c> if this instance is rollable free; otherwise, <c>false</c>.</returns>
            public bool IsWaitFree()
            {
                // Does not check the cap, so a capped gacha can also report waiting while its
                // cooldown runs.
                return ( this.IsFree() && 0 < this.counter.nextFreeRemainTime );
            }
        }

        [Serializable]
        public class InvalidGachaParameterException : System.Exception
        {
            public InvalidGachaParameterException() {}
            public InvalidGachaParameterException(string message) : base(message) { }
            public InvalidGachaParameterException(string message, System.Exception inner) : base(message, inner) { }
            protected InvalidGachaParameterException(
                SerializationInfo info,
                StreamingContext context) { }
        }
	}
}
