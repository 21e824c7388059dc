/*
 * Drives the player's ray interaction and the move into and out of a purchase scene. Each frame,
 * Update checks the current state. In the start menu, selection and purchase states, it casts the
 * ray from the menu interactor's IRayGiver to highlight, select and release ISelectable objects.
 * Selectable objects call HandleObjectSelected to enter Selection, and invoking
 * HandleTryingToExitSelectionItem restores the state saved before that. The purchase scene is
 * entered through HandleTransitionToIAPScene or the G key. It is left through
 * HandleTransitionFromIAPScene, the app button or a successful purchase, and each entry saves the
 * previous state so the exit can restore it.
 */
using System;
using UnityEngine;

public class InterrogationRoom_Player : MonoBehaviour
{
	/// <summary>
	/// Other scripts invoke these actions to trigger the transitions; they carry this class's
	/// handlers only after Start has run.
	/// </summary>
	public Action HandleTryingToExitSelectionItem;
	public Action HandleTransitionToIAPScene;
	public Action HandleTransitionFromIAPScene;

	public bool BlockRayCast;

	/// <summary>
	/// The current state starts at StartMenu, the enum's first value. _PreviousState is a single
	/// slot for the state to return to, so a second transition overwrites it.
	/// </summary>
	private State _CurrentState;
	private State _PreviousState;

	/// <summary>
	/// Holds the selectable that was under the ray at the last UpdateSelectableHandling call, or
	/// null.
	/// </summary>
	private ISelectable _CurrentlySelectedItem;
	private InterrogationRoom_SelectableObject _InterrogationRoomSelectable;

	private IRayGiver _RayGiver;

    public bool CanExitObject = true;
	private bool _CursorVisible = true;
	[SerializeField] private GameObject _MenuInteractor;
	[SerializeField] private MeshRenderer _CursorRenderer;
	[SerializeField] private Material _ExitInspectionCursor;
	[SerializeField] private Material _DefaultInspectionCursor;
	[SerializeField] private GameObject _CameraParent;
	[SerializeField] private Transform _DefaultCameraLocation;

	[Header("IAP")]
	[SerializeField] private Transform _IAPSceneTransform;
	[SerializeField] private GameObject _IAPScenePrefab;
	[SerializeField] private GameObject _UnlockGameTV;
	[SerializeField] private string _UnlockGameProductID = string.Empty;
	private GameObject _IAPScene;

    public enum State
    {
        StartMenu,
        Listening,
        Selection,
		IAPScene
	}

	void Start()
    {
        _RayGiver = _MenuInteractor.GetComponent(typeof(IRayGiver)) as IRayGiver;

		HandleTryingToExitSelectionItem += InternalHandleTryingToExitSelectionItem;
		HandleTransitionToIAPScene += TransitionToIAPScene;
		HandleTransitionFromIAPScene += TransitionFromIAPScene;

		_CursorRenderer.material = _DefaultInspectionCursor;
    }

	void OnSuccessfulPurchase(UnityEngine.Purchasing.Product inProduct)
	{
		// Unsubscribes first so the handler runs once per entry into the purchase scene, then
		// leaves the scene.
		IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
		HandleTransitionFromIAPScene();
	}

