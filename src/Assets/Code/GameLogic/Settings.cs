/*
 * Global reactive flags for music, first run and tutorial, starting as true, true and false.
 */
namespace Assets.Code.GameLogic.Tutorial.model {
  public static class Settings {
    public static readonly IRxRef<bool> musicEnabled = RxRef.a(true), firstRun = RxRef.a(true), tutorial = RxRef.a(false);
  }
}
