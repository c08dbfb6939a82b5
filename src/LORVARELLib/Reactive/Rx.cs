/*
 * A small push-based reactive layer: Subject keeps a list of callbacks and calls each with every
 * pushed value, RxRefImpl adds a current value that is replayed to each new subscriber and pushed
 * only when it changes, and RxVal builds new values from others. The derived values lean on that
 * replay. derived creates its ref from the first value its source hands over during setup, and
 * sets it on each later one. Unsubscribing removes the callback from the subject's list.
 */
using System;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription {
    void unsubscribe();
  }

  public interface IRxObservable<out A> {
    ISubscription subscribe(Action<A> onEvent);
  }

  public interface IRxVal<out A> : IRxObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  public class Subject<A> : IRxObservable<A> {
    readonly List<Action<A>> subscribers = new List<Action<A>>();

    class Subscription : ISubscription {
      public Action unsubscribeAct;
      public void unsubscribe() => unsubscribeAct();
    }

    public virtual ISubscription subscribe(Action<A> onEvent) {
      subscribers.Add(onEvent);
      return new Subscription { unsubscribeAct = () => subscribers.Remove(onEvent) };
    }

    public void push(A a) {
      // Loops over a copy, so callbacks may subscribe or unsubscribe during a push; callbacks
      // added meanwhile miss this value.
      foreach (var s in subscribers.ToArray()) s(a);
    }
  }

  class RxRefImpl<A> : Subject<A>, IRxRef<A> {
    A _value;

    public RxRefImpl(A value) { _value = value; }

    public A value {
      get => _value;
      set {
        // An equal value, by the type's default comparer, changes nothing and notifies nobody.
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        push(value);
      }
    }

    public override ISubscription subscribe(Action<A> onEvent) {
      var subscription = base.subscribe(onEvent);
      // Only the new subscriber gets this replay, and map, flatMap and zip take their first value
      // from it.
      onEvent(_value);
      return subscription;
    }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) => new RxRefImpl<A>(value);
  }

  public static class RxVal {
    public static IRxVal<A> cached<A>(A value) => new RxRefImpl<A>(value);

    static IRxVal<B> derived<B>(Action<Action<B>> setup) {
      RxRefImpl<B> rx = null;
      setup(b => {
        if (rx == null) rx = new RxRefImpl<B>(b); else rx.value = b;
      });
      return rx;
    }

    public static ISubscription subscribe<A>(this IRxObservable<A> o, IDisposableTracker tracker, Action<A> onEvent) {
      var subscription = o.subscribe(onEvent);
      tracker.track(subscription);
      return subscription;
    }

    public static ISubscription subscribe<A>(this IRxObservable<A> o, GameObject go, Action<A> onEvent) =>
      o.subscribe(a => {
        if (go) onEvent(a);
      });

    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> fn) =>
      derived<B>(set => rx.subscribe(a => set(fn(a))));

    public static IRxVal<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IRxVal<B>> fn) => derived<B>(set => {
      ISubscription inner = null;
      rx.subscribe(a => {
        // Only the latest inner value feeds the result; the inner subscription before it is cut
        // off first.
        inner?.unsubscribe();
        inner = fn(a).subscribe(set);
      });
    });

    public static IRxObservable<B> flatMap<A, B>(this IRxObservable<A> o, Fn<A, IRxObservable<B>> fn) {
      var subject = new Subject<B>();
      ISubscription inner = null;
      o.subscribe(a => {
        inner?.unsubscribe();
        inner = fn(a).subscribe(subject.push);
      });
      return subject;
    }

    public static IRxVal<Option<B>> optFlatMap<A, B>(this IRxVal<Option<A>> rx, Fn<A, IRxVal<B>> fn) =>
      rx.flatMap(opt => opt.fold(cached(F.none<B>()), a => fn(a).map(F.some)));

    public static IRxVal<R> zip<A, B, R>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, R> fn) => derived<R>(set => {
      // With a=1, b=2 and a sum, a's replay builds the ref holding 3; b's replay then sets 3
      // again, which the equality check swallows.
      a.subscribe(_ => set(fn(a.value, b.value)));
      b.subscribe(_ => set(fn(a.value, b.value)));
    });

    public static IRxVal<R> zip<A, B, C, R>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, Fn<A, B, C, R> fn) =>
      a.zip(b, F.t).zip(c, (ab, c_) => fn(ab._1, ab._2, c_));
  }
}
