/*
 * Slides a bathroom rug aside once, after the story has reached PostBathroomScare, and then
 * enables the tile puzzle's collider and the missing-piece handler. Start uses the saved RugMoved
 * flag either to place the rug at its end position with the puzzle reachable, or to allow one
 * selection. Before that story point _CanSelect stays false, so selecting and highlighting do
 * nothing. Selecting from _WaypointRequirement starts the MoveRug coroutine and opens the puzzle
 * at once.
 */
using UnityEngine;
using System.Collections;
using Miririo.Steel.Utilities;

/// <summary>
/// Bathroom rug slide.
/// Extends from ISelectable
/// </summary>

public class BathroomRugSlide : MonoBehaviour, ISelectable
{
    [SerializeField]
    private Transform _StartLocation;

    [SerializeField]
    private Transform _EndLocation;

    [SerializeField]
    private GameObject _HighlightedGameObject;

    [SerializeField]
    private Collider _Collider;

    [SerializeField]
    private Collider _TilePuzzleCollider;

    [SerializeField]
    private Transform _SubtitlePosition;

    [SerializeField]
    private Waypoint _WaypointRequirement;

    [SerializeField]
    private AddMosaicPiecesFromInventory _MissingPuzzlePieceHandler;

    [SerializeField]
    private AudioSource _AudioSource;

    [SerializeField]
    private AudioClip _RugSlide;

    [SerializeField]
    private float _SlideTime = 1.0f;

    [SerializeField]
    private string _OnMoveSubtitleKey = string.Empty;

    /// <summary>
    /// True only after PostBathroomScare while the rug has not moved. It is cleared on the first
    /// successful selection, which makes the slide happen once.
    /// </summary>
    private bool _CanSelect;

    private void Start()
    {
        _CanSelect = false;

        if (PersistentData.Instance.StoryProgress >= LinearStoryProgress.PostBathroomScare)
        {
            if (PersistentData.Instance.RugMoved == true)
            {
                transform.position = _EndLocation.position;
                _Collider.enabled = false;
                _MissingPuzzlePieceHandler.gameObject.SetActive(true);
                _TilePuzzleCollider.enabled = true;
            }
            else
            {
                _CanSelect = true;
            }

        }
        else
        {
            // Before the scare the rug's collider is on, yet _CanSelect is false, so the rug can
            // be pointed at but does nothing.
            _Collider.enabled = true;
        }
    }

    private IEnumerator MoveRug()
    {
        float elapsedTime = 0.0f;

        _AudioSource.clip = _RugSlide;
        _AudioSource.Play();

        // A _SlideTime of zero or less skips the loop, and the rug snaps to the end.
        while (elapsedTime < _SlideTime)
        {
            // The ease-out runs over _SlideTime. Half way the sine is about 0.71, and it reaches 1
            // at the end, where the rug is set at its end position.
            float param = Mathf.Sin(elapsedTime / _SlideTime * Mathf.PI * 0.5f);
            transform.position = Vector3.Lerp(_StartLocation.position, _EndLocation.position, param);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.position = _EndLocation.position;
    }

    #region ISelectable implementation

    public void OnSelected()
    {
        if (_CanSelect)
        {
            if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _WaypointRequirement)
            {
                StartCoroutine(MoveRug());
                // RugMoved is saved as the slide starts, so leaving mid-slide still restores the
                // rug at its end position.
                PersistentData.Instance.RugMoved = true;

                _Collider.enabled = false;
                _CanSelect = false;
                _HighlightedGameObject.SetActive(false);

                _MissingPuzzlePieceHandler.gameObject.SetActive(true);
                // The handler's object is activated first so that it is live when HandleRugMoved
                // is called.
                _MissingPuzzlePieceHandler.HandleRugMoved();
                _TilePuzzleCollider.enabled = true;
            }
        }
    }

    public void WhileSelected()
    {
    }

    public void OnUnSelected()
    {
    }

    #endregion

    #region IMover implementation

    public void OnHighlighted()
    {
        if (_CanSelect)
        {
            if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _WaypointRequirement)
            {
                _HighlightedGameObject.SetActive(true);
            }
        }
    }

    public void WhileHighlighted()
    {
    }

    /// <summary>
    /// Hides the cue with no waypoint or _CanSelect check, so it always clears.
    /// </summary>
    public void OnUnHighlighted()
    {
        _HighlightedGameObject.SetActive(false);
    }

    #endregion
}
