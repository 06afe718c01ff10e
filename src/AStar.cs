/*
 * Finds a grid path with A*, asking a supplied delegate for each cell's neighbours. FindPath
 * expands the cheapest open cell first and stores each cell's best predecessor in cameFrom.
 * GetPath then walks those links back from the finish to build an ordered route.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AStar {
	
	public delegate List<AStarNode> GetNeighbors (AStarNode node);

	private GetNeighbors
		getNeighbors;

	public AStar (GetNeighbors _getNeighbors) {
		getNeighbors = _getNeighbors;
	}

	// Using the A* algorithm find a path between start and finish or return false is there is no such a path
	public bool FindPath (int x0, int y0, int z0, int x1, int y1, int z1, out List<AStarNode> list) {
		// Closed nodes: nodes that have been visited by the algorithm
		List<AStarNode> closedNodes = new List<AStarNode>();
		// Open nodes: nodes that have not been visited, but need to be in the deisireed path
		List<AStarNode> openNodes = new List<AStarNode>();
		// Keep track where the path comes from <node, cameFrom>
		Dictionary<AStarNode,AStarNode> cameFrom = new Dictionary<AStarNode,AStarNode>();

		AStarNode start = new AStarNode(x0,y0,z0);
		AStarNode finish = new AStarNode(x1,y1,z1);

		start.h = start.DistanceTo(finish);
		start.Update();
		openNodes.Add(start);

		while (openNodes.Count > 0) {
			// The open list is re-sorted by f after every change, so index 0 holds the lowest f.
			AStarNode current = openNodes[0];

			if (current.Equals(finish)) {
				list = GetPath(cameFrom, finish);
				return true;
			}

			openNodes.RemoveAt(0);
			closedNodes.Add(current);
			closedNodes.Sort();

			List<AStarNode> neighbors = getNeighbors(current);

			for (int i = 0; i < neighbors.Count; i++) {
				AStarNode neighbor = neighbors[i];

				// Contains and Find compare coordinates, so a new neighbour object matches an
				// earlier one at the same cell.
				if(!closedNodes.Contains(neighbor)) {
					float g = current.g + current.DistanceTo(neighbor);
					bool bestG = false;

					if(!openNodes.Contains(neighbor)) {
						openNodes.Add(neighbor);
						neighbor.h = neighbor.DistanceTo(finish);
						bestG = true;
					}
					else if(g < openNodes.Find(item => item.Equals(neighbor)).g)
						bestG = true;

					if( bestG ) {
						// The new g goes on the stored open entry, because the delegate may return
						// a different instance for a cell that is already queued.
						AStarNode openNode = openNodes.Find(item => item.Equals(neighbor));
						openNode.g = g;
						openNode.Update();
						openNodes.Sort();
						cameFrom[neighbor] = current;
					}
				}
			}
		}

		list = null;
		return false;
	}

	// Get the path occording to a result of the A* algorithm
	public List<AStarNode> GetPath (Dictionary<AStarNode,AStarNode> cameFrom, AStarNode current) {
		if(cameFrom.ContainsKey(current)) {
			// Recursion stops at the start, which has no predecessor, and appends cells as it
			// returns, so the list runs from start to finish.
			List<AStarNode> list = GetPath(cameFrom, cameFrom[current]);
			list.Add(current);
			return list;
		}
		else {
			List<AStarNode> list = new List<AStarNode>();
			list.Add(current);
			return list;
		}
	}
}