	void TransitionToIAPScene()
	{
		_UnlockGameTV.SetActive(false);
		_CameraParent.transform.position = _IAPSceneTransform.position;
		// Saves the current state so TransitionFromIAPScene can put it back.
		_PreviousState = _CurrentState;
		_CurrentState = State.IAPScene;

		// The spawned scene is kept in a field so the exit can destroy it.
		_IAPScene = Instantiate(_IAPScenePrefab, _IAPSceneTransform);
		_IAPScene.transform.localPosition = Vector3.zero;
		_IAPScene.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));

		var vis = _IAPScene.GetComponentInChildren<IAPVisual>();
		vis.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
		// Removing before adding keeps at most one subscription, even if the scene is entered
		// twice without leaving.
		IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
		IAPManager.Instance.OnSuccessfulPurchase += OnSuccessfulPurchase;
	}

	void TransitionFromIAPScene()
	{
		_CameraParent.transform.position = _DefaultCameraLocation.position;
		// Restores the state saved on entry; _PreviousState then records IAPScene.
		_CurrentState = _PreviousState;
		_PreviousState = State.IAPScene;
		Destroy(_IAPScene);

		// The unlock TV is shown again only while the product is still unowned.
		if (!IAPManager.Instance.HasPurchasedProduct(UnlockGameProductID))
		{
			_UnlockGameTV.SetActive(true);
		}
	}

	void InternalHandleTryingToExitSelectionItem()
	{
		// Returns to the state recorded by HandleObjectSelected. A held selectable object also
		// subscribes to this action, so one invocation both restores the player and starts the
		// object's return.
		_CurrentState = _PreviousState;
	}

    void Update()
    {
        // Listening has no case here, so nothing can be highlighted or clicked in that state.
        switch (_CurrentState)
        {
            case State.StartMenu:
                {
					UpdateSelectableHandling(_RayGiver.GetRay());

                    break;
                }
            case State.Selection:
                {
					UpdateSelectableHandling(_RayGiver.GetRay());

                    break;
                }
			case State.IAPScene:
				{
					UpdateSelectableHandling(_RayGiver.GetRay());

					// Inside the purchase scene, the app button leaves it.
					if (GvrController.AppButtonDown)
					{
						HandleTransitionFromIAPScene();
					}

					break;
				}
			default:
                break;
        }

		// Escape and G are checked in every state, after the state switch.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		if (Input.GetKeyDown(KeyCode.G))
		{
			TransitionToIAPScene();
		}
	}

	public void HandleObjectSelected()
	{
		_PreviousState = _CurrentState;
		_CurrentState = State.Selection;
	}

	/// <summary>
	/// Keeps _CurrentlySelectedItem matched to what the ray hits and forwards highlight and click
	/// events to it. A hit on a new selectable gets OnHighlighted. The same one gets
	/// WhileHighlighted only while the click button is up. A different one first un-highlights the
	/// old item. A hit on a non-selectable, or no hit, un-highlights and clears.
	/// </summary>
	private void UpdateSelectableHandling(Ray inSelectionRay)
	{
		if (!BlockRayCast)
		{
			RaycastHit hitInfo;
			if (Physics.Raycast(inSelectionRay, out hitInfo) && 
				hitInfo.collider && 
				hitInfo.collider.gameObject)
			{
				ISelectable selectableObject = hitInfo.collider.gameObject.GetComponent(typeof(ISelectable)) as ISelectable;

				if (selectableObject != null)
				{
					if (_CurrentlySelectedItem == null)
					{
						_CurrentlySelectedItem = selectableObject;
						_CurrentlySelectedItem.OnHighlighted();
					}
					else if (_CurrentlySelectedItem != null)
					{
						if (selectableObject == _CurrentlySelectedItem && GvrController.ClickButton == false)
						{
							_CurrentlySelectedItem.WhileHighlighted();
						}
						else if (selectableObject != _CurrentlySelectedItem)
						{
							_CurrentlySelectedItem.OnUnHighlighted();

							_CurrentlySelectedItem = selectableObject;
							_CurrentlySelectedItem.OnHighlighted();
						}
					}
				}
				else if (_CurrentlySelectedItem != null)
				{
					_CurrentlySelectedItem.OnUnHighlighted();
					_CurrentlySelectedItem = null;
				}
			}
			else if (_CurrentlySelectedItem != null)
			{
				_CurrentlySelectedItem.OnUnHighlighted();
				_CurrentlySelectedItem = null;
			}
		}
		else
		{
			// While the raycast is blocked, the reference is dropped without OnUnHighlighted being
			// called.
			_CurrentlySelectedItem = null;
		}

		if (_CurrentlySelectedItem != null)
		{
			// Click, left mouse and Space count alike; on the press frame both OnSelected and
			// WhileSelected run, since the held check is also true.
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
	}

	public bool CursorVisible
	{
		get 
		{ 
			return _CursorVisible; 
		}
		set 
		{ 
			_CursorVisible = value;
			// The renderer follows the flag, so the cursor shows or hides with it.
			_CursorRenderer.enabled = _CursorVisible; 
		}
	}

	public string UnlockGameProductID
	{
		get { return _UnlockGameProductID; }
	}
}
