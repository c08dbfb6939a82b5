/*
 * Screens part for this game that gives the base class no extra screens.
 */
namespace Assets.Code.Init {
  public class GameScreensInitPart : ScreensInitPart {
    public GameScreensInitPart(ScreensInitPartArgs args) : base(args, new LazyVal<IScreen>[0]) { }
  }
}
