/*
 * Tests Android subscription handling, plus a check on the layer table. A module initializer runs
 * before any test: it makes the process report Android and points the downloads variable at a
 * temporary folder unique to this process. Tests run one at a time because they share that folder
 * and static state. A purchase makes a handler active and writes a token file and an app data
 * file; a handler for another app then reads active from the token file alone.
 */
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELGame.tlpiab.subscriptions.android;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestProcess {
  /// <summary>
  /// The process id keeps the folders of concurrent test runs apart.
  /// </summary>
  public static readonly string downloads = Path.Combine(Path.GetTempPath(), "lorvarel-tests-" + System.Environment.ProcessId);

  /// <summary>The test process reports Android, with its Downloads folder in a fresh temporary folder.</summary>
  [ModuleInitializer]
  public static void init() {
    Application.platform = RuntimePlatform.Android;
    // The expected paths in pathsAreHiddenFilesInDownloads are built from this folder, so it must
    // be set before any path is computed.
    System.Environment.SetEnvironmentVariable("LORVAREL_DOWNLOADS", downloads);
  }
}

public class SubscriptionTests {
  static readonly SubscriptionIAP[] iaps = { new SubscriptionIAP("sub.monthly"), new SubscriptionIAP("sub.yearly") };

  /// <summary>
  /// The factory is optional, so getOrElse(null) turns a missing factory into a failed type check.
  /// </summary>
  [Fact]
  public void factoryOnAndroidBuildsTheAndroidHandler() =>
    Assert.IsType<SubscriptionHandlerAndroid>(SubscriptionHandler.factory.map(f => f(new StoreBilling(), "game", iaps, null)).getOrElse(null));

  [Fact]
  public void activeWhenOwnedOrWhenATokenFileIsThere() {
    LORVAREL.Init();
    var billing = new StoreBilling();
    var handler = SubscriptionHandlerAndroid.factory(billing, "game", iaps, null);
    // The handler contacts the server as soon as it is built; running frames lets that finish, and
    // with nothing owned neither flag stays set.
    Assert.True(handler.contactingServer.value);
    Host.frames();
    Assert.False(handler.contactingServer.value || handler.active.value);
    billing.purchase("sub.yearly", "token-1");
    Assert.True(handler.active.value);
    Assert.Equal("token-1", File.ReadAllText(AndroidSubscriptionPaths.tokenFilePath(iaps[1]).path));
    // Both files follow a purchase: the token file is named after the product, and the data file,
    // named after the app, holds the product id.
    Assert.Equal("sub.yearly", File.ReadAllText(AndroidSubscriptionPaths.subscriptionDataPath("game").path).Trim());
    // This handler is for another app and its billing owns nothing, so it can only read active
    // from the token file left by the purchase.
    var otherApp = SubscriptionHandlerAndroid.factory(new StoreBilling(), "other", iaps, null);
    Host.frames();
    Assert.True(otherApp.active.value);
    // Deleting the token file keeps later handlers in the shared folder from reading it as active.
    File.Delete(AndroidSubscriptionPaths.tokenFilePath(iaps[1]).path);
  }

  [Fact]
  public void pathsAreHiddenFilesInDownloads() {
    // For example, "sub.monthly" gives ".ValsaViaGamesData_sub_token_sub.monthly.data"; the
    // leading dot hides the file.
    Assert.Equal(Path.Combine(TestProcess.downloads, ".ValsaViaGamesData_sub_token_sub.monthly.data"), AndroidSubscriptionPaths.tokenFilePath(iaps[0]).path);
    Assert.Equal(Path.Combine(TestProcess.downloads, ".ValsaViaGamesData_sub_data_game.data"), AndroidSubscriptionPaths.subscriptionDataPath("game").path);
  }

  [Fact]
  public void layersHaveNameIndexAndMaskAndCannotChange() {
    // The mask is 1 shifted by the index, so Menu at 10 gives 1024.
    Assert.Equal(("Menu", 10, 1 << 10), (SRLayers.Menu.name, SRLayers.Menu.index, SRLayers.Menu.mask));
    Assert.Equal(("Water", 4), (SRLayers.Water.name, SRLayers.Water.index));
    Assert.Equal(21, SRLayers.All.Count);
    Assert.Throws<System.NotSupportedException>(() => SRLayers.All[0] = SRLayers.UI);
  }
}
