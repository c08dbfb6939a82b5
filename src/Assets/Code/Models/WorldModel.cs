/*
 * World and level model. A world pairs a name and a binding with its cars and tracks progress as a
 * count of completed levels. Levels are numbered from 1, and a level is playable up to one past
 * that count. When the binding has block levels, they take priority over plain scene names for
 * loading. WarModel unlocks worlds in sequence, each once the world before it has completed every
 * level.
 */
using System;
using UnityEngine.Audio;

namespace Assets.Code.Models {
  public class WorldModel {
    public class BlockLevelData {
      public LevelBlock[] levelData;
      public string worldDataScenePath;
    }

    public class LevelBlock {
      public string scenePath;
    }

    public readonly string name;
    public readonly WorldBinding binding;
    public readonly NonEmpty<ImmutableList<CarsSkinModel>> carsSkinModels;
    public readonly List<LevelLoadCallback> onLoadCallbacks = new List<LevelLoadCallback>();
    public bool isUnlocked;
    public DateTime unlockedUntil;
    public int completedLevels;

    public WorldModel(string name, WorldBinding binding, NonEmpty<ImmutableList<CarsSkinModel>> carsSkinModels) {
      this.name = name;
      this.binding = binding;
      this.carsSkinModels = carsSkinModels;
    }

    public bool isUnlockedTimed => DateTime.Now < unlockedUntil;
    /// <summary>
    /// Example: with 2 completed levels, levels 1 to 3 are playable and 4 is not. The cast throws
    /// for a LevelId that is not a LevelNumber.
    /// </summary>
    public bool canPlayLevel(LevelId level) => ((LevelNumber) level).value <= completedLevels + 1;
    public void levelStarted(LevelId level) => Log.info($"{name}: level {getLevelLabel(level)} started");
    public string getLevelLabel(LevelId level) => $"{name} {((LevelNumber) level).value}";

    /// <summary>
    /// Level n reads index n−1. Forest level 2 gives scene "forest2", and desert level 3 gives its
    /// third block entry. A number past the array's length throws.
    /// </summary>
    public Either<string, BlockLevelData> getLevelLoadData(LevelId level) {
      var index = ((LevelNumber) level).value - 1;
      return binding.blockLevels == null
        ? new Either<string, BlockLevelData>(binding.levelScenes[index])
        : new Either<string, BlockLevelData>(binding.blockLevels[index]);
    }

    /// <summary>
    /// Progress only moves forward. Completing level 2 when the count is 3 returns false and keeps
    /// 3; completing level 5 when the count is 2 sets it to 5 and returns true.
    /// </summary>
    public bool levelCompleted(LevelNumber level, LevelCompletedData data) {
      if (level.value <= completedLevels) return false;
      completedLevels = level.value;
      return true;
    }
  }

  public class WorldBinding {
    public IRxVal<Either<Sprite, GameObject>> backgroundEither;
    public IRxVal<Option<AudioClip>> backgroundMusic = RxVal.cached(F.none<AudioClip>());
    public IRxVal<Option<BackgroundColors>> backgroundColors = RxVal.cached(F.none<BackgroundColors>());
    public Color backgroundImageColorInMenu = Color.white;
    public Material terrain;
    public AudioMixerGroup backgroundAudioGroup;
    public float gravity = -9.81f;
    public Vector3 menuCameraPosition;
    public BaseCar carPhysics;
    public string[] levelScenes;
    public WorldModel.BlockLevelData[] blockLevels;

    /// <summary>
    /// Block levels take priority when set; otherwise the scene list's length is used. If both are
    /// null, this throws.
    /// </summary>
    public int numberOfLevels => blockLevels?.Length ?? levelScenes.Length;
  }

  public class BackgroundColors {
    public Color blackBackgroundColor, whiteBackgroundColor;
  }

  public class LevelLoadCallback {
    public CodeEvent[] events = CodeEvent.empty;
    public void run() => events.invoke();
  }

  public class WarModel {
    public readonly ImmutableArray<WorldModel> worlds;

    public WarModel(ImmutableArray<WorldModel> worlds) { this.worlds = worlds; }

    /// <summary>
    /// Only ever sets isUnlocked, never clears it. World 0 is always unlocked; world i unlocks when
    /// world i−1 has completed all its levels, for example forest at 2 of 2 unlocks desert.
    /// </summary>
    public void UnlockWorlds() {
      for (var i = 0; i < worlds.Length; i++)
        if (i == 0 || worlds[i - 1].completedLevels >= worlds[i - 1].binding.numberOfLevels) worlds[i].isUnlocked = true;
    }
  }

  public record LevelId;

  public record LevelNumber(int value) : LevelId {
    public LevelNumber next => new LevelNumber(value + 1);
  }

  public record LevelCompletedData;

  /// <summary>
  /// firstSession starts as true, and each newRace adds one to the race count.
  /// </summary>
  public class GamePrefs {
    public bool firstSession = true;
    public int racesSinceInstallation;
    public void newRace() => racesSinceInstallation++;
  }
}
