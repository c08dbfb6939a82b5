/*
 * Defines the play-screen UI pieces: a pause state, an empty base for UI init data, and a button
 * that turns pointer down/up pairs and controller presses into down and click streams.
 */
namespace Assets.Code.Screens.PlayUI {
  public class PlayUI {
    public enum PauseState { PLAYING, PAUSED }

    public class Init { }

    /// <summary>Its click is a touch down then up; a controller action counts while showIf holds.</summary>
    public class PlayUIButton {
      readonly Subject<PlayUIButton> _onClick = new Subject<PlayUIButton>(), _onDown = new Subject<PlayUIButton>();
      public IRxObservable<PlayUIButton> onClick => _onClick;
      public IRxObservable<PlayUIButton> onDown => _onDown;

      public PlayUIButton(
        UIDownUpForwarder forwarder, GameObject[] gameObjects, PlayerAction[] actions, KeyCode[] keyboardKeys,
        Fn<bool> showIf
      ) {
        // Shared by both pointer handlers: an up counts as a click only if a down on this
        // forwarder came first, and every up resets it.
        var pressed = false;
        forwarder.onDown.subscribe(forwarder.gameObject, _ => {
          pressed = true;
          _onDown.push(this);
        });
        forwarder.onUp.subscribe(forwarder.gameObject, _ => {
          if (pressed) _onClick.push(this);
          pressed = false;
        });
        // A controller press has no separate release, so it pushes onDown and then onClick
        // together.
        foreach (var action in actions) action.onPress.subscribe(_ => {
          if (!showIf()) return;
          _onDown.push(this);
          _onClick.push(this);
        });
      }
    }
  }
}
