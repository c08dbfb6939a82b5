using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Xunit;

public class LibraryTests {
  [Fact]
  public void optionQueriesAndJoin() {
    var some = F.some(2);
    Assert.Equal(F.some(5), from a in some from b in F.some(3) where a < b select a + b);
    Assert.True((from a in some from b in F.none<int>() select a + b).isNone);
    Assert.Equal(new[] { 2, 1 }, some.Concat(F.some(1)).ToArray());
    Assert.Equal(F.some("a|b"), F.some("a").join(F.some("b"), (a, b) => $"{a}|{b}"));
    Assert.Equal(F.some("b"), F.none<string>().join(F.some("b"), (a, b) => a + b));
  }

  [Fact]
  public void rxValGivesCurrentThenChangesAndZipFollowsBoth() {
    var a = RxRef.a(1);
    var b = RxRef.a("x");
    var seen = new System.Collections.Generic.List<string>();
    a.zip(b, (n, s) => s + n).subscribe(seen.Add);
    a.value = 2;
    a.value = 2;
    b.value = "y";
    Assert.Equal(new[] { "x1", "x2", "y2" }, seen);
  }

  [Fact]
  public void lazyValRunsOnCompleteBeforeAndAfterComputing() {
    var computed = 0;
    var lazy = new LazyVal<int>(() => ++computed);
    var seen = new System.Collections.Generic.List<int>();
    lazy.onComplete(seen.Add);
    var projected = lazy.project(n => n * 10);
    Assert.Empty(seen);
    Assert.Equal(1, lazy.get);
    lazy.onComplete(seen.Add);
    Assert.Equal(new[] { 1, 1 }, seen);
    Assert.Equal(10, projected.get);
    Assert.Equal(1, computed);
  }
}
