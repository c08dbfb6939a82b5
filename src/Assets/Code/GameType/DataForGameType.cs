/*
 * Game data given to the main controller: the worlds (war), the selected-world reference, menu
 * music and its volume, optional mini-games and voice-over data, the more-games module and shared
 * prefabs. Weapons default to an empty list and volume to 1.
 */
namespace Assets.Code.GameType {
  public class DataForGameType {
    public WarModel war;
    public ImmutableArray<string> weapons = ImmutableArray<string>.Empty;
    public IRxRef<WorldModel> selectedWorld;
    public AudioClip backgroundAudio;
    public float backgroundAudioVolume = 1;
    public Option<MiniGamesData> miniGamesData;
    public TryMoreGamesLORVARELModule tryMoreGamesLORVARELModule;
    public Option<VoiceOver> voiceOver;
    public GameObject logoUiPrefab;
    public Sprite playIcon;
    public GamePrefabs gamePrefabs;
  }

  public class VoiceOver {
    public Option<SoundInfo> finishedAllLevels, watchAdToGetMoreCoins;
  }

  public class GamePrefabs {
    public RectTransform backButton;
    public GameObject pausePrefab, revivePopupPrefab;
  }
}
