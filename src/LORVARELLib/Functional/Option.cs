/*
 * Option is a struct holding a value and an isSome flag, with map, filter and fold helpers and
 * LINQ query methods. It enumerates zero or one item, so foreach runs only when a value is
 * present. Either holds a left or right value with a flag, and Tpl is a plain pair.
 */
namespace com.beltelor.LORVARELLib.Functional {
  public readonly struct Option<A> : IEnumerable<A> {
    public static readonly Option<A> None = new Option<A>();

    /// <summary>
    /// A default Option has isSome false, so uninitialised fields act as None.
    /// </summary>
    public readonly bool isSome;
    readonly A value;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isNone => !isSome;
    public bool exists(Fn<A, bool> predicate) => isSome && predicate(value);
    public A getOrElse(A orElse) => isSome ? value : orElse;
    public Option<A> filter(Fn<A, bool> predicate) => exists(predicate) ? this : None;
    public Option<B> map<B>(Fn<A, B> fn) => isSome ? new Option<B>(fn(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> fn) => isSome ? fn(value) : Option<B>.None;
    public B fold<B>(B ifNone, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifNone;

    /// <summary>
    /// Combines two options: if both are present, the result of fn; if one is present, that one; if
    /// neither, None. Example: Some(2) and Some(3) with addition give Some(5).
    /// </summary>
    public Option<A> join(Option<A> other, Fn<A, A, A> fn) =>
      isSome ? (other.isSome ? new Option<A>(fn(value, other.value)) : this) : other;

    public Option<B> Select<B>(Fn<A, B> fn) => map(fn);
    /// <summary>
    /// Supports from-from query syntax. select is called only when both values are present, so the
    /// default value read on None is never used.
    /// </summary>
    public Option<C> SelectMany<B, C>(Fn<A, Option<B>> fn, Fn<A, B, C> select) {
      var a = value;
      return flatMap(fn).map(b => select(a, b));
    }
    public Option<A> Where(Fn<A, bool> predicate) => filter(predicate);

    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public struct Either<A, B> {
    readonly A left;
    readonly B right;
    public readonly bool isLeft;

    public Either(A left) : this() {
      this.left = left;
      isLeft = true;
    }
    /// <summary>
    /// The right constructor leaves isLeft false, as does a default Either, which therefore reads
    /// as a right.
    /// </summary>
    public Either(B right) : this() { this.right = right; }

    public Option<B> rightValue => isLeft ? Option<B>.None : new Option<B>(right);

    public void voidFold(System.Action<A> onLeft, System.Action<B> onRight) {
      if (isLeft) onLeft(left); else onRight(right);
    }
  }

  public record Tpl<A, B>(A _1, B _2);
}
