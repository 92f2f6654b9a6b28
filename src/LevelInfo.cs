/*
 * Describes one playable level as inspector data: how to build its Level (LevelType and path), the
 * seed, the tileset resources and chapter display data. LoadLevel builds a Level on demand, and
 * PopulateTileset fills the tileset resources from a TilesetLoader.
 */
using System.IO;
using UnityEngine;
using Utility.Memory;

/// <summary>
/// Combines a Level Technique with Scene Resources and a custom seed <see cref="LevelTechnique"/>
/// </summary>
[System.Serializable]
public class LevelInfo
{
    public enum LevelType
    {
        Procedural = 0,
        HandMade,
        Room
    }

    public Level Level { get; private set; }
    public LevelType type;
    public string path;

    public string Path
    {
        get
        {
            // Splits on the alternate directory separator and rejoins the pieces through
            // FileHelper.ConcatenatePath, so the returned path takes that helper's form.
            var sections = path.Split(System.IO.Path.AltDirectorySeparatorChar);
            if(0 < sections.Length)
                return FileHelper.ConcatenatePath(sections);

            return path;
        }
    }

    public int seed;
    public string tilesetScene;


    [StreamingResource(typeof(Tileset))]
    public TilesetResource tileset;

    [StreamingResource(typeof(SetPieceTileset))]
    public TilesetResource introRoomTileset;

    [StreamingResource(typeof(SetPieceTileset))]
    public TilesetResource bossRoomTileset;

    [StreamingResource(typeof(Sprite))]
    public SpriteResource intermissionBackground;

    public string chapterTitle;
    public int chapterNumber;
    public int chapterSection;
    public Sprite previewImage;

    [Header("Development")]
    public int levelIndex;
    public bool isEarlyAccessEnd;

    /// <summary>
    /// By creating an instance from the LevelTechnique using the custom seed,
    /// the technique will define the Level property.
    /// </summary>
    public Level LoadLevel()
    {
        // A Room entry is wrapped as a one-room Level with a (0, 0) item range and no item table.
        // Every other type is loaded as a LevelTechnique from the raw path field and built with
        // seed.
        switch(type)
        {
            case LevelType.Room:
                var room_table = new System.Collections.Generic.List<Room>();
                    room_table.Add(RoomTechnique.Load(path).InstantiateRoom());
                return new Level(room_table, new Point(0, 0), null);
        }

        return LevelTechnique.Load(path).InstantiateLevel(seed);
    }

    TilesetLoader tilesetLoader;

    public void PopulateTileset(TilesetLoader tileset_loader)
    {
        // Without a loader the tileset resources keep whatever they held. Each resource is also
        // filled only when its field is set.
        if(tileset_loader == null)
        {
            Debug.Log("No Tilesets Loaded");
            return;
        }

        tilesetLoader = tileset_loader;

        if(tileset != null)
        {
            tileset.SetResource(tilesetLoader.tileset);
        }

        if(introRoomTileset != null)
        {
            introRoomTileset.SetResource(tilesetLoader.introTileset);
        }

        if(bossRoomTileset != null)
        {
            bossRoomTileset.SetResource(tilesetLoader.bossTileset);
        }
    }
}
