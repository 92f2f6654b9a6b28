using UnityEngine;

/// <summary>
/// Behaviour that follows its own transform and keeps Tile in step with the room grid.
/// </summary>
public class RoomBehaviour : TileBehaviour
{

	public bool ItHasUpdatedTile { get; private set; }

    public bool canStopFlame { get; set; }

	protected override void Start ()
	{
		base.Start ();

        canStopFlame = false;
        // So that tiles can be spawned outisde the level, e.g. TileSpawner one-up (uses RoomBehaviour)
        if (Room == null) {
            Initialize (LevelManager.Instance.CurrentRoom,new Point(transform.position));
        }
	}

    /// <summary>
	/// Gets called once per frame after Update() and is used to check if an object has moved to another tile.
	/// If that's the case we update the world.
	/// We are using LateUpdate instead of Update in order to process objects that moved in their Update().
	/// </summary>
	void LateUpdate ()
	{
		// Positions outside the room keep the last valid Tile. ItHasUpdatedTile is true only on
		// the frame the tile changes.
		Point tile = new Point (transform.position);
		// if a valid tile
		if (tile != Tile && 
			tile.x > -1 && tile.x < Room.Width && 
			tile.y > -1 && tile.y < Room.Height) {

			Tile = tile;
			ItHasUpdatedTile = true;
		} else {
			ItHasUpdatedTile = false;
		}
	}

	public override TileType GetTileType ()
	{
		return Room.GetTileType (Tile.x, Tile.y);
	}

	public TileType GetTileType (Point tile, bool it_checks_buildings = true)
	{
		return Room.GetTileType (tile.x, tile.y, it_checks_buildings);
	}
}
