using System.Collections.Generic;
using UnityEngine;

namespace Utility.AI.PathFinding
{
	/// <summary>
	/// An adaptation of the original AStar that finds all the goals that are reachable in a level.
	///
	/// From a starting point, explore every neighbour that is consider a valid path (as opposed to a blocked tile)
	/// For each explored node, check if it is a goal and add it to the list of found goals.
	///
	/// Last thoughts.
	/// I would like to change this so that it keeps a reference to the previous node so it can be
	/// traced back and reconstructed. Since it can find multiple goals, its possible to have multiple paths
	/// to each goal for and endless number of reasons.
	/// </summary>
	///<typeparam name="T"> Type of the array to be used to find the path, in most cases, the room itself.</typeparam>
	public class AStarFindGoals<T> where T : AStarFindGoalsNode
	{
		public delegate List<T> GetNodeNeighbours(T node);

		public delegate bool IsGoal(T node);

		/// <summary>
		/// Main AStarFindGoals function.
		/// The IsGoal and GetNodeNeighbours are passed as delegates so that it keeps the code separate from generic types.
		/// </summary>
		public List<T> FindGoals(T start, IsGoal is_goal_callback, GetNodeNeighbours neighbour_callback)
		{
			// Visited nodes are marked with this run's unique stamp, so nodes need no reset between
			// searches. A node counts as visited only when its stamp equals this value.
			long timestamp = System.Threading.Interlocked.Increment(ref AStarFindGoalsNode.lastSearchStamp);
			var found_goals_table = new List<T>();
			
			var open_set = new List<T>();
			open_set.AddRange(neighbour_callback(start));
			
			// Seeds are stamped before the loop so that later expansions do not queue them again.
			foreach (var node in open_set)
			{
				node.timestamp = timestamp;
			}
			
			while (open_set.Count > 0)
			{
				T current = open_set[0];
				
				if (is_goal_callback(current))
				{
					found_goals_table.Add(current);
				}
				
				// Taking from the front and appending at the back makes the search breadth-first.
				// List.Remove shifts every later element on each step.
				open_set.Remove(current);
				
				var node_neighbour_table = neighbour_callback(current);
				foreach (T neighbour in node_neighbour_table)
				{
					// Nodes are stamped when they are queued rather than when they are taken, so
					// no node enters the open set twice.
					if (neighbour.timestamp == timestamp)
					{
						continue;
					}

					neighbour.timestamp = timestamp;
					open_set.Add(neighbour);
				}
			}

			// Goals come back in the order they were reached, which is fewest steps first.
			return found_goals_table;
		}

	}

	/// <summary>
	/// The class that hold the timestamp used to mark the nodes already visited by a search.
	/// </summary>
	public abstract class AStarFindGoalsNode
	{
		// The timestamp gets compared against the stamp of the running search
		internal long timestamp;

		// Last stamp handed out to a search; each search takes the next value.
		internal static long lastSearchStamp;
	}
}
