namespace Assets.Code.Screens.PlayUI {
  public class PlayUI {
    public enum PauseState { PLAYING, PAUSED }
  }
}
