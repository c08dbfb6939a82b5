/*
 * Analytics events are records, and report only logs them at info level. A record's ToString
 * prints its type and members, so a log line reads like "Analytics: AE_CarSelected { car = red }".
 */
namespace com.beltelor.LORVARELGame.Analytics {
  public class LORVARELAnalytics {
    public void report(AnalyticsEvent evt) => Log.info("Analytics: " + evt);
  }

  public abstract record AnalyticsEvent;
  public record AE_UIButtonClick(string button) : AnalyticsEvent;
  public record AE_CarSelected(string car) : AnalyticsEvent;
  public record AE_WorldSelected(string world, bool locked) : AnalyticsEvent;
  public record AE_LevelStarted(string level) : AnalyticsEvent;

  public record AE_XPromo_ListingOpened(string fromScreen, AE_XPromo_ListingOpened.Kind kind) : AnalyticsEvent {
    public enum Kind { MoreGamesPage }
  }
}
