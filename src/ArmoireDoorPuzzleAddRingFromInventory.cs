/*
 * Lets the player add a ring from the inventory to the door puzzle. Selecting this object at the
 * associated waypoint, with the named ring in the inventory, uses up the ring. It then starts the
 * door puzzle, disables this collider and plays an insert sound; otherwise a no-piece subtitle
 * appears. At Start the collider is disabled when the saved state is already Started or later.
 */
using UnityEngine;
using TMPro;

public class ArmoireDoorPuzzleAddRingFromInventory : MonoBehaviour, ISelectable
{
    [SerializeField]
    private GameObject _OnHighlightGameObject;
    [SerializeField]
    private Material _IconSelectionMaterial;
    [SerializeField]
    private Material _IconHighlightedMaterial;
    [SerializeField]
    private ArmoireDoorPuzzle _DoorPuzzle;
    [SerializeField]
    private Collider _Collider;
    [SerializeField]
    private Waypoint _AssociatedWaypoint;
    [SerializeField]
    private TextMeshPro _SubtitleObject;

    [SerializeField]
    private AudioSource _AudioSource;
    [SerializeField]
    private AudioClip _InsertClip;


    [SerializeField]
    private string _RingInventoryName = string.Empty;

    private void Start()
    {
        HandlePuzzleState();
    }

    void Update()
    {
    }

    private void HandlePuzzleState()
    {
        PuzzleState ps = PersistentData.Instance.GetPuzzleState(_DoorPuzzle);

        // This relies on PuzzleState declaration order: Started and any value declared after it
        // disable the collider.
        if (ps >= PuzzleState.Started)
        {
            _Collider.enabled = false;
        }
    }

    public void OnSelected()
    {
        // Both the waypoint and the inventory item are required; either one failing leads to the
        // subtitle branch.
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && Inventory.Instance.HasPrefab(_RingInventoryName))
        {
            Inventory.Instance.HandleObjectUsed(_RingInventoryName, false);
            _DoorPuzzle.StartPuzzle();
            // StartPuzzle has just saved Started through PersistentData, so this re-check disables
            // the collider.
            HandlePuzzleState();

            _AudioSource.clip = _InsertClip;
            _AudioSource.Play();
        }
        else
        {
            // The subtitle object is activated before the show call.
            _SubtitleObject.gameObject.SetActive(true);
            GameInstance.Instance.Subtitles.TryShowCustomSubtitleObject("ArmoireCircularPuzzleNoPiece", 5f, _SubtitleObject, false);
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

        // Highlight feedback appears only at the associated waypoint, and OnUnHighlighted clears
        // it under the same test.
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
