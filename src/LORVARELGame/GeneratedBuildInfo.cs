/*
 * Fixed build settings: the IAP store is Google Play, and a more-games address is always present.
 */
namespace com.beltelor.LORVARELGame {
  public static class GeneratedBuildInfo {
    public static readonly Option<IAPStore> iapStore = F.some(new IAPStore(StoreKind.GooglePlay));
    public static readonly Option<string> moreGamesUrl = F.some("https://example.com/more-games");
  }
}
