/*
 * Screen that unlocks the selected world for ten minutes after a rewarded ad is watched, then asks
 * to go back.
 */
using System;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : Screen {
    static readonly TimeSpan unlockDuration = TimeSpan.FromMinutes(10);
    readonly IRxVal<Option<IAds>> ads;

    /// <summary>
    /// True only while an ads provider is present; with none, the unlock button does nothing.
    /// </summary>
    public bool hasActiveButtons => ads.value.isSome;

    public WorldUnlockScreen(
      GameObject go, IRxVal<WorldModel> selectedWorld, IRxVal<Option<IAds>> ads, Subject<ScreenEvent> eventStream
    ) : base(ScreensEnum.WorldUnlock, go) {
      this.ads = ads;
      button("unlock").onClick.subscribe(gameObject, _ => {
        // The foreach over the Option runs only when ads are present. The unlock time and the back
        // event happen only in the watched callback, and the time uses local time.
        foreach (var a in ads.value) a.showRewarded(() => {
          selectedWorld.value.unlockedUntil = DateTime.Now + unlockDuration;
          eventStream.push(new ScreenEventBackClicked(ImmutableSortedSet<ScreenTag>.Empty));
        });
      });
    }
  }
}
