// Stand-in for the Unity engine: the value types, components and services that the code calls.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector3 {
    public float x, y, z;
    public static Vector3 one => new Vector3(1, 1, 1);
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static explicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
  }

  public struct Rect { public Vector2 size; }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1);
  }

  public class Camera : Behaviour {
    public int cullingMask = -1;
    public float orthographicSize = 5, aspect = 16 / 9f;

    public Vector3 WorldToViewportPoint(Vector3 p) {
      var d = p - transform.position;
      return new Vector3(d.x / (2 * orthographicSize * aspect) + .5f, d.y / (2 * orthographicSize) + .5f, d.z);
    }
  }

  public class Sprite : Object { }
  public class Material : Object { }
  public class AudioClip : Object { }

  public class SpriteRenderer : Behaviour {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1;
    public Audio.AudioMixerGroup outputAudioMixerGroup;
    public bool isPlaying { get; private set; }
    /// <summary>
    /// isPlaying stays true until Stop, whatever the clip's length, while Unity's turns false once
    /// a non-looping clip ends.
    /// </summary>
    public void Play() => isPlaying = clip;
    public void Stop() => isPlaying = false;
  }

  public class Collider2D : Behaviour { }

  public enum KeyCode { None }

  public enum RuntimePlatform { LinuxPlayer, Android }

  public static class Application {
    public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    public static string identifier = "com.beltelor.LORVARELGame";
    /// <summary>
    /// Writes "OpenURL " and the URL to the error stream instead of opening it as Unity does.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
  }

  public class Gyroscope { public bool enabled; }
  public static class Input { public static readonly Gyroscope gyro = new Gyroscope(); }
  public static class Physics2D { public static Vector2 gravity = new Vector2(0, -9.81f); }
  public static class Time { public static int frameCount; }

  public static class Debug {
    public static void Log(object message) => Console.Error.WriteLine(message);
  }

  [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field)]
  public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
