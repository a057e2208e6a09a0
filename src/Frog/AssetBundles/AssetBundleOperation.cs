/*
 * Runs one bundle load as a coroutine on the manager. Start resets the errors and enters LOADING.
 * On each attempt the coroutine picks either the cached file or the download URL, retries timeouts
 * up to the configured count, saves downloads through the manager, and reads all assets unless the
 * bundle is loaded only as a dependency. The state ends in LOADED or ERROR. Close can interrupt
 * the load at any yield, release the file and set NO_ENTRY. GetAsset and GetAssetWithSubAssets
 * read from the open file or from the assets read at load time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Frog.AssetBundles
{
  /// <summary>
  /// Loads one bundle: from the local copy when its version is cached, otherwise from the server,
  /// saving the download for next time. Timed-out requests are retried as the options allow.
  /// </summary>
  public class AssetBundleOperation : AssetBundleOperationBase
  {
    private readonly AssetBundleManager.BundleInfo bundleInfo;
    private AssetType assetType;
    /// <summary>Release the bundle file as soon as its assets are read.</summary>
    private readonly bool unloadFile;

    private AssetBundleManager.LoadingState state = AssetBundleManager.LoadingState.IN_QUEUE;
    private AssetBundle assetBundle;
    private Object[] assets;
    private bool closed;

    /// <summary>The request in progress, or null.</summary>
    public WWW WWW { get; private set; }

    /// <summary>True while the bundle comes from the server rather than the local cache.</summary>
    public bool isDownload { get; private set; }

    public AssetBundleOperation(AssetBundleManager.BundleInfo _bundleInfo, AssetType _assetType, bool _unloadFile)
    {
      bundleInfo = _bundleInfo;
      assetType = _assetType;
      unloadFile = _unloadFile;
    }

    public override AssetBundleManager.LoadingState GetLoadingState()
    {
      return state;
    }

    /// <summary>
    /// A bundle loaded as a dependency may be promoted to another type, but never set back to
    /// dependency. If it is already loaded and its file is still open, its assets are read at once,
    /// because LoadCoroutine skipped them.
    /// </summary>
    public override void ChangeAssetType(AssetType _assetType)
    {
      if (assetType != AssetType.DEPENDECIES || _assetType == AssetType.DEPENDECIES)
      {
        return;
      }

      assetType = _assetType;
      if (state == AssetBundleManager.LoadingState.LOADED && assets == null && assetBundle != null)
      {
        assets = assetBundle.LoadAllAssets();
      }
    }

    public override void Start()
    {
      closed = false;
      errorCode = WWWextention.WWWErrorCode.SUCCESS;
      errorMessage = string.Empty;
      state = AssetBundleManager.LoadingState.LOADING;
      AssetBundleManager.Instance.StartCoroutine(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine()
    {
      AssetBundleManager.Options options = AssetBundleManager.Instance.options;

      for (int retry = 0; ; retry++)
      {
        // The cache check is repeated on every attempt, so a retry reads the local copy if that
        // version has been cached in the meantime.
        isDownload = !bundleInfo.IsVersionCached();
        WWW = new WWW(isDownload ? bundleInfo.DownloadURL() : bundleInfo.GetFilePath(true));
        WWW.setTimeout(options.wwwTimeout);
        while (WWW.isWait())
        {
          if (closed)
          {
            DisposeWWW();
            yield break;
          }
          yield return null;
        }

        if (!WWW.isTimeout())
        {
          break;
        }

        DisposeWWW();
        // With wwwTimeoutRetry 2, the attempts with retry 0 and 1 loop again after a timeout, and
        // a timeout at retry 2 fails with TIMEOUT. That makes wwwTimeoutRetry + 1 attempts in all.
        if (options.wwwTimeoutRetry <= retry)
        {
          Fail(WWWextention.WWWErrorCode.TIMEOUT, "timeout");
          yield break;
        }
      }

      if (closed)
      {
        DisposeWWW();
        yield break;
      }

      if (!string.IsNullOrEmpty(WWW.error))
      {
        Fail(WWWextention.WWWErrorCode.NETWORK_ERROR, WWW.error);
        yield break;
      }

      if (isDownload)
      {
        // The download is saved before the bundle is read, so the local copy is kept even if
        // reading it then fails with LOAD_ERROR.
        AssetBundleManager.Instance.SaveAsset(bundleInfo.GetFilePath(), WWW.bytes, bundleInfo.assetBundleName, bundleInfo.hash.ToString());
      }

      assetBundle = WWW.assetBundle;
      DisposeWWW();
      isDownload = false;
      if (assetBundle == null)
      {
        Fail(WWWextention.WWWErrorCode.LOAD_ERROR, bundleInfo.assetBundleName);
        yield break;
      }

      if (assetType != AssetType.DEPENDECIES)
      {
        AssetBundleRequest request = assetBundle.LoadAllAssetsAsync();
        while (!request.isDone)
        {
          yield return null;
        }
        assets = request.allAssets;

        // The assets stay usable after the file is released with Unload(false).
        if (unloadFile)
        {
          assetBundle.Unload(false);
          assetBundle = null;
        }
      }

      // A Close during asset reading has already set NO_ENTRY, so the state is left as Close set
      // it.
      if (closed)
      {
        yield break;
      }
      state = AssetBundleManager.LoadingState.LOADED;
    }

    private void Fail(WWWextention.WWWErrorCode _code, string _message)
    {
      DisposeWWW();
      errorCode = _code;
      errorMessage = _message;
      state = AssetBundleManager.LoadingState.ERROR;
    }

    private void DisposeWWW()
    {
      if (WWW != null)
      {
        WWW.exDispose();
        WWW = null;
      }
    }

    public override void Close(bool _unloadAllLoadedObjects)
    {
      // Setting closed first lets the coroutine stop at its next check. _unloadAllLoadedObjects is
      // passed to Unload, so false leaves the assets already read in memory.
      closed = true;
      DisposeWWW();
      if (assetBundle != null)
      {
        assetBundle.Unload(_unloadAllLoadedObjects);
        assetBundle = null;
      }
      assets = null;
      state = AssetBundleManager.LoadingState.NO_ENTRY;
    }

    public override T GetAsset<T>()
    {
      // Assets are read on demand when the file is still open but none have been read yet, as for
      // a dependency bundle. The first asset of type T in load order is returned.
      if (assets == null && assetBundle != null)
      {
        assets = assetBundle.LoadAllAssets();
      }
      if (assets == null)
      {
        return null;
      }

      for (int i = 0; i < assets.Length; i++)
      {
        T asset = assets[i] as T;
        if (asset != null)
        {
          return asset;
        }
      }
      return null;
    }

    public override Object[] GetAssetWithSubAssets<T>(string _assetName)
    {
      if (assetBundle != null)
      {
        return assetBundle.LoadAssetWithSubAssets<T>(_assetName);
      }
      if (assets == null)
      {
        return null;
      }

      // Without the file only what was read at load time is left, and it carries no asset names.
      List<Object> result = new List<Object>();
      for (int i = 0; i < assets.Length; i++)
      {
        if (assets[i] is T)
        {
          result.Add(assets[i]);
        }
      }
      return result.ToArray();
    }
  }
}
