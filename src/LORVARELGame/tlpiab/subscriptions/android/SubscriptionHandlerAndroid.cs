/*
 * Android subscription status built from the billing provider's owned map and persisted as files.
 * It is created through factory because the constructor is private.
 */
namespace com.beltelor.LORVARELGame.tlpiab.subscriptions.android {
  public class SubscriptionHandlerAndroid : ISubscriptionHandler {
    public IRxVal<bool> active { get; }
    public IRxVal<bool> contactingServer { get; }

    SubscriptionHandlerAndroid(IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps) {
      // Contacting the server means the owned map is not known yet (None).
      contactingServer = iab.owned.map(ownedOpt => ownedOpt.isNone);
      // Once the owned map is known, writes each owned IAP's value into its token file and the
      // list of owned ids into the data file for uniqueId. Activity is then read from the files,
      // so a token file from an earlier run keeps it true even while the map is None. Example:
      // iaps [a, b] and owned {a: t} write t to a's file and "a" to the data file, giving true.
      active = iab.owned.map(ownedOpt => {
        foreach (var owned in ownedOpt) {
          var ownedIaps = iaps.Where(iap => owned.ContainsKey(iap.uniqueId)).ToArray();
          foreach (var iap in ownedIaps)
            File.WriteAllText(AndroidSubscriptionPaths.tokenFilePath(iap).path, owned[iap.uniqueId]);
          File.WriteAllLines(
            AndroidSubscriptionPaths.subscriptionDataPath(uniqueId).path, ownedIaps.Select(iap => iap.uniqueId)
          );
        }
        return iaps.Any(iap => File.Exists(AndroidSubscriptionPaths.tokenFilePath(iap).path));
      });
    }

    public static ISubscriptionHandler factory(
      IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps, LORVARELAnalytics analytics
    ) => new SubscriptionHandlerAndroid(iab, uniqueId, iaps);
  }
}
