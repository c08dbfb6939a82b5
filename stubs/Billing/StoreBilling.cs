// Stand-in for the store's billing service: answers on the next frame that nothing is owned.
// Only a test's own call to purchase adds a purchase.
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Purchases.IAP;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Purchases {
  public class StoreBilling : IAPStateProvider {
    readonly IRxRef<Option<ImmutableDictionary<string, string>>> _owned =
      RxRef.a(F.none<ImmutableDictionary<string, string>>());
    public IRxVal<Option<ImmutableDictionary<string, string>>> owned => _owned;

    public StoreBilling() {
      ASync.NextFrame(() => _owned.value = F.some(ImmutableDictionary<string, string>.Empty));
    }

    public void purchase(string productId, string token) =>
      _owned.value = F.some(_owned.value.getOrElse(ImmutableDictionary<string, string>.Empty).SetItem(productId, token));
  }
}
