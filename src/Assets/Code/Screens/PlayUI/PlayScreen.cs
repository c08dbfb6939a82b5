/*
 * Play screen with two static reactive slots: one holds the screen's Init once it is built, the
 * other the level currently being played. Init clones a pause button into the screen and publishes
 * itself. Each LevelInit takes the current Level's finished future, toggles pause on button clicks
 * while it is the active level, publishes itself, and clears the slot when its level finishes.
 * Level.current must be set before a LevelInit is created.
 */
namespace Assets.Code.Screens.PlayUI {
  public class PlayScreen : MonoBehaviour {
    public StandardPlayUI playUI;
    static readonly IRxRef<Option<Init>> initialized = RxRef.a(F.none<Init>());
    static readonly IRxRef<Option<Init.LevelInit>> _rxInstance = RxRef.a(F.none<Init.LevelInit>());
    public static IRxVal<Option<Init.LevelInit>> rxInstance => _rxInstance;

    /// <summary>Calls back once for the play screen when it is initialized, at once if it already is.</summary>
    public static void onPlayScreenInitialized(System.Action<Init> act) {
      // The flag means act runs for the first Init only; later values do not call it again.
      var called = false;
      initialized.subscribe(initOpt => {
        foreach (var init in initOpt) if (!called) {
          called = true;
          act(init);
        }
      });
    }

    public class Init {
      public readonly GameObject gameObject;
      public readonly Camera camera;
      public readonly PlayUI.Init playUIInit;
      readonly GameObject pauseButton;

      public Init(PlayScreen screen, Camera camera, GameObject pausePrefab) {
        gameObject = screen.gameObject;
        this.camera = camera;
        // Named "pause" so the button can be found and clicked by that name.
        pauseButton = pausePrefab.clone(parent: gameObject.transform);
        pauseButton.name = "pause";
        playUIInit = new StandardPlayUI.Init(screen.playUI);
        initialized.value = F.some(this);
      }

      public class LevelInit : Screen {
        readonly IRxRef<PlayUI.PauseState> _pauseState = RxRef.a(PlayUI.PauseState.PLAYING);
        public IRxVal<PlayUI.PauseState> pauseState => _pauseState;
        public readonly Future<LevelCompletedData> finished;

        public LevelInit(
          Init play, BaseCar car, Option<Tpl<CarBinding, CarSprites>> carSprites, WorldBinding world,
          string label, LevelId levelId, IRxVal<bool> moveGUIUp, Subject<ScreenEvent> eventStream,
          Option<WorldModel.BlockLevelData> levelLoadData
        ) : base(ScreensEnum.Play, play.gameObject) {
          useBackground = false;
          backButtonEnabled = false;
          finished = Level.current.finished.future;
          // Every LevelInit subscribes to the same button. The check lets only the published level
          // toggle between PLAYING and PAUSED.
          play.pauseButton.uiClick().subscribe(play.pauseButton, _ => {
            if (_rxInstance.value.exists(l => l == this))
              _pauseState.value = _pauseState.value == PlayUI.PauseState.PLAYING ? PlayUI.PauseState.PAUSED : PlayUI.PauseState.PLAYING;
          });
          _rxInstance.value = F.some(this);
          // When this level's finished future completes, the active-level slot goes back to none.
          finished.onComplete(_ => _rxInstance.value = F.none<LevelInit>());
        }
      }
    }
  }
}
