/*
 * General helpers for options, strings and cloning Unity objects.
 */
namespace com.beltelor.LORVARELLib.Extensions {
  public static class Extensions {
    public static Option<A> some<A>(this A a) => F.some(a);
    /// <summary>
    /// fn runs only when condition is true.
    /// </summary>
    public static Option<A> opt<A>(this bool condition, Fn<A> fn) => condition ? F.some(fn()) : F.none<A>();

    /// <summary>
    /// Removes one trailing copy of suffix. Example: "a.txt.txt" with ".txt" gives "a.txt".
    /// </summary>
    public static string ensureDoesNotEndWith(this string s, string suffix) =>
      s.EndsWith(suffix) ? s.Substring(0, s.Length - suffix.Length) : s;

    public static A clone<A>(this A prefab, Transform parent = null) where A : Object {
      var clone = Object.Instantiate(prefab);
      // Reparents the GameObject, or a component's GameObject, with worldPositionStays false, so
      // local position, rotation and scale come from the prefab.
      if (parent) (clone as GameObject ?? ((Component) (Object) clone).gameObject).transform.SetParent(parent, false);
      return clone;
    }
  }
}
