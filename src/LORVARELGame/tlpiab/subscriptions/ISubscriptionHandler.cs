/*
 * Reactive subscription status: whether a subscription is active and whether the server is still
 * being contacted.
 */
namespace com.beltelor.LORVARELGame.tlpiab.subscriptions {
  public interface ISubscriptionHandler {
    IRxVal<bool> active { get; }
    IRxVal<bool> contactingServer { get; }
  }
}
