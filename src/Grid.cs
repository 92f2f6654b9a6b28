using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The editor's picking grid: one cell per tile of the shown room, at the tile's position, with a
/// collider the mouse can hit unless NoCollider is set. Updating it also draws the room.
/// </summary>
public class Grid : MonoBehaviour
{
    public bool NoCollider { get; set; }

    public Room Room { get; private set; }

    private List<GameObject> cellTable = new List<GameObject>();

    /// <summary>
    /// Shows room: with regenerate its tiles are placed anew, then one cell per tile is made.
    /// </summary>
    public void UpdateGrid(Room room, bool regenerate)
    {
        DestroyGrid();

        Room = room;

        if (room == null)
        {
            return;
        }

        if (regenerate)
        {
            room.ClearGeneration(true);
            room.Generate();
        }

        for (int y = 0; y < room.Height; y++)
        {
            for (int x = 0; x < room.Width; x++)
            {
                GameObject cell = new GameObject("Cell " + x + "," + y);
                cell.transform.SetParent(transform, false);
                cell.transform.localPosition = new Vector3(x, 0.0f, y);

                if (!NoCollider)
                {
                    cell.AddComponent<BoxCollider>();
                }

                cellTable.Add(cell);
            }
        }
    }

    /// <summary>
    /// Shows a room made by the generator, initialized with the editor's default tileset.
    /// </summary>
    public void UpdateGrid(bool regenerate, RoomGenerator room_generator)
    {
        if (Room != null)
        {
            Room.ClearGeneration(true);
        }

        Room room = room_generator.InstantiateRoom();
        RuntimeEditor.EnvironmentTileset environment_tileset = RuntimeEditorManager.Instance.EnvironmentTileset;

        if (environment_tileset.defaultTileset != null)
        {
            room.Initialize(environment_tileset.defaultTileset);
        }

        UpdateGrid(room, regenerate);
    }

    public void DestroyGrid()
    {
        DestroyGrid(false);
    }

    /// <summary>
    /// Removes every cell; with immediate they are gone before this returns.
    /// </summary>
    public void DestroyGrid(bool immediate)
    {
        foreach (GameObject cell in cellTable)
        {
            if (cell == null)
            {
                continue;
            }

            if (immediate)
            {
                DestroyImmediate(cell);
            }
            else
            {
                Destroy(cell);
            }
        }

        cellTable.Clear();
    }
}
