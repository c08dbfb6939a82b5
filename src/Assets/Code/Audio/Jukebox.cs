/*
 * Keeps the most recently awakened jukebox in a static instance, along with a mixer that holds one
 * bg group.
 */
namespace Assets.Code.Audio.Jukebox {
  public class Jukebox : MonoBehaviour {
    public static Jukebox instance;
    public JukeboxMixer mixer;

    public void Awake() => instance = this;
  }
}

namespace modules.jukebox.types {
  public class JukeboxMixer {
    public UnityEngine.Audio.AudioMixerGroup bg;
  }
}
