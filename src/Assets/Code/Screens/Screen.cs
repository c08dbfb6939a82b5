/*
 * Screens are GameObjects wrapped with display and analytics settings, and ScreenController keeps
 * them on a navigation stack. Callers add screens with goToNextScreen and remove them with back,
 * backTo, backToTags or backSkippingTagged. Each of these edits the stack first and then calls
 * show, which hides the previously active screen, shows the top one and publishes it through
 * active. The stack starts with a loading screen that has no GameObject and blocks screen events.
 * Screen events are records that screens push into a shared Subject.
 */
namespace Assets.Code.Screens {
  public interface IScreen { }

  public interface IUsableScreen : IScreen {
    ScreensEnum screenType { get; }
    bool useBackground { get; }
    bool backButtonEnabled { get; }
    IRxVal<bool> blockScreenEvents { get; }
    Option<string> analyticsAdditionalData { get; }
    Option<OfferwallOpts> showOfferwallOpts { get; }
    ImmutableSortedSet<ScreenTag> tags { get; }
    string analyticsScreenName();
    bool isScreenNameInList(IEnumerable<string> names);
    void setVisible(bool visible);
  }

  public interface IStartScreen : IUsableScreen { }

  /// <summary>
  /// The base screen is a GameObject plus settings. Object initializers set the init-only
  /// properties after the constructor has run, so the defaults apply inside the constructor.
  /// </summary>
  public class Screen : IUsableScreen {
    public readonly GameObject gameObject;
    public ScreensEnum screenType { get; }
    public bool useBackground { get; init; } = true;
    public bool backButtonEnabled { get; init; } = true;
    public IRxVal<bool> blockScreenEvents { get; init; } = RxVal.cached(false);
    public Option<string> analyticsAdditionalData { get; init; }
    public Option<OfferwallOpts> showOfferwallOpts { get; init; }
    public ImmutableSortedSet<ScreenTag> tags { get; init; } = ImmutableSortedSet<ScreenTag>.Empty;

    public Screen(ScreensEnum screenType, GameObject gameObject) {
      this.screenType = screenType;
      this.gameObject = gameObject;
      // Unity's object truth test is false for a null or destroyed object. A screen without an
      // object, like the initial loading screen, gets no offerwall options and is never shown or
      // hidden.
      if (gameObject) showOfferwallOpts = F.opt(gameObject.GetComponent<OfferwallOpts>());
      // Every screen starts hidden; ScreenController.show makes it visible.
      setVisible(false);
    }

    public string analyticsScreenName() => screenType.str();
    public bool isScreenNameInList(IEnumerable<string> names) => names.Contains(analyticsScreenName());
    public void setVisible(bool visible) {
      if (gameObject) gameObject.SetActive(visible);
    }
    public override string ToString() => screenType.str();

    /// <summary>
    /// Finds a child by name with Transform.Find, makes sure it carries a UIClickForwarder through
    /// uiClick, and returns that forwarder. A missing child makes Find return null, so reading
    /// .gameObject throws a NullReferenceException.
    /// </summary>
    protected UIClickForwarder button(string name) {
      var go = gameObject.transform.Find(name).gameObject;
      go.uiClick();
      return go.GetComponent<UIClickForwarder>();
    }

    /// <summary>
    /// Each click on the named child pushes the same event instance, with this screen's GameObject
    /// passed as the subscription owner.
    /// </summary>
    protected void pushOnClick(string name, Subject<ScreenEvent> eventStream, ScreenEvent evt) =>
      button(name).onClick.subscribe(gameObject, _ => eventStream.push(evt));

    /// <summary>
    /// Builds one button per item by cloning the child named "button" under the screen root and
    /// naming each clone with name(item). Clicking a clone pushes its item into the returned
    /// stream. Example: items [a, b] give two clones whose clicks emit a and b.
    /// </summary>
    protected IRxObservable<A> buttons<A>(IEnumerable<A> items, Fn<A, string> name) {
      var clicked = new Subject<A>();
      var template = gameObject.transform.Find("button").gameObject;
      foreach (var item in items) {
        var b = template.clone(parent: gameObject.transform);
        b.name = name(item);
        b.uiClick().subscribe(b, _ => clicked.push(item));
      }
      // The template is hidden only after all clones exist, so the clones are copied while it is
      // active and stay visible while the template does not show.
      template.SetActive(false);
      return clicked;
    }
  }

  /// <summary>
  /// Navigation stack of screens; the last element is the top and is the one shown.
  /// </summary>
  public class ScreenController {
    public delegate bool IgnoreBackClicks();

    /// <summary>
    /// Never empty: it starts with the loading screen, and every pop keeps at least index 0.
    /// </summary>
    readonly List<IUsableScreen> stack = new List<IUsableScreen>();
    readonly IRxRef<IUsableScreen> _active;
    readonly IgnoreBackClicks ignoreBackClicks;
    public readonly Subject<ScreenEvent> eventStream;
    public IRxVal<IUsableScreen> active => _active;

