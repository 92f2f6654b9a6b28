using UnityEngine;

/// <summary>
/// A thrown bottle: it flies in an arc from the tile it was initialized on to its target tile, then
/// bursts there like a bomb of its power.
/// </summary>
public class Molotov : Explosive
{
	/// <summary>
	/// Tiles per second of the flight.
	/// </summary>
	public float speed = 8f;

	/// <summary>
	/// The height of the arc at half way.
	/// </summary>
	public float arcHeight = 1f;

	/// <summary>
	/// The direction of the throw.
	/// </summary>
	[HideInInspector]
	public Point direction;

	/// <summary>
	/// Where the bottle lands.
	/// </summary>
	public Point TargetTile { get; set; }

	private Vector3 startPosition;
	private float flightTime;
	private bool itHasLanded;

	protected override void Start()
	{
		base.Start();

		startPosition = transform.position;
	}

	private void Update()
	{
		if (itHasLanded || HasDetonated || TargetTile == null)
		{
			return;
		}

		Vector3 target_position = new Vector3(TargetTile.x, startPosition.y, TargetTile.y);
		float duration = Mathf.Max(0.01f, Vector3.Distance(startPosition, target_position) / speed);
		flightTime += Time.deltaTime;
		float t = Mathf.Clamp01(flightTime / duration);

		Vector3 position = Vector3.Lerp(startPosition, target_position, t);
		position.y += arcHeight * 4f * t * (1f - t);
		transform.position = position;

		if (t >= 1f)
		{
			Land();
		}
	}

	/// <summary>
	/// Bursts on the target tile, or on the last tile of the grid on the way to it.
	/// </summary>
	private void Land()
	{
		itHasLanded = true;

		Point landing_tile = new Point(TargetTile);
		int index;
		if (!TileGrid.IsValidIndex(landing_tile.x, landing_tile.y, out index))
		{
			Point step = new Point(TargetTile - Tile);
			step.Normalize();
			landing_tile = new Point(Tile);
			while (TileGrid.IsValidIndex(landing_tile.x + step.x, landing_tile.y + step.y, out index) && landing_tile != TargetTile)
			{
				landing_tile += step;
			}
		}

		Initialize(TileGrid, landing_tile);
		Detonate(Power);
	}
}
