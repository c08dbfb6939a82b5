/*
 * Mini-games data: screen and button prefabs, and a config that chooses where the mini-games
 * button goes. The extension methods test for each of the three placements, so exactly one of them
 * is true for each enum value.
 */
namespace Assets.Code.MiniGames {
  public class MiniGamesData {
    public MiniGamesScreen screenPrefab;
    public UIClickForwarder buttonPrefabSmall, buttonPrefabLarge;
    public MiniGamesWorldButton buttonPrefabWorld;
  }

  public enum MiniGamesButtonType { WorldSelect, StartScreenSmall, StartScreenLarge }

  public static class MiniGamesButtonTypeExts {
    public static bool showInWorldSelect(this MiniGamesButtonType type) => type == MiniGamesButtonType.WorldSelect;
    public static bool showStartScreenSmallButton(this MiniGamesButtonType type) => type == MiniGamesButtonType.StartScreenSmall;
    public static bool showStartScreenLargeButton(this MiniGamesButtonType type) => type == MiniGamesButtonType.StartScreenLarge;
  }

  public class MiniGamesCfg {
    public MiniGamesButtonType miniGamesButtonType;
  }
}
