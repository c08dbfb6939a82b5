/*
 * Background component holding the code events for entering and leaving the play screen; both are
 * empty by default.
 */
namespace Assets.Code.Screens.Bindings {
  public class BackgroundBinding : MonoBehaviour {
    public CodeEvent[] onPlayScreen = CodeEvent.empty, outOfPlayScreen = CodeEvent.empty;
  }
}
