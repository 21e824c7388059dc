/*
 * A wall slot that the player fills with a picture from their inventory. On Start it looks up the
 * saved placement by item name. If the picture was placed before, the finished picture is shown
 * and this slot hides itself; otherwise the picture stays hidden. Selecting or highlighting does
 * anything only while the player stands at the required waypoint with nothing else selected.
 * Selecting then either places the picture, when the item name is in the persisted inventory list,
 * or shows a missing-piece subtitle on the slot's own text mesh.
 */
using UnityEngine;

public class AddMissingPictureFromInventory : MonoBehaviour, ISelectable
{
    [SerializeField] GameObject _PictureToEnable;
    [SerializeField] GameObject _PictureShadow;
    [SerializeField] string _InventoryItemName = string.Empty;
    [SerializeField] Transform _CustomSubtitlePosition;
    [SerializeField] GameObject _OnHighlightedGameObject;

    [SerializeField] Waypoint _WaypointRequirement;
    [SerializeField] AudioSource _PaintingAddedAudioSource;

    [SerializeField] string _OnMissingSubtitle = string.Empty;
    [SerializeField] float _OnMissingSubtitleTime = 2.5f;
    [SerializeField] string _OnPlacedSubtitle = string.Empty;
    [SerializeField] float _OnPlacedSubtitleTime = 2.5f;


    [SerializeField] TMPro.TextMeshPro _SubtitleTextMesh;

    void Start()
    {
        bool isPlaced = PersistentData.Instance.GetPicturePlaced(_InventoryItemName);

        if (isPlaced)
        {
            _PictureToEnable.SetActive(true);
            gameObject.SetActive(false);
        }
        else
        {
            _PictureToEnable.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void PlacePicture()
    {
        _PictureToEnable.SetActive(true);
        gameObject.SetActive(false);
        _PaintingAddedAudioSource.Play();
        // Saving the placement under the item name is what lets Start restore the placed state on
        // the next load; the inventory item is then consumed.
        PersistentData.Instance.AddPicturePlaced(_InventoryItemName);
        Inventory.Instance.HandleObjectUsed(_InventoryItemName, false);
    }

    #region ISelectable Implementation

    public void OnSelected()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _WaypointRequirement &&
            GameInstance.Instance.CurrentlySelectedObject == null)
        {
            if (PersistentData.Instance.InventoryPrefabs.Contains(_InventoryItemName))
            {
                PlacePicture();
            }
            else
            {
                _SubtitleTextMesh.gameObject.SetActive(true);
                GameInstance.Instance.Subtitles.TryShowCustomSubtitleObject("MosaicPuzzleMissingPiece", 4f, _SubtitleTextMesh, false);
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
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _WaypointRequirement &&
            GameInstance.Instance.CurrentlySelectedObject == null)
        {
            // Highlighting shows a hint object only when selection would succeed.
            _OnHighlightedGameObject.SetActive(true);
        }
    }

    public void WhileHighlighted()
    {

    }

    public void OnUnHighlighted()
    {
        // The hint is hidden unconditionally, even if OnHighlighted skipped showing it.
        _OnHighlightedGameObject.SetActive(false);
    }

    #endregion
}
