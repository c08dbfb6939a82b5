/*
 * Each call returns the same User or WeaponUnlock, created once when the class initialises.
 */
namespace TinyLib {
  public class User { }
  public class WeaponUnlock { }

  public static class Persistency {
    static readonly User _user = new User();
    static readonly WeaponUnlock _weaponUnlock = new WeaponUnlock();
    public static User user() => _user;
    public static WeaponUnlock weaponUnlock() => _weaponUnlock;
  }
}
