/*
 * Calls ASync.runFrame from Unity's Update, advancing ASync once each frame.
 */
namespace com.beltelor.LORVARELLib.Utilities {
  public class ASyncRunner : MonoBehaviour {
    public void Update() => ASync.runFrame();
  }
}
