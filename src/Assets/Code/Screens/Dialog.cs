/*
 * The dialog factory logs the text, creates a dialog named by that text under its parent, and adds
 * a close button named by the button text. Clicking the button destroys the dialog.
 */
namespace Assets.Code.Screens.Dialog {
  public static class ModalDialog {
    public enum ButtonColor { ORANGE }
  }

  public record DialogFactory(Transform parent) {
    public GameObject createShortInfo(string text, string button, ModalDialog.ButtonColor color) {
      Log.info($"Dialog: {text}");
      var dialog = new GameObject(text, typeof(RectTransform));
      dialog.transform.SetParent(parent, false);
      var closeButton = new GameObject(button, typeof(RectTransform));
      closeButton.transform.SetParent(dialog.transform, false);
      // The subscription is tied to the dialog object, and the click destroys that same object.
      closeButton.uiClick().subscribe(dialog, _ => Object.Destroy(dialog));
      return dialog;
    }
  }
}
