/*
 * Controller input as observables: each PlayerAction pushes itself to subscribers when press is
 * called, and a single static PlayerActions instance holds one action, y.
 */
namespace com.beltelor.LORVARELGame.Components.Controller {
  /// <summary>A button of the game controller; the device presses it.</summary>
  public class PlayerAction {
    readonly Subject<PlayerAction> pressed = new Subject<PlayerAction>();
    public IRxObservable<PlayerAction> onPress => pressed;
    public void press() => pressed.push(this);
  }

  public class PlayerActions {
    public readonly PlayerAction y = new PlayerAction();
  }

  public static class InputController {
    public static readonly PlayerActions playerActions = new PlayerActions();
  }
}
