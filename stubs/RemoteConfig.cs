// Stand-in for the remote config service: the config is there as soon as it is asked for.

namespace com.beltelor.LORVARELGame {
  public static class RemoteConfig {
    public static IDelayedInitSubsystem<LORVARELConfig> subsystem() => new DelayedInitSubsystem<LORVARELConfig>(() => new LORVARELConfig());
  }
}
