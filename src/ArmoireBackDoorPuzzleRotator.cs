/*
 * A puzzle wheel that, while highlighted, listens for controller swipes and turns its pieces a
 * quarter turn about the local x axis. A horizontal swipe reparents the pieces to this transform,
 * starts a timed rotation and shifts the _Pieces array by one place, so each index keeps matching
 * a position on the wheel. The parent puzzle's IsWheelRotating flag blocks a new turn until the
 * current one ends, and the parent's HandleMoveFinished is called at the end of each turn.
 * HasWinningPieces reports whether every piece now shows the winning colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmoireBackDoorPuzzleRotator : MonoBehaviour, ISelectable
{

    /// <summary>
    /// The wheel angle in degrees. The wrap in DoRotation keeps it within 0 to 360.
    /// </summary>
    protected float _LocalRot;
    /// <summary>
    /// The duration of one quarter turn, in seconds.
    /// </summary>
    protected float _RotationTime = .66f;
        
        [SerializeField]
    protected ArmoireBackDoorPuzzle _PuzzleParent = null;

    [SerializeField]
    protected AudioSource _PuzzleAudioSource = null;

    [SerializeField]
    protected AudioClip _RotationAudioClip = null;

    [SerializeField]
    protected ArmoireBackDoorPuzzleRotatorPiece[] _Pieces = new ArmoireBackDoorPuzzleRotatorPiece[4];


    /// <summary>
    /// HasWinningPieces compares each piece's colour with this value.
    /// </summary>
    [SerializeField]
    private ArmoireBackDoorPuzzleRotatorPiece.Color _WinningColor = ArmoireBackDoorPuzzleRotatorPiece.Color.Blue;







    void Start()
    {
    }


    void Update()
    {

    }

    public void OnSelected()
    {
    }

    public void WhileSelected()
    {
    }

    public void OnUnSelected()
    {
    }

    public virtual void OnHighlighted()
    {
        // Each highlight adds the handler once; OnUnHighlighted or RemoveHandleSwipeEvent removes
        // it.
        GameInstance.Instance.ControllerSwipeEvent += HandleSwipeEvent;
        for (int i = 0; i < _Pieces.Length; i++)
        {          
            _Pieces[i].GetComponent<MeshRenderer>().material = _PuzzleParent.PieceSelectedMaterial;
        }
    }

    public void WhileHighlighted()
    {
    }

    public virtual void OnUnHighlighted()
    {
        GameInstance.Instance.ControllerSwipeEvent -= HandleSwipeEvent;
        for (int i = 0; i < _Pieces.Length; i++)
        {
            _Pieces[i].GetComponent<MeshRenderer>().material = _PuzzleParent.DefaultMaterial;
        }
    }

    public void RemoveHandleSwipeEvent()
    {
        // Drops the swipe subscription without restoring the default materials. Removing a handler
        // that is not subscribed does nothing.
        GameInstance.Instance.ControllerSwipeEvent -= HandleSwipeEvent;
    }

    IEnumerator DoRotation(bool inIsClockwise)
    {
        if (_PuzzleAudioSource != null)
        {
            _PuzzleAudioSource.clip = _RotationAudioClip;
            _PuzzleAudioSource.Play();
        }

        _PuzzleParent.IsWheelRotating = true;

        // The start rotation is rebuilt from the stored angle, not read from the transform.
        Quaternion fromRot = Quaternion.Euler(_LocalRot, 0, 0);
        float rotMod = inIsClockwise ? 90f : -90f;
        float newLocalRot = (_LocalRot + rotMod);

        Debug.Log("OldRot X is " + _LocalRot + " NewRotX is " + newLocalRot);

        // A worked wrap: clockwise from 360 gives 450, which becomes 90. Counter-clockwise from 0
        // gives -90, which becomes 270. Exactly 360 is kept as is.
        if (newLocalRot > 360)
        {
            newLocalRot = rotMod;
        }
        else if (newLocalRot < 0)
        {
            newLocalRot = 360 + newLocalRot;
        }

        _LocalRot = newLocalRot;
        Debug.Log("NewNewZ is " + _LocalRot);

        Quaternion toRot = Quaternion.Euler(_LocalRot, 0, 0);

        float elapsedTime = 0f;
        // The interpolation fraction stays below 1 inside the loop, so the line after it snaps to
        // the exact target.
        while (elapsedTime < _RotationTime)
        {
            transform.localRotation = Quaternion.Slerp(fromRot, toRot, (elapsedTime / _RotationTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.localRotation = Quaternion.Euler(_LocalRot, 0, 0);
        // The parent is told the move finished before the flag clears.
        _PuzzleParent.HandleMoveFinished();
        _PuzzleParent.IsWheelRotating = false;
    }

    private void RotatePieces(bool inIsClockwise)
    {
        if (!_PuzzleParent.IsWheelRotating)
        {
            foreach (ArmoireBackDoorPuzzleRotatorPiece piece in _Pieces)
            {
                // The pieces are reparented so they turn with this wheel.
                piece.transform.parent = transform;
            }

            

            // StartCoroutine runs DoRotation up to its first yield, so IsWheelRotating is already
            // true when this method returns.
            StartCoroutine(DoRotation(inIsClockwise));

            ArmoireBackDoorPuzzleRotatorPiece[] rearrangedArray = new ArmoireBackDoorPuzzleRotatorPiece[_Pieces.Length];
            if (inIsClockwise)
            {
                // Clockwise moves each piece up one index and wraps the last to 0: [A, B, C, D]
                // becomes [D, A, B, C].
                for (int i = 0; i < _Pieces.Length; ++i)
                {
                    int pos = (i + 1) % _Pieces.Length;
                    rearrangedArray[pos] = _Pieces[i];
                }
                System.Array.Copy(rearrangedArray, _Pieces, _Pieces.Length);
            }
            else
            {
                // Counter-clockwise takes each slot from the next index: [A, B, C, D] becomes [B,
                // C, D, A].
                for (int i = 0; i < _Pieces.Length; ++i)
                {
                    int pos = (i + 1) % _Pieces.Length;
                    rearrangedArray[i] = _Pieces[pos];
                }
                System.Array.Copy(rearrangedArray, _Pieces, _Pieces.Length);
            }
        }
    }
    private void HandleSwipeEvent(SwipeType inSwipeType)
    {
        switch (inSwipeType)
        {
            // A negative horizontal swipe turns the wheel counter-clockwise. Vertical swipes are
            // ignored.
            case SwipeType.HorizontalNegative :
                RotatePieces(false);
                break;
            case SwipeType.HorizontalPositive:
                RotatePieces(true);
                break;
            default:
                break;
        }
    }

    public virtual bool HasWinningPieces
    {
        get
        {
            // The result is true only if every piece matches, and it is also true for an empty
            // array.
            bool hasWinningPieces = true;
            foreach (ArmoireBackDoorPuzzleRotatorPiece p in _Pieces)
            {
                if (!(p.PieceColor.Equals(_WinningColor)))
                {
                    hasWinningPieces = false;
                }
            }
            return hasWinningPieces;
        }
    }

    public void UpdatePiece(int inIndex, ArmoireBackDoorPuzzleRotatorPiece inRotatorPiece)
    {
        // An out-of-range index is logged and ignored.
        if (inIndex < 0 || inIndex >= _Pieces.Length)
        {
            Debug.LogError("Piece being update from a bad index: " + inIndex);
            return;
        }

        _Pieces[inIndex] = inRotatorPiece;
    }

    public ArmoireBackDoorPuzzleRotatorPiece[] Pieces
    {
        // Returns the live array, so callers see the reordering done by RotatePieces.
        get { return _Pieces; }
    }
    
}
