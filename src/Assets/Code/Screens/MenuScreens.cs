/*
 * Menu screens built over game objects. Each one turns a list of items into a click stream through
 * the base buttons helper, with one label per item: world name, car identifier or level label. The
 * level-finished screen also pushes fixed screen events for its named buttons. When prepared, it
 * decides whether to request an interstitial and the rate-us prompt.
 */
namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen {
    public readonly IRxObservable<WorldModel> worldClick;

    public WorldSelectScreen(
      GameObject go, System.Collections.Generic.IEnumerable<WorldModel> worlds,
      Option<ScreensInitPart.CreateMiniGamesWorldFn> miniGames
    ) : base(ScreensEnum.WorldSelect, go) {
      worldClick = buttons(worlds, w => w.name);
      // When a mini-games world factory is given, it runs with this screen's transform as the
      // parent.
      foreach (var create in miniGames) create(gameObject.transform);
    }
  }

  public class CarSelectScreen : Screen {
    public readonly IRxObservable<CarsSkinModel> carClick;

    public CarSelectScreen(GameObject go, WorldModel world) : base(ScreensEnum.CarSelect, go) {
      // The world's non-empty car list supplies one button per car, keyed by the car's identifier.
      carClick = buttons(world.carsSkinModels.a, car => car.prefab.uniqueIdentifier);
    }
  }

  public class LevelSelectScreen : Screen {
    public readonly IRxObservable<LevelId> levelStart;

    public LevelSelectScreen(GameObject go, WorldModel world) : base(ScreensEnum.LevelSelect, go) {
      tags = tags.Add(ScreenTag.RESTART);
      // Creates level buttons 1 through numberOfLevels. Forest gives "Forest 1" and "Forest 2";
      // desert gives three buttons.
      levelStart = buttons(
        Enumerable.Range(1, world.binding.numberOfLevels).Select(n => (LevelId) new LevelNumber(n)),
        world.getLevelLabel
      );
    }
  }

  public class LevelFinishedScreen : Screen {
    readonly WorldModel world;
    readonly Subject<LevelCompletedData> _showInterstitial = new Subject<LevelCompletedData>(),
      _showRateUs = new Subject<LevelCompletedData>();
    public readonly IRxObservable<CarsSkinModel> selectNewCar;
    public IRxObservable<LevelCompletedData> showInterstitial => _showInterstitial;
    public IRxObservable<LevelCompletedData> showRateUs => _showRateUs;

    public LevelFinishedScreen(GameObject go, WorldModel world, Subject<ScreenEvent> eventStream)
      : base(ScreensEnum.LevelFinished, go) {
      this.world = world;
      backButtonEnabled = false;
      selectNewCar = buttons(world.carsSkinModels.a, car => car.prefab.uniqueIdentifier);
      // These names must match child objects in the level-finished prefab.
      pushOnClick("next", eventStream, new ScreenEventNextLevelClicked());
      pushOnClick("restart", eventStream, new ScreenEventRestartClicked());
      pushOnClick("home", eventStream, new ScreenEventHomeClicked());
      pushOnClick("cars", eventStream, new ScreenEventCarSelectClicked());
      pushOnClick("settings", eventStream, new ScreenEventSettingsButtonClick());
    }

    /// <summary>
    /// An interstitial is requested on every showing outside the first session. Rate-us is
    /// requested only when the player advanced and the level is the world's last, for example level
    /// 2 in forest.
    /// </summary>
    public void prepareForShowing(LevelNumber level, LevelCompletedData data, bool advanced, bool isFirstSession) {
      if (!isFirstSession) _showInterstitial.push(data);
      if (advanced && level.value == world.binding.numberOfLevels) _showRateUs.push(data);
    }
  }
}
