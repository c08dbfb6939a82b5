/*
 * Plays a clip on a newly created GameObject with an AudioSource and returns a handle whose stop
 * destroys that object.
 */
using System;

namespace Assets.modules.module_sounds {
  public class SoundInfo {
    public enum PlayIn { activeScene, allScenes }

    public record AudioOperations(Action stop) {
      /// <summary>
      /// A stop that does nothing, for when there is no sound to stop.
      /// </summary>
      public static readonly AudioOperations empty = new AudioOperations(() => { });
    }

    public AudioClip clip;
    public float volume = 1;

    public AudioOperations play(PlayIn playIn) {
      // Creates a new object per call, so overlapping plays each get their own source.
      var source = new GameObject("sound " + clip.name).AddComponent<AudioSource>();
      source.clip = clip;
      source.volume = volume;
      source.Play();
      return new AudioOperations(() => UnityEngine.Object.Destroy(source.gameObject));
    }
  }
}
