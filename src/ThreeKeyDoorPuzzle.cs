using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Final door puzzle: three FinalDoorLock rings, each solved when left at its winning rotation
/// while the player holds its key.
/// Extends from IPuzzle
/// </summary>
public class ThreeKeyDoorPuzzle : MonoBehaviour, IPuzzle
{
    [SerializeField]
    private string _UniqueName = string.Empty;

    private PuzzleState _CurrentState;

    [SerializeField]
    private float _LockRotationInterval = 45f;

    [SerializeField]
    private List<FinalDoorLock> _Locks = new List<FinalDoorLock>();

    /// <summary>
    /// Winning rotation of each lock, by index.
    /// </summary>
    [SerializeField]
    private List<float> _WinningRotations = new List<float>();

    /// <summary>
    /// Inventory item name of each lock's key, by index.
    /// </summary>
    [SerializeField]
    private List<string> _KeyInventoryItemNames = new List<string>();

    [SerializeField]
    private ClockStateMachine _Clock;

    [SerializeField]
    private SelectableObject _SelectableObjectParent;

    public bool LockSelected { get; set; }

    private void Start()
    {
        // Locks solved in an earlier session stay solved.
        bool[] keysUsed = PersistentData.Instance.GetFinalKeysUsed();
        for (int i = 0; i < _Locks.Count; i++)
        {
            _Locks[i].Solved = keysUsed[i];
        }

        _CurrentState = PersistentData.Instance.GetPuzzleState(this);
        if (_CurrentState != PuzzleState.Completed)
        {
            GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
        }
    }

    public void HandlePuzzlesCompleted(string inObjectName)
    {
        if (_SelectableObjectParent && _SelectableObjectParent.UniqueName == inObjectName)
        {
            GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();

            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;
            GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
        }
    }

    /// <summary>
    /// Solves each lock left at its winning rotation (an exact comparison, as for the clock hands)
    /// while its key is held, uses the key up, saves it as used and moves the clock on; all locks
    /// solved completes the puzzle.
    /// </summary>
    public void HandleMoveMade()
    {
        if (_CurrentState == PuzzleState.Unstarted)
        {
            _CurrentState = PuzzleState.Started;
            PersistentData.Instance.UpdatePuzzle(this);
            _Clock.EnableClock();
        }

        int solvedCount = 0;
        bool lockSolved = false;
        for (int i = 0; i < _Locks.Count; i++)
        {
            if (!_Locks[i].Solved && _Locks[i].LocalRot == _WinningRotations[i] && Inventory.Instance.HasPrefab(_KeyInventoryItemNames[i]))
            {
                _Locks[i].Solved = true;
                Inventory.Instance.HandleObjectUsed(_KeyInventoryItemNames[i], false);
                PersistentData.Instance.SetFinalKeyUsed(i);
                lockSolved = true;
            }

            if (_Locks[i].Solved)
            {
                solvedCount++;
            }
        }

        if (lockSolved)
        {
            // The clock shows how many locks are solved; the chime cuts off the winding sound.
            _Clock.SetClockState(solvedCount);
            _Clock.HandleLockSolved();
        }

        if (solvedCount == _Locks.Count)
        {
            _CurrentState = PuzzleState.Completed;
            PersistentData.Instance.UpdatePuzzle(this);
        }
    }

    public float LockRotationInterval
    {
        get { return _LockRotationInterval; }
    }

    public PuzzleState GetCurrentState()
    {
        return _CurrentState;
    }

    public string GetName()
    {
        return _UniqueName;
    }
}
