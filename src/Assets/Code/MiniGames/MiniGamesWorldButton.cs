/*
 * Component that links a world-select mini-games button to its click forwarder.
 */
namespace Assets.Code.MiniGames {
  public class MiniGamesWorldButton : MonoBehaviour {
    public UIClickForwarder clickForwarder;
  }
}
