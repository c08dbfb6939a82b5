/*
 * Places the offerwall button at one of two anchored positions, chosen for the play screen or for
 * the menus.
 */
namespace Assets.Code.Ads {
  public class OfferwallButton : MonoBehaviour {
    public Vector2 playScreenPosition, menuPosition;

    public void setPosition(bool playScreen) =>
      ((RectTransform) transform).anchoredPosition = playScreen ? playScreenPosition : menuPosition;
  }
}
