/*
 * Opens a file folder when the player swipes left while the folder is selected, raising
 * OnPageTurned once; deselecting closes it and stops listening for swipes.
 */
using UnityEngine;
using System;

public class InterrogationRoom_File : MonoBehaviour 
{
	public Action OnPageTurned;

	[SerializeField]private InterrogationRoom_SelectableObject 	_SelectableObject;
	[SerializeField]private Animation 							_FileAnimation;

	private bool _HasTurnedPage;
	private bool _PerformingAction;

	private void Start()
	{
		_SelectableObject.OnTransitionedToSelection 	+= SubscribeToSwipe;
		_SelectableObject.OnTransitionedToUnSelected 	+= UnSubscribeToSwipe;
	}

	private void SubscribeToSwipe()
	{
		GameInstance.Instance.ControllerSwipeEvent += HandleControllerSwipe;
	}

	private void UnSubscribeToSwipe()
	{
		_FileAnimation.Play ("FolderClose");
		GameInstance.Instance.ControllerSwipeEvent -= HandleControllerSwipe;
	}

	public void HandleControllerSwipe(SwipeType inSwipeType)
	{	
		// Only the first left swipe counts; later swipes are ignored, even after the folder is
		// selected again.
		if(!_HasTurnedPage)
		{
			if(inSwipeType == SwipeType.HorizontalNegative)
			{
				_HasTurnedPage = true;
				_FileAnimation.Play ("FolderOpen");
				// A subscriber must be attached by then, since invoking a null Action throws.
				OnPageTurned.Invoke ();
			}
		}
	}

	private void OnDestroy()
	{
		_SelectableObject.OnTransitionedToSelection 	-= SubscribeToSwipe;
		_SelectableObject.OnTransitionedToUnSelected 	-= UnSubscribeToSwipe;
	}
}
