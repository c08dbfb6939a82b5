/*
 * Decides per offerwall kind, by which side its fns holds, whether to show it. Also declares an
 * empty promotion class.
 */
namespace Assets.Code.Ads {
  public class OfferwallOpts : MonoBehaviour {
    public bool gameHandled = true, sdk = true;
    public bool shouldShowOfferwall(Offerwall offerwall) => offerwall.fns.isLeft ? gameHandled : sdk;
  }
}

namespace Assets.Code.Ads.GreedyGame {
  public class GGPromotion { }
}
