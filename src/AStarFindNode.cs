using System.Collections.Generic;
using UnityEngine;

// Also tried to keep the implementation done independent of room, as a result, all the functions required for find need to be passed as arguments.
// The requirements for the algorithm are:
// IsNode(T node)
// GetNodeNeighbours(T node, System.Collections.Generic.Queue<T> open_set, System.Collections.Generic.HashSet<T> closed_set);

/// <summary>
/// Very very simple implementation of AStarFindGoals that finds the first node of a given type, doesn't keep track of actual
/// paths found.
/// </summary>
public class AStarFindNode<T>
{
	public delegate bool IsNode(T node);

	public delegate void GetNodeNeighbours(T node, Queue<T> open_set, HashSet<T> closed_set);

	/// <summary>
	/// Find the first node of a given type.
	/// </summary>
	public bool FindNode(T start, IsNode is_node_callback, GetNodeNeighbours neighbour_callback)
	{
		// Breadth-first from start. This loop does no filtering, so the neighbour callback must
		// queue nodes itself and consult closed_set to skip them.
		var open_set = new Queue<T>(8);
		open_set.Enqueue(start);
		var closed_set = new HashSet<T>();

		while (open_set.Count > 0)
		{
			// Get the next node
			T node = open_set.Dequeue();

			if (is_node_callback(node)) //if it is the node we are looking for, stop
			{
				return true;
			}

			// If the callback queues a node twice, the repeat is logged but still expanded.
			if(closed_set.Add(node) == false)
				Debug.Log("AStarFindGNode node was checked twice");
			
			//otherwise calculate the next nodes
			neighbour_callback(node, open_set, closed_set);
		}

		// The open set ran empty, so no reachable node matched.
		return false;
	}
}
