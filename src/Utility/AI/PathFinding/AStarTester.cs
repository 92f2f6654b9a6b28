/*
 * On-screen debug panels for path finding, drawn with immediate-mode GUI on every GUI pass. With
 * testPath on, it reads start and goal coordinates from text fields. It then runs AStar on Point,
 * passing four-way neighbours from the current room and a Manhattan cost, and marks each returned
 * point with a cube, replacing earlier cubes. With testEnemy on, it selects the first registered
 * enemy, tints it, and offers a button that sends it to the player's tile.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Utility.AI.PathFinding
{
	/// <summary>
	/// This is an old GUI class used to test paths in the early stages of development.
	/// </summary>
	public class AStarTester : MonoBehaviour
	{
		public bool testPath;
		public bool testEnemy;

		private AStar<Point> aStar;

		private List<GameObject> nodes;

		private Enemy currentEnemy;

		private string start_x = "0";
		private string start_y = "0";

		private string goal_x = "0";
		private string goal_y = "0";

		private void Start()
		{
		}

		void OnGUI()
		{
			if (testPath)
				OnPathGUI();

			// The enemy panel needs the registry to exist and to hold at least one entry.
			if (testEnemy && LevelManager.Instance.RegisteredEnemyTable != null)
				if (LevelManager.Instance.RegisteredEnemyTable.Count > 0)
					OnEnemyGUI();
		}

		private void OnPathGUI()
		{
			// A 200-pixel square anchored at the bottom-right corner; both panels use the same
			// area.
			GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 200, 200f, 200f));
			GUILayout.BeginVertical();

			//X start [ ] Y Start [ ]
			//X goal [ ] Y goal [ ]
			GUILayout.BeginHorizontal();
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Start: X");
			start_x = GUILayout.TextField(start_x);
			GUILayout.Label("Y");
			start_y = GUILayout.TextField(start_y);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label("Goal: X");
			goal_x = GUILayout.TextField(goal_x);
			GUILayout.Label("Y");
			goal_y = GUILayout.TextField(goal_y);
			GUILayout.EndHorizontal();


			if (GUILayout.Button("Calculate Path"))
			{
				var start = new Point(int.Parse(start_x), int.Parse(start_y));
				var goal = new Point(int.Parse(goal_x), int.Parse(goal_y));

				// Created lazily on the first click and reused for later ones.
				if (aStar == null)
					aStar = new AStar<Point>();

				var path = aStar.FindPath(start, goal, GetNeighbours, CalculateCost);
				// A null result leaves the previously drawn cubes in place.
				if (path != null)
				{
					if(nodes != null)
						foreach (var node in nodes)
							Destroy(node);

					nodes = new List<GameObject>();
					foreach (var point in path)
					{
						var node = GameObject.CreatePrimitive(PrimitiveType.Cube);
						// Grid x maps to world x and grid y to world z, with cubes raised half a
						// unit.
						node.transform.position = new Vector3(point.x, 0.5f, point.y);
						nodes.Add(node);
					}
				}
			}

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}

		private void OnEnemyGUI()
		{
			// The first call only selects the enemy and draws nothing, so the panel appears from
			// the next GUI pass. An entry that is not an Enemy casts to null, and selection is
			// retried on the next call.
			if (currentEnemy == null)
			{
				currentEnemy = LevelManager.Instance.RegisteredEnemyTable[0] as Enemy;
				return;
			}

			// The tint is reapplied on every GUI call to mark the selected enemy.
			currentEnemy.GetComponentInChildren<SpriteRenderer>().color = new Color(0.5f, 1f, 1f);

			GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 200, 200f, 200f));
			GUILayout.BeginVertical();

			if (GUILayout.Button("Move to player"))
			{
				currentEnemy.MoveToTile(LevelManager.Instance.Player.Tile, 10f, "Walk");
			}

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}

		public List<Point> GetNeighbours(Point node)
		{
			var room = LevelManager.Instance.CurrentRoom;

			Point topTile = new Point(node.x, node.y + 1);
			Point rightTile = new Point(node.x + 1, node.y);
			Point bottomTile = new Point(node.x, node.y - 1);
			Point leftTile = new Point(node.x - 1, node.y);

			// The order top, right, bottom, left sets the order in which neighbours are handed to
			// the search.
			var neighbours = new List<Point>();

			if (ItIsNeighbour(room, topTile))
				neighbours.Add(topTile);
			if (ItIsNeighbour(room, rightTile))
				neighbours.Add(rightTile);
			if (ItIsNeighbour(room, bottomTile))
				neighbours.Add(bottomTile);
			if (ItIsNeighbour(room, leftTile))
				neighbours.Add(leftTile);

			return neighbours;
		}

		private bool ItIsNeighbour(Room room, Point potential_neighbour)
		{
			// Any tile type not listed in the cases counts as walkable.
			switch (room.GetTileType(potential_neighbour.x, potential_neighbour.y, true))
			{
				case TileType.INDESTRUCTIBLE: return false;
				case TileType.DESTRUCTIBLE: return false;
				case TileType.BLOCKED: return false;
				case TileType.NONE: return false;
				case TileType.WALL: return false;
				default: return true;
			}
		}

		public int CalculateCost(Point node, Point goal)
		{
			// Manhattan distance: from (0,0) to (3,-2) costs 3 + 2 = 5.
			return Mathf.Abs(node.x - goal.x) + Mathf.Abs(node.y - goal.y);
		}
	}
}
