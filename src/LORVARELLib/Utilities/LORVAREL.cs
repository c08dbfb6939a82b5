/*
 * Init creates the LORVAREL object with an ASyncRunner, again only if that object is missing or
 * destroyed; Timing's frameScope starts a stopwatch and, on Dispose, logs its name with the
 * elapsed time.
 */
using System;
using System.Diagnostics;

namespace com.beltelor.LORVARELLib.Utilities {
  public static class LORVAREL {
    static GameObject runner;

    public static void Init() {
      if (!runner) runner = new GameObject("LORVAREL", typeof(ASyncRunner));
    }
  }

  public interface ITiming {
    IDisposable frameScope(string name);
  }

  public class Timing : ITiming {
    class Scope : IDisposable {
      public string name;
      public Stopwatch sw;
      public void Dispose() => Log.d.debug($"{name} took {sw.Elapsed}");
    }

    public IDisposable frameScope(string name) => new Scope { name = name, sw = Stopwatch.StartNew() };
  }
}
