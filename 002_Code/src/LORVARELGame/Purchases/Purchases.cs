using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Purchases {
  public enum StoreKind { GooglePlay, AppStore }

  public class IAPStore {
    public readonly StoreKind storeKind;
    public IAPStore(StoreKind storeKind) { this.storeKind = storeKind; }
  }

  public class SubscriptionIAP {
    public readonly string uniqueId;
    public SubscriptionIAP(string uniqueId) { this.uniqueId = uniqueId; }
  }
}

namespace com.beltelor.LORVARELGame.Purchases.IAP {
  public interface IAPStateProvider {
    /// <summary>The purchase token of each owned product; None while the store is contacted.</summary>
    IRxVal<Option<ImmutableDictionary<string, string>>> owned { get; }
  }
}
