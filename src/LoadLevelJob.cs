using UnityEngine;
using UnityEngine.SceneManagement;
using Utility.Memory;

/// <summary>
/// Loads the level of a LevelInfo over several frames: the tileset scene when the info names one
/// (its TilesetLoader fills the info's tilesets), then the level (LevelInfo.LoadLevel), then the
/// tilesets, then the level's rooms (Level.Initialize). LevelManager takes the level once the job
/// is completed.
/// </summary>
public class LoadLevelJob : LoadJobBase
{
    private enum Step
    {
        LoadTilesetScene,
        LoadLevel,
        InitializeTilesets,
        InitializeLevel
    }

    private Step step;

    private AsyncOperation sceneOperation;

    public LoadLevelJob(LevelInfo level_info)
    {
        LevelInfo = level_info;
    }

    public LevelInfo LevelInfo { get; private set; }

    /// <summary>
    /// The loaded level; null until the level step has run.
    /// </summary>
    public Level Level { get; private set; }

    protected override void OnExecute()
    {
        if (!string.IsNullOrEmpty(LevelInfo.tilesetScene))
        {
            sceneOperation = SceneManager.LoadSceneAsync(LevelInfo.tilesetScene, LoadSceneMode.Additive);
            step = Step.LoadTilesetScene;
        }
        else
        {
            step = Step.LoadLevel;
        }
    }

    protected override void OnUpdate()
    {
        switch (step)
        {
            case Step.LoadTilesetScene:
                if (sceneOperation == null || sceneOperation.isDone)
                {
                    LevelInfo.PopulateTileset(Object.FindObjectOfType<TilesetLoader>());
                    step = Step.LoadLevel;
                }
                Progress = 0.1f;
                break;

            case Step.LoadLevel:
                Level = LevelInfo.LoadLevel();
                step = Step.InitializeTilesets;
                Progress = 0.5f;
                break;

            case Step.InitializeTilesets:
                InitializeTilesets();
                step = Step.InitializeLevel;
                Progress = 0.75f;
                break;

            case Step.InitializeLevel:
                InitializeLevel();
                Complete();
                break;
        }
    }

    /// <summary>
    /// Runs every step at once, without the tileset scene (which cannot load within a frame).
    /// </summary>
    public void ExecuteImmediate()
    {
        if (IsCompleted)
        {
            return;
        }

        if (Level == null)
        {
            Level = LevelInfo.LoadLevel();
        }

        InitializeTilesets();
        InitializeLevel();

        Complete();
    }

    private void InitializeTilesets()
    {
        InitializeTileset(LevelInfo.tileset);
        InitializeTileset(LevelInfo.introRoomTileset);
        InitializeTileset(LevelInfo.bossRoomTileset);
    }

    private void InitializeLevel()
    {
        bool generate_enemies = LevelManager.Instance.GameType == GameType.Adventure;

        Level.Initialize(LevelInfo.tileset, GetTileset(LevelInfo.introRoomTileset), GetTileset(LevelInfo.bossRoomTileset), generate_enemies);
    }

    private static void InitializeTileset(TilesetResource tileset)
    {
        if (tileset != null && !tileset.IsEmpty && tileset.Prefab != null)
        {
            tileset.Prefab.Initialize();
        }
    }

    /// <summary>
    /// A resource that names no tileset counts as none, so its rooms use the level's tileset.
    /// </summary>
    private static TilesetResource GetTileset(TilesetResource tileset)
    {
        return tileset == null || tileset.IsEmpty ? null : tileset;
    }
}
