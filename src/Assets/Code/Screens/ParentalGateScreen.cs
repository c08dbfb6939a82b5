/*
 * Parental gate component. Its nested Init builds a ParentalGate screen over the component's game
 * object.
 */
namespace Assets.Code.Screens {
  public class ParentalGateScreen : MonoBehaviour {
    public class Init : Screen {
      public Init(
        ParentalGateScreen screen, LORVARELAnalytics analytics, LazyVal<DialogFactory> dialogFactory,
        Subject<ScreenEvent> eventStream
      ) : base(ScreensEnum.ParentalGate, screen.gameObject) { }
    }
  }
}
