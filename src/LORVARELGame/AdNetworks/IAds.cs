/*
 * Ad provider contract for banners, interstitials and rewarded ads, plus an offerwall handled
 * either by the game or by an SDK that can be switched on and off.
 */
using System;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public interface IAds {
    bool suicided { get; }
    IRxVal<bool> bannerShowing { get; }
    void showInterstitial(string screenName);
    void hideBanner();
    Option<GameObject> showBanner(string screenName);
    void showRewarded(Action onWatched);
  }

  public record Offerwall(Either<GameHandledOfferwall, ISdkOfferwall> fns);
  public record GameHandledOfferwall;

  public interface ISdkOfferwall {
    void setEnabled(bool enabled);
  }
}
