/*
 * Runs the armoire door's ring puzzle. At Start the persisted state decides which path runs:
 * replay the completion, show ring 1 and listen for completion, or hide ring 1 and wait for
 * StartPuzzle. Each ring move calls HandleMoveMade, which saves Completed once every ring sits at
 * 0 or 360. The win sequence runs when GameInstance raises HandlePuzzlesCompleted for the parent
 * object. The handler locks the rings, forces an exit from the inspector after 2 seconds, and on
 * the object's return to origin runs PerformCompleteActions.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ArmoireDoorPuzzle : MonoBehaviour, IPuzzle
{
    public bool RingSelected { get; set; }
    
    [SerializeField]
    private AudioSource _OnWinAudioSource;

    [SerializeField]
    private SelectableObject _SelectableObjectParent = null;

    [SerializeField]
    private Transform _DoorParent = null;

    [SerializeField]
    private string _UniqueName = string.Empty;

    [SerializeField]
    private Transform _CustomSubtitlePosition;

    [SerializeField]
    private Transform _InUseSubtitlePosition;

    [SerializeField]
    private GameObject _RandomArmoireSFX;

    [SerializeField]
    private List<ArmoireDoorPuzzleRing> _PuzzleRings = new List<ArmoireDoorPuzzleRing>();

    [SerializeField]
    private List<Animation> _OnWinAnimations = new List<Animation>();

    [SerializeField]
    private List<Collider> _CollidersToDisableOnVictory = new List<Collider>();

    /// <summary>
    /// Degrees per swipe, which each ring reads through WheelDegreeInterval.
    /// </summary>
    [SerializeField]
    private float _DegreeInterval = 20f;

    /// <summary>
    /// In-memory state, saved through PersistentData.UpdatePuzzle and replaced by the saved value
    /// at Start.
    /// </summary>
    private PuzzleState _CurrentState = PuzzleState.Unstarted;

    private bool _HasGivenHint = false;

    public float WheelDegreeInterval
    {
        get { return _DegreeInterval; }
    }

    public SelectableObject SelectableObjectParent
    {
        get { return _SelectableObjectParent; }
    }

    public void StartPuzzle()
    {
        _CurrentState = PuzzleState.Started;
        // _PuzzleRings needs at least two entries; ring 1 stays hidden until the puzzle is
        // started.
        _PuzzleRings[1].gameObject.SetActive(true);
        PersistentData.Instance.UpdatePuzzle(this);
        GameInstance.Instance.Subtitles.TryShowSubtitle("MissingArmoireLockPlaced", 3f, _CustomSubtitlePosition, false);

        GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
    }

    private void HandleObjectBeingExamined(string inExaminedObjectName)
    {

        // The examine event fires for any object, so the hint shows only when it names this
        // puzzle's selectable parent.
        if (inExaminedObjectName == _SelectableObjectParent.UniqueName)
        {
            GameInstance.Instance.Subtitles.TryShowSubtitle("ArmoireLockHint", 0f, _InUseSubtitlePosition, true);
        }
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
        get { return _CustomSubtitlePosition; }
    }

    void Start()
    {
        _CurrentState = PersistentData.Instance.GetPuzzleState(this);

        if (GetCurrentState() == PuzzleState.Completed)
        {
            // When the saved state is Completed, the end state is applied at once, skipping the
            // inspector and win-audio steps.
            PerformCompleteActions();
        }
        else if (GetCurrentState() == PuzzleState.Started)
        {
            _PuzzleRings[1].gameObject.SetActive(true);
            GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
            GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
        }
        else
        {
            _PuzzleRings[1].gameObject.SetActive(false);

            GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
        }
    }

    public void HandlePuzzlesCompleted(string inObjectName)
    {

        // Completion is broadcast for any object, so this matches on the parent's unique name and
        // skips a missing parent.
        if (_SelectableObjectParent && _SelectableObjectParent.UniqueName == inObjectName)
        {

            GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();

            // Unsubscribing first keeps a repeated broadcast from rerunning the win sequence.
            GameInstance.Instance.HandlePuzzlesCompleted -= HandlePuzzlesCompleted;

            foreach (ArmoireDoorPuzzleRing theRing in _PuzzleRings)
            {
                // Disabling ring colliders stops further highlighting and swiping once the puzzle
                // is won.
                Collider col = theRing.GetComponent<Collider>();
                if (col != null)
                {
                    col.enabled = false;
                }
            }

            // Leaving the inspector cancels the pending forced exit, and the return to origin
            // triggers PerformCompleteActions.
            GameInstance.Instance.HandleLeavingObjectInspector += HandleLeavingObjectInspector;
            GameInstance.Instance.HandleObjectTransitionToOrigin += WinningTransitionComplete;
            StartCoroutine(ForceExitAfterWin());
        }

    }

    IEnumerator ForceExitAfterWin()
    {
        yield return new WaitForSeconds(2f);
        GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
    }

    private void HandleLeavingObjectInspector()
    {
        // StopAllCoroutines stops every coroutine on this behaviour, including ForceExitAfterWin
        // when it is still waiting.
        StopAllCoroutines();
        GameInstance.Instance.HandleLeavingObjectInspector -= HandleLeavingObjectInspector;
    }

    private void WinningTransitionComplete(string inSelectableObjectName)
    {
        if (_SelectableObjectParent.UniqueName == inSelectableObjectName)
        {
            GameInstance.Instance.HandleObjectTransitionToOrigin -= WinningTransitionComplete;
            PerformCompleteActions();
        }
    }

    private void PerformCompleteActions()
    {
        // Reparenting makes this object follow the door's transform.
        transform.parent = _DoorParent;

        foreach (Collider col in _CollidersToDisableOnVictory)
        {
            col.enabled = false;
        }

        foreach (Animation anim in _OnWinAnimations)
        {
            anim.Play();
        }

        Destroy(_RandomArmoireSFX);
        _OnWinAudioSource.Play();
    }

    public void HandleMoveMade()
    {
        bool puzzleComplete = true;
        foreach (ArmoireDoorPuzzleRing theRing in _PuzzleRings)
        {
            // A ring counts as solved at either 0 or 360, because wrapping can land on both; a
            // ring at 340 turned by 20 stays at 360.
            if (theRing.LocalXRot != 0 && theRing.LocalXRot != 360f)
            {
                puzzleComplete = false;
                break;
            }
        }

        if (puzzleComplete)
        {
            // Only the state is saved here; the win steps in this class run from the
            // HandlePuzzlesCompleted handler.
            GameInstance.Instance.Subtitles.ImmediateFadeOut();
            _CurrentState = PuzzleState.Completed;
            PersistentData.Instance.UpdatePuzzle(this);
        }
    }

    public float GetClosestValidDegree(float inDegree)
    {
        // This snaps to multiples of 30 whatever _DegreeInterval is. For example, 44 divided by 30
        // rounds to 1, giving 30. 350 divided by 30 rounds to 12, giving 360, which is reported as
        // 0.
        float intervalCount = Mathf.Round(inDegree / 30f);
        float theDegree = intervalCount * 30f;

        if (theDegree == 360f)
        {
            theDegree = 0f;
        }
        return theDegree;
    }


    void Update()
    {

    }
}
