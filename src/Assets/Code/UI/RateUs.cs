/*
 * Rate-us panel shown and hidden by toggling its GameObject; init hides it.
 */
namespace Assets.Code.UI {
  public class RateUs : MonoBehaviour {
    public void init(Future<LORVARELConfig> config, GameConfigCommon gameConfigCommon, LazyVal<DialogFactory> dialogFactory) =>
      hide();

    public void show() => gameObject.SetActive(true);
    public void hide() => gameObject.SetActive(false);
  }
}
