/*
 * AdsInitPart stores its inputs and turns the delayed ads subsystem's future into a reactive
 * optional ads value. The banner flag derives from that value: false until ads exist, then it
 * follows the ads' own banner flag. PurchasesInitPart creates one subscription handler for each
 * factory and each available billing, and gives each handler's active and contacting-server values
 * to the screens part.
 */
namespace Assets.Code.Init {
  public class AdsInitPart {
    public readonly IDelayedInitSubsystem<IAds> subsystem;
    public readonly IRxVal<Option<IAds>> ads;
    public readonly IRxVal<bool> bannerIsShowing;
    public readonly IRxRef<bool> showNoAdsButton = RxRef.a(false);
    public readonly bool alwaysRefreshBanner;
    public readonly ImmutableArray<string> showBannerScreens;
    public readonly Future<Offerwall> offerwallF;
    public readonly OfferwallButton offerwall;

    public AdsInitPart(
      IDelayedInitSubsystem<IAds> subsystem, Future<Offerwall> offerwallF, OfferwallButton offerwall,
      ImmutableArray<string> showBannerScreens, bool alwaysRefreshBanner
    ) {
      this.subsystem = subsystem;
      this.offerwallF = offerwallF;
      this.offerwall = offerwall;
      this.showBannerScreens = showBannerScreens;
      this.alwaysRefreshBanner = alwaysRefreshBanner;
      ads = subsystem.future.toRxVal();
      // flatMap switches to the new ads' banner flag as soon as the ads value changes from none to
      // some.
      bannerIsShowing = ads.flatMap(opt => opt.fold(RxVal.cached(false), a => a.bannerShowing));
    }
  }

  public class PurchasesInitPart {
    public PurchasesInitPart(ScreensInitPart screensPart) {
      var args = screensPart.args;
      foreach (var factory in SubscriptionHandler.factory)
        foreach (var iab in args.iab) {
          var handler = factory(iab, UnityEngine.Application.identifier, args.gameConfigCommon.subscriptionData, args.analytics);
          screensPart.initSubscriptions(handler.active, handler.contactingServer);
        }
    }
  }
}
