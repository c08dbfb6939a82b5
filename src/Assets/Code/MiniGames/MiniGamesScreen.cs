/*
 * Mini-games screen component. Its nested Init builds a MiniGames screen over the component's game
 * object and takes cars, ads, camera, configuration and related inputs.
 */
namespace Assets.Code.MiniGames {
  public class MiniGamesScreen : MonoBehaviour {
    public class Init : Screen {
      public Init(
        MiniGamesScreen screen, LoadingScreen loading, NonEmpty<ImmutableList<CarBinding>> cars,
        Subject<ScreenEvent> eventStream, Camera mainCamera, LazyVal<DialogFactory> dialogFactory, MiniGamesCfg cfg,
        IRxVal<Option<IAds>> ads, UnlockedFeatures unlockedFeatures, IRxVal<bool> bannerIsShowing
      ) : base(ScreensEnum.MiniGames, screen.gameObject) { }
    }
  }
}
