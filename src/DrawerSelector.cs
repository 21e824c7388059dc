/*
 * Opens and closes a drawer from the player's waypoint and hands control to a selectable interior.
 * Selecting plays the opening clip forward or backward and sets triggered. Update then waits for
 * the clip to stop before it activates and selects the interior, or waits for the interior to
 * return AtOrigin before hiding it. While the drawer is open, the component listens for the
 * interior being left and then closes itself the same way.
 */
using UnityEngine;

public class DrawerSelector : MonoBehaviour , ISelectable 
{
	[SerializeField] private Waypoint _AssociatedWaypoint;
	[SerializeField] private Animation _OpeningAnimation;
	[SerializeField] private SelectableObject _ShowDrawerInterior;
	[SerializeField] private AudioSource _DrawerSFX;
	[SerializeField] private GameObject _OnHighlightedInWorldObject;

	/// <summary>
	/// open holds the state the drawer is moving to and is flipped before the clip plays, so Update
	/// knows which finishing condition to wait for.
	/// </summary>
	private bool open;
	private bool triggered;


	private void Update()
	{
		if(triggered)
		{
			if(open)
			{
				if(!_OpeningAnimation.isPlaying)
				{
					_ShowDrawerInterior.gameObject.SetActive(true);
					_ShowDrawerInterior.OnSelected();
					triggered = false;
				}
			}
			else
			{
				// Closing waits for the interior to be back AtOrigin before the
				// interior is hidden.
				if(_ShowDrawerInterior.CurrentState == SelectableObject.State.AtOrigin)
				{
					_ShowDrawerInterior.gameObject.SetActive(false);
					triggered = false;
					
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
		if(_OnHighlightedInWorldObject != null)
		{
			// The cue appears only when the player is at this drawer's waypoint, the drawer is
			// closed, nothing is selected and no inventory item is being inspected.
			if(GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint &&!open && GameInstance.Instance.CurrentlySelectedObject == null && string.IsNullOrEmpty( GameInstance.Instance.CurrentlyInspectedInventoryItem))
			{
				_OnHighlightedInWorldObject.SetActive(true);
			}
		}
	}
	
	public void WhileHighlighted()
	{
	
	}

	public void OnUnHighlighted()
	{
		if(_OnHighlightedInWorldObject != null)
		{
			_OnHighlightedInWorldObject.SetActive(false);
		}
	}

	private void HandleLeavingObject(string inObjectName)
	{
		if(_ShowDrawerInterior.UniqueName == inObjectName)
		{
			open = false;
			// A speed of -1 with time set to the clip's length plays the clip backward, so a 1
			// second clip runs from 1 down to 0.
			_OpeningAnimation[_OpeningAnimation.clip.name].speed = -1;
			_OpeningAnimation[_OpeningAnimation.clip.name].time = _OpeningAnimation[_OpeningAnimation.clip.name].length;
			GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObject;
			triggered = true;
			_DrawerSFX.Play();
			_OpeningAnimation.Play();
		}
	}

	public void OnSelected()
	{
		// Selection is ignored unless the player stands at this drawer's waypoint and no other
		// object is already selected.
		if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && GameInstance.Instance.CurrentlySelectedObject == null)
		{
			string animName = _OpeningAnimation.clip.name;
			GameInstance.Instance.CurrentlySelectedObject = _ShowDrawerInterior;
			if (open)
			{
				open = false;
				_OpeningAnimation[animName].speed = -1;
				_OpeningAnimation[animName].time = _OpeningAnimation[animName].length;
				GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObject;

			}
			else
			{
				open = true;
				GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObject;
				_OpeningAnimation[animName].speed = 1;
				_OpeningAnimation[animName].time = 0;
			}
			triggered = true;
			_DrawerSFX.Play();
			_OpeningAnimation.Play();
		}
		
	}



}
