using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

/// <summary>
/// Combination lock puzzle: each wheel's rotation maps to a digit, and the puzzle completes when
/// every wheel matches its winning value by index.
/// </summary>
public class ComboLockPuzzle : MonoBehaviour, IPuzzle
{
    private PuzzleState _CurrentState;

    /// <summary>
    /// The object that lets us select this puzzle
    /// </summary>
    [SerializeField] private SelectableObject _SelectableObject;

    /// <summary>
    /// What to select after all wheels are set
    /// </summary>
    [SerializeField] private GameObject _ObjectToSelectOnWin;

    /// <summary>
    /// The name of this puzzle, make sure that its unique
    /// </summary>
    [SerializeField] private string _UniqueName = string.Empty;

    /// <summary>
    /// List of the different wheels in this puzzle
    /// </summary>
    [SerializeField] private List<ComboLockPuzzleWheel> _Wheels = new List<ComboLockPuzzleWheel>();

    /// <summary>
    /// List of the winning values for the wheels
    /// </summary>
    [SerializeField] private List<int> _WinningValues = new List<int>();

    [SerializeField]
    private List<Collider> _CollidersToDisableOnVictory = new List<Collider>();

    /// <summary>
    /// The data for this puzzle lock
    /// </summary>
    private Dictionary<Vector3, int> _WheelRotationValueLookup = new Dictionary<Vector3, int>();


    /// <summary>
    /// Returns the state of this puzzle
    /// </summary>
    /// <returns></returns>
    public PuzzleState GetCurrentState()
    {
        return _CurrentState;
    }

    /// <summary>
    /// Returns the unique name for this puzzle
    /// </summary>
    /// <returns></returns>
    public string GetName()
    {
        return _UniqueName;
    }

    // Use this for initialization
    void Start()
    {
        // Each digit is a 36 degree step; Unity reports some x rotations as (180 - x, 180, 180),
        // so both forms are keyed. For example digit 1 is stored as (36, 180, 180) and digit 4 as
        // (36, 0, 0).
        _WheelRotationValueLookup.Clear();
        _WheelRotationValueLookup.Add(new Vector3(0, 180f, 180f), 0);
        _WheelRotationValueLookup.Add(new Vector3(36, 180f, 180f), 1);
        _WheelRotationValueLookup.Add(new Vector3(72, 180f, 180f), 2);
        _WheelRotationValueLookup.Add(new Vector3(72, 0f, 0), 3);
        _WheelRotationValueLookup.Add(new Vector3(36, 0f, 0), 4);
        _WheelRotationValueLookup.Add(new Vector3(0, 0, 0), 5);
        _WheelRotationValueLookup.Add(new Vector3(324, 0, 0), 6);
        _WheelRotationValueLookup.Add(new Vector3(288, 0, 0), 7);
        _WheelRotationValueLookup.Add(new Vector3(288, 180f, 180f), 8);
        _WheelRotationValueLookup.Add(new Vector3(324, 180f, 180f), 9);

        // The saved state decides whether the lock is shown already solved or still listens for
        // moves.
        _CurrentState = PersistentData.Instance.GetPuzzleState(this);

        if (GetCurrentState() == PuzzleState.Completed)
        {
            foreach (var collider in _CollidersToDisableOnVictory)
            {
                collider.enabled = false;
            }

            // A solved lock skips the win transition and only makes the next object selectable
            // again.
            _ObjectToSelectOnWin.GetComponent<Collider>().enabled = true;
        }
        else
        {
            // Wheels only get their parent here, so on a completed puzzle a wheel's CurrentValue
            // has no parent to query.
            GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
            for (int i = 0; i < _Wheels.Count; i++)
            {
                _Wheels[i].PuzzleParent = this;
            }
        }
    }

    /// <summary>
    /// Wheels are compared by index, so _WinningValues must have at least as many entries as
    /// _Wheels.
    /// </summary>
    public void HandleMoveMade()
    {
        bool hasWon = true;
        for (int i = 0; i < _Wheels.Count; i++)
        {
            if (_Wheels[i].CurrentValue != _WinningValues[i])
            {
                hasWon = false;
                break;
            }
        }

        if (hasWon)
        {
            // Completion is only saved here; the win sequence starts later, when
            // HandlePuzzlesCompleted names this puzzle's selectable object.
            _CurrentState = PuzzleState.Completed;
            PersistentData.Instance.UpdatePuzzle(this);
        }
    }

    public void HandlePuzzlesCompleted(string inObjectName)
    {
        if (_SelectableObject && _SelectableObject.UniqueName == inObjectName)
        {
            GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();
            // Unsubscribing first keeps the win audio and exit from running twice.
            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;

            GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();

            // The colliders change only after the object has finished returning to its origin.
            GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
        }
    }

    private void WinningTransitionComplete(string inSelectableObjectName)
    {
        if (_SelectableObject.UniqueName == inSelectableObjectName)
        {
            GameInstance.Instance.HandleObjectTransitionToOrigin -= WinningTransitionComplete;
            PerformCompleteActions();
        }
    }

    /// <summary>
    /// Perform required actions for when the puzzle is winned
    /// </summary>
    private void PerformCompleteActions()
    {
        foreach (var collider in _CollidersToDisableOnVictory)
        {
            collider.enabled = false;
        }

        _ObjectToSelectOnWin.GetComponent<Collider>().enabled = true;
        // Selecting the next object right away moves the player on without another click.
        _ObjectToSelectOnWin.GetComponent<ISelectable>().OnSelected();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Gets the value for the specified puzzle wheel rotation
    /// </summary>
    /// <param name="inRotation"></param>
    /// <returns></returns>
    public int GetValueForRotation(Vector3 inRotation)
    {
        // Rounding absorbs float error in eulerAngles, such as 35.9999 becoming 36 and 359.9999
        // becoming 0, so the exact-match lookup can succeed.
        Vector3 roundedRotation = new Vector3(Mathf.Round(inRotation.x) % 360f, Mathf.Round(inRotation.y) % 360f, Mathf.Round(inRotation.z) % 360f);
        int value;
        if (_WheelRotationValueLookup.TryGetValue(roundedRotation, out value))
        {
            return value;
        }

        Debug.LogError("Unsupported combo Lock Puzzle Rotation: " + inRotation);
        // -1 never equals a digit from 0 to 9, so an unmapped rotation can never count as a win.
        return -1;
    }
}
