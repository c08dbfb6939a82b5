/*
 * Core functional helpers: Fn delegates, a LazyVal that computes once and notifies listeners, and
 * F helpers for building and combining Options.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public delegate R Fn<out R>();
  public delegate R Fn<in A, out R>(A a);
  public delegate R Fn<in A1, in A2, out R>(A1 a1, A2 a2);
  public delegate R Fn<in A1, in A2, in A3, out R>(A1 a1, A2 a2, A3 a3);

  /// <summary>
  /// Computes its value once, on the first get, then runs the queued onComplete listeners in order.
  /// </summary>
  public class LazyVal<A> {
    readonly Fn<A> compute;
    readonly List<Action<A>> listeners = new List<Action<A>>();
    Option<A> computed;

    public LazyVal(Fn<A> compute) { this.compute = compute; }

    public A get {
      get {
        // If compute throws, computed stays None and the next get tries again.
        if (computed.isNone) {
          computed = F.some(compute());
          foreach (var act in listeners) act(computed.getOrElse(default));
        }
        return computed.getOrElse(default);
      }
    }

    /// <summary>
    /// Runs act now if the value exists, otherwise when the first get computes it.
    /// </summary>
    public void onComplete(Action<A> act) {
      if (computed.isSome) act(get); else listeners.Add(act);
    }

    /// <summary>
    /// The projection is forced as soon as this value is computed, and reading the projection first
    /// forces this value.
    /// </summary>
    public LazyVal<B> project<B>(Fn<A, B> fn) {
      var projected = new LazyVal<B>(() => fn(get));
      onComplete(a => { _ = projected.get; });
      return projected;
    }
  }

  public static class F {
    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    /// <summary>
    /// Unlike some, this maps null to None. Example: opt(null) is None, while some(null) is
    /// Some(null).
    /// </summary>
    public static Option<A> opt<A>(A a) where A : class => a == null ? Option<A>.None : some(a);
    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);

    /// <summary>
    /// Logs the name when the value is first computed, not on later gets.
    /// </summary>
    public static LazyVal<A> loggedLazy<A>(string name, Fn<A> fn) => new LazyVal<A>(() => {
      Log.info($"Computing lazy value {name}");
      return fn();
    });

    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.flatMap(a => a);

    public static LazyVal<B> upcast<A, B>(this LazyVal<A> lazy) where A : B => lazy.project<B>(a => a);

    /// <summary>
    /// Gives None for an empty list, so a NonEmpty from here always holds at least one element.
    /// </summary>
    public static Option<NonEmpty<ImmutableList<A>>> toNonEmpty<A>(this ImmutableList<A> list) =>
      list.IsEmpty ? none<NonEmpty<ImmutableList<A>>>() : some(new NonEmpty<ImmutableList<A>>(list));
  }
}
