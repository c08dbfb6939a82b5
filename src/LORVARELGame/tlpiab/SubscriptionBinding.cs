/*
 * Subscription banner behaviour whose Init owns the reactive state. isActive drives the object's
 * active flag, displayState is mirrored into the serialized state field, and a click expands the
 * banner. The Init's tracker keeps these subscriptions.
 */
namespace com.beltelor.LORVARELGame.tlpiab {
  public class SubscriptionBinding : MonoBehaviour {
    public enum DisplayState { Closed, Minimal, TopBarVisible, Expanded }
    public DisplayState state;

    public class Init {
      public readonly IDisposableTracker tracker = new DisposableTracker();
      public readonly IRxRef<bool> isActive = RxRef.a(false);
      public readonly IRxRef<DisplayState> displayState = RxRef.a(DisplayState.Closed);

      public Init(
        SubscriptionBinding binding, XPromoConfig xPromoConfig, IRxVal<bool> active, IRxVal<bool> contactingServer,
        SubscriptionIAP[] subscriptionData, LORVARELAnalytics analytics, bool useAccelerometerToMoveSubscriptionKey
      ) {
        isActive.subscribe(tracker, binding.gameObject.SetActive);
        displayState.subscribe(tracker, s => binding.state = s);
        binding.gameObject.uiClick().subscribe(tracker, _ => displayState.value = DisplayState.Expanded);
      }

      /// <summary>
      /// None while the banner is inactive; otherwise Some(true) only when it is expanded.
      /// </summary>
      public Option<bool> isVisibleAndExpanded =>
        isActive.value ? F.some(displayState.value == DisplayState.Expanded) : F.none<bool>();

      public void setDisplayState(DisplayState state) => displayState.value = state;

      /// <summary>
      /// Uses up a back press by collapsing an expanded banner to Minimal and returning true; in
      /// any other state it returns false and leaves the state alone.
      /// </summary>
      public bool handleBack() {
        if (displayState.value != DisplayState.Expanded) return false;
        displayState.value = DisplayState.Minimal;
        return true;
      }
    }
  }
}
