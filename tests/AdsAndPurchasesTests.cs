/*
 * Checks banners, the offerwall, the no-ads button, the subscription bar, more games, rate us, the
 * cross promo and mini games by playing through Play and clicking named objects. Every test goes
 * through the local start. It takes the screens allowed a banner from a comma-separated list, sets
 * initLORVARELAdsAtNthLevelLoad to 1, and marks the more-games module ready only when that list is
 * exactly MoreGames. A test's own setup runs after these, so it can change them.
 */
using static Play;

public class AdsAndPurchasesTests {
  static void start(string bannerScreens, params string[] clicks) => start(bannerScreens, _ => { }, clicks);

  static void start(string bannerScreens, System.Action<GameMainController> setup, params string[] clicks) => Play.start(m => {
    m.showBannerScreens = bannerScreens.Split(',');
    m.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad = 1;
    m.gameData.tryMoreGamesLORVARELModule.ready = bannerScreens == "MoreGames";
    setup(m);
  }, clicks);

  [Fact]
  public void bannersShowOnListedScreensOnceAdsStartAndTheOfferwallButtonWithoutOne() {
    start("Start", "start");
    Assert.False(GameObject.Find("banner") || main.offerwall.gameObject.activeSelf);
    start("Start", "start", "finish", "home");
    Assert.True(GameObject.Find("banner"));
    Assert.False(main.offerwall.gameObject.activeSelf);
    start("", "start", "finish", "home");
    Assert.True(main.offerwall.gameObject.activeSelf);
  }

  [Fact]
  public void aShowingBannerIsAskedForAgainOnlyWithAlwaysRefreshBanner() {
    foreach (var refresh in new[] { false, true }) {
      start("Start,WorldSelect", m => m.alwaysRefreshBanner = refresh, "start", "finish", "home");
      var banner = GameObject.Find("banner");
      click("start");
      // AdNetwork.showBanner destroys the old banner and makes a new object, so a different object
      // after the click means the banner was asked for again.
      Assert.Equal(refresh, banner != GameObject.Find("banner"));
    }
  }

  [Fact]
  public void anSdkOfferwallIsEnabledInsteadOfTheButtonOnScreensThatAcceptIt() {
    // Play.start clears sdkOfferwall before each build, and AdNetwork.create reads the flag only
    // when it runs, so it has to run after this setup for the flag to count.
    start("", m => AdNetwork.sdkOfferwall = true, "start", "finish", "home");
    Assert.True(AdNetwork.instance.offerwallEnabled);
    Assert.False(main.offerwall.gameObject.activeSelf);
    click("start");
    Assert.False(AdNetwork.instance.offerwallEnabled);
  }

  [Fact]
  public void noAdsShowsUntilTheAdsSuicideOrSomethingIsBought() {
    start("", "start", "finish", "home", "settings");
    Assert.True(GameObject.Find("noAds"));
    // Adds the product to the owned map at once; the change is pushed to owned's subscribers, and
    // noAds is already gone with no frames run.
    StoreBilling.instance.purchase("coins", "token");
    Assert.False(GameObject.Find("noAds"));
    start("", "start", "finish", "home");
    AdNetwork.instance.suicided = true;
    click("settings");
    Assert.False(GameObject.Find("noAds"));
  }

  [Fact]
  public void anExpandedSubscriptionBarTakesBackAndMarksTheScreenInfo() {
    start("", "settings", "subscription");
    Assert.Equal("subs", main.screenInfo.future.value.getOrElse(null)().additional.getOrElse(""));
    click("back");
    Assert.Equal("Settings", screen);
  }

  [Fact]
  public void theBarIsMinimalOnStartHiddenWhileLoadingClosedElsewhereAndShowsItsTopBarOnMoreGames() {
    start("MoreGames");
    var bar = GameObject.Find("subscription").GetComponent<SubscriptionBinding>();
    Assert.Equal(SubscriptionBinding.DisplayState.Minimal, bar.state);
    // Input with no settle and then three frames stop partway through the load, with the loading
    // screen up and the bar hidden; settle then finishes it.
    Scene.input("start");
    Host.frames(3);
    Assert.Equal((true, false), (main.loading.isActive.value, bar.gameObject.activeSelf));
    Scene.settle();
    click("finish");
    Assert.Equal((true, SubscriptionBinding.DisplayState.Closed), (bar.gameObject.activeSelf, bar.state));
    click("home", "moreGames");
    Assert.Equal("MoreGames", screen);
    Assert.Equal(SubscriptionBinding.DisplayState.TopBarVisible, bar.state);
  }

  [Fact]
  public void moreGamesWithoutItsModuleOpensTheUrl() {
    // OpenURL here only logs through Debug.Log to the error stream, so the stream is swapped for a
    // writer during the run and restored before the assertion.
    var (err, log) = (System.Console.Error, new StringWriter());
    System.Console.SetError(log);
    start("", "moreGames");
    System.Console.SetError(err);
    Assert.Contains("OpenURL https://example.com/more-games", log.ToString());
  }

  [Fact]
  public void rateUsShowsOnTheResultsOfAWorldsLastLevelOnly() {
    start("", "start", "finish", "next", "finish");
    Assert.True(main.rateUs.gameObject.activeSelf);
    click("home");
    Assert.False(main.rateUs.gameObject.activeSelf);
  }

  [Fact]
  public void theCrossPromoShowsUntilTheOfferwallComes() {
    start("");
    Assert.True(GameObject.Find("xPromo"));
    start("", "start", "finish", "home");
    Assert.False(GameObject.Find("xPromo"));
  }

  [Fact]
  public void miniGamesOpenFromTheStartScreensButton() {
    start("", "mini games");
    Assert.Equal("MiniGames", screen);
  }
}
