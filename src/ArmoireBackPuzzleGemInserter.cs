/*
 * Lets the player insert a gem into the back-door puzzle. Selecting this object at the associated
 * waypoint, with the named item in the inventory, uses up the item. It then starts the puzzle,
 * enables the puzzle's collider, plays an insert sound and shows a subtitle; otherwise a
 * missing-piece subtitle appears. HandlePuzzleState, run at Start and after insertion, sets both
 * colliders from the persisted puzzle state. Highlight feedback appears only at the associated
 * waypoint.
 */
using UnityEngine;
using TMPro;

public class ArmoireBackPuzzleGemInserter : MonoBehaviour, ISelectable
{
    /// <summary>
    /// Pairs a puzzle piece with the inventory item name standing for it; only InventoryItemName is
    /// read here.
    /// </summary>
    [System.Serializable]
    public class ArmoirePuzzleGemMatcher
    {
        public ArmoireBackDoorPuzzleRotatorPiece PuzzlePiece;
        public string InventoryItemName = string.Empty;
    }

    [SerializeField]
    private ArmoirePuzzleGemMatcher _GemToMatch;

    [SerializeField]
    private GameObject _OnHighlightGameObject;
    [SerializeField]
    private Material _IconSelectionMaterial;
    [SerializeField]
    private Material _IconHighlightedMaterial;
    [SerializeField]
    private Collider _Collider;
    [SerializeField]
    private Waypoint _AssociatedWaypoint;
    [SerializeField]
    private ArmoireBackDoorPuzzle _PuzzleParent;

    [SerializeField]
    private AudioSource _BackPuzzleAudioSource;
    [SerializeField]
    private AudioClip _InsertAudioClip;

    [SerializeField]
    private TextMeshPro _SubtitleTextMesh;



    public void Start()
    {
        HandlePuzzleState();
    }

    public void OnSelected()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && Inventory.Instance.HasPrefab(_GemToMatch.InventoryItemName))
        {
            // The item is used up before the puzzle starts, so a failed start still leaves it
            // consumed.
            Inventory.Instance.HandleObjectUsed(_GemToMatch.InventoryItemName, false);
            _PuzzleParent.StartPuzzle();
            // The HandlePuzzleState call below turns this collider back off unless the persisted
            // state reads Started.
            _PuzzleParent.GetComponent<Collider>().enabled = true;

            _BackPuzzleAudioSource.clip = _InsertAudioClip;
            _BackPuzzleAudioSource.Play();

            // The subtitle object is activated before the show call in both branches.
            _SubtitleTextMesh.gameObject.SetActive(true);
            GameInstance.Instance.Subtitles.TryShowCustomSubtitleObject("ArmoireBackPuzzlePieceAdded", 4f, _SubtitleTextMesh, false);
            HandlePuzzleState();
        }
        else
        {
            _SubtitleTextMesh.gameObject.SetActive(true);
            GameInstance.Instance.Subtitles.TryShowCustomSubtitleObject("ArmoireBackPuzzleMissingPiece", 4f, _SubtitleTextMesh, false);
        }
    }

    /// <summary>
    /// Any state other than Started, including Completed, disables the puzzle collider; Completed
    /// also disables this inserter's collider.
    /// </summary>
    public void HandlePuzzleState()
    {
        // This reads the persisted state rather than any in-memory puzzle field.
        PuzzleState ps = PersistentData.Instance.GetPuzzleState(_PuzzleParent);

        if (ps == PuzzleState.Started)
        {
            // Once the puzzle has started, this inserter can no longer be selected; the puzzle's
            // collider is left as it is.
            _Collider.enabled = false;
        }
        else
        {
            _PuzzleParent.GetComponent<Collider>().enabled = false;
            if (ps == PuzzleState.Completed)
            {
                _Collider.enabled = false;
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

        // OnUnHighlighted applies the same waypoint test before clearing the feedback shown here.
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            GameInstance.Instance.HandleInteractorHighlighted(_IconHighlightedMaterial);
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

        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            if (_OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(false);
            }
            GameInstance.Instance.HandleInteractorUnHighlighted();
        }
    }
}
