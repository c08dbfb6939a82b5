/*
 * Drives the game from its first frame on the engine classes in stubs. Play.start destroys every
 * root, clears behaviours and coroutines, and resets the ad network's offerwall flag. It then
 * builds the scene, runs the setup on main, settles and clicks the given names. Each click asserts
 * that Scene.input took the name, naming the current screen if not, and settles before the next.
 * Tests that need to see a step half done call Scene.input and Host.frames themselves.
 */
using static Play;

/// <summary>The game from its start, as a player runs it.</summary>
public static class Play {
  public static GameMainController main => Scene.main;
  public static string screen => LORVARELSettings.currentScreen.getOrElse("");

  public static void start(System.Action<GameMainController> setup = null, params string[] clicks) {
    Host.unloadAll();
    // A static flag that a test's setup may set, so it is reset for each test.
    AdNetwork.sdkOfferwall = false;
    Scene.build();
    // Setup runs after build and before the first settle, so its changes to main are in place when
    // the game first settles.
    setup?.Invoke(main);
    Scene.settle();
    click(clicks);
  }

  public static void click(params string[] names) {
    foreach (var name in names) {
      Assert.True(Scene.input(name), name + " on " + screen);
      Scene.settle();
    }
  }
}

public class GameTests {
  static WorldModel forest => main.gameData.war.worlds[0];
  static WorldModel desert => main.gameData.war.worlds[1];

  [Fact]
  public void startShowsTheStartScreenInTheFirstWorldsLook() {
    start();
    Assert.Equal("Start", screen);
    Assert.True(forest.isUnlocked);
    Assert.False(desert.isUnlocked);
    Assert.Equal("forest", main.background.sprite.name);
    Assert.Equal("grass", main.menuTerrain.TerrainMaterial.name);
    Assert.True(main.backgroundAudio.isPlaying);
    Assert.Equal("forest music", main.backgroundAudio.clip.name);
    Assert.Same(Jukebox.instance.mixer.bg, main.backgroundAudio.outputAudioMixerGroup);
    // A layer mask is 1 shifted by the layer's index (index 5 gives 32), so the menu camera sees
    // that layer alone; during play the mask is -1, every layer.
    Assert.Equal(SRLayers.Menu.mask, main.mainCamera.cullingMask);
    Assert.Equal(1f, main.mainCamera.transform.position.y);
    Assert.Equal("Start", main.screenInfo.future.value.getOrElse(null)().name);
    Assert.Same(forest.binding, WeaponUnlockController.instance.war.worlds[0].binding);
  }

  [Fact]
  public void firstRaceLoadsTheFirstLevelAtOnceAndItsFinishShowsTheResults() {
    start(null, "start");
    Assert.Equal("Play", screen);
    Assert.Equal(-1, main.mainCamera.cullingMask);
    Assert.False(GameObject.Find("back"));
    click("finish");
    Assert.Equal("LevelFinished", screen);
    Assert.Equal(1, forest.completedLevels);
    click("next", "finish", "home", "start");
    Assert.Equal("WorldSelect", screen);
  }

  [Fact]
  public void worldSelectLeadsByTheWorldsLockAdsStartAtTheirNthLoadAndGyroFollowsPlay() {
    start(m => m.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad = 2, "start", "finish", "home", "start", "Desert");
    Assert.Equal("WorldSelect", screen);
    forest.binding.backgroundImageColorInMenu = default;
    click("No connection to the Internet", "Close", "Forest", "jeep", "Forest 2", "finish", "home", "start", "Desert");
    Assert.Equal("WorldUnlock", screen);
    click("unlock", "Desert", "truck");
    Assert.Equal("LevelSelect", screen);
    Assert.True(GameObject.Find("sound truck horn").GetComponent<AudioSource>().isPlaying);
    // Desert 2 is not open yet, so the click leaves LevelSelect up.
    click("Desert 2");
    Assert.Equal("LevelSelect", screen);
    click("Desert 1");
    Assert.Equal(default(Color), main.background.color);
    Assert.Equal(-5, Physics2D.gravity.y);
    Assert.False(GyroOffset.instance.enabled);
    Assert.Equal(1, GameObject.Find("cloud-background").transform.localScale.x);
    // Clearing unlockedUntil during the level ends the desert's unlock; finishing then leads to
    // WorldUnlock with Time over shown.
    desert.unlockedUntil = default;
    click("finish");
    Assert.Equal("WorldUnlock", screen);
    Assert.True(GameObject.Find("Time over"));
    Assert.True(GyroOffset.instance.enabled);
    Assert.Equal(1.3f, GameObject.Find("cloud-background").transform.localScale.x);
  }

  [Fact]
  public void jukeboxEventsStopAndPlayTheMusic() {
    start();
    // Each event acts at once: no frames run between an invoke and its assertion.
    new JukeboxMusicChangeCodeEvent { on = false }.invoke();
    Assert.False(main.backgroundAudio.isPlaying);
    new JukeboxMusicChangeCodeEvent { on = true }.invoke();
    Assert.True(main.backgroundAudio.isPlaying);
  }

  [Fact]
  public void aLevelLoadsOnceAtATimeAndTheBarFollowsItsScenes() {
    start(m => m.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad = 2);
    desert.isUnlocked = true;
    click("start", "finish", "home", "start", "Desert", "jeep");
    var starts = 0;
    System.Action<Level> started = _ => starts++;
    Level.onLevelStart += started;
    // The same level is asked for twice before any frame runs; a single onLevelStart shows the
    // second request is ignored.
    Scene.input("Desert 1");
    Scene.input("Desert 1");
    // Three frames stop the load partway, with progress between .1 and .5; settle then brings it
    // to 1.
    Host.frames(3);
    Assert.True(main.loading.isActive.value);
    Assert.InRange(main.loading.progress, .1f, .5f);
    Scene.settle();
    // onLevelStart is static, so the handler comes off before other tests run.
    Level.onLevelStart -= started;
    Assert.Equal(1, starts);
    Assert.Equal(1f, main.loading.progress);
  }

  [Fact]
  public void nextLevelGoesOnThenToWorldSelectThenToTheFinishedAllLevelsScreen() {
    start(m => m.unlockedFeatures.showExternalLinks = true);
    desert.isUnlocked = true;
    desert.completedLevels = 2;
    click("start", "finish", "next", "finish", "next");
    Assert.Equal("WorldSelect", screen);
    click("Desert", "jeep", "Desert 3", "finish", "next");
    Assert.Equal("FinishedAllLevels", screen);
    click("continue");
    Assert.Equal("WorldSelect", screen);
  }

  [Fact]
  public void oneScreenEventAFrameAndTheBackAndSettingsButtons() {
    start(null, "settings");
    Assert.Equal("Settings", screen);
    Assert.False(GameObject.Find("settings"));
    click("about", "back", "close");
    Assert.Equal("Start", screen);
    Assert.False(GameObject.Find("back"));
    click("start", "finish");
    // home and restart come in the same frame; with one screen event taken a frame, the screen
    // ends on Start.
    Scene.input("home");
    Scene.input("restart");
    Scene.settle();
    Assert.Equal("Start", screen);
    click("start");
    Assert.Equal("WorldSelect", screen);
    click("back");
    Assert.Equal("Start", screen);
  }
}
