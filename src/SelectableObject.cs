/*
 * Moves a world object between its resting place and an inspection point, using a per-frame state
 * machine in Update with the current state held in _State. OnSelected starts the approach only
 * when the player is at the associated waypoint and nothing else is selected, and it subscribes
 * HandleLeavingObjectExamined on GameInstance. That handler starts the return, and the return
 * branch of Update unsubscribes it on arrival. While the object is in use, touchpad drags rotate
 * it, the app button asks the player to exit, and completing every linked puzzle can turn it to a
 * secondary pose. Inspector turns and rotation resets hand control to other states and resume
 * through GameInstance events.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SelectableObject : MonoBehaviour, ISelectable
{
	/// <summary>
	/// A snapshot of the unique name, the current state and the secondary flag, copied when it is
	/// constructed; ToJSON passes the snapshot to JsonUtility.
	/// </summary>
	public class SerializableSelectableObject
	{
		public string Name;

		public SelectableObject.State State;

		public bool IsInSecondaryState;

		public SerializableSelectableObject(SelectableObject inObject)
		{
			this.Name = inObject._UniqueName;
			this.State = inObject.CurrentState;
			this.IsInSecondaryState = inObject.IsInSecondaryState;
		}

		public string ToJSON()
		{
			return JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Timed states interpolate from _TransitionStartTime over _TransitionTime seconds, and most of
	/// them settle into a steady state by themselves. TransitioningToOriginalRotation instead waits
	/// for a GameInstance event. OnSelected and OnHighlighted act only in AtOrigin.
	/// </summary>
	public enum State
	{
		AtOrigin,
		TransitioningToUse,
		InUse,
		TransitionToChildObjectInUse,
		ChildObjectInUse,
		TransitionToSecondaryUse,
		InSecondaryUse,
		TransitioningToOrigin,
		TransitioningToOriginalRotation
	}

	/// <summary>
	/// Set to true on every frame spent in InSecondaryUse. When it is already true at selection,
	/// the approach ends in InSecondaryUse instead of InUse and turns the object to the secondary
	/// rotation.
	/// </summary>
	public bool IsInSecondaryState;

	/// <summary>
	/// True after the first frame of a touch, so that later frames have a previous position to
	/// measure the drag from.
	/// </summary>
	private bool _WasTouching;

	/// <summary>
	/// Cleared when either rotation coroutine ends or the return to origin completes; set only
	/// where HandleLeavingObjectInspector starts RotateTo.
	/// </summary>
	private bool _IsRotating;

	/// <summary>
	/// Time.time when the current transition began; every progress value is (Time.time - this) /
	/// _TransitionTime.
	/// </summary>
	private float _TransitionStartTime;

	private State _State;

	/// <summary>
	/// The state restored by HandleObjectReturnedToOriginalRotation once the rotation reset
	/// finishes.
	/// </summary>
	private State _PostRotationState;

	private SelectableInspector _CurrentlySelectedInspector;

	/// <summary>
	/// Set by TransitionToChildObjectNoRotate so that the next HandleLeavingObjectInspector skips
	/// the rotate-back and the inspector reactivation, then clears it.
	/// </summary>
	private bool _ClockHack;

	private float _LocalRot;

	[SerializeField]
	private Transform _CustomInteractionCursorTransform;

	[SerializeField]
	private Transform _CustomInteractionTransform;

	[SerializeField]
	private Transform _CustomSubtitlePosition;

	[SerializeField]
	private TextMeshPro _CustomSubtitleObject;

	[SerializeField]
	private LookAt _InUseLookAtComponent;

	[SerializeField]
	private string _UniqueName;

	[SerializeField]
	private Waypoint _AssociatedWaypoint;

	/// <summary>
	/// The resting pose. The approach lerps from its position, and the return lerps back to its
	/// position and slerps to its rotation.
	/// </summary>
	[SerializeField]
	private Transform _OriginalLocation;

	[SerializeField]
	private GameObject _OnHighlightedInWorldObject;

	[SerializeField]
	private bool _UseOriginalScaleOnInspection;

	[SerializeField]
	private AudioSource _SelectionAudioSource;

	[SerializeField]
	private AudioClip _OnSelectAudioClip;

	[SerializeField]
	private AudioClip _SetDownAudioClip;

	[SerializeField]
	private bool _IsADrawer;

	[SerializeField]
	private Material _OnSelectedSwapMaterial;

	[SerializeField]
	private Material _DefaultSwapMaterial;

	/// <summary>
	/// Only element 0 is read: it holds the previous frame's touch position.
	/// </summary>
	private Vector2[] _TouchPosTracking = new Vector2[2];

	/// <summary>
	/// Degrees per unit of touchpad travel per second. For example, a 0.01 horizontal drag in a
	/// 1/60 s frame turns the object by 6500 × 0.01 / 60 ≈ 1.08 degrees around world Y.
	/// </summary>
	private float _RotationSpeedPerSecond = 6500f;

	/// <summary>
	/// The world rotation captured when a rotating transition starts; it is the start point of that
	/// slerp.
	/// </summary>
	private Quaternion _LastInteractionRotation = Quaternion.identity;

	/// <summary>
	/// The Euler target of the approach when _CanRotateWhenInUse is false. It is copied from
	/// _CustomInteractionTransform on selection or set by SetInteractionRotation.
	/// </summary>
	private Vector3 _InteractionRotation = Vector3.zero;

	private Vector3 _ChildObjectRotation = Vector3.zero;

	private List<SelectableInteractor> _ChildSelectableInteractors = new List<SelectableInteractor>();

	/// <summary>
	/// IPuzzle components resolved in Start from _PuzzlesForSecondaryStateTransition; their
	/// completion drives the move to secondary use.
	/// </summary>
	private List<IPuzzle> _PuzzleForSecondaryInterfaces = new List<IPuzzle>();

	/// <summary>
	/// The localScale captured at selection, so that the approach and return scale relative to it
	/// when _UseOriginalScaleOnInspection is set.
	/// </summary>
	private Vector3 _OriginalScale = Vector3.one;

	[SerializeField]
	private List<GameObject> _TransitionObjects = new List<GameObject>();

	/// <summary>
	/// The divisor of every progress ratio, so each timed transition lasts this many seconds
	/// whatever the frame rate.
	/// </summary>
	[SerializeField]
	private float _TransitionTime = 1f;

	/// <summary>
	/// A world-space offset added to the inspection point, used by both the approach and the
	/// return.
	/// </summary>
	[SerializeField]
	private Vector3 _TransitionOffset = Vector3.zero;

	[SerializeField]
	private bool _CanRotateWhenInUse = true;

	[SerializeField]
	private bool _TransitionToSecondaryUseOnPuzzleCompletion = true;

	[SerializeField]
	private Vector3 _SecondaryObjectRotation = Vector3.zero;

	/// <summary>
	/// Disabled in Start and on leaving, and enabled when the approach completes, so these
	/// colliders only take hits while the object is held.
	/// </summary>
	[SerializeField]
	private List<Collider> _InteractorColliders = new List<Collider>();

	/// <summary>
	/// Switched off when the approach completes and back on when the object reaches origin.
	/// </summary>
	[SerializeField]
	private List<Collider> _OnInUseCollidersToDisable = new List<Collider>();

	[SerializeField]
	private List<GameObject> _OnObjectInteractors = new List<GameObject>();

	[SerializeField]
	private List<GameObject> _PuzzlesForSecondaryStateTransition = new List<GameObject>();

	[SerializeField]
	private Vector3 _OriginalRotation = Vector3.zero;

	[SerializeField]
	private float _InUseScaleFactor = 1f;

	[SerializeField]
	private bool _CanExitUsingAppButton = true;

	[SerializeField]
	private List<Renderer> _OnSelectedMaterialSwapRenderers = new List<Renderer>();

	/// <summary>
	/// Switched off on reaching InSecondaryUse and re-enabled as soon as the return starts.
	/// </summary>
	[SerializeField]
	private List<Collider> _SecondaryUseCollidersToDisable = new List<Collider>();

	[SerializeField]
	private string _OnInspectionSubtitleKey = string.Empty;

	[SerializeField]
	private string _OnPuzzlesCompletedSubtitleKey = string.Empty;

	/// <summary>
	/// The product id checked by HandleTransitionFromIAPScene before it re-runs OnSelected.
	/// </summary>
	[Header("IAPRequirement (Optional)")]
	[SerializeField]
	private string _IAPProductRequirement = string.Empty;

	/// <summary>
	/// False as soon as any puzzle reports a state other than Completed. With an empty list it is
	/// true, which is why CheckForPuzzlesCompleted tests the count first.
	/// </summary>
	public bool AllPuzzlesCompleted
	{
		get
		{
			bool allCompleted = true;
			foreach (IPuzzle puzzle in _PuzzleForSecondaryInterfaces)
			{
				PuzzleState puzzleState = puzzle.GetCurrentState();
				if (puzzleState != PuzzleState.Completed)
				{
					allCompleted = false;
					break;
				}
			}
			return allCompleted;
		}
	}

	public Vector3 InteractionCursorLocation
	{
		get
		{
			// Falls back to InteractionLocation when no cursor transform is set.
			return _CustomInteractionCursorTransform != null ? _CustomInteractionCursorTransform.position : InteractionLocation;
		}
	}

	public Vector3 InteractionLocation
	{
		get
		{
			// Without a custom transform, the target is the current player's inspection point. It
			// is read on every call, so the approach and return follow a moving player.
			return _CustomInteractionTransform != null ? _CustomInteractionTransform.position : GameInstance.Instance.CurrentPlayer.InspectionPoint.position;
		}
	}

	public Transform CustomSubtitlePosition
	{
		get
		{
			return _CustomSubtitlePosition;
		}
	}

	public Vector3 SecondaryObjectRotation
	{
		get
		{
			return _SecondaryObjectRotation;
		}
	}

	public string UniqueName
	{
		get
		{
			return _UniqueName;
		}
	}

	public State CurrentState
	{
		get
		{
			return _State;
		}
	}

	/// <summary>
	/// Resolves the GameObject lists set in the inspector into component lists, logging and
	/// skipping any entry without the component, and links each interactor back to this object.
	/// Both lists are cleared first, so calling Start again rebuilds them instead of appending.
	/// </summary>
	public virtual void Start()
	{
		foreach (Collider interactorCollider in _InteractorColliders)
		{
			interactorCollider.enabled = false;
		}
		_ChildSelectableInteractors.Clear();
		foreach (GameObject interactorObject in _OnObjectInteractors)
		{
			SelectableInteractor interactor = interactorObject.GetComponent(typeof(SelectableInteractor)) as SelectableInteractor;
			if (interactor == null)
			{
				Debug.LogError("Looking for a game object with a SelectableInteractor on it. " + interactorObject.name + " doesn't have one.");
				continue;
			}
			interactor.ParentObject = this;
			_ChildSelectableInteractors.Add(interactor);
		}
		_PuzzleForSecondaryInterfaces.Clear();
		foreach (GameObject puzzleObject in _PuzzlesForSecondaryStateTransition)
		{
			IPuzzle puzzle = puzzleObject.GetComponent(typeof(IPuzzle)) as IPuzzle;
			if (puzzle == null)
			{
				Debug.LogError("Transition puzzle objects must implement IPuzzle interface " + puzzleObject.name + " does not");
				continue;
			}
			_PuzzleForSecondaryInterfaces.Add(puzzle);
		}
		if (_CanRotateWhenInUse)
		{
			// Subscribed only when in-use rotation is enabled.
			GameInstance.Instance.ControllerSwipeEvent += OnControllerSwipe;
		}
		if (_CustomSubtitleObject != null)
		{
			_CustomSubtitleObject.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A coroutine that slerps localRotation between two Euler angles over inTime seconds, one step
	/// per frame, then clears _IsRotating.
	/// </summary>
	public IEnumerator RotateToFrom(Vector3 inOldRotation, Vector3 inNewRotation, float inTime)
	{
		Quaternion fromRot = Quaternion.Euler(inOldRotation);
		Quaternion toRot = Quaternion.Euler(inNewRotation);
		float elapsedTime = 0f;
		while (elapsedTime < inTime)
		{
			transform.localRotation = Quaternion.Slerp(fromRot, toRot, elapsedTime / inTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		Debug.Log("Rotating is false and localRot = " + _LocalRot);
		_IsRotating = false;
	}

	/// <summary>
	/// Works like RotateToFrom, except that it starts from the current localRotation.
	/// </summary>
	public IEnumerator RotateTo(Vector3 inNewRotation, float inTime)
	{
		Quaternion fromRot = transform.localRotation;
		Quaternion toRot = Quaternion.Euler(inNewRotation);
		float elapsedTime = 0f;
		while (elapsedTime < inTime)
		{
			transform.localRotation = Quaternion.Slerp(fromRot, toRot, elapsedTime / inTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		_IsRotating = false;
	}

	public void OnControllerSwipe(SwipeType inSwipeType)
	{
	}

	/// <summary>
	/// A one-shot handler: it unsubscribes itself first, then re-runs OnSelected only if the
	/// required product has been purchased.
	/// </summary>
	private void HandleTransitionFromIAPScene()
	{
		GameInstance.Instance.HandleTransitionFromIAPScene -= HandleTransitionFromIAPScene;
		if (IAPManager.Instance.HasPurchasedProduct(_IAPProductRequirement))
		{
			OnSelected();
		}
	}

	/// <summary>
	/// Starts the approach only when the player is at the associated waypoint, the object is at
	/// rest, nothing else is selected (drawers skip this check) and no inventory item is being
	/// inspected. Otherwise it does nothing.
	/// </summary>
	public void OnSelected()
	{
		if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && _State == State.AtOrigin)
		{
			if (GameInstance.Instance.CurrentlySelectedObject == null || _IsADrawer)
			{
				if (string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
				{
					_TransitionStartTime = Time.time;
					if (_CustomInteractionTransform != null)
					{
						// Only a custom transform replaces _InteractionRotation. Without one, the
						// value from SetInteractionRotation, or the one left from earlier, is
						// used.
						_InteractionRotation = _CustomInteractionTransform.localRotation.eulerAngles;
					}
					_LocalRot = _InteractionRotation.y;
					if (_OnHighlightedInWorldObject != null)
					{
						_OnHighlightedInWorldObject.SetActive(false);
					}
					// Captured before any scaling so that the return can restore it.
					_OriginalScale = transform.localScale;
					_State = State.TransitioningToUse;
					// Claiming the global selection blocks OnSelected and OnHighlighted on other
					// non-drawer objects until HandleLeavingObjectExamined clears it.
					GameInstance.Instance.CurrentlySelectedObject = this;
					if (GameInstance.Instance.HandleObjectBeingExamined != null)
					{
						GameInstance.Instance.HandleObjectBeingExamined(UniqueName);
					}
					if (_OnInspectionSubtitleKey != string.Empty)
					{
						GameInstance.Instance.Subtitles.TryShowSubtitle(_OnInspectionSubtitleKey, 2f, _CustomSubtitlePosition, false);
					}
					if (_SelectionAudioSource != null && _OnSelectAudioClip != null)
					{
						_SelectionAudioSource.clip = _OnSelectAudioClip;
						_SelectionAudioSource.Play();
					}
					foreach (Renderer swapRenderer in _OnSelectedMaterialSwapRenderers)
					{
						swapRenderer.material = _OnSelectedSwapMaterial;
					}
					// Subscribed on each selection and removed when the return arrives in Update.
					GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;
				}
			}
		}
	}

	/// <summary>
	/// Starts the return: it releases the global selection, records the current world rotation as
	/// the slerp start and restarts the clock. The name argument is not read, so any leave event
	/// raised while this handler is subscribed triggers it.
	/// </summary>
	private void HandleLeavingObjectExamined(string InSelectableObjectName)
	{
		GameInstance.Instance.CurrentlySelectedObject = null;
		_LastInteractionRotation = transform.rotation;
		_TransitionStartTime = Time.time;
		_State = State.TransitioningToOrigin;
		foreach (Collider secondaryCollider in _SecondaryUseCollidersToDisable)
		{
			secondaryCollider.enabled = true;
		}
		foreach (Collider interactorCollider in _InteractorColliders)
		{
			interactorCollider.enabled = false;
		}
		foreach (Renderer swapRenderer in _OnSelectedMaterialSwapRenderers)
		{
			swapRenderer.material = _DefaultSwapMaterial;
		}
	}

	/// <summary>
	/// Resumes InUse after a child inspection and unsubscribes itself. Normally it rotates back to
	/// the pre-inspection rotation over 0.33 s and reactivates the inspector that was deactivated;
	/// after TransitionToChildObjectNoRotate it only clears _ClockHack.
	/// </summary>
	private void HandleLeavingObjectInspector()
	{
		_State = State.InUse;
		if (!_ClockHack)
		{
			StartCoroutine(RotateTo(_LastInteractionRotation.eulerAngles, 0.33f));
			_IsRotating = true;
			if (_CurrentlySelectedInspector != null)
			{
				_CurrentlySelectedInspector.Activate();
				_CurrentlySelectedInspector = null;
			}
		}
		else
		{
			_ClockHack = false;
		}
		GameInstance.Instance.HandleLeavingObjectInspector -= HandleLeavingObjectInspector;
	}

	public void WhileSelected()
	{
	}

	public void OnUnSelected()
	{
	}

	public void OnHighlighted()
	{
		if (_OnHighlightedInWorldObject != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && _State == State.AtOrigin && GameInstance.Instance.CurrentlySelectedObject == null && string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
		{
			_OnHighlightedInWorldObject.SetActive(true);
		}
	}

	public void WhileHighlighted()
	{
	}

	public void OnUnHighlighted()
	{
		if (_OnHighlightedInWorldObject != null && _State == State.AtOrigin)
		{
			_OnHighlightedInWorldObject.SetActive(false);
		}
	}

	protected virtual void OnTransitionToUseCompleted()
	{
	}

	private void OnTransitionToOriginCompleted()
	{
	}

	/// <summary>
	/// Goes from InUse straight to ChildObjectInUse without turning, and flags the leave handler to
	/// skip the rotate-back.
	/// </summary>
	public void TransitionToChildObjectNoRotate()
	{
		if (_State == State.InUse)
		{
			_State = State.ChildObjectInUse;
			GameInstance.Instance.HandleLeavingObjectInspector += HandleLeavingObjectInspector;
			_ClockHack = true;
		}
	}

	/// <summary>
	/// From InUse, starts a timed turn to inRotation and deactivates the chosen inspector. The
	/// leave handler is subscribed only when the turn finishes.
	/// </summary>
	public void HandleInspectorSelected(SelectableInspector inInspector, Vector3 inRotation)
	{
		if (_State == State.InUse)
		{
			_State = State.TransitionToChildObjectInUse;
			_LastInteractionRotation = transform.rotation;
			_TransitionStartTime = Time.time;
			_ChildObjectRotation = inRotation;
			_CurrentlySelectedInspector = inInspector;
			if (_CurrentlySelectedInspector != null)
			{
				_CurrentlySelectedInspector.DeActivate();
			}
		}
	}

	/// <summary>
	/// Runs the branch for the current state on each frame. For example, with _TransitionTime 1 and
	/// 0.4 s elapsed, a transition sits 40% of the way along.
	/// </summary>
	private void Update()
	{
		switch (_State)
		{
		case State.TransitioningToUse:
		{
			float useProgress = (Time.time - _TransitionStartTime) / _TransitionTime;
			// Without a custom interaction transform, the approach completes in a single frame.
			if (useProgress >= 1f || _CustomInteractionTransform == null)
			{
				useProgress = 1f;
				// localRotation.y is the quaternion component, not an Euler angle.
				_LocalRot = transform.localRotation.y;
				_State = IsInSecondaryState ? State.InSecondaryUse : State.InUse;
				if (IsInSecondaryState)
				{
					foreach (Collider secondaryCollider in _SecondaryUseCollidersToDisable)
					{
						secondaryCollider.enabled = false;
					}
				}
				OnTransitionToUseCompleted();
				foreach (Collider interactorCollider in _InteractorColliders)
				{
					interactorCollider.enabled = true;
				}
				foreach (Collider inUseCollider in _OnInUseCollidersToDisable)
				{
					inUseCollider.enabled = false;
				}
			}
			// Also runs on the finishing frame, at progress 1, so the pose lands on the target.
			{
				transform.position = Vector3.Lerp(_OriginalLocation.position, InteractionLocation + _TransitionOffset, useProgress);
				if (_UseOriginalScaleOnInspection)
				{
					transform.localScale = Vector3.Lerp(_OriginalScale, _OriginalScale * _InUseScaleFactor, useProgress);
				}
				else
				{
					transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * _InUseScaleFactor, useProgress);
				}
				// When rotation is allowed, the approach keeps the current rotation, unless the
				// object is in its secondary state; then it turns to the secondary world rotation.
				if (!_CanRotateWhenInUse)
				{
					transform.localRotation = Quaternion.Slerp(Quaternion.Euler(_OriginalRotation), Quaternion.Euler(_InteractionRotation), useProgress);
				}
				else if (IsInSecondaryState)
				{
					transform.rotation = Quaternion.Slerp(Quaternion.Euler(_OriginalRotation), Quaternion.Euler(_SecondaryObjectRotation), useProgress);
				}
				if (_InUseLookAtComponent != null)
				{
					_InUseLookAtComponent.enabled = true;
				}
			}
			// Each receiver gets the approach progress, from 0 to 1, on every frame; the return
			// passes 1 - progress so that the effect plays backwards.
			foreach (GameObject transitionObject in _TransitionObjects)
			{
				ILerpReciever lerpReceiver = transitionObject.GetComponent(typeof(ILerpReciever)) as ILerpReciever;
				if (lerpReceiver != null)
				{
					lerpReceiver.HandleLerp(useProgress);
				}
			}
			break;
		}
		case State.InUse:
			if (_CanRotateWhenInUse)
			{
				// Releasing the touchpad resets tracking, so the next touch starts a new drag
				// instead of jumping from the old position.
				if (!GvrController.IsTouching)
				{
					_WasTouching = false;
					_TouchPosTracking = new Vector2[2];
				}
				else if (!_WasTouching)
				{
					_TouchPosTracking[0] = GvrController.TouchPos;
					_WasTouching = true;
				}
				else
				{
					float deltaX = GvrController.TouchPos.x - _TouchPosTracking[0].x;
					float deltaY = GvrController.TouchPos.y - _TouchPosTracking[0].y;
					// A vertical drag turns the object around world X and a horizontal drag around
					// world Y. The stored position then advances, so each frame applies only its
					// own delta.
					transform.Rotate(deltaY * _RotationSpeedPerSecond * Time.deltaTime, deltaX * _RotationSpeedPerSecond * Time.deltaTime, 0f, Space.World);
					_TouchPosTracking[0] = GvrController.TouchPos;
				}
			}
			// Exit is refused while an inventory item is being inspected; only this state plays
			// the set-down sound.
			if (GvrController.AppButtonDown && _CanExitUsingAppButton && string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
			{
				if (_SelectionAudioSource != null && _SetDownAudioClip != null)
				{
					_SelectionAudioSource.clip = _SetDownAudioClip;
					_SelectionAudioSource.Play();
				}
				GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
			}
			// Checked on every InUse frame, so the secondary turn begins on the first frame in
			// which all puzzles report Completed.
			CheckForPuzzlesCompleted();
			break;
		case State.TransitionToChildObjectInUse:
		{
			float childProgress = (Time.time - _TransitionStartTime) / _TransitionTime;
			Quaternion childRotation = Quaternion.Euler(_ChildObjectRotation);
			transform.rotation = Quaternion.Slerp(_LastInteractionRotation, childRotation, childProgress);
			// Quaternion.Slerp clamps its ratio, so an overshoot past 1 on the last frame still
			// lands exactly on the target.
			if (childProgress >= 1f)
			{
				childProgress = 1f;
				_State = State.ChildObjectInUse;
				// Subscribing only after the turn means a leave event raised during the turn is
				// not handled by this object.
				GameInstance.Instance.HandleLeavingObjectInspector += HandleLeavingObjectInspector;
			}
			break;
		}
		case State.ChildObjectInUse:
			if (GvrController.AppButtonDown && _CanExitUsingAppButton && string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
			{
				GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
			}
			break;
		case State.TransitionToSecondaryUse:
		{
			float secondaryProgress = (Time.time - _TransitionStartTime) / _TransitionTime;
			transform.rotation = Quaternion.Slerp(_LastInteractionRotation, Quaternion.Euler(_SecondaryObjectRotation), secondaryProgress);
			if (secondaryProgress >= 1f)
			{
				secondaryProgress = 1f;
				_State = State.InSecondaryUse;
				foreach (Collider secondaryCollider in _SecondaryUseCollidersToDisable)
				{
					secondaryCollider.enabled = false;
				}
			}
			break;
		}
		case State.InSecondaryUse:
			if (GvrController.AppButtonDown && _CanExitUsingAppButton && string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
			{
				GameInstance.Instance.CurrentPlayer.TryToExitCurrentlySelectedItem();
			}
			// Set on every frame in this state, so a snapshot records that the object reached
			// secondary use.
			IsInSecondaryState = true;
			break;
		case State.TransitioningToOrigin:
		{
			if (_InUseLookAtComponent != null)
			{
				_InUseLookAtComponent.enabled = false;
			}
			float originProgress = (Time.time - _TransitionStartTime) / _TransitionTime;
			// As with the approach, the return completes in one frame when there is no custom
			// interaction transform.
			if (originProgress >= 1f || _CustomInteractionTransform == null)
			{
				originProgress = 1f;
				OnTransitionToOriginCompleted();
				foreach (Collider inUseCollider in _OnInUseCollidersToDisable)
				{
					inUseCollider.enabled = true;
				}
				if (GameInstance.Instance.HandleObjectTransitionToOrigin != null)
				{
					GameInstance.Instance.HandleObjectTransitionToOrigin(UniqueName);
				}
				// This pairs with the subscription made in OnSelected.
				GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
				_State = State.AtOrigin;
				_IsRotating = false;
			}
			// Also runs on the final frame, with progress 1, so the object lands exactly at rest.
			// The start point tracks the live inspection point.
			transform.position = Vector3.Lerp(InteractionLocation + _TransitionOffset, _OriginalLocation.position, originProgress);
			transform.rotation = Quaternion.Slerp(_LastInteractionRotation, _OriginalLocation.rotation, originProgress);
			if (_UseOriginalScaleOnInspection)
			{
				transform.localScale = Vector3.Lerp(_OriginalScale * _InUseScaleFactor, _OriginalScale, originProgress);
			}
			else
			{
				transform.localScale = Vector3.Lerp(Vector3.one * _InUseScaleFactor, Vector3.one, originProgress);
			}
			foreach (GameObject transitionObject in _TransitionObjects)
			{
				ILerpReciever lerpReceiver = transitionObject.GetComponent(typeof(ILerpReciever)) as ILerpReciever;
				if (lerpReceiver != null)
				{
					lerpReceiver.HandleLerp(1f - originProgress);
				}
			}
			break;
		}
		case State.TransitioningToOriginalRotation:
		{
			// Once progress reaches 1, the event is raised. The handler subscribed in
			// TransitionToOriginalRotation then switches the state, which stops the event from
			// being raised again.
			float rotationProgress = (Time.time - _TransitionStartTime) / _TransitionTime;
			transform.rotation = Quaternion.Slerp(_LastInteractionRotation, Quaternion.Euler(_OriginalRotation), rotationProgress);
			if (rotationProgress >= 1f)
			{
				_LocalRot = _OriginalRotation.y;
				if (GameInstance.Instance.HandleObjectReturnedToOriginalRotation != null)
				{
					GameInstance.Instance.HandleObjectReturnedToOriginalRotation();
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Does nothing when no puzzles are linked. When all of them are complete, or N is pressed that
	/// frame, it raises HandlePuzzlesCompleted and, if configured, starts the turn to the secondary
	/// rotation. Without that turn the state stays InUse, so the event is raised again on every
	/// later frame.
	/// </summary>
	public void CheckForPuzzlesCompleted()
	{
		if (_PuzzleForSecondaryInterfaces.Count > 0)
		{
			if (AllPuzzlesCompleted || Input.GetKeyDown(KeyCode.N))
			{
				if (GameInstance.Instance.HandlePuzzlesCompleted != null)
				{
					GameInstance.Instance.HandlePuzzlesCompleted(UniqueName);
				}
				if (_TransitionToSecondaryUseOnPuzzleCompletion)
				{
					_LastInteractionRotation = transform.rotation;
					_State = State.TransitionToSecondaryUse;
					_TransitionStartTime = Time.time;
				}
			}
		}
	}

	/// <summary>
	/// Starts a timed turn back to _OriginalRotation from any state and stores the state to resume
	/// afterwards.
	/// </summary>
	public void TransitionToOriginalRotation(State inPostRotationState)
	{
		_TransitionStartTime = Time.time;
		_LastInteractionRotation = transform.rotation;
		_PostRotationState = inPostRotationState;
		GameInstance.Instance.HandleObjectReturnedToOriginalRotation += HandleObjectReturnedToOriginalRotation;
		_State = State.TransitioningToOriginalRotation;
	}

	/// <summary>
	/// A one-shot handler: it restores the stored state and unsubscribes itself.
	/// </summary>
	private void HandleObjectReturnedToOriginalRotation()
	{
		_State = _PostRotationState;
		GameInstance.Instance.HandleObjectReturnedToOriginalRotation -= HandleObjectReturnedToOriginalRotation;
	}

	/// <summary>
	/// Overrides the approach's target rotation. OnSelected replaces it whenever a custom
	/// interaction transform is set, so the override only lasts without one.
	/// </summary>
	public void SetInteractionRotation(Vector3 inInteractionRotationOverride)
	{
		_InteractionRotation = inInteractionRotationOverride;
	}
}
