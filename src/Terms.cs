/*
 * Decides whether the player must accept terms for the current locale and records acceptance. A
 * server-supplied map from locale to terms version id replaces the built-in map only when it has
 * the default locale "en", so the lookup for the resolved locale always finds a key. Accepted
 * version ids are stored per locale as JSON in EncryptedPlayerPrefs, and CheckTerms compares them
 * with the current one.
 */
using System.Collections.Generic;

namespace Saga
{
    public class Terms
    {
        private static string DEFAULT_TERMS_LOCALE = "en";
        /// <summary>
        /// Until UpdateTermsVersionIdListJson succeeds the only entry is "en" with -1, so
        /// TERMS_VERSION_ID is -1 and IS_CONSENT cannot become true.
        /// </summary>
        private static Dictionary<string, int> TERMS_VERSION_ID_LIST = new Dictionary<string, int> {
            { DEFAULT_TERMS_LOCALE, -1 }
        };

        public static bool IS_CONSENT
        {
            get { return Terms.isConsent; }
            // Consent sticks only while the current version id is positive; otherwise the flag
            // stays false.
            set { Terms.isConsent = value && Terms.TERMS_VERSION_ID > 0; }
        }
        private static bool isConsent = false;

        public static string TERMS_LOCALE_CODE
        {
            // Falls back to "en" when the player's locale has no entry: with map {"en":3} and
            // locale "fr", the code is "en".
            get { return Terms.TERMS_VERSION_ID_LIST.ContainsKey(I18n.Instance.localeCode) ? I18n.Instance.localeCode : Terms.DEFAULT_TERMS_LOCALE; }
        }

        public static int TERMS_VERSION_ID {
            get { return Terms.TERMS_VERSION_ID_LIST[Terms.TERMS_LOCALE_CODE]; }
        }

        public static int GetConsentLocaleVersionId()
        {
            if (EncryptedPlayerPrefs.HasKey("terms_version_id_list"))
            {
                var termsVersionIdListJson = EncryptedPlayerPrefs.GetString("terms_version_id_list", string.Empty);
                var termsVersionIdList = MiniJSON.Json.Deserialize(termsVersionIdListJson) as Dictionary<string, object>;
                if (termsVersionIdList.ContainsKey(Terms.TERMS_LOCALE_CODE))
                {
                    return termsVersionIdList[Terms.TERMS_LOCALE_CODE].ToInt();
                }
            }
            // 0 when nothing has been stored or the locale has no stored entry.
            return 0;
        }

        public static bool CheckTerms()
        {
            // True means the terms must be shown: current id 5 with stored 4 gives true, while a
            // current id of 1 always gives false.
            return Terms.TERMS_VERSION_ID != 1 && Terms.TERMS_VERSION_ID != Terms.GetConsentLocaleVersionId();
        }

        public static void SaveTerms()
        {
            if (Terms.IS_CONSENT)
            {
                var termsVersionIdList = new Dictionary<string, object>();
                if (EncryptedPlayerPrefs.HasKey("terms_version_id_list"))
                {
                    var termsVersionIdListJson = EncryptedPlayerPrefs.GetString("terms_version_id_list", string.Empty);
                    termsVersionIdList = MiniJSON.Json.Deserialize(termsVersionIdListJson) as Dictionary<string, object>;
                }
                if (termsVersionIdList.ContainsKey(Terms.TERMS_LOCALE_CODE))
                {
                    termsVersionIdList[Terms.TERMS_LOCALE_CODE] = Terms.TERMS_VERSION_ID;
                }
                else
                {
                    termsVersionIdList.Add(Terms.TERMS_LOCALE_CODE, Terms.TERMS_VERSION_ID);
                }
                EncryptedPlayerPrefs.SetString("terms_version_id_list", MiniJSON.Json.Serialize(termsVersionIdList));
                // Consent is used up after one save, so IS_CONSENT must be set again before the
                // next SaveTerms stores anything.
                Terms.IS_CONSENT = false;
            }
        }

        public static void UpdateTermsVersionIdListJson(string termsVersionIdListJson)
        {
            if (!string.IsNullOrEmpty(termsVersionIdListJson))
            {
                try
                {
                    var termsVersionIdList = MiniJSON.Json.Deserialize(termsVersionIdListJson) as Dictionary<string, object>;
                    var NewTermsVersionIdList = new Dictionary<string, int>();
                    foreach (var locale in termsVersionIdList.Keys)
                    {
                        NewTermsVersionIdList.Add(locale, termsVersionIdList[locale].ToInt());
                    }
                    // Parse or conversion errors reach the empty catch and leave the previous map
                    // in place.
                    if (NewTermsVersionIdList.ContainsKey(Terms.DEFAULT_TERMS_LOCALE))
                    {
                        Terms.TERMS_VERSION_ID_LIST = NewTermsVersionIdList;
                    }
                }
                catch (System.Exception) { }
            }
        }
    }
}
