// Stand-in for the Unity engine: the frame loop, scene loading and pointer input that Unity runs.
using System;

namespace UnityEngine {
  public static class Host {
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
    internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    internal static void call(object target, string method, params object[] args) {
      var m = target.GetType().GetMethod(
        method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
        args.Select(a => a.GetType()).ToArray(), null
      );
      m?.Invoke(target, args);
    }

    public static void registerScene(string name, Action build) => scenes[name] = build;

    public static void unloadAll() {
      foreach (var go in roots.ToArray()) Object.Destroy(go);
      behaviours.Clear();
      coroutines.Clear();
    }

    public static void frames(int n = 1) {
      for (var i = 0; i < n; i++) {
        foreach (var b in behaviours.Where(b => b.isLive && !b.started).ToArray()) {
          b.started = true;
          call(b, "Start");
        }
        foreach (var method in new[] { "Update", "LateUpdate" })
          foreach (var b in behaviours.Where(b => b.isLive && b.started).ToArray()) call(b, method);
        // Coroutines resume here after LateUpdate, while Unity resumes those that yielded null
        // after Update and before LateUpdate; the yielded value is ignored, so each yield waits
        // one frame even where Unity would wait longer.
        foreach (var c in coroutines.ToArray())
          if (!c.MoveNext()) coroutines.Remove(c);
        Time.frameCount++;
      }
    }

    public static void click(GameObject go) {
      var data = new PointerEventData();
      foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
      foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
      foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
    }
  }

  public class AsyncOperation {
    public float progress;
    public bool isDone => progress >= 1;
  }
}

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public static class SceneManager {
    static readonly List<GameObject> loaded = new List<GameObject>();

    public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) {
      var op = new AsyncOperation();
      IEnumerator load() {
        while (op.progress < .75f) {
          op.progress += .25f;
          yield return null;
        }
        if (mode == LoadSceneMode.Single) {
          foreach (var go in loaded.Where(go => go)) Object.Destroy(go);
          loaded.Clear();
        }
        var before = Host.roots.ToArray();
        Host.scenes[name]();
        loaded.AddRange(Host.roots.Except(before));
        op.progress = 1;
      }
      Host.coroutines.Add(load());
      return op;
    }
  }
}

namespace UnityEngine.EventSystems {
  public class PointerEventData { }
  public interface IPointerClickHandler { void OnPointerClick(PointerEventData data); }
  public interface IPointerDownHandler { void OnPointerDown(PointerEventData data); }
  public interface IPointerUpHandler { void OnPointerUp(PointerEventData data); }
}
