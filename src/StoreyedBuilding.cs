using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building of storeys that share the footprint of the first one. In the room it stands with
/// its (0, 0) on the building data's position; room tiles inside the footprint are answered by the
/// ground storey.
/// </summary>
[Serializable]
public class StoreyedBuilding : IBuilding
{
    [SerializeField]
    protected List<Storey> storeyTable;

    [NonSerialized]
    protected Point position = new Point();

    public StoreyedBuilding()
    {
    }

    public StoreyedBuilding(List<Storey> storey_table)
    {
        this.storeyTable = storey_table;
    }

    public List<Storey> StoreyTable { get { return storeyTable; } }

    /// <summary>
    /// The room tile of the building's (0, 0).
    /// </summary>
    public Point Position { get { return position; } }

    public virtual void Initialize(Room room, Room.BuildingData building_data)
    {
        this.position = new Point(building_data.position);
    }

    /// <summary>
    /// Generates, instantiates and initializes each storey, stacked from the ground up. The
    /// storeys take their tiles from the building tileset, not from the room's.
    /// </summary>
    public void Generate(Room room, Tileset tileset)
    {
        Vector3 world_position = new Vector3(position.x, 0.0f, position.y);

        for (int i = 0; i < storeyTable.Count; i++)
        {
            storeyTable[i].Generate(world_position, i, false);
            storeyTable[i].Instantiate();
            storeyTable[i].Initialize();
        }
    }

    /// <summary>
    /// Only the ground storey can be reached, so only it follows the player.
    /// </summary>
    public void Update(Player player)
    {
        storeyTable[0].Update(player);
    }

    public bool ContainsTile(int x, int y)
    {
        Storey storey = storeyTable[0];
        int local_x = x - position.x;
        int local_y = y - position.y;

        return 0 <= local_x && local_x < storey.Width && 0 <= local_y && local_y < storey.Height;
    }

    public TileType GetTileType(int x, int y)
    {
        return storeyTable[0].GetTileType(x - position.x, y - position.y);
    }

    public void SetTileType(int x, int y, TileType tile_type)
    {
        storeyTable[0].SetTileType(x - position.x, y - position.y, tile_type);
    }
}
