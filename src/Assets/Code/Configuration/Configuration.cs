/*
 * Configuration with defaults: optional mini-games settings, two level-load thresholds starting at
 * 1 and 2, an empty subscription list, and feature flags where unlocking the next world is on.
 */
namespace Assets.Code.Configuration {
  public class GameConfig {
    public Option<MiniGamesCfg> miniGames;
  }

  public class GameConfigCommon {
    public class Init {
      public uint initLORVARELConfigAtNthLevelLoad = 1, initLORVARELAdsAtNthLevelLoad = 2;
    }

    public Init init = new Init();
    public SubscriptionIAP[] subscriptionData = new SubscriptionIAP[0];
    public bool useAccelerometerToMoveSubscriptionKey;
  }

  public class UnlockedFeatures {
    public bool showExternalLinks, unlockNextWorldAfterCompletingAllLevels = true;
  }
}
