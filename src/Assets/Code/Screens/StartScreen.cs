/*
 * Start screen: it sets up the start button, the settings area, the cross-promo object and the
 * more-games event. It can also let a callback build mini-game buttons from two placeholder
 * children.
 */
namespace Assets.Code.Screens {
  public class StartScreen : MonoBehaviour {
    public class Init : Screen, IStartScreen {
      public delegate Transform CreateMiniGameButton(Transform small, Transform large);

      public readonly UIClickForwarder start;
      public readonly RectTransform settings;
      readonly GameObject xPromo;

      public Init(
        StartScreen screen, XPromoConfig xPromoConfig, GameObject logoUiPrefab, Sprite playIcon,
        LORVARELAnalytics analytics, Subject<ScreenEvent> eventStream, GGPromotion ggPromotion,
        Option<CreateMiniGameButton> createMiniGameButton, UnlockedFeatures unlockedFeatures
      ) : base(ScreensEnum.Start, screen.gameObject) {
        backButtonEnabled = false;
        start = button("start");
        settings = (RectTransform) gameObject.transform.Find("settings");
        xPromo = gameObject.transform.Find("xPromo").gameObject;
        // The event carries this screen as the origin and no particular game to open.
        pushOnClick("moreGames", eventStream, new ScreenEventMoreGamesClicked(this, F.none<string>()));
        // Runs zero or one time, because Option enumerates its value only when present; the
        // returned Transform is not used.
        foreach (var create in createMiniGameButton)
          create(gameObject.transform.Find("miniGamesSmall"), gameObject.transform.Find("miniGamesLarge"));
      }

      /// <summary>
      /// Shows or hides the cross-promo child found in the constructor.
      /// </summary>
      public void setTLPXPromoVisible(bool visible) => xPromo.SetActive(visible);
    }
  }
}
