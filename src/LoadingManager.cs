/*
 * Runs a single persistent loading screen that fades a mask over the game, shows a spinner and
 * download progress, and fills the wait with "reading material" panels of character, tips or event
 * type chosen by weighted lottery from time-windowed master tables. FadeOut and its variants reset
 * the UI, then FadeOutCoroutine loads the masters from tab-separated text resources or from a
 * server dictionary pooled by SetServerMaster, draws a type and items, and fades the mask in; its
 * end callback creates the first panel and fades the panel group in. FadeIn runs the reverse fade
 * and its callback destroys the panels. Every fade reads the shared from, to, time and
 * fadeEndCallback fields, so they must be set before StartSequence and only one fade runs at a
 * time. Update polls the resource manager each frame to drive the progress bar, the small download
 * indicator, the animated "loading" dots and the skip button.
 */
namespace Saga
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using Frog.AssetBundles;
	using Saga.Characters;
	using Saga.Tips;
	using Saga.Tutorials;
	using SLua;

	/// <summary>
	/// Loading の読み込みを行う
	/// </summary>
	[CustomLuaClass]
	public class LoadingManager : MonoBehaviour
	{
		/// <summary>
		/// Parent of the panels created by SetNewPanel; ReleaseReadingMaterials destroys all of its
		/// children.
		/// </summary>
		[SerializeField]
		private Transform transformSlider;

		/// <summary>
		/// Its children are destroyed with the panels in ReleaseReadingMaterials; nothing in this
		/// class adds children to it.
		/// </summary>
		[SerializeField]
		private Transform transformSliderCharacterImage;

		/// <summary>
		/// Instantiated by SetNewPanel when the drawn type is character, or when the type is not
		/// one of the three known ids.
		/// </summary>
		[SerializeField]
		private GameObject prefabCharacter;

		[SerializeField]
		private GameObject prefabTips;

		[SerializeField]
		private GameObject prefabEvent;

		/// <summary>
		/// The two arrows and the two buttons below are shown only in multi-panel mode, which
		/// _FadeOut enables together with the full download view.
		/// </summary>
		[SerializeField]
		private GameObject arrowLeft;

		[SerializeField]
		private GameObject arrowRight;

		[SerializeField]
		private GameObject buttonLeft;

		[SerializeField]
		private GameObject buttonRight;

		/// <summary>
		/// Turned on by _FadeOut and _HideLoading and turned off by ShowLoading and by the FadeIn
		/// callback.
		/// </summary>
		[SerializeField]
		private GameObject goReadingMaterial;

		/// <summary>
		/// While the full download view is on, Update shows this only during an asset-bundle update
		/// or while the progress is overridden.
		/// </summary>
		[SerializeField]
		private GameObject goProgressBar;

		[SerializeField]
		private Text textStatus;

		[SerializeField]
		private GameObject loadingStatus;

		/// <summary>
		/// Receives text such as "25% (30/120)" from SetDownloadingProgress.
		/// </summary>
		[SerializeField]
		private Text textDownloading;

		/// <summary>
		/// Its width is set to progressWidth times the fraction done.
		/// </summary>
		[SerializeField]
		private RectTransform rectProgress;

		[SerializeField]
		private GameObject loadingSmall;

		/// <summary>
		/// Shown by Update only in frames where a web request reports progress; otherwise "loading"
		/// is shown in its place.
		/// </summary>
		[SerializeField]
		private GameObject dataDownload;

		/// <summary>
		/// Scaled on x by the request progress, from 0 to 1.
		/// </summary>
		[SerializeField]
		private RectTransform dataDownloadProgress;

		[SerializeField]
		private GameObject loading;

		/// <summary>
		/// Update sets this every frame, so showing or hiding it elsewhere lasts only until the
		/// next frame.
		/// </summary>
		[SerializeField]
		private GameObject skipButton;

		private StyledText loadingText;
		/// <summary>
		/// Base "now loading" text; Update appends zero to three dots to it.
		/// </summary>
		private string i18nLoadingText;

		/// <summary>
		/// Name of the i18n resource that holds every loading-screen string.
		/// </summary>
		private const string TEXT_FILE_START = "start";
		/// <summary>
		/// One row per line with tab-separated columns start, end, character weight, tips weight
		/// and event weight; an empty start or end leaves that side of the window open.
		/// </summary>
		public const string WEIGHT_FILE_BASE      = "Localized/global/Masters/loading_weight";
		/// <summary>
		/// The three item files use columns ID, start and end, except the tips file, which has an
		/// extra column after ID.
		/// </summary>
		public const string WEIGHT_FILE_CHARACTER = "Localized/global/Masters/loading_character";
		public const string WEIGHT_FILE_TIPS      = "Localized/global/Masters/loading_tips";
		public const string WEIGHT_FILE_EVENT     = "Localized/global/Masters/loading_event";

		/// <summary>
		/// Starts true so Update drives the small indicator even before the first fade-out.
		/// </summary>
		private bool isShowSmallDownloading = true;
		/// <summary>
		/// True from the start of a fade until FinishFading; while true, ChangePage ignores paging.
		/// </summary>
		public bool isFadeing { get; private set; }

		/// <summary>
		/// Holds only the sequence started by StartSequence; panel slides are tracked separately in
		/// panelCoroutines.
		/// </summary>
		private System.Collections.IEnumerator currentCoroutine;
		/// <summary>
		/// Alpha start, alpha end and duration read by FadeCoroutine; each fade entry point sets
		/// them just before StartSequence.
		/// </summary>
		private float from;
		private float to;
		private float time;
		/// <summary>
		/// Run once when the current fade ends or when StopSequence cancels it, then cleared.
		/// </summary>
		private System.Action fadeEndCallback;

		private GameObject loadingAnimation;
		private float passageTime;
		/// <summary>
		/// Seconds since the last reported web progress or the last StartSequence; after one idle
		/// second Update animates the dots.
		/// </summary>
		private float loadingNoActionTime;

		private CanvasGroup cgReadingMaterial;
		private CanvasGroup cgFadeMask;
		/// <summary>
		/// When true, the caller drives the progress bar through SetDownloadingProgress and Update
		/// stops writing it.
		/// </summary>
		private bool isProgressOverride;
		private static LoadingManager instance = null;
		public bool isFirstSkip;

		/// <summary>
		/// Every loaded candidate item of all three types; LotDispItemsWithType filters it by type
		/// and by the current time.
		/// </summary>
		private List<DisplayItem> dispItemLotTable = new List<DisplayItem>();
		/// <summary>
		/// Rows of type weights; LotType uses the first row whose time window is active.
		/// </summary>
		private List<WeightMaster> typeWeightTable = new List<WeightMaster>();
		/// <summary>
		/// Items drawn for the current loading screen, in display order; a slider position indexes
		/// this list.
		/// </summary>
		private List<DisplayItem> dispItems = new List<DisplayItem>();
		/// <summary>
		/// The running slide coroutine for each slider position, so a new slide can stop the old
		/// one.
		/// </summary>
		private Dictionary<int, IEnumerator> panelCoroutines = new Dictionary<int, IEnumerator>();

		/// <summary>
		/// Panels already created, keyed by slider position, one dictionary per type; _FadeOut
		/// replaces all three with empty ones.
		/// </summary>
		private Dictionary<int, UILoadingPanelCharacter> panelCharacters = new Dictionary<int, UILoadingPanelCharacter>();
		private Dictionary<int, UILoadingPanelEvent> panelEvents = new Dictionary<int, UILoadingPanelEvent>();
		private Dictionary<int, UILoadingPanelTips> panelTips = new Dictionary<int, UILoadingPanelTips>();

		// TSVファイルの分割番号.
		enum WeightEachHashFormat
		{
			ID,
			START_TIME,
			END_TIME
		};
		/// <summary>
		/// Tips rows carry an extra column after ID, which moves start and end one column to the
		/// right.
		/// </summary>
		enum WeightEachHashFormatForTips
		{
			ID,
			IS_IMAGE,
			START_TIME,
			END_TIME
		};
		/// <summary>
		/// LoadWeight reads the columns by literal index in this same order: 0 start, 1 end, 2
		/// character, 3 tips, 4 event.
		/// </summary>
		enum WeightTypeHashFormat
		{
			START_TIME,
			END_TIME,
			CHARACTER,
			TIPS,
			EVENT
		};
		private const char SEPARATOR = '\t';

		/// <summary>
		/// Set by _FadeOut and cleared by the FadeIn callback; while set, further fade-outs,
		/// ShowLoading and non-forced HideLoading do nothing.
		/// </summary>
		private bool isFadeOut;
		/// <summary>
		/// Always equal to isShowDownloading after _FadeOut; it allows several drawn items and
		/// paging between them.
		/// </summary>
		private bool isMultiReadingMaterial;
		/// <summary>
		/// Set once the first panel has been created; ChangePage waits for it.
		/// </summary>
		private bool isInitializeLoading;
		private bool isShowDownloading;
		private bool isShowOnlyCharacter;
		private bool isOverriddenMasters;
		private bool isLoadedBundleMasters;
		/// <summary>
		/// Full width of the progress bar, taken once in Initialize as the parent width minus
		/// DIFF_WIDTH_BETWEEN_PARENT.
		/// </summary>
		private float progressWidth;
		private const int DIFF_WIDTH_BETWEEN_PARENT = 20;
		/// <summary>
		/// The drawn type; LotDispItemsWithType switches it to tips when the drawn type has no
		/// active items.
		/// </summary>
		private int readingMaterialType;
		private int sliderPosition;
		private bool isPoolingServerMaster;
		private List<WeightMaster> poolServerWeightMasters = new List<WeightMaster>();
		private List<DisplayItem> poolServerDisplayItemMasters = new List<DisplayItem>();

		/// <summary>
		/// These ids are the Weight.id values LotType can return and the typeId values that items
		/// are filtered by.
		/// </summary>
		private const int WEIGHT_TYPE_CHARACTER = 1;
		private const int WEIGHT_TYPE_TIPS      = 2;
		private const int WEIGHT_TYPE_EVENT     = 3;

		// ページ数
		private const int PAGE_MAX		= 99;
		private const int OFFSET_CHARACTER_IMAGE_COROUTINE = 10;    // 画像が隠れているので

		/// <summary>
		/// One row of relative chances for the three panel types, valid inside its time window. The
		/// weights list is always in the order character, event, tips, which ToString indexes and
		/// which the lottery walks.
		/// </summary>
		class WeightMaster : LoadingMasterBase
		{
			public System.Collections.Generic.List<Weight> weights = new System.Collections.Generic.List<Weight>();
			public int id { get; private set; }
			/// <summary>
			/// Recomputed on every read; for example, weights 5, 3 and 2 give 10.
			/// </summary>
			public int sumWeight
			{
				get
				{
					int sum = 0;
					foreach (var w in weights)
					{
						sum += w.weight;
					}
					return sum;
				}
			}

			/// <summary>
			/// The parameters come in the order character, event, tips, which differs from the file
			/// column order, so callers must map the columns themselves.
			/// </summary>
			public WeightMaster(int _id, int charaW, int eventW, int tipsW, System.DateTime _start, System.DateTime _end) 
			: base(_start, _end)
			{
				this.id = _id;
				this.weights.Add(new Weight(WEIGHT_TYPE_CHARACTER, charaW));
				this.weights.Add(new Weight(WEIGHT_TYPE_EVENT, eventW));
				this.weights.Add(new Weight(WEIGHT_TYPE_TIPS, tipsW));
			}

			public override string ToString()
			{
				return "[WeightMaster: id=" + this.id + ", characterWeight=" + this.weights[0].weight + ", eventWeight=" + this.weights[1].weight + ", tipsWeight=" + this.weights[2].weight + ", sumWeight=" + this.sumWeight + "]" + base.ToString();
			}

			/// <summary>
			/// Missing keys fall back to weight 1, id 0 and an open time window, and a null
			/// start_at or end_at counts as missing. A date string that cannot be parsed makes
			/// DateTime.Parse throw.
			/// </summary>
			public static WeightMaster CreateFromDictionary(Dictionary<string, object> dictionary)
			{
				var start = System.DateTime.MinValue;
				var end = System.DateTime.MaxValue;

				int characterWeight	= 1;
				int eventWeight		= 1;
				int tipsWeight		= 1;

				int id 		= 0;

				if (dictionary.ContainsKey("start_at") && dictionary["start_at"] != null)
				{
					start = System.DateTime.Parse(dictionary["start_at"].ToString());
				}

				if (dictionary.ContainsKey("end_at") && dictionary["end_at"] != null)
				{
					end = System.DateTime.Parse(dictionary["end_at"].ToString());
				}

				if (dictionary.ContainsKey("id"))
				{
					id = System.Convert.ToInt32(dictionary["id"]);
				}

				if (dictionary.ContainsKey("tips_weight"))
				{
					tipsWeight = System.Convert.ToInt32(dictionary["tips_weight"]);
				}

				if (dictionary.ContainsKey("character_weight"))
				{
					characterWeight = System.Convert.ToInt32(dictionary["character_weight"]);
				}

				if (dictionary.ContainsKey("event_weight"))
				{
					eventWeight = System.Convert.ToInt32(dictionary["event_weight"]);
				}

				return new WeightMaster( id, characterWeight, eventWeight, tipsWeight, start, end );
			}
		};

		/// <summary>
		/// One candidate panel: its type id and the resource id passed to the panel's
		/// InitializeWithId.
		/// </summary>
		class DisplayItem : LoadingMasterBase
		{
			public int typeId { get; private set; }
			public int resourceId { get; private set; }
			public DisplayItem(int _typeId, int _resourceId, System.DateTime _start, System.DateTime _end) :base (_start, _end)
			{
				this.typeId = _typeId;
				this.resourceId = _resourceId;
			}

			/// <summary>
			/// Without a "type" key the type stays 0, which matches none of the three type ids, so
			/// the item is never drawn.
			/// </summary>
			public static DisplayItem CreateFromDictionary(Dictionary<string, object> dictionary)
			{
				var start 	= System.DateTime.MinValue;
				var end 	= System.DateTime.MaxValue;

				int resourceId = 0;
				int typeId = 0;

				if (dictionary.ContainsKey("start_at") && dictionary["start_at"] != null)
				{
					start = System.DateTime.Parse(dictionary["start_at"].ToString());
				}

				if (dictionary.ContainsKey("end_at") && dictionary["end_at"] != null)
				{
					end = System.DateTime.Parse(dictionary["end_at"].ToString());
				}

				if (dictionary.ContainsKey("type"))
				{
					typeId = System.Convert.ToInt32(dictionary["type"]);
				}

				if (dictionary.ContainsKey("resource_id"))
				{
					resourceId = System.Convert.ToInt32(dictionary["resource_id"]);
				}

				return new DisplayItem( typeId, resourceId, start, end );
			}
		}

		/// <summary>
		/// A type id paired with its relative chance.
		/// </summary>
		class Weight
		{
			public Weight(int _id, int _weight)
			{
				id		= _id;
				weight	= _weight;
			}

			public int id { get; private set; }
			public int weight { get; private set; }
		}

		abstract class LoadingMasterBase
		{
			private System.DateTime startTime		= System.DateTime.UtcNow;	//! 開始時間
			private System.DateTime endTime		= System.DateTime.UtcNow;	//! 終了時間

			public LoadingMasterBase(System.DateTime _start, System.DateTime _end)
			{
				startTime	= _start;
				endTime		= _end;
			}

			//! 有効判定
			public bool isActive
			{
				// Active when start <= now <= end using TimeUtil.UtcNow, so both ends count as
				// inside the window.
				get
				{
					var now = TimeUtil.UtcNow;
					if(startTime > now)
					{
						return false;
					}
					if(endTime < now)
					{
						return false;
					}
					return true;
				}
			}

			//! デバック用
			public override string ToString()
			{
				return "[LoadingMasterBase: isActive=" + isActive + " start=" + startTime + " end=" + endTime + "]";
			}
		}

		/// <summary>
		/// Empty after Initialize; SetServerMaster fills it from "last_loading_time" when that
		/// value is not null.
		/// </summary>
		public string serverMasterLastLoagingTime { get; private set; }
		/// <summary>
		/// Appends one WeightMaster per line to typeWeightTable, with ids 1, 2, 3 and so on counted
		/// by line. Every line needs at least five columns.
		/// </summary>
		private System.Collections.IEnumerator LoadWeight()
		{
			var request = new ResourceLoadRequest(WEIGHT_FILE_BASE, AssetType.COMMON);
			yield return request;

			TextAsset file    = null;
			file    = request.loadObject as TextAsset;
			var strReader = new StringReader(file.text);

			var id = 0;
			while( strReader.Peek() > -1 )
			{
				var line = strReader.ReadLine();
				var cols = line.Split(SEPARATOR);

				// Ids follow line order, so sorting by id keeps file order and LotType prefers the
				// earliest active line.
				id ++;

				var typeCharacter = 1;
				var typeTips = 1;
				var typeEvent = 1;
				var start =  System.DateTime.MinValue;
				var end = System.DateTime.MaxValue;

				if( cols[0] != string.Empty )
				{
					start = System.DateTime.Parse(cols[0]);
				}

				if( cols[1] != string.Empty )
				{
					end = System.DateTime.Parse(cols[1]);
				}

				typeCharacter	= cols[2].ToInt();
				typeTips		= cols[3].ToInt();
				typeEvent		= cols[4].ToInt();

				// Columns 2, 3 and 4 are character, tips and event, but the constructor takes
				// character, event and tips, so tips and event swap places here.
				typeWeightTable.Add( new WeightMaster(id, typeCharacter, typeEvent, typeTips, start, end ) );
			}
			strReader.Dispose();

			typeWeightTable.Sort((WeightMaster x, WeightMaster y) =>
				{
					return x.id - y.id;
				});
		}

		/// <summary>
		/// Appends the active and inactive items of one type file to dispItemLotTable; an unknown
		/// type ends at once without loading anything.
		/// </summary>
		private System.Collections.IEnumerator LoadMasterWithType(int _type)
		{
			TextAsset file    = null;
			var filePath     = string.Empty;

			switch(_type)
			{
				case WEIGHT_TYPE_CHARACTER:
					filePath = WEIGHT_FILE_CHARACTER;
					break;

				case WEIGHT_TYPE_TIPS:
					filePath = WEIGHT_FILE_TIPS;
					break;

				case WEIGHT_TYPE_EVENT:
					filePath = WEIGHT_FILE_EVENT;
					break;

				default:
					yield break;
			}

			var request = new ResourceLoadRequest(filePath, AssetType.COMMON);
			yield return request;

			file = request.loadObject as TextAsset;
			var strReader = new StringReader(file.text);
			// Picks the start and end column indexes for this file's layout: 1 and 2 normally, 2
			// and 3 for tips.
			int keyStartTime = _type == WEIGHT_TYPE_TIPS ? (int)WeightEachHashFormatForTips.START_TIME : (int)WeightEachHashFormat.START_TIME;
			int keyEndTime = _type == WEIGHT_TYPE_TIPS ? (int)WeightEachHashFormatForTips.END_TIME : (int)WeightEachHashFormat.END_TIME;
			var tempDisplayItems = new List<DisplayItem>();

			while( strReader.Peek() > -1 )
			{
				var line = strReader.ReadLine();
				var 	cols = line.Split(SEPARATOR);

				var 	start =  System.DateTime.MinValue;
				var 	end = System.DateTime.MaxValue;

				// Short rows skip the missing date columns and leave that side of the window open.
				if(cols.Length > keyStartTime && cols[keyStartTime] != string.Empty)
				{
					start = System.DateTime.Parse(cols[keyStartTime]);
				}

				if(cols.Length > keyEndTime && cols[keyEndTime] != string.Empty)
				{
					end = System.DateTime.Parse(cols[keyEndTime]);
				}

				// The resource id is column 0 in both layouts.
				tempDisplayItems.Add(new DisplayItem(_type, cols[(int)WeightEachHashFormat.ID].ToInt(), start, end));
			}

			// Appends rather than replaces, which is why LoadMaster clears the tables before
			// loading.
			dispItemLotTable.AddRange(tempDisplayItems);

			strReader.Dispose();
		}

		/// <summary>
		/// Loads the weight file and then each type file in turn, each step finishing before the
		/// next. It is skipped when server tables have been swapped in or when the files were
		/// already loaded, so the file data stays cached across fades until ResetMasters.
		/// </summary>
		private System.Collections.IEnumerator LoadMaster()
		{
			if(isOverriddenMasters == true || isLoadedBundleMasters == true)
			{
				yield break;
			}

			dispItemLotTable.Clear();
			typeWeightTable.Clear();
			yield return StartCoroutine(LoadWeight());
			yield return StartCoroutine(LoadMasterWithType(WEIGHT_TYPE_CHARACTER));
			yield return StartCoroutine(LoadMasterWithType(WEIGHT_TYPE_EVENT));
			yield return StartCoroutine(LoadMasterWithType(WEIGHT_TYPE_TIPS));

			isLoadedBundleMasters = true;
		}

		/// <summary>
		/// 表示種別を抽選する
		/// </summary>
		/// <returns>The type.</returns>
		public int LotType()
		{
			// Without an active weight row the result stays tips. isShowOnlyCharacter forces
			// character; otherwise an integer in 0..sum-1 is drawn and the weights are accumulated
			// in order. For example, with character 5, event 3 and tips 2, draws 0–4 give
			// character, 5–7 event and 8–9 tips. If the sum is 0, Random.Range(0, 0) returns 0,
			// nothing passes 0 < accum, and tips is kept.
			var lotType = WEIGHT_TYPE_TIPS;
			WeightMaster nowTypeWeight = null;
			for(int i = 0; i < typeWeightTable.Count; ++i)
			{
				if(typeWeightTable[i].isActive)
				{
					nowTypeWeight = typeWeightTable[i];
					break;
				}
			}

			if(nowTypeWeight != null )
			{
				if (isShowOnlyCharacter)
				{
					lotType = WEIGHT_TYPE_CHARACTER;
				}
				else
				{
					var accum =0;
					var lotWeight = Random.Range(0, nowTypeWeight.sumWeight);
					foreach(var weight in nowTypeWeight.weights)
					{
						accum += weight.weight;
						if(lotWeight < accum)
						{
							lotType = weight.id;
							break;
						}
					}
				}
			}

			readingMaterialType = lotType;

			return lotType;
		}

		/// <summary>
		/// Fills dispItems with one active item of the given type, or with every active item of
		/// that type in multi mode.
		/// </summary>
		public IEnumerator LotDispItemsWithType(int _type)
		{
			var extractList = dispItemLotTable.FindAll((DisplayItem x) => x.typeId == _type && x.isActive);

			// ゼロ件のときは落ちちゃうので救済
			if(extractList.Count == 0)
			{
				// A type with no active items falls back to tips through one recursive call. If
				// tips is also empty, the call ends before dispItems is cleared.
				if(_type != WEIGHT_TYPE_TIPS)
				{
					readingMaterialType = WEIGHT_TYPE_TIPS;
					yield return StartCoroutine(LotDispItemsWithType(readingMaterialType));
				}
				yield break;
			}

			// Takes the first max entries of a shuffled index list, so multi mode shows every item
			// in random order and single mode shows one random item.
			var orders = new List<int>();
			var max = 1;
			if(isMultiReadingMaterial)
			{
				max = extractList.Count;
			}

			dispItems.Clear();
			for(int i = 0; i < extractList.Count; ++i)
			{
				orders.Add(i);
			}
			orders = orders.Shuffle();
			for(int i = 0 ; i < max; ++i)
			{
				dispItems.Add(extractList[orders[i]]);
			}

			yield break;
		}

		/// <summary>
		/// テキスト作り直し
		/// </summary>
		public void ChangeLoadingText()
		{
			// Reloads the start texts and reapplies the two strings set in Initialize; loadingText
			// must already have been found by Initialize.
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_START);

			StyledText smallDownload = base.transform.Find("FadeMask/LoadingSmall/Download/StyledText").GetComponent<StyledText>();
			if( smallDownload != null )
			{
				smallDownload.text = I18n.Instance.t("loading_data_download", TEXT_FILE_START);
			}

			i18nLoadingText = I18n.Instance.t("loading_now_loading", TEXT_FILE_START);
			loadingText.text = i18nLoadingText;
		}

		/// <summary>
		/// 外部インスタンスアクセス.
		/// </summary>
		public static LoadingManager Instance
		{
			// Creates the canvas from the UI/LoadingManager/LoadingCanvas resource on first use
			// and keeps it across scene loads. Initialize runs only on this path, so a manager
			// that registered itself in Awake first is returned without it.
			get
			{
				if (instance == null)
				{
					GameObject obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("UI/LoadingManager/LoadingCanvas")) as GameObject;
					obj.name = "LoadingCanvas";
					UnityEngine.Object.DontDestroyOnLoad(obj);
					instance = obj.GetComponent<LoadingManager>();
					instance.Initialize();
				}

				return instance;
			}
			private set
			{
				instance = value;
			}
		}

		//! 削除されない限り残り続ける
		private void Awake()
		{
			// The first instance becomes the shared one and survives scene loads; later instances
			// are neither registered nor destroyed here.
			if (instance == null)
			{
				instance = this;
				UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			}
		}

		// リソースダウンロード初期化できてたら, 進捗状況を割り出して表示
		private void Update()
		{
			// The full download view is handled first, then the small indicator, then the skip
			// button.
			if (isShowDownloading)
			{
				// This returns from the whole Update, so until the resource manager is ready the
				// small indicator and the skip button are not updated either.
				if(!ResourceManager.ready)
				{
					return;
				}

				AssetBundleManager.UpdateInfomation infomation = Singleton<ResourceManager>.Instance.GetUpdateState();
				// During an override the bar stays visible but its values come from the caller.
				if (infomation.state == AssetBundleManager.UpdateState.UPDATING || isProgressOverride == true)
				{
					if (! goProgressBar.activeSelf)
					{
						goProgressBar.SetActive(true);
					}

					if(isProgressOverride == false)
					{
						SetDownloadingProgress(infomation.cachedCount, infomation.updateCount);
					}
				}
				else
				{
					if (goProgressBar.activeSelf)
					{
						goProgressBar.SetActive(false);
					}

					if (textStatus.gameObject.activeSelf)
					{
						textStatus.gameObject.SetActive(false);
					}
				}
			}

			if(isShowSmallDownloading)
			{
				bool isUpdate = false;
				float progress = 0.0f;

				// Counts idle time; a frame with reported web progress resets it to zero.
				loadingNoActionTime += Time.deltaTime;

				if(Singleton<ResourceManager>.Instance.GetWWWProgress(out progress))
				{
					isUpdate = true;

					dataDownloadProgress.localScale = new Vector2(progress, 1);
					loadingNoActionTime = 0.0f;
				}
				else
				{
					isUpdate = false;
				}

				if(isUpdate == false && 1.0f < loadingNoActionTime)
				{
					// One more dot every 500 ms, cycling. For example, at 1.7 s, 1700 / 500 = 3
					// gives "..."; at 2.1 s, 4 % 4 = 0 gives no dots.
					int step = (int)(loadingNoActionTime * 1000) / 500;
					string[] diff = new string[] { string.Empty, ".", "..", "..." };
					loadingText.text = i18nLoadingText + diff[step % diff.Length];
				}
				else{
					// Applies whatever value GetWWWProgress wrote, including in the first idle
					// second.
					dataDownloadProgress.localScale = new Vector2(progress, 1);
				}

				dataDownload.SetActive(isUpdate);
				loading.SetActive(!isUpdate);
			}

			// The skip button appears only on the full download view, when neither the small
			// indicator nor a progress override is active.
			if (isShowDownloading && isShowSmallDownloading == false && isProgressOverride == false)
			{
				skipButton.SetActive(true);
			}
			else
			{
				skipButton.SetActive(false);
			}
		}

		//! 初期化
		private void Initialize()
		{
			// Looks up child objects by fixed paths under the canvas, so renaming those children
			// breaks startup. It also caches the bar width and shows the base loading text with
			// three dots.
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_START);
			StyledText statusDownload = base.transform.Find("FadeMask/LoadingStatus/Status").GetComponent<StyledText>();
			if (statusDownload != null)
			{
				statusDownload.text = I18n.Instance.t("loading_tutorial_downloading", TEXT_FILE_START);
			}

			StyledText smallDownload = base.transform.Find("FadeMask/LoadingSmall/Download/StyledText").GetComponent<StyledText>();
			if (smallDownload != null)
			{
				smallDownload.text = I18n.Instance.t("loading_data_download", TEXT_FILE_START);
			}

			loadingText = base.transform.Find("FadeMask/LoadingSmall/Loading").GetComponent<StyledText>();
			i18nLoadingText = I18n.Instance.t("loading_now_loading", TEXT_FILE_START);

			loadingAnimation = base.transform.Find("PosLoading/loading_grm").gameObject;
			cgReadingMaterial = base.transform.Find("FadeMask/ReadingMaterial").GetComponent<CanvasGroup>();

			cgFadeMask = base.transform.Find("FadeMask").GetComponent<CanvasGroup>();
			progressWidth = rectProgress.parent.GetComponent<RectTransform>().sizeDelta.x - DIFF_WIDTH_BETWEEN_PARENT;

			arrowLeft.SetActive(false);
			arrowRight.SetActive(false);
			buttonLeft.SetActive(false);
			buttonRight.SetActive(false);
			loadingStatus.SetActive(false);
			dataDownload.SetActive(false);

			cgReadingMaterial.alpha = 0f;
			serverMasterLastLoagingTime = string.Empty;

			// Loading表示.
			loadingText.text = i18nLoadingText + "...";
			// Resizes the text box to fit the localized text.
			loadingText.rectTransform.sizeDelta = new Vector2(loadingText.preferredWidth, loadingText.rectTransform.sizeDelta.y);
		}

		//! コルーチンを開始する
		private void StartSequence(IEnumerator _sequence)
		{
			// 時間をリセットする.
			loadingNoActionTime = 0.0f;

			// 作業中のコルーチンを止める.
			if (currentCoroutine != null)
			{
				// Only one sequence runs at a time; starting a new one cancels the previous fade
				// or spinner delay.
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			// 処理を開始する.
			if (gameObject.activeSelf == true)
			{
				// Unity cannot start a coroutine on an inactive object, so while hidden the
				// sequence is dropped and currentCoroutine stays null.
				currentCoroutine = _sequence;
				StartCoroutine(currentCoroutine);
			}
		}

		//! シーケンスを止める
		private void StopSequence()
		{
			// Runs any pending end-of-fade callback, so that fade's cleanup still happens when it
			// is cut short.
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			if (fadeEndCallback != null)
			{
				fadeEndCallback();
				fadeEndCallback = null;
			}
		}

		/// <summary>
		/// Fades the group linearly from 'from' to 'to' over 'time' seconds; for example, 0 to 1
		/// over 0.2 s gives 0.5 after 0.1 s. A zero or negative time skips the loop and leaves
		/// alpha unchanged.
		/// </summary>
		private IEnumerator FadeCoroutine(CanvasGroup _cg)
		{
			float deltaTime = 0f;
			while (0f < time && deltaTime < time)
			{
				deltaTime += Time.deltaTime;
				_cg.alpha = from + (to - from) * deltaTime / time;
				yield return null;
			}
			// The callback can end this coroutine early. FadeIn's callback may deactivate the
			// object, and ShowReadingMaterial starts a new sequence that stops this one at its
			// next wait. In both cases FinishFading is handled by the callback or by the new fade.
			if (fadeEndCallback != null)
			{
				fadeEndCallback();
				fadeEndCallback = null;
			}

			// FadeInが早すぎると画角が小さいので
			yield return new WaitForSeconds(Mathf.Max(0, 2f - deltaTime));
			// A 0.2 s fade waits about 1.8 s more, so isFadeing stays true for at least two
			// seconds in total.
			FinishFading();
		}

		/// <summary>
		/// Shows or hides the spinner object found in Initialize.
		/// </summary>
		public void SetLoadingAnimation(bool _isShow)
		{
			loadingAnimation.SetActive(_isShow);
		}

		/// <summary>
		/// Hides the loading screen by fading the mask from 1 to 0. When a tutorial is available
		/// and the user is not playing it, the call only notifies the tutorial and returns without
		/// changing the screen.
		/// </summary>
		public void FadeIn(float _time = 0.2f, bool _showLoadingAnim = false)
		{
			if(Tutorial.isAvailable == true)
			{
				if(Tutorial.isPlayingUser == false)
				{
					Tutorial.InitializedScene();
					return;
				}
			}

			if(gameObject.activeSelf == false)
			{
				gameObject.SetActive(true);
			}

			// Keeps the canvas active only when the spinner should stay visible, destroys the
			// panels, and clears isFadeOut so the next fade-out is accepted.
			fadeEndCallback = () =>
			{
				this.gameObject.SetActive(_showLoadingAnim);
				goReadingMaterial.SetActive(false);
				goProgressBar.SetActive(false);
				textStatus.gameObject.SetActive(false);
				ReleaseReadingMaterials();

				this.FinishFading();
				isFadeOut = false;
			};

			SetLoadingAnimation(_showLoadingAnim);
			from = 1f;
			to = 0f;
			time = _time;
			isFadeing = true;
			StartSequence(FadeCoroutine(cgFadeMask));
		}

		/// <summary>
		/// Shows the loading screen with one random panel and the small download indicator, letting
		/// the lottery choose any type.
		/// </summary>
		public void FadeOut(float _time = 0.2f, bool _showLoadingAnim = true)
		{
			isShowOnlyCharacter = false;
			_FadeOut(_time, _showLoadingAnim, false, true);
		}

		/// <summary>
		/// Clears isFadeOut first so it takes effect even while a fade-out is already showing. It
		/// forces character panels with paging and the full download status.
		/// </summary>
		public void FadeOutWithDownloading(bool _showSmallDownloading = false)
		{
			isFadeOut = false;
			isShowOnlyCharacter = true;
			_FadeOut(0.1f, true, true, _showSmallDownloading, true);
		}

		/// <summary>
		/// Sets the same state as FadeOutWithDownloading but starts no coroutine, so no masters are
		/// drawn, no panel is created and the mask alpha stays as it is.
		/// </summary>
		public void ShowDownloading(bool _showSmallDownloading = false)
		{
			isFadeOut = false;
			isShowOnlyCharacter = true;
			_FadeOut(0.1f, true, true, _showSmallDownloading, false);
		}

		public void SetTextStatus(string _text)
		{
			textStatus.text = _text;
			textStatus.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hands the progress bar to the caller. The skip button is hidden here, and Update keeps
		/// it hidden while the override lasts.
		/// </summary>
		public void SetProgressOverride(bool _isOverride)
		{
			goProgressBar.SetActive(_isOverride);
			isProgressOverride = _isOverride;
			if (isShowSmallDownloading)
			{
				loadingSmall.SetActive(!_isOverride);
			}
			skipButton.SetActive(false);
		}

		public void SetFirstSkipDownload(bool _skip)
		{
			isFirstSkip = _skip;
		}

		/// <summary>
		/// For example, 30 of 120 gives 0.25: the text "25% (30/120)" and a bar a quarter of
		/// progressWidth wide. Only the bar is capped at 1; the text can go past 100%.
		/// </summary>
		public void SetDownloadingProgress(int _prog, int _total)
		{
			var percent = _prog.ToFloat() / _total.ToFloat();
			var progStr = Mathf.Floor(percent * 100).ToString();
			SetDownloadingText("{progress}% ({u}/{d})".Replace("{progress}", progStr).Replace("{u}", _prog.ToString()).Replace("{d}", _total.ToString()));
			float progress = percent;
			if (progress > 1)
			{
				progress = 1;
			}
			rectProgress.sizeDelta = new Vector2(progressWidth * progress, rectProgress.sizeDelta.y);
		}

		private void SetDownloadingText(string _text)
		{
			textDownloading.text = _text;
		}

		/// <summary>
		/// Ignored while a fade-out is already in place. It resets the slider, the panel maps and
		/// the bar, then starts the drawing and fade coroutine only when _fadeOut is true.
		/// </summary>
		private void _FadeOut(float _time, bool _showLoadingAnim, bool _showDownloading, bool _showSmallDownloading, bool _fadeOut = true)
		{
			if(isFadeOut == true)
			{
				return;
			}

			if(gameObject.activeSelf == false)
			{
				gameObject.SetActive(true);
			}

			SetLoadingAnimation(_showLoadingAnim);
			goReadingMaterial.SetActive(true);
			goProgressBar.SetActive(true);

			from = 0f;
			to = 1f;
			time = _time;
			isFadeing = true;
			isFadeOut = true;
			isInitializeLoading = false;

			cgReadingMaterial.alpha = 0f;
			isShowDownloading = _showDownloading;
			isShowSmallDownloading = _showSmallDownloading;
			isMultiReadingMaterial = isShowDownloading;

			arrowLeft.SetActive(isMultiReadingMaterial);
			arrowRight.SetActive(isMultiReadingMaterial);
			buttonLeft.SetActive(isMultiReadingMaterial);
			buttonRight.SetActive(isMultiReadingMaterial);
			loadingStatus.SetActive(isShowDownloading);
			loadingSmall.SetActive(isShowSmallDownloading);

			sliderPosition = 0;
			// Only the maps are replaced here; the panel objects themselves are destroyed in
			// ReleaseReadingMaterials.
			panelCharacters = new Dictionary<int, UILoadingPanelCharacter>();
			panelEvents = new Dictionary<int, UILoadingPanelEvent>();
			panelTips = new Dictionary<int, UILoadingPanelTips>();

			rectProgress.sizeDelta = new Vector2(0, rectProgress.sizeDelta.y);

			SetDownloadingText(string.Empty);

			if(_fadeOut == true)
			{
				StartCoroutine(FadeOutCoroutine());
			}
		}

		/// <summary>
		/// Starts loading the character and tips texts before the masters are drawn, and fades the
		/// mask only after both texts are loaded so the panels can read them.
		/// </summary>
		private IEnumerator FadeOutCoroutine()
		{
			if (I18n.Instance.IsLoaded("characters") == false)
			{
				I18n.Instance.Load("characters");
			}

			if (I18n.Instance.IsLoaded("tips") == false)
			{
				I18n.Instance.Load("tips");
			}

			// Set before drawing, so when the mask fade ends it shows the first panel.
			fadeEndCallback = ShowReadingMaterial;

			yield return StartCoroutine(DrawDisplayItems());

			while(I18n.Instance.IsLoaded("characters") == false || I18n.Instance.IsLoaded("tips") == false)
			{
				yield return null;
			}

			StartSequence(FadeCoroutine(cgFadeMask));
		}

		/// <summary>
		/// Creates the panel at the current slider position, whose fade callback ends the fading
		/// state. It then fades the panel group in, reusing the 0-to-1 values and duration left by
		/// the mask fade.
		/// </summary>
		private void ShowReadingMaterial()
		{
			if(dispItems.Count > 0)
			{
				SetNewPanel(sliderPosition, () => {
					FinishFading();
				});
			}

			StartSequence(FadeCoroutine(cgReadingMaterial));
		}

		/// <summary>
		/// Does nothing if a panel already exists at that position; otherwise it instantiates the
		/// prefab for the drawn type and initializes it with the item's resource id. Unknown types
		/// fall into the character case.
		/// </summary>
		private void SetNewPanel(int _position, UnityEngine.Events.UnityAction _action = null)
		{
			GameObject newComponent = null;
			switch(readingMaterialType)
			{
				default:
				case WEIGHT_TYPE_CHARACTER:
					if(panelCharacters.ContainsKey(_position) == true)
					{
						return;
					}
					newComponent = UnityEngine.Object.Instantiate(prefabCharacter) as GameObject;
					var resourceId = dispItems[_position].resourceId;
					var panel = newComponent.GetComponent<UILoadingPanelCharacter>();
					panel.InitializeWithId(resourceId);
					panelCharacters.Add(_position, panel);
					if(_action != null)
					{
						panel.SetFadeCallback(_action);
					}
					break;

				case WEIGHT_TYPE_TIPS:
					if(panelTips.ContainsKey(_position) == true)
					{
						return;
					}
					newComponent = UnityEngine.Object.Instantiate(prefabTips) as GameObject;
					var tips = newComponent.GetComponent<UILoadingPanelTips>();
					tips.InitializeWithId(dispItems[_position].resourceId);
					if(_action != null)
					{
						tips.SetFadeCallback(_action);
					}
					panelTips.Add(_position, tips);
					break;

				case WEIGHT_TYPE_EVENT:
					if(panelEvents.ContainsKey(_position) == true)
					{
						return;
					}
					newComponent = UnityEngine.Object.Instantiate(prefabEvent) as GameObject;
					var ev = newComponent.GetComponent<UILoadingPanelEvent>();
					ev.InitializeWithId(dispItems[_position].resourceId);
					if(_action != null)
					{
						ev.SetFadeCallback(_action);
					}
					panelEvents.Add(_position, ev);
					break;
			}
			// With worldPositionStays false, the prefab keeps its local layout under the slider.
			newComponent.transform.SetParent(transformSlider, false);
			isInitializeLoading = true;
		}

		public void ChangeNext()
		{
			ChangePage(1);
		}

		public void ChangePrev()
		{
			ChangePage(-1);
		}

		/// <summary>
		/// Wraps around at both ends: with three items, +1 from position 2 goes to 0 and -1 from 0
		/// goes to 2. The old panel slides off to ±1780, and the new one is placed at the opposite
		/// ±1780 and slides to 0.
		/// </summary>
		private void ChangePage(int _diff)
		{
			if(dispItems.Count <= 1 || isFadeing == true || isMultiReadingMaterial == false)
			{
				return;
			}

			var prevPosition = sliderPosition;
			var nextPosition = sliderPosition + _diff;
			if(nextPosition >= dispItems.Count)
			{
				nextPosition = 0;
			}
			else if (nextPosition < 0)
			{
				nextPosition = dispItems.Count - 1;
			}

			if(isInitializeLoading == false)
			{
				return;
			}

			var prevEndPos = (_diff > 0) ? -1080 - 700.0f : 1080.0f + 700.0f; // 1280が最大可動域だが食い込んだ感じを出すため抜いておく
			SlidePanel(prevPosition, prevEndPos);
			// Panels already created are reused, because SetNewPanel returns early for known
			// positions.
			SetNewPanel(nextPosition);
			var nextStartPos = (_diff > 0) ? 1080.0f + 700.0f : -1080 - 700.0f;
			SlidePanel(nextPosition, 0, new Vector2(nextStartPos, 0));

			sliderPosition = nextPosition;
		}

		/// <summary>
		/// Finds the panel for the position under the current type, optionally jumps it to the
		/// start point, and then starts its slide.
		/// </summary>
		private void SlidePanel(int _panelPosition, float _endPos, Vector2? _startPos = null)
		{
			Transform panelTransform = null;
			switch(readingMaterialType)
			{
				case WEIGHT_TYPE_CHARACTER:
					if(panelCharacters.ContainsKey(_panelPosition) == true)
					{
						panelTransform = panelCharacters[_panelPosition].transform;
					}
					break;

				case WEIGHT_TYPE_TIPS:
					if(panelTips.ContainsKey(_panelPosition) == true)
					{
						panelTransform = panelTips[_panelPosition].transform;
					}
					break;

				case WEIGHT_TYPE_EVENT:
					if(panelEvents.ContainsKey(_panelPosition) == true)
					{
						panelTransform = panelEvents[_panelPosition].transform;
					}
					break;
			}

			if(_startPos.HasValue == true)
			{
				Vector2 workStart = _startPos.Value;
				panelTransform.localPosition = workStart;
			}

			SetMovePanelCoroutine(_panelPosition, MovePanelCoroutine(panelTransform, _endPos));
		}

		/// <summary>
		/// Stops the earlier slide for the same position so two moves never drive one panel at
		/// once.
		/// </summary>
		private void SetMovePanelCoroutine(int _id, IEnumerator _coroutine)
		{
			if(panelCoroutines.ContainsKey(_id) == true)
			{
				StopCoroutine(panelCoroutines[_id]);
			}
			panelCoroutines[_id] = _coroutine;
			StartCoroutine(_coroutine);
		}

		/// <summary>
		/// Moves at 10000 units per second and snaps to the end point on overshoot; a 1780-unit
		/// slide takes about 11 frames at 60 fps. If the panel is already at the end, the loop does
		/// not run.
		/// </summary>
		private IEnumerator MovePanelCoroutine(Transform _transform, float _endX)
		{
			var dir = (_transform.localPosition.x < _endX) ? 1 : -1;
			while(dir * (_transform.localPosition.x - _endX) < 0)
			{
				_transform.localPosition = new Vector2(_transform.localPosition.x + Time.deltaTime * 10000 * dir, _transform.localPosition.y);
				if(dir * (_transform.localPosition.x - _endX) > 0)
				{
					_transform.localPosition = new Vector2(_endX, _transform.localPosition.y);
				}
				yield return null;
			}
			yield return null;
		}

		/// <summary>
		/// Shows a plain spinner screen without panels; ignored while a fade-out screen is in
		/// place. The mask takes _alpha at once.
		/// </summary>
		public void ShowLoading(float _alpha = 1.0f)
		{
			if (isFadeOut == true)
			{
				return;
			}

			if (gameObject.activeSelf == false)
			{
				gameObject.SetActive(true);
			}

			passageTime = 0.0f;
			SetLoadingAnimation(false);
			goReadingMaterial.SetActive(false);
			goProgressBar.SetActive(false);
			cgFadeMask.alpha = _alpha;
			StartSequence(LoadingCoroutine(_alpha));
		}

		/// <summary>
		/// Hides even during a fade-out, but isFadeOut stays set.
		/// </summary>
		public void ForceHideLoading()
		{
			_HideLoading(true);
		}

		public void HideLoading()
		{
			_HideLoading();
		}

		/// <summary>
		/// Cancels the running sequence, which runs any pending fade callback, then deactivates the
		/// canvas. The two child groups are switched back on so the next display starts with them
		/// active.
		/// </summary>
		private void _HideLoading(bool _isForce = false)
		{
			// フェードアウト中は何もしない
			if (isFadeOut == true && _isForce == false)
			{
				return;
			}

			StopSequence();
			SetLoadingAnimation(false);
			gameObject.SetActive(false);
			goReadingMaterial.SetActive(true);
			goProgressBar.SetActive(true);
			// すぐにアクティブ状態を戻さないとフレームが飛んでしまうため
			cgFadeMask.alpha = 1;
		}

		/// <summary>
		/// Waits just over 0.2 s before showing the spinner, so very short loads show none.
		/// </summary>
		private IEnumerator LoadingCoroutine(float _alpha)
		{
			while (passageTime <= 0.2f)
			{
				passageTime += Time.deltaTime;
				yield return null;
			}

			//　0以下のときはアニメーションさせない
			if(_alpha > 0)
			{
				SetLoadingAnimation(true);
			}
		}

		/// <summary>
		/// Called at the end of a fade, from FadeIn's callback and from the first panel's fade
		/// callback.
		/// </summary>
		public void FinishFading()
		{
			isFadeing = false;
		}

		/// <summary>
		/// Reflects whether the canvas object is active.
		/// </summary>
		public bool IsShowLoading
		{
			get
			{
				if (gameObject != null)
				{
					return gameObject.activeSelf;
				}
				return false;
			}
		}

		/// <summary>
		/// Server tables must be swapped in before LoadMaster, so that it sees isOverriddenMasters
		/// and skips the file load. The type is drawn before the items of that type.
		/// </summary>
		private IEnumerator DrawDisplayItems()
		{
			ConsumeServerMaster();

			yield return StartCoroutine(LoadMaster());

			int type = LotType();
			yield return StartCoroutine(LotDispItemsWithType(type));
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so destroying children while iterating the
		/// transform does not change the loop.
		/// </summary>
		private void ReleaseReadingMaterials()
		{
			foreach(Transform item in transformSlider)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}

			foreach(Transform item in transformSliderCharacterImage)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}

		private Transform GetPanelTransform(int _key)
		{
			Transform tr = null;

			switch(readingMaterialType)
			{
				case WEIGHT_TYPE_CHARACTER:
					if(panelCharacters.ContainsKey(_key) == true)
					{
						tr = panelCharacters[_key].transform;
					}
					break;

				case WEIGHT_TYPE_TIPS:
					if(panelTips.ContainsKey(_key) == true)
					{
						tr = panelTips[_key].transform;
					}
					break;

				case WEIGHT_TYPE_EVENT:
					if(panelEvents.ContainsKey(_key) == true)
					{
						tr = panelEvents[_key].transform;
					}
					break;
			}
			return tr;
		}

		/// <summary>
		/// Makes the next draw reload the text files. A pooled server master still replaces them,
		/// because its flag remains set.
		/// </summary>
		public void ResetMasters()
		{
			isOverriddenMasters = false;
			isLoadedBundleMasters = false;
		}

		/// <summary>
		/// A null argument is ignored. Otherwise the pools are replaced and take effect at the next
		/// draw. Both lists must be List&lt;object&gt; of dictionaries read by the
		/// CreateFromDictionary methods.
		/// </summary>
		public void SetServerMaster(Dictionary<string, object> dictionary)
		{
			if(dictionary == null)
			{
				return;
			}

			isPoolingServerMaster = true;

			poolServerWeightMasters = new List<WeightMaster>();
			poolServerDisplayItemMasters = new List<DisplayItem>();

			if(dictionary.ContainsKey("last_loading_time") && dictionary["last_loading_time"] != null)
			{
				serverMasterLastLoagingTime = dictionary["last_loading_time"].ToString();
			}

			if(dictionary.ContainsKey("loading_weight_master"))
			{
				var masters = dictionary["loading_weight_master"] as List<object>;
				for(var i = 0; i < masters.Count; i++)
				{
					poolServerWeightMasters.Add(WeightMaster.CreateFromDictionary(masters[i] as Dictionary<string, object>));
				}
			}

			if(dictionary.ContainsKey("loading_masters"))
			{
				var masters = dictionary["loading_masters"] as List<object>;
				for(var i = 0; i < masters.Count; i++)
				{
					poolServerDisplayItemMasters.Add(DisplayItem.CreateFromDictionary(masters[i] as Dictionary<string, object>));
				}
			}
		}

		/// <summary>
		/// Assigns the pooled lists themselves, not copies, and marks the masters as overridden so
		/// LoadMaster skips the files.
		/// </summary>
		private void ConsumeServerMaster()
		{
			if(isPoolingServerMaster == true)
			{
				typeWeightTable = poolServerWeightMasters;
				dispItemLotTable = poolServerDisplayItemMasters;
				isPoolingServerMaster = true;
				isOverriddenMasters = true;
			}
		}

		/// <summary>
		/// Returns the resource ids of the active items of one type in table order, duplicates
		/// included.
		/// </summary>
		public List<int> GetSpecDispItemLotTable(int _waighttype)
		{
			var min = new List<int>();
			var exlist = dispItemLotTable.FindAll((DisplayItem x) => x.typeId == _waighttype && x.isActive);
			
			for(var i = 0; i < exlist.Count; i++)
			{
				min.Add(exlist[i].resourceId);
			}

			return min;
		}

		/// <summary>
		/// ダウンロード中断.
		/// </summary>
		public void PressSkipButton()
		{
			// OK sets the asset-bundle skip flag and isFirstSkip; Cancel changes nothing.
			SoundPlayer.Instance.PlayButtonOK();
			MessageBox.Show(
				I18n.Instance.t("complete_download_exit", string.Empty),
				null,
				(_sender, _result) =>
				{
					if (_result == MessageBoxConst.MsgBoxResult.OK)
					{
						AssetBundleManager.Instance.skipDownLoad = true;
						LoadingManager.Instance.isFirstSkip = true;
					}
				},
				TextAnchor.UpperCenter,
				MessageBoxConst.MsgBoxButton.OK_CANCEL);
		}
	}
}
