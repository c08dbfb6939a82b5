using Assets.Code.Ads;
using com.beltelor.LORVARELGame;
using UnityEngine;
using Xunit;

public class AdsAndPurchasesTests {
  static string screen => LORVARELSettings.currentScreen.getOrElse("");

  static void start(string bannerScreen, params string[] clicks) {
    Host.unloadAll();
    Scene.build();
    Scene.main.showBannerScreens = new[] { bannerScreen };
    Scene.main.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad = 1;
    Scene.main.gameData.tryMoreGamesLORVARELModule.ready = bannerScreen == "MoreGames";
    Scene.main.screens.start.gameObject.AddComponent<OfferwallOpts>();
    Scene.settle();
    foreach (var name in clicks) {
      Assert.True(Scene.input(name), name);
      Scene.settle();
    }
  }

  [Fact]
  public void bannersShowOnListedScreensOnceAdsStartAndTheOfferwallButtonWithoutOne() {
    start("Start", "start");
    Assert.False(GameObject.Find("banner") || Scene.main.offerwall.gameObject.activeSelf);
    start("Start", "start", "finish", "home");
    Assert.True(GameObject.Find("banner"));
    Assert.False(Scene.main.offerwall.gameObject.activeSelf);
    start("", "start", "finish", "home");
    Assert.True(Scene.main.offerwall.gameObject.activeSelf);
  }

  [Fact]
  public void noAdsShowsWhileBillingWorksAndNothingWasBought() {
    start("", "settings");
    Assert.True(GameObject.Find("noAds"));
  }

  [Fact]
  public void anExpandedSubscriptionBarTakesBackAndMarksTheScreenInfo() {
    start("", "settings", "subscription");
    Assert.Equal("subs", Scene.main.screenInfo.future.value.getOrElse(null)().additional.getOrElse(""));
    Scene.input("back");
    Scene.settle();
    Assert.Equal("Settings", screen);
  }

  [Fact]
  public void moreGamesOpensItsScreenWhenReady() {
    start("MoreGames", "moreGames");
    Assert.Equal("MoreGames", screen);
  }
}
