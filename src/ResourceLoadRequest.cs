/*
 * Yieldable wrapper around an asset-bundle load: a coroutine waits on it until the ResourceManager
 * callback stores the loaded object. A path the manager does not know finishes at once, leaving
 * loadObject null. Dispose unloads the path through the manager.
 */
using UnityEngine;
using System;

namespace Saga
{
  public class ResourceLoadRequest : CustomYieldInstruction, IDisposable
  {
    private AssetType assetType;
    private bool isFinished;

    private string path = string.Empty;

    public UnityEngine.Object loadObject { get; private set; }

    public ResourceLoadRequest( string _path, AssetType _assetType )
    {
      this.path = _path;
      this.assetType = _assetType;

      ResourceManager mgr = Singleton<ResourceManager>.Instance;

      if( mgr.IsExist( this.path ) ) {
        mgr.GetAssetBundle( this.path, this.assetType, false, this.OnLoaded, false );

      } else {
        this.isFinished = true;
      }
    }

    public void OnLoaded( UnityEngine.Object obj )
    {
      loadObject = obj;
      isFinished = true;
    }

    public override bool keepWaiting
    {
      get { return !isFinished; }
    }

    public void Unload()
    {
      Singleton<ResourceManager>.Instance.Unload( this.path, false );
    }

    public void Dispose()
    {
      Unload();
    }
  }
}
