/*
 * Checks a loaded room by opening a connection on all four sides, then running A* from every
 * traversable tile to every connection point. It logs an error for each unreachable pair. Validate
 * returns false if any path fails, and the messages build up in ValidationLog. A grid size
 * mismatch only adds a warning.
 */
using System.Collections.Generic;
using Utility.AI.PathFinding;

using UnityEngine;

public class RoomValidator
{
	private Room room;

	public RoomValidator(TextAsset asset, Room room)
	{
		this.room = room;
		ValidationLog = "Validatin Room: " + asset.name + "\r\n";
	}

	public Room Room { get { return room; } }

	public string ValidationLog { get; private set; }

	public bool Validate()
	{
		bool result = true;

		if (room.FloorGrid.TileTable.Length != room.MainGrid.TileTable.Length)
		{
			Log("[WARNING!] MainGrid / FloorGrid length mismatch!");
		}

		room.AddConnection(null, Location.TOP, true);
		room.AddConnection(null, Location.RIGHT, true);
		room.AddConnection(null, Location.BOTTOM, true);
		room.AddConnection(null, Location.LEFT, true);

		// The loops cover only the area both grids share.
		for (int y = 0; y < room.MainGrid.Height && y < room.FloorGrid.Height; y ++)
		{
			for (int x = 0; x < room.MainGrid.Width && x < room.FloorGrid.Width; x ++)
			{
				if (IsTraversable(x, y))
				{
					// One path finder per start tile is reused for each exit.
					AStar<Point> path_finding = new AStar<Point>();

					foreach (var exit in room.ConnectionTable.Keys)
					{
						Point start = new Point(x, y);

						if (start == exit)
							continue;

						List<Point> path = path_finding.FindPath(start, exit, GetNodeNeighbours, CalculateCost);

						if (path == null)
						{
							Log("[ERROR] Unable to reach exit from tile: " + x + ", " + y);
							result = false;
						}
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// The types listed here block movement; any other type, including DESTRUCTIBLE and PATH,
	/// counts as walkable.
	/// </summary>
	private bool IsTraversable(int x, int y)
	{
		switch (room.GetTileType(x, y, true))
		{
		case TileType.NONE:
		case TileType.WALL:
		case TileType.SHOP:
		case TileType.INDESTRUCTIBLE:
		case TileType.BLOCKED:
		case TileType.BUILDING:
		case TileType.WALL_SECRET:
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns four-way neighbours in the order y+1, x+1, y-1, x-1, keeping only traversable ones.
	/// </summary>
	private List<Point> GetNodeNeighbours(Point node)
	{
		List<Point> neighbours = new List<Point>();

		if (IsTraversable(node.x, node.y + 1))
		{
			neighbours.Add(new Point(node.x, node.y + 1));
		}

		if (IsTraversable(node.x + 1, node.y))
		{
			neighbours.Add(new Point(node.x + 1, node.y));
		}

		if (IsTraversable(node.x, node.y - 1))
		{
			neighbours.Add(new Point(node.x, node.y - 1));
		}

		if (IsTraversable(node.x - 1, node.y))
		{
			neighbours.Add(new Point(node.x - 1, node.y));
		}

		return neighbours;
	}

	/// <summary>
	/// Manhattan distance; for example, (1,2) to (4,6) gives 3 + 4 = 7.
	/// </summary>
	private int CalculateCost(Point node, Point goal)
	{
		return Mathf.Abs(goal.x - node.x) + Mathf.Abs(goal.y - node.y);
	}

	private void Log(string msg)
	{
		ValidationLog += msg + "\r\n";
	}
}
