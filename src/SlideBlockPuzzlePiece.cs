/*
 * Turns cursor drags into one-cell moves of a sliding-block piece. While the piece is selected,
 * Update measures the cursor's x/y distance from the drag origin. Past the threshold, OnPieceMoved
 * asks the parent SlideBlockPuzzle whether the move fits. If it does, the piece shifts its
 * transform, updates the board through UpdateCurrentPositions and resets the origin. Interaction
 * stops once the parent reports Completed, and highlight and select also require the player to be
 * at _OptionalWaypointRequirement.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlideBlockPuzzlePiece : SelectableInteractor
{
    private enum State
    {
        Stationary,
        Moving
    }

    /// <summary>
    /// Starting cells in board coordinates; they are copied into _CurrentPositions the first time
    /// CurrentPositions is read.
    /// </summary>
    [SerializeField]
    private List<Vector2> _InitialPositions = new List<Vector2>();
    /// <summary>
    /// Assigned by the puzzle's Start; every override dereferences it, so it must be set before any
    /// interaction.
    /// </summary>
    public SlideBlockPuzzle PuzzleParent { get; set; }

    private List<PuzzlePos> _CurrentPositions = new List<PuzzlePos>();

    /// <summary>
    /// Local-space distance for one cell; the drag threshold below uses the same value.
    /// </summary>
    private float _PuzzleMoveAmount = 0.0308f;

    private bool _IsSelected;

    /// <summary>
    /// Cursor world x/y at selection or at the last successful move; drag distances are measured
    /// from here.
    /// </summary>
    private Vector2 _StartPosition = Vector2.zero;
    private float _MoveThreshold = 0.0308f;

    public override void OnHighlighted()
    {
        if(PuzzleParent.GetCurrentState() != PuzzleState.Completed)
        {
            if(GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _OptionalWaypointRequirement)
            {
                base.OnHighlighted();
            }
        }
    }

    public override void OnUnHighlighted()
    {
        if (PuzzleParent.GetCurrentState() != PuzzleState.Completed)
        {
            base.OnUnHighlighted();
        }
    }

    public override void OnSelected()
    {
        if (PuzzleParent.GetCurrentState() != PuzzleState.Completed)
        {
            if(GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _OptionalWaypointRequirement)
            {
                base.OnSelected();
                _IsSelected = true;
                _StartPosition = new Vector2(GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.x, GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y);
            }
        }
    }

    public override void OnUnSelected()
    {
        if (PuzzleParent.GetCurrentState() != PuzzleState.Completed)
        {
            base.OnUnHighlighted();
            base.OnUnSelected();
            _IsSelected = false;
            _StartPosition = Vector2.zero;
        }
    }

    public void SetBlockMaterial(Material inMaterial)
    {
        foreach(var renderer in _Renderers)
        {
            renderer.material = inMaterial;
        }
    }

    private void OnPieceMoved(SwipeType inSwipeType)
    {
        bool isWinningMove;

        if (PuzzleParent.GetCurrentState() != PuzzleState.Completed)
        {
            if (PuzzleParent.IsMoveAvailable(inSwipeType, this, out isWinningMove) == true)
            {
                // A winning move slides the piece two cell lengths along -z, restores
                // _DefaultMaterial and reparents it to WinnerPieceParent; its board cells are left
                // unchanged.
                if (isWinningMove == true)
                {
                    Vector3 newLocalPosition = transform.localPosition;
                    newLocalPosition.z -= _PuzzleMoveAmount * 2.0f;
                    transform.localPosition = newLocalPosition;

                    foreach (var renderer in _Renderers)
                    {
                        renderer.material = _DefaultMaterial;
                    }

                    transform.parent = PuzzleParent.WinnerPieceParent.transform;
                }

                else if (inSwipeType == SwipeType.HorizontalPositive)
                {
                    // Board X and local x run in opposite directions: HorizontalPositive lowers
                    // local x while adding 1 to cell X. Update produces HorizontalNegative for a
                    // cursor moving toward positive x, and the vertical branches flip the same way
                    // between Y and z.
                    Vector3 newLocalPosition = transform.localPosition;
                    newLocalPosition.x -= _PuzzleMoveAmount;
                    transform.localPosition = newLocalPosition;

                    if (isWinningMove == false)
                    {
                        UpdateCurrentPositions(1, 0);
                    }
                }

                else if (inSwipeType == SwipeType.HorizontalNegative)
                {
                    Vector3 newLocalPosition = transform.localPosition;
                    newLocalPosition.x += _PuzzleMoveAmount;
                    transform.localPosition = newLocalPosition;

                    if (isWinningMove == false)
                    {
                        UpdateCurrentPositions(-1, 0);
                    }
                }

                else if (inSwipeType == SwipeType.VerticalNegative)
                {
                    Vector3 newLocalPosition = transform.localPosition;
                    newLocalPosition.z -= _PuzzleMoveAmount;
                    transform.localPosition = newLocalPosition;

                    if (isWinningMove == false)
                    {
                        UpdateCurrentPositions(0, -1);
                    }
                }

                else if (inSwipeType == SwipeType.VerticalPositive)
                {
                    Vector3 newLocalPosition = transform.localPosition;
                    newLocalPosition.z += _PuzzleMoveAmount;
                    transform.localPosition = newLocalPosition;

                    if (isWinningMove == false)
                    {
                        UpdateCurrentPositions(0, 1);
                    }
                }


                // The drag origin is reset only after a successful move, so each further cell
                // needs another full threshold. A blocked move keeps the old origin and is retried
                // every frame.
                _StartPosition = new Vector2(GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.x, GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y);

                // Reported after the board update, so the winner-spot check sees the new cells.
                PuzzleParent.HandleMoveCompleted(isWinningMove);
            }
        }
    }
    
    public List<PuzzlePos> CurrentPositions
    {
        get
        {
            // Filled lazily on first read; an empty _InitialPositions leaves the list empty, so
            // the copy is attempted again on every read.
            if(_CurrentPositions.Count == 0)
            {
                foreach(var initialPos in _InitialPositions)
                {
                    _CurrentPositions.Add(new PuzzlePos(initialPos));
                }
            }

            return _CurrentPositions;
        }
    }

    public void Update()
    {
        if (_IsSelected)
        {
            float horizontalDistance = GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.x - _StartPosition.x;
            float verticalDistance = GameInstance.Instance.CurrentPlayer.InteractionCursor.transform.position.y - _StartPosition.y;

            // Both axes are tested in the same frame using distances measured beforehand, so a
            // diagonal drag can try a horizontal and a vertical move together.
            if (Mathf.Abs(horizontalDistance) > _MoveThreshold)
            {
                // With the 0.0308 threshold, a cursor that has moved +0.04 in x yields
                // HorizontalNegative, and one that has moved -0.04 yields HorizontalPositive.
                SwipeType swipeType = (horizontalDistance > 0) ? SwipeType.HorizontalNegative : SwipeType.HorizontalPositive;
                OnPieceMoved(swipeType);
            }

            if (Mathf.Abs(verticalDistance) > _MoveThreshold)
            {
                SwipeType swipeType = (verticalDistance > 0) ? SwipeType.VerticalNegative : SwipeType.VerticalPositive;
                OnPieceMoved(swipeType);
            }
        }
    }

    /// <summary>
    /// All old cells are cleared before any new cell is marked. For example, shifting (2,1),(2,2)
    /// by +1 in Y inside a single loop would mark (2,2) and then clear it while moving that cell to
    /// (2,3).
    /// </summary>
    private void UpdateCurrentPositions(int inXOffset, int inYOffset)
    {
        foreach(var pos in _CurrentPositions)
        {
            PuzzleParent.SetPuzzlePosStatus(pos, false);
            pos.UpdatePos(inXOffset, inYOffset);
        }

        foreach(var pos in _CurrentPositions)
        {
            PuzzleParent.SetPuzzlePosStatus(pos, true);
        }
    }
}
