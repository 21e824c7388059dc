/*
 * A socket where the collected mosaic pieces are inserted before the mosaic puzzle can begin.
 * _InventoryPrefabNames and _PiecesToInsert are parallel lists: index i names an inventory item
 * and the scene piece shown once that item is inserted. Start rebuilds the visuals from saved
 * state. While the puzzle is unstarted and the rug has moved, each piece follows its saved flag;
 * once the puzzle has started, all pieces show; before the rug moves, none show. Selecting at the
 * associated waypoint moves every held piece out of the inventory. Once all pieces are accounted
 * for, it starts the puzzle and refreshes through HandlePuzzleState.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddMosaicPiecesFromInventory : MonoBehaviour, ISelectable
{
    /// <summary>
    /// Index i here must match index i in _PiecesToInsert; a shorter _PiecesToInsert makes the
    /// loops below throw out of range.
    /// </summary>
    [SerializeField] List<string> _InventoryPrefabNames = new List<string>();
    [SerializeField] List<GameObject> _PiecesToInsert = new List<GameObject>();
    [SerializeField] GameObject _OnHighlightGameObject;

    [SerializeField] Material _IconSelectionMaterial;
    [SerializeField] Material _IconHighlightedMaterial;
    [SerializeField] Collider _Collider;


    [SerializeField] Collider _PuzzleCollider;

    [SerializeField] Waypoint _AssociatedWaypoint;
    [SerializeField] MosaicPuzzle _mosaicPuzzle;
    [SerializeField] AudioSource _mosaicPuzzleAudioSource;

    [SerializeField] AudioClip _OnPieceAddedClip;

    void Start()
    {
        PuzzleState puzzleState = PersistentData.Instance.GetPuzzleState(_mosaicPuzzle);

        // This is the only branch in Start that enables _Collider, so the socket accepts clicks
        // only while the puzzle is unstarted and the rug has moved.
        if (puzzleState == PuzzleState.Unstarted &&
        PersistentData.Instance.RugMoved)
        {
            _Collider.enabled = true;
            _PuzzleCollider.enabled = false;

            for (int i = 0; i < _InventoryPrefabNames.Count; i++)
            {
                if (PersistentData.Instance.GetmosaicPieceEntered(_InventoryPrefabNames[i]))
                {
                    _PiecesToInsert[i].SetActive(true);
                }
                else
                {
                    _PiecesToInsert[i].SetActive(false);
                }
            }
        }
        else if (puzzleState >= PuzzleState.Started)
        {
            _Collider.enabled = false;
            _PuzzleCollider.enabled = false;

            foreach (GameObject pieceObj in _PiecesToInsert)
            {
                pieceObj.SetActive(true);
            }
        }
        else
        {
            _Collider.enabled = false;
            foreach (GameObject pieceObj in _PiecesToInsert)
            {
                pieceObj.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HandleRugMoved()
    {
        // Enables only the socket collider; pieces are not refreshed here.
        _Collider.enabled = true;
    }

    public void HandlePuzzleState()
    {
        if (PersistentData.Instance.GetPuzzleState(_mosaicPuzzle) >= PuzzleState.Started)
        {
            _Collider.enabled = false;

            foreach (GameObject pieceObj in _PiecesToInsert)
            {
                pieceObj.SetActive(true);
            }
        }
        else
        {
            // Before the puzzle starts, this only shows pieces still held in the inventory; pieces
            // that are not held are never hidden here.
            for (int i = 0; i < _InventoryPrefabNames.Count; i++)
            {
                if (Inventory.Instance.HasPrefab(_InventoryPrefabNames[i]))
                {
                    _PiecesToInsert[i].SetActive(true);
                }
            }
        }
    }

    #region ISelectable Implementation

    public void OnSelected()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            // Counts pieces accounted for: taken from the inventory now or inserted on an earlier
            // visit. With three names, one held and two inserted earlier gives 3, which equals
            // Count, so the puzzle starts. One held and none saved gives 1, so nothing starts and
            // no subtitle shows.
            int playerItemCount = 0;
            for (int i = 0; i < _InventoryPrefabNames.Count; i++)
            {
                if (Inventory.Instance.HasPrefab(_InventoryPrefabNames[i]))
                {
                    Inventory.Instance.HandleObjectUsed(_InventoryPrefabNames[i], false);
                    PersistentData.Instance.SetmosaicPiecesUsed(_InventoryPrefabNames[i]);
                    _PiecesToInsert[i].SetActive(true);

                    // Each insertion restarts the same clip, so several pieces inserted in one
                    // click are heard as one sound.
                    _mosaicPuzzleAudioSource.clip = _OnPieceAddedClip;
                    _mosaicPuzzleAudioSource.Play();

                    playerItemCount++;
                }
                else if (PersistentData.Instance.GetmosaicPieceEntered(_InventoryPrefabNames[i]))
                {
                    playerItemCount++;
                }
            }

            if (playerItemCount == _InventoryPrefabNames.Count)
            {
                _mosaicPuzzle.StartPuzzle();
                _PuzzleCollider.enabled = false;
                HandlePuzzleState();
            }
            else if (playerItemCount == 0)
            {
                GameInstance.Instance.Subtitles.TryShowSubtitle("MosaicPuzzleMissingPiece", 5f, _mosaicPuzzle.SubtitlePosition, false);
            }
        }
    }

    public void WhileSelected()
    {

    }

    public void OnUnSelected()
    {

    }

    public void OnHighlighted()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            GameInstance.Instance.HandleInteractorHighlighted.Invoke(_IconHighlightedMaterial);
            if (_OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(true);
            }
        }

    }

    public void WhileHighlighted()
    {

    }

    public void OnUnHighlighted()
    {
        // Clears only at the waypoint, mirroring the condition in OnHighlighted.
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            if (_OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(false);
            }
            GameInstance.Instance.HandleInteractorUnHighlighted.Invoke();
        }
    }

    #endregion
}
