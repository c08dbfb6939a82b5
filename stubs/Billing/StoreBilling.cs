// Stand-in for the store's billing service: answers on the next frame that billing works and
// that nothing is owned.
// Only a test's own call to purchase adds a purchase.

namespace com.beltelor.LORVARELGame.Purchases {
  public class StoreBilling : ITLPIAB {
    public static StoreBilling instance;
    readonly IRxRef<Option<ImmutableDictionary<string, string>>> _owned =
      RxRef.a(F.none<ImmutableDictionary<string, string>>());
    public IRxVal<Option<ImmutableDictionary<string, string>>> owned => _owned;
    public Future<Option<StoreKind>> billingSupported { get; } = new Future<Option<StoreKind>>();

    public StoreBilling() {
      instance = this;
      ASync.NextFrame(() => {
        _owned.value = F.some(ImmutableDictionary<string, string>.Empty);
        billingSupported.complete(F.some(StoreKind.GooglePlay));
      });
    }

    public void purchase(string productId, string token) =>
      _owned.value = F.some(_owned.value.getOrElse(ImmutableDictionary<string, string>.Empty).SetItem(productId, token));
  }
}
