/*
 * Holds editor-wide shared state in a lazily created plain singleton: the EditorCamera, the chosen
 * environment tileset with its default Tileset, and a change event. SetTileset unloads the
 * previous environment's three resources, destroying the set piece of any loaded SetPieceTileset
 * prefab. It then stores the new set, initializes each non-empty resource's prefab and raises
 * OnTilesetChanged. GetTileType converts editor tile kinds to game tile kinds by enum name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using Utility.Memory;

public class RuntimeEditorManager {
    private static RuntimeEditorManager  instance;

    /// <summary>
    /// Creates an instance of RuntimeEditorManager.
    /// </summary>
    private RuntimeEditorManager() {
        // Created here, so listeners can subscribe before any tileset is chosen.
        OnTilesetChanged = new UnityEvent();
    }

    public static RuntimeEditorManager Instance {
        get {
            if(instance == null) {
                instance                             = new RuntimeEditorManager();
            }
            return instance;
        }
    }

    public EditorCamera            Camera                {get; set;}
    public RuntimeEditor.EnvironmentTileset   EnvironmentTileset    {get; private set;}
    public Tileset                 Tileset               {get; private set;}
    public UnityEvent              OnTilesetChanged      {get; private set;}

    public void SetTileset(RuntimeEditor.EnvironmentTileset environment_tileset) {
        // A set without a default tileset is ignored and the current one stays.
        if(environment_tileset.defaultTileset == null) {
            return;
        }
        // On the first call the stored struct's fields are null, so these unload calls return at
        // once.
        UnloadTileset(EnvironmentTileset.defaultTileset);
        UnloadTileset(EnvironmentTileset.introTileset);
        UnloadTileset(EnvironmentTileset.bossRoomTileset);
        EnvironmentTileset                       = environment_tileset;
        InitializeTileset(EnvironmentTileset.defaultTileset);
        InitializeTileset(EnvironmentTileset.introTileset);
        InitializeTileset(EnvironmentTileset.bossRoomTileset);
        if(OnTilesetChanged != null) {
            OnTilesetChanged.Invoke();
        }
    }

    private void UnloadTileset(TilesetResource tileset) {
        if(tileset == null || tileset.IsEmpty) {
            return;
        }

        // The set piece is destroyed only when the prefab is loaded, before the resource is
        // unloaded.
        if(tileset.IsLoaded) {
            SetPieceTileset start_room       = tileset.Prefab as SetPieceTileset;
            if(start_room != null) {
                start_room.DestroySetPiece();
            }
        }
                                                 tileset.Unload(true);
    }

    private void InitializeTileset(TilesetResource tileset) {
        if(tileset == null || tileset.IsEmpty) {
            return;
        }
        tileset.Prefab.Initialize();
    }

    public TileType GetTileType(EditorTileType editor_tile_type) {
        // Matches by name: each EditorTileType member needs a TileType member of the same name, or
        // Enum.Parse throws ArgumentException.
        return (TileType)Enum.Parse(typeof(TileType), editor_tile_type.ToString());
    }
}
