/*
 * Declares a non-generic controller base, a static slot holding one pending screen change, and a
 * weapon-unlock record with a static instance.
 */
using System;
using TinyLib;

namespace Assets.Code.Init {
  public class MainController : MonoBehaviour { }

  public static class ScreenOps {
    public static Option<Action> pending = F.none<Action>();

    /// <summary>
    /// Runs the pending change, if there is one, and then clears the slot. A change queued while
    /// another runs is cleared along with it.
    /// </summary>
    public static void executePendingScreenChange() {
      foreach (var change in pending) change();
      pending = F.none<Action>();
    }
  }

  public record WeaponUnlockController(
    ImmutableArray<string> weapons, Models.WarModel war, User user, WeaponUnlock weaponUnlock,
    LazyVal<Screens.Screen> weaponUnlockScreen
  ) {
    public static WeaponUnlockController instance;
  }
}
