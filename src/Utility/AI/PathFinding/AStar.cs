/*
 * A generic A* search over nodes whose neighbours and goal estimates come from caller callbacks.
 * FindPath keeps open and closed tables keyed by node and keeps expanding the open node with the
 * lowest cost score. When the goal is picked, it rebuilds the route from the cameFrom links. Every
 * step costs 1, so pathScore counts the steps from the start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utility.AI.PathFinding
{
	public class AStar<T>
	{
		public delegate List<T> GetNodeNeighbours (T node);
		public delegate int CalculateCost (T node, T goal);

		private class NodeData
		{
			public T cameFrom;
			public int pathScore;
			public int costScore;
		}

		public AStar ()
		{
		}
		
		public List<T> FindPath (T start, T goal, GetNodeNeighbours neighbour_callback, CalculateCost cost_callback)
		{
			// Start equal to goal returns null, the same result as when no route exists.
			if (start.Equals (goal)) {
				return null;
			}
			Dictionary<T, NodeData> closed_set = new Dictionary<T, NodeData> ();
			Dictionary<T, NodeData> open_set = new Dictionary<T, NodeData> ();
			open_set.Add (start, new NodeData ());
			while (open_set.Count > 0) {
				T node;
				NodeData data;
				FindCheapestNode (open_set, out node, out data);
				if (node.Equals (goal)) {
					return ReconstructPath (closed_set, start, node, data);
				}
				if (open_set.Remove (node)) {
					closed_set.Add (node, data);
					List<T> neighbours = neighbour_callback (node);
					foreach (var neighbour in neighbours) {
						if (!closed_set.ContainsKey (neighbour)) {
							int tentativeScore = data.pathScore + 1;
							NodeData neightbour_data;
							if (!open_set.TryGetValue (neighbour, out neightbour_data)) {
								neightbour_data = new NodeData ();
								open_set.Add (neighbour, neightbour_data);
							} else if (neightbour_data.pathScore < tentativeScore) {
								continue;
							}
							neightbour_data.cameFrom = node;
							neightbour_data.pathScore = tentativeScore;
							// costScore is the steps so far plus the callback's estimate; for
							// example, 3 steps with an estimate of 4 gives 7.
							neightbour_data.costScore = tentativeScore + cost_callback (neighbour, goal);
						}
					}
				} else {
					throw new System.NotSupportedException ();
				}
			}
			return null;
		}

		private void FindCheapestNode (Dictionary<T, NodeData> node_table, out T node, out NodeData node_data)
		{
			var enumerator = node_table.GetEnumerator ();
			
			// Scans the whole open set; on equal scores, the first entry in dictionary order wins.
			int cheapest_node_cost = int.MaxValue;
			
			node = default(T);
			node_data = new NodeData ();

			while (enumerator.MoveNext ()) {
				if (enumerator.Current.Value.costScore < cheapest_node_cost) {
					cheapest_node_cost = enumerator.Current.Value.costScore;
					node = enumerator.Current.Key;
					node_data = enumerator.Current.Value;
				}
			}
		}
		
		/// <summary>
		/// Follows cameFrom links from the goal back through the closed set until it reaches start,
		/// then reverses the list. The result runs from start to goal and includes both ends. For
		/// example, start A with links A→B→C and goal C gives [A, B, C].
		/// </summary>
		private List<T> ReconstructPath(Dictionary<T, NodeData> closed_set, T start, T goal, NodeData goal_data)
		{
			List<T> path = new List<T> ();
			T temp = goal_data.cameFrom;
			path.Add (goal);
			while (!temp.Equals(start)) {
				path.Add (temp);
				NodeData node;
				if (closed_set.TryGetValue (temp, out node)) {
					temp = node.cameFrom;
				} else {
					throw new System.Exception ();
				}
			}
			path.Add (start);
			path.Reverse ();
			return path;
		}
	}
}
