/*
 * In-app billing provider that adds a future telling which store, if any, supports billing.
 */
namespace com.beltelor.LORVARELGame.tlpiab {
  public interface ITLPIAB : IAPStateProvider {
    Future<Option<StoreKind>> billingSupported { get; }
  }
}
