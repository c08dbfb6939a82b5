/*
 * Turns Unity pointer clicks on a UI object into an observable stream.
 */
namespace com.beltelor.LORVARELLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<PointerEventData> _onClick = new Subject<PointerEventData>();
    public IRxObservable<PointerEventData> onClick => _onClick;

    public void OnPointerClick(PointerEventData data) => _onClick.push(data);
  }

  public static class UIClickForwarderExts {
    /// <summary>
    /// Reuses an existing forwarder or adds one, so repeated calls on one object share a single
    /// stream.
    /// </summary>
    public static IRxObservable<PointerEventData> uiClick(this GameObject go) =>
      (go.GetComponent<UIClickForwarder>() ?? go.AddComponent<UIClickForwarder>()).onClick;
  }
}
