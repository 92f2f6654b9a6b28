using UnityEngine;

/// <summary>
/// Lives in a tileset scene and hands its tilesets to the level being loaded
/// (LevelInfo.PopulateTileset).
/// </summary>
public class TilesetLoader : MonoBehaviour
{
    public Tileset tileset;
    public SetPieceTileset introTileset;
    public SetPieceTileset bossTileset;
}
