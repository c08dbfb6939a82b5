using UnityEngine;

namespace com.beltelor.LORVARELLib.GyroInput {
  /// <summary>Moves the menu background with the device's tilt while enabled.</summary>
  public class GyroOffset : MonoBehaviour {
    public static GyroOffset instance;

    public void Awake() => instance = this;
  }
}
