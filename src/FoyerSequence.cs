/*
 * Runs the ending in the foyer. The foyer waypoint opens once the final puzzle is done, and
 * reaching it starts loading the Credits scene without activating it. Selecting the fake waypoint
 * hides it and cues the end doll scare, and when that scare's final stinger finishes, Update lets
 * the Credits scene activate. Start picks one of three entry paths: the player is already on the
 * foyer waypoint, the puzzle is already completed in persistent data, or the code waits for the
 * completion event followed by the winning object's return to its origin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FoyerSequence : MonoBehaviour 
{
    [System.Serializable]
    public class DoorAndOpenRotation
    {
        public GameObject Door;
        public float DoorRotation;
    }

    private enum CurrentState
    {
        WaitingForEntrance,
        OnFoyerWaypoint,
        TriedFakeWaypoint,
        SeenGirl,
        FallenDownStairs
    }
    
    /// <summary>
    /// Starts as WaitingForEntrance, the enum's first value, unless Start sets it.
    /// </summary>
    private CurrentState _State;

    [SerializeField] private Waypoint _FoyerWaypoint;
    [SerializeField] private Waypoint _LastHallwayWaypoint;
    [SerializeField] private Waypoint _FakeWaypoint;
    [SerializeField] private SelectableObject _FinalPuzzleSelectableObject;
    [SerializeField] private ThreeKeyDoorPuzzle _FinalPuzzle;
    [SerializeField] private FinalDoorScare _FinalDoorScare;
    [SerializeField] private GameObject _FoyerFog;

    private AsyncOperation _LevelLoadASync;

    [SerializeField] private List<DoorAndOpenRotation> _DoorRotations = new List<DoorAndOpenRotation>();

	
	void Start () 
    {
        
        
		// The player is already on the foyer waypoint when the scene starts. Everything Update
		// would do on arrival happens here, plus opening the doors, and setting OnFoyerWaypoint
		// keeps Update from subscribing and loading a second time.
		if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _FoyerWaypoint)
		{
			_LastHallwayWaypoint.IsEnabled = false;
			_FoyerWaypoint.IsEnabled = true;
			_FoyerFog.SetActive(true);
			_FakeWaypoint.OnWaypointSelected += FakeWaypointSelected;
			_State = CurrentState.OnFoyerWaypoint;
			foreach (DoorAndOpenRotation lDoorRot in _DoorRotations)
			{
				// Each door gets a fixed -90 degree X rotation, with its own open angle on Z.
				lDoorRot.Door.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0, lDoorRot.DoorRotation));
			}

			_LevelLoadASync = SceneManager.LoadSceneAsync("Credits");
			
			// With activation off, the Credits scene loads in the background but does not replace
			// this scene until Update sets allowSceneActivation.
			_LevelLoadASync.allowSceneActivation = false;

		}
		else if (PersistentData.Instance.GetPuzzleState(_FinalPuzzle) == PuzzleState.Completed)
		{
			_FoyerWaypoint.IsEnabled = true;
			_FoyerFog.SetActive(true);
		}
		else
		{
			// Neither condition holds, so the foyer waypoint stays as it is until the final puzzle
			// reports completion.
			GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
		}
		
		
     
    }

    private void FakeWaypointSelected()
    {
	    _FakeWaypoint.IsEnabled = false;
	    _FakeWaypoint.gameObject.SetActive(false);
	    _State = CurrentState.TriedFakeWaypoint;
		_FinalDoorScare.CueEndDoll();
    }
	
	// Update is called once per frame
	void Update () 
    {
	    switch (_State)
	    {
		    case CurrentState.WaitingForEntrance:
				// Polled every frame until the player reaches the foyer waypoint.
				if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _FoyerWaypoint)
				{
					_LastHallwayWaypoint.IsEnabled = false;
					_State = CurrentState.OnFoyerWaypoint;
					_FakeWaypoint.OnWaypointSelected += FakeWaypointSelected;
					_LevelLoadASync = SceneManager.LoadSceneAsync("Credits");
					
					_LevelLoadASync.allowSceneActivation = false;
				}
			    break;
		    case CurrentState.OnFoyerWaypoint:
			    break;
		    case CurrentState.TriedFakeWaypoint:
			    // Switching to Credits waits for the scare's stinger to end.
			    if (_FinalDoorScare.FinalStingerFinished)
			    {
					_LevelLoadASync.allowSceneActivation = true;
			    }
			    break;

	    }
	    
	    
		    
		    
	}

    /// <summary>
    /// Reacts only to the final puzzle's object, matched by UniqueName. It then swaps this
    /// subscription for one on the object's return to its origin, so the foyer opens after the
    /// winning transition rather than at completion.
    /// </summary>
    public void HandlePuzzlesCompleted(string inObjectName)
    {
        if (_FinalPuzzleSelectableObject && _FinalPuzzleSelectableObject.UniqueName == inObjectName)
        {
            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
            GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
        }
    }

    private void WinningTransitionComplete(string inSelectableObjectName)
    {
        if (_FinalPuzzleSelectableObject.UniqueName == inSelectableObjectName)
        {
	        _FoyerWaypoint.IsEnabled = true;
			_FoyerFog.SetActive(true);
            
          
        }
    }
   
}
