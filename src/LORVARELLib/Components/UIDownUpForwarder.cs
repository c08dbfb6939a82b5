/*
 * Turns pointer down and pointer up on a UI object into two observable streams, as PlayUIButton
 * uses to build press-and-release clicks.
 */
namespace com.beltelor.LORVARELLib.Components {
  public class UIDownUpForwarder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    readonly Subject<PointerEventData> _onDown = new Subject<PointerEventData>(), _onUp = new Subject<PointerEventData>();
    public IRxObservable<PointerEventData> onDown => _onDown;
    public IRxObservable<PointerEventData> onUp => _onUp;

    public void OnPointerDown(PointerEventData data) => _onDown.push(data);
    public void OnPointerUp(PointerEventData data) => _onUp.push(data);
  }
}
