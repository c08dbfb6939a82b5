/*
 * Store and IAP identity records: the store kind and a subscription product's unique id, plus an
 * interface exposing an optional map of owned product ids.
 */
namespace com.beltelor.LORVARELGame.Purchases {
  public enum StoreKind { GooglePlay }

  public record IAPStore(StoreKind storeKind);
  public record SubscriptionIAP(string uniqueId);
}

namespace com.beltelor.LORVARELGame.Purchases.IAP {
  public interface IAPStateProvider {
    IRxVal<Option<ImmutableDictionary<string, string>>> owned { get; }
  }
}
