/*
 * Loading overlay. startedLoading and finishedLoading switch its isActive flag and its game
 * object's visibility together; setProgress only stores the value it is given.
 */
namespace Assets.Code.Screens {
  public class LoadingScreen : MonoBehaviour {
    public readonly IRxRef<bool> isActive = RxRef.a(false);
    public float progress;

    public void startedLoading(bool showProgress) {
      isActive.value = true;
      gameObject.SetActive(true);
    }

    public void setProgress(float value) => progress = value;

    public void finishedLoading() {
      isActive.value = false;
      gameObject.SetActive(false);
    }
  }
}
