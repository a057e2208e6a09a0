/*
 * Keeps a singleton MonoBehaviour that downloads, caches, reference-counts and releases Unity
 * asset bundles listed in a server file list. CheckUpdate fetches the manifest and the file list
 * and builds one BundleInfo per line, keyed by path. ExecuteUpdate then loads every uncached
 * bundle, two at a time, and Commit stores the version hash once the state is UPDATED. Load and
 * BulkLoad register an operation per path, plus its manifest dependencies, and queue it; Update
 * starts queued loads up to maxConnectionCount, detects finished ones, runs deferred closes and
 * fires bulk callbacks. Unload decrements reference counts down the dependency tree and closes
 * operations at zero, deferring the close while a bundle is still loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Frog.AssetBundles
{
  /// <summary>
  /// <para>AssetBundleを管理するクラス。</para>
  /// <para>
  /// アセットバンドルの更新、読込、管理を行う。
  /// ロード処理はアセットバンドルが依存するファイルを自動でロードする。
  /// アセットバンドルごとの参照をカウントし、適切なタイミングで自動アンロードする機構を搭載。
  /// 指定のファイルを念頭で一括でロード出来る。
  /// バージョンハッシュ以下は、製品向けの一部機能
  /// </para>
  /// </summary>
  public class AssetBundleManager : MonoBehaviour
  {
    /// <summary>
    /// 読み込み状態
    /// </summary>
    public enum LoadingState
    {
      /// <summary>
      /// GetLoadingState returns this for a path in the file list that is neither queued nor backed
      /// by an operation; Load only enqueues paths in this state or ERROR.
      /// </summary>
      NO_ENTRY,  // 対象ファイルがサーバーにない
      IN_QUEUE,  // ロード待機状態
      LOADING,   // ロード中
      LOADED,    // ロード完了
      ERROR,     // エラー
      UNKNOWN    // 正体不明のファイル
    }

    /// <summary>
    /// 更新状態
    /// </summary>
    public enum UpdateState
    {
      /// <summary>
      /// ResetState and ClearCache set UNCHECKED. CheckUpdateCroutine moves through UPDATE_CHECKING
      /// to UPDATE for a new hash or UPDATED for the saved one. ExecuteUpdateCoroutine sets
      /// UPDATING, then UPDATED or ERROR, and Commit acts only in UPDATED.
      /// </summary>
      UNCHECKED,
      UPDATE,
      UPDATE_CHECKING,
      UPDATING,
      UPDATED,
      ERROR
    }

    /// <summary>
    /// Set either by Awake on the first component or by the lazy getter; a second component's Awake
    /// destroys its own GameObject.
    /// </summary>
    private static AssetBundleManager instance = null;
    public static AssetBundleManager Instance
    {
      get
      {
        // Adding the component runs Awake at once, which stores it in instance and calls
        // Initialize, so the assignment below stores the same object; the GameObject survives
        // scene loads.
        if (instance == null)
        {
          GameObject go = new GameObject();
          go.name = "AssetBundleManager";
          instance = go.AddComponent<AssetBundleManager>();
          DontDestroyOnLoad(go);
        }
        return instance;
      }
      private set
      {
        instance = value;
      }
    }

    /// ~* ----------------------------------------------------------------------* ~ ///
    /// <summary> Options </summary>
    public class Options
    {
      /// <summary> アセットバンドルの格納場所 </summary>
      public readonly string assetDirectory = Path.Combine(Application.persistentDataPath, "res/");
      /// <summary> アセットバンドルのキャッシュ情報リストの格納場所 </summary>
      public readonly string cacheListDirectory = Path.Combine(Application.persistentDataPath, "list/");
      /// <summary> アセットバンドルのキャッシュ情報リスト </summary>
      public readonly string cacheListFile = "bundleCache.db";

      /// <summary> ダウンロード場所 </summary>
      public string downloadURL = string.Empty;

      /// <summary> ハッシュ値 </summary>
      public string versionHash;
      /// <summary> ハッシュを保存しておく場所 </summary>
      public string versionFileSaveDir = Application.temporaryCachePath + "/VersionFiles/";
      /// <summary> ハッシュを保存しておくファイル名 </summary>
      public string versionFileName = "Versions.hash";
      /// <summary> ファイルリスト名 </summary>
      public string fileListName = "filelist.unity3d";
      /// <summary> 1フレーム内 の最大コネクション数 </summary>
      public int maxConnectionCount = 4;

      /// <summary> マニフェストのアセットバンドル名 </summary>
      public string manifestAssetBundleName = "Manifest.unity3d";

      /// <summary> Unityが用意しているダウンロード処理のタイムアウト秒数 </summary>
      public float wwwTimeout = 60f;
      /// <summary> Unityが用意しているダウンロード処理のタイムアウト時のリトライ回数 </summary>
      public int wwwTimeoutRetry = 3;
      /// <summary> 何らかの原因で時間が停止する不具合が起きた場合、読込み処理を全部中断する機構 </summary>
      public float timeSuspend;

      /// <summary> 多言語対応の設定（対象とする言語ディレクトリ） </summary>
      public string localizeDir;
      /// <summary> 多言語対応の設定（対象とする言語） </summary>
      public string localizeLang;

      /// <summary>
      /// 現在のバージョン情報が保存されているパスを取得
      /// </summary>
      public string GetSavedVersionPath()
      {
        // versionFileSaveDir ends with a slash, so plain concatenation yields a file path inside
        // it.
        return versionFileSaveDir + versionFileName;
      }

      /// <summary>
      /// 最新のファイルリストが保存されているパスを取得
      /// </summary>
      public string GetRemoteFileListPath()
      {
        // downloadURL is joined without a separator, so it must end with a slash for this,
        // GetManifestFilePath and BundleInfo.DownloadURL to form valid addresses.
        return downloadURL + fileListName;
      }

      /// <summary>
      /// ファイルリストのアセットバンドル名を取得
      /// </summary>
      public string GetFileListAssetName()
      {
        // This is the asset name inside the file list bundle; CheckUpdateCroutine also uses it as
        // the cache key when checking and saving the file list.
        return "assets/bundles/" + "filelist.txt";
      }

      /// <summary>
      /// マニフェストファイルの格納場所を取得
      /// </summary>
      public string GetManifestFilePath()
      {
        return downloadURL + manifestAssetBundleName;
      }

      /// <summary>
      /// マニフェストのアセットバンドル名を取得
      /// </summary>
      public string GetManifestAssetName()
      {
        // Unity stores the manifest object inside a manifest bundle under the asset name
        // AssetBundleManifest.
        return "AssetBundleManifest";
      }
    }


    /// ~* ----------------------------------------------------------------------* ~ ///
    /// <summary> BundleInfo </summary>
    public class BundleInfo
    {
      /// <summary>
      /// Each file list line is a comma-separated path and bundle name; the constructor reads
      /// fields 0 and 1 only.
      /// </summary>
      public const string FILE_LIST_FORMAT = "{path},{asset_name}";
      private const int PATH = 0;
      private const int ASSET_BUNDLE_NAME = 1;
      private const int HASH = 2;

      /// <summary> ファイル名 </summary>
      public string name = string.Empty;
      /// <summary> 格納場所 </summary>
      public readonly string path;
      /// <summary> アセットバンドル名 </summary>
      public readonly string assetBundleName;
      /// <summary> バージョン </summary>
      public readonly Hash128 hash;
      /// <summary> クエリ </summary>
      public string param;
      /// <summary> アップデートフラグ(キャッシュされていないアセットのみtrueになる) </summary>
      public bool isUpdate;
      /// <summary>
      /// DownloadURL caches its result here on the first call, so later changes to param or
      /// options.downloadURL don't alter it.
      /// </summary>
      private string downloadUrl = string.Empty;

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public BundleInfo(string _row)
      {
        // The path comes from field 0 and the bundle name from field 1, but the hash comes from
        // the manifest, so AssetBundleManager.manifest must already be loaded. A line without a
        // comma makes row[1] throw IndexOutOfRangeException.
        string[] row = _row.Split(',');
        path = row[PATH];
        assetBundleName = row[ASSET_BUNDLE_NAME];
        hash = AssetBundleManager.Instance.manifest.GetAssetBundleHash(row[ASSET_BUNDLE_NAME]);
        // name is the text after the last slash. For "ui/icons/a.prefab", pos is 9 and name is
        // "a.prefab"; with no slash, pos is 0 and name is the whole path.
        int pos = path.LastIndexOf('/') + 1;
        if (pos != -1)
        {
          name = path.Substring(pos, path.Length - pos);
        }
      }

      /// <summary>
      /// ファイルのダウンロード先アドレスを取得
      /// </summary>
      public string DownloadURL()
      {
        // The address is built once and reused. With no param, the query is ver= plus the manifest
        // hash, so a new hash gives a new address; a set param replaces that query entirely.
        if (string.IsNullOrEmpty(downloadUrl))
        {
          string url = string.Empty;
          if (param == null)
          {
            url = string.Format("{0}{1}?ver={2}",
                                AssetBundleManager.Instance.options.downloadURL,
                                assetBundleName,
                                hash);
          }
          else
          {
            url = string.Format("{0}{1}?{2}",
                                AssetBundleManager.Instance.options.downloadURL,
                                assetBundleName,
                                param);
          }
          downloadUrl = url;
        }
        return downloadUrl;
      }

      /// <summary>
      /// バージョンが古くなっていないかを取得
      /// </summary>
      public bool IsVersionCached()
      {
        // True when the cache record for the bundle name matches the manifest hash string;
        // CheckVersionCached and CheckRemainAssetDownload use it to set isUpdate.
        return AssetBundleManager.Instance.bundleCache.IsVersionCached(assetBundleName, hash.ToString());
      }

      /// <summary>
      /// 保存先パスを取得
      /// </summary>
      public string GetFilePath(bool _isUrl = false)
      {
        string url = Path.Combine(AssetBundleManager.Instance.options.assetDirectory, assetBundleName);
        if (_isUrl) url = "file:///" + url;
        return url;
      }
    }

    /// ~* ----------------------------------------------------------------------* ~ ///
    /// <summary> UpdateInfomation </summary>
    public class UpdateInfomation
    {
      /// <summary> 処理中ステート </summary>
      public UpdateState state;
      /// <summary> 更新が必要なバンドル数 </summary>
      public int updateCount;
      /// <summary> 更新済みのバンドル数 </summary>
      public int cachedCount;

      /// <summary>
      /// アップデート進捗状況
      /// </summary>
      public float progress
      {
        // progress is cachedCount over updateCount, e.g. 3 of 12 gives 0.25; the zero check also
        // avoids dividing when both are 0. CheckVersionCached sets updateCount and
        // CheckLoadingAsset raises cachedCount.
        get
        {
          if (cachedCount == 0) return 0f;    // 更新済みのバンドルが0なら進捗も0
          return (float)cachedCount / updateCount;
        }
      }
    }

    /// ~* ----------------------------------------------------------------------* ~ ///
    /// <summary> WWWProgress </summary>
    public class WWWProgress
    {
      /// <summary> ダウンロード中か </summary>
      public bool isDownLoading;
      /// <summary> ダウンロード染みの割合 </summary>
      public float progress;
    }

    /// ~* ----------------------------------------------------------------------* ~ ///
    /// <summary> BulkLoader </summary>
    class BulkLoader
    {
      /// <summary>
      /// A copy of the requested paths, handed to the callback and the unload pass, while
      /// loadingPathes shrinks as entries finish.
      /// </summary>
      public string[] pathes;
      private bool isUnload;
      private System.Action<string[]> callback;
      private List<string> loadingPathes;

      /// <summary>
      /// The caller's list is kept and shrunk in place; BulkLoad passes a fresh list, so no other
      /// owner sees the removals.
      /// </summary>
      public BulkLoader(List<string> _loadingPathes, bool _isUnload = false, System.Action<string[]> _callback = null)
      {
        pathes = _loadingPathes.ToArray();
        isUnload = _isUnload;
        if (_callback != null) this.callback = _callback;
        loadingPathes = _loadingPathes;
        this.notLoadTarget = false;
      }

      /// <summary>
      /// Set when the loader is abandoned because a path has no entry, or a finished path has a
      /// deferred close pending; Update then drops the loader without running its callback.
      /// </summary>
      public bool notLoadTarget
      {
        get; private set;
      }

      /// <summary>
      /// Walks backwards so RemoveAt skips no entry. Finished paths (LOADED, ERROR or UNKNOWN) are
      /// removed; an IN_QUEUE or LOADING path stops the scan with false. With [a, b] and b still
      /// LOADING, the scan stops at b at once; once both are LOADED, one pass removes b, then a,
      /// and returns true.
      /// </summary>
      public bool CheckLoadingState()
      {
        int i;
        for (i = loadingPathes.Count - 1; 0 <= i; i--)
        {
          switch (AssetBundleManager.Instance.GetLoadingState(loadingPathes[i]))
          {
            case LoadingState.LOADED:
            case LoadingState.ERROR:
            case LoadingState.UNKNOWN:
              string path = loadingPathes[i];
              loadingPathes.RemoveAt(i);
              // An operation with a loadCallback was unloaded while still loading and is about to
              // be closed, so its result can't be handed out.
              var operation = AssetBundleManager.Instance.GetAssetBundleOperation(path);
              if (operation != null && operation.loadCallback != null)
              {
                notLoadTarget = true;
                return false;
              }
              break;

            case LoadingState.NO_ENTRY:
              notLoadTarget = true;
              return false;

            default:
              // ロード中のものがある
              return false;
          }
        }
        return true;
      }

      /// <summary>
      /// Every originally requested path is passed, including failed ones, so the callback must
      /// check states itself; the paths are unloaded only afterwards, and only when isUnload was
      /// set.
      /// </summary>
      public void CallBack()
      {
        if (callback != null) callback(pathes);
        if (isUnload == false) return;
        foreach (var i in pathes)
        {
          AssetBundleManager.Instance.Unload(i);
        }
      }
    }

    /// ~* ----------------------------------------------------------------------* ~ ///
    /// AssetBundleManager

    private const int MAX_DISK_SPACE = 1610612736;
    /// <summary>
    /// ClearCache yields a frame after deleting the files at indexes 0, 2, 4 and so on, which
    /// spreads deletions at about two files per frame.
    /// </summary>
    private const int CACHE_CLEAR_SYNC_COUNT = 2;

    /// <summary>
    /// Loaded by CheckUpdateCroutine; BundleInfo hashes and LoadDependecies read it, so both need
    /// that step of CheckUpdate to have finished.
    /// </summary>
    private AssetBundleManifest manifest;
    public Options options
    {
      get; private set;
    }
    /// <summary>
    /// The hash and the list are held between CheckUpdate and Commit; ClearUpdateFiles resets both
    /// to null.
    /// </summary>
    private string currentVersionHash;
    private List<string> currentFileList;
    public UpdateInfomation updateInfo
    {
      get; private set;
    }

    public AssetBundleCachingBase bundleCache
    {
      get; private set;
    }

    /// <summary>
    /// When set, the paths in its ignoreList are never unloaded, and Load may flag new operations
    /// to unload files.
    /// </summary>
    private IgnoreUnloadBundleList ignoreList;

    /// <summary>
    /// Update polls this flag. Setting it ends the current update as UPDATED and sets
    /// interruptNextDownLoad, which stops ExecuteUpdateCoroutine from starting further bundles.
    /// </summary>
    public bool skipDownLoad = false;
    public bool interruptNextDownLoad = false;
    /// <summary>
    /// versions maps a file list path to its BundleInfo; assetNameToPath maps a bundle name back to
    /// its path so manifest dependencies can be resolved.
    /// </summary>
    private Dictionary<string, BundleInfo> versions = new Dictionary<string, BundleInfo>();
    private Dictionary<string, string> assetNameToPath = new Dictionary<string, string>();

    public WWWProgress WwwProgress = new WWWProgress();

    /// <summary>
    /// A path moves from loadQueue into loadingBundles when Update starts it. loadCancels holds
    /// queued paths whose operation was closed before starting, and operations holds one entry per
    /// requested path.
    /// </summary>
    private Queue<string> loadQueue = new Queue<string>();
    private List<string> loadCancels = new List<string>();
    private List<string> loadingBundles = new List<string>();
    private Dictionary<string, AssetBundleOperationBase> operations = new Dictionary<string, AssetBundleOperationBase>();
    /// <summary>
    /// Filled lazily by LoadDependecies with each path's direct dependency paths, and removed when
    /// the owning operation closes.
    /// </summary>
    private Dictionary<string, List<string>> dependecies = new Dictionary<string, List<string>>();

    /// <summary>
    /// シングルトンの初期化
    /// </summary>
    void Awake()
    {
      // The first component is kept; a later duplicate destroys its GameObject before initializing
      // anything.
      if (instance != null)
      {
        Destroy(gameObject);
        return;
      }
      instance = this;
      instance.Initialize();
      DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 初期化処理
    /// 使用前に強制的に呼ばれます。
    /// </summary>
    public void Initialize()
    {
      // Options must exist before InitAssetBundleCaching reads its directories.
      options = new Options();
      ResetState();
      InitAssetBundleCaching();
    }

    public void ResetState()
    {
      // Stops this behaviour's coroutines, including any running check or update, before the state
      // they write is replaced.
      StopAllCoroutines();
      ClearUpdateFiles();
      updateInfo = new UpdateInfomation();
      ChangeState(UpdateState.UNCHECKED);
    }

    private void ChangeState(UpdateState _state)
    {
      // ERROR raises onErrorEvent with the key "UPDATE ERROR", which matches no operation unless a
      // bundle uses that path, so subscribers get UNDEFINED and an empty message. The state is
      // stored after these side effects.
      switch (_state)
      {
        case UpdateState.UPDATE:
          ChangeUpdateState();
          break;
        case UpdateState.ERROR:
          OnError("UPDATE ERROR");
          break;
      }
      updateInfo.state = _state;
    }

    private void ChangeUpdateState()
    {
      if (currentFileList == null)
      {
        return;
      }

      if (versions.Count == 0)
      {
        return;
      }
    }

    /// <summary>
    /// 更新中に保持しておくデータを初期化
    /// </summary>
    private void ClearUpdateFiles()
    {
      currentVersionHash = null;
      currentFileList = null;
    }

    /// <summary>
    /// 最新のアセットがあるか確認
    /// </summary>
    public void CheckUpdate()
    {
      // Runs as a coroutine; callers follow its progress through updateInfo.state.
      StartCoroutine(CheckUpdateCroutine());
    }

    /// <summary>
    /// 最新バージョン確認処理
    /// </summary>
    private IEnumerator CheckUpdateCroutine()
    {
      ChangeState(UpdateState.UPDATE_CHECKING);

      // An update is needed unless the hash in options equals the saved one; a missing version
      // file reads as empty text.
      currentVersionHash = options.versionHash;

      // 現在のバージョンを取得
      bool doUpdate = true;
      string oldVersion = LoadLocalFile(options.GetSavedVersionPath());
      if (currentVersionHash == oldVersion)   // 前回と同じバージョンならアップデート無し
      {
        doUpdate = false;
      }

      // マニフェストを取得
      WWW manifestWWW = new WWW(options.GetManifestFilePath());
      // A network error or a timeout after wwwTimeout seconds ends in ERROR, and the coroutine
      // stops there with manifest unchanged.
      manifestWWW.setTimeout(options.wwwTimeout);
      while (manifestWWW.isWait()) yield return null;

      if (!string.IsNullOrEmpty(manifestWWW.error) || manifestWWW.isTimeout())
      {
        ChangeState(UpdateState.ERROR);
        manifestWWW.exDispose();
        yield break;
      }

      var manifestRequest = manifestWWW.assetBundle.LoadAssetAsync(options.GetManifestAssetName());
      while (!manifestRequest.isDone) yield return null;

      // Unload(false) frees the bundle but keeps the loaded manifest object usable.
      manifest = manifestRequest.asset as AssetBundleManifest;
      manifestWWW.assetBundle.Unload(false);
      manifestWWW.exDispose();

      float bundleCacheTimeOut = 0f;
      // Waits for the bundle cache for at most about 5 seconds of frame time, then continues even
      // if it is not ready.
      while (!bundleCache.IsReady() && bundleCacheTimeOut < 5f)
      {
        bundleCacheTimeOut += Time.deltaTime;
        yield return null;
      };

      /// 現在のバンドルリストを取得
      string fileListAssetName = options.GetFileListAssetName();
      // The file list is itself a bundle. Its manifest hash, looked up in the cache under its
      // asset name, decides whether the local copy under assetDirectory is read instead of
      // downloading.
      string fileListHash = manifest.GetAssetBundleHash(options.fileListName).ToString();

      bool isFilelistCached = bundleCache.IsVersionCached(fileListAssetName, fileListHash);

      string filePath;

      if (isFilelistCached)
      {
        filePath = "file:///" + Path.Combine(options.assetDirectory, options.fileListName);
      }
      else
      {
        filePath = options.GetRemoteFileListPath();
      }

      WWW fileListWWW = new WWW(filePath);
      fileListWWW.setTimeout(options.wwwTimeout);
      while (fileListWWW.isWait()) yield return null;

      if (!string.IsNullOrEmpty(fileListWWW.error) || fileListWWW.isTimeout())
      {
        ChangeState(UpdateState.ERROR);
        fileListWWW.exDispose();
        yield break;
      }

      // The directory must exist before SaveAsset writes the downloaded list.
      if (!Directory.Exists(options.assetDirectory))
      {
        Directory.CreateDirectory(options.assetDirectory);
      }

      if (isFilelistCached == false)
      {
        // Only a downloaded list is saved and recorded with its hash, so the next check can read
        // it locally.
        SaveAsset(Path.Combine(options.assetDirectory, options.fileListName),
                  fileListWWW.bytes,
                  fileListAssetName,
                  fileListHash);
      }

      AssetBundleRequest fileListRequest = fileListWWW.assetBundle.LoadAssetAsync(options.GetFileListAssetName());
      while (!fileListRequest.isDone) yield return null;

      TextAsset fileListAsset = fileListRequest.asset as TextAsset;
      fileListWWW.assetBundle.Unload(false);
      fileListWWW.exDispose();

      // Splits on newline only and drops empty lines; each remaining line becomes one BundleInfo.
      currentFileList = new List<string>(fileListAsset.text.Split('\n'));
      currentFileList.RemoveAll(x => x.Length == 0);  // 空行を消す
      SetUpBundleInfo(currentFileList);

      // The file list is rebuilt either way, so loads work after a check even when no update is
      // needed.
      if (doUpdate)
      {
        ChangeState(UpdateState.UPDATE);
      }
      else
      {
        ChangeState(UpdateState.UPDATED);
      }
    }

    /// <summary>
    /// 更新を実行
    /// </summary>
    /// <param name="_isDownload">時間がかかる処理（アイコンでも出しておいて）</param>
    public void ExecuteUpdate(bool _isDownload)
    {
      // Runs as a coroutine; passing false moves straight to UPDATED without downloading.
      StartCoroutine(ExecuteUpdateCoroutine(_isDownload));
    }

    /// <summary>
    /// 更新を実行
    /// 同時実行2つの縛り
    /// キャッシュが増えない様に確認
    /// </summary>
    /// <param name="isDownload"></param>
    private IEnumerator ExecuteUpdateCoroutine(bool isDownload)
    {
      // Cleared at the start so an interrupt left from an earlier run does not stop this one.
      interruptNextDownLoad = false;
      ChangeState(UpdateState.UPDATING);
      if (isDownload)
      {
        // Marks uncached bundles for the active language and counts them in
        // updateInfo.updateCount.
        CheckVersionCached();

        List<string> updateAssets = new List<string>();
        foreach (var target in versions)
        {
          if (target.Value.isUpdate == false) continue;
          updateAssets.Add(target.Key);
        }

        int count = 0;
        bool isBulkLoadError = false;
        // Iterates a snapshot. A bundle whose isUpdate was cleared meanwhile, e.g. one the game
        // loaded through Load, is skipped.
        foreach (var target in updateAssets.ToArray())
        {
          if (interruptNextDownLoad == true) break;
          if (isBulkLoadError == true) break;
          if (versions[target].isUpdate == false) continue;

          // At most two bundle loads run at once. count rises here and falls in the callback, so
          // with five targets the third waits until one of the first two finishes.
          while (2 <= count)
          {
            yield return null;
          }
          count++;

          var path = new Dictionary<string, AssetType>();
          path.Add(target, AssetType.DEPENDECIES);

          // Each target is loaded alone, with AssetType.DEPENDECIES and without its dependencies.
          // The callback runs from Update once the load finishes, records any non-LOADED result
          // and force-unloads the bundle with all its loaded objects.
          BulkLoad(path, false, false, _ps =>
          {
            foreach (var path2 in _ps)
            {
              var state = GetLoadingState(path2);
              if (state != LoadingState.LOADED)
              {
                isBulkLoadError = true;
              }
              Unload(path2, true, true);
              count--;
            }
          }, false);
        }
        // Waits for outstanding loads even after an interrupt or an error broke the loop.
        while (count != 0) // 0の場合 すでに終了している
        {
          yield return null;
        }
        if (isBulkLoadError == true)
        {
          ChangeState(UpdateState.ERROR);
          yield break;
        }
      }
      // After an interrupt, this coroutine leaves the state unchanged.
      if (interruptNextDownLoad == false) ChangeState(UpdateState.UPDATED);
    }

    /// <summary>
    /// 更新情報をセットアップ
    /// </summary>
    /// <param name="_currentFileList">現在処理中のファイルリスト</param>
    private void SetUpBundleInfo(List<string> _currentFileList)
    {
      // Every current operation is force-closed first, because its path may be missing from the
      // new list. Dictionary.Add below throws on a repeated path or bundle name.
      UnloadAll(true);
      versions.Clear();
      assetNameToPath.Clear();
      foreach (string line in _currentFileList)
      {
        BundleInfo b = new BundleInfo(line);
        versions.Add(b.path, b);
        assetNameToPath.Add(b.assetBundleName, b.path);
      }
    }

    /// <summary>
    /// バージョンのキャッシュがあるかチェックする
    /// </summary>
    private void CheckVersionCached()
    {
      // Recounts from zero; skipped language resources are neither marked nor counted.
      updateInfo.updateCount = 0;

      var assetKeys = new string[versions.Keys.Count];
      versions.Keys.CopyTo(assetKeys, 0);
      for (var i = 0; i < assetKeys.Length; i++)
      {
        var path = assetKeys[i];
        if (IsSupportedLangResource(versions[path].path) == false) continue;

        bool isCached = versions[path].IsVersionCached();  // バージョンが古くなっていないかを取得
        if (isCached == false)
        {
          versions[path].isUpdate = true;
          updateInfo.updateCount++;
        }
      }
    }

    /// <summary>
    /// ダウンロードするアセットが残っているか確認
    /// </summary>
    /// <returns>true: 残っているアセットがある false: 残っていない</returns>
    public bool CheckRemainAssetDownload()
    {
      // Applies the same test as CheckVersionCached and also marks isUpdate, but leaves updateInfo
      // untouched and only reports whether any bundle is left.
      int count = 0;

      var assetKeys = new string[versions.Keys.Count];
      versions.Keys.CopyTo(assetKeys, 0);
      for (var i = 0; i < assetKeys.Length; i++)
      {
        var path = assetKeys[i];
        if (IsSupportedLangResource(versions[path].path) == false) continue;

        bool isCached = versions[path].IsVersionCached();
        if (isCached == false)
        {
          versions[path].isUpdate = true;
          count++;
        }
      }

      if (0 < count) return true;
      return false;
    }

    /// <summary>
    /// キャッシュされているか 未ダウンロードならfalse
    /// </summary>
    public bool IsCached(string _path)
    {
      // Paths outside the file list count as not cached.
      if (versions == null) return false;
      if (versions.ContainsKey(_path) == false) return false;

      var cached = versions[_path].IsVersionCached();
      return cached;
    }

    /// <summary>
    /// 必要な言語リソースか確認
    /// </summary>
    /// <returns>true:対象 false:対象外</returns>
    private bool IsSupportedLangResource(string _path)
    {
      // 多言語対応が設定されていない
      if (options.localizeDir == null || options.localizeLang == null) return true;

      // 言語データのディレクトリ外
      if (_path.IndexOf(options.localizeDir) != 0) return true;

      // 対象の言語ディレクトリ内
      if (_path.IndexOf(options.localizeDir + '/' + options.localizeLang) == 0) return true;

      // Only a path under localizeDir but outside its localizeLang subdirectory is excluded. With
      // localizeDir "lang" and localizeLang "en", "lang/en/a" and "ui/a" pass and "lang/fr/a"
      // fails; both checks are prefix tests, so "langs/a" also counts as inside localizeDir.
      return false;
    }

    /// <summary>
    /// 使用するバージョンコードを決定し保存
    /// </summary>
    public void Commit()
    {
      // Acts only after a completed update, with its hash and list still held. Writing the hash
      // makes the next CheckUpdate with the same versionHash go straight to UPDATED.
      if (updateInfo.state != UpdateState.UPDATED) return;
      if (currentVersionHash == null || currentFileList == null) return;
      if (!Directory.Exists(options.versionFileSaveDir))
      {
        Directory.CreateDirectory(options.versionFileSaveDir);
      }
      SaveLocalFile(options.GetSavedVersionPath(), currentVersionHash);

      // Dropping the held data makes a second Commit do nothing until another check runs.
      ClearUpdateFiles();
    }

    /// <summary>
    /// 同時ロードが多くならないか確認
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void NoizyLoadCountWatch()
    {
      // Editor-only watch: once 180 or more operations exist it collects the keys of LOADED or
      // LOADING operations, and every 300th frame it collects the LOADED keys.
      if (180 <= operations.Count)
      {
        var list = new List<string>();
        foreach (var kv in operations)
        {
          string key = kv.Key;
          if (GetLoadingState(key) != LoadingState.LOADED && GetLoadingState(key) != LoadingState.LOADING) continue;
          list.Add(key);
        }
      }

      if (Time.frameCount % 300 == 0)
      {
        var list = new List<string>();
        foreach (var kv in operations)
        {
          string key = kv.Key;
          if (GetLoadingState(key) != LoadingState.LOADED) continue;
          list.Add(key);
        }
      }
    }

    /// <summary>
    /// ダウンロード中か監視
    /// </summary>
    private void CheckDataDownloadProgress()
    {
      // Reset each frame, then set from the first bundle in loadingBundles only; other concurrent
      // loads are not reflected.
      WwwProgress.isDownLoading = false;

      if (loadingBundles == null || loadingBundles.Count == 0) return;

      string assetPath = loadingBundles[0];
      if (string.IsNullOrEmpty(assetPath)) return;

      // The cast yields null for other operation types, which leaves the flag false.
      var asset = operations[assetPath] as AssetBundleOperation;
      if (asset == null || asset.WWW == null) return;

      if (asset.isDownload)
      {
        WwwProgress.isDownLoading = true;
      }
      WwwProgress.progress = asset.WWW.progress;
    }

    void Update()
    {
      CheckDataDownloadProgress();    // ダウンロード状態取得

      // IsIdle is true while anything is queued, loading or bulk-pending. The rest of Update,
      // including skipDownLoad handling and bundleCache.Update, therefore runs only while work is
      // outstanding.
      if (IsIdle() == false) return;

      if (IsSuspend() == true) return;

      // キューからロード開始
      if (0 < loadingBundles.Count)
      {
        // ロード済みリストから完了確認
        foreach (var i in loadingBundles.ToArray())
        {
          // Iterates a copy because CheckLoadingAsset removes finished paths from loadingBundles.
          CheckLoadingAsset(i);
        }
      }

      // Starts queued paths until loadingBundles reaches maxConnectionCount; with 4 already
      // loading, a fifth stays queued until one finishes.
      while (IsAddLoading())
      {
        // 連続でUnloadすると、直前に削除依頼しようとしていたやつが動く
        string assetPath = loadQueue.Dequeue();
        // Each cancel entry discards one queued occurrence of the same path.
        var i = loadCancels.IndexOf(assetPath);
        if (i != -1)
        {
          loadCancels.RemoveAt(i);
          continue;
        }
        LoadStart(assetPath);
      }

      // Finished loaders run their callback and are removed, abandoned ones are removed silently,
      // and the rest wait. Removal happens after the loop so indexes stay valid.
      if (0 < bulkLoadings.Count)
      {
        var doneList = new List<BulkLoader>();
        for (int i = 0; i < bulkLoadings.Count; i++)
        {
          BulkLoader bulkLoader = bulkLoadings[i];
          if (bulkLoader.CheckLoadingState() == false)
          {
            if (bulkLoader.notLoadTarget == true)
            {
              doneList.Add(bulkLoader);
            }
            continue;
          }
          bulkLoader.CallBack();
          doneList.Add(bulkLoader);
        }
        foreach (BulkLoader bl in doneList) bulkLoadings.Remove(bl);
        if (bulkLoadings.Count == 0) bulkLoadings.Clear();
      }

      if (skipDownLoad)
      {
        skipDownLoad = false;
        interruptNextDownLoad = true;
        ChangeState(UpdateState.UPDATED);
      }

      bundleCache.Update();
    }

    /// <summary>
    /// 読み込み状況を確認
    /// </summary>
    private void CheckLoadingAsset(string assetPath)
    {
      // Only LOADED or ERROR ends a load. The state includes dependencies, so a bundle waits for
      // its whole tree.
      var state = GetLoadingState(assetPath);
      if (state != LoadingState.LOADED && state != LoadingState.ERROR) return;

      loadingBundles.Remove(assetPath);
      var i = GetAssetBundleOperation(assetPath);
      // A pending callback means Unload ran during loading. Running it performs the deferred
      // close, and error reporting and update counting are skipped.
      if (i != null && i.loadCallback != null)
      {
        i.loadCallback();
        i.loadCallback = null;
      }
      else
      {
        if (state == LoadingState.ERROR)
        {
          OnError(assetPath);
          return;
        }
        // A successful load of a bundle marked for update counts toward updateInfo.progress and
        // clears its mark.
        if (versions[assetPath].isUpdate)
        {
          updateInfo.cachedCount++;
          versions[assetPath].isUpdate = false;
        }
      }
    }

    /// <summary>
    /// 処理中か確認
    /// </summary>
    private bool IsIdle()
    {
      // True while any path is queued or loading, or any bulk loader is pending.
      return GetLoadingCount() != 0 || bulkLoadings.Count != 0;
    }

    /// <summary>
    /// 休憩時間か確認
    /// </summary>
    private bool IsSuspend()
    {
      // Zero disables the check. Otherwise a frame counts as suspended when its deltaTime exceeds
      // the limit, e.g. a limit of 0.5 and a 0.8 second frame.
      bool result = options.timeSuspend == 0 ? false : (options.timeSuspend < Time.deltaTime);
      return result;
    }

    /// <summary>
    /// ロード中でない アセットがあるか
    /// </summary>
    private bool IsAddLoading()
    {
      return 0 < loadQueue.Count && loadingBundles.Count < options.maxConnectionCount;
    }

    /// <summary>
    /// ロード数を返す
    /// </summary>
    public int GetLoadingCount()
    {
      // Counts paths in both stages; Update dequeues a path before LoadStart adds it to
      // loadingBundles.
      return loadQueue.Count + loadingBundles.Count;
    }

    /// <summary>
    /// ロードステータスを返す
    /// </summary>
    public LoadingState GetLoadingState(string _assetPath)
    {
      // A queued path reports IN_QUEUE even when its operation exists.
      if (loadQueue.Contains(_assetPath)) return LoadingState.IN_QUEUE;

      AssetBundleOperationBase operation;
      if (operations.TryGetValue(_assetPath, out operation))
      {
        // Dependencies decide first, checked recursively: any ERROR gives ERROR, any other
        // non-LOADED state gives LOADING, and only then does the operation's own state count.
        if (dependecies.ContainsKey(_assetPath) == false)
        {
          return operation.GetLoadingState();
        }

        foreach (string i in dependecies[_assetPath])
        {
          LoadingState state = GetLoadingState(i);

          if (state == LoadingState.ERROR) return LoadingState.ERROR;

          if (state != LoadingState.LOADED) return LoadingState.LOADING;
        }
        return operation.GetLoadingState();
      }

      // Without an operation, a path missing from the file list is UNKNOWN and a listed one is
      // NO_ENTRY.
      if (versions.ContainsKey(_assetPath) == false)
      {
        return LoadingState.UNKNOWN;
      }

      return LoadingState.NO_ENTRY;
    }

    /// <summary>
    /// リソースをロード予約（特殊系）
    /// タイプを指定してロードする
    /// </summary>
    public void Load(string _assetPath, AssetType _assetType, bool _loadDependecies = true, bool _unloadFile = false)
    {
      // The state is read before dependencies are reserved, and below it decides whether to
      // enqueue.
      LoadingState state = GetLoadingState(_assetPath);

      if (state == LoadingState.UNKNOWN) return;   // 不明なファイルならロードしない

      //----- 依存ファイルを読み込み予約
      if (_loadDependecies)
      {
        // Dependencies are requested first, so they are queued ahead of this path.
        LoadDependecies(_assetPath, AssetType.DEPENDECIES);
      }

      AssetBundleOperationBase operation;
      if (operations.TryGetValue(_assetPath, out operation))
      {
        // すでにロードされている場合カウント増やし
        operation.refCount++;
        // An existing request gains a reference, so each Load needs a matching Unload before the
        // operation closes.
        operation.ChangeAssetType(_assetType);
      }
      else
      {
        //追加
        bool unloadFile = false;

        if (ignoreList != null) // 無視リストがあったら
        {
          // && binds tighter than ||. The flag is considered when _unloadFile is set, or when the
          // path is on the ignore list and is not loaded as a dependency; it is then set only if
          // the path contains a whitelist entry, and never without an ignore list.
          if (_unloadFile || ignoreList.ignoreList.Contains(_assetPath) && _assetType != AssetType.DEPENDECIES)   // 依存先のみならフラグ立てない
          {
            for (int i = ignoreList.unloadFileWhitelist.Length, j = 0; j < i; j++)
            {
              if (_assetPath.Contains(ignoreList.unloadFileWhitelist[j]))
              {
                unloadFile = true;
                break;
              }
            }
          }
        }

        // versions[_assetPath] would throw for an unlisted path, but such UNKNOWN paths already
        // returned above.
        operation = new AssetBundleOperation(versions[_assetPath], _assetType, unloadFile);
        operations.Add(_assetPath, operation);
      }

      // Queued, loading and loaded paths are not queued again; an ERROR path is retried.
      if (state == LoadingState.NO_ENTRY || state == LoadingState.ERROR)
      {
        loadQueue.Enqueue(_assetPath);
      }
    }

    /// <summary>
    /// 依存アセットバンドルをロード
    /// </summary>
    private void LoadDependecies(string _assetPath, AssetType _assetType)
    {
      // Reuses the cached list and adds one reference to each dependency again, matching the
      // Unload that walks the same list.
      if (dependecies.ContainsKey(_assetPath))
      {
        foreach (string targetAssetPath in dependecies[_assetPath])
        {
          Load(targetAssetPath, _assetType, true, false);
        }
        return;
      }

      // The first call resolves direct dependencies from the manifest by bundle name and maps them
      // to paths. Each Load recurses, so the whole tree is requested.
      var getDependecies = manifest.GetDirectDependencies(versions[_assetPath].assetBundleName);
      var dependecieList = new List<string>();

      for (int i = 0; i < getDependecies.Length; i++)
      {
        var assetPath = assetNameToPath[getDependecies[i]];
        Load(assetPath, _assetType, true, false);
        dependecieList.Add(assetPath);
      }
      // Kept until the path's operation closes.
      dependecies.Add(_assetPath, dependecieList);
    }

    private List<BulkLoader> bulkLoadings = new List<BulkLoader>();

    /// <summary>
    /// 一括ロード（式を作って必要リソースをロード）
    /// </summary>
    public void BulkLoad(string _expressions = "", bool _loadDependecies = true, bool _isUnload = false, System.Action<string[]> _callback = null, bool _unloadFile = false)
    {
      // ロード対象のパスを式でまとめる。
      var paths = new Dictionary<string, AssetType>();
      foreach (var b in versions.Values)
      {
        // Prefix match: "ui/" selects "ui/a" but not "x/ui/a", and an empty expression selects
        // every listed bundle.
        if (_expressions != string.Empty && b.path.IndexOf(_expressions) != 0) continue;
        paths.Add(b.path, AssetType.COMMON);
      }
      BulkLoad(paths, _loadDependecies, _isUnload, _callback, _unloadFile);
    }

    /// <summary>
    /// リソースの一括ロード
    /// </summary>
    /// <param name="_assetPaths">ロードするアセットのパスリスト</param>
    /// <param name="_loadDependecies">依存関係も読み込むか</param>
    /// <param name="_isUnload">ロード完了後削除するか</param>
    /// <param name="_callback">ロード完了時に処理が走る</param>
    public void BulkLoad(Dictionary<string, AssetType> _assetPaths, bool _loadDependecies = true, bool _isUnload = false, System.Action<string[]> _callback = null, bool _unloadFile = false)
    {
      // The loader is registered before the loads so Update tracks it, and its callback runs only
      // after every path finishes.
      BulkLoader loader = new BulkLoader(new List<string>(_assetPaths.Keys), _isUnload, _callback);
      bulkLoadings.Add(loader);
      foreach (var path in _assetPaths)
      {
        Load(path.Key, path.Value, _loadDependecies, _unloadFile);
      }
    }

    /// <summary>
    /// LoadQueueからロード開始
    /// </summary>
    private void LoadStart(string _assetPath)
    {
      AssetBundleOperationBase operation = operations[_assetPath];
      // Started operations are tracked in loadingBundles, where Update checks for completion.
      operation.Start();
      loadingBundles.Add(_assetPath);

    }

    /// <summary>
    /// リソースを取得
    /// </summary>
    /// <param name="_assetPath">アセットのパス</param>
    public Object Fetch(string _assetPath)
    {
      return Fetch<Object>(_assetPath);
    }

    /// <summary>
    /// 型を指定してリソースを取得
    /// </summary>
    /// <typeparam name="T">型</typeparam>
    /// <param name="_assetPath">アセットのパス</param>
    public T Fetch<T>(string _assetPath) where T : Object
    {
      // Returns null until the bundle and all its dependencies are LOADED.
      if (GetLoadingState(_assetPath) != LoadingState.LOADED) return null;

      T obj = operations[_assetPath].GetAsset<T>();
      return obj;
    }

    /// <summary>
    /// 型を指定してアセットのサブアセットまで指定して取得する
    /// </summary>
    /// <typeparam name="T">型</typeparam>
    /// <param name="_assetPath">アセットのパス</param>
    /// <param name="_assetName">サブアセットのアセット名</param>
    public Object[] FetchWithSubAssets<T>(string _assetPath, string _assetName) where T : Object
    {
      if (GetLoadingState(_assetPath) != LoadingState.LOADED) return null;

      return operations[_assetPath].GetAssetWithSubAssets<T>(_assetName);
    }

    /// <summary>
    /// リソースをアンロード
    /// </summary>
    /// <param name="_force">強制アンロード</param>
    /// <param name="_unloadAllLoadedObjects">LoadしたObjectをアンロードするか true: UnloadAll false: UnloadAssets</param>
    public void Unload(string _assetPath, bool _force = false, bool _unloadAllLoadedObjects = false)
    {
      // Ignore-listed paths are never released, not even when forced.
      if (ignoreList != null && ignoreList.ignoreList.Contains(_assetPath)) return;

      LoadingState state = GetLoadingState(_assetPath);

      // Unlisted or never-requested paths have nothing to release, so extra Unload calls have no
      // effect.
      switch (state)
      {
        case LoadingState.UNKNOWN:
        case LoadingState.NO_ENTRY:
          break;

        default:
          AssetBundleOperationBase operation;
          if (operations.TryGetValue(_assetPath, out operation) == false) break;

          bool tryClose = _force;
          // The reference count drops by one but not below zero; reaching zero, or _force, closes
          // the operation.
          operation.refCount = (0 < operation.refCount) ? operation.refCount - 1 : 0;
          if (operation.refCount == 0)
          {
            tryClose = true;
          }

          // Dependencies lose one reference on every Unload, mirroring Load, and keep their loaded
          // objects.
          if (dependecies.ContainsKey(_assetPath))
          {
            foreach (string dependecie in dependecies[_assetPath])
            {
              Unload(dependecie, _force, false);
            }
          }

          if (tryClose)
          {
            // A bundle still loading can't close yet. The close is stored as loadCallback for
            // CheckLoadingAsset to run when the load ends, and refCount is set to 0.
            if (loadingBundles.Contains(_assetPath))
            {
              // ロード待ちだったらロード終わった後に実行(Unloadするありなし) UnloadAllが効かない
              operation.refCount = 0; // クローズのため
              operation.loadCallback = () =>
              {
                if (dependecies.ContainsKey(_assetPath))
                {
                  dependecies.Remove(_assetPath);
                }
                if (operation != null)
                {
                  operation.Close(_unloadAllLoadedObjects);
                }
                if (operations.ContainsKey(_assetPath))
                {
                  operations.Remove(_assetPath);
                }
              };
            }
            else
            {
              if (state == LoadingState.IN_QUEUE)
              {
                // The operation is closed and removed here. The cancel entry later swallows the
                // queued copy in Update, so LoadStart never sees a missing operation.
                loadCancels.Add(_assetPath);
              }
              // Removes the dependency list, then closes the operation and drops its entry, so
              // GetLoadingState afterwards reports NO_ENTRY for the path.
              dependecies.Remove(_assetPath);
              operation.Close(_unloadAllLoadedObjects);
              operations.Remove(_assetPath);
            }
          }
          break;
      }
    }

    public void UnloadAll(bool _force = true, bool _unloadAllLoadedObjects = false)
    {
      // Keys are copied because Unload removes entries. Keys already removed through a dependency
      // no longer have an operation, so their Unload does nothing.
      var operationKeys = new string[operations.Count];
      operations.Keys.CopyTo(operationKeys, 0);
      for (var i = 0; i < operationKeys.Length; i++)
      {
        var path = operationKeys[i];
        Unload(path, _force, _unloadAllLoadedObjects);
      }
    }

    /// <summary>
    /// ファイルが存在するか
    /// </summary>
    public bool IsExist(string _assetPath)
    {
      // True for any path in the file list, loaded or not.
      return versions.ContainsKey(_assetPath);
    }

    // ----- キャッシュクリアー -----

    /// <summary>
    /// ダウンロードしたバンドルアセットを削除。
    /// </summary>
    public IEnumerator ClearCache()
    {
      // キャッシュの操作を始める前にダウンロード中の物をキャンセルする
      ChangeState(UpdateState.UNCHECKED);
      // UNCHECKED is set and the cache object stopped before any file is removed. This is a
      // coroutine, so a caller must start it.
      bundleCache.ForceStop();

      // キャッシュリストを削除
      string listPath = Path.Combine(options.cacheListDirectory, options.cacheListFile);
      if (File.Exists(listPath))
      {
        // Attributes are reset so a read-only file can still be deleted.
        File.SetAttributes(listPath, FileAttributes.Normal);
        File.Delete(listPath);
        yield return null;
      }

      string assetDir = options.assetDirectory; // 多重実行防止のためにローカル変数に変更
      if (Directory.Exists(assetDir))
      {
        string[] assetFiles = Directory.GetFiles(assetDir);
        int assetFileCount = assetFiles.Length; // 多重実行防止のためにローカル変数に変更
                                                // アセットファイルを削除
        for (int i = 0; i < assetFileCount; i++)
        {
          string filePath = assetFiles[i];
          if (File.Exists(filePath))
          {
            File.SetAttributes(filePath, FileAttributes.Normal);
            File.Delete(filePath);
            if (i % CACHE_CLEAR_SYNC_COUNT == 0)
            {
              yield return null;
            }
          }
        }
        yield return null;
      }

      // BundleCacheクラスを初期化
      bundleCache.Init();

      // IOS MonoBehaviourにCachingCleanerがついているか
      if (this.gameObject.GetComponent<CachingCleaner>() == null)
      {
        // キャッシュ削除をさせたいため、CachingCleanner無ければ追加する
        var cleaner = this.gameObject.AddComponent<CachingCleaner>();

        // CachingCleanerのキャッシュを強制的にキャッシュ削除
        yield return StartCoroutine(cleaner.CleanCachingCoroutine(true));
      }

      // Version files are emptied rather than deleted, so the saved hash read by
      // CheckUpdateCroutine becomes empty text.
      if (!Directory.Exists(options.versionFileSaveDir))
      {
        yield break;
      }
      // Versionファイルを削除
      string[] modifyDateFiles = Directory.GetFiles(options.versionFileSaveDir);
      foreach (string path in modifyDateFiles)
      {
        SaveLocalFile(path, string.Empty);
      }
    }

    private static string LoadLocalFile(string _path)
    {
      string content = string.Empty;
      // A missing file yields empty text instead of an error.
      if (File.Exists(_path))
      {
        StreamReader reader = new StreamReader(_path);
        content = reader.ReadToEnd();
        reader.Close();
      }
      return content;
    }

    private static void SaveLocalFile(string _path, string _content)
    {
      // Overwrites the file. new UTF8Encoding() writes no byte order mark, so LoadLocalFile reads
      // back exactly the stored hash.
      StreamWriter writer = new StreamWriter(_path, false, new UTF8Encoding());
      writer.Write(_content);
      writer.Close();
    }

    private void InitAssetBundleCaching()
    {
      // The cache list directory must exist before AssetBundleCaching is created on it.
      if (!Directory.Exists(options.cacheListDirectory))
      {
        Directory.CreateDirectory(options.cacheListDirectory);
      }

      // IOSキャッシュ機構の掃除が必要かチェック
      if (CachingCleaner.NeedCleanCaching())
      {
        // IOSの場合。一度だけIOSキャッシュ機構のキャッシュを掃除するCachingCleanerを追加。
        CachingCleaner cleaner = this.gameObject.AddComponent<CachingCleaner>();
        cleaner.CleanCachingManually();
      }

      // キャッシュ情報リストを取得または新規作成
      bundleCache = new AssetBundleCaching(options.cacheListDirectory, options.cacheListFile);
    }

    /// <summary>
    /// Receives the asset path (or the UPDATE ERROR key), the operation's error code and its
    /// message.
    /// </summary>
    public event System.Action<string, WWWextention.WWWErrorCode, string> onErrorEvent;

    /// <summary>
    /// エラーコールバック
    /// </summary>
    private void OnError(string _assetPath)
    {
      if (onErrorEvent == null) return;
      AssetBundleOperationBase operation;

      // Paths with an operation report its code and message; others report UNDEFINED with empty
      // text.
      if (operations.TryGetValue(_assetPath, out operation))
      {
        onErrorEvent(_assetPath, operation.errorCode, operation.errorMessage);
      }
      else
      {
        onErrorEvent(_assetPath, WWWextention.WWWErrorCode.UNDEFINED, string.Empty);
      }
    }

    /// <summary>
    /// AssetBundleOperationクラスを返す
    /// </summary>
    /// <param name="_path">ファイルパス</param>
    public AssetBundleOperationBase GetAssetBundleOperation(string _path)
    {
      // Returns null for paths without a live request.
      if (operations.ContainsKey(_path))
      {
        return operations[_path];
      }
      return null;
    }

    /// <summary>
    /// ロード中のアセットのリストを見る（デバック用）
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintReferenceList()
    {
      // Builds one line per listed bundle that has an operation, showing its reference count and
      // state.
      string log = "<color=lime>[AssetBundle]</color> PrintReferenceList \n";
      foreach (BundleInfo bi in versions.Values)
      {
        if (operations.ContainsKey(bi.path) == false) continue;
        AssetBundleOperationBase op = operations[bi.path];

        log += string.Format("Path : {0} - Ref : {1} - State : {2}\n", bi.path, op.refCount, op.GetLoadingState());
      }
    }

    /// <summary>
    /// IgnoreStaticListをセットする
    /// </summary>
    public void SetIgnoreList(IgnoreUnloadBundleList list)
    {
      // Affects later Unload and Load calls only; unload flags already set on operations stay.
      ignoreList = list;
    }

    /// <summary>
    /// IgnoreStaticListを破棄する
    /// </summary>
    public void ClearIgnoreList()
    {
      ignoreList = null;
    }

    /// <summary>
    /// ダウンロードしたアセットをキャッシュに保存する
    /// </summary>
    public void SaveAsset(string _filePath, byte[] _bytes, string _name, string _version)
    {
      try
      {
        // The cache record is written only after the bytes are saved. Any exception is swallowed,
        // so a failed write leaves the bundle without a cache record.
        File.WriteAllBytes(_filePath, _bytes);

        bundleCache.SaveCache(_name, _version);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
