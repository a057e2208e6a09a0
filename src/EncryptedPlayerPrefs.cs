/*
 * Stores typed settings in Unity PlayerPrefs under transformed keys and values. Every key name is
 * packed with MsgPacker, passed through EncryptLight.encrypt and Base64-encoded, and that result
 * is the actual PlayerPrefs key. Values go through the same three steps and are always saved with
 * PlayerPrefs.SetString, whatever their type. Reads reverse the chain: Base64-decode, apply
 * EncryptLight.encrypt to the bytes, then unpack and cast to the requested type. Every method
 * derives the key the same way, so HasKey, DeleteKey and the getters find what the setters wrote
 * when given the same plain name.
 */
using System;
using UnityEngine;

namespace Saga
{
    public static class EncryptedPlayerPrefs
    {
        /// <summary>
        /// These are the plain names callers pass in; none of them appears as-is in PlayerPrefs,
        /// since each method transforms the name before use.
        /// </summary>
        public const string KEY_ENC_ACCOUNT_ID = "enc_account_id";
        public const string KEY_AUTH_SERVER = "vcon_auth_server";
        public const string KEY_RES_SERVER = "vcon_res_server";
        public const string KEY_EQUIPMENT_IDS = "equipment_ids";
        public const string KEY_CHARACTER_QUEST_IDS = "character_quest_ids";
        public const string KEY_MAINMENU = "main_menu_visible";
        public const string KEY_MASTER_VOLUME = "master_volume";
        public const string KEY_BGM_VOLUME = "background_music_volume";
        public const string KEY_SE_VOLUME = "sound_effect_music_volume";
        public const string KEY_VOICE_VOLUME = "voice_volume";
        public const string KEY_CACHE_CLEAR = "cache_clear";
        public const string KEY_TRANSFER_REGISTERED = "transfer_registered";
        public const string KEY_FIRST_LOGIN_CANCEL_GAMESERVICES = "first_login_cancel_gameservices";
        public const string KEY_SHOP_UPDATE_TIME = "shop_update_time";
        public const string KEY_LIMIT_SHOP_CLOSE_TIME = "limit_shop_close_time";
        public const string KEY_RATE_MY_APP = "rate_my_app";
        public const string KEY_TRANSACTION_LIST = "transaction_list";
        public const string KEY_LOCALE_ID = "locale_id";
        public const string KEY_RESET_ASSET_CACHING = "asset_bundle_caching_resetted";
        public const string KEY_BEGINNER_GUIDANCE_TO_ACHIEVE = "beginner_guidance_to_achieve";
        public const string KEY_ACCOUNT_TIME_ZONE = "account_timezone";
        public const string KEY_TERMS_VERSION_ID_LIST = "terms_version_id_list";

        /// <summary>
        /// Clears every PlayerPrefs entry of the application, not just the ones written through
        /// this class.
        /// </summary>
        public static void DeleteAll() {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// The key is derived exactly as in the setters, because deleting by the plain name would
        /// miss the stored entry.
        /// </summary>
        public static void DeleteKey(string key) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            PlayerPrefs.DeleteKey(key_base64);
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            // The default is encoded like a stored value and handed to PlayerPrefs as its
            // fallback, so a missing key runs through the same decode path and comes back as
            // defaultValue.
            string defaultValue_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(defaultValue)));
            string value_base64 = PlayerPrefs.GetString(key_base64, defaultValue_base64);
            // Unpack casts the unpacked object to float, so the key must hold a value written by
            // the matching setter; a key written by SetString would fail the cast.
            float value = packer.Unpack<float>(EncryptLight.encrypt(System.Convert.FromBase64String(value_base64)));
            return value;
        }

        public static int GetInt(string key, int defaultValue = 0) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            string defaultValue_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(defaultValue)));
            string value_base64 = PlayerPrefs.GetString(key_base64, defaultValue_base64);
            // Same steps as GetFloat with an int cast; because the default is encoded too, an
            // absent key yields defaultValue.
            int value = packer.Unpack<int>(EncryptLight.encrypt(System.Convert.FromBase64String(value_base64)));
            return value;
        }

        public static string GetString(string key, string defaultValue = "") {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            string defaultValue_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(defaultValue)));
            string value_base64 = PlayerPrefs.GetString(key_base64, defaultValue_base64);
            string value = packer.Unpack<string>(EncryptLight.encrypt(System.Convert.FromBase64String(value_base64)));
            return value;
        }

        public static bool HasKey(string key) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            // Checks the transformed key, so only entries written through this class under that
            // plain name are found.
            return PlayerPrefs.HasKey(key_base64);
        }

        public static void Save() {
            // The setters only change PlayerPrefs in memory; this call writes them to disk.
            PlayerPrefs.Save();
        }

        public static void SetFloat(string key, float value) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            string value_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(value)));
            // Floats are stored as strings like every other type here, so PlayerPrefs.GetFloat
            // would not read them back.
            PlayerPrefs.SetString(key_base64, value_base64);
        }

        public static void SetInt(string key, int value) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            string value_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(value)));
            PlayerPrefs.SetString(key_base64, value_base64);
        }

        public static void SetString(string key, string value) {
            MsgPacker packer = new MsgPacker();
            string key_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(key)));
            string value_base64 = System.Convert.ToBase64String(EncryptLight.encrypt(packer.Pack(value)));
            PlayerPrefs.SetString(key_base64, value_base64);
        }
    }
}
