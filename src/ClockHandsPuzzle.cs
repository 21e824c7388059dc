/*
 * Keeps the clock puzzle's state in PersistentData and judges the two ClockHand angles against the
 * winning ones. Each hand release calls HandleMoveMade, which marks the puzzle Started on the
 * first move and Completed when both angles match exactly. The win is acted on when GameInstance
 * raises HandlePuzzlesCompleted for the parent selectable: win audio plays and the item is exited.
 * Once the item is back at its origin, the gem drawer opens and HandlePuzzleState disables the
 * post-win colliders.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Clock hands puzzle.
/// Extends from IPuzzle
/// </summary>

public class ClockHandsPuzzle : MonoBehaviour, IPuzzle
{
    [SerializeField]
    private string _UniqueName = string.Empty;

    /// <summary>
    /// Shared by both ClockHand instances so that only one is selected at a time.
    /// </summary>
    public bool HandSelected = false;
    private PuzzleState _CurrentState;

    [SerializeField]
    private float _WinningMinuteHandRotation;

    [SerializeField]
    private float _WinningHourHandRotation;

    [SerializeField]
    private float _DegreeInterval = 20f;

    [SerializeField]
    private ClockHand _MinuteHand;

    [SerializeField]
    private ClockHand _HourHand;

    [SerializeField]
    private List<Collider> _PostWinCollidersToDisable = new List<Collider>();

    [SerializeField]
    private Transform _CustomSubtitlePosition;

    [SerializeField]
    private SelectableObject _SelectableObjectParent;

    [SerializeField]
    private DrawerSelector _GemDrawer;

    [SerializeField]
    private Collider _GemDrawerBlocker;

    private void Start()
    {
        HandlePuzzleState();
    }

    private void Update()
    {
    }

    private void HandlePuzzleState()
    {
        PuzzleState pState = PersistentData.Instance.GetPuzzleState(this);
        _CurrentState = pState;
        // Completed disables the listed colliders and the drawer blocker; any other state
        // subscribes for the completion event instead.
        if (pState == PuzzleState.Completed)
        {
            foreach (Collider col in _PostWinCollidersToDisable)
            {
                col.enabled = false;
            }
            _GemDrawerBlocker.enabled = false;
        }
        else
        {
            //Listen for event to remove objects
            GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
        }
    }

    public void HandlePuzzlesCompleted(string inObjectName)
    {
        if (_SelectableObjectParent && _SelectableObjectParent.UniqueName == inObjectName)
        {
            GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();

            // Unsubscribed first so the win sequence runs once; the drawer then waits for the
            // origin-return event.
            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
            GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
            GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
        }
    }

    private void WinningTransitionComplete(string inSelectableObjectName)
    {
        if (_SelectableObjectParent.UniqueName == inSelectableObjectName)
        {
            GameInstance.Instance.HandleObjectTransitionToOrigin -= WinningTransitionComplete;
            _GemDrawer.OnSelected();
            // Reruns with the now saved Completed state, so the colliders are disabled and no new
            // subscription is made.
            HandlePuzzleState();
        }
    }

    public void HandleMoveMade()
    {
        if (_CurrentState == PuzzleState.Unstarted)
        {
            _CurrentState = PuzzleState.Started;
            PersistentData.Instance.UpdatePuzzle(this);
        }

        bool successState = false;

        Debug.Log("Hour Rot: " + _HourHand.LocalRotation);
        Debug.Log("Min Rot: " + _MinuteHand.LocalRotation);
        // This is exact float equality, so a winning value must be one the hands can reach, within
        // 0 to 360, such as 0 instead of 360.
        if (_HourHand.LocalRotation == _WinningHourHandRotation && 
            _MinuteHand.LocalRotation == _WinningMinuteHandRotation)
        {
            successState = true;
        }
        
        if (successState)
        {
            _CurrentState = PuzzleState.Completed;
            PersistentData.Instance.UpdatePuzzle(this);
        }
    }

    public float WheelDegreeInterval
    {
        get { return _DegreeInterval; }
    }

    public PuzzleState GetCurrentState()
    {
        return _CurrentState;
    }

    public string GetName()
    {
        return _UniqueName;
    }

    public Transform SubtitlePosition
    {
        get
        {
            return _CustomSubtitlePosition;
        }
    }
}
