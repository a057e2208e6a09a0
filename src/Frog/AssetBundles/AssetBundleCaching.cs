/*
 * Keeps the bundle version record as a dictionary that is loaded once, at construction, from a
 * tab-separated file. SaveCache only marks the record dirty, and the next Update rewrites the
 * whole file, creating its directory when it is missing. Init empties the record; ForceStop drops
 * pending writes and reports not ready until Init is called.
 */
using System.Collections.Generic;
using System.IO;

namespace Frog.AssetBundles
{
  /// <summary>
  /// Keeps the bundle version record in a file of "name&lt;TAB&gt;version" lines. New records are
  /// gathered in memory and written together on the next Update.
  /// </summary>
  public class AssetBundleCaching : AssetBundleCachingBase
  {
    private const char SEPARATOR = '\t';

    private readonly string filePath;
    private readonly Dictionary<string, string> versions = new Dictionary<string, string>();
    private bool isReady;
    private bool isDirty;

    public AssetBundleCaching(string _directory, string _fileName)
    {
      filePath = Path.Combine(_directory, _fileName);
      Load();
    }

    private void Load()
    {
      versions.Clear();
      if (File.Exists(filePath))
      {
        foreach (string line in File.ReadAllLines(filePath))
        {
          // A line is split at its first tab only, so a version may itself hold tabs. Lines with
          // no tab, or with a tab at the start (an empty name), are ignored, and a repeated name
          // keeps its last version.
          int pos = line.IndexOf(SEPARATOR);
          if (pos > 0)
          {
            versions[line.Substring(0, pos)] = line.Substring(pos + 1);
          }
        }
      }
      isDirty = false;
      isReady = true;
    }

    public override bool IsReady()
    {
      return isReady;
    }

    public override bool IsVersionCached(string _name, string _version)
    {
      string version;
      return versions.TryGetValue(_name, out version) && version == _version;
    }

    public override void SaveCache(string _name, string _version)
    {
      versions[_name] = _version;
      isDirty = true;
    }

    public override void Init()
    {
      versions.Clear();
      isDirty = false;
      isReady = true;
    }

    public override void ForceStop()
    {
      isDirty = false;
      isReady = false;
    }

    public override void Update()
    {
      if (!isDirty)
      {
        return;
      }

      List<string> lines = new List<string>(versions.Count);
      foreach (KeyValuePair<string, string> pair in versions)
      {
        lines.Add(pair.Key + SEPARATOR + pair.Value);
      }

      string directory = Path.GetDirectoryName(filePath);
      if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
      {
        Directory.CreateDirectory(directory);
      }
      // The file is replaced with the current record as a whole, so entries emptied by Init leave
      // the disk on the first write after a later SaveCache.
      File.WriteAllLines(filePath, lines.ToArray());
      isDirty = false;
    }
  }
}
