/// <summary>
/// Checks Option in LINQ queries, where a None gives None, Concat of present values in order, and
/// join, which combines both values or, when the first is None, keeps the second.
/// </summary>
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
}
