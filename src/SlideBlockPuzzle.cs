/*
 * Implements a sliding-block puzzle on a grid of width × height cells. The grid is tracked as a
 * flat occupancy list that the pieces update through SetPuzzlePosStatus. Before each swipe a piece
 * calls IsMoveAvailable, which shifts its cells one step, clears its own cells in a copy of the
 * board and checks that every target cell is in range and free. After each move,
 * HandleMoveCompleted records whether the winner piece covers every cell in _WinnerPieceLocation;
 * while that holds, a downward swipe of the winner completes, saves and animates the puzzle.
 * Examination events from GameInstance swap the piece materials and let a button release drop
 * every piece's selection. PuzzlePos holds one integer cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlideBlockPuzzle : MonoBehaviour, IPuzzle
{
    /// <summary>
    /// The board list gets width × height entries, 20 with the defaults, addressed through
    /// Utils.ConvertXYTo1DIndex using this width.
    /// </summary>
    [SerializeField]
    private int _BoardWidth = 5;

    [SerializeField]
    private int _BoardHeight = 4;

    [SerializeField]
    private SlideBlockPuzzlePiece _WinnerPiece = null;

    [SerializeField]
    private List<SlideBlockPuzzlePiece>_PuzzlePieces = new List<SlideBlockPuzzlePiece>();

    [SerializeField]
    private List<AudioClip> _PuzzlePieceMoveAudioClips = new List<AudioClip>();

    [SerializeField]
    private string _PuzzleName;

    [SerializeField]
    private SelectableObject _ParentObject;

    [SerializeField]
    private AudioSource _PuzzlePieceMoveAudioSource;

    [SerializeField]
    private Transform _CustomSubtitlePosition;

    [SerializeField]
    private Material _DefaultPuzzlePieceMaterial;

    [SerializeField]
    private Material _InspectionPuzzlePieceMaterial;

    /// <summary>
    /// One entry per cell, true while a piece covers it; it is filled only in Start, and only when
    /// the puzzle is not already completed.
    /// </summary>
    private List<bool> _BoardState = new List<bool>();

    /// <summary>
    /// True while the parent object is being examined; during that time Update releases every piece
    /// when the controller click comes up.
    /// </summary>
    private bool _ShouldListenForControllerUnSelect = false;

    [Header("On Win Effects")]

    [SerializeField]
    private Animation _LockAnimation;

    private PuzzleState _PuzzleState = PuzzleState.Unstarted;

    [SerializeField]
    private AudioSource _WinAudio = null;

    [SerializeField]
    private GameObject _WinnerPieceParent;

    [SerializeField]
    private Vector3 _WinningPieceLocalPosition = Vector3.zero;

    [SerializeField]
    private List<Vector2> _WinnerPieceLocation = new List<Vector2>();

    public GameObject WinnerPieceParent
    {
        get { return _WinnerPieceParent; }
    }

    /// <summary>
    /// Recomputed after every non-winning move; the winning swipe is accepted only while this is
    /// true.
    /// </summary>
    public bool IsWinnerInCorrectSpot { get; private set; }

    /// <summary>
    /// When set, Start marks the puzzle Completed and saves it, so it always loads already solved.
    /// </summary>
    [Header("HACK TO EFFECTIVLEY DISABLE THIS PUZZLE")]
    [SerializeField]
    private bool _WinOverride = false;

    private void Start()
    {
        // A completed state skips board setup and the examination event subscriptions entirely.
        _PuzzleState = PersistentData.Instance.GetPuzzleState(this);

        if(_WinOverride)
        {
            _PuzzleState = PuzzleState.Completed;
            PersistentData.Instance.UpdatePuzzle(this);
        }

        if (_PuzzleState == PuzzleState.Completed)
        {
            // Reproduces the end of a live win: the winner is placed in the winning slot and the
            // lock animation plays.
            _WinnerPiece.transform.parent = WinnerPieceParent.transform;
            _WinnerPiece.transform.localPosition = _WinningPieceLocalPosition;
            _LockAnimation.Play();
            DisableAllColliders();
        }

        else
        {
            GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
            GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;

            //Generate Board Positions
            _BoardState.Clear();
            // Every cell starts empty, then each piece's starting cells are marked.
            for (int boardPosIndex = 0; boardPosIndex < _BoardWidth * _BoardHeight; boardPosIndex++)
            {
                _BoardState.Add(false);
            }

            //Check initial setup
            foreach (SlideBlockPuzzlePiece puzzlePiece in _PuzzlePieces)
            {
                foreach (PuzzlePos pos in puzzlePiece.CurrentPositions)
                {
                    // An overlap only logs an error; the cell stays marked and setup continues.
                    if (GetPuzzlePosStatus(pos) == true) { Debug.LogError("Puzzle Piece is overlapping @ X: " + pos.X + " Y: " + pos.Y); }
                    SetPuzzlePosStatus(pos, true);
                }

                // Gives each piece the board it checks moves and completion against; piece
                // overrides use it from then on.
                puzzlePiece.PuzzleParent = this;
            }
        }
    }

    private void HandleObjectBeingExamined(string inSelectableObjectName)
    {
        // The events carry the name of the examined object, so the puzzle reacts only when that
        // object is its own parent.
        if(_ParentObject.UniqueName == inSelectableObjectName)
        {
            _ShouldListenForControllerUnSelect = true;

            foreach(var puzzlePiece in _PuzzlePieces)
            {
                puzzlePiece.SetBlockMaterial(_InspectionPuzzlePieceMaterial);
            }
        }
    }

    private void HandleLeavingObjectExamined(string inSelectableObjectName)
    {
        if (_ParentObject.UniqueName == inSelectableObjectName)
        {
            _ShouldListenForControllerUnSelect = false;

            foreach (var puzzlePiece in _PuzzlePieces)
            {
                puzzlePiece.SetBlockMaterial(_DefaultPuzzlePieceMaterial);
            }
        }
    }

    private void UnSelectAllPuzzlePieces()
    {
        foreach (var puzzlePiece in _PuzzlePieces)
        {
            puzzlePiece.OnUnSelected();
        }
    }

    private void Update()
    {
        if(_ShouldListenForControllerUnSelect)
        {
            // A released click drops the selection on every piece at once, ending any drag in
            // progress.
            if(GvrController.ClickButtonUp)
            {
                UnSelectAllPuzzlePieces();
            }
        }
    }

    public void DisableAllColliders()
    {
        // Requires a Collider on this object and on every piece in the list.
        this.GetComponent<Collider>().enabled = false;

        foreach (var puzzlePiece in _PuzzlePieces)
        {
            puzzlePiece.GetComponent<Collider>().enabled = false;
        }
    }

    public void HandleWin()
    {
        // Marked and saved before the effects, so pieces checking GetCurrentState and any reload
        // already see Completed.
        _PuzzleState = PuzzleState.Completed;
        PersistentData.Instance.UpdatePuzzle(this);

        GameInstance.Instance.CurrentPlayer.PlayPuzzleWinAudio();
        DisableAllColliders();

        if (_WinAudio != null)
        {
            _WinAudio.Play();
        }

        GameInstance.Instance.CurrentPlayer.BlockRayCast = false;

        // Subscribes before starting the transition, so the lock animation plays once the object
        // is back at its original rotation. The handler then unsubscribes itself, so it runs once.
        GameInstance.Instance.HandleObjectReturnedToOriginalRotation += HandlePostWinRotation;
        _ParentObject.TransitionToOriginalRotation(SelectableObject.State.InUse);
    }

    private void HandlePostWinRotation()
    {
        _LockAnimation.Play();
        GameInstance.Instance.HandleObjectReturnedToOriginalRotation -= HandlePostWinRotation;
    }

    public void HandleMoveCompleted(bool inIsWinningMove)
    {
        if (inIsWinningMove == true)
        {
            HandleWin();
        }

        else
        {
            // The first non-winning move shows a one-time subtitle and sets Started; this change
            // is not saved here.
            if (_PuzzleState == PuzzleState.Unstarted)
            {
                GameInstance.Instance.CurrentPlayer.Subtitles.TryShowSubtitle("FirstJewelBoxPuzzleInteraction", 4.0f, _CustomSubtitlePosition, false);
                _PuzzleState = PuzzleState.Started;
            }

            IsWinnerInCorrectSpot = true;

            // Each target cell must be covered by some winner cell. For example, targets
            // (1,0),(2,0) against winner cells (1,0),(2,0),(1,1),(2,1) give true, but without
            // (2,0) they give false. Extra winner cells do not matter, and an empty target list
            // gives true.
            for (int i = 0; i < _WinnerPieceLocation.Count; i++)
            {
                bool bInPos = false;

                foreach (var pos in _WinnerPiece.CurrentPositions)
                {
                    if (pos.IsEqual(_WinnerPieceLocation[i]))
                    {
                        bInPos = true;
                    }
                }

                if (bInPos == false)
                {
                    IsWinnerInCorrectSpot = false;
                    break;
                }
            }
        }
    }

    #region Board State

    public void SetPuzzlePosStatus(PuzzlePos inPuzzlePos, bool inValue)
    {
        // There is no range check here, so callers must pass on-board cells.
        _BoardState[Utils.ConvertXYTo1DIndex(inPuzzlePos.X, inPuzzlePos.Y, _BoardWidth)] = inValue;
    }

    bool IsPuzzlePosInRange(PuzzlePos inPuzzlePos)
    {
        int index = Utils.ConvertXYTo1DIndex(inPuzzlePos.X, inPuzzlePos.Y, _BoardWidth);

        // X is checked against the width directly, and the converted index is checked against the
        // board size; Y is bounded only through the index.
        if (inPuzzlePos.X < 0 || inPuzzlePos.X >= _BoardWidth || index < 0 || index >= _BoardState.Count)
        {
            return false;
        }

        return true;
    }

    bool GetPuzzlePosStatus(PuzzlePos inPuzzlePos, List<bool> inBoardState)
    {
        int index = Utils.ConvertXYTo1DIndex(inPuzzlePos.X, inPuzzlePos.Y, _BoardWidth);

        // Indexes directly, so callers test range first; both IsMoveAvailable overloads do this
        // through the short-circuiting ||.
        return inBoardState[index];
    }

    bool GetPuzzlePosStatus(PuzzlePos inPuzzlePos)
    {
        return GetPuzzlePosStatus(inPuzzlePos, _BoardState);
    }

    #endregion

    /// <summary>
    /// Checks each cell against the live board, so cells the moving piece itself occupies count as
    /// blocked; an empty list returns true.
    /// </summary>
    public bool IsMoveAvailable(List<PuzzlePos> inPositionsNeeded)
    {
        foreach (var pos in inPositionsNeeded)
        {
            if (IsPuzzlePosInRange(pos) == false || GetPuzzlePosStatus(pos) == true)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsMoveAvailable(SwipeType inSwipeType, SlideBlockPuzzlePiece inPieceToMove, out bool isWinningMove)
    {
        List<PuzzlePos> positionsToCheck = new List<PuzzlePos>();
        List<PuzzlePos> currentPositions = inPieceToMove.CurrentPositions;

        //Trigger win if winner has the correct positions and moves down (player can only move down)
        if (IsWinnerInCorrectSpot == true && inPieceToMove == _WinnerPiece && inSwipeType == SwipeType.VerticalNegative)
        {
            // Returns before any board check or move sound, so the winning swipe ignores whatever
            // lies below the piece.
            isWinningMove = true;
            return true;
        }

        isWinningMove = false;

        // Each swipe shifts every cell of the piece by one; for example, HorizontalNegative on
        // cells (2,1),(2,2) checks (1,1),(1,2).
        switch (inSwipeType)
        {
            case SwipeType.HorizontalNegative:
            {
                foreach (PuzzlePos currentPos in currentPositions)
                {
                    Debug.Log("Pos Check: " + currentPos.X + "," + currentPos.Y);

                    positionsToCheck.Add(new PuzzlePos(new Vector2(currentPos.X - 1, currentPos.Y)));
                }

                break;
            }

            case SwipeType.HorizontalPositive:
            {
                foreach (PuzzlePos currentPos in currentPositions)
                {
                    Debug.Log("Pos Check: " + currentPos.X + "," + currentPos.Y);

                    positionsToCheck.Add(new PuzzlePos(new Vector2(currentPos.X + 1, currentPos.Y)));
                }

                break;
            }

            case SwipeType.VerticalNegative:
            {
                Debug.Log("VerticalNegative");
                foreach (PuzzlePos currentPos in currentPositions)
                {
                    Debug.Log("Pos Check: " + currentPos.X + "," + currentPos.Y);
                    positionsToCheck.Add(new PuzzlePos(new Vector2(currentPos.X, currentPos.Y - 1)));
                }

                break;
            }

            case SwipeType.VerticalPositive:
            {
                Debug.Log("VerticalPositive");
                foreach (PuzzlePos currentPos in currentPositions)
                {
                    Debug.Log("Pos Check: " + currentPos.X + "," + currentPos.Y);
                    positionsToCheck.Add(new PuzzlePos(new Vector2(currentPos.X, currentPos.Y + 1)));
                }

                break;
            }
        }

        foreach (PuzzlePos pos in positionsToCheck)
        {
            Debug.Log("Converted Index is: " + Utils.ConvertXYTo1DIndex(pos.X, pos.Y, _BoardWidth));
        }

        // A copy is used so the piece's own cells can be cleared without touching the real board.
        // For example, a piece on (2,1),(2,2) swiped VerticalPositive targets (2,2),(2,3), and
        // (2,2) must not count as blocked.
        List<bool> boardStateCopy = GetBoardStateCopy();

        //Remove positions that the piece is currently in
        foreach (PuzzlePos pos in currentPositions)
        {
            // Indexes without a range check, so the piece's current cells must lie on the board.
            boardStateCopy[Utils.ConvertXYTo1DIndex(pos.X, pos.Y, _BoardWidth)] = false;
        }

        foreach (PuzzlePos pos in positionsToCheck)
        {
            if (IsPuzzlePosInRange(pos) == false || GetPuzzlePosStatus(pos, boardStateCopy) == true)
            {
                return false;
            }
        }

        //Play piece move audio here at random
        var index = UnityEngine.Random.Range(0, _PuzzlePieceMoveAudioClips.Count);

        _PuzzlePieceMoveAudioSource.clip = _PuzzlePieceMoveAudioClips[index];
        _PuzzlePieceMoveAudioSource.Play();
        return true;
    }

    /// <summary>
    /// Copies element by element, so changes to the result never reach _BoardState.
    /// </summary>
    public List<bool> GetBoardStateCopy()
    {
        List<bool> boardStateCopy = new List<bool>();

        foreach (bool boardValue in _BoardState)
        {
            boardStateCopy.Add(boardValue);
        }

        return boardStateCopy;
    }

    public PuzzleState GetCurrentState()
    {
        return _PuzzleState;
    }

    public string GetName()
    {
        return _PuzzleName;
    }
}

/// <summary>
/// A mutable grid cell. Building one from a Vector2 truncates toward zero, so (1.9, -0.5) becomes
/// (1, 0).
/// </summary>
public class PuzzlePos
{
    public PuzzlePos(Vector2 inVector2)
    {
        X = (int)inVector2.x;
        Y = (int)inVector2.y;
    }

    /// <summary>
    /// Shifts the cell in place; UpdateCurrentPositions clears the old board cell before calling
    /// this.
    /// </summary>
    public void UpdatePos(int inXOffset, int inYOffset)
    {
        X += inXOffset;
        Y += inYOffset;
    }

    /// <summary>
    /// Truncates the vector the same way the constructor does before comparing, so (1.6, 0.2)
    /// equals cell (1, 0).
    /// </summary>
    public bool IsEqual(Vector2 inVector2)
    {
        var comparison = new PuzzlePos(inVector2);

        return comparison.X == X && comparison.Y == Y;
    }

    public int X { get; set; }
    public int Y { get; set; }
}
