using UnityEngine;
using System.Runtime.CompilerServices;

namespace Frog.AssetBundles
{
  /// <summary>
  /// Timeout and clean-up helpers for WWW downloads, and the error codes reported for failed
  /// bundle loads.
  /// </summary>
  public static class WWWextention
  {
    public enum WWWErrorCode
    {
      SUCCESS,
      UNDEFINED,
      TIMEOUT,
      NETWORK_ERROR,
      LOAD_ERROR,
    }

    private class Timeout
    {
      public float startTime;
      public float seconds;
    }

    private static readonly ConditionalWeakTable<WWW, Timeout> timeouts = new ConditionalWeakTable<WWW, Timeout>();

    /// <summary>
    /// The download times out once it has run this many seconds (real time) without finishing.
    /// 0 or less means no timeout.
    /// </summary>
    public static void setTimeout(this WWW _www, float _seconds)
    {
      timeouts.Remove(_www);
      timeouts.Add(_www, new Timeout() { startTime = Time.realtimeSinceStartup, seconds = _seconds });
    }

    public static bool isTimeout(this WWW _www)
    {
      Timeout timeout;
      if (_www.isDone || !timeouts.TryGetValue(_www, out timeout) || timeout.seconds <= 0f)
      {
        return false;
      }
      return timeout.seconds <= Time.realtimeSinceStartup - timeout.startTime;
    }

    /// <summary>
    /// True while the download is neither finished nor timed out.
    /// </summary>
    public static bool isWait(this WWW _www)
    {
      return !_www.isDone && !_www.isTimeout();
    }

    public static void exDispose(this WWW _www)
    {
      timeouts.Remove(_www);
      _www.Dispose();
    }
  }
}
