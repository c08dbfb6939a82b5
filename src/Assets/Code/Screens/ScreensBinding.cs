/*
 * Holds the scene's screen prefabs and backgrounds, and its Init turns them into screen objects.
 * The start screen is built at once; the others are LazyVal wrappers that clone their prefab under
 * the binding's transform on first get. Every screen built through made is passed to
 * runOnEveryScreen, and additional screens get the same callback when their lazy value completes.
 * Car, level and level-finished screens are rebuilt from the selected world.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Screens.Unlock;

namespace Assets.Code.Screens {
  public class ScreensBinding : MonoBehaviour {
    public StartScreen start;
    public SettingsScreen settings;
    public ParentalGateScreen parentalGate;
    public PlayUI.PlayScreen play;
    public GameObject about, worldSelect, worldUnlock, carSelect, levelSelect, levelFinished, weaponUnlock;
    public SpriteRenderer blackBackground, whiteBackground;
    public SubscriptionBinding subscriptionPrefab;

    public class Init {
      public readonly StartScreen.Init start;
      public readonly LazyVal<SettingsScreen.Init> settings;
      public readonly LazyVal<ParentalGateScreen.Init> parentalGate;
      public readonly LazyVal<Screen> about, weaponUnlock;
      public readonly LazyVal<WorldSelectScreen> worldSelect;
      public readonly LazyVal<WorldUnlockScreen> worldUnlock;
      public readonly LazyVal<IRxVal<CarSelectScreen>> carSelect;
      public readonly LazyVal<IRxVal<LevelSelectScreen>> levelSelect;
      public readonly LazyVal<IRxVal<LevelFinishedScreen>> levelFinished;
      public readonly LazyVal<PlayUI.PlayScreen.Init> play;
      public readonly SpriteRenderer blackBackground, whiteBackground;
      public readonly SubscriptionBinding subscriptionPrefab;

      public Init(
        ScreensBinding binding, IEnumerable<LazyVal<IScreen>> additionalScreens,
        Fn<StartScreen, StartScreen.Init> createStart, Fn<SettingsScreen, SettingsScreen.Init> createSettings,
        Fn<ParentalGateScreen, ParentalGateScreen.Init> createParentalGate,
        ImmutableArray<WorldModel> worlds, IRxRef<WorldModel> selectedWorld, LORVARELAnalytics analytics,
        GameConfig gameConfig, GameConfigCommon gameConfigCommon, IRxVal<Option<IAds>> ads,
        Action<IScreen> runOnEveryScreen, Subject<ScreenEvent> eventStream, GameObject pausePrefab,
        GameObject revivePopupPrefab, Option<GameCoinsModel> gameCoins, Option<SoundInfo> watchAdToGetMoreCoins,
        Camera mainCamera, Camera uiCamera, IRxVal<Vector2> cursorPosition,
        DataCollectionAllowed dataCollectionAllowed, LazyVal<DialogFactory> dialogFactory,
        CarUnlocksController carUnlocksController, GGPromotion ggPromotion,
        Option<ScreensInitPart.CreateMiniGamesWorldFn> miniGames, Option<ITLPIAB> iab
      ) {
        // Instantiates the prefab as a child of the binding; the clone keeps the prefab's local
        // transform values.
        A clone<A>(A prefab) where A : UnityEngine.Object => prefab.clone(parent: binding.transform);
        // Runs the shared per-screen callback once for each screen built through it, before
        // returning the screen.
        A made<A>(A screen) where A : IScreen {
          runOnEveryScreen(screen);
          return screen;
        }
        LazyVal<A> lazy<A>(Fn<A> create) where A : IScreen => new LazyVal<A>(() => made(create()));
        // Builds a reactive screen that follows selectedWorld. Each time the mapping runs, it
        // destroys the previous screen's GameObject and builds a new one for the world, so each
        // wrapper keeps at most one live screen. The mapping is set up only on the first get.
        LazyVal<IRxVal<A>> perWorld<A>(Fn<WorldModel, A> create) where A : Screen => new LazyVal<IRxVal<A>>(() => {
          A last = null;
          return selectedWorld.map(w => {
            if (last != null) UnityEngine.Object.Destroy(last.gameObject);
            return last = made(create(w));
          });
        });

        // The start screen is built eagerly, so its callback runs during Init.
        start = made(createStart(clone(binding.start)));
        settings = lazy(() => createSettings(clone(binding.settings)));
        parentalGate = lazy(() => createParentalGate(clone(binding.parentalGate)));
        about = lazy(() => new Screen(ScreensEnum.About, clone(binding.about)));
        weaponUnlock = lazy(() => new Screen(ScreensEnum.WeaponUnlock, clone(binding.weaponUnlock)));
        worldSelect = lazy(() => new WorldSelectScreen(clone(binding.worldSelect), worlds, miniGames));
        worldUnlock = lazy(() => new WorldUnlockScreen(clone(binding.worldUnlock), selectedWorld, ads, eventStream));
        carSelect = perWorld(w => new CarSelectScreen(clone(binding.carSelect), w));
        levelSelect = perWorld(w => new LevelSelectScreen(clone(binding.levelSelect), w));
        levelFinished = perWorld(w => new LevelFinishedScreen(clone(binding.levelFinished), w, eventStream));
        // The play screen does not go through made, so runOnEveryScreen is not called for it here.
        play = new LazyVal<PlayUI.PlayScreen.Init>(() => new PlayUI.PlayScreen.Init(clone(binding.play), mainCamera, pausePrefab));
        blackBackground = binding.blackBackground;
        whiteBackground = binding.whiteBackground;
        subscriptionPrefab = binding.subscriptionPrefab;
        // Runs runOnEveryScreen for each additional screen when it is first computed, or at once
        // if it already was.
        foreach (var screen in additionalScreens) screen.onComplete(runOnEveryScreen);
      }
    }
  }
}
