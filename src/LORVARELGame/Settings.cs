/*
 * Global settings holders: a static current screen name, which starts as None because a default
 * Option is empty, plus empty config types.
 */
namespace com.beltelor.LORVARELGame {
  public static class LORVARELSettings {
    public static Option<string> currentScreen;
  }

  public class XPromoConfig { }
}

namespace com.beltelor.LORVARELGame.Configuration {
  public class LORVARELConfig { }
}

namespace com.beltelor.LORVARELGame.Components.MouseCursor {
  public class ControllerMouseCursor {
    public class Init {
      /// <summary>
      /// The cursor position is fixed at the zero vector.
      /// </summary>
      public readonly IRxVal<Vector2> cursorPosition = RxVal.cached(default(Vector2));
    }
  }
}
