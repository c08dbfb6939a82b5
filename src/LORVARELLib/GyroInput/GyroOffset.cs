/*
 * Exposes the most recently awakened GyroOffset through a static field.
 */
namespace com.beltelor.LORVARELLib.GyroInput {
  public class GyroOffset : MonoBehaviour {
    public static GyroOffset instance;

    public void Awake() => instance = this;
  }
}
