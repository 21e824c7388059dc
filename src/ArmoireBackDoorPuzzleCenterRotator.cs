/*
 * When highlighted, this rotator listens for controller swipes and colors the pieces named by its
 * slot pointers. A horizontal swipe gathers those pieces from the neighbouring rotators into its
 * own _Pieces array and reparents them under itself. It then animates a 90-degree turn and writes
 * the shifted order back into the neighbours' Pieces arrays. The parent puzzle's IsWheelRotating
 * flag makes swipes do nothing while a turn animates, and DoRotation reports each finished turn to
 * the parent. Unhighlighting stops the listening and restores the default material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmoireBackDoorPuzzleCenterRotator : ArmoireBackDoorPuzzleRotator
{
    /// <summary>
    /// Names one slot in another rotator: that rotator and an index into its Pieces array.
    /// </summary>
    [System.Serializable]
    private class ArmoireRotatorSlotPointer
    {
        public ArmoireBackDoorPuzzleRotator Rotator;
        public int Index;
    }

    [SerializeField]
    private List<ArmoireRotatorSlotPointer> _SlotPointers = new List<ArmoireRotatorSlotPointer>();

    public override void OnHighlighted()
    {
        // Swipes are handled only between this subscription and the unsubscribe in
        // OnUnHighlighted; RemoveHandleSwipeEvent can also drop it.
        GameInstance.Instance.ControllerSwipeEvent += HandleCenterSwipeEvent;
        foreach (ArmoireRotatorSlotPointer pointer in _SlotPointers)
        {
            ArmoireBackDoorPuzzleRotatorPiece puzzlePiece = pointer.Rotator.Pieces[pointer.Index];
            puzzlePiece.GetComponent<MeshRenderer>().material = _PuzzleParent.PieceSelectedMaterial;
        }
    }

    public override void OnUnHighlighted()
    {
        GameInstance.Instance.ControllerSwipeEvent -= HandleCenterSwipeEvent;
        foreach (ArmoireRotatorSlotPointer pointer in _SlotPointers)
        {
            pointer.Rotator.Pieces[pointer.Index].GetComponent<MeshRenderer>().material = _PuzzleParent.DefaultMaterial;
        }
    }


    /// <summary>
    /// Negative horizontal swipes turn counter-clockwise and positive ones clockwise; every other
    /// swipe type is ignored.
    /// </summary>
    private void HandleCenterSwipeEvent(SwipeType inSwipeType)
    {
        switch (inSwipeType)
        {
            case SwipeType.HorizontalNegative:
                RotatePieces(false);
                break;
            case SwipeType.HorizontalPositive:
                RotatePieces(true);
                break;
            default:
                break;
        }
    }

    public void RemoveHandleSwipeEvent()
    {
        GameInstance.Instance.ControllerSwipeEvent -= HandleCenterSwipeEvent;
    }

    private void RotatePieces(bool inIsClockwise)
    {
        // A swipe that arrives during any wheel animation is dropped, not queued.
        if (!_PuzzleParent.IsWheelRotating)
        {
            // Pieces are copied by position, so _Pieces needs at least as many entries as
            // _SlotPointers.
            for (int i = 0; i < _SlotPointers.Count; i++)
            {
                _Pieces[i] = _SlotPointers[i].Rotator.Pieces[_SlotPointers[i].Index];
            }

            foreach (ArmoireBackDoorPuzzleRotatorPiece piece in _Pieces)
            {
                // Reparenting makes the gathered pieces follow this transform while DoRotation
                // turns it.
                piece.transform.parent = transform;
            }


            // The coroutine runs synchronously up to its first yield, so IsWheelRotating is
            // already true here. The reordering below finishes before any animation frame.
            StartCoroutine(DoRotation(inIsClockwise));

            ArmoireBackDoorPuzzleRotatorPiece[] rearrangedArray = new ArmoireBackDoorPuzzleRotatorPiece[_Pieces.Length];
            if (inIsClockwise)
            {
                // A clockwise turn moves each piece one slot forward. With 4 pieces, the piece in
                // slot 0 goes to slot 1, and the piece in slot 3 wraps to slot 0.
                for (int i = 0; i < _Pieces.Length; ++i)
                {
                    int pos = (i + 1) % _Pieces.Length;
                    rearrangedArray[pos] = _Pieces[i];
                }
                System.Array.Copy(rearrangedArray, _Pieces, _Pieces.Length);
            }
            else
            {
                // A counter-clockwise turn pulls each slot's piece from the next slot. With 4
                // pieces, slot 0 takes the old slot 1 and slot 3 takes the old slot 0.
                for (int i = 0; i < _Pieces.Length; ++i)
                {
                    int pos = (i + 1) % _Pieces.Length;
                    rearrangedArray[i] = _Pieces[pos];
                }
                System.Array.Copy(rearrangedArray, _Pieces, _Pieces.Length);
            }


            // Writing the new order back means each neighbouring rotator's slot now holds the
            // piece that turned into it; this is how the rotators share pieces.
            for (int i = 0; i < _SlotPointers.Count; i++)
            {
                _SlotPointers[i].Rotator.Pieces[_SlotPointers[i].Index] = rearrangedArray[i];
            }


        }
    }

    IEnumerator DoRotation(bool inIsClockwise)
    {
        if (_PuzzleAudioSource != null)
        {
            _PuzzleAudioSource.clip = _RotationAudioClip;
            _PuzzleAudioSource.Play();
        }

        // This is set before the first yield, so overlapping turns are blocked until the coroutine
        // clears it at the end.
        _PuzzleParent.IsWheelRotating = true;

        Quaternion fromRot = Quaternion.Euler(_LocalRot, 0, 0);
        // Only values above 360 wrap. 360 plus 90 gives 450, which becomes 90, while 270 plus 90
        // stays 360. 0 minus 90 gives -90, which becomes 270.
        float rotMod = inIsClockwise ? 90f : -90f;
        float newLocalRot = (_LocalRot + rotMod);

        if (newLocalRot > 360)
        {
            newLocalRot = rotMod;
        }
        else if (newLocalRot < 0)
        {
            newLocalRot = 360 + newLocalRot;
        }

        _LocalRot = newLocalRot;

        Quaternion toRot = Quaternion.Euler(_LocalRot, 0, 0);

        float elapsedTime = 0f;
        // The Slerp factor is elapsed time over _RotationTime and never reaches 1 inside the loop,
        // so the final snap after it is needed.
        while (elapsedTime < _RotationTime)
        {
            transform.localRotation = Quaternion.Slerp(fromRot, toRot, (elapsedTime / _RotationTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.localRotation =  Quaternion.Euler(_LocalRot, 0, 0);
        // The parent is told the move finished before the flag clears, so the next swipe is still
        // blocked while the parent handles it.
        _PuzzleParent.HandleMoveFinished();
        _PuzzleParent.IsWheelRotating = false;
    }

    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
