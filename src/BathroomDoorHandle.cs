/*
 * Controls a locked bathroom door that first needs a key from the inventory and then a second
 * selection to open, with its progress kept through PersistentData. Start restores the saved
 * state: it places a key in the lock, and once the puzzle is completed it also shows the door
 * already open with the scare object active. OnSelected, OnHighlighted and OnUnHighlighted act
 * only while the player stands at _AssociatedWaypoint. Each successful selection moves the puzzle
 * one step, Unstarted to Started to Completed, saving after each change. Without the key the door
 * rattles and shows one of three subtitles instead.
 */
using UnityEngine;
using Miririo.Steel.Utilities;
using TMPro;

/// <summary>
/// Bathroom door handle.
/// Extends from ISelectable
/// </summary>

public class BathroomDoorHandle : MonoBehaviour, IPuzzle, ISelectable
{
    [SerializeField]
    private string _UniqueName = string.Empty;

    /// <summary>
    /// Mirrors the saved PuzzleState; it is set from PersistentData in Start and advanced only by
    /// OnSelected.
    /// </summary>
    private PuzzleState _CurrentState;

    [SerializeField]
    private GameObject _OnHighlightGameObject;

    [SerializeField]
    private Material _IconSelectionMaterial;

    [SerializeField]
    private Material _IconHighlightedMaterial;

    [SerializeField]
    private Transform _KeyHolePosition;

    [SerializeField]
    private AudioSource _DoorOpenAudioSource;

    [SerializeField]
    private AudioSource _DoorHandleRattleAudioSource;

    [SerializeField]
    private AudioClip _KeyInsertClip;

    [SerializeField]
    private AudioClip _DoorRattleClip;

    [SerializeField]
    private TextMeshPro _CustomSubtitleObject;

    [SerializeField]
    private Animation _DoorOpenAnim;

    [SerializeField]
    private string _KeyPrefabName;

    [SerializeField] 
    private Waypoint _AssociatedWaypoint;

    [SerializeField] 
    private string _KeyToSpawnPrefabName;

    [SerializeField]
    private string _OnInitialInspectionSubtitle = string.Empty;

    [SerializeField]
    private string _OnSecondaryInspectionSubtitle = string.Empty;

    [SerializeField]
    private string _OnThirdInspectionSubtitle = string.Empty;

    [SerializeField]
    private string _UnlockSubtitle = string.Empty;

    [SerializeField]
    private AudioSource _ShoweringLoopSource;
    [SerializeField]
    private GameObject _BathroomScare;
    [SerializeField]
    private AudioClip _BurkeVO;

    /// <summary>
    /// These count the keyless tries: the first subtitle, then the second, then the third on every
    /// later try. They are not saved, so the count starts over whenever this component is created.
    /// </summary>
    private bool seenOnce;
    private bool seenTwice;

