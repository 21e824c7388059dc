/*
 * Drives the VR player as a state machine: Update dispatches on CurrentState to per-state handlers
 * for standing at a waypoint, moving between waypoints, examining puzzles or inventory items,
 * browsing the inventory room and visiting the in-app purchase room. GameInstance events
 * subscribed in Start move the player between these states. Each transition swaps which pointer
 * (flashlight, puzzle interactor or inventory interactor) is active and stored in RayGiver. Each
 * interactive state's update feeds that pointer's ray into UpdateSelectableHandling, which
 * highlights ISelectable objects and forwards clicks to them. PreviousState records where to
 * return after puzzles, the inventory and the purchase room.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using UnityEngine.Purchasing;

public class Player : MonoBehaviour
{
    public enum State
    {
        Stationary,
        Moving,
        Inventory,
        Puzzle,
        InspectingObject,
        IAPScene
    }

    /// <summary>
    /// CurrentState selects the per-frame handler in Update; PreviousState is the state restored
    /// when the inventory, the purchase room or an examined inventory item is closed.
    /// </summary>
    public State CurrentState { get; private set; }
    public State PreviousState { get; private set; }

    public bool BlockInventoryAccess { get; set; }

    /// <summary>
    /// The waypoint the player stands at; the player is returned above it when leaving the
    /// inventory or purchase room.
    /// </summary>
    public Waypoint CurrentWaypoint { get; private set; }

    //transform reference for where to place a puzzle piece visually.
    public Transform InspectionPoint { get { return _InspectionPoint; } }
    public Transform InventoryItemInspectionPoint { get { return _InventoryItemInspectionPoint; } }

    /// <summary>
    /// The cursor pivot is the puzzle interactor's own transform, so it only has meaning while that
    /// interactor is active.
    /// </summary>
    public Transform InteractionCursorPivot { get { return _PuzzleInteractor.transform; } }

    public Transform InspectionSubtitleSpawnPoint { get { return _InspectionSubtitleSpawnPoint; } }

    public GameObject InteractionCursor { get { return _PuzzleInteractorCursor; } }

    public SubtitleManager Subtitles { get { return _SubtitleManager; } }

    public Transform InventorySpawnPoint { get { return _InventorySpawnPoint; } }

    /// <summary>
    /// Movement state shared by GoToWaypoint and MovingUpdate: target waypoint, start time,
    /// duration in seconds, and the start and end positions of the lerp.
    /// </summary>
    Waypoint _MoveToWaypoint;
    float _TimeOfMoveStart;
    private float _MoveTime;
    /// <summary>
    /// When true, the raycast is skipped so the current selection cannot change; set while a puzzle
    /// item is held down.
    /// </summary>
    public bool BlockRayCast;
    Vector3 _MoveToPos = Vector3.zero;
    Vector3 _MoveStartPos = Vector3.zero;
    /// <summary>
    /// The ISelectable currently highlighted by the ray, receiving click and highlight callbacks;
    /// null when the ray hits nothing selectable.
    /// </summary>
    ISelectable _CurrentlySelectedItem;
    GameObject _InspectionBlackoutSphere;
    Flashlight _FlashlightFunctionality;
    /// <summary>
    /// Read on leaving the purchase room to go straight into the inventory instead of back to the
    /// waypoint.
    /// </summary>
    bool _GoToInventoryPostIAPExit;
    GameObject _IAPScene;

    [SerializeField]
    AudioClip _Ambience;
    [SerializeField]
    SubtitleManager _SubtitleManager;

    [SerializeField]
    Waypoint _StartWaypoint;
    [SerializeField]
    Transform _InspectionPoint;
    [SerializeField]
    Transform _InventoryItemInspectionPoint;
    [SerializeField]
    Transform _InspectionBlackoutSphereSpawnTransform;
    [SerializeField]
    GameObject _InspectionBlackoutSpherePrefab;
    [SerializeField]
    GameObject _Flashlight;
    [SerializeField]
    GameObject _PuzzleInteractor;
    [SerializeField]
    GameObject _PuzzleInteractorCursor;
    [SerializeField]
    GameObject _InventoryInteractor;
    [SerializeField]
    MeshRenderer _PuzzleCursorRender;
    [SerializeField]
    Material _DefaultPuzzleCursorMaterial;
    [SerializeField]
    Material _ExitPuzzleCursorMaterial;
    [SerializeField]
    Transform _InventorySpawnPoint;
    [SerializeField]
    InventoryInterface _InventoryPrefab;
    [SerializeField]
    Light _InspectionLight;
    [SerializeField]
    Transform _InspectionSubtitleSpawnPoint;
    [SerializeField]
    LayerMask _RaycastMask = new LayerMask();
    [SerializeField]
    AudioSource _NonSpatializedSource;
    [SerializeField]
    AudioClip _GoToInventoryClip;
    [SerializeField]
    AudioClip _ComeFromInventoryClip;
    [SerializeField]
    AudioClip _PuzzleWinClip;
    [SerializeField]
    AudioClip _AddToInventoryClip;
    /// <summary>
    /// Only the first entry is read, as the height at which the player stands in the inventory and
    /// purchase rooms.
    /// </summary>
    [SerializeField]
    Transform[] _PlayerHeights;
    [Header("IAP Room")]
    [SerializeField]
    GameObject _IAPScenePrefab;
    [SerializeField]
    Transform _IAPSceneTransform;
    [SerializeField]
    string _IAPProductID = "com.example.sistersuno.unlockfullgame";
    /// <summary>
    /// Exposed read-only so purchase code can read the configured product identifier.
    /// </summary>
    public string IAPProductID { get { return _IAPProductID; } }

	// Use this for initialization
    void Awake()
    {
        // Resets the shared GameInstance and registers this player before any Start runs, so other
        // objects' Start methods can read CurrentPlayer.
        GameInstance.Instance.Reset();
        GameInstance.Instance.CurrentPlayer = this;
    }

    void Start ()
    {
        // By default the player resumes at the waypoint whose name was saved on the last arrival,
        // falling back to the start waypoint when none matches; the override flag always uses the
        // start waypoint.
        if(!_UseWaypointOverride)
        {
            Waypoint target = FindWaypoint(PersistentData.Instance.LastWaypointName);
            CurrentWaypoint = target != null ? target : _StartWaypoint;
        }
        else
        {
            CurrentWaypoint = _StartWaypoint;
        }

        // The player stands playerHeight (2) units above the waypoint, e.g. a waypoint at y 0.5
        // puts the player at y 2.5.
        transform.position = new Vector3(CurrentWaypoint.transform.position.x, CurrentWaypoint.transform.position.y + playerHeight, CurrentWaypoint.transform.position.z);

        // These subscriptions are how the state transitions below are triggered from other
        // objects.
        GameInstance.Instance.HandleMoveTo += TryToMoveToLocation;
        GameInstance.Instance.HandleMoveStart += HandleMoveStart;
        GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
        GameInstance.Instance.HandleInteractorSelected += HandleInteractorSelected;
        GameInstance.Instance.HandleInteractorUnSelected += HandleInteractorUnSelected;
        GameInstance.Instance.HandleInteractorHighlighted += HandleInteratorHighlighted;
        GameInstance.Instance.HandleInteractorUnHighlighted += HandleInteractorUnHighlighted;
        GameInstance.Instance.HandleInventoryObjectBeingExamined += HandleInventoryObjectBeingExamined;
        GameInstance.Instance.HandleInventoryObjectAdded += HandleInventoryObjectAdded;
        GameInstance.Instance.HandleTransitionToIAPScene += HandleTransitionToIAPScene;
        GameInstance.Instance.HandleTransitionFromIAPScene += HandleTransitionFromIAPScene;

        // Guarantees the flashlight item is in the inventory exactly once, on a new game as well
        // as a resumed one.
        if(!Inventory.Instance.HasPrefab("FlashlightInventoryItem"))
            Inventory.Instance.AddToInventory("FlashlightInventoryItem");

        // The flashlight is the starting pointer; its Flashlight component's On flag gates all
        // stationary interaction.
        RayGiver = _Flashlight.GetComponent(typeof(IRayGiver)) as IRayGiver;
        _FlashlightFunctionality = _Flashlight.GetComponent<Flashlight>();

        // Start with only the flashlight active; the other pointers and the inspection light are
        // enabled by later transitions.
        _PuzzleInteractor.SetActive(false);
        _InventoryInteractor.SetActive(false);
        _InspectionLight.gameObject.SetActive(false);

        Debug.Log(LocalizationManager.Instance.Get("GameTitle"));
        Debug.Log(LocalizationManager.Instance.Get("Developer"));
    }

    /// <summary>
    /// Linear search by GameObject name among the WaypointActivator's waypoints; returns the first
    /// match, or null when the name matches none.
    /// </summary>
    Waypoint FindWaypoint(string inName)
    {
        WaypointActivator wayPoints = FindObjectOfType<WaypointActivator>();
        foreach(Waypoint point in wayPoints.Waypoints)
        {
            if (point.name == inName)
            {
                return point;
            }
        }
        return null;
    }

    void HandleInteractorSelected(Material inCursorMaterial)
    {
        // Holding a puzzle piece freezes the raycast so the selection stays with the held item
        // even as the pointer leaves its collider; releasing unfreezes it.
        if(CurrentState == State.Puzzle)
        {
            BlockRayCast = true;
        }
    }

    void HandleInteractorUnSelected(Material inCursorMaterial)
    {
        if (CurrentState == State.Puzzle)
        {
            BlockRayCast = false;
        }
    }

    void HandleInteratorHighlighted(Material inCursorMaterial)
    {
    }

    void HandleInteractorUnHighlighted()
    {
        // Restores the normal cursor look once the pointer leaves an interactor during a puzzle.
        if (CurrentState == State.Puzzle)
        {
            _PuzzleCursorRender.material = _DefaultPuzzleCursorMaterial;
        }
    }

    void HandleInventoryObjectBeingExamined(string inInventoryObjectName, SelectableInventoryItem inInventoryItem)
    {
        // From Stationary the full inspection setup is built: a blackout sphere 2 units below the
        // player, the puzzle interactor replacing the flashlight and the inspection light on. From
        // any other state the current setup is kept.
        if (CurrentState == State.Stationary)
        {
            _InspectionBlackoutSphere = Instantiate(_InspectionBlackoutSpherePrefab);
            _InspectionBlackoutSphere.transform.position = new Vector3(transform.position.x, transform.position.y - 2f, transform.position.z);
            _Flashlight.SetActive(false);
            _PuzzleInteractor.SetActive(true);
            _InspectionLight.gameObject.SetActive(true);
            RayGiver = _PuzzleInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;
        }
        // Pushes the cursor out along the interactor's local z to the distance between the player
        // and the item's cursor location, so the cursor sits at the item's depth; e.g. a player at
        // (0,2,0) and a location at (0,2,3) give z = 3.
        _PuzzleInteractorCursor.transform.localPosition = new Vector3(_PuzzleInteractorCursor.transform.localPosition.x, _PuzzleInteractorCursor.transform.localPosition.y, (GameInstance.Instance.CurrentPlayer.transform.position - inInventoryItem.InteractionCursorLocation).magnitude);

        GameInstance.Instance.CurrentlyInspectedInventoryItem = inInventoryObjectName;
        // PreviousState remembers where to return once the item is added to the inventory.
        PreviousState = CurrentState;
        CurrentState = State.InspectingObject;
    }

    void HandleInventoryObjectAdded(string inInventoryPrefabName)
    {
        // An item examined from within a puzzle returns to the puzzle, so its interactor, light
        // and ray source stay as they are; otherwise the stationary setup is restored.
        if (PreviousState == State.Puzzle)
        {
            //do nothing.
        }
        else
        {
            if(_InspectionBlackoutSphere != null)
                Destroy(_InspectionBlackoutSphere);
            _Flashlight.SetActive(true);
            _PuzzleInteractor.SetActive(false);
            _InspectionLight.gameObject.SetActive(false);
            RayGiver = _Flashlight.GetComponent(typeof(IRayGiver)) as IRayGiver;
        }

        GameInstance.Instance.CurrentlyInspectedInventoryItem = string.Empty;
        // Returns to the state saved in HandleInventoryObjectBeingExamined.
        CurrentState = PreviousState;
        PreviousState = State.Puzzle;
    }

    void HandleObjectBeingExamined(string inSelectableObjectName)
    {
        // Examining only starts from Stationary; further events while already in a puzzle are
        // ignored.
        if (CurrentState == State.Stationary)
        {
            CurrentState = State.Puzzle;

            // The final puzzle object gets no blackout sphere; every other object does.
            if (inSelectableObjectName != "FinalPuzzleSelectableObject")
            {
                _InspectionBlackoutSphere = Instantiate(_InspectionBlackoutSpherePrefab);
                _InspectionBlackoutSphere.transform.position = new Vector3(transform.position.x, transform.position.y - 2f, transform.position.z);
            }
            _Flashlight.SetActive(false);
            _PuzzleInteractor.SetActive(true);
            // Same depth placement as for inventory items, measured to the selected object's
            // cursor location.
            _PuzzleInteractorCursor.transform.localPosition = new Vector3(_PuzzleInteractorCursor.transform.localPosition.x, _PuzzleInteractorCursor.transform.localPosition.y, (GameInstance.Instance.CurrentPlayer.transform.position - GameInstance.Instance.CurrentlySelectedObject.InteractionCursorLocation).magnitude);
            _InspectionLight.gameObject.SetActive(true);
            RayGiver = _PuzzleInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;
        }
    }

    void OnSuccessfulPurchase(Product inProduct)
    {
        // Unsubscribing first means one purchase triggers at most one exit;
        // HandleTransitionToIAPScene subscribes again on the next visit.
        IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
        if(GameInstance.Instance.HandleTransitionFromIAPScene != null)
        {
            GameInstance.Instance.HandleTransitionFromIAPScene();
        }
    }

    #region player movement

    /// <summary>
    /// Sets up a lerp from the current position to playerHeight above the waypoint and enters
    /// Moving; MovingUpdate performs the motion.
    /// </summary>
    private void GoToWaypoint(Waypoint inWaypoint)
    {
        _MoveToWaypoint = inWaypoint;
        _MoveToPos = _MoveToWaypoint.transform.position;
        _MoveToPos.y += playerHeight;
        _MoveStartPos = transform.position;

        if (PersistentData.Instance.WalkBetweenWaypoints)
        {
            // Duration is distance over speed, e.g. 10 units at speed 5 takes 2 seconds.
            _MoveTime = (_MoveToPos - transform.position).magnitude / GameInstance.Instance.MovementSpeed;
            _TimeOfMoveStart = Time.time;
            CurrentState = State.Moving;
        }
        else
        {
            _TimeOfMoveStart = Time.time;
            CurrentState = State.Moving;
            // With walking off, the 0.001 s duration makes the move finish on the next frame,
            // effectively a teleport.
            _MoveTime = .001f;
        }
    }

    private void TryToMoveToLocation(Waypoint inLocation)
    {
        // Move requests are dropped unless the player is standing still.
        if (CurrentState == State.Stationary)
            GoToWaypoint(inLocation);
    }

    private void HandleMoveStart()
    {
        if(CurrentState == State.Stationary)
        {
            // Takes the first waypoint of a queued path; MovingUpdate dequeues the rest on each
            // arrival. Assumes the queue has at least one entry.
            Waypoint nextWaypoint = GameInstance.Instance.WayPointQueue.Dequeue();
            GoToWaypoint(nextWaypoint);
        }
    }
    #endregion

    /// <summary>
    /// Runs in every interactive state. Input for the item selected on earlier frames is dispatched
    /// first, then the ray is cast to update which item is highlighted.
    /// </summary>
    void UpdateSelectableHandling(Ray inSelectionRay)
    {
        
        if(_CurrentlySelectedItem != null)
        {
            // A click from the GVR controller, left mouse button or space bar counts; down, up and
            // held are each sent, so the press frame can produce both OnSelected and
            // WhileSelected.
            if (GvrController.ClickButtonDown || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                _CurrentlySelectedItem.OnSelected();
            }
            if (GvrController.ClickButtonUp || Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Space))
            {
                _CurrentlySelectedItem.OnUnSelected();
            }
            if (GvrController.ClickButton || Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space))
            {
                _CurrentlySelectedItem.WhileSelected();
            }
        }

        if (!BlockRayCast)
        {
            RaycastHit rayHit;

            // Only colliders on layers in _RaycastMask are hit, at unlimited distance.
            if (Physics.Raycast(inSelectionRay, out rayHit, Mathf.Infinity, _RaycastMask.value) && rayHit.collider && rayHit.collider.gameObject)
            {

                ISelectable currentSelection = rayHit.collider.gameObject.GetComponent(typeof(ISelectable)) as ISelectable;

                if (currentSelection != null)
                {
                    //if we have never looked at anything.
                    if (_CurrentlySelectedItem == null)
                    {
                        _CurrentlySelectedItem = currentSelection;
                        _CurrentlySelectedItem.OnHighlighted();
                    }
                    //if we do and are still looking at that something.
                    else if (_CurrentlySelectedItem != null)
                    {
                        //if the last object we looked at is the same as the one we're looking at.
                        if (currentSelection == _CurrentlySelectedItem)
                        {
                            //if the user is not holding down the select key.
                            if (!(GvrController.ClickButton))
                            {
                                _CurrentlySelectedItem.WhileHighlighted();
                            }
                            //if the user is holding down the select key.
                            else
                            {

                            }

                        }
                        //if we don't
                        else if (currentSelection != _CurrentlySelectedItem && !GvrController.ClickButton)
                        {
                            _CurrentlySelectedItem.OnUnHighlighted();
                            _CurrentlySelectedItem = currentSelection;
                            _CurrentlySelectedItem.OnHighlighted();
                        }

                    }
                }
                else
                {
                    // Hitting something without an ISelectable clears the highlight, just as
                    // missing everything does below.
                    if (_CurrentlySelectedItem != null)
                    {
                        _CurrentlySelectedItem.OnUnHighlighted();
                        _CurrentlySelectedItem = null;
                    }
                }
            }
            else
            {
                if (_CurrentlySelectedItem != null)
                {
                    _CurrentlySelectedItem.OnUnHighlighted();
                    _CurrentlySelectedItem = null;
                }
            }
        }

    }

    void StationaryUpdate()
    {
        // All stationary interaction, including opening the inventory, waits for the flashlight to
        // be on.
        if (_FlashlightFunctionality.On)
        {
            UpdateSelectableHandling(RayGiver.GetRay());
            CheckForOpenInventory();
            if (Input.GetKeyDown(KeyCode.G))
            {
                // The G key enters the purchase room through the shared event, which this player
                // handles in HandleTransitionToIAPScene.
                GameInstance.Instance.HandleTransitionToIAPScene();
            }
        }
    }

    void MovingUpdate()
    {
        // location is the fraction of the move completed, e.g. 1 s into a 2 s move gives 0.5,
        // halfway; Vector3.Lerp clamps values past 1 to the target.
        float diffTime = Time.time - _TimeOfMoveStart;
        float location = diffTime / _MoveTime;
        transform.position = Vector3.Lerp(_MoveStartPos, _MoveToPos, location);
        if (location >= 1)
        {
            CurrentWaypoint = _MoveToWaypoint;
            // Saving the name on each arrival is what Start reads to resume at this waypoint.
            PersistentData.Instance.LastWaypointName = CurrentWaypoint.name;

            // Chains straight into the next queued waypoint without a Stationary frame; only an
            // empty queue ends the move.
            if (GameInstance.Instance.WayPointQueue.Count > 0)
            {
                GoToWaypoint(GameInstance.Instance.WayPointQueue.Dequeue());
            }
            else
            {
                CurrentState = State.Stationary;
                _MoveToPos = Vector3.zero;
                _MoveStartPos = Vector3.zero;
                _TimeOfMoveStart = 0;
                _MoveTime = 0;
            }
        }
    }

    /// <summary>
    /// Called from outside to back out of a selected object. A child object in use only steps back
    /// to its parent through the inspector event; an object in use or secondary use ends
    /// examination entirely and restores the flashlight setup.
    /// </summary>
    public void TryToExitCurrentlySelectedItem()
    {
        if (GameInstance.Instance.CurrentlySelectedObject != null)
        {
            if (GameInstance.Instance.CurrentlySelectedObject.CurrentState == SelectableObject.State.ChildObjectInUse)
            {
                GameInstance.Instance.HandleLeavingObjectInspector();
            }
            else if (GameInstance.Instance.CurrentlySelectedObject.CurrentState == SelectableObject.State.InUse || GameInstance.Instance.CurrentlySelectedObject.CurrentState == SelectableObject.State.InSecondaryUse)
            {
                CurrentState = State.Stationary;
                if(_InspectionBlackoutSphere != null)
                    Destroy(_InspectionBlackoutSphere);
                GameInstance.Instance.HandleLeavingObjectExamined(GameInstance.Instance.CurrentlySelectedObject.UniqueName);
                _Flashlight.SetActive(true);
                _PuzzleInteractor.SetActive(false);
                _InspectionLight.gameObject.SetActive(false);
                RayGiver = _Flashlight.GetComponent(typeof(IRayGiver)) as IRayGiver;

            }
        }
    }

    void ObjectInspectionUpdate()
    {
        Ray ray = RayGiver.GetRay();

        UpdateSelectableHandling(ray);

        // The cursor material is reset after each frame's handling, so any material set during
        // that handling does not persist while inspecting an inventory item.
        _PuzzleCursorRender.material = _DefaultPuzzleCursorMaterial;
    }

    void PuzzleUpdate()
    {
        Ray ray = RayGiver.GetRay();

        UpdateSelectableHandling(ray);
    }

    void Update()
    {
        // Exactly one per-state handler runs each frame; recentering and the Escape check run in
        // every state.
        switch (CurrentState)
        {
            case State.Stationary:
                StationaryUpdate();
                break;
            case State.Moving:
                MovingUpdate();
                break;
            case State.Puzzle:
                PuzzleUpdate();
                break;

            case State.InspectingObject:
                ObjectInspectionUpdate();
                break;

            case State.Inventory:
                InventoryUpdate();
                break;

            case State.IAPScene:
                IAPUpdate();
                break;
        }
        UpdateControllerStatus();
        UpdateForRecenter();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits the application from any state.
            Application.Quit();
        }
    }

    [Header("WAYPOINT OVERRIDE")]
    [SerializeField]
    bool _UseWaypointOverride;

    int bufferIx = 0;
    /// <summary>
    /// Height in world units at which the player is placed above a waypoint.
    /// </summary>
    float playerHeight = 2f;

    /// <summary>
    /// Ring buffer of the head's right vector from the last five frames, used by UpdateForRecenter.
    /// </summary>
    Vector3[] rightBuffer = new Vector3[5];

    void UpdateForRecenter()
    {
        // On a recenter the oldest sample, five frames back, is flattened to the horizontal plane
        // and the player is rotated by the turn from world right to it, carrying that earlier head
        // heading over into the player rotation.
        if (GvrController.Recentered)
        {
            Vector3 oldestRight = rightBuffer[bufferIx];
            oldestRight.y = 0;
            oldestRight.Normalize();

            transform.rotation *= Quaternion.FromToRotation(Vector3.right, oldestRight);
        }

        // Sampled after the recenter check so the slot read above is overwritten only afterward;
        // the index wraps from 4 back to 0.
        rightBuffer[bufferIx] = InputTracking.GetLocalRotation(VRNode.Head) * Vector3.right;
        bufferIx = (bufferIx + 1) % rightBuffer.Length;
    }

    void InventoryUpdate()
    {
        UpdateSelectableHandling(RayGiver.GetRay());
        // Closing only works while the inventory room is in its ItemCarousel state.
        if (GameInstance.Instance.InventoryRoomReference.InventoryState == InventoryRoom.State.ItemCarousel)
        {
            if (GvrController.AppButtonDown || Input.GetKeyDown(KeyCode.I))
            {
                GameInstance.Instance.InventoryRoomReference.gameObject.SetActive(false);
                _NonSpatializedSource.clip = _ComeFromInventoryClip;
                _NonSpatializedSource.Play();
                if (PreviousState == State.Puzzle)
                {
                    _Flashlight.SetActive(false);
                    _PuzzleInteractor.SetActive(true);
                    RayGiver = _PuzzleInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;
                    if (GameInstance.Instance.HandleLeavingInventory != null)
                        GameInstance.Instance.HandleLeavingInventory();
                }
                else if (PreviousState == State.Stationary)
                {
                    _Flashlight.SetActive(true);
                    _PuzzleInteractor.SetActive(false);
                    _InventoryInteractor.SetActive(false);
                    RayGiver = _Flashlight.GetComponent(typeof(IRayGiver)) as IRayGiver;
                    if (GameInstance.Instance.HandleLeavingInventory != null)
                        GameInstance.Instance.HandleLeavingInventory();
                }
                // Restores CurrentState and places the player back above the current waypoint.
                HandleInventoryClosed();
            }
        }
    }

    void IAPUpdate()
    {
        UpdateSelectableHandling(RayGiver.GetRay());
        // The same button that opens the inventory leaves the purchase room.
        if (GvrController.AppButtonDown || Input.GetKeyDown(KeyCode.I))
        {
            if(GameInstance.Instance.HandleTransitionFromIAPScene != null)
            {
                GameInstance.Instance.HandleTransitionFromIAPScene();
            }
        }
    }

    void HandleTransitionToIAPScene()
    {
        // The purchase room opens only from Stationary; the player is moved to the spawned room's
        // position at the first player height.
        if (CurrentState == State.Stationary)
        {
            PreviousState = CurrentState;
            CurrentState = State.IAPScene;
            _NonSpatializedSource.clip = _GoToInventoryClip;
            _NonSpatializedSource.Play();
            _Flashlight.SetActive(false);
            _PuzzleInteractor.SetActive(true);
            RayGiver = _PuzzleInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;

            _IAPScene = Instantiate(_IAPScenePrefab, _IAPSceneTransform);
            Vector3 tempPos = _IAPScene.transform.position;
            tempPos.y = _PlayerHeights[0].position.y;
            transform.position = tempPos;
            // Removing before adding keeps exactly one subscription even after repeated visits.
            IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
            IAPManager.Instance.OnSuccessfulPurchase += OnSuccessfulPurchase;
        }
    }

    void HandleTransitionFromIAPScene()
    {
        // Runs on the exit button or after a successful purchase.
        Destroy(_IAPScene);
        if (_GoToInventoryPostIAPExit)
        {
            _GoToInventoryPostIAPExit = false;
            // CurrentState is restored first so TransitionToInventory records the pre-purchase
            // state as PreviousState.
            CurrentState = PreviousState;
            TransitionToInventory();
        }
        else
        {
            CurrentState = PreviousState;
            PreviousState = State.IAPScene;
            // Otherwise the flashlight setup is restored and the player returns above the current
            // waypoint.
            RayGiver = _Flashlight.GetComponent(typeof(IRayGiver)) as IRayGiver;
            _Flashlight.SetActive(true);
            _PuzzleInteractor.SetActive(false);
            Vector3 tempPos = CurrentWaypoint.transform.position;
            tempPos.y += playerHeight;
            transform.position = tempPos;
        }
        
    }

    /// <summary>
    /// Order matters: PreviousState is captured before CurrentState becomes Inventory, and
    /// InventoryUpdate reads it to choose which pointer to restore on close.
    /// </summary>
    void TransitionToInventory()
    {
        GameInstance.Instance.InventoryRoomReference.gameObject.SetActive(true);
        Vector3 tempPos = GameInstance.Instance.InventoryRoomReference.PlayerPosition.position;
        tempPos.y = _PlayerHeights[0].position.y;
        transform.position = tempPos;
        PreviousState = CurrentState;
        CurrentState = State.Inventory;

        // A fresh inventory wheel is spawned at the spawn point on each opening and passed to
        // HandleInventoryOpened listeners.
        GameObject instantiatedInventory = Instantiate(_InventoryPrefab.gameObject, _InventorySpawnPoint.transform.position, Quaternion.identity);
        InventoryInterface inventoryInterface = instantiatedInventory.GetComponent<InventoryInterface>();
        inventoryInterface.InventoryWheelParent = _InventorySpawnPoint;

        _Flashlight.SetActive(false);
        _InventoryInteractor.SetActive(true);

        RayGiver = _InventoryInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;

        _NonSpatializedSource.clip = _GoToInventoryClip;
        _NonSpatializedSource.Play();
        if (GameInstance.Instance.HandleInventoryOpened != null)
            GameInstance.Instance.HandleInventoryOpened(inventoryInterface);
    }

    void CheckForOpenInventory()
    {
        // Opening is skipped entirely while BlockInventoryAccess is set.
        if (!BlockInventoryAccess)
        {
            if (GvrController.AppButtonDown || Input.GetKeyDown(KeyCode.I))
            {
                TransitionToInventory();
            }
        }
    }

    void UpdateControllerStatus()
    {
        var state = GvrController.State;
    }

    void HandleInventoryClosed()
    {
        CurrentState = PreviousState;
        PreviousState = State.Inventory;

        Vector3 tempPos = CurrentWaypoint.transform.position;
        tempPos.y += playerHeight;
        transform.position = tempPos;

        // Clearing the selection stops an item from the now inactive inventory room from receiving
        // click callbacks after it closes.
        _CurrentlySelectedItem = null;
    }

    /// <summary>
    /// All four sound methods share the non-spatialized source, so starting one replaces any clip
    /// still playing.
    /// </summary>
    public void PlayPuzzleWinAudio()
    {
        _NonSpatializedSource.clip = _PuzzleWinClip;
        _NonSpatializedSource.Play();
    }

    public void PlayAddToInventorySound()
    {
        _NonSpatializedSource.clip = _AddToInventoryClip;
        _NonSpatializedSource.Play();
    }

    public void PlayInspectInventoryMenuItemClip()
    {
        _NonSpatializedSource.clip = _GoToInventoryClip;
        _NonSpatializedSource.Play();
    }

    public void PlayLeavingInventoryMenuItemClip()
    {
        _NonSpatializedSource.clip = _ComeFromInventoryClip;
        _NonSpatializedSource.Play();
    }

    /// <summary>
    /// Reassigned on state changes to the flashlight, puzzle interactor or inventory interactor;
    /// each interactive state's update reads its ray.
    /// </summary>
    public IRayGiver RayGiver { get; private set; }
}
