// Stand-in for the ad network: a banner is an object named "banner"; interstitials, rewarded ads
// and the offerwall are logged, and a rewarded ad counts as watched.
using System;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class AdNetwork : IAds {
    readonly IRxRef<bool> _bannerShowing = RxRef.a(false);
    GameObject banner;

    /// <summary>Starts the network, which offers a game-handled offerwall.</summary>
    public static IAds create(Promise<Offerwall> offerwall) {
      offerwall.complete(new Offerwall(new Either<GameHandledOfferwall, ISdkOfferwall>(new GameHandledOfferwall(() => Log.info("Ad: offerwall")))));
      return new AdNetwork();
    }

    public bool suicided => false;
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
