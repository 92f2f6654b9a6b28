using System.Collections.Generic;
using UnityEngine;
using Utility.AI.PathFinding;

namespace M4
{
	/// <summary>
	/// The actions of a CPU player: the input a player would give, decided once a frame from the
	/// room. On a tile in the lines of a lit bomb it walks to the nearest tile out of them; on a
	/// tile from which an opponent or a destructible is in its flame line it places a bomb when a
	/// safe tile is left to run to; else it walks the grid toward the nearest such tile, around
	/// the lines of lit bombs, and first toward a tile from which its bomb leaves an opponent no
	/// way out but across the lines of other bombs.
	/// </summary>
	public class CPUPlayerActions : IPlayerActions
	{
		private Player player;
		private int decisionFrame = -1;
		private Vector2 direction;
		private bool itPlacesBomb;

		public bool UseBombIsPressed { get { return UseBombWasPressed; } }
		public bool UseBombWasPressed { get { Decide(); return itPlacesBomb; } }

		public bool UseSpecialIsPressed { get { return false; } }
		public bool UseSpecialWasPressed { get { return false; } }

		public bool UseAbilityWasPressed { get { return false; } }
		public bool UseConsumableWasPressed { get { return false; } }

		public bool CommandWasPressed { get { return false; } }

		public bool LeftBumperWasPressed { get { return false; } }
		public bool RightBumperWasPressed { get { return false; } }

		public Vector2 DirectionValue { get { Decide(); return direction; } }
		public float DirectionX { get { return DirectionValue.x; } }
		public float DirectionY { get { return DirectionValue.y; } }

		private void Decide()
		{
			if (this.decisionFrame == Time.frameCount)
			{
				return;
			}
			this.decisionFrame = Time.frameCount;
			this.direction = Vector2.zero;
			this.itPlacesBomb = false;

			// The player whose actions these are: found once it stands in the room.
			if (this.player == null)
			{
				this.player = LevelManager.Instance.Players.Find(other => other != null && other.PlayerActions == this);
			}
			if (this.player == null || !this.player.IsAlive || this.player.Room == null)
			{
				return;
			}

			Point tile = new Point(this.player.transform.position);
			int power = this.player.Data.Bomb.FlameCount.Value;
			HashSet<Point> danger = new HashSet<Point>();
			HashSet<Point> fire = new HashSet<Point>();
			List<List<Point>> lines = new List<List<Point>>();
			foreach (Bomb bomb in Bomb.BombTable)
			{
				List<Point> line = FlameLine(bomb.Tile, bomb.Power);
				line.Add(bomb.Tile);
				lines.Add(line);
				danger.UnionWith(line);
				if (bomb.HasDetonated)
				{
					fire.UnionWith(line);
				}
			}
			// The flames and the lines of the lit bombs that do not reach start: a way out from
			// start crosses none of them where it can, as one of those bombs may go off first.
			System.Func<Point, HashSet<Point>> away_from = start =>
			{
				HashSet<Point> away = new HashSet<Point>(fire);
				lines.FindAll(line => !line.Contains(start)).ForEach(away.UnionWith);
				return away;
			};
			System.Func<Point, HashSet<Point>> danger_after = from =>
			{
				HashSet<Point> after = new HashSet<Point>(danger) { from };
				after.UnionWith(FlameLine(from, power));
				return after;
			};
			List<Point> targets = TileHelper.GetTilesOfType(this.player.Room, TileType.DESTRUCTIBLE);
			List<Point> opponents = new List<Point>();
			foreach (Player other in LevelManager.Instance.Players)
			{
				if (other != null && other != this.player && other.IsAlive)
				{
					opponents.Add(new Point(other.transform.position));
				}
			}
			targets.AddRange(opponents);
			System.Predicate<Point> it_aims = from => FlameLine(from, power).Exists(targets.Contains);
			// A tile from which a bomb leaves an opponent in its lines no such way out.
			System.Predicate<Point> it_traps = from => opponents.Exists(other =>
			{
				if (!FlameLine(from, power).Contains(other))
				{
					return false;
				}
				HashSet<Point> away = away_from(other);
				away.Add(from);
				return PathTo(other, danger_after(from), away, null) == null;
			});
			bool it_traps_here = !danger.Contains(tile) && it_traps(tile);
			List<Point> trap_path = danger.Contains(tile) || it_traps_here ? null : PathTo(tile, danger, fire, it_traps);

			// On a tile to bomb from (one that traps an opponent, or that aims when no such tile
			// can be reached): no direction, so the player ends its step on the tile's centre, then
			// the bomb once it stands there, after a reaction time that varies (so that CPUs do not
			// repeat the same moves forever), when one is left and such a way out of its lines is
			// left; without a bomb to place it waits there.
			if (!danger.Contains(tile) && (it_traps_here || trap_path == null && it_aims(tile)))
			{
				bool it_has_bomb = !this.player.Data.Bomb.IsEmpty && this.player.Data.Bomb.BombAvailable.Value > 0;
				if (!it_has_bomb || PathTo(tile, danger_after(tile), away_from(tile), null) != null)
				{
					this.itPlacesBomb = it_has_bomb && Random.value < 0.1f && Vector3.Distance(this.player.transform.position, new Vector3(tile.x, this.player.transform.position.y, tile.y)) < 0.01f;
					return;
				}
			}

			List<Point> path = !danger.Contains(tile) ? trap_path ?? PathTo(tile, danger, fire, it_aims) : PathTo(tile, danger, away_from(tile), null) ?? PathTo(tile, danger, fire, null);
			if (path != null)
			{
				this.direction = new Vector2(path[1].x - tile.x, path[1].y - tile.y);
			}
		}

