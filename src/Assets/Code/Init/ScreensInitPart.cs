/*
 * Wires the game's menu screens to a ScreenController and drives level loading. The constructor
 * resolves the optional mini games, which need game data, a config entry and at least one car that
 * supports them. init then builds the more-games module, the screen bindings and the controller,
 * and subscribes clicks, backgrounds, banners, the offerwall and the cursor to the active screen.
 * Controller events go through handleScreenEvent, which navigates or calls loadSelectedLevel.
 * loadLevel is guarded by a MENU/LOADING/PLAYING state, loads scenes asynchronously, and hands
 * over to afterLevelLoad when the level starts. init must run before initSubscriptions and before
 * any click, because both use the screens and controller that init creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELGame.Components.MouseCursor;
using Assets.Code.Ads;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.MoreGames;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using TypeSafe;
using UnityEngine;
using UnityEngine.SceneManagement;
using Code;
using Assets.modules.module_sounds;

namespace Assets.Code.Init {
  /// <summary>
  /// Subclasses adjust behaviour through the virtual hooks: runOnEveryScreen, screenChanged,
  /// handleScreenEvent, onLevelCompleted, gameCoinsTpl, the two change-screen properties,
  /// selectedCarBinding, nextLevel and loadSelectedLevel.
  /// </summary>
  public abstract class ScreensInitPart {
    /// <summary>
    /// Builds a mini games button under parent and returns it together with the subscription of its
    /// click, as createMiniGamesBtn does with the world-select button prefab.
    /// </summary>
    public delegate Tpl<MiniGamesWorldButton, ISubscription> CreateMiniGamesWorldFn(Transform parent);

    public readonly ScreensInitPartArgs args;
    
    /// <summary>
    /// Main camera mask captured at construction. screenChanged restores it on screens without a
    /// background and switches to menuCullingMask on screens with one.
    /// </summary>
    readonly int defaultCullingMask;
    readonly int menuCullingMask = SRLayers.Menu.mask;

    /// <summary>
    /// Caller-supplied screens plus the mini games screen when it is available. These are
    /// materialized once in the constructor.
    /// </summary>
    readonly IEnumerable<LazyVal<IScreen>> additionalScreens;

    /// <summary>
    /// Number of finished level loads. afterLevelLoad increments it, and loadLevel compares it with
    /// the two thresholds below.
    /// </summary>
    uint levelsLoaded;
    /// <summary>
    /// The nth level load at which tryInit starts being called for the config and ads subsystems.
    /// These values are read from the common game config.
    /// </summary>
    readonly uint loadLORVARELConfigAt, loadLORVARELAdsAt;
    /// <summary>
    /// Set to level 1 by the first-ever start click, to the chosen level by level select, and to
    /// the following level by nextLevel.
    /// </summary>
    protected LevelNumber selectedLevelNumber;
    readonly bool useWorldSelectScreen;
    readonly Option<MiniGamesInitData> miniGamesOpt;
    /// <summary>
    /// Set by initSubscriptions. Until then, back presses and the current-screen info ignore
    /// subscriptions.
    /// </summary>
    Option<SubscriptionBinding.Init> subscriptionOpt = F.none<SubscriptionBinding.Init>();

    protected RectTransform settingsButton;
    protected RectTransform backButton;

    static readonly ImmutableSortedSet<ScreenTag> restartBackToTags =
      ImmutableSortedSet.Create(ScreenTag.RESTART);

    /// <summary>
    /// Handle of the sound that is currently playing, so that stopAndPlaySound can stop it before
    /// starting another.
    /// </summary>
    SoundInfo.AudioOperations voiceOver = SoundInfo.AudioOperations.empty;

    /// <summary>
    /// These flags are updated in screenChanged. isBannerShowing and doShowOfferwallButton also
    /// decide, in init, whether the cross-promo on the start screen is visible.
    /// </summary>
    readonly IRxRef<bool> isStartScreen = RxRef.a(false);
    readonly IRxRef<bool> doShowOfferwallButton = RxRef.a(false);
    readonly IRxRef<bool> isBannerShowing = RxRef.a(false);

    Subject<ScreenEvent> eventStream { get { return args.eventStream; } }
    protected LORVARELAnalytics analytics { get { return args.analytics; } }
    protected Option<ITLPIAB> iabOpt { get { return args.iab; } }
    protected LazyVal<DialogFactory> dialogFactory { get { return args.dialogFactory; } }

    public ScreenController sc { get; private set; }

    /// <summary>
    /// Empty until a car is chosen on car select, on a level-finished selectNewCar, or on the
    /// first-ever start click.
    /// </summary>
    Option<CarsSkinModel> selectedCar { get; set; }
    public IRxRef<WorldModel> selectedWorld { get; }
    public bool useParentalGate { get { return args.useParentalGate; } }
    protected bool useFirstSessionExperience { get { return args.useFirstSessionExperience; } }
    TryMoreGamesLORVARELModule.Init moreGames { get; set; }
    public ScreensBinding.Init screens { get; private set; }
    public LazyVal<Screen> weaponUnlockScreen => screens.weaponUnlock;
    RateUs rateUs { get { return args.rateUs; } }
    RectTransform additionalButtonsPanel { get { return args.additionalButtonsPanel; } }
    DataForGameType gameData { get { return args.gameData; } }
    ImmutableArray<WorldModel> wModels { get { return args.wModels; } }
    protected GamePrefs gamePrefs { get { return args.gamePrefs; } }
    protected AdsInitPart adsPart { get { return args.adsPart; } }
    Ferr2DT_PathTerrain menuTerrain { get { return args.menuTerrain; } }
    IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig { get { return args.lorvarelConfig; } }

    protected readonly IDisposableTracker tracker = new DisposableTracker();

    /// <summary>
    /// loadLevel accepts a request only in MENU. screenChanged puts the state back to MENU whenever
    /// a screen other than Play becomes active.
    /// </summary>
    LoadState loadState = LoadState.MENU;

    protected ScreensInitPart(
      ScreensInitPartArgs args, IEnumerable<LazyVal<IScreen>> additionalScreens
    ) {
      this.args = args;
      // Read before any screen change overwrites the camera mask.
      defaultCullingMask = args.mainCamera.cullingMask;

      // The mini games option stays empty unless game data, the config entry and at least one
      // supporting car all exist. Each missing piece is logged.
      if (args.gameData.miniGamesData.isNone && Log.d.isDebug())
        Log.d.debug("Not starting mini games, mini game data is empty.");
      miniGamesOpt = args.gameData.miniGamesData
        .flatMap(_ => {
          var miniGamesCfg = args.gameConfig.miniGames;
          if (miniGamesCfg.isNone && Log.d.isDebug())
            Log.d.debug("Not starting mini games, because they are turned off from config.");
          return miniGamesCfg.map(cfg => F.t(_, cfg));
        }).flatMap(minigames => {
          // Only car prefabs flagged supportsMiniGames are eligible. An empty list makes
          // carsNonEmptyOpt empty, so mini games are not started.
          var carsNonEmptyOpt = args.allCars.models
            .Where(car => car.prefab.supportsMiniGames)
            .Select(car => car.prefab)
            .ToImmutableList()
            .toNonEmpty();
          if (carsNonEmptyOpt.isNone)
            Log.d.error("Can't start mini games because cars are empty!");
          return carsNonEmptyOpt.map(carsNonEmpty => {
            if (Log.d.isDebug())
              Log.d.debug($"Initializing mini games with {carsNonEmpty.a.Count} cars");
            var data = minigames._1;
            var cfg = minigames._2;
            // The screen is built lazily: its prefab is cloned only on the first get, which
            // happens when a mini games button is clicked in createMiniGamesBtn.
            var init = F.loggedLazy(
              "MiniGamesScreen",
              () => new MiniGamesScreen.Init(
                data.screenPrefab.clone(), args.loading, carsNonEmpty, eventStream,
                args.mainCamera, dialogFactory, cfg, adsPart.ads, args.unlockedFeatures,
                adsPart.bannerIsShowing
              )
            );
            return new MiniGamesInitData(data, init, cfg);
          });
        });
      // Upcast so that the mini games screen can join the other IScreen entries.
      this.additionalScreens = additionalScreens.Concat(
        miniGamesOpt.map(t => t.init.upcast<MiniGamesScreen.Init, IScreen>())
      ).ToArray();
      selectedWorld = args.selectedWorld;
      loadLORVARELConfigAt = args.gameConfigCommon.init.initLORVARELConfigAtNthLevelLoad;
      loadLORVARELAdsAt = args.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad;
      // World select is used when there is more than one world or when the config wants the mini
      // games button there. For example, one world with a button type not shown in world select
      // gives false, so Start goes straight to car select.
      useWorldSelectScreen = wModels.Length > 1 | args.gameConfig.miniGames.fold(false, a => a.miniGamesButtonType.showInWorldSelect());

      rateUs.init(lorvarelConfig.future, args.gameConfigCommon, dialogFactory);
    }

    /// <summary>
    /// The order of steps matters: moreGames must exist before the screen bindings (its screens are
    /// added to them), and the bindings before the controller subscriptions that read them.
    /// </summary>
    public virtual void init(
      Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens, DataCollectionAllowed dataCollectionAllowed,
      Promise<Fn<CurrentScreenInfo>> screenDataP, ITiming timing,
      IRxVal<bool> subscribedToValsaViaKids
    ) {
      using (timing.frameScope("moreGames"))
        moreGames = new TryMoreGamesLORVARELModule.Init(
          gameData.tryMoreGamesLORVARELModule, analytics,
          args.lorvarelXPromoConfig, eventStream, canvasCamera, controllerMouseCursor.cursorPosition,
          gameData.voiceOver.flatMap(sm => sm.finishedAllLevels), subscribedToValsaViaKids
        );
      using(timing.frameScope("screens"))
        screens = new ScreensBinding.Init(
          args.screens,
          additionalScreens.Concat(moreGames.screens),
          startScreen => new StartScreen.Init(
            startScreen, args.lorvarelXPromoConfig, gameData.logoUiPrefab, gameData.playIcon,
            analytics, eventStream, args.ggPromotion,
            miniGamesOpt.flatMap(miniGames => {
              // The start screen gets a button creator only when the button type asks for a small
              // or a large button. Small wins when both would match.
              var type = miniGames.cfg.miniGamesButtonType;
              return (
                type.showStartScreenSmallButton() ? miniGames.data.buttonPrefabSmall.some() :
                type.showStartScreenLargeButton() ? miniGames.data.buttonPrefabLarge.some() :
                F.none<UIClickForwarder>()
              ).map<StartScreen.Init.CreateMiniGameButton>(prefab => (small, large) => {
                // The parent is chosen with the same small-first rule. The created button is
                // placed under it and the parent is returned to the start screen.
                var prefabParent = type.showStartScreenSmallButton() ? small : large;
                createMiniGamesBtn(prefab, prefabParent, miniGames, a => a);
                return prefabParent;
              });
            }),
            args.unlockedFeatures
          ),
          settingsScreen => new SettingsScreen.Init(
            settingsScreen, iabOpt, args.analytics, eventStream
          ),
          parentalGate => new ParentalGateScreen.Init(
            parentalGate, analytics, dialogFactory, eventStream
          ),
          wModels,
          selectedWorld,
          analytics, args.gameConfig, args.gameConfigCommon, 
          args.adsPart.ads, s => runOnEveryScreen(s), eventStream, gameData.gamePrefabs.pausePrefab, 
          gameData.gamePrefabs.revivePopupPrefab,
          gameCoinsTpl.map(t => t._1),
          gameData.voiceOver.flatMap(sm => sm.watchAdToGetMoreCoins),
          mainCamera: args.mainCamera, uiCamera: canvasCamera,
          cursorPosition: controllerMouseCursor.cursorPosition,
          dataCollectionAllowed: dataCollectionAllowed, dialogFactory: dialogFactory,
          carUnlocksController: args.carUnlocksController,
          ggPromotion: args.ggPromotion,
          miniGames:
            from miniGames in miniGamesOpt
            from createFn in miniGames.cfg.miniGamesButtonType.showInWorldSelect().opt(() =>
              new CreateMiniGamesWorldFn(parent => createMiniGamesBtn(
                miniGames.data.buttonPrefabWorld, parent, miniGames,
                _ => _.clickForwarder
              ))
            )
            select createFn,
          iab: iabOpt
        );

      // Back presses are swallowed when the subscription binding handles them or
      // args.ignoreBackPresses returns true. The subscription is checked first.
      using (timing.frameScope("ScreenController"))
        sc = new ScreenController(analytics, eventStream, new ScreenController.IgnoreBackClicks(
          () => subscriptionOpt.exists(s => s.handleBack()) || args.ignoreBackPresses()
        ));
      // Init screen backgrounds
      var sBGCol = selectedWorld.map(wm => wm.binding.backgroundColors.value);
      // The black background is shown only when the active screen uses a background and the
      // selected world defines background colors.
      sc.active.zip(sBGCol, (screen, bgColors) =>
        screen.useBackground && bgColors.isSome
      ).subscribe(screens.blackBackground.gameObject, screens.blackBackground.gameObject.SetActive);
      sBGCol.subscribe(tracker, backgroundColorsOpt => {
        foreach (var backgroundColors in backgroundColorsOpt) {
          screens.blackBackground.color = backgroundColors.blackBackgroundColor;
          screens.whiteBackground.color = backgroundColors.whiteBackgroundColor;
        }
      });

      // The promise receives a function that is evaluated on each call. It reports the active
      // screen type and combines the marker "subs", present only while the subscription is visible
      // and expanded, with the screen's additional analytics data.
      screenDataP.complete(() => {
        var screen = sc.active.value;
        var subs =
        from subsInit in subscriptionOpt
        from _ in subsInit.isVisibleAndExpanded
        where _
        select "subs";
        return new CurrentScreenInfo(
          screen.screenType.str(),
          subs.join(screen.analyticsAdditionalData, (a, b) => $"{a}|{b}")
        );
      });

      sc.active.subscribe(tracker, screen =>
        LORVARELSettings.currentScreen = screen.ToString().some()
      );

      // The back button lives in the additional buttons panel. screenChanged toggles it from each
      // screen's backButtonEnabled.
      backButton = gameData.gamePrefabs.backButton.clone(parent: additionalButtonsPanel);

      backButton.gameObject.uiClick().subscribe(backButton.gameObject, _ => {
        analytics.report(new AE_UIButtonClick("Back"));
        sc.userClickedBack();
      });

      var startClick = screens.start.start.onClick;

      startClick.subscribe(screens.start.gameObject, _ => {
        analytics.report(new AE_UIButtonClick("Start"));
        // start race right away if race is first race ever
        if (gamePrefs.firstSession && gamePrefs.racesSinceInstallation == 0) {
          // A first-ever race skips car and level select, using the selected world's first car and
          // level 1.
          selectedCar = selectedWorld.value.carsSkinModels.a.First().some();
          selectedLevelNumber = new LevelNumber(1);
          loadSelectedLevel();
        }
        else
          sc.goToNextScreen(onStartClickChangeScreen);
      });

      // Subscribed through onComplete because the car select screen is created lazily.
      screens.carSelect.onComplete(screen=>
        screen.flatMap(_ => _.carClick).subscribe(tracker, car => {
          selectACar(car);
          // The selection sound plays once the car sprites finish loading. stopAndPlaySound cuts
          // off any earlier voice-over.
          var soundsFuture = car.prefab.loadCarSpritesAsync()._2;
          soundsFuture.onComplete(sprites =>
            stopAndPlaySound(sprites.carSelectSound)
          );
          sc.goToNextScreen(screens.levelSelect.get.value);
          analytics.report(new AE_CarSelected(car.prefab.uniqueIdentifier));
        })
      );

      screens.levelFinished.onComplete(screenRx => {
        screenRx.flatMap(a => a.selectNewCar).subscribe(tracker, selectACar);

        screenRx.flatMap(a => a.showInterstitial).subscribe(tracker, _ => {
          foreach (var ads in adsPart.ads.value)
            ads.showInterstitial(screenRx.value.analyticsScreenName());
        });

        screenRx.flatMap(a => a.showRateUs).subscribe(
          rateUs.gameObject, _ => rateUs.show()
        );
      });

      screens.worldSelect.onComplete(s => 
        s.worldClick.subscribe(tracker, w => {
          // World clicks are ignored unless world select is the active screen.
          if (sc.active.value != s) return;
          selectedWorld.value = w;
          // A timed unlock counts as unlocked here.
          var isUnlocked = w.isUnlocked || w.isUnlockedTimed;
          analytics.report(new AE_WorldSelected(selectedWorld.value.name, !isUnlocked));
          if (isUnlocked)
            sc.goToNextScreen(onWorldSelectClickChangeScreen);
          else {
            var unlockScreen = screens.worldUnlock.get;
            // A locked world opens the unlock screen only when that screen has active buttons.
            // Otherwise a no-connection dialog is shown instead.
            if (unlockScreen.hasActiveButtons)
              sc.goToNextScreen(unlockScreen);
            else
              dialogFactory.get.createShortInfo(
                "No connection to the Internet",
                "Close", ModalDialog.ButtonColor.ORANGE
              );
          }
        })
      );

      screens.levelSelect.onComplete(screenRx => {
        screenRx.flatMap(a => a.levelStart)
          .subscribe(tracker, level => {
            // Levels the world does not allow are ignored silently.
            if (!selectedWorld.value.canPlayLevel(level)) return;
            selectedLevelNumber = (LevelNumber) level;
            loadSelectedLevel();
          });
      });

      // At most one controller event is processed per frame; a second event in the same frame
      // returns early. For example, with two events in frame 120, only the first is handled.
      // Events are also dropped while the active screen blocks them.
      int lastScreenEventFrame = int.MinValue;
      var blockScreenEvents = sc.active.flatMap(s => s.blockScreenEvents);
      sc.eventStream.subscribe(tracker, e => {
        if (blockScreenEvents.value)
        {
          if (Log.d.isDebug())
            Log.d.debug($"Screen Controller event blocked: {e}");
          return;
        }
        if (lastScreenEventFrame == Time.frameCount) return;

        lastScreenEventFrame = Time.frameCount;

        if (Log.d.isDebug())
          Log.d.debug($"Screen Controller event: {e}");

        var handled = handleScreenEvent(e);

        if (!handled) Log.d.error($"Unhandled screen event: {e}");
      });
      // Starts as false so the first screenChanged call decides whether a banner is shown.
      isBannerShowing.value = false;

      // Init settings click.
      settingsButton = screens.start.settings;
      settingsButton.gameObject.uiClick().subscribe(settingsButton.gameObject, _ => 
        sc.goToNextScreen(screens.settings.get)
      );

      // No Ads button
      var forwarder = screens.settings.project(_ => _.noAds);
      // False when there is no billing object; otherwise true only when the flattened
      // billingSupported value is present.
      var isBillingSupportedRx = iabOpt.map(_ => _.billingSupported.toRxVal().map(__ => __.flatten().isSome)).getOrElse(RxVal.cached(false));
      forwarder.onComplete(btn => {
        // Hidden at first, then shown only while ads want the button, billing is supported and
        // nothing has ever been purchased.
        btn.gameObject.SetActive(false);

        args.adsPart.showNoAdsButton.zip(
          isBillingSupportedRx, args.somethingEverPurchased,
          (_showNoAdsButton, billingSupported, somethingEverPurchased) => 
            _showNoAdsButton && billingSupported && !somethingEverPurchased
        ).subscribe(btn.gameObject, btn.gameObject.SetActive);
      });

      screens.settings.onComplete(settingsScreen =>
        settingsScreen.close.onClick.subscribe(settingsScreen.gameObject, _ => {
          analytics.report(new AE_UIButtonClick("Close Settings"));
          sc.userClickedBack();
        })
      );

      // When either the screen or the world changes, the camera moves to the world's menu
      // position, but only on screens that use a background.
      sc.active.zip(
        selectedWorld, 
        (screen, world) => new {screen, world}
      ).subscribe(tracker, _ => {
        if (_.screen.useBackground) {
          args.mainCamera.transform.position = _.world.binding.menuCameraPosition;
        }
      });

      // The start-screen cross-promo shows only with no banner, no offerwall button, no offerwall
      // and a more-games URL present in the build info.
      isBannerShowing.zip(
        doShowOfferwallButton, adsPart.offerwallF.toRxVal(),
        (bannerShowing, showOfferwallButton, offerwallOpt) => 
          !bannerShowing && !showOfferwallButton && !offerwallOpt.isSome && GeneratedBuildInfo.moreGamesUrl.isSome
      ).subscribe(screens.start.gameObject, show =>
        screens.start.setTLPXPromoVisible(show)
      );

      // The cursor is shown in screens unless a play screen exists in the PLAYING pause state, and
      // never while loading is active.
      PlayScreen.rxInstance
        .map(levelInitOpt => levelInitOpt.map(levelInit => levelInit.pauseState))
        .optFlatMap(_ => _)
        .map(pauseStateOpt => pauseStateOpt.fold(false, ps => ps == PlayUI.PauseState.PLAYING))
        .zip(args.loading.isActive, (_isPlaying, _loadingActive) => !_isPlaying && !_loadingActive)
        .subscribe(tracker, show => cmcInScreens.value = show);

      // Subscribed last, after backButton and settingsButton are assigned, because screenChanged
      // uses both.
      sc.active.subscribe(tracker, screenChanged);
    }

    /// <summary>
    /// Clones the prefab under parent. extractClick picks the click forwarder from the clone, and
    /// clicking it forces the lazy mini games screen and navigates to it.
    /// </summary>
    Tpl<A, ISubscription> createMiniGamesBtn<A>(
      A prefab, Transform parent, MiniGamesInitData miniGames,
      Fn<A, UIClickForwarder> extractClick
    ) where A : MonoBehaviour {
      var clone = prefab.clone(parent: parent);
      var subscription =
        extractClick(clone).onClick
          .subscribe(clone.gameObject, _ => sc.goToNextScreen(miniGames.init.get));
      return F.t(clone, subscription);
    }

    void selectACar(CarsSkinModel car) {
      selectedCar = car.some();
    }

    /// <summary>
    /// Hook for screens built by the bindings. It does nothing by default.
    /// </summary>
    protected virtual void runOnEveryScreen(IScreen screen) { }

    protected virtual void screenChanged(IUsableScreen screen) {
      // Returning to Start resets the selected world to the first world.
      if (screen.screenType == ScreensEnum.Start) selectedWorld.value = wModels[0];

      var isScreenListedAsABannerScreen = screen.isScreenNameInList(adsPart.showBannerScreens);
      isStartScreen.value = screen is IStartScreen;
      var offerwallF = adsPart.offerwallF.value.filter(ow =>
        screen.showOfferwallOpts.exists(opts => opts.shouldShowOfferwall(ow))
      );
      // When the screen is not listed, the banner is hidden. When it is listed, the banner is
      // shown only if it is not already showing or alwaysRefreshBanner is set, and isBannerShowing
      // records whether showBanner returned a value.
      var showBanner = isScreenListedAsABannerScreen;
      foreach (var ads in adsPart.ads.value) {
        if (!showBanner) {
          ads.hideBanner();
          isBannerShowing.value = false;
        } else {
          if (!isBannerShowing.value || adsPart.alwaysRefreshBanner)
            isBannerShowing.value = ads.showBanner(screen.analyticsScreenName())
              .isSome;
        }
      }
      // Forward offerwall behaviour to the game.
      foreach (var _ in adsPart.offerwallF.value) {
        // The offerwall object is active only for the game-handled (left) variant, with no banner,
        // and when the screen's options accept the offerwall.
        adsPart.offerwall.gameObject.SetActive(_.fns.isLeft && !showBanner && offerwallF.isSome);
        if (!showBanner) {
          doShowOfferwallButton.value = offerwallF.isSome;
          // With no banner, the game-handled variant repositions its button, using the play-screen
          // position on Play. The SDK variant is only enabled or disabled.
          _.fns.voidFold(gameHandled => {
            // Not going to worry if this fires a bunch of times because
            // we will only move the button for allowed screens
            if (doShowOfferwallButton.value) {
              var screenHandlePosition = (screen.screenType == ScreensEnum.Play);
              adsPart.offerwall.setPosition(screenHandlePosition);
            }
          }, sdk => {
            sdk.setEnabled(doShowOfferwallButton.value);
          });
        }
      }

      if (screen.screenType != ScreensEnum.LevelFinished)
        rateUs.hide();

      // Without an ads instance noAds is false, so the no-ads button is still requested.
      var noAdsOpt = adsPart.ads.value
        .map(ads => ads.suicided);
      var noAds = noAdsOpt.getOrElse(false);
      adsPart.showNoAdsButton.value = !noAds;

      settingsButton.gameObject.SetActive(screen.screenType == ScreensEnum.Start);

      // Init background
      menuTerrain.gameObject.SetActive(screen.useBackground);
      // Screens with a background render only the menu layer. The others use the camera's original
      // mask.
      args.mainCamera.cullingMask = screen.useBackground ? menuCullingMask : defaultCullingMask;
      // Leaving Play returns to MENU so that the next loadLevel is accepted.
      if (screen.screenType != ScreensEnum.Play)
        loadState = LoadState.MENU;
      // Init GUI Element states
      backButton.gameObject.SetActive(screen.backButtonEnabled);
    }

    /// <summary>
    /// Records the result in the world, then prepares the level-finished screen. The first-session
    /// flag requires useFirstSessionExperience, firstSession and racesSinceInstallation of exactly
    /// 1.
    /// </summary>
    protected virtual void onLevelCompleted(LevelCompletedData data) {
      var advancedResult = selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      var isFirstSessionResult =
        useFirstSessionExperience && gamePrefs.firstSession && gamePrefs.racesSinceInstallation == 1;
      screens.levelFinished.get.value.prepareForShowing(
        selectedLevelNumber, data, advancedResult, isFirstSessionResult
      );
    }

    /// <summary>
    /// No coins by default. An override's model is passed to the screen bindings.
    /// </summary>
    protected virtual Option<Tpl<GameCoinsModel, GameCoinsView.Init>> gameCoinsTpl { get { return F.none<Tpl<GameCoinsModel, GameCoinsView.Init>>(); } }

    /// <summary>
    /// Checks the event types in order. Each match navigates and returns true, and an unmatched
    /// event returns false, which init logs as an error.
    /// </summary>
    protected virtual bool handleScreenEvent(ScreenEvent evt) {
      foreach (var changeScreen in F.opt(evt as ScreenEventChangeToScreen)) {
        sc.goToNextScreen(changeScreen.screen);
        return true;
      }
      if (evt is ScreenEventRestartClicked) {
        // Pops back to the RESTART-tagged screen and reloads the same level.
        sc.backToTags(restartBackToTags);
        loadSelectedLevel();
        return true;
      }
      if (evt is ScreenEventHomeClicked) {
        sc.backTo(screens.start);
        return true;
      }
      if (evt is ScreenEventCarSelectClicked) {
        sc.backTo(screens.carSelect.get.value);
        return true;
      }
      if (evt is ScreenEventNextLevelClicked) {
        // For example, with 10 levels, level 9 advances to 10 through nextLevel, and level 10
        // takes the end-of-world branch.
        if (selectedLevelNumber.value < selectedWorld.value.binding.numberOfLevels)
          nextLevel();
        else {
          // The player goes to world select when external links are hidden, or when completing a
          // world unlocks the next one and this world is not the last. Otherwise the current
          // screen is popped and the finished-all-levels screen is shown.
          bool isLastWorld = args.wModels.IndexOf(selectedWorld.value) == args.wModels.Length-1;
          // goto choose another world screen
          if (!args.unlockedFeatures.showExternalLinks ||
             (args.unlockedFeatures.unlockNextWorldAfterCompletingAllLevels && !isLastWorld)
             ) 
            sc.backTo(screens.worldSelect.get);
          else {
            sc.back();
            sc.goToNextScreen(moreGames.finishedAllLevels.get);
            return true;
          }
        }
        return true;
      }
      foreach (var moreGamesClicked in F.opt(evt as ScreenEventMoreGamesClicked)) {
        // When the more-games module is not ready, the build's more-games URL is opened instead
        // and reported. If there is no URL, an error is logged.
        if (moreGames.isReady) {
          sc.goToNextScreen(moreGames.moreGamesScreen.get.switchTo(
            moreGamesClicked.fromScreen, moreGamesClicked.gameToOpen
          ));
        }
        else {
          foreach (var moreGamesUrl in GeneratedBuildInfo.moreGamesUrl)
          {
            analytics.report(new AE_XPromo_ListingOpened(
              moreGamesClicked.fromScreen.analyticsScreenName(),
              AE_XPromo_ListingOpened.Kind.MoreGamesPage
            ));
            Application.OpenURL(moreGamesUrl); 
          }
          if (GeneratedBuildInfo.moreGamesUrl.isNone)
            Log.d.error("More games button clicked, but more games URL is None!");
        }
        return true;
      }

      if (evt is ScreenEventSettingsButtonClick) {
        sc.goToNextScreen(screens.settings.get); return true;
      }

      if (evt is ScreenEventAboutButtonClick)
      {
        sc.goToNextScreen(screens.about.get); 
        return true;
      }

      if (evt is ScreenEventContinueClicked)
      {
        // Resets to Start, then continues exactly as a Start click would.
        sc.backTo(screens.start);
        sc.goToNextScreen(onStartClickChangeScreen);
        return true;
      }

      foreach (var _ in F.opt(evt as ScreenEventBackClicked)) {
        // Goes back, skipping screens that carry any of the event's tags.
        sc.backSkippingTagged(_.skipIfContainsAnyOfTheseTags);
        return true;
      }

      return false;
    }

    /// <summary>
    /// The screen after Start: world select when useWorldSelectScreen is set, otherwise car select.
    /// </summary>
    protected virtual IUsableScreen onStartClickChangeScreen {
      get {
        IUsableScreen screen;
        if (!useWorldSelectScreen) {
          screen = screens.carSelect.get.value;
        }
        else {
          screen = screens.worldSelect.get;
        }

        return screen;
      }
    }

    /// <summary>
    /// Sound should have "Stop on level finish" disabled, because 
    /// we are stopping it ourselves.
    /// </summary>
    protected void stopAndPlaySound(Option<SoundInfo> sound, bool dontDestroyOnLoad = false) {
      // An empty option does nothing, so the previous sound keeps playing. dontDestroyOnLoad
      // chooses playback across all scenes instead of the active scene only.
      foreach (var s in sound) {
        voiceOver.stop();
        voiceOver = s.play(dontDestroyOnLoad ? SoundInfo.PlayIn.allScenes : SoundInfo.PlayIn.activeScene);
      }
    }

    protected virtual IUsableScreen onWorldSelectClickChangeScreen {
      get { return screens.carSelect.get.value; }
    }

    protected virtual Option<CarBinding> selectedCarBinding {
      get { return selectedCar.map(a => a.prefab); }
    }

    /// <summary>
    /// Advances to the next level number and loads it. handleScreenEvent checks the world's level
    /// count first.
    /// </summary>
    protected virtual void nextLevel() {
      selectedLevelNumber = selectedLevelNumber.next;
      loadSelectedLevel();
    }

    /// <summary>
    /// gamePrefs.newRace runs before loadLevel, whether or not loadLevel accepts the request. The
    /// start event is reported only on success.
    /// </summary>
    protected virtual bool loadSelectedLevel() {
      gamePrefs.newRace();
      var loadSuccess = loadLevel(selectedLevelNumber, selectedWorld.value, carPhysics, selectedCarBinding);
      if (loadSuccess)
      {
        analytics.report(new AE_LevelStarted(selectedLevelLabel));
      }
      return loadSuccess;
    }
    
    string selectedLevelLabel => selectedWorld.value.getLevelLabel(selectedLevelNumber);

    /// <returns>False if other level is already loading.</returns>
    bool loadLevel(LevelNumber level, WorldModel world, BaseCar car, Option<CarBinding> carBinding) {
      // A request made while LOADING or PLAYING is refused and logged.
      if (loadState != LoadState.MENU) {
        if (Log.d.isInfo()) Log.d.info("Load level called in wrong state: " + loadState);
        return false;
      }
      var sw = new Stopwatch();
      sw.Start();

      loadState = LoadState.LOADING;

      world.levelStarted(level);

      // Each world sets its own 2D gravity before its scenes load.
      Physics2D.gravity = new Vector2(0, world.binding.gravity);

      args.loading.startedLoading(true);

      var levelLabel = world.getLevelLabel(level);
      var levelLoadData = world.getLevelLoadData(level);

      // Removes itself so that it runs once for this load only.
      void onLevelStart(Level _) {
        Level.onLevelStart -= onLevelStart;

        // This local counts the load now finishing: the field is only incremented later, in
        // afterLevelLoad. With loadLORVARELConfigAt = 2, the first load sees 1 and skips, and the
        // second sees 2 and calls tryInit. Every later load calls tryInit again.
        var levelsLoaded = this.levelsLoaded + 1;


        if (levelsLoaded >= loadLORVARELConfigAt) {
          if (Log.d.isDebug())
            Log.d.debug($"Trying to init LORVAREL Config at level load {levelsLoaded}");
          lorvarelConfig.tryInit();
        }

        if (levelsLoaded >= loadLORVARELAdsAt) {
          if (Log.d.isDebug())
            Log.d.debug($"Trying to init LORVAREL Ads at level load {levelsLoaded}");
          adsPart.subsystem.tryInit();
        }
        // Set only when the level actually starts, so loads requested in between stay refused.
        loadState = LoadState.PLAYING;

        // Callback.
        var carSprites =
          carBinding
            .map(cb => F.t(cb, cb.loadCarSprites()));

        afterLevelLoad(
          levelLabel, world, car, carSprites, level, adsPart.bannerIsShowing, levelLoadData.rightValue
        );

        if (Log.d.isDebug())
          Log.d.debug($"Level {selectedLevelNumber.value} loaded in {sw.Elapsed}");
      }
      Level.onLevelStart += onLevelStart;
      args.loading.setProgress(0f);

      // Starts loading on the next frame. A plain scene name is loaded alone, with its own
      // progress. Block data loads its distinct scene paths additively for the first half of the
      // progress bar, then the world data scene for the second half.
      ASync.NextFrame(() =>
        levelLoadData.voidFold(name => {
          var fullScene = SceneManager.LoadSceneAsync(name);
          ASync.EveryFrame(() => {
            args.loading.setProgress(fullScene.progress);
            if (fullScene.isDone) args.loading.finishedLoading();
            return !fullScene.isDone;
          });
        }, data => {
          var scenes = data.levelData
            .Select(a => a.scenePath)
            .Distinct()
            .Select(path => F.t(path, SceneManager.LoadSceneAsync(scenePathToName(path), LoadSceneMode.Additive)))
            .ToImmutableList();
          ASync.EveryFrame(() => {
            // For example, four scenes at 0.5 each sum to 2, giving a partialProgress of 0.5 and a
            // bar at 0.25.
            var progress = scenes.Sum(a => a._2.progress);
            var partialProgress = progress / scenes.Count;
            args.loading.setProgress(partialProgress * .5f);
            if (partialProgress >= 1f) {
              var mainScene = SceneManager.LoadSceneAsync(scenePathToName(data.worldDataScenePath), LoadSceneMode.Additive);
              ASync.EveryFrame(() => {
                args.loading.setProgress(.5f + mainScene.progress * .5f);
                if (mainScene.isDone) args.loading.finishedLoading();
                return !mainScene.isDone;
              });
              // Returning false stops this polling once the world data scene starts loading. The
              // inner loop then reports the rest.
              return false;
            }
            else return true;
          });
        })
      );
      return true;
    }

    /// <summary>
    /// Keeps the last path segment without the extension; for example, "Levels/Forest.unity"
    /// becomes "Forest".
    /// </summary>
    static string scenePathToName(string path) =>
      path.Split('/').Last().ensureDoesNotEndWith(".unity");

    void afterLevelLoad(
      string label, WorldModel world, BaseCar car,
      Option<Tpl<CarBinding, CarSprites>> carSprites,
      LevelId levelId, IRxVal<bool> moveGUIUp, Option<WorldModel.BlockLevelData> levelLoadData
    ) {
      // Incremented here, after the threshold checks in onLevelStart have used levelsLoaded + 1.
      levelsLoaded++;

      var play = screens.play.get;
      play.gameObject.SetActive(true);
      var levelInit = new PlayScreen.Init.LevelInit(
        play, car, carSprites, world.binding,
        label, levelId, moveGUIUp, eventStream, levelLoadData
      );
      // When play finishes and the selected world is no longer unlocked or timed-unlocked, the
      // player is returned to world select with the unlock screen and a "Time over" dialog.
      // Otherwise the level-finished screen opens.
      levelInit.finished.onComplete(data => {
        onLevelCompleted(data);

        if (!selectedWorld.value.isUnlocked && !selectedWorld.value.isUnlockedTimed) {
          sc.backTo(screens.worldSelect.get);
          sc.goToNextScreen(screens.worldUnlock.get);
          dialogFactory.get.createShortInfo("Time over", "Close", ModalDialog.ButtonColor.ORANGE);
        } else {
          sc.goToNextScreen(screens.levelFinished.get.value);
        }
      });

      GC.Collect();

      // The play screen is pushed before the world's load callbacks run.
      sc.goToNextScreen(levelInit);

      foreach (var onLevelLoad in world.onLoadCallbacks) onLevelLoad.run();
    }

    BaseCar carPhysics => selectedWorld.value.binding.carPhysics;

    /// <summary>
    /// Stored as a byte; MENU is the only state from which loadLevel proceeds.
    /// </summary>
    enum LoadState : byte {
      MENU, LOADING, PLAYING
    }
    
     /// <summary>
     /// Bundles the mini games data, its lazily built screen and its config, so that button
     /// creation and navigation share the same screen instance.
     /// </summary>
     struct MiniGamesInitData {
       public readonly MiniGamesData data;
       public readonly LazyVal<MiniGamesScreen.Init> init;
       public readonly MiniGamesCfg cfg;

       public MiniGamesInitData(MiniGamesData data, LazyVal<MiniGamesScreen.Init> init, MiniGamesCfg cfg) {
         this.data = data;
         this.init = init;
         this.cfg = cfg;
       }
     }
     
     
     /// <summary>
     /// Requires init to have run. The subscription is inactive on the parental gate or while
     /// loading. Otherwise its display state follows the screen: top bar on MoreGames, minimal on
     /// Start, closed elsewhere. The binding is stored for back handling and screen info.
     /// </summary>
     public SubscriptionBinding.Init initSubscriptions(IRxVal<bool> subscriptionActive, IRxVal<bool> contactingServer) {
       var subscription = new SubscriptionBinding.Init(
         screens.subscriptionPrefab
           .clone(parent: additionalButtonsPanel),
         args.lorvarelXPromoConfig, subscriptionActive, contactingServer,
         args.gameConfigCommon.subscriptionData, analytics,
         args.gameConfigCommon.useAccelerometerToMoveSubscriptionKey
       );

       moreGames.moreGamesScreen.onComplete(screen => {
         // The more-games top bar is visible exactly while the subscription is active.
         subscriptionActive.subscribe(screen.topBar, screen.topBar.SetActive);
       });
       
       sc.active.zip(args.loading.isActive, F.t)
         .subscribe(subscription.tracker, t => {
           var (activeScreen, activeLoading) = t;
           var screenType = activeScreen.screenType;
           if (screenType == ScreensEnum.ParentalGate || activeLoading) {
             subscription.isActive.value = false; 
             return;
           }
           subscription.isActive.value = true;
           var state = screenType switch
           {
             ScreensEnum.MoreGames => SubscriptionBinding.DisplayState.TopBarVisible,
             ScreensEnum.Start => SubscriptionBinding.DisplayState.Minimal,
             _ => SubscriptionBinding.DisplayState.Closed
           };
           subscription.setDisplayState(state);
         });
       subscriptionOpt = subscription.some();
       return subscription;
     }
  }
}
