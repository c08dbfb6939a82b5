/// <summary>
/// Tests a world UI button in the "start" scene. Its copy, "music off", must sit right after
/// "goZone" under the same parent at (960, -810), and input on it stops the background music. The
/// helper turns off the scene's "music switch" button. It then builds a "rules" button with
/// serialized prefab, events and flags, and runs frames before returning the button and its copy's
/// forwarder. With onlyTouch, music stops on pointer up, not on pointer down. With disableOnClick,
/// a y press stops music, hides the copy and disables gyro offset, and a second press does nothing.
/// Re-enabling restores both only when turnOnButtonOnEnable is set.
/// </summary>
public class WorldUIButtonTests {
  static AudioSource music => Play.main.backgroundAudio;

  [Fact]
  public void itsCopyFollowsTheObjectAboveGoZoneAndATouchRunsItsEvents() {
    Play.start(null, "start");
    var copy = (RectTransform) GameObject.Find("music off").transform;
    var goZone = GameObject.Find("goZone").transform;
    Assert.Same(goZone.parent, copy.parent);
    Assert.Equal(goZone.GetSiblingIndex() + 1, copy.GetSiblingIndex());
    Assert.Equal((960f, -810f), (copy.anchoredPosition.x, copy.anchoredPosition.y));
    Assert.True(music.isPlaying);
    Scene.input("music off");
    Assert.False(music.isPlaying);
  }

  static (WorldUIButton, UIDownUpForwarder) buttonIn(bool disableOnClick, bool turnOnButtonOnEnable, bool onlyTouch) {
    Play.start(null, "start");
    GameObject.Find("music switch").GetComponent<WorldUIButton>().enabled = false;
    var button = new GameObject("rules").AddComponent<WorldUIButton>();
    Scene.serialize(button, "prefab", new GameObject("rules button", true, typeof(RectTransform), typeof(UIDownUpForwarder)).GetComponent<UIDownUpForwarder>());
    Scene.serialize(button, "onDownCodeEvents", new CodeEvent[] { new JukeboxMusicChangeCodeEvent { on = false } });
    Scene.serialize(button, "onDisableCodeEvents", new CodeEvent[] { new GyroOffsetCodeEvent { play = true } });
    Scene.serialize(button, "onEnableCodeEvents", new CodeEvent[] { new GyroOffsetCodeEvent { play = false } });
    Scene.serialize(button, "disableOnClick", disableOnClick);
    Scene.serialize(button, "turnOnButtonOnEnable", turnOnButtonOnEnable);
    Scene.serialize(button, "onlyTouch", onlyTouch);
    Host.frames();
    return (button, GameObject.Find("rules button").GetComponent<UIDownUpForwarder>());
  }

  [Fact]
  public void onlyTouchWaitsForTheTouchToEnd() {
    var (_, forwarder) = buttonIn(false, false, true);
    forwarder.OnPointerDown(new PointerEventData());
    Assert.True(music.isPlaying);
    forwarder.OnPointerUp(new PointerEventData());
    Assert.False(music.isPlaying);
  }

  [Fact]
  public void disableOnClickHidesItAndOnlyTurnOnButtonOnEnableShowsItAgain() {
    foreach (var turnOn in new[] { true, false }) {
      var (button, forwarder) = buttonIn(true, turnOn, false);
      InputController.playerActions.y.press();
      Assert.False(music.isPlaying);
      Assert.False(button.enabled || forwarder.gameObject.activeSelf);
      Assert.False(GyroOffset.instance.enabled);
      music.Play();
      InputController.playerActions.y.press();
      Assert.True(music.isPlaying);
      button.enabled = true;
      Assert.Equal(turnOn, forwarder.gameObject.activeSelf);
      Assert.Equal(turnOn, GyroOffset.instance.enabled);
    }
  }
}
