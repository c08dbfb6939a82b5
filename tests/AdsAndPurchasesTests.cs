using Assets.Code.Ads;
using Xunit;
using static Play;

public class AdsAndPurchasesTests {
  static void start(string bannerScreen, params string[] clicks) => Play.start(m => {
    m.showBannerScreens = new[] { bannerScreen };
    m.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad = 1;
    m.gameData.tryMoreGamesLORVARELModule.ready = bannerScreen == "MoreGames";
    m.screens.start.gameObject.AddComponent<OfferwallOpts>();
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
  public void noAdsShowsWhileBillingWorksAndNothingWasBought() {
    start("", "settings");
    Assert.True(GameObject.Find("noAds"));
  }

  [Fact]
  public void anExpandedSubscriptionBarTakesBackAndMarksTheScreenInfo() {
    start("", "settings", "subscription");
    Assert.Equal("subs", main.screenInfo.future.value.getOrElse(null)().additional.getOrElse(""));
    click("back");
    Assert.Equal("Settings", screen);
  }

  [Fact]
  public void moreGamesOpensItsScreenWhenReady() {
    start("MoreGames", "moreGames");
    Assert.Equal("MoreGames", screen);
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
