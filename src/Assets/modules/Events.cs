/*
 * Global events: GameEvent keeps a list of listeners and calls each one on raise. Two static
 * instances carry the gyro and jukebox flags, and serializable CodeEvent subclasses raise them
 * with their field value when invoked.
 */
using System;

namespace Assets.modules.code_events.Events {
  public class GameEvent<A> {
    readonly List<Action<A>> listeners = new List<Action<A>>();
    public void listen(Action<A> listener) => listeners.Add(listener);
    public void raise(A value) {
      // Loops over a copy, so listeners added during a raise are first called on the next raise,
      // and the list can change without breaking the loop.
      foreach (var listener in listeners.ToArray()) listener(value);
    }
  }

  public static class Events {
    public static readonly GameEvent<bool> onGyroOffset = new GameEvent<bool>();
    public static readonly GameEvent<bool> onJukeboxMusicChange = new GameEvent<bool>();
  }

  [Serializable]
  public abstract class CodeEvent {
    /// <summary>
    /// One shared zero-length array for when there are no events.
    /// </summary>
    public static readonly CodeEvent[] empty = new CodeEvent[0];
    public abstract void invoke();
  }

  public class GyroOffsetCodeEvent : CodeEvent {
    public bool play;
    public override void invoke() => Events.onGyroOffset.raise(play);
  }

  public class JukeboxMusicChangeCodeEvent : CodeEvent {
    public bool on;
    public override void invoke() => Events.onJukeboxMusicChange.raise(on);
  }

  public static class CodeEventExts {
    public static void invoke(this CodeEvent[] events) {
      // Invokes the events in array order.
      foreach (var e in events) e.invoke();
    }
  }
}
