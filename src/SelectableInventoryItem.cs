/*
 * Turns a spawned object into an item that can be picked up and inspected. When selected, it
 * leaves its parent and, over _InpectionTransitionTime, moves to an inspection point (the
 * spawner's custom point or the player's), scales up, turns its mesh and fades in its text. Once
 * that transition ends, a controller or mouse click sends it to Inventory, tells its spawner to
 * stop spawning it, and destroys it. SetSpawnedFrom must run before selection, since
 * _PrefabSpawner is used without a null check. Highlighting and selection are gated by the
 * associated waypoint, by the name of the currently selected parent object, and by no other item
 * being inspected.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectableInventoryItem : MonoBehaviour, ISelectable, IFromSpawner
{
	public enum State
	{
		Unselected,
		Selected,
		AddedToInventory
	}
	
	[SerializeField]
	private string _InInventoryPrefabName = string.Empty;
	
	[SerializeField]
	private string _InInventoryParentName = string.Empty;
	
	[SerializeField]
	private float _InpectionTransitionTime = 1.5f;
	
	[SerializeField]
	private float _InspectionScale = 1.0f;
	
	[SerializeField]
	private string _InspectionSubtitleKey = string.Empty;
	
	[SerializeField]
	private string _WaypointName = string.Empty;
	
	[SerializeField]
	private TMPro.TextMeshPro _TapToAddText;
	
	[SerializeField]
	private Material _IconHighlightedMaterial;
	
	[SerializeField]
	private GameObject _OnHighlightedGameObject;
	
	[SerializeField]
	private Transform _CustomSubtitleLocation;

	[SerializeField]
	private Waypoint _AssociatedWaypoint;

	[SerializeField]
	private bool _CanRotateHorizontal = true;
	
	[SerializeField]
	private bool _CanRotateVertical;
	
	[SerializeField]
	private string _SelectableObjectParentName = string.Empty;
	
	[SerializeField]
	private GameObject _ObjectToRotate;
	
	private Vector2[] _TouchPosTracking = new Vector2[2];
	private Vector3 _InspectionLocation = Vector3.zero;
	private Vector3 _StartPosition = Vector3.zero;
	
	private float _RotationSpeedPerSecond = 6500.0f;
	
	/// <summary>
	/// True at rest, false during the inspection transition, and true again once it ends; the same
	/// flag therefore gates starting a selection and the click that adds the item.
	/// </summary>
	private bool isSelectionAvailable = true;
	private Vector3 _OriginalScale = Vector3.one;
	
	private bool _WasTouching = false;
	
	private bool _IsRotating = false;
	private float _LocalObjectRotation = 0.0f;
	private float _TransitionStartTime = 0.0f;
	
	private Vector3 _OriginalMeshRotation = Vector3.zero;
	[SerializeField]
	private Vector3 _InspectionMeshRotation = Vector3.zero;
	
	[SerializeField]
	private TMPro.TextMeshPro _DetailDescription;
	
	[SerializeField]
	private GameObject _ItemMesh;
	[SerializeField]
	private Material _OnSelectedSwapMaterial;
	
	[SerializeField]
	private List<Renderer> _OnSelectedMaterialSwapRenderers = new List<Renderer>();
	
	[SerializeField]
	private AudioClip _BurkeVO;
	
	private State _CurrentState = State.Unselected;
	
	/// <summary>
	/// Stays zero unless the spawner provides a custom inspection point.
	/// </summary>
	private Vector3 _CustomInspectionPosition = Vector3.zero;
	
	private ObjectStatePrefabSpawner _PrefabSpawner;

	public void SetSpawnedFrom(ObjectStatePrefabSpawner inSpawner)
	{
		_PrefabSpawner = inSpawner;
		
		// The spawner's subtitle location is used only when none was set on this item.
		if(inSpawner.SubtitleLocation != null && _CustomSubtitleLocation == null)
			_CustomSubtitleLocation = inSpawner.SubtitleLocation;
		
		if(inSpawner.CustomInspectionPoint != null)
			_CustomInspectionPosition = inSpawner.CustomInspectionPoint.position;
	}
	
	public Vector3 InteractionCursorLocation
	{
		get
		{
			// Returns the position captured in SetSpawnedFrom, not the custom point's current
			// position.
			return _PrefabSpawner.CustomInspectionPoint != null ? _CustomInspectionPosition : GameInstance.Instance.CurrentPlayer.InventoryItemInspectionPoint.position;
		}
	}
	
	private void Start()
	{
		// The lookup by _WaypointName replaces whatever was assigned to _AssociatedWaypoint in the
		// inspector.
		_AssociatedWaypoint = FindObjectOfType<WaypointActivator>().FindWaypointByName(_WaypointName);
		
		_OriginalScale = transform.localScale;
		
		if(_ItemMesh != null)
			_OriginalMeshRotation = _ItemMesh.transform.localRotation.eulerAngles;
		
		// The tap prompt stays hidden until selection; _TapToAddText must be assigned or this
		// throws.
		_TapToAddText.enabled = false;
	}
	
	private void OnDestroy()
	{
		// Removes the handler added in OnSelected; removing a handler that was never added has no
		// effect.
		GameInstance.Instance.ControllerSwipeEvent -= ControllerSwipeEvent;
	}
	
	private void Update()
	{
		switch(_CurrentState)
		{
			case State.Selected:
	
			// Progress is clamped at 1: with a 1.5 second transition, 0.75 seconds after selection
			// it is 0.5.
			float lerpT = Mathf.Min((Time.time - _TransitionStartTime) / _InpectionTransitionTime, 1.0f);
			
			// Runs until the transition has finished, the last time at progress 1.
			if(!isSelectionAvailable)
			{
				transform.position = Vector3.Lerp(_StartPosition, _InspectionLocation, lerpT);
				transform.localScale = Vector3.Lerp(_OriginalScale, _OriginalScale * _InspectionScale, lerpT);
				
				if(_ItemMesh != null)
					_ItemMesh.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(_OriginalMeshRotation), Quaternion.Euler(_InspectionMeshRotation), lerpT);

				if(_DetailDescription != null)
					_DetailDescription.renderer.material.SetFloat("_FaceDilate", (lerpT -1));

				_TapToAddText.renderer.material.SetFloat("_FaceDilate", (lerpT -1));
			}
			if(lerpT >= 1.0f)
			{
				// From here on the lerp block no longer runs and clicks are accepted, starting on
				// this same frame.
				isSelectionAvailable = true;
				lerpT = 1.0f;
			}
			
			
			if(isSelectionAvailable)
			{
				if(GvrController.ClickButtonDown || (Input.GetMouseButtonDown(0)))
				{
					_CurrentState = State.AddedToInventory;
					// DontSpawn keeps the spawner from bringing the picked-up item back.
					_PrefabSpawner.UpdateState(ObjectStatePrefabSpawner.State.DontSpawn);
					
					// Unity defers Destroy to the end of the frame, so the notifications and
					// inventory calls below still run.
					Destroy(gameObject);
					
					if(GameInstance.Instance.HandleInventoryObjectAdded != null)
						GameInstance.Instance.HandleInventoryObjectAdded(_InInventoryPrefabName);
					
					GameInstance.Instance.CurrentPlayer.PlayAddToInventorySound();
					
					Inventory.Instance.AddToInventory(_InInventoryPrefabName, _InInventoryParentName);
					
					GameInstance.Instance.Subtitles.StartFadeout();
					
				}

			}
			break;
		}
	}
	
	public void ControllerSwipeEvent(SwipeType inSwipeType)
	{
		switch(inSwipeType)
		{
			case SwipeType.HorizontalNegative:
			if(_CanRotateHorizontal && !_IsRotating)
			{
			}
			break;
			case SwipeType.HorizontalPositive:
			if(_CanRotateHorizontal && !_IsRotating)
			{
			}
			break;
		}
	}
	
	public void OnSelected()
	{
		if(_AssociatedWaypoint != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _AssociatedWaypoint)
			return;
		
		if(GameInstance.Instance.CurrentlySelectedObject != null)
		{
			// While another object is selected, the item responds only if that object's UniqueName
			// matches _SelectableObjectParentName; an item with an empty parent name works only
			// when nothing is selected.
			if(GameInstance.Instance.CurrentlySelectedObject.UniqueName != _SelectableObjectParentName || string.IsNullOrEmpty(_SelectableObjectParentName))
				return;
		}
		
		// Only one inventory item can be inspected at a time.
		if(!string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
			return;
		
		if(isSelectionAvailable)
		{
			// Only the Unselected case acts, so further selections during or after inspection do
			// nothing.
			switch(_CurrentState)
			{
				case State.Unselected:
				if(_OnHighlightedGameObject != null)
					_OnHighlightedGameObject.SetActive(false);
				_TapToAddText.enabled = true;
				
				if(_DetailDescription != null)
					_DetailDescription.enabled = true;
				
				
				// The item is unparented before its start position is taken, so the lerp runs in
				// world space from where it actually is.
				transform.parent = null;
				_StartPosition = transform.position;
				
				_TransitionStartTime = Time.time;
				_CurrentState = State.Selected;
				GameInstance.Instance.ControllerSwipeEvent += ControllerSwipeEvent;
				isSelectionAvailable = false;
				
				// The target is fixed at this moment; the lerp in Update does not follow the point
				// if it moves later.
				_InspectionLocation = _PrefabSpawner.CustomInspectionPoint != null ? _PrefabSpawner.CustomInspectionPoint.position : GameInstance.Instance.CurrentPlayer.InventoryItemInspectionPoint.position;
				
				if(_OnSelectedSwapMaterial != null)
				{
					if(_ItemMesh != null)
					{
						// With _ItemMesh set, only that mesh's Renderer is swapped, and the
						// renderer list is used only otherwise.
						_ItemMesh.GetComponent<Renderer>().material = _OnSelectedSwapMaterial;
					}
					else
					{
						foreach(Renderer renderObj in _OnSelectedMaterialSwapRenderers)
						{
							renderObj.material = _OnSelectedSwapMaterial;
						}
					}
				}
				
				if(GameInstance.Instance.HandleInventoryObjectBeingExamined != null)
					GameInstance.Instance.HandleInventoryObjectBeingExamined(_InInventoryPrefabName, this);
				
				// The test is against null, so an empty key still passes when a description
				// exists.
				if(_DetailDescription == null || (_DetailDescription != null && _InspectionSubtitleKey != null))
				{
					if(_CustomSubtitleLocation != null)
						GameInstance.Instance.Subtitles.TryShowSubtitle(_InspectionSubtitleKey, 0.0f, _CustomSubtitleLocation);
					else
						GameInstance.Instance.Subtitles.TryShowSubtitle(_InspectionSubtitleKey, 0.0f);
				}
				
				if(_BurkeVO != null)
				{
					// An assigned voice clip plays on the AudioSource of the object tagged Player.
					GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().clip = _BurkeVO;
					GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();
				}
				
				break;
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
		if(_AssociatedWaypoint != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _AssociatedWaypoint)
			return;
		
		if(GameInstance.Instance.CurrentlySelectedObject != null)
		{
			if(GameInstance.Instance.CurrentlySelectedObject.UniqueName != _SelectableObjectParentName || string.IsNullOrEmpty(_SelectableObjectParentName))
				return;
		}
		
		if(!string.IsNullOrEmpty(GameInstance.Instance.CurrentlyInspectedInventoryItem))
			return;
		
		// The icon material goes to GameInstance only when set, matching the condition in
		// OnUnHighlighted.
		if(_IconHighlightedMaterial != null)
			GameInstance.Instance.HandleInteractorHighlighted(_IconHighlightedMaterial);
		
		// The hover object appears only before the item has been selected.
		if(_CurrentState == State.Unselected && _OnHighlightedGameObject != null)
			_OnHighlightedGameObject.SetActive(true);
	}
	
	public void WhileHighlighted()
	{
		
	}
	
	
	public void OnUnHighlighted()
	{
		// Only the waypoint check applies here, so an unhighlight is still handled when the
		// parent-name or inspected-item checks would have refused the highlight.
		if(_AssociatedWaypoint != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _AssociatedWaypoint)
			return;
		
		if(_IconHighlightedMaterial != null)
			GameInstance.Instance.HandleInteractorUnHighlighted();
		
		if(_OnHighlightedGameObject != null)
			_OnHighlightedGameObject.SetActive(false);
	}
	
	public void SetSubtitle(string newSub)
	{
		// The new key is read at the item's next selection.
		_InspectionSubtitleKey = newSub;
	}
	
	public string InInventoryPrefabName
	{
		get
		{
			return	_InInventoryPrefabName;
		}
	}
	

}
