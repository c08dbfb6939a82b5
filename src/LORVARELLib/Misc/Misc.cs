/*
 * Small support types: a non-empty wrapper, a tracker that collects subscriptions, a path string
 * with a combine operator, and a logger that writes through Unity's Debug.Log.
 */
using System;

namespace com.beltelor.LORVARELLib.Collection {
  /// <summary>
  /// Holds the collection without checking it; toNonEmpty is where emptiness is checked.
  /// </summary>
  public record NonEmpty<C>(C a);
}

namespace com.beltelor.LORVARELLib.dispose {
  public interface IDisposableTracker {
    void track(ISubscription subscription);
  }

  public class DisposableTracker : IDisposableTracker {
    readonly List<ISubscription> subscriptions = new List<ISubscription>();
    /// <summary>
    /// Only stores the subscription in a list.
    /// </summary>
    public void track(ISubscription subscription) => subscriptions.Add(subscription);
  }
}

namespace com.beltelor.LORVARELLib.Dispose { }

namespace com.beltelor.LORVARELLib.Filesystem {
  public readonly record struct PathStr(string path) {
    public static PathStr a(string path) => new PathStr(path);
    /// <summary>
    /// Combines with System.IO.Path.Combine. Example: a("dir") / "file" joins the two with the
    /// platform separator; a rooted name replaces the left side.
    /// </summary>
    public static PathStr operator /(PathStr p, string name) => new PathStr(System.IO.Path.Combine(p.path, name));
  }
}

namespace com.beltelor.LORVARELLib.Data {
  public class DataCollectionAllowed { }
}

namespace com.beltelor.LORVARELLib.Logger {
  public static class Log {
    public static readonly DefaultLog d = new DefaultLog();
    public static void info(string message) => d.info(message);
  }

  /// <summary>
  /// Prefixes each message with its level and logs it through Debug.Log, errors included; isDebug
  /// and isInfo are always true.
  /// </summary>
  public class DefaultLog {
    public bool isDebug() => true;
    public bool isInfo() => true;
    public void debug(string message) => UnityEngine.Debug.Log("[DEBUG] " + message);
    public void info(string message) => UnityEngine.Debug.Log("[INFO] " + message);
    public void error(string message) => UnityEngine.Debug.Log("[ERROR] " + message);
  }
}
