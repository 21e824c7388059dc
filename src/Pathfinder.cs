/*
 * Breadth-first search over connected waypoints that records the visit order and, on reaching the
 * goal, the path from start to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder
{
	List<Waypoint> path = new List<Waypoint>();
	List<Waypoint> order = new List<Waypoint>();
	Queue<Waypoint> queue = new Queue<Waypoint>();

	/// <summary>
	/// Expects clear Visited flags and a null Parent on the start, since both stay set on the
	/// waypoints and the backward walk stops at the first null Parent. The lists keep growing
	/// across calls on one instance.
	/// </summary>
	public bool FindPath(Waypoint inStart, Waypoint inEnd)
	{
		inStart.Visited = true;
		order.Add(inStart);
		queue.Enqueue(inStart);

		while( queue.Count > 0 )
		{
			Waypoint waypoint = queue.Dequeue();

			if( waypoint == inEnd)
			{
				Waypoint parent = waypoint;
				while(parent != null)
				{
					path.Add(parent);
					parent.Path = true;
					parent = parent.Parent;
				}
				
				path.Reverse();
				return true;
			}

			for(int i = 0; i < waypoint.ConnectedWaypoints.Count; ++i)
			{
				// A waypoint's neighbours are expanded only when that waypoint itself is enabled.
				if ( !waypoint.ConnectedWaypoints[i].Visited && waypoint.IsEnabled)
				{
					waypoint.ConnectedWaypoints[i].Parent = waypoint;
					waypoint.ConnectedWaypoints[i].Visited = true;
					order.Add(waypoint.ConnectedWaypoints[i]);
					queue.Enqueue(waypoint.ConnectedWaypoints[i]);
				}
			}
		}

		return false;
	}
	
	public List<Waypoint> GetPath()
	{
		return path;
	}

	public List<Waypoint> GetOrder()
	{
		return order;
	}
}
