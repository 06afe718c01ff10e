/*
 * Grid cell for the A* search, with integer coordinates and scores where f = g + h. Equals and
 * GetHashCode use only the coordinates, while CompareTo uses f, so lists sort by cost but look up
 * by position.
 */
using UnityEngine;
using System;

public class AStarNode : IComparable<AStarNode>, IEquatable<AStarNode> {
	public int x, y, z;
	public float f, g, h;

	public AStarNode(int _x, int _y, int _z) {
		x = _x;
		y = _y;
		z = _z;
		f = 0;
		g = 0;
		h = 0;
	}

	public void SetDistanceAndUpdate (AStarNode node) {
		h = DistanceTo(node);
		Update();
	}

	public float DistanceTo (AStarNode node) {
		// Euclidean distance, e.g. (0,0,0) to (1,1,0) is about 1.414.
		return Mathf.Sqrt( (x-node.x)*(x-node.x) + (y-node.y)*(y-node.y)+ (z-node.z)*(z-node.z) );
	}

	public void Update() {
		f = g + h;
	}

	public override string ToString () {
		return "[ " + x + " " + y + " " + z + " ] f " + f + " g " + g + " h " + h;
	}

	public bool Equals (AStarNode n) {
		return x == n.x && y == n.y && z == n.z; 
	}

	public override int GetHashCode () {
		return (string.Empty + x + " " + y + " " + z).GetHashCode();
	}

	public int CompareTo(AStarNode other) {
		return f.CompareTo(other.f);
	}
}
