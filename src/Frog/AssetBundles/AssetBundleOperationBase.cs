using UnityEngine;

namespace Frog.AssetBundles
{
  /// <summary>
  /// One asset bundle's load as AssetBundleManager tracks it: its reference count, its state, the
  /// error of a failed load, and the assets it hands out once loaded.
  /// </summary>
  public abstract class AssetBundleOperationBase
  {
    /// <summary>
    /// Users of the bundle. The Load that creates the operation is the first; the bundle is
    /// closed when Unload brings the count to 0.
    /// </summary>
    public int refCount = 1;

    /// <summary>
    /// Work the manager defers until the load has finished (a close requested mid-load).
    /// </summary>
    public System.Action loadCallback;

    public WWWextention.WWWErrorCode errorCode { get; protected set; }

    public string errorMessage { get; protected set; }

    protected AssetBundleOperationBase()
    {
      errorCode = WWWextention.WWWErrorCode.SUCCESS;
      errorMessage = string.Empty;
    }

    public abstract AssetBundleManager.LoadingState GetLoadingState();

    /// <summary>
    /// A later Load may ask for the bundle as another type; a bundle loaded only as a dependency
    /// then starts handing out its assets.
    /// </summary>
    public abstract void ChangeAssetType(AssetType _assetType);

    /// <summary>
    /// Starts (or, after an error, restarts) the load.
    /// </summary>
    public abstract void Start();

    /// <summary>
    /// Releases the bundle; with _unloadAllLoadedObjects the assets taken from it are destroyed
    /// too.
    /// </summary>
    public abstract void Close(bool _unloadAllLoadedObjects);

    /// <summary>
    /// The bundle's asset of type T, or null.
    /// </summary>
    public abstract T GetAsset<T>() where T : Object;

    /// <summary>
    /// The named asset of the bundle with its sub assets (a texture's sprites) of type T.
    /// </summary>
    public abstract Object[] GetAssetWithSubAssets<T>(string _assetName) where T : Object;
  }
}
