/*
 * Resolves item, character, orb, equipment, shop and purchase icons to asset bundle paths and
 * sprite names, and loads or reads them through one shared AssetBundleManager. Numeric item IDs
 * are sorted into categories by integer division against fixed range constants. Each category maps
 * to an atlas (a directory plus a file name) and to a sprite name inside that atlas. Load methods
 * request the bundle asynchronously and pass the matching sprite to a callback, while Fetch
 * methods read an already loaded bundle and search its sub-assets by name. The singleton's
 * constructor sets the manager's localization options and registers a download-error handler,
 * which unloads everything, resets state and shows one error dialog at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SLua;
using Frog.AssetBundles;
using CharacterConst = Saga.CharacterConst;


namespace Saga {

	/// <summary>
	/// レスポースリソースの初期化を担当します.
	/// </summary>
	[ CustomLuaClass ]
	public class ResourceManager : Singleton<ResourceManager> {
		/// <summary>
		/// Base bundle URL; SetResUrl stores the caller's root with "/AssetBundles/Android/"
		/// appended, and being static it is shared by every reader of ResourceManager.ResUrl.
		/// </summary>
		public static string ResUrl = string.Empty;
		/// <summary>
		/// Version hash handed to the manager together with ResUrl; it stays null until SetResUrl
		/// runs.
		/// </summary>
		public static string ResHash;

		private static string DIR_CHAR_ICON = "Additional/Characters/Icon/IconCharacter/";
		/// <summary>
		/// The consumable, orb and fragment icon directories are the same folder, so within it the
		/// atlas file name alone tells those categories apart.
		/// </summary>
		private static string DIR_CONSUME_ICON = "Additional/Images/";
		private static string DIR_ORB_ICON = "Additional/Images/";
		private static string DIR_FRAGMENT_ICON = "Additional/Images/";
		private static string DIR_EQUIP = "Additional/Images/Equipment/";
		/// <summary>
		/// Equipment icon atlases are read from the localized global tree, unlike the other item
		/// categories, which use the Additional tree.
		/// </summary>
		private static string DIR_EQUIP_ICON = "Localized/global/Equipment/Icon/";
		private static string DIR_EQUIP_ICON_256 = "Additional/Images/Equipment/Icon256x256/";
		private static string DIR_SOUL_ICON = "Additional/Characters/Icon/IconSoul/";
		private static string DIR_ORB_FRAME = "Additional/Images/OrbFrame/";
		private static string ASSET_OTHER_ITEM = "icon_other_item";
		private static string ASSET_SHOP_ICON = "icon_shop";
		private static string ASSET_ORB_CORE_FRAGMENT = "orb_core_fragment_frame";
		private static string ASSET_ORB_FRAGMENT = "orb_fragment_frame";
		private static string ASSET_ORB_CORE = "orb_core_frame";
		private static string ASSET_ORB = "orb_frame";
		private static string ASSET_EQUIPMENT_FRAME = "icon_equip_base";
		/// <summary>
		/// JudgeItemCategory tests these masks from largest to smallest with id / mask == 1, so
		/// each one marks a range from the mask up to just under twice its value, and the earlier
		/// test wins where ranges overlap: 650000 / 700000 is 0 but 650000 / 600000 is 1, so 650000
		/// is an orb, while 750000 is already caught by the fragment test.
		/// </summary>
		private static int MASK_SOUL_ID = 4000000;
		private static int MASK_FRAGMENT_ID = 700000;
		private static int MASK_ORB_ID = 600000;
		private static int MASK_EQUIP_ID = 500000;
		private static int MASK_EQUIP_GEARS_ID = 510000;
		private static int MASK_EQUIP_ACCESSORY_ID = 520000;
		/// <summary>
		/// Equipment IDs keep a per-type serial in their last four digits; GetEquipAtlasName takes
		/// id % 10000, so 510123 gives serial 123.
		/// </summary>
		private static int MASK_EQUIP_SPLIT_ID = 10000;
		/// <summary>
		/// Equipment serials of 9900 or more all go to one final atlas, index (9900 - 1) / 49 =
		/// 202, instead of being split further.
		/// </summary>
		private static int MASK_EQUIP_MATERIAL_ID = 9900;
		private static int MASK_CONSUME_ID = 10000;
		/// <summary>
		/// Token (medal) IDs use id % 5000 as their serial, so 5060 and 60 both give serial 60.
		/// </summary>
		private static int MASK_MEDAL_ID = 5000;
		/// <summary>
		/// Each orb, equipment and medal atlas holds 49 sprites: serial s, counted from 1, goes to
		/// atlas (s - 1) / 49, so serials 1-49 land in atlas 0 and serial 50 starts atlas 1.
		/// </summary>
		private static int THRESHOLD_FOR_SPLIT_ORB_ID = 49;
		private static int THRESHOLD_FOR_SPLIT_EQUIP_ID = 49;
		private static int THRESHOLD_FOR_SPLIT_MEDAL_ID = 49;
		private static int THRESHOLD_FOR_SPLIT_CHARACTER_MAJOR_ID = 100000;
		/// <summary>
		/// Orb-related IDs are a base plus a serial; JudgeOrbCategory picks the base and
		/// GetOrbBaseItemId recovers the serial with id % base, e.g. 730010 is a fragment with
		/// serial 10.
		/// </summary>
		private static int ORB_ID_RULE = 610000;
		private static int ORB_CORE_ID_RULE = 620000;
		private static int ORB_FRAGMENT_ID_RULE = 730000;
		private static int ORB_CORE_FRAGMENT_ID_RULE = 740000;
		/// <summary>
		/// Any ID above this limit is OrbCategory.OTHER, whatever the division tests would say.
		/// </summary>
		private static int ORB_ID_LIMIT = 749999;
		private static string DIR_CHARACTER_FRAME_PATH = "Additional/Characters/Icon/";
		private static string DIR_CHARACTER_FRAME_FILE = "frm_character";
		private static string DIR_SCENE_CHARACTER = "Additional/Images/Scenes/Characters/";
		private static string ASSET_CHARACTER_DETAIL = "chara_detail";
		private static string DIR_SCENE_GUILD = "Additional/Images/Scenes/Guild/";
		private static string ASSET_GUILD_DETAIL = "guild";
		private static string DIR_PURCHASE_ICON = "Additional/UI/Purchase/";
		/// <summary>
		/// Public prefix that FetchGlobalSprite puts in front of the caller's path.
		/// </summary>
		public static string DIR_IMAGE_GLOBAL = "Localized/global/";

		public delegate void finishedDownloadCallback(UnityEngine.Object _assetBundleObject);

		/// <summary>
		/// Manager taken from AssetBundleManager.Instance in Initialize; every load, fetch, unload,
		/// update and error-event call in this class goes through it.
		/// </summary>
		private AssetBundleManager abm;


		/// <summary>
		/// コンストラクタ初期化.
		/// </summary>
		public ResourceManager () {
			// Initialize runs during construction, so the manager options and the error handler
			// are set as soon as the singleton exists.
			Initialize();
		}

		/// <summary>
		/// リソース公開URLとハッシュをセットします.
		/// </summary>		
		public void SetResUrl(string _resUrl, string _resHash) {
			// The suffix starts with a slash, so a root that already ends in "/" yields a double
			// slash in the URL.
			ResUrl = _resUrl + "/AssetBundles/Android/";
			ResHash = _resHash;

			// The static fields change in every case; the manager gets the new URL and hash only
			// when abm is already assigned.
			if(abm != null){
				abm.options.downloadURL = ResUrl;
				abm.options.versionHash = ResHash;
			}
		}

		/// <summary>
		/// True once the singleton instance exists; the setter discards any value assigned to it.
		/// </summary>
		public static bool ready {
			get { return Singleton<ResourceManager>.instance != null; }
			set { }
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Initialize() {
			abm = AssetBundleManager.Instance;
			abm.options.localizeDir = "Localized";
			// The locale is read only here, so later locale changes in I18n are not passed on to
			// the manager by this class.
			abm.options.localizeLang = I18n.Instance.localeCode;

			// The handler is static and reaches the live singleton through
			// ResourceManager.Instance when an error event fires.
			RegisterErrorEventHandler( ResourcesDownloadErrorHandler );
		}

		/// <summary>
		/// アセットバンドル取得処理.
		/// </summary>
		/// <param name="_assetPath">アセット取得先.</param>
		/// <param name="_callback">取得成功時の処理.</param>
		public void GetAssetBundle(string _assetPath, AssetType _assetType, bool _withUnload = false, Action<UnityEngine.Object> _callback = null, bool _unloadFile = false)
		{
			// The single path is wrapped in a one-entry table so BulkLoad can be reused; the
			// completion callback then reads index 0 of the returned paths as that path.
			Dictionary<string, AssetType> pathTable = new Dictionary<string, AssetType>();
			pathTable.Add(_assetPath, _assetType);

			if (_callback == null) {
				// Without a callback the load just starts, and the content can be read later with
				// Fetch once it has finished.
				abm.BulkLoad(pathTable, true, _withUnload, null, _unloadFile);
			} else {
				//ABの読込みが完了した時に返す結果の処理
				abm.BulkLoad(pathTable, true, _withUnload, (string[] _pathes) => {
					UnityEngine.Object ret = null;

					// Only PREFAB and SPRITE are fetched here; for any other type, such as the
					// SPRITESHEET used by LoadSpriteInAtlas, ret stays null and the callback must
					// read the bundle itself.
					switch (_assetType) {
						case AssetType.PREFAB:
							ret = abm.Fetch(_pathes[0]); //実態を取得する
							// A failed fetch returns without calling _callback, so the caller is
							// never told that the load produced nothing.
							if (ret == null) {
								return;
							}
							break;
						case AssetType.SPRITE:
							ret = abm.Fetch<Sprite>(_pathes[0]); //実態を取得する
							if (ret == null) {
								return;
							}
							break;
					}
					_callback(ret); //結果を返す
				}, _unloadFile);
			}

		}



		/// <summary>
		/// アセットバンドル取得処理
		/// </summary>
		/// <param name="_assetPaths">アセット取得先.</param>
		/// <param name="_callback">取得成功時の処理（引数にアセットパスの一覧（順序は維持されない））.</param>
		public void GetAssetBundle (Dictionary<string, AssetType> _assetPaths, bool _withUnload = false, Action<string[]> _callback = null, bool _unloadFile = false) {
			// The callback receives the loaded paths, and per the summary their order need not
			// match the table's order.
			abm.BulkLoad(_assetPaths, true, _withUnload, _callback, _unloadFile);
		}

		/// <summary>
		/// AssetBundleからスプライトアトラスを生成して返す
		/// </summary>
		void LoadSpriteInAtlas(string _assetDirectory, string _fileName, string _resName, Action<Sprite> _callback)
		{
			// The file name is used twice: appended to the directory it forms the bundle path, and
			// on its own it is the asset name whose sub-assets are listed.
			var assetPath = _assetDirectory + _fileName;

			// SPRITESHEET has no case in GetAssetBundle's switch, so asset is always null here and
			// the sprites are read with FetchWithSubAssets instead.
			GetAssetBundle(assetPath, AssetType.SPRITESHEET, false, (asset) => { 
					var sprites = FetchWithSubAssets<Sprite>(assetPath, _fileName);

					// ここでスプライト名 + 添え字で返ってくるので
					if (sprites == null) {
						if (_callback != null) {
							_callback(null);
						}
						return;
					}

					// Array.Find returns null when no sprite is named _resName, so the callback
					// can get null either from a missing atlas or from a missing sprite name.
					var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
						return item.name == _resName;
					});

					if (_callback != null) {
						_callback((Sprite)target);
					}
				}, false);
		}

		/// <summary>
		/// キャッシュ済みかどうかを返します.
		/// </summary>
		public bool IsCached(string _path)
		{
			return abm.IsCached(_path);
		}

		/// <summary>
		/// Example: ID 1001, step 2 gives
		/// "Additional/Characters/Icon/IconCharacter/icon_character_1001_2", one bundle per
		/// character and step.
		/// </summary>
		public static string GetCharacterAssetPath (int _charId, int _step) {
			return DIR_CHAR_ICON + GetCharacterAssetFileName(_charId, _step);
		}

		public static string GetCharacterAssetFileName (int _charId, int _step) {
			return string.Format("icon_character_{0}_{1}", _charId, _step);
		}

		public bool LoadCharacterIcon (int _charId, int _step, Action<Sprite> _callback) {
			string assetPath = GetCharacterAssetPath(_charId, _step);
			if (String.IsNullOrEmpty(assetPath)) {
				return false;
			}

			// Character icons are single-sprite bundles loaded with _unloadFile true, unlike atlas
			// loads; the callback is not called when no sprite was fetched.
			GetAssetBundle(assetPath, AssetType.SPRITE, false, (asset) => {
				if(asset == null || _callback == null){
					return;
				}

				var sprite = asset as Sprite;
				
				_callback.Invoke(sprite);
			}, true);

			return true;
		}

		/// <summary>
		/// Synchronous counterpart of LoadCharacterIcon; it reads through Fetch rather than
		/// loading, so it relies on that bundle having been loaded earlier.
		/// </summary>
		public Sprite FetchCharacterIcon (int _charId, int _step) {
			string assetPath = GetCharacterAssetPath(_charId, _step);
			return (Sprite)Fetch<Sprite>(assetPath);
		}

		//----------------------------------
		//--UnitConst.ItemCategory より
		public enum ITEM_RES_CATEGORY
		{
			/// <summary>
			/// NONE is what JudgeItemCategory returns for IDs outside every range that are not
			/// keys; for NONE, the file-name and sprite-name builders return null.
			/// </summary>
			NONE = 0,

			CONSUME = 1,
			ORB = 2,
			FRAGMENT = 3,
			EQUIP = 4,
			SOUL = 5
		}
		
		/// <summary>
		/// アイテムIDからカテゴリを取得します.
		/// </summary>
		public static ResourceManager.ITEM_RES_CATEGORY JudgeItemCategory(int _itemId) {
			//ソウルであるかを判定
			if (_itemId / MASK_SOUL_ID == 1) {
				// Because the tests run from the largest mask down and the first match wins, the
				// effective ranges are: soul 4000000-7999999, fragment 700000-1399999, orb
				// 600000-699999, equipment 500000-599999 and consumable 10000-19999.
				return ResourceManager.ITEM_RES_CATEGORY.SOUL;
			}

			//オーブの欠片であるかを判定
			if (_itemId / MASK_FRAGMENT_ID == 1) {
				return ResourceManager.ITEM_RES_CATEGORY.FRAGMENT;
			}

			//オーブであるかを判定
			if (_itemId / MASK_ORB_ID == 1) {
				return ResourceManager.ITEM_RES_CATEGORY.ORB;
			}

			//装備であるかを判定
			if (_itemId / MASK_EQUIP_ID == 1) {
				return ResourceManager.ITEM_RES_CATEGORY.EQUIP;
			}

			//消費アイテムであるかを判定
			if (_itemId  / MASK_CONSUME_ID == 1) {
				return ResourceManager.ITEM_RES_CATEGORY.CONSUME;
			}

			//鍵判定
			if(Item.IsKey(_itemId)){
				// An ID outside every range still counts as a consumable when Item.IsKey accepts
				// it, and it then uses the shared other-item atlas.
				return ResourceManager.ITEM_RES_CATEGORY.CONSUME;
			}


			//それ以外はNONE
			return ResourceManager.ITEM_RES_CATEGORY.NONE;
		}

		/// <summary>
		/// アイテムIDからアセットパスを生成します.
		/// </summary>
		public static string GetItemAssetPath(int _itemId) {
			// Each branch builds the directory plus GetItemAssetFileName(id), and LoadItemIcon
			// relies on that when it cuts the file name back off; for NONE the file name is null
			// and the concatenation leaves only the consumable directory.
			string path = null;

			switch (JudgeItemCategory(_itemId)) {
			case ResourceManager.ITEM_RES_CATEGORY.SOUL:
				//Additional/Characters/Icon/IconSoul/icon_item_0000000.png
				path = DIR_SOUL_ICON + GetItemAssetFileName(_itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.FRAGMENT:
				//Additional/Images~/icon_orb_00.png
				path = DIR_FRAGMENT_ICON + GetItemAssetFileName(_itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.ORB:
				//Additional/Images~/icon_orb_00.png
				path = DIR_ORB_ICON + GetItemAssetFileName(_itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
				// Example: 510123 gives "Localized/global/Equipment/Icon/icon_equip_1_002".
				path = DIR_EQUIP_ICON + GetItemAssetFileName(_itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.CONSUME:
			default:
				//Additional/Images~/icon_other_item.png
				path = DIR_CONSUME_ICON + GetItemAssetFileName(_itemId);
				break;
			}

			return path;
		}

		/// <summary>
		/// アイテムIDからファイル名を生成します.
		/// </summary>
		public static string GetItemAssetFileName (int _itemId) {
			string fileName = null;

			switch (JudgeItemCategory(_itemId)) {
			case ResourceManager.ITEM_RES_CATEGORY.SOUL:
				//Additional/Characters/Icon/IconSoul/icon_item_0000000.png
				fileName = string.Format("icon_item_{0:D7}", _itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.FRAGMENT:
				//Additional/Images~/icon_orb_00.png
				fileName = string.Format("icon_orb_{0:D2}", (GetOrbBaseItemId(_itemId, JudgeOrbCategory(_itemId)) - 1) / THRESHOLD_FOR_SPLIT_ORB_ID);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.ORB:
				//Additional/Images~/icon_orb_00.png
				fileName = string.Format("icon_orb_{0:D2}", (GetOrbBaseItemId(_itemId, JudgeOrbCategory(_itemId)) - 1) / THRESHOLD_FOR_SPLIT_ORB_ID);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
				fileName = GetEquipAtlasName(_itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.CONSUME:
				//Additional/Images~/icon_other_item.png
				fileName = ASSET_OTHER_ITEM;
				break;
			}

			// The result is null for NONE, and LoadItemIcon takes that as nothing to load.
			return fileName;
		}

		/// <summary>
		/// アイテムIDから装備のAtlas名を生成します.
		/// </summary>
		public static string GetEquipAtlasName(int _itemId) {
			// IDs from 520000 up are type 2 (accessories) and lower ones type 1, so inside the
			// equipment range 500000-599999 the split falls at 520000.
			var type = _itemId / MASK_EQUIP_ACCESSORY_ID > 0 ? 2 : 1;
			var id = _itemId % MASK_EQUIP_SPLIT_ID;
			// Example: 510123 gives type 1, serial 123 and atlas (123 - 1) / 49 = 2, which yields
			// "icon_equip_1_002"; 520050 gives type 2, serial 50 and atlas 1, which yields
			// "icon_equip_2_001".
			var atlasId = id / MASK_EQUIP_MATERIAL_ID > 0 ? (MASK_EQUIP_MATERIAL_ID -1) / THRESHOLD_FOR_SPLIT_EQUIP_ID : (id - 1) / THRESHOLD_FOR_SPLIT_EQUIP_ID ;

			return string.Format("icon_equip_{0}_{1:D3}", type, atlasId);
		}

		/// <summary>
		/// アイテムIDからリソース名を生成します.
		/// 画像が管理されているスプライトに記載されているスプライトの名称を取得します
		/// </summary>
		public static string GetItemResName(int _itemId, bool _icon = true) {
			// The "img" prefix names the large 256x256 images built by the LargeItem path methods,
			// and "icon" names the atlas sprites.
			string imgIconType = _icon == true ? "icon" : "img";
			string resName = null;

			switch (JudgeItemCategory(_itemId)) {
			case ResourceManager.ITEM_RES_CATEGORY.SOUL:
				// Soul names keep the whole seven-digit ID, e.g. 4000001 gives
				// "icon_item_4000001".
				resName = string.Format(imgIconType + "_item_{0:D7}", _itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.FRAGMENT:
				// Orbs and fragments are named by their serial, not the full ID: 730010 gives
				// "icon_item_0010", the same sprite name and atlas as orb 610010.
				resName = string.Format(imgIconType + "_item_{0:D4}", GetOrbBaseItemId(_itemId, JudgeOrbCategory(_itemId)));
				break;
			case ResourceManager.ITEM_RES_CATEGORY.ORB:
				resName = string.Format(imgIconType + "_item_{0:D4}", GetOrbBaseItemId(_itemId, JudgeOrbCategory(_itemId)));
				break;
			case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
				// Equipment keeps the full ID: 510123 gives "icon_equip_510123".
				resName = string.Format(imgIconType + "_equip_{0:D6}", _itemId);
				break;
			case ResourceManager.ITEM_RES_CATEGORY.CONSUME:
				// Consumables are padded to five digits, e.g. 10005 gives "icon_item_10005"; key
				// IDs outside that range are printed with at least five digits.
				resName = string.Format(imgIconType + "_item_{0:D5}", _itemId);
				break;
			}

			return resName;
		}

		/// <summary>
		/// アイテムIDからアイテムアイコンの取得
		/// </summary>
		public bool LoadItemIcon(int _itemId, Action<Sprite> _callback) {
			// Path, atlas file and sprite name each repeat the same category decision on the same
			// ID, so all three describe one icon.
			string assetPath = GetItemAssetPath(_itemId);
			string assetFile = GetItemAssetFileName(_itemId);
			string resName = GetItemResName(_itemId);

			// Stops at NONE, where the file name is null, before the Substring below would need
			// its length.
			if (String.IsNullOrEmpty(assetFile)) {
				return false;
			}

			// The directory is recovered by cutting the file name off the end of the path, which
			// holds because each GetItemAssetPath branch appends exactly that file name.
			LoadSpriteInAtlas(assetPath.Substring(0, assetPath.Length - assetFile.Length), assetFile, resName, _callback);

			return true;
		}
		
		public Sprite FetchItemIcon(int _itemId) {
			string assetPath = GetItemAssetPath(_itemId);
			string assetFileName = GetItemAssetFileName(_itemId);
			string resName = GetItemResName(_itemId);

			// The full path and the bare file name are passed separately: the first selects the
			// bundle and the second the asset whose sub-assets are listed.
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			if (sprites == null) {
				return null;
			}

			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			return (Sprite)target;
		}

		public static string GetTokenAssetPath(int _itemId) {
			return DIR_CONSUME_ICON + GetTokenAssetFileName(_itemId);
		}

		public static string GetTokenAssetFileName(int _tokenId) {
			// Example: token 5060 gives serial 60 and atlas (60 - 1) / 49 = 1, so the file is
			// "icon_medal_001".
			var atlasId = (_tokenId % MASK_MEDAL_ID - 1) / THRESHOLD_FOR_SPLIT_MEDAL_ID ;
			return string.Format("icon_medal_{0:D3}", atlasId);
		}

		/// <summary>
		/// アイテムIDからLargeItemのBaseのアセットパスを生成します.
		/// </summary>
		public static string GetLargeItemAssetBasePath(int _itemId) {
			string path = null;

			switch (JudgeItemCategory(_itemId)) {
			case ResourceManager.ITEM_RES_CATEGORY.SOUL:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.FRAGMENT:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.ORB:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
				// Only equipment has large images: for 510123 the path is
				// ".../Icon256x256/img_equip_510123_base"; every other category returns null.
				path = DIR_EQUIP_ICON_256 + GetItemResName(_itemId, false) + "_base";
				break;
			case ResourceManager.ITEM_RES_CATEGORY.CONSUME:
				break;
			}

			return path;
		}

		/// <summary>
		/// アイテムIDからLargeItemのMaskのアセットパスを生成します.
		/// </summary>
		public static string GetLargeItemAssetMaskPath(int _itemId) {
			string path = null;

			switch (JudgeItemCategory(_itemId)) {
			case ResourceManager.ITEM_RES_CATEGORY.SOUL:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.FRAGMENT:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.ORB:
				break;
			case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
				// Mask counterpart of the base path above, with "_mask" instead of "_base";
				// non-equipment IDs return null.
				path = DIR_EQUIP_ICON_256 + GetItemResName(_itemId, false) + "_mask";
				break;
			case ResourceManager.ITEM_RES_CATEGORY.CONSUME:
				break;
			}

			return path;
		}

		/// <summary>
		/// オーブ関連のItemIdからオーブ関係のカテゴリを取得します.
		/// </summary>
		public static ItemConst.OrbCategory JudgeOrbCategory(int _itemId) {
			// The upper limit is tested first, so an ID such as 800000 is OTHER even though a
			// division test below could match it.
			if (ORB_ID_LIMIT < _itemId) {
				return ItemConst.OrbCategory.OTHER;
			}

			//オーブの欠片の土台であるかを判定
			if (_itemId / ORB_CORE_FRAGMENT_ID_RULE == 1) {
				// 740000 must be tested before 730000 because IDs 740000-749999 also give 1 when
				// divided by 730000; for the same reason 620000 is tested before 610000.
				return ItemConst.OrbCategory.ORB_CORE_FRAGMENT;
			}

			//オーブの欠片であるかを判定
			if (_itemId / ORB_FRAGMENT_ID_RULE == 1) {
				return ItemConst.OrbCategory.ORB_FRAGMENT;
			}

			//オーブの土台であるかを判定
			if (_itemId / ORB_CORE_ID_RULE == 1) {
				return ItemConst.OrbCategory.ORB_CORE;
			}

			//オーブであるかを判定
			if (_itemId / ORB_ID_RULE == 1) {
				return ItemConst.OrbCategory.ORB;
			}

			// IDs under 610000 end here, including 600000-609999, which JudgeItemCategory counts
			// as orbs.
			return ItemConst.OrbCategory.OTHER;
		}

		/// <summary>
		/// オーブのItemIdから素材IDを取得します.
		/// </summary>
		public static int GetOrbBaseItemId(int _itemId, ItemConst.OrbCategory _orbCategory) {
			// OTHER keeps the ID unchanged, so a caller formatting the result as a serial gets the
			// full ID.
			int prosessedItemId = _itemId;

			switch (_orbCategory) {
			case ItemConst.OrbCategory.ORB_CORE_FRAGMENT:
				// Example: core fragment 740003 gives serial 3.
				prosessedItemId = _itemId % ORB_CORE_FRAGMENT_ID_RULE;
				break;
			case ItemConst.OrbCategory.ORB_FRAGMENT:
				prosessedItemId = _itemId % ORB_FRAGMENT_ID_RULE;
				break;
			case ItemConst.OrbCategory.ORB_CORE:
				prosessedItemId = _itemId % ORB_CORE_ID_RULE;
				break;
			case ItemConst.OrbCategory.ORB:
				prosessedItemId = _itemId % ORB_ID_RULE;
				break;
			}

			return prosessedItemId;
		}

		//その他アイテムリソース参照

		/// <summary>
		/// その他アイテムのアセットパスを生成します.
		/// </summary>
		public static string GetOtherItemAssetPath(int _contentType, int _contentId) {
			// Content type 5 uses the medal atlas chosen from the ID; every other type uses the
			// shared other-item atlas.
			string path = string.Empty;

			switch (_contentType) {
			//商店アイコン
			case 5:
				path = GetTokenAssetPath(_contentId);
				break;
			default:
				path = DIR_CONSUME_ICON + ASSET_OTHER_ITEM;
				break;
			}

			return path;
		}

		/// <summary>
		/// その他アイテムアイコンの取得.
		/// </summary>
		public bool LoadOtherItemIcon(int _contentType, int _contentId, Action<Sprite> _callback) {
			string assetPath = GetOtherItemAssetPath(_contentType, _contentId);
			string resName = GetOtherItemResName(_contentType, _contentId);

			if (String.IsNullOrEmpty(assetPath)) {
				return false;
			}
			
			// The directory is recovered by cutting the file name off the end of the path.
			string assetFile = GetOtherItemAssetFileName(_contentType, _contentId);
			LoadSpriteInAtlas(assetPath.Substring(0, assetPath.Length - assetFile.Length), assetFile, resName, _callback);
			
			return true;
		}

		public Sprite FetchOtherItemIcon(int _contentType, int _contentId) {
			// The ID goes through Item.ConvertResourceId first, so path, file and sprite name are
			// all built from the converted value.
			_contentId = Item.ConvertResourceId(_contentId);
			var assetPath = GetOtherItemAssetPath(_contentType, _contentId);
			var assetFileName = GetOtherItemAssetFileName(_contentType, _contentId);

			var resName = GetOtherItemResName(_contentType, _contentId);

			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			UnityEngine.Object target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});
			return (Sprite)target;
		}

		public static string GetOtherItemAssetFileName(int _contentType, int _contentId) {
			string fileName = null;

			switch (_contentType) {
			//商店アイコン
			case 5:
				fileName = GetTokenAssetFileName(_contentId);
				break;
			default:
				fileName = ASSET_OTHER_ITEM;
				break;
			}

			return fileName;
		}

		public static string GetOtherItemResName(int _contentType, int _contentId) {
			string resName = null;
			switch (_contentType) {
			// Types 1 and 2 use one fixed sprite per type, e.g. "icon_1_0", and type 6 always uses
			// "icon_6_6000".
			case 1:
			case 2:
				resName = "icon_" + _contentType + "_0";
				break;
			case 6:
				resName = "icon_" + _contentType + "_6000";
				break;
			case 9:
				// Type 9 rounds the ID down to a multiple of 10000: 123456 gives "icon_9_120000".
				resName = "icon_" + _contentType + "_" + (_contentId - (_contentId % 10000));
				break;
			case 3:
			case 5:
				// Types 3 and 5 append the ID as it is, e.g. type 5 with 5060 gives "icon_5_5060"
				// in atlas icon_medal_001; unlisted types leave the name null.
				resName = "icon_" + _contentType + "_" + _contentId;
				break;
			}

			return resName;
		}

		/// <summary>
		/// ショップアイコンリソース参照.
		/// </summary>
		public static string GetShopIconAssetPath() {
			return DIR_CONSUME_ICON + ASSET_SHOP_ICON;
		}

		public bool LoadShopIcon(string _resName, Action<Sprite> _callback) {
			var assetPath = GetShopIconAssetPath();
			if (String.IsNullOrEmpty(assetPath)) {
				return false;
			}

			// The directory and file are passed separately, matching GetShopIconAssetPath split
			// into its two parts.
			LoadSpriteInAtlas(DIR_CONSUME_ICON, ASSET_SHOP_ICON, _resName, _callback);

			return true;
		}

		public Sprite FetchShopIcon(string _resName) {
			var assetPath = DIR_CONSUME_ICON + ASSET_SHOP_ICON;
			var assetFileName = ASSET_SHOP_ICON;

			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == _resName;
			});
			return (Sprite)target;
		}

		/// <summary>
		/// キャラ枠のリソース名を取得します.
		/// </summary>
		public static string GetCharacterFrameAssetPath() {
			return DIR_CHARACTER_FRAME_PATH + DIR_CHARACTER_FRAME_FILE;
		}


		public Sprite FetchCharacterFrame(int _grade) {
			//全体格を検索する
			string assetPath = DIR_CHARACTER_FRAME_PATH + DIR_CHARACTER_FRAME_FILE;
			string assetFileName = DIR_CHARACTER_FRAME_FILE;
			// {0:00} pads to two digits, so grade 3 gives "frm_character_03"; frame, type and star
			// sprites all come from the one frm_character atlas.
			string resName = string.Format("frm_character_{0:00}", _grade);

			
			
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			return (Sprite)target;
		}

		public Sprite FetchCharacterType(int _type) {
			string assetPath = DIR_CHARACTER_FRAME_PATH + DIR_CHARACTER_FRAME_FILE;
			string assetFileName = DIR_CHARACTER_FRAME_FILE;
			string resName = string.Format("icon_character_type_{0}", _type);

			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			return (Sprite)target;
		}

		public Sprite FetchCharacterStar(int _star) {
			//全体格を検索する
			string assetPath = DIR_CHARACTER_FRAME_PATH + DIR_CHARACTER_FRAME_FILE;
			string assetFileName = DIR_CHARACTER_FRAME_FILE;
			// Stars use the same padding, so 5 stars give "frm_star_05".
			string resName = string.Format("frm_star_{0:00}", _star);
			
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			return (Sprite)target;
		}

		public Sprite FetchCharacterDetailSprite(string _resName) {
			// Character detail sprites share one atlas, and the caller supplies the exact sprite
			// name.
			string assetPath = DIR_SCENE_CHARACTER + ASSET_CHARACTER_DETAIL;
			string assetFileName = ASSET_CHARACTER_DETAIL;

			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			if (sprites == null) {
				return null;
			}
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == _resName;
			});
			return (Sprite)target;
		}

		public static string GetCharacterDetailAssetPath() {
			return DIR_SCENE_CHARACTER + ASSET_CHARACTER_DETAIL;
		}

		/// <summary>
		/// 装備枠のリソース名を取得します.
		/// </summary>
		public Sprite FetchEquipmentFrame(int _type, int _star) {
			//全体格を検索する
			string assetPath = DIR_EQUIP + ASSET_EQUIPMENT_FRAME;
			string assetFileName = ASSET_EQUIPMENT_FRAME;
			// The star is shifted down by one, so type 2 with star 1 gives "icon_equip_base2_00".
			string resName = string.Format("icon_equip_base{0}_{1:00}", _type, _star - 1);
			
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			return (Sprite)target;
		}

		public static string GetEquipmentFrameAssetPath() {
			return DIR_EQUIP + ASSET_EQUIPMENT_FRAME;
		}

		//ギルド
		public Sprite FetchGuildSprite(string _resName) {
			// Guild sprites share one atlas, and the caller supplies the exact sprite name.
			string assetPath = DIR_SCENE_GUILD + ASSET_GUILD_DETAIL;
			string assetFileName = ASSET_GUILD_DETAIL;
			
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			if (sprites == null) {
				return null;
			}
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == _resName;
			});
			return (Sprite)target;
		}
		
		public static string GetGuildAssetPath() {
			return DIR_SCENE_GUILD + ASSET_GUILD_DETAIL;
		}

		public Sprite FetchOrbFrame(int _grade, ItemConst.OrbCategory _orbCategory) {
			// For OrbCategory.OTHER, the path, file name and sprite name are all null.
			string assetPath = GetOrbFrameAssetPath(_orbCategory);
			string assetFileName = GetOrbFrameAssetFileName(_orbCategory);
			string resName = GetOrbFrameResName(_grade, _orbCategory);

			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});

			// The as-cast returns null when no sprite matched instead of throwing.
			return target as Sprite;
		}

		/// <summary>
		/// オーブ枠リソースのパスを生成します.
		/// </summary>
		public static string GetOrbFrameAssetPath(ItemConst.OrbCategory _orbCategory) {
			string assetFileName = GetOrbFrameAssetFileName(_orbCategory);
			// The path is null whenever the file name is null, which happens only for OTHER.
			return assetFileName != null ? DIR_ORB_FRAME + assetFileName : null;
		}

		/// <summary>
		/// オーブ枠ファイル名を生成します.
		/// </summary>
		public static string GetOrbFrameAssetFileName(ItemConst.OrbCategory _orbCategory) {
			string assetFileName = null;
			switch (_orbCategory) {
			case ItemConst.OrbCategory.ORB_CORE_FRAGMENT:
				assetFileName = ASSET_ORB_CORE_FRAGMENT;
				break;
			case ItemConst.OrbCategory.ORB_FRAGMENT:
				assetFileName = ASSET_ORB_FRAGMENT;
				break;
			case ItemConst.OrbCategory.ORB_CORE:
				assetFileName = ASSET_ORB_CORE;
				break;
			case ItemConst.OrbCategory.ORB:
				assetFileName = ASSET_ORB;
				break;
			}
			return assetFileName;
		}

		public static string GetOrbFrameResName(int _grade, ItemConst.OrbCategory _orbCategory) {
			string resName = null;

			// The grade picks a frame index shared by all four orb frame kinds, and only the
			// prefix differs: frame 3 of an orb core is "orb_core_frame_03".
			var frameNumber = GetFrameNumber(_grade);

			//GRADE で　Borderの色を判定
			switch (_orbCategory) {
			case ItemConst.OrbCategory.ORB_CORE_FRAGMENT:
				resName = string.Format("orb_core_fragment_frame_{0:D2}", frameNumber);
				break;
			case ItemConst.OrbCategory.ORB_FRAGMENT:
				resName = string.Format("orb_fragment_frame_{0:D2}", frameNumber);
				break;
			case ItemConst.OrbCategory.ORB_CORE:
				resName = string.Format("orb_core_frame_{0:D2}", frameNumber);
				break;
			case ItemConst.OrbCategory.ORB:
				resName = string.Format("orb_frame_{0:D2}", frameNumber);
				break;
			}

			return resName;
		}

		/// <summary>
		/// Grade から その Grade が属する枠Indexを取得します.
		/// </summary>
		private static int GetFrameNumber(int _grade) {
			int frameNumber = 0;
			// Takes the value of the first entry, in the collection's enumeration order, whose key
			// is at least the grade; this gives a grade band only if the keys come in ascending
			// order, and a grade above every key yields 0.
			foreach (var item in CharacterConst.GRADE_TO_BORDER_COLOR) {
				if (_grade <= item.Key) {
					frameNumber = item.Value.ToInt();
					break;
				}
			}
			return frameNumber;
		}

        //課金アイコン
        public static string GetPurchaseAssetPath(string _resId) {
			// Every purchase icon lives in the single "shop_diamond" atlas, and the sprite name is
			// the resource ID itself.
			return DIR_PURCHASE_ICON + GetPurchaseAssetFileName(_resId);
		}

		public static string GetPurchaseAssetFileName(string _tierId) {
            // The tier ID is not used; string.Format with no arguments returns the text as it is.
            return string.Format("shop_diamond");
        }

		public static string GetPurchaseResName(string _resId) {
			return _resId;
		}
		
		/// <summary>
		/// 課金アイコンの取得.
		/// </summary>
		public bool LoadPurchaseIcon(string _resId, Action<Sprite> _callback) {
			string assetFile = GetPurchaseAssetFileName(_resId);
			string resName = GetPurchaseResName(_resId);
			
			if (String.IsNullOrEmpty(assetFile)) {
				return false;
			}
			
			// The directory and file are passed separately, matching GetPurchaseAssetPath split
			// into its two parts.
			LoadSpriteInAtlas(DIR_PURCHASE_ICON, assetFile, resName, _callback);
			
			return true;
		}
		
		public Sprite FetchPurchaseIcon(string _resId) {
			string assetPath = GetPurchaseAssetPath(_resId);
			string assetFileName = GetPurchaseAssetFileName(_resId);
			
			string resName = GetPurchaseResName(_resId);
			
			UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(assetPath, assetFileName);
			if (sprites == null) {
				return null;
			}
			
			var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
				return item.name == resName;
			});
			
			return (Sprite)target;
		}

        //【ゲーム内】大まかなアセットパスと、指定ディレクトリ名と、リソース名を基にそのスプライトを返す
        public Sprite FetchGlobalSprite(string _path , string _fileName , string _resName)
        {
            // _path needs a trailing slash: "Equipment/Icon/" with file "x" gives
            // "Localized/global/Equipment/Icon/x".
            var _assetPath = DIR_IMAGE_GLOBAL + _path+ _fileName;
            UnityEngine.Object[] sprites = FetchWithSubAssets<Sprite>(_assetPath, _fileName);
            if (sprites == null)
            {
                return null;
            }

            var target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
                return item.name == _resName;
            });

            return (Sprite)target;
        }

		/// <summary>
		/// AssetBundleの状態取得処理.
		/// </summary>
		/// <param name="_assetPath">AssetBundleのパス.</param>
		public AssetBundleManager.LoadingState GetLoadingState(string _assetPath) {
			return abm.GetLoadingState(_assetPath);
		}

		/// <summary>
		/// AssetBundle存在チェック.
		/// </summary>
		/// <param name="_assetPath">AssetBundleのパス.</param>
		public bool IsExist(string _assetPath) {
			return abm.IsExist(_assetPath);
		}

		/// <summary>
		/// スプライトの読み込み
		/// </summary>
		public void Load (string _assetPath, AssetType _assetType)
		{
			abm.Load(_assetPath, _assetType, true);
		}

		/// <summary>
		/// AssetBundle取得処理.
		/// </summary>
		/// <param name="_assetPath">AssetBundleのパス.</param>
		public T Fetch<T>(string _assetPath) where T : UnityEngine.Object {
			return abm.Fetch<T>(_assetPath);
		}

		public UnityEngine.Object Fetch(string _assetPath){
			return Fetch<UnityEngine.Object>(_assetPath);
		}

		public UnityEngine.Object[] FetchWithSubAssets<T>(string _assetPath, string _assetName) where T : UnityEngine.Object
		{
			return abm.FetchWithSubAssets<T>(_assetPath, _assetName);
		}

		/// <summary>
		/// AssetBundle破棄処理.
		/// </summary>
		/// <param name="_assetPath">AssetBundleパス.</param>
		/// <param name="_isUnload">AssetBundleインスタンスを強制的に破棄するかどうかのフラグ.</param>
		public void Unload(string _assetPath, bool _isUnload = false) {
			// The second argument is fixed to false and _isUnload goes in third; UnloadForce
			// passes true for both.
			abm.Unload(_assetPath, false, _isUnload);
		}

		/// <summary>
		/// AssetBundle破棄強制処理.
		/// </summary>
		/// <param name="_assetPath">AssetBundleパス.</param>
		public void UnloadForce(string _assetPath) {
			abm.Unload(_assetPath, true, true);
		}

		/// <summary>
		/// AssetBundle全破棄処理
		/// </summary>
		public void UnloadAll () {
			// Runs during error recovery after the ignore list is cleared, so that call covers
			// every bundle.
			abm.UnloadAll(true);
		}

		/// <summary>
		/// AssetBundle更新処理.
		/// </summary>
		public void CheckAssetBundles() {
			// Starts an update check only in the UNCHECKED state; later calls do nothing until
			// ResetState or the manager changes that state.
			if(abm.updateInfo.state != AssetBundleManager.UpdateState.UNCHECKED){
				return;
			}
			
			abm.CheckUpdate();
		}

		public void UpdateAssetBundles(bool _isDownload) {
			abm.ExecuteUpdate(_isDownload);
		}

		public void Commit() {
			abm.Commit();
		}

		public IEnumerator CacheClear() {
			// An iterator, so it does nothing unless it is run as a coroutine, e.g. via
			// StartCoroutine.
			yield return abm.ClearCache();
		}

		public void ResetState() {
			abm.ResetState();
		}

		/// <summary>
		/// 更新状態取得処理.
		/// </summary>
		public AssetBundleManager.UpdateInfomation GetUpdateState() {
			return abm.updateInfo;
		}

		/// <summary>
		/// ダウンロードの残り数を返します.
		/// </summary>
		public int GetLoadingCount()
		{
			return abm.GetLoadingCount();
		}

		/// <summary>
		/// ロード失敗イベントの登録
		/// </summary>
		public void RegisterErrorEventHandler(Action<string, WWWextention.WWWErrorCode, string> _handler) {
			// Adding the same handler twice makes it run twice per error; each
			// UnRegisterErrorEventHandler call removes one copy.
			abm.onErrorEvent += _handler;
		}

		/// <summary>
		/// ロード失敗イベントの登録解除
		/// </summary>
		public void UnRegisterErrorEventHandler(Action<string, WWWextention.WWWErrorCode, string> _handler) {
			abm.onErrorEvent -= _handler;	
		}

		/// <summary>
		/// リソースDL失敗時の処理
		/// </summary>
		private static void ResourcesDownloadErrorHandler(string _path, WWWextention.WWWErrorCode _error, string _message) {
			// Error events also arrive with SUCCESS, and those are ignored.
			if( _error == WWWextention.WWWErrorCode.SUCCESS ) {
				return;
			}

			// リソースロード処理中に中断された時、強制終了時のメモリ開放処理。
			ResourceManager.Instance.ShowDownloadErrorPopup( _message );
		}

		/// <summary>
		/// Guard allowing only one download-error dialog at a time; it is set on display and
		/// cleared only when the dialog is answered.
		/// </summary>
		private bool executedDLErrorPopup = false;

		private void ShowDownloadErrorPopup( string _message ) {
			// Failures reported while a dialog is already open are dropped, so a run of failed
			// downloads shows only one dialog.
			if( executedDLErrorPopup == true ) {
				return;
			}
			
			// Set before any teardown, so any further error event raised during the unload below
			// returns at the guard.
			executedDLErrorPopup = true;


			// 2重登録されるのを防ぐ
			ClearIgnoreList();

			// リソースアインロード
			UnloadAll();
			// ステート初期化
			ResetState();


			// ダイアログ
			MessageBox.Show( 
			                I18n.Instance.t("error_resource_dl" , "error") + "\n("+ _message + ")" , 
			                (_sender , _result) => {
								// From the title scene the screen fades over 0.2 s, from the start
								// scene it fades at once, and from any other scene it loads START;
								// the guard is cleared only after this, once the user answers.
								if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.TITLE) {
				            		// タイトルからの場合、WebViewからのリロードになるためいったんフェードアウトを挟む
				         		   	LoadingManager.Instance.FadeIn(0.2f, false);
				        		} else if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.START) {
				            		// ちょっと時間がかかるのでフェードアウトしちゃう
				            		LoadingManager.Instance.FadeIn(0f, false);
				        		} else {
				            		SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
				        		}

			                	// エラーポップアップ処理終了
			                	executedDLErrorPopup = false;
							});
		}

		/// <summary>
		/// WWWProgress中かどうかの判定と、進行状況を返します
		/// </summary>
		public bool GetWWWProgress( out float progress ) {
			// The out parameter receives the progress, and the return value tells whether a
			// download is running.
			progress = abm.WwwProgress.progress;
			return abm.WwwProgress.isDownLoading;
		}

		/// <summary>
		/// 破棄してはならないAssetBundleのリストを指定します。
		/// </summary>
		public void SetIgnoreList( IgnoreUnloadBundleList list ) {
			// The listed bundles are spared by unloads until ClearIgnoreList runs; the error popup
			// clears the list before it calls UnloadAll.
			abm.SetIgnoreList( list );
		}

		/// <summary>
		/// 破棄してはならないAssetBundleのリストを指定解除します
		/// </summary>
		public void ClearIgnoreList() {
			abm.ClearIgnoreList();
		}
	}
}
