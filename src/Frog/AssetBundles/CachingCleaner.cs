/*
 * Clears the downloaded asset bundle cache and records in an encrypted preference flag that the
 * clear has happened. NeedCleanCaching reads the flag. Either CleanCaching, which uses Unity's
 * Caching.CleanCache, or CleanCachingManually, which deletes the shared cache folders under the
 * persistent data path, does the work as a coroutine on this component. Both coroutines first wait
 * for Caching.ready, then set the flag to 1 and save it. By default they remove this component
 * when done.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

using Saga;
using EncryptedPlayerPrefs = Saga.EncryptedPlayerPrefs;

namespace Frog.AssetBundles
{
    public class CachingCleaner : MonoBehaviour
    {
        private const string ASSET_BUNDLE_CACHING_RESETTED = "asset_bundle_caching_resetted";
        private const string UNITY_CACHING_DIR_PATH = "UnityCache/";
        private const string UNITY_CACHING_SHARED_DIR_PATH = "Shared/";

        private void Start()
        {
        }

        #region File Caching

        public static bool NeedCleanCaching()
        {
            // Convert.ToBoolean treats any non-zero int as true. With the default 0, when the flag
            // has never been written, this returns true; after either coroutine stores 1 it
            // returns false.
            return !Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(ASSET_BUNDLE_CACHING_RESETTED, 0));
        }

        public void CleanCaching()
        {
            StartCoroutine(CleanCachingCoroutine());
        }

        public void CleanCachingManually()
        {
            StartCoroutine(CleanCachingManuallyCoroutine());
        }

        public IEnumerator CleanCachingCoroutine(bool _isDestroyWhenFinished = true)
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            // Clean Unity Caching.
            Caching.CleanCache();

            EncryptedPlayerPrefs.SetInt(ASSET_BUNDLE_CACHING_RESETTED, 1);
            EncryptedPlayerPrefs.Save();

            if (_isDestroyWhenFinished)
            {
                // Destroy(this) removes only this component, not its GameObject; pass false to
                // keep the component for further calls.
                Destroy(this);
            }
        }

        public IEnumerator CleanCachingManuallyCoroutine(bool _isDestroyWhenFinished = true)
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            // The target path is persistentDataPath/UnityCache/Shared/, and each subdirectory of
            // Shared is removed as a whole.
            string cachingDirPath = Path.Combine(UnityEngine.Application.persistentDataPath, UNITY_CACHING_DIR_PATH);
            if (Directory.Exists(cachingDirPath))
            {
                cachingDirPath = Path.Combine(cachingDirPath, UNITY_CACHING_SHARED_DIR_PATH);
                if (Directory.Exists(cachingDirPath))
                {
                    string[] assetDirectorys = Directory.GetDirectories(cachingDirPath);
                    int assetDirCount = assetDirectorys.Length;

                    for (int i = 0; i < assetDirCount; i++)
                    {
                        string assetDirectory = assetDirectorys[i];

                        // Entries can vanish between listing and use, so missing ones are skipped
                        // instead of making the following calls throw.
                        if (!Directory.Exists(assetDirectory))
                        {
                            continue;
                        }

                        string[] assetFiles = Directory.GetFiles(assetDirectory, "*", SearchOption.AllDirectories);
                        int assetFileCount = assetFiles.Length;

                        // Every file in the folder, at any depth, has its attributes reset to
                        // Normal before deletion so that read-only files do not make File.Delete
                        // fail.
                        for (int a = 0; a < assetFileCount; a++)
                        {
                            string assetFile = assetFiles[a];

                            if (!File.Exists(assetFile))
                            {
                                continue;
                            }

                            // Delete File.
                            File.SetAttributes(assetFile, FileAttributes.Normal);
                            File.Delete(assetFile);
                        }

                        // Delete Directory.
                        Directory.Delete(assetDirectory, true);
                        // Yielding once per folder spreads the deletion over frames; for example,
                        // 30 folders take at least 30 frames.
                        yield return null;
                    }
                }
            }

            // This is reached even when the cache folders do not exist, so the flag is set with
            // nothing deleted. An IO exception earlier ends the coroutine without setting it, and
            // NeedCleanCaching stays true.
            EncryptedPlayerPrefs.SetInt(ASSET_BUNDLE_CACHING_RESETTED, 1);
            EncryptedPlayerPrefs.Save();

            if (_isDestroyWhenFinished)
            {
                Destroy(this);
            }
        }

        #endregion
    }
}
