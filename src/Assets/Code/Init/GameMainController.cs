/*
 * Main scene controller. Its Start creates analytics, billing and an offerwall promise, then
 * starts the `init` coroutine with the common scene arguments and three factories chained by their
 * parameters: the ads part, the screens part (which gets the selected world and the ads part), and
 * the purchases part (which gets the screens part). The public fields are set on the scene object
 * before Start runs. Most of them reach the screens part through one ScreensInitPartArgs
 * initializer. The offerwall promise connects the two sides: the ad network receives the promise,
 * and the ads part receives its future.
 */
using com.beltelor.LORVARELGame.Components.MouseCursor;

namespace Assets.Code.Init {
  public class GameMainController : MainController<AdsInitPart, GameScreensInitPart, PurchasesInitPart> {
    public DataForGameType gameData;
    public SpriteRenderer background;
    public Ferr2DT_PathTerrain menuTerrain;
    public AudioSource backgroundAudio;
    public ScreensBinding screens;
    public LoadingScreen loading;
    public Camera mainCamera, uiCamera;
    public RectTransform additionalButtonsPanel;
    public RateUs rateUs;
    public OfferwallButton offerwall;
    public AllCars allCars;
    public GameConfig gameConfig = new GameConfig();
    public GameConfigCommon gameConfigCommon = new GameConfigCommon();
    public UnlockedFeatures unlockedFeatures = new UnlockedFeatures();
    public string[] showBannerScreens = new string[0];
    public bool alwaysRefreshBanner;
    public readonly GamePrefs gamePrefs = new GamePrefs();
    /// <summary>
    /// Passed to the screens part's init, which can complete it with a function that reports the
    /// current screen.
    /// </summary>
    public readonly Promise<Fn<CurrentScreenInfo>> screenInfo = new Promise<Fn<CurrentScreenInfo>>();

    public void Start() {
      var analytics = new LORVARELAnalytics();
      var billing = new StoreBilling();
      // The ad network created by the delayed subsystem gets this promise, and AdsInitPart gets
      // its future, so whoever completes it reaches the other side.
      var offerwallP = new Promise<Offerwall>();
      StartCoroutine(init(
        new MainControllerCommonArgs {
          gameData = gameData, background = background, menuTerrain = menuTerrain, backgroundAudio = backgroundAudio
        },
        () => new AdsInitPart(
          new DelayedInitSubsystem<IAds>(() => AdNetwork.create(offerwallP)), offerwallP.future, offerwall,
          showBannerScreens.ToImmutableArray(), alwaysRefreshBanner
        ),
        (selectedWorld, ads) => {
          // Every field of ScreensInitPartArgs that is not assigned here keeps its default value.
          var part = new GameScreensInitPart(new ScreensInitPartArgs {
            eventStream = new Subject<ScreenEvent>(), loading = loading,
            ignoreBackPresses = () => loading.isActive.value, gameData = gameData, wModels = gameData.war.worlds,
            selectedWorld = selectedWorld, allCars = allCars, gamePrefs = gamePrefs, gameConfig = gameConfig,
            gameConfigCommon = gameConfigCommon, unlockedFeatures = unlockedFeatures, screens = screens,
            mainCamera = mainCamera, additionalButtonsPanel = additionalButtonsPanel, menuTerrain = menuTerrain,
            rateUs = rateUs, dialogFactory = new LazyVal<DialogFactory>(() => new DialogFactory(additionalButtonsPanel)),
            analytics = analytics, adsPart = ads, lorvarelConfig = RemoteConfig.subsystem(),
            iab = F.some<ITLPIAB>(billing),
            somethingEverPurchased = billing.owned.map(owned => owned.exists(products => !products.IsEmpty)),
            lorvarelXPromoConfig = new XPromoConfig(), ggPromotion = new Ads.GreedyGame.GGPromotion(),
            carUnlocksController = new CarUnlocksController()
          });
          // The part is initialized here, before it is returned, so the purchases factory always
          // receives an initialized screens part.
          part.init(
            uiCamera, new ControllerMouseCursor.Init(), RxRef.a(false), new DataCollectionAllowed(), screenInfo,
            new Timing(), RxVal.cached(false)
          );
          return part;
        },
        screensPart => new PurchasesInitPart(screensPart)
      ));
    }
  }
}
