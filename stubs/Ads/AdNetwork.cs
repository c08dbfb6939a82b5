// Stand-in for the ad network: a banner is an object named "banner"; other ads and the offerwall's
// switching are logged, and a rewarded ad counts as watched. The host chooses whether the network
// offers its own offerwall or one the game handles.
using System;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class AdNetwork : IAds, ISdkOfferwall {
    public static bool sdkOfferwall;
    public static AdNetwork instance;
    readonly IRxRef<bool> _bannerShowing = RxRef.a(false);
    GameObject banner;

    public static IAds create(Promise<Offerwall> offerwall) {
      instance = new AdNetwork();
      offerwall.complete(new Offerwall(sdkOfferwall
        ? new Either<GameHandledOfferwall, ISdkOfferwall>(instance)
        : new Either<GameHandledOfferwall, ISdkOfferwall>(new GameHandledOfferwall())));
      return instance;
    }

    public bool suicided { get; set; }
    public bool offerwallEnabled { get; private set; }

    public void setEnabled(bool enabled) {
      Log.info("Ad: offerwall " + (enabled ? "enabled" : "disabled"));
      offerwallEnabled = enabled;
    }

    public IRxVal<bool> bannerShowing => _bannerShowing;
    public void showInterstitial(string screenName) => Log.info("Ad: interstitial on " + screenName);

    public void hideBanner() {
      if (banner) UnityEngine.Object.Destroy(banner);
      _bannerShowing.value = false;
    }

    public Option<GameObject> showBanner(string screenName) {
      hideBanner();
      banner = new GameObject("banner");
      _bannerShowing.value = true;
      return F.some(banner);
    }

    public void showRewarded(Action onWatched) {
      Log.info("Ad: rewarded");
      onWatched();
    }
  }
}
