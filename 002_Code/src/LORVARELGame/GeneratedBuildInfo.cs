using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame {
  /// <summary>The build's own settings.</summary>
  public static class GeneratedBuildInfo {
    public static readonly Option<IAPStore> iapStore = F.some(new IAPStore(StoreKind.GooglePlay));
    public static readonly Option<string> moreGamesUrl = F.some("https://example.com/more-games");
  }
}
