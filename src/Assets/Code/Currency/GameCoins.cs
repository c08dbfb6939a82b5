/*
 * Empty coin model and view types; the view has an empty Init.
 */
namespace Assets.Code.Currency {
  public class GameCoinsModel { }

  public class GameCoinsView {
    public class Init { }
  }
}
