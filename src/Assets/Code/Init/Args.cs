/*
 * Argument bags for initialization. MainControllerCommonArgs carries the game data and the menu
 * scene objects. ScreensInitPartArgs gathers every input the screens part takes and is built in
 * one initializer inside GameMainController.Start, so a new field stays at its default unless it
 * is assigned there.
 */
namespace Assets.Code.Init {
  public class MainControllerCommonArgs {
    public DataForGameType gameData;
    public SpriteRenderer background;
    public Ferr2DT_PathTerrain menuTerrain;
    public AudioSource backgroundAudio;
  }

  public class ScreensInitPartArgs {
    public Subject<ScreenEvent> eventStream;
    public LoadingScreen loading;
    /// <summary>
    /// GameMainController sets this to return true while the loading screen is active.
    /// </summary>
    public Fn<bool> ignoreBackPresses;
    public DataForGameType gameData;
    public ImmutableArray<WorldModel> wModels;
    public IRxRef<WorldModel> selectedWorld;
    public AllCars allCars;
    public GamePrefs gamePrefs;
    public GameConfig gameConfig;
    public GameConfigCommon gameConfigCommon;
    public UnlockedFeatures unlockedFeatures;
    public ScreensBinding screens;
    public Camera mainCamera;
    public RectTransform additionalButtonsPanel;
    public Ferr2DT_PathTerrain menuTerrain;
    public RateUs rateUs;
    public LazyVal<DialogFactory> dialogFactory;
    public LORVARELAnalytics analytics;
    public AdsInitPart adsPart;
    public IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;
    public Option<ITLPIAB> iab;
    /// <summary>
    /// True when the billing's owned value contains a non-empty product set.
    /// </summary>
    public IRxVal<bool> somethingEverPurchased;
    public XPromoConfig lorvarelXPromoConfig;
    public GGPromotion ggPromotion;
    public CarUnlocksController carUnlocksController;
    public bool useParentalGate, useFirstSessionExperience;
  }
}
