/*
 * Binds a tile behaviour to one cell of a TileGrid. Initialize validates the cell, caches its flat
 * index and positions the object through the base class, while Start falls back to the room's main
 * grid when Initialize was never called. The protected helpers read, set or override the cell's
 * type through the grid.
 */
using System;
using UnityEngine;

public class TileGridBehaviour : TileBehaviour
{
	/// <summary>
	/// Gets the tile grid.
	/// </summary>
	/// <value>The tile grid.</value>
	public TileGrid TileGrid { get; private set; }

	/// <summary>
	/// Gets the index within the tile grid.
	/// </summary>
	/// <value>The index.</value>
	public int Index { get; private set; }

	protected override void Start ()
	{
		base.Start ();

		if (TileGrid == null) {
			if (Room != null) {
				TileGrid = Room.MainGrid;
			} else {
				throw new Exception ("TileGridBehaviour " + name + " was not initialized");
			}
		}
	}

    public virtual void Initialize (TileGrid tile_grid, Point tile)
	{
		int index;
		if (tile_grid.IsValidIndex (tile.x, tile.y, out index)) {
			TileGrid = tile_grid;
			Index = index;

			// The room comes from the current room, not from the grid.
			base.Initialize (LevelManager.Instance.CurrentRoom, tile);
		} else {
			throw new Exception ("TileGridBehaviour " + name + " was initialized with an invalid index (" + tile.ToString () + ")");
		}
	}

	public override TileType GetTileType ()
	{
		return TileGrid.GetTileType (Tile.x, Tile.y);
	}

	public virtual bool ChangeTileType (TileType other_tile_type, bool dispose = true)
	{
		TileType tile_type = GetTileType ();

		// A change to the same type returns false and does nothing; a different type disposes this
		// object unless dispose is false.
		if (tile_type != other_tile_type) {
			if (dispose) {
				Dispose ();
			}
			return true;
		}
		return false;
	}

	public virtual bool ChangeTileSpawner(TileSpawner spawner)
    {
        return true;
    }

	protected bool SetTileType (TileType tile_type)
	{
		return TileGrid.SetTileType (Tile.x, Tile.y, tile_type);
	}

	protected void OverrideTileType (TileType tile_type)
	{
		TileGrid.OverrideTileType (Tile.x, Tile.y, tile_type);
	}

	protected void RemoveOverrideTileType ()
	{
		TileGrid.RemoveOverrideTileType (Tile.x, Tile.y);
	}

	protected void SetTileTypeUnsafe (TileType tile_type)
	{
		int index;
		// Writes the grid table directly, bypassing SetTileType; an out-of-range cell is silently
		// ignored.
		if (TileGrid.IsValidIndex (Tile.x, Tile.y, out index)) {

			TileGrid.TileTable [index] = tile_type;
		}
	}
}
