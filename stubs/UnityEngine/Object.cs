// Stand-in for the Unity engine: objects, components and their life cycle, run by Host's frame loop.
using System;

namespace UnityEngine {
  public class Object {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    /// <summary>
    /// The copy keeps the original's name, where Unity appends "(Clone)".
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object {
      var go = original as GameObject ?? ((Component) (Object) original).gameObject;
      var map = new Dictionary<Object, Object>();
      var copy = go.copyInto(null, map);
      foreach (var (o, c) in map.Where(p => p.Key is Component).ToArray())
        for (var t = o.GetType(); t != typeof(Component); t = t.BaseType)
          foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
              f.SetValue(c, f.GetValue(o) is Object v ? map.GetValueOrDefault(v, v) : f.GetValue(o));
      copy.refresh();
      return (T) map[original];
    }

    /// <summary>
    /// Passing a component destroys its whole GameObject, where Unity removes only that component;
    /// it also takes effect at once rather than after the current Update loop, and OnDestroy is
    /// never called.
    /// </summary>
    public static void Destroy(Object o) {
      var go = o as GameObject ?? ((Component) o).gameObject;
      go.SetActive(false);
      foreach (var t in go.transform.tree()) {
        t.gameObject.destroyed = true;
        foreach (var c in t.gameObject.components) c.destroyed = true;
      }
      go.transform.parent?.children.Remove(go.transform);
      Host.roots.Remove(go);
    }
  }

  public class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    bool prefab, self = true;
    public Transform transform => (Transform) components[0];
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (transform.parent?.gameObject.activeInHierarchy ?? !prefab);

    public GameObject(string name, params Type[] types) : this(name, false, types) { }

    public GameObject(string name, bool prefab, params Type[] types) {
      this.name = name;
      this.prefab = prefab;
      add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
      if (!prefab) Host.roots.Add(this);
      foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
    }

    GameObject() { }

    Component add(Component c) {
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    public Component AddComponent(Type t) {
      var c = add((Component) Activator.CreateInstance(t));
      refresh();
      return c;
    }
    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
    public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T[] GetComponentsInChildren<T>() =>
      transform.tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

    public void SetActive(bool value) {
      self = value;
      refresh();
    }

    /// <summary>
    /// A method that no component has is skipped silently, while Unity's SendMessage logs an error
    /// for it by default.
    /// </summary>
    public void SendMessage(string method, object value) {
      foreach (var c in components.ToArray()) Host.call(c, method, value);
    }

    public static GameObject Find(string name) =>
      Host.roots.ToArray().SelectMany(r => r.transform.tree()).Select(t => t.gameObject)
        .FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    internal void refresh() {
      foreach (var b in GetComponentsInChildren<Behaviour>()) b.refresh();
    }

    internal GameObject copyInto(Transform parent, Dictionary<Object, Object> map) {
      var copy = new GameObject { name = name, self = self };
      map[this] = copy;
      foreach (var c in components) map[c] = copy.add((Component) Activator.CreateInstance(c.GetType()));
      copy.transform._parent = parent;
      if (parent == null) Host.roots.Add(copy); else parent.children.Add(copy.transform);
      foreach (var child in transform.children) child.gameObject.copyInto(copy.transform, map);
      return copy;
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
  }

  public class Behaviour : Component {
    [SerializeField] bool _enabled = true;
    bool awoken, live;
    internal bool started;
    public bool enabled { get => _enabled; set { _enabled = value; refresh(); } }
    internal bool isLive => live && !destroyed;

    internal void refresh() {
      if (destroyed) return;
      var active = gameObject.activeInHierarchy;
      if (active && !awoken) {
        awoken = true;
        Host.behaviours.Add(this);
        Host.call(this, "Awake");
      }
      if (awoken && live != (active && _enabled)) {
        live = !live;
        Host.call(this, live ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    public object StartCoroutine(IEnumerator routine) {
      if (routine.MoveNext()) Host.coroutines.Add(routine);
      return routine;
    }
  }

  public class Transform : Component {
    internal readonly List<Transform> children = new List<Transform>();
    internal Transform _parent;
    public Vector3 localPosition, localScale = Vector3.one;

    public Transform parent => _parent;

    public Vector3 position {
      // Adds local positions up the chain, ignoring the parents' scale and rotation, which Unity
      // applies.
      get => (_parent?.position ?? default) + localPosition;
      set => localPosition = value - (_parent?.position ?? default);
    }

    public void SetParent(Transform p, bool worldPositionStays) {
      var world = position;
      if (_parent == null) Host.roots.Remove(gameObject); else _parent.children.Remove(this);
      _parent = p;
      if (p == null) Host.roots.Add(gameObject); else p.children.Add(this);
      if (worldPositionStays) position = world;
      gameObject.refresh();
    }

    /// <summary>
    /// Matches a direct child's name only; Unity's Transform.Find also takes a slash-separated
    /// path.
    /// </summary>
    public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
    public int GetSiblingIndex() => _parent.children.IndexOf(this);
    public void SetSiblingIndex(int i) {
      _parent.children.Remove(this);
      _parent.children.Insert(Math.Min(i, _parent.children.Count), this);
    }

    internal IEnumerable<Transform> tree() => children.ToArray().SelectMany(c => c.tree()).Prepend(this);
  }

  public class RectTransform : Transform {
    public Vector2 anchoredPosition, sizeDelta;
    public Rect rect => new Rect { size = sizeDelta };
  }
}
