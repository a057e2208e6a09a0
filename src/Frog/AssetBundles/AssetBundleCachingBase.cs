namespace Frog.AssetBundles
{
  /// <summary>
  /// Record of which version of each bundle is saved on the device.
  /// </summary>
  public abstract class AssetBundleCachingBase
  {
    /// <summary>True once the saved record has been read.</summary>
    public abstract bool IsReady();

    /// <summary>True when the bundle is saved in exactly this version.</summary>
    public abstract bool IsVersionCached(string _name, string _version);

    /// <summary>Records that the bundle has been saved in this version.</summary>
    public abstract void SaveCache(string _name, string _version);

    /// <summary>Starts again from an empty record.</summary>
    public abstract void Init();

    /// <summary>Drops records not yet written, before the saved files are deleted.</summary>
    public abstract void ForceStop();

    /// <summary>Called by the manager each frame while it works; writes new records.</summary>
    public abstract void Update();
  }
}
