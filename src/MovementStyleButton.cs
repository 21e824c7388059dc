/*
 * A menu button that stores a walk-between-waypoints choice on a save slot when selected. It shows
 * its highlight object while highlighted, and on leaving it hides that object and asks the slot to
 * refresh its movement-style visuals.
 */
using UnityEngine;

public class MovementStyleButton : MonoBehaviour, ISelectable
{
	[SerializeField] SaveSlotFolder _SaveSlot;

	[SerializeField] GameObject _OnHighlightedObject;

	[SerializeField] bool _WalksToWaypoints;


	public void OnSelected()
	{
		_SaveSlot.SetWalkBetweenWaypoints(_WalksToWaypoints);
	}
		
	public void WhileSelected()
	{
	}

	public void OnUnSelected()
	{	
	}

	public void OnHighlighted()
	{
		_OnHighlightedObject.SetActive(true);
	}

	public void WhileHighlighted()
	{

	}

	public void OnUnHighlighted()
	{
		_OnHighlightedObject.SetActive(false);
		_SaveSlot.UpdateMovementStyleVisuals();
	}
}
