/*
 * Write-once futures over a reactive Option, the Promise that completes them, and a queue of
 * per-frame callbacks.
 */
using System;

namespace com.beltelor.LORVARELLib.Concurrent {
  public class Future<A> {
    readonly IRxRef<Option<A>> rx = RxRef.a(F.none<A>());

    public Option<A> value => rx.value;

    internal void complete(A a) {
      // Only the first completion sticks; later values are ignored.
      if (rx.value.isNone) rx.value = F.some(a);
    }

    public void onComplete(Action<A> act) {
      // done makes act run at most once, even if the subscription sees the value again.
      var done = false;
      rx.subscribe(opt => {
        foreach (var a in opt) if (!done) {
          done = true;
          act(a);
        }
      });
    }

    public IRxVal<Option<A>> toRxVal() => rx;

    public static Future<A> successful(A a) {
      var f = new Future<A>();
      f.complete(a);
      return f;
    }
  }

  public class Promise<A> {
    public readonly Future<A> future = new Future<A>();
    public void complete(A a) => future.complete(a);
  }

  public static class ASync {
    internal static readonly List<Fn<bool>> everyFrame = new List<Fn<bool>>();

    public static void NextFrame(Action act) => EveryFrame(() => {
      act();
      return false;
    });

    public static void EveryFrame(Fn<bool> fn) => everyFrame.Add(fn);

    /// <summary>
    /// Calls each registered function on a snapshot and unregisters those that return false.
    /// NextFrame callbacks therefore run once, EveryFrame ones repeat until they return false, and
    /// functions added during a run start on the next one.
    /// </summary>
    internal static void runFrame() {
      foreach (var fn in everyFrame.ToArray())
        if (!fn()) everyFrame.Remove(fn);
    }
  }
}
