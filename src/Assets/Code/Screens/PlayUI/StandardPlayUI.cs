/*
 * A MonoBehaviour holding the go-zone object, with an Init that carries the behaviour as the
 * PlayUI init data.
 */
namespace Assets.Code.Screens.PlayUI {
  public class StandardPlayUI : MonoBehaviour {
    public GameObject goZone;

    public class Init : PlayUI.Init {
      public readonly StandardPlayUI backing;
      public Init(StandardPlayUI backing) { this.backing = backing; }
    }
  }
}
