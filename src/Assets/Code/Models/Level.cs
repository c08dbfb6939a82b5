/*
 * Level component. In Start it becomes the current level and raises onLevelStart; each 2D trigger
 * entry completes its finished promise with empty data.
 */
using System;

namespace Assets.Code.Models {
  public class Level : MonoBehaviour {
    public static event Action<Level> onLevelStart;
    public static Level current;
    public readonly Promise<LevelCompletedData> finished = new Promise<LevelCompletedData>();

    public void Start() {
      current = this;
      onLevelStart?.Invoke(this);
    }

    public void OnTriggerEnter2D(Collider2D car) => finished.complete(new LevelCompletedData());
  }
}
