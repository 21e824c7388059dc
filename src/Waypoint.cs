using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spot in the house the player can stand on. Selecting it moves the player there: straight
/// there when it is connected to the player's waypoint, otherwise along Pathfinder's route.
/// </summary>
public class Waypoint : MonoBehaviour, ISelectable
{
	/// <summary>
	/// Flags, so one waypoint can belong to several rooms.
	/// </summary>
	[Flags]
	public enum Room
	{
		Bedroom = 1,
		Hallway = 2,
		Bathroom = 4,
	}

	[SerializeField]
	private Room _OwnerRoom = Room.Bedroom;
	[SerializeField]
	private List<Waypoint> _ConnectedWaypoints = new List<Waypoint>();
	[SerializeField]
	private bool _IsEnabled = true;
	[SerializeField]
	private GameObject _HighlightGameObject;

	/// <summary>
	/// Raised when the waypoint is selected, before the player moves; a handler that disables the
	/// waypoint keeps the player where they are.
	/// </summary>
	public Action OnWaypointSelected;

	// Search flags for Pathfinder, cleared before each search.
	public bool Visited;
	public Waypoint Parent;
	public bool Path;

	public Room OwnerRoom
	{
		get { return _OwnerRoom; }
	}

	public List<Waypoint> ConnectedWaypoints
	{
		get { return _ConnectedWaypoints; }
	}

	public bool IsEnabled
	{
		get { return _IsEnabled; }
		set { _IsEnabled = value; }
	}

	public void RemoveConnectedWaypointAt(int inIndex)
	{
		_ConnectedWaypoints.RemoveAt(inIndex);
	}

	public void OnSelected()
	{
		if (!_IsEnabled)
		{
			return;
		}

		if (OnWaypointSelected != null)
		{
			OnWaypointSelected();
		}

		// Moves are only made from standing still, so no stale route is left in the queue.
		Waypoint currentWaypoint = GameInstance.Instance.CurrentPlayer.CurrentWaypoint;
		if (!_IsEnabled || currentWaypoint == this || GameInstance.Instance.CurrentPlayer.CurrentState != Player.State.Stationary)
		{
			return;
		}

		if (currentWaypoint.ConnectedWaypoints.Contains(this))
		{
			if (GameInstance.Instance.HandleMoveTo != null)
			{
				GameInstance.Instance.HandleMoveTo(this);
			}
		}
		else
		{
			ClearSearchFlags(currentWaypoint);
			Pathfinder pathfinder = new Pathfinder();
			if (pathfinder.FindPath(currentWaypoint, this))
			{
				// The path begins with the player's own waypoint, which is skipped.
				List<Waypoint> path = pathfinder.GetPath();
				GameInstance.Instance.WayPointQueue.Clear();
				for (int i = 1; i < path.Count; ++i)
				{
					GameInstance.Instance.WayPointQueue.Enqueue(path[i]);
				}

				if (GameInstance.Instance.HandleMoveStart != null)
				{
					GameInstance.Instance.HandleMoveStart();
				}
			}
		}
	}

	public void WhileSelected()
	{
	}

	public void OnUnSelected()
	{
	}

	public void OnHighlighted()
	{
		if (_HighlightGameObject != null)
		{
			_HighlightGameObject.SetActive(true);
		}
	}

	public void WhileHighlighted()
	{
	}

	public void OnUnHighlighted()
	{
		if (_HighlightGameObject != null)
		{
			_HighlightGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears Visited, Parent and Path on every waypoint reachable from inStart, which are all the
	/// waypoints a search from there can touch.
	/// </summary>
	private static void ClearSearchFlags(Waypoint inStart)
	{
		HashSet<Waypoint> seen = new HashSet<Waypoint>();
		Stack<Waypoint> toVisit = new Stack<Waypoint>();
		toVisit.Push(inStart);
		while (toVisit.Count > 0)
		{
			Waypoint waypoint = toVisit.Pop();
			if (waypoint == null || !seen.Add(waypoint))
			{
				continue;
			}

			waypoint.Visited = false;
			waypoint.Parent = null;
			waypoint.Path = false;
			foreach (Waypoint connected in waypoint.ConnectedWaypoints)
			{
				toVisit.Push(connected);
			}
		}
	}
}
