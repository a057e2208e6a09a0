/*
 * Resolves the active locale and serves translated strings from tab-separated text tables, keeping
 * one cached table per file name. The static side turns an available-language list into lazily
 * built lookups between system languages, locale codes, locale ids and font paths.
 * UpdateAvailableLanguage swaps that list, clears the lookups and applies the locale again. The
 * singleton picks its locale on first access, and Load, LoadFromResourcesFolder or PreLoad fill
 * the text tables later; until a table reports loaded, t returns the key itself. Empty file names
 * and names listed as ignored both resolve to the main table.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Saga
{
    public class I18n
    {
        const string DEFAULT_FILE = "main";
        const string SKILL_FILE = "skills";
        const string SKILL_AUTO_FILE = "skills_auto";
        const string ERROR_FILE = "error";
        const string EVENT_FILE = "event";
        const string EVENT_DATA_FILE = "event_data";
        const string ITEM_FILE = "item";
        const string EQUIPMENT_FILE = "equipment";
        const string CHARACTER_FILE = "characters";
        const string BLACKSMITH_FILE = "blacksmith";
        const string INVENTORY_FILE = "inventory";
        const string ACHIEVEMENT_FILE = "achievement";
        const string ARENA_FILE = "arena";
        const string OPTION_FILE = "option";
        const string GACHA_FILE = "gacha";
        const string CHARACTER_LIST_FILE = "character_list";
        const string GUILD_FILE = "guild";
        const string QUEST_FILE = "quest";
        const string TOWER_FILE = "tower";
        const string CONNECTBATTLE_FILE = "connectbattle";
        const string CHAT_FILE = "chat";
        const string TUTORIAL_FILE = "tutorial";
        const string STASH_FILE = "stash";
        const string FRIEND_FILE = "friend";
        const string HOME_FILE = "home";
        const string RENTAL_FILE = "rental";
        const string LOADING_FILE = "loading";
        const string PURCHASE_FILE = "purchase";
        const string SHOP_FILE = "shop";

        /// <summary>
        /// Example: locale code zh_CN and file name banner give Localized/zh_CN/Image/banner, since
        /// GetImagePath fills both placeholders.
        /// </summary>
        const string LOCALIZED_IMAGE_PATH = "Localized/{LCID}/Image/{fileName}";

        /// <summary>
        /// Written only through the localeId property, whose setter also calls
        /// DeviceInfo.ResetLocale.
        /// </summary>
        int m_localeId;
        /// <summary>
        /// Text tables keyed by file name. The dictionary is null until SetLocale or changeLocale
        /// creates it, but Instance always sets a locale first, so access through Instance finds it
        /// present.
        /// </summary>
        Dictionary<string, LocalizedTextDictionary> cachedTexts;

        /// <summary>
        /// Tables that PreLoad requests and IsPreLoaded checks. The error table comes from
        /// Resources and the rest come from asset bundles.
        /// </summary>
        string[] PRELOADS = new string[] {
            DEFAULT_FILE, SKILL_FILE, SKILL_AUTO_FILE, ERROR_FILE, EVENT_DATA_FILE,
            ITEM_FILE, EQUIPMENT_FILE, CHARACTER_FILE, SHOP_FILE
        };

        /// <summary>
        /// File names that never get a table of their own. Load, Unload, IsLoaded, t, Keys,
        /// ContainsKey and Count all treat them as DEFAULT_FILE, so their keys must live in the
        /// main table.
        /// </summary>
        string[] IGNORE_TEXTS = new string[] {
            EVENT_FILE, BLACKSMITH_FILE, INVENTORY_FILE, ACHIEVEMENT_FILE, ARENA_FILE,
            OPTION_FILE, GACHA_FILE, CHARACTER_LIST_FILE, GUILD_FILE, QUEST_FILE,
            TOWER_FILE, CONNECTBATTLE_FILE, CHAT_FILE, TUTORIAL_FILE, STASH_FILE,
            FRIEND_FILE, HOME_FILE, RENTAL_FILE, LOADING_FILE, PURCHASE_FILE
        };

        static I18n instance = null;
        public static string DUMMY_FONT_PATH = "Fonts/Default";

        /// <summary>
        /// Built-in language list with one entry, used until UpdateAvailableLanguage replaces it.
        /// Every lookup below is derived from whichever list is current.
        /// </summary>
        static List<AvailableLanguage> AVAILABLE_LANGUAGE_LIST = new List<AvailableLanguage>() {
            new AvailableLanguage("zh_CN", 5, "Localized/Fonts/NotoSansCJKsc-Regular", new List<SystemLanguage>() { SystemLanguage.ChineseSimplified })
        };

        /// <summary>
        /// False until the first UpdateAvailableLanguage callback runs. From then on, each later
        /// callback calls Unload on its path before reading the asset.
        /// </summary>
        static bool _flagUnloadAvailableLanguage = false;
        /// <summary>
        /// Lookups built from AVAILABLE_LANGUAGE_LIST on first use. Setting them back to null makes
        /// the next call rebuild them from the current list.
        /// </summary>
        static Dictionary<SystemLanguage, int> _convertSystemLanguageToLocaleId = null;
        static Dictionary<string, int> _convertLocaleCodeToLocaleId = null;
        static Dictionary<int, string> _convertLocaleIdToFontPath = null;
        static Dictionary<int, string> _LCIDS = null;
        static ArrayList _availableLocaleCodeList = null;

        public static I18n Instance
        {
            get
            {
                // The instance is stored before LoadLocale runs because LoadLocale calls SetLocale
                // through the static field.
                if (instance == null)
                {
                    instance = new I18n();
                    LoadLocale();
                }
                return instance;
            }
        }

        static void LoadLocale()
        {
            int id = DEFAULT_LOCALE_ID;
            // A stored locale_id wins. Otherwise Simplified Chinese is mapped through the language
            // list, falling back to the default id; SetLocale then swaps any id missing from the
            // list for the default.
            if (EncryptedPlayerPrefs.HasKey("locale_id"))
            {
                id = EncryptedPlayerPrefs.GetInt("locale_id", 0);
            }
            else
            {
                SystemLanguage language = SystemLanguage.ChineseSimplified;
                id = ConvertSystemLanguageToLocaleId(language);
            }
            instance.SetLocale(id);
        }

        /// <summary>
        /// Looked up like any other code, so a code missing from the list yields the first entry's
        /// id.
        /// </summary>
        public static int DEFAULT_LOCALE_ID
        {
            get { return ConvertLocaleCodeToLocaleId("zh-CN"); }
        }

        public static IEnumerator UpdateAvailableLanguage(string path)
        {
            bool firstLoading = true;
            // The callback may run later than this call. Whether or not it delivers an asset, it
            // clears firstLoading, which releases the wait below.
            Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, (UnityEngine.Object almd) => {
                if (_flagUnloadAvailableLanguage)
                {
                    Singleton<ResourceManager>.Instance.Unload(path, false);
                }
                _flagUnloadAvailableLanguage = true;
                // A null asset keeps the current list, yet the lookups are still cleared and the
                // locale is applied again.
                if (almd != null)
                {
                    AVAILABLE_LANGUAGE_LIST = (almd as AvailableLanguageMasterData).availableLanguage;
                }
                firstLoading = false;
            }, false);

            // The coroutine yields every frame and only continues once the callback has run.
            while (firstLoading) {
                yield return null;
            }

            // Clearing every lookup forces them to be rebuilt from the new list before LoadLocale
            // checks the stored id against it.
            _convertSystemLanguageToLocaleId = null;
            _convertLocaleCodeToLocaleId = null;
            _convertLocaleIdToFontPath = null;
            _LCIDS = null;
            _availableLocaleCodeList = null;
            LoadLocale();
            // Saves the id that was actually applied, which is the default if the stored id is no
            // longer listed.
            EncryptedPlayerPrefs.SetInt("locale_id", Instance.localeId);
        }

        static int ConvertSystemLanguageToLocaleId(SystemLanguage sl)
        {
            if (_convertSystemLanguageToLocaleId == null)
            {
                _convertSystemLanguageToLocaleId = new Dictionary<SystemLanguage, int>();
                foreach (var language in AVAILABLE_LANGUAGE_LIST)
                {
                    for (int i = 0; i < language.systemLanguage.Count; i++)
                    {
                        // Dictionary.Add throws on a duplicate key, so a given SystemLanguage may
                        // appear in only one entry.
                        _convertSystemLanguageToLocaleId.Add(language.systemLanguage[i], language.localeId);
                    }
                }
            }
            if (_convertSystemLanguageToLocaleId.ContainsKey(sl))
            {
                return _convertSystemLanguageToLocaleId[sl];
            }
            // System languages that no entry lists fall back to the default id.
            return DEFAULT_LOCALE_ID;
        }

        public static int ConvertLocaleCodeToLocaleId(string localeCode)
        {
            if (_convertLocaleCodeToLocaleId == null)
            {
                _convertLocaleCodeToLocaleId = new Dictionary<string, int>();
                foreach (var language in AVAILABLE_LANGUAGE_LIST)
                {
                    // Locale codes must be unique across entries, because Add throws on
                    // duplicates.
                    _convertLocaleCodeToLocaleId.Add(language.localeCode, language.localeId);
                }
            }
            if (_convertLocaleCodeToLocaleId.ContainsKey(localeCode))
            {
                return _convertLocaleCodeToLocaleId[localeCode];
            }
            // An unknown code yields the first entry's id. With an empty language list, First
            // throws InvalidOperationException.
            return _convertLocaleCodeToLocaleId.First().Value;
        }

        static string ConvertLocaleIdToFontPath(int localeId)
        {
            if (_convertLocaleIdToFontPath == null)
            {
                _convertLocaleIdToFontPath = new Dictionary<int, string>();
                foreach (var language in AVAILABLE_LANGUAGE_LIST)
                {
                    _convertLocaleIdToFontPath.Add(language.localeId, language.fontPath);
                }
            }
            if (_convertLocaleIdToFontPath.ContainsKey(localeId))
            {
                return _convertLocaleIdToFontPath[localeId];
            }
            // Locales without a listed font get DUMMY_FONT_PATH.
            return DUMMY_FONT_PATH;
        }

        public string GetTextFromLocaleId(int localeId)
        {
            if (LCIDS.ContainsKey(localeId))
            {
                // Example: an id listed with code zh_CN looks up language_zh_CN. OPTION_FILE and
                // GUILD_FILE are both ignored names, so both branches actually read the main
                // table.
                return t("language_" + LCIDS[localeId], OPTION_FILE);
            }
            return t("guild_language_free", GUILD_FILE);
        }

        public string GetTextFromLocaleCode(string localeCode)
        {
            return t("language_" + localeCode, OPTION_FILE);
        }

        public string GetOmissionTextFromLocaleId(int localeId)
        {
            if (LCIDS.ContainsKey(localeId))
            {
                // An empty file name also means the main table. Unlisted ids return empty text
                // rather than a key.
                return t("chat_language_" + LCIDS[localeId], string.Empty);
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps locale id to locale code. SetLocale and changeLocale also use it as the membership
        /// test for rejecting unknown ids.
        /// </summary>
        static Dictionary<int, string> LCIDS
        {
            get
            {
                if (_LCIDS == null)
                {
                    _LCIDS = new Dictionary<int, string>();
                    foreach (var language in AVAILABLE_LANGUAGE_LIST)
                    {
                        _LCIDS.Add(language.localeId, language.localeCode);
                    }
                }
                return _LCIDS;
            }
        }

        public static string ConvertLocaleIdToLocaleCode(int localeId)
        {
            if (LCIDS.ContainsKey(localeId))
            {
                return LCIDS[localeId];
            }
            return string.Empty;
        }

        /// <summary>
        /// Locale codes in list order. The same instance is returned on every call, so a change
        /// made by one caller is seen by all.
        /// </summary>
        public static ArrayList AvailableLocaleCodeList
        {
            get
            {
                if (_availableLocaleCodeList == null)
                {
                    _availableLocaleCodeList = new ArrayList();
                    foreach (var language in AVAILABLE_LANGUAGE_LIST)
                    {
                        _availableLocaleCodeList.Add(language.localeCode);
                    }
                }
                return _availableLocaleCodeList;
            }
        }

        public int localeId
        {
            get { return m_localeId; }
            private set
            {
                m_localeId = value;
                // Every assignment calls DeviceInfo.ResetLocale, even one that stores the same id
                // again.
                DeviceInfo.ResetLocale();
            }
        }

        public string localeCode
        {
            // The indexer throws for an unlisted id. SetLocale and changeLocale only store listed
            // ids, or the default taken from the list.
            get { return LCIDS[localeId]; }
        }

        public string fontPath
        {
            get { return ConvertLocaleIdToFontPath(localeId); }
        }

        public bool isJapanese
        {
            // True only when the current code is exactly "ja". Image loaders and I18nText branch
            // on this.
            get { return localeCode == "ja"; }
        }

        /// <summary>
        /// Drops every cached table, so callers must load tables again for the new locale.
        /// changeLocale, by contrast, reloads the tables already cached.
        /// </summary>
        public void SetLocale(int _localeId)
        {
            if (LCIDS.ContainsKey(_localeId) == false)
            {
                _localeId = DEFAULT_LOCALE_ID;
            }
            localeId = _localeId;
            if (cachedTexts == null)
            {
                cachedTexts = new Dictionary<string, LocalizedTextDictionary>();
            }
            UnloadAll();
        }

        /// <summary>
        /// Reloads the tables cached so far under the new locale. When no cache exists yet, it only
        /// creates an empty one.
        /// </summary>
        public void changeLocale(int _localeId)
        {
            if (LCIDS.ContainsKey(_localeId) == false)
            {
                _localeId = DEFAULT_LOCALE_ID;
            }
            localeId = _localeId;
            if (cachedTexts == null)
            {
                cachedTexts = new Dictionary<string, LocalizedTextDictionary>();
                return;
            }
            ReLoad();
        }

        public bool CheckIgnoreFile(string fileName)
        {
            return Array.IndexOf(IGNORE_TEXTS, fileName) != -1;
        }

        public void ReLoad()
        {
            string[] fileNames = new string[cachedTexts.Count];
            cachedTexts.Keys.CopyTo(fileNames, 0);
            var oldTexts = cachedTexts;
            // The cache is replaced before reloading, so the new locale's tables are fetched under
            // the same file names, each from where it was loaded before.
            cachedTexts = new Dictionary<string, LocalizedTextDictionary>();
            foreach (var fileName in fileNames)
            {
                if (oldTexts[fileName].isFromResources)
                {
                    LoadFromResourcesFolder(fileName);
                }
                else
                {
                    // Tables loaded from bundles report not loaded again until their callbacks
                    // run.
                    Load(fileName);
                }
            }
        }

        public void PreLoad()
        {
            foreach (var fileName in PRELOADS)
            {
                // The error table is read from Resources synchronously and does not wait on asset
                // bundles.
                if (fileName == ERROR_FILE)
                {
                    LoadFromResourcesFolder(ERROR_FILE);
                }
                else
                {
                    Load(fileName);
                }
            }
        }

        /// <summary>
        /// The table is registered before its asynchronous load completes, so repeated calls during
        /// loading return early. IsLoaded tells whether the data has arrived.
        /// </summary>
        public void Load(string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (cachedTexts.ContainsKey(_fileName))
            {
                return;
            }
            var dictionary = new LocalizedTextDictionary();
            cachedTexts.Add(_fileName, dictionary);
            cachedTexts[_fileName].Load(_fileName, localeCode);
        }

        /// <summary>
        /// Unlike Load, this does not send empty or ignored names to the main table, and it
        /// finishes synchronously.
        /// </summary>
        public void LoadFromResourcesFolder(string _fileName)
        {
            if (cachedTexts.ContainsKey(_fileName))
            {
                return;
            }
            var dictionary = new LocalizedTextDictionary();
            cachedTexts.Add(_fileName, dictionary);
            cachedTexts[_fileName].LoadFromResourcesFolder(_fileName, localeCode);
        }

        /// <summary>
        /// Returns true in every case, whether or not a table was removed.
        /// </summary>
        public bool Unload(string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (cachedTexts.ContainsKey(_fileName))
            {
                cachedTexts.Remove(_fileName);
            }
            return true;
        }

        public void UnloadAll()
        {
            // Keys are copied first because Unload removes entries, and changing a dictionary
            // while enumerating it throws.
            string[] fileNames = new string[cachedTexts.Count];
            cachedTexts.Keys.CopyTo(fileNames, 0);
            for (int i = 0; i < fileNames.Length; i++)
            {
                Unload(fileNames[i]);
            }
        }

        public bool IsLoaded(string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            // A table can be registered but still waiting for its bundle; in that case this
            // returns false.
            return cachedTexts.ContainsKey(_fileName) && cachedTexts[_fileName].isLoaded;
        }

        public bool IsPreLoaded()
        {
            for (int i = 0; i < PRELOADS.Length; i++)
            {
                if (IsLoaded(PRELOADS[i]) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resolution order: an empty key gives empty text, an unloaded table gives the key back,
        /// and a missing key also gives the key back. The key therefore doubles as a visible
        /// fallback.
        /// </summary>
        public string t(string _key, string _fileName = "")
        {
            if (_key == string.Empty)
            {
                return string.Empty;
            }
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (IsLoaded(_fileName) == false)
            {
                return _key;
            }
            return cachedTexts[_fileName].t(_key);
        }

        public string t(string _key, Dictionary<string, string> _replaces, string _fileName = "")
        {
            string result = t(_key, _fileName);
            // An unchanged result is treated as unresolved, so no substitution runs. Keys are
            // matched literally: {"{n}": "3"} turns "x{n}" into "x3", so any braces must be part
            // of the key.
            if (result == _key)
            {
                return result;
            }
            foreach (var pair in _replaces)
            {
                result = result.Replace(pair.Key, pair.Value);
            }
            return result;
        }

        public Dictionary<string, string>.KeyCollection Keys(string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (IsLoaded(_fileName) == false)
            {
                // Returns null rather than an empty collection when the table has not loaded.
                return null;
            }
            return cachedTexts[_fileName].Keys;
        }

        public bool ContainsKey(string _keyName, string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (IsLoaded(_fileName) == false)
            {
                return false;
            }
            return cachedTexts[_fileName].ContainsKey(_keyName);
        }

        public int Count(string _fileName = "")
        {
            if (_fileName == string.Empty || CheckIgnoreFile(_fileName))
            {
                _fileName = DEFAULT_FILE;
            }
            if (IsLoaded(_fileName) == false)
            {
                return 0;
            }
            return cachedTexts[_fileName].Count();
        }

        public string GetImagePath(string _fileName)
        {
            return LOCALIZED_IMAGE_PATH.Replace("{LCID}", localeCode).Replace("{fileName}", _fileName);
        }

        public string GetImagePathGlobal(string _path)
        {
            // Japanese keeps the path exactly as given, while other locales get their code in
            // place of {LCID}.
            if (isJapanese)
            {
                return _path;
            }
            return _path.Replace("{LCID}", localeCode).Replace("{fileName}", _path);
        }

        public static string GetI18nPath(string prefabPath)
        {
            // Goes through Instance, so the first call creates the singleton and picks the locale.
            return prefabPath.Replace("{LCID}", Instance.localeCode);
        }

        /// <summary>
        /// Holds one parsed table. The load method that ran sets fileName and the flags.
        /// </summary>
        class LocalizedTextDictionary
        {
            /// <summary>
            /// Example: code zh_CN and file item read Localized/zh_CN/Text/item.
            /// </summary>
            const string LOCALIZED_TEXT_PATH = "Localized/{LCID}/Text/{fileName}";
            const char SEPARATOR = '\t';

            /// <summary>
            /// Set only after every line has been parsed. On the bundle path this happens inside
            /// the asynchronous callback.
            /// </summary>
            public bool isLoaded;
            /// <summary>
            /// Read by I18n.ReLoad so that this file is loaded the same way for a new locale.
            /// </summary>
            public bool isFromResources;
            Dictionary<string, string> data = new Dictionary<string, string>();

            public string fileName { get; private set; }

            public void Load(string _fileName, string _LCID)
            {
                fileName = _fileName;
                string filePath = LOCALIZED_TEXT_PATH.Replace("{LCID}", _LCID).Replace("{fileName}", _fileName);
                Singleton<ResourceManager>.Instance.GetAssetBundle(filePath, AssetType.COMMON, true, (UnityEngine.Object _ab) => {
                    TextAsset textAsset = _ab as TextAsset;
                    using (var reader = new StringReader(textAsset.text))
                    {
                        while (reader.Peek() > -1)
                        {
                            string line = reader.ReadLine();
                            // Each line must hold exactly one tab, so "title\tWelcome" maps title
                            // to Welcome. Lines with no tab or extra tabs are skipped, and the
                            // first line for a key wins.
                            string[] columns = line.Split(SEPARATOR);
                            if (columns.Length != 2)
                            {
                                continue;
                            }
                            if (data.ContainsKey(columns[0]))
                            {
                                continue;
                            }
                            data.Add(columns[0], columns[1]);
                        }
                        isLoaded = true;
                    }
                }, false);
            }

            public bool ContainsKey(string _keyName)
            {
                return data.ContainsKey(_keyName);
            }

            public int Count()
            {
                return data.Count;
            }

            public void LoadFromResourcesFolder(string _fileName, string _LCID)
            {
                fileName = _fileName;
                isFromResources = true;
                string filePath = LOCALIZED_TEXT_PATH.Replace("{LCID}", _LCID).Replace("{fileName}", _fileName);
                // Resources.Load runs synchronously, so the table is complete by the time this
                // method returns.
                TextAsset textAsset = Resources.Load(filePath) as TextAsset;
                using (var reader = new StringReader(textAsset.text))
                {
                    while (reader.Peek() > -1)
                    {
                        string line = reader.ReadLine();
                        string[] columns = line.Split(SEPARATOR);
                        if (columns.Length != 2)
                        {
                            continue;
                        }
                        if (data.ContainsKey(columns[0]))
                        {
                            continue;
                        }
                        data.Add(columns[0], columns[1]);
                    }
                    isLoaded = true;
                }
            }

            public string t(string _key)
            {
                if (data.ContainsKey(_key) == false)
                {
                    return _key;
                }
                string text = data[_key];
                // A backslash followed by n, written literally in the file, becomes a real
                // newline.
                if (text.IndexOf("\\n") != -1)
                {
                    text = text.Replace("\\n", "\n");
                }
                return text;
            }

            public Dictionary<string, string>.KeyCollection Keys
            {
                get { return data.Keys; }
            }
        }
    }
}
