// The host's part: builds the main scene and registers the level scenes, as Unity loads them.
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.PlayUI;
using UnityEngine.Audio;

public static class Scene {
  public static GameMainController main;

  /// <summary>
  /// Creates a GameObject with the given component types and always adds a RectTransform. SetParent
  /// with false keeps the local transform values. A null parent leaves the object at the scene
  /// root.
  /// </summary>
  static GameObject go(string name, Transform parent, bool prefab = false, params System.Type[] types) {
    var o = new GameObject(name, prefab, types.Append(typeof(RectTransform)).ToArray());
    if (parent) o.transform.SetParent(parent, false);
    return o;
  }

  static T add<T>(string name, Transform parent) where T : Component => go(name, parent).AddComponent<T>();

  /// <summary>
  /// Builds a prefab root that carries T, then one child per path. In a path "a/b", "b" is created
  /// under the root's existing child "a", so a parent must appear in the list before its children.
  /// A path with more parts puts its last name under its first.
  /// </summary>
  static T prefab<T>(string name, params string[] children) where T : Component {
    var root = go(name, null, true, typeof(T));
    foreach (var path in children) {
      var names = path.Split('/');
      go(names.Last(), names.Length > 1 ? root.transform.Find(names[0]) : root.transform);
    }
    return root.GetComponent<T>();
  }
  /// <summary>
  /// Uses Transform as the component type, so no extra component is added, and returns the root
  /// object.
  /// </summary>
  static GameObject prefab(string name, params string[] children) => prefab<Transform>(name, children).gameObject;

  /// <summary>
  /// The car's identifier is the id itself, and its horn clip is named after it; for example "jeep"
  /// gets "jeep horn".
  /// </summary>
  static CarsSkinModel car(string id) {
    var binding = prefab<CarBinding>(id);
    binding.uniqueIdentifier = id;
    binding.sprites = new CarSprites { carSelectSound = F.some(new SoundInfo { clip = new AudioClip { name = id + " horn" } }) };
    return new CarsSkinModel { prefab = binding };
  }

  /// <summary>Sets a serialized field, as Unity does when it loads a scene.</summary>
  public static void serialize(object o, string field, object value) =>
    o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

  /// <summary>
  /// Registers a factory for the named scene. The Level root gets a "car" child with a Collider2D,
  /// which input("finish") sends as the trigger. It also gets a "music switch" button whose private
  /// fields are filled by serialize, so the field names must match exactly.
  /// </summary>
  static void level(string name) => Host.registerScene(name, () => {
    var level = go("level", null, false, typeof(Level));
    go("car", level.transform, false, typeof(Collider2D));
    var button = go("music switch", level.transform).AddComponent<WorldUIButton>();
    button.transform.position = new Vector3(0, -1.5f, 0);
    serialize(button, "prefab", prefab<UIDownUpForwarder>("music off"));
    serialize(button, "onDownCodeEvents", new CodeEvent[] { new JukeboxMusicChangeCodeEvent { on = false } });
  });