		/// <summary>
		/// The tiles that flames from origin reach with power: along each direction up to power
		/// tiles, the last one being the first tile that the player could not walk onto (a wall or
		/// a destructible).
		/// </summary>
		private List<Point> FlameLine(Point origin, int power)
		{
			List<Point> line = new List<Point>();
			foreach (Point step in new Point[] { Point.DIRECTION_UP, Point.DIRECTION_RIGHT, Point.DIRECTION_DOWN, Point.DIRECTION_LEFT })
			{
				for (int i = 1; i <= power; i++)
				{
					Point tile = origin + new Point(step.x * i, step.y * i);
					line.Add(tile);
					if (!this.player.IsTraversable(tile))
					{
						break;
					}
				}
			}
			return line;
		}

		/// <summary>
		/// An A* path from start to the nearest walkable tile out of danger that is_goal accepts
		/// (any such tile when is_goal is null). Fleeing (start in danger) the path may cross the
		/// lines of bombs yet to go off; else it keeps out of danger. It never crosses a blocked
		/// tile (flames at least).
		/// </summary>
		private List<Point> PathTo(Point start, HashSet<Point> danger, HashSet<Point> blocked, System.Predicate<Point> is_goal)
		{
			bool it_flees = danger.Contains(start);
			List<Point> goals = new List<Point>();
			for (int x = 0; x < this.player.Room.Width; x++)
			{
				for (int y = 0; y < this.player.Room.Height; y++)
				{
					Point goal = new Point(x, y);
					if (goal != start && this.player.IsTraversable(goal) && !danger.Contains(goal) && (is_goal == null || is_goal(goal)))
					{
						goals.Add(goal);
					}
				}
			}
			goals.Sort((a, b) => Distance(start, a).CompareTo(Distance(start, b)));

			AStar<Point> a_star = new AStar<Point>();
			foreach (Point goal in goals)
			{
				List<Point> path = a_star.FindPath(start, goal, node =>
				{
					List<Point> neighbours = new List<Point>();
					foreach (Point next in new Point[] { node + Point.DIRECTION_UP, node + Point.DIRECTION_RIGHT, node + Point.DIRECTION_DOWN, node + Point.DIRECTION_LEFT })
					{
						if (this.player.IsTraversable(next) && !blocked.Contains(next) && (it_flees || !danger.Contains(next)))
						{
							neighbours.Add(next);
						}
					}
					return neighbours;
				}, Distance);
				if (path != null)
				{
					return path;
				}
			}
			return null;
		}

		private static int Distance(Point from, Point to)
		{
			return Mathf.Abs(to.x - from.x) + Mathf.Abs(to.y - from.y);
		}
	}
}
