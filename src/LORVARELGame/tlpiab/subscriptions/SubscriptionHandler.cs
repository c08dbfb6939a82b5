/*
 * Exposes an optional factory for subscription handlers, decided once when the class is first
 * used; it holds the Android implementation only on Android builds configured for Google Play.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Purchases.IAP;
using com.beltelor.LORVARELGame.tlpiab.subscriptions.android;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.tlpiab.subscriptions {
  public static class SubscriptionHandler {
    public delegate ISubscriptionHandler Factory(
      IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps, LORVARELAnalytics analytics
    );

    public static readonly Option<Factory> factory;

    static SubscriptionHandler() {
      // An Android build whose store list lacks a Google Play entry still gets None, so callers
      // must check the option before building a handler.
      factory = Application.platform != RuntimePlatform.Android || !GeneratedBuildInfo.iapStore.exists(s => s.storeKind == StoreKind.GooglePlay) ?
          Option<Factory>.None
        : new Factory(SubscriptionHandlerAndroid.factory).some();
    }
  }
}