  /// <summary>
  /// Fills every field that GameMainController.Start and its screens part read, and does so before
  /// any frame runs.
  /// </summary>
  public static void build() {
    var mainCamera = add<Camera>("main camera", null);
    var backgroundRoot = go("background root", null);
    var background = add<SpriteRenderer>("background", backgroundRoot.transform);
    go("cloud-background", backgroundRoot.transform, false, typeof(GyroOffset));
    add<Jukebox>("jukebox", null).mixer = new JukeboxMixer { bg = new AudioMixerGroup { name = "bg" } };
    var canvas = go("canvas", null, false, typeof(ScreensBinding));
    ((RectTransform) canvas.transform).sizeDelta = new Vector2(1920, 1080);
    var screens = canvas.GetComponent<ScreensBinding>();
    // The child names are the click targets that input() finds with GameObject.Find.
    screens.start = prefab<StartScreen>("start screen", "start", "settings", "xPromo", "moreGames", "miniGamesSmall", "miniGamesLarge");
    // OfferwallOpts keeps its defaults, so both kinds of offerwall are allowed.
    screens.start.gameObject.AddComponent<OfferwallOpts>();
    screens.settings = prefab<SettingsScreen>("settings screen", "close", "noAds", "about");
    screens.parentalGate = prefab<ParentalGateScreen>("parental gate");
    screens.play = prefab<PlayScreen>("play screen");
    screens.play.playUI = add<StandardPlayUI>("play ui", screens.play.transform);
    ((RectTransform) screens.play.playUI.transform).sizeDelta = new Vector2(1920, 1080);
    screens.play.playUI.goZone = go("goZone", screens.play.playUI.transform);
    screens.about = prefab("about screen");
    screens.weaponUnlock = prefab("weapon unlock screen");
    screens.worldSelect = prefab("world select", "button");
    screens.worldUnlock = prefab("world unlock", "unlock");
    screens.carSelect = prefab("car select", "button");
    screens.levelSelect = prefab("level select", "button");
    screens.levelFinished = prefab("level finished", "button", "next", "restart", "home", "cars", "settings");
    screens.blackBackground = add<SpriteRenderer>("black background", canvas.transform);
    screens.whiteBackground = add<SpriteRenderer>("white background", canvas.transform);
    screens.subscriptionPrefab = prefab<com.beltelor.LORVARELGame.tlpiab.SubscriptionBinding>("subscription");

    var cars = ImmutableList.Create(car("jeep"), car("truck"));
    var desertBackground = prefab<BackgroundBinding>("desert background");
    // The desert background plays its gyro offset on the play screen and stops it elsewhere.
    desertBackground.onPlayScreen = new CodeEvent[] { new GyroOffsetCodeEvent { play = true } };
    desertBackground.outOfPlayScreen = new CodeEvent[] { new GyroOffsetCodeEvent { play = false } };
    // Forest has two level scenes and no block levels, so numberOfLevels is 2.
    var forest = new WorldModel("Forest", new WorldBinding {
      backgroundEither = RxVal.cached(new Either<Sprite, GameObject>(new Sprite { name = "forest" })),
      backgroundMusic = RxVal.cached(F.some(new AudioClip { name = "forest music" })),
      terrain = new Material { name = "grass" }, levelScenes = new[] { "forest1", "forest2" },
      menuCameraPosition = new Vector3(0, 1, -10)
    }, new NonEmpty<ImmutableList<CarsSkinModel>>(cars));
    var blocks = new[] { new WorldModel.LevelBlock { scenePath = "Assets/Scenes/rocks.unity" }, new WorldModel.LevelBlock { scenePath = "Assets/Scenes/dunes.unity" } };
    // Desert has three block levels that all share the same two blocks, so numberOfLevels is 3.
    // Its cars come in reverse order: truck, then jeep.
    var desert = new WorldModel("Desert", new WorldBinding {
      backgroundEither = RxVal.cached(new Either<Sprite, GameObject>(desertBackground.gameObject)),
      backgroundColors = RxVal.cached(F.some(new BackgroundColors())), terrain = new Material { name = "sand" },
      gravity = -5, blockLevels = Enumerable.Range(1, 3).Select(n => new WorldModel.BlockLevelData {
        levelData = blocks, worldDataScenePath = "Assets/Scenes/desert.unity"
      }).ToArray()
    }, new NonEmpty<ImmutableList<CarsSkinModel>>(cars.Reverse()));
    // Only these three names get a full Level; "rocks" and "dunes" are registered as bare objects.
    foreach (var name in new[] { "forest1", "forest2", "desert" }) level(name);
    foreach (var name in new[] { "rocks", "dunes" }) Host.registerScene(name, () => go(name, null));
    var war = new WarModel(ImmutableArray.Create(forest, desert));

    var moreGames = prefab<TryMoreGamesLORVARELModule>("more games", "moreGames", "moreGames/topBar", "finishedAllLevels", "finishedAllLevels/continue");
    // Both children of the more-games module start inactive.
    foreach (var t in new[] { "moreGames", "finishedAllLevels" }) moreGames.transform.Find(t).gameObject.SetActive(false);

    main = add<GameMainController>("main", null);
    main.gameData = new DataForGameType {
      war = war, selectedWorld = RxRef.a(forest), backgroundAudio = new AudioClip { name = "menu music" },
      tryMoreGamesLORVARELModule = moreGames, gamePrefabs = new GamePrefabs {
        backButton = (RectTransform) prefab("back").transform, pausePrefab = prefab("pause"), revivePopupPrefab = prefab("revive")
      }
    };
    main.background = background;
    main.menuTerrain = add<Ferr2DT_PathTerrain>("terrain", null);
    main.backgroundAudio = add<AudioSource>("music", null);
    main.screens = screens;
    main.loading = add<LoadingScreen>("loading", canvas.transform);
    main.mainCamera = mainCamera;
    main.uiCamera = add<Camera>("ui camera", null);
    main.additionalButtonsPanel = (RectTransform) go("buttons", canvas.transform).transform;
    main.rateUs = add<RateUs>("rate us", canvas.transform);
    main.offerwall = add<OfferwallButton>("offerwall", canvas.transform);
    // The buggy is the only car with mini-game support, and it is added to allCars but to no
    // world's car list.
    var buggy = car("buggy");
    buggy.prefab.supportsMiniGames = true;
    main.allCars = new AllCars { models = cars.Add(buggy).ToImmutableArray() };
    // StartScreenSmall makes showStartScreenSmallButton true and the other two placement checks
    // false.
    main.gameConfig.miniGames = F.some(new MiniGamesCfg { miniGamesButtonType = MiniGamesButtonType.StartScreenSmall });
    // The same button prefab serves as both the small and the large mini-games button.
    var miniGamesButton = prefab<UIClickForwarder>("mini games");
    main.gameData.miniGamesData = F.some(new MiniGamesData {
      screenPrefab = prefab<MiniGamesScreen>("mini games screen"), buttonPrefabSmall = miniGamesButton, buttonPrefabLarge = miniGamesButton
    });
  }

  /// <summary>
  /// Runs a few frames so a load can start, waits while the loading screen is active, then runs a
  /// few more frames for the work that follows.
  /// </summary>
  public static void settle() {
    Host.frames(3);
    while (main.loading.isActive.value) Host.frames();
    Host.frames(3);
  }

  /// <summary>The host's words: "finish" (the car reaches the finish), "press y" (the controller's Y), or an object to click.</summary>
  public static bool input(string line) {
    if (line == "press y") {
      InputController.playerActions.y.press();
      return true;
    }
    // Sends the trigger with the level's first Collider2D, which is the "car" child, and that
    // completes Level.finished. The result is false when no level object is alive.
    if (line == "finish") {
      var level = Level.current;
      if (level) level.gameObject.SendMessage("OnTriggerEnter2D", level.gameObject.GetComponentsInChildren<Collider2D>()[0]);
      return level;
    }
    // GameObject.Find returns a match by name, or nothing, in which case false is returned.
    var target = GameObject.Find(line);
    if (!target) return false;
    Host.click(target);
    return true;
  }
}