    private void Start()
    {
        // Rebuilds the door from the saved state so a reloaded scene matches the player's
        // progress.
        PuzzleState pState = PersistentData.Instance.GetPuzzleState(this);
        HandlePuzzleStateFromData(pState);

        if (_CustomSubtitleObject != null)
        {
            _CustomSubtitleObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unstarted and any other state leave the scene as built. Both Started and Completed need a
    /// key in the lock, so one is spawned from resources.
    /// </summary>
    private void HandlePuzzleStateFromData(PuzzleState inPuzzleState)
    {
        _CurrentState = inPuzzleState;

        switch (inPuzzleState)
        {
            case PuzzleState.Started:
                SpawnKey();
                break;

            case PuzzleState.Completed:
                SpawnKey();
                _OnHighlightGameObject.SetActive(false);
                // Jumps the "BathroomDoor" state to the end of the default clip before Play, so
                // the door appears open at once instead of swinging open again.
                _DoorOpenAnim["BathroomDoor"].time = _DoorOpenAnim.clip.length;
                _DoorOpenAnim.Play();
                _BathroomScare.SetActive(true);
                break;

            default:
                break;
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

    public void OnSelected()
    {
        //Must be the associated waypoint to proceed
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            // Only Unstarted and Started do anything; a completed door ignores selection.
            switch (_CurrentState)
            {
                case PuzzleState.Unstarted:
                    GameInstance.Instance.HandleInteractorHighlighted(_IconSelectionMaterial);

                    // With the key, it is shown in the lock and taken from the inventory, and the
                    // puzzle becomes Started, so the next selection opens the door.
                    if (Inventory.Instance.HasPrefab(_KeyPrefabName))
                    {
                        SpawnKey();
                        Inventory.Instance.HandleObjectUsed(_KeyPrefabName, false);

                        // The state changes before UpdatePuzzle receives this puzzle, so a read of
                        // GetCurrentState there already gives Started.
                        _CurrentState = PuzzleState.Started;
                        PersistentData.Instance.UpdatePuzzle(this);

                        _DoorHandleRattleAudioSource.clip = _KeyInsertClip;
                        _DoorHandleRattleAudioSource.Play();

                        //Show subtitle
                        _CustomSubtitleObject.gameObject.SetActive(true);
                        _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_UnlockSubtitle);
                        _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_UnlockSubtitle, 2.0f, _CustomSubtitleObject);
                    }
                    else
                    {
                        // Without the key, the rattle clip replaces whatever clip the shared
                        // handle source held, and the state stays Unstarted.
                        _DoorHandleRattleAudioSource.clip = _DoorRattleClip;
                        _DoorHandleRattleAudioSource.Play();

                        if (!seenOnce)
                        {
                            //Show subtitle
                            _CustomSubtitleObject.gameObject.SetActive(true);
                            _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnInitialInspectionSubtitle);
                            _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnInitialInspectionSubtitle, 2.0f, _CustomSubtitleObject);

                            // Only the first keyless try also plays the voice clip, through the
                            // AudioSource on the object tagged "Player".
                            GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().clip = _BurkeVO;
                            GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();

                            seenOnce = true;

                        }
                        else if (!seenTwice)
                        {
                            //Show subtitle
                            _CustomSubtitleObject.gameObject.SetActive(true);
                            _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnSecondaryInspectionSubtitle);
                            _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnSecondaryInspectionSubtitle, 2.0f, _CustomSubtitleObject);

                            seenTwice = true;

                        }
                        else
                        {
                            //Show subtitle
                            _CustomSubtitleObject.gameObject.SetActive(true);
                            _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnThirdInspectionSubtitle);
                            _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnThirdInspectionSubtitle, 2.0f, _CustomSubtitleObject);
                        }

                    } 
                    break;
                // This is the second step: with the key already in the lock, selecting opens the
                // door and completes the puzzle.
                case PuzzleState.Started:
                    GameInstance.Instance.HandleInteractorHighlighted(_IconSelectionMaterial);

                    _CurrentState = PuzzleState.Completed;
                    PersistentData.Instance.UpdatePuzzle(this);

                    _OnHighlightGameObject.SetActive(false);
                    _DoorOpenAnim.Play();
                    _DoorOpenAudioSource.Play();

                    // Raising the low-pass cutoff on the shower loop lets more of its high
                    // frequencies through, so it sounds less muffled once the door is open.
                    _ShoweringLoopSource.GetComponent<AudioLowPassFilter>().cutoffFrequency = 10000;

                    _BathroomScare.SetActive(true);
                    break;
                case PuzzleState.Completed:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the prefab named in _KeyToSpawnPrefabName from a Resources folder and places a new
    /// instance at the keyhole; a missing prefab only logs an error. Each call makes another
    /// instance, so it runs once per restore or unlock.
    /// </summary>
    private void SpawnKey()
    {
        GameObject keyPrefab = Resources.Load<GameObject>(_KeyToSpawnPrefabName);
        if (keyPrefab == null)
        {
            Debug.LogError("Prefab " + _KeyToSpawnPrefabName + " is missing from resources");
        }
        else
        {
            GameObject newKey = Instantiate(keyPrefab);
            newKey.transform.parent = _KeyHolePosition;
            newKey.transform.localPosition = Vector3.zero;
        }
    }

    public void WhileSelected() { }
    public void OnUnSelected() { }

    #region IMover overrides

    /// <summary>
    /// Away from _AssociatedWaypoint the handle gives no highlight feedback. At it, the cue object
    /// appears unless the door is already open.
    /// </summary>
    public void OnHighlighted()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            GameInstance.Instance.HandleInteractorHighlighted(_IconHighlightedMaterial);
            if (_CurrentState != PuzzleState.Completed && _OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(true);
            }
        }
        
    }

    public void WhileHighlighted() { }
    /// <summary>
    /// The unhighlight notice to GameInstance is also limited to _AssociatedWaypoint, matching
    /// OnHighlighted.
    /// </summary>
    public void OnUnHighlighted()
    {
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            if (_CurrentState != PuzzleState.Completed && _OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(false);
            }

            GameInstance.Instance.HandleInteractorUnHighlighted();
        }
    }

    #endregion
}
