/*
 * Each frame, shows or hides waypoints depending on whether the player's ray hits this object's
 * collider within 25 units. Start hides the serialized waypoints and indexes them by room flags;
 * Update then toggles either the current waypoint's connected neighbours alone or its room's
 * waypoints as well, chosen by a GameInstance flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class WaypointActivator : MonoBehaviour
{
	private Collider _Collider;
	private Dictionary<Waypoint.Room, List<Waypoint>> _WaypointsByRoom = new Dictionary<Waypoint.Room, List<Waypoint>>();
	[SerializeField]
	private List<Waypoint> _Waypoints = new List<Waypoint>();
	
	private void Start()
	{
		// Rays in both update modes are tested against this collider, so the object needs one
		// before Update runs.
		_Collider = GetComponent<Collider>();
		System.Array allRooms = System.Enum.GetValues(typeof(Waypoint.Room));
		foreach(object roomObj in allRooms)
		{
			_WaypointsByRoom.Add((Waypoint.Room)roomObj, new List<Waypoint>());
		}
		
		foreach(Waypoint currWaypoint in _Waypoints)
		{
			currWaypoint.gameObject.SetActive(false);
			
			foreach(object room in allRooms)
			{
				Waypoint.Room queryRoom = (Waypoint.Room)room;
				Waypoint.Room waypointRoom = currWaypoint.OwnerRoom;
				
				// A waypoint joins every declared value whose bits its OwnerRoom holds: an
				// OwnerRoom of A|B gives the lists A, B and A|B if declared; a zero value matches
				// every waypoint.
				Waypoint.Room intersection = queryRoom & waypointRoom;
				
				if (intersection == queryRoom)
				{
					_WaypointsByRoom[queryRoom].Add(currWaypoint);
				}
			}
			
		}
	}
	
	private void SetWaypointsOfRoomTypeActive(Waypoint.Room inRoom, bool inSetActive)
	{
		List<Waypoint> roomWaypoints;
		// Undeclared combined values are not keys, so they toggle nothing.
		if (_WaypointsByRoom.TryGetValue(inRoom, out roomWaypoints))
		{
			foreach(Waypoint currWaypoint in roomWaypoints)
			{
				currWaypoint.gameObject.SetActive(inSetActive);
			}
		}
	}
	
	private void SetWaypointsOfAllRoomFlagsActive(Waypoint.Room inRoom, bool inSetActive)
	{
		System.Array allRooms = System.Enum.GetValues(typeof(Waypoint.Room));
		
		foreach(object room in allRooms)
		{
			Waypoint.Room checkRoom = (Waypoint.Room)room;
			Waypoint.Room intersection = checkRoom & inRoom;
			
			// Toggles every declared room value that lies wholly inside inRoom, so a combined flag
			// covers each of its parts.
			if (intersection == checkRoom)
			{
				SetWaypointsOfRoomTypeActive(checkRoom, inSetActive);
			}
		}
		
	}
	
	private void SetConnectedWaypointsActive(bool inIsActive)
	{
		foreach(Waypoint currConnected in GameInstance.Instance.CurrentPlayer.CurrentWaypoint.ConnectedWaypoints)
		{
			// Waypoints with IsEnabled false keep their current state.
			if (currConnected.IsEnabled)
			{
				currConnected.gameObject.SetActive(inIsActive);
			}
		}
	}
	
	private void ImmediateWaypointUpdate()
	{
		// Neighbours show only while the player is stationary and not blocked, and the ray hits
		// this collider within 25 units.
		if (GameInstance.Instance.CurrentPlayer.CurrentState == Player.State.Stationary && !GameInstance.Instance.CurrentPlayer.BlockRayCast)
		{
			RaycastHit hit;
			if(_Collider.Raycast(GameInstance.Instance.CurrentPlayer.RayGiver.GetRay(), out hit, 25.0f))
			{
				SetConnectedWaypointsActive(true);
			}
			else
			{
				SetConnectedWaypointsActive(false);
			}
		}
		else
		{
			SetConnectedWaypointsActive(false);
		}
	}
	
	private void RoomWaypointUpdate()
	{
		// Unlike the immediate mode, this ignores BlockRayCast, and it toggles room waypoints
		// regardless of IsEnabled.
		if (GameInstance.Instance.CurrentPlayer.CurrentState == Player.State.Stationary)
		{
			RaycastHit hit;
			if(_Collider.Raycast(GameInstance.Instance.CurrentPlayer.RayGiver.GetRay(), out hit, 25.0f))
			{
				SetWaypointsOfRoomTypeActive(GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom, true);
				SetConnectedWaypointsActive(true);
			}
			else
			{
				SetWaypointsOfRoomTypeActive(GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom, false);
				SetConnectedWaypointsActive(false);
			}
		}
		else
		{
			SetWaypointsOfRoomTypeActive(GameInstance.Instance.CurrentPlayer.CurrentWaypoint.OwnerRoom, false);
			SetConnectedWaypointsActive(false);
		}
	}
	
	private void Update()
	{
		if(GameInstance.Instance.OnlyShowImmediateWaypoints)
		{
			ImmediateWaypointUpdate();
		}
		else
		{
			RoomWaypointUpdate();
		}
	}
	
	public Waypoint FindWaypointByName(string inWaypointName)
	{
		
		// The first name match wins; returns null if none matches.
		foreach(Waypoint currWaypoint in _Waypoints)
		{
			if (currWaypoint.name == inWaypointName)
			{
				return currWaypoint;
			}
		}
		return null;
	}
	
	public ReadOnlyCollection<Waypoint> Waypoints
	{
		// Read-only view, so callers cannot add or remove waypoints through it.
		get { return _Waypoints.AsReadOnly(); }
	}
}
