using System.Linq;
using com.beltelor.LORVARELLib.Functional;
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
