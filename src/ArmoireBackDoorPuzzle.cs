/*
 * Controls the armoire back-door puzzle. Start shows the missing piece once the saved state is
 * past Unstarted. If the saved state is Completed, it applies the opened state at once and hides
 * the selectable parent; otherwise it subscribes to the global puzzles-completed event.
 * HandleMoveFinished marks the puzzle Completed and saves it when every rotator reports winning
 * pieces. The matching completion event then exits the selection and waits for the parent's
 * transition to origin. Only then do the door sound and opening animation play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmoireBackDoorPuzzle : MonoBehaviour, IPuzzle
{
    [SerializeField] string _UniqueName = string.Empty;
    [SerializeField] PuzzleState _CurrentState;
    /// <summary>
    /// HandleMoveFinished requires every entry in this array to report winning pieces.
    /// </summary>
    [SerializeField] ArmoireBackDoorPuzzleRotator[] _Rotators = new ArmoireBackDoorPuzzleRotator[4];
    [SerializeField] List<Collider> _OnWinCollidersToDisable = new List<Collider>();
    [SerializeField] ArmoireBackDoorPuzzleCenterRotator _CenterRotator;
    [SerializeField] SelectableObject _SelectableObjectParent;
    [SerializeField] Animation _OpenBackAnimation;
    [SerializeField] Material _PieceSelectedMaterial;
    [SerializeField] Material _DefaultMaterial;
    [SerializeField] ArmoireBackDoorPuzzleRotatorPiece _MissingPiece;
    [SerializeField] Transform _CustomSubtitlePosition;
    [SerializeField] Transform _DoorParent;
    [SerializeField] AudioSource _AudioSource;
    [SerializeField] AudioClip _OpenDoorAudioClip;
    [SerializeField] TMPro.TextMeshPro _SubtitleTextMesh;

    /// <summary>
    /// Invoked inside HandlePuzzlesCompleted right after the win, before the transition to origin
    /// finishes.
    /// </summary>
    public Action OnWinningTransitionComplete;

    #region IPuzzle Implementation
    public PuzzleState GetCurrentState()
    {
        return _CurrentState;
    }

    public string GetName()
    {
        return _UniqueName;
    }

    public void StartPuzzle()
    {
        // The missing piece appears only once the puzzle starts. Start repeats this for any saved
        // state above Unstarted.
        _MissingPiece.gameObject.SetActive(true);
        _CurrentState = PuzzleState.Started;
        PersistentData.Instance.UpdatePuzzle(this);
    }
    #endregion

    // Use this for initialization
    void Start ()
    {
        PuzzleState currentState = PersistentData.Instance.GetPuzzleState(this);
        
        if (currentState > PuzzleState.Unstarted)
        {
            _MissingPiece.gameObject.SetActive(true);
        }
        else
        {
            _MissingPiece.gameObject.SetActive(false);
        }

        if (currentState == PuzzleState.Completed)
        {
            PerformCompleteActions();
            _SelectableObjectParent.gameObject.SetActive(false);

        }
        else
        {
            // A completed save skips this subscription, so the win sequence is not replayed.
            GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void HandlePuzzlesCompleted(string inObjectName)
    {
        print(inObjectName);

        // The event is global; matching on the parent's unique name ignores other puzzles'
        // completions.
        if (_SelectableObjectParent && _SelectableObjectParent.UniqueName == inObjectName)
        {
            GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();

            // Stop listening incase we solve the puzzle directly from it.
            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
            GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
            // The door opening now waits for HandleObjectTransitionToOrigin to report this
            // parent's name.
            GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;

            // HACK: handle disabling the collider
            foreach(var col in _OnWinCollidersToDisable)
            {
                col.enabled = false;
            }

            if (OnWinningTransitionComplete != null)
            {
                OnWinningTransitionComplete();
            }
        }
    }

    public void WinningTransitionComplete(string inSelectableObjectName)
    {
        if (_SelectableObjectParent.UniqueName == inSelectableObjectName)
        {
            // Unsubscribing first keeps later transitions of the same object from reopening the
            // door.
            GameInstance.Instance.HandleObjectTransitionToOrigin -= WinningTransitionComplete;
            _AudioSource.clip = _OpenDoorAudioClip;
            _AudioSource.Play();
            PerformCompleteActions();
        }
    }

    public void PerformCompleteActions()
    {
        // So we rotate with the cabinet
        gameObject.transform.parent = _DoorParent;

        _OpenBackAnimation.Play();

        // Disabling these here as well covers the load path, where Start calls this directly
        // without HandlePuzzlesCompleted.
        foreach (var col in _OnWinCollidersToDisable)
        {
            col.enabled = false;
        }
    }

    public void HandleMoveFinished()
    {
        // hasWon stays true only if every rotator reports HasWinningPieces; an empty array counts
        // as a win.
        bool hasWon = true;
        foreach (var rotator in _Rotators)
        {
            if (!rotator.HasWinningPieces)
            {
                hasWon = false;
            }
        }

        if (hasWon)
        {
            // Only the state, save and swipe handlers change here; the door itself opens through
            // the completion and transition handlers.
            _CurrentState = PuzzleState.Completed;
            for (int i = 0; i < _Rotators.Length; i++)
            {
                _Rotators[i].RemoveHandleSwipeEvent();
            }
            _CenterRotator.RemoveHandleSwipeEvent();
            PersistentData.Instance.UpdatePuzzle(this);

            // Make it so we cant interact
            BoxCollider col = GetComponent<BoxCollider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }

    #region IAdvancedPuzzle Implementation
    public bool IsWheelRotating { get; set; }

    public Material PieceSelectedMaterial
    {
        get
        {
            return _PieceSelectedMaterial;
        }
    }

    public Material DefaultMaterial
    {
        get
        {
            return _DefaultMaterial;
        }
    }

    public Transform SubtitlePosition
    {
        get
        {
            return _CustomSubtitlePosition;
        }
    }


    #endregion
}
