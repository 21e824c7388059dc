/*
 * Read-only access to a player's current Waypoint and its interaction cursor Transform.
 */
using UnityEngine;

public interface IPlayer
{
	Waypoint CurrentWaypoint{get;}
	
	Transform InteractionCursor {get;}
}