    public ScreenController(
      com.beltelor.LORVARELGame.Analytics.LORVARELAnalytics analytics, Subject<ScreenEvent> eventStream,
      IgnoreBackClicks ignoreBackClicks
    ) {
      this.eventStream = eventStream;
      this.ignoreBackClicks = ignoreBackClicks;
      // Loading screen with no GameObject. blockScreenEvents is true for it, and goToNextScreen
      // replaces it rather than stacking on top of it.
      stack.Add(new Screen(ScreensEnum.LoadingScreen, null) { blockScreenEvents = RxVal.cached(true) });
      _active = RxRef.a(stack[0]);
    }

    /// <summary>
    /// Hides the old active screen before showing the new top, so a screen that is both ends
    /// visible, as with back on a single entry. Then it publishes the new top through active.
    /// </summary>
    void show() {
      _active.value.setVisible(false);
      stack.Last().setVisible(true);
      _active.value = stack.Last();
    }

    /// <summary>
    /// Keeps entries 0..index and drops the rest. Example: with 4 entries, popAbove(1) removes 2
    /// entries starting at index 2, leaving 2.
    /// </summary>
    void popAbove(int index) => stack.RemoveRange(index + 1, stack.Count - index - 1);

    public void goToNextScreen(IUsableScreen screen) {
      // Loading, play and level-finished screens are transient: the new screen replaces them
      // instead of going on top, so back never returns to them. Example: [Start, Play] followed by
      // goToNextScreen(levelFinished) gives [Start, levelFinished].
      if (stack.Last().screenType is ScreensEnum.LoadingScreen or ScreensEnum.Play or ScreensEnum.LevelFinished)
        stack.RemoveAt(stack.Count - 1);
      stack.Add(screen);
      show();
    }

    /// <summary>
    /// Drops the top unless it is the only entry; with one entry the same screen is just shown
    /// again.
    /// </summary>
    public void back() {
      if (stack.Count > 1) popAbove(stack.Count - 2);
      show();
    }

    /// <summary>
    /// Pops back to the screen if it is on the stack. If it is absent, index is -1, everything
    /// above index 0 is popped, and the screen is pushed. Example: [Start, Settings, About] with
    /// backTo(Start) leaves [Start]; backTo(worldSelect) leaves [Start, worldSelect].
    /// </summary>
    public void backTo(IUsableScreen screen) {
      var index = stack.IndexOf(screen);
      popAbove(System.Math.Max(index, 0));
      if (index < 0 && stack[0] != screen) stack.Add(screen);
      show();
    }

    /// <summary>
    /// Pops to the topmost screen that shares any tag with tags. When none matches, FindLastIndex
    /// gives -1, which is clamped to 0, so only the bottom screen remains.
    /// </summary>
    public void backToTags(ImmutableSortedSet<ScreenTag> tags) {
      popAbove(System.Math.Max(stack.FindLastIndex(s => s.tags.Overlaps(tags)), 0));
      show();
    }

    /// <summary>
    /// Pops one screen, then keeps popping while the new top has any of the tags, never going below
    /// the bottom entry. Example: [A, B tagged RESTART, C] with {RESTART} pops C, then B, leaving
    /// [A].
    /// </summary>
    public void backSkippingTagged(ImmutableSortedSet<ScreenTag> tags) {
      if (stack.Count > 1) popAbove(stack.Count - 2);
      while (stack.Count > 1 && stack.Last().tags.Overlaps(tags)) popAbove(stack.Count - 2);
      show();
    }

    /// <summary>
    /// The back request is dropped whenever the delegate says to ignore it.
    /// </summary>
    public void userClickedBack() {
      if (!ignoreBackClicks()) back();
    }
  }

  public record CurrentScreenInfo(string name, Option<string> additional);
}

namespace Assets.Code.Screens.enums {
  public enum ScreensEnum {
    Start, Play, LoadingScreen, LevelFinished, ParentalGate, MoreGames, Settings, About, WorldSelect,
    WorldUnlock, CarSelect, LevelSelect, FinishedAllLevels, WeaponUnlock, MiniGames
  }

  public enum ScreenTag { RESTART }

  /// <summary>
  /// Returns the enum member name, which analyticsScreenName and ToString also use.
  /// </summary>
  public static class ScreensEnumExts {
    public static string str(this ScreensEnum screen) => screen.ToString();
  }
}

namespace Assets.Code.Screens.Events {
  /// <summary>
  /// Events that screens push into the shared event Subject; as records they get value equality and
  /// a readable ToString.
  /// </summary>
  public abstract record ScreenEvent;
  public record ScreenEventChangeToScreen(IUsableScreen screen) : ScreenEvent;
  public record ScreenEventRestartClicked : ScreenEvent;
  public record ScreenEventHomeClicked : ScreenEvent;
  public record ScreenEventCarSelectClicked : ScreenEvent;
  public record ScreenEventNextLevelClicked : ScreenEvent;
  public record ScreenEventMoreGamesClicked(IUsableScreen fromScreen, Option<string> gameToOpen) : ScreenEvent;
  public record ScreenEventSettingsButtonClick : ScreenEvent;
  public record ScreenEventAboutButtonClick : ScreenEvent;
  public record ScreenEventContinueClicked : ScreenEvent;
  public record ScreenEventBackClicked(ImmutableSortedSet<ScreenTag> skipIfContainsAnyOfTheseTags) : ScreenEvent;
}

namespace Assets.Code.Screens.Forwarded { }
namespace Assets.Code.Screens.PlayScreen.Init { }
namespace Assets.Code.Screens.Factories { }
namespace Code { }
