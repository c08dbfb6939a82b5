/*
 * Builds paths for per-subscription files in the device's public Downloads directory, with each
 * file name keyed by a unique id.
 */
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Android.Bindings.android.os;
using com.beltelor.LORVARELLib.Filesystem;

namespace com.beltelor.LORVARELGame.tlpiab.subscriptions.android {
  public static class AndroidSubscriptionPaths {
    /// <summary>
    /// Resolved once at class initialization, so every path below shares this directory.
    /// </summary>
    static readonly PathStr sharedDirectory =
      PathStr.a(Environment.getExternalStoragePublicDirectoryDownloads().getPath());

    /// <summary>
    /// The dot-prefixed names hide the files by Unix convention; token files take the IAP's own
    /// unique id.
    /// </summary>
    public static PathStr tokenFilePath(SubscriptionIAP iap) =>
      sharedDirectory / string.Format(".ValsaViaGamesData_sub_token_{0}.data", iap.uniqueId);
    
    public static PathStr subscriptionDataPath(string uniqueId) =>
      sharedDirectory / string.Format(".ValsaViaGamesData_sub_data_{0}.data", uniqueId);
  }
}
