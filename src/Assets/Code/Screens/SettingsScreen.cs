/*
 * Settings screen: it exposes the close and noAds click forwarders for the caller to wire, and
 * pushes an about-button event itself.
 */
namespace Assets.Code.Screens {
  public class SettingsScreen : MonoBehaviour {
    public class Init : Screen {
      public readonly UIClickForwarder close, noAds;

      public Init(
        SettingsScreen screen, Option<ITLPIAB> iab, LORVARELAnalytics analytics, Subject<ScreenEvent> eventStream
      ) : base(ScreensEnum.Settings, screen.gameObject) {
        close = button("close");
        noAds = button("noAds");
        pushOnClick("about", eventStream, new ScreenEventAboutButtonClick());
      }
    }
  }
}
