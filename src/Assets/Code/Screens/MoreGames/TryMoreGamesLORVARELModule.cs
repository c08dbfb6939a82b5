/*
 * More-games module. The component holds a ready flag. Its Init clones the module once and lazily
 * wraps two children of the copy, moreGames and finishedAllLevels, as screens, then exposes both
 * in one list. The copy must contain those children, and MoreGamesScreen also needs a topBar
 * child.
 */
namespace Assets.Code.Screens.MoreGames {
  public class TryMoreGamesLORVARELModule : MonoBehaviour {
    public bool ready;

    public class Init {
      public readonly bool isReady;
      public readonly LazyVal<MoreGamesScreen> moreGamesScreen;
      public readonly LazyVal<Screen> finishedAllLevels;
      public readonly IEnumerable<LazyVal<IScreen>> screens;

      public Init(
        TryMoreGamesLORVARELModule module, LORVARELAnalytics analytics, XPromoConfig xPromoConfig,
        Subject<ScreenEvent> eventStream, Camera canvasCamera, IRxVal<Vector2> cursorPosition,
        Option<SoundInfo> finishedAllLevelsVoice, IRxVal<bool> subscribedToValsaViaKids
      ) {
        isReady = module.ready;
        // The screens work on this copy. The lazy values look up their children only when first
        // read, so a missing child fails at that point.
        var copy = module.clone().transform;
        moreGamesScreen = new LazyVal<MoreGamesScreen>(() => new MoreGamesScreen(copy.Find("moreGames").gameObject));
        finishedAllLevels = new LazyVal<Screen>(() => new FinishedAllLevelsScreen(copy.Find("finishedAllLevels").gameObject, eventStream));
        screens = new[] { moreGamesScreen.upcast<MoreGamesScreen, IScreen>(), finishedAllLevels.upcast<Screen, IScreen>() };
      }
    }
  }

  public class MoreGamesScreen : Screen {
    public readonly GameObject topBar;

    public MoreGamesScreen(GameObject go) : base(ScreensEnum.MoreGames, go) {
      topBar = go.transform.Find("topBar").gameObject;
    }

    /// <summary>
    /// Logs the game to open, if one is given, and returns this screen whatever the source screen
    /// was.
    /// </summary>
    public MoreGamesScreen switchTo(IUsableScreen fromScreen, Option<string> gameToOpen) {
      foreach (var game in gameToOpen) Log.info($"More games: opening {game}");
      return this;
    }
  }

  public class FinishedAllLevelsScreen : Screen {
    public FinishedAllLevelsScreen(GameObject go, Subject<ScreenEvent> eventStream) : base(ScreensEnum.FinishedAllLevels, go) {
      // The "continue" child pushes a continue event to the shared stream.
      pushOnClick("continue", eventStream, new ScreenEventContinueClicked());
    }
  }
}
