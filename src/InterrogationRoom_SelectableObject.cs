/*
 * Makes an object in the interrogation room pickable: when selected it glides, scales and turns
 * from its resting pose to an inspection pose, and on exit it returns. OnSelected starts the move
 * only from Unselected and tells the player to enter Selection. Update interpolates over the
 * transition time; on arrival it subscribes to the player's exit action and disables the listed
 * colliders. The app button or that exit action starts the reverse move, which re-enables the
 * colliders at its end. Highlight callbacks show an outline object and pass the icon material to
 * GameInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InterrogationRoom_SelectableObject : MonoBehaviour, ISelectable, IFromSpawner
{
	public Action OnObjectSelected;
	public Action OnTransitionedToSelection;
	public Action OnTransitionedToUnSelected;

	public enum State
	{
		Unselected,
		TransitionToSelected,
		Selected,
		TransitionToUnselected
	}

	[SerializeField] private float _InpectionTransitionTime = 1.5f;
	[SerializeField] private float _InspectionScale = 1f;
	[SerializeField] private Material _IconHighlightedMaterial;
	[SerializeField] private GameObject _OnHighlightedGameObject;
	[SerializeField] private Transform _CustomSubtitleLocation;
	[SerializeField] private Transform _InspectionTransform;
	[SerializeField] private AudioClip _OnInspectedAudioClip;
	[SerializeField] private AudioClip _OnSetDownAudioClip;
	[SerializeField] private AudioClip _OnPageTurnAudioClip;
	[SerializeField] private AudioSource _AudioSource;
	[SerializeField] private List<Collider> _CollidersToDisableWhenSelected = new List<Collider>();

	/// <summary>
	/// Holds Time.time at the start of the current transition; both directions measure their
	/// progress from it.
	/// </summary>
	private float _TransitionStartTime;

	private bool isSelectionAvailable = true;
	/// <summary>
	/// The resting pose is captured in Start and serves as both the start of the pick-up and the
	/// end of the return.
	/// </summary>
	private Vector3 _StartPosition = Vector3.zero;
	private Quaternion _StartRotation = Quaternion.identity;
	private Vector3 _OriginalScale = Vector3.one;
	private Vector3 _InspectionLocation = Vector3.zero;

	private ObjectStatePrefabSpawner _PrefabSpawner;
	private State _CurrentState;
	private InterrogationRoom_Player _PlayerRef;

    /// <summary>
    /// Called by the spawner; the spawner's subtitle location replaces the serialized one only when
    /// it is not null.
    /// </summary>
    public void SetSpawnedFrom(ObjectStatePrefabSpawner inSpawner)
	{
		_PrefabSpawner = inSpawner;

		if (inSpawner.SubtitleLocation != null)
		{
			_CustomSubtitleLocation = inSpawner.SubtitleLocation;
		}
	}

    void Start()
    {
		_OriginalScale = transform.localScale;
		_PlayerRef = FindObjectOfType<InterrogationRoom_Player>();
		_StartPosition = transform.position;
		_StartRotation = transform.rotation;
    }

    void Update()
    {
		switch (_CurrentState)
		{
			case State.TransitionToSelected:
			{
					// Progress runs from 0 to 1 over the transition time. With 1.5 s, a frame 0.75
					// s after selection gives t = 0.5, halfway in position, scale and rotation.
					float t = (Time.time - _TransitionStartTime) / _InpectionTransitionTime;
					if (t <= 1f)
					{
						transform.position = Vector3.Lerp(_StartPosition, _InspectionTransform.position, t);
						transform.localScale = Vector3.Lerp(_OriginalScale, _OriginalScale * _InspectionScale, t);
						transform.rotation = Quaternion.Slerp(_StartRotation, _InspectionTransform.rotation, t);
					}
					else
					{
						isSelectionAvailable = true;
						t = 1f;
						_CurrentState = State.Selected;
						// The subscription is made only on arrival, so before then, invoking the
						// player's exit action does not reach this object.
						_PlayerRef.HandleTryingToExitSelectionItem += HandleTryingToExitSelectionItem;

						if (OnTransitionedToSelection != null)
						{
							OnTransitionedToSelection();
						}

						// While the object is held, its listed colliders are disabled, so the
						// player's ray no longer hits them.
						foreach (var col in _CollidersToDisableWhenSelected)
						{
							col.enabled = false;
						}
					}
				}
				break;
			case State.TransitionToUnselected:
				{
					float t = (Time.time - _TransitionStartTime) / _InpectionTransitionTime;
					if (t <= 1f)
					{
						// Same timing run the other way, from the inspection pose back to the
						// resting pose.
						transform.position = Vector3.Lerp(_InspectionTransform.position, _StartPosition, t);
						transform.localScale = Vector3.Lerp(_OriginalScale * _InspectionScale, _OriginalScale, t);
						transform.rotation = Quaternion.Slerp(_InspectionTransform.rotation, _StartRotation, t);
					}
					else
					{
						isSelectionAvailable = true;
						t = 1f;
						_CurrentState = State.Unselected;

						if (OnTransitionedToUnSelected != null)
						{
							OnTransitionedToUnSelected();
						}

						foreach (var col in _CollidersToDisableWhenSelected)
						{
							col.enabled = true;
						}
					}
				}
				break;
			case State.Selected:
				{
					if (GvrController.AppButtonDown)
					{
						// The app button calls this object's own exit handler directly rather than
						// invoking the player's action.
						HandleTryingToExitSelectionItem();
					}
					break;
				}
		}
    }

	public void HandleTryingToExitSelectionItem()
	{
		// Unsubscribing keeps this handler from running again on a later invocation of the
		// player's action.
		_PlayerRef.HandleTryingToExitSelectionItem -= HandleTryingToExitSelectionItem;
		_CurrentState = State.TransitionToUnselected;
		_TransitionStartTime = Time.time;
	}

	public void OnSelected()
	{
		if (isSelectionAvailable)
		{
			switch (_CurrentState)
			{
				// Selection starts only from rest; clicks during a move or while the object is
				// held are ignored.
				case State.Unselected:
					{
						if (_OnHighlightedGameObject != null)
						{
							_OnHighlightedGameObject.SetActive(false);
						}

						_CurrentState = State.TransitionToSelected;

						if (OnObjectSelected != null)
						{
							OnObjectSelected();
						}

						// The player records its current state here so the exit can restore it.
						_PlayerRef.HandleObjectSelected();
						_TransitionStartTime = Time.time;
						break;
					}
				default: 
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
		if (_IconHighlightedMaterial != null)
		{
			GameInstance.Instance.HandleInteractorHighlighted.Invoke(_IconHighlightedMaterial);
		}

		// The outline object appears only on a resting object, and OnSelected hides it again.
		if (_CurrentState == State.Unselected && _OnHighlightedGameObject != null)
		{
			_OnHighlightedGameObject.SetActive(true);
		}
	}

	public void WhileHighlighted()
	{
		
	}

	public void OnUnHighlighted()
	{
		if (_IconHighlightedMaterial != null)
		{
			GameInstance.Instance.HandleInteractorUnHighlighted.Invoke();
		}

		// Hidden in every state, so it never stays visible after the ray moves away.
		if (_OnHighlightedGameObject != null)
		{
			_OnHighlightedGameObject.SetActive(false);
		}
	}

	public State CurrentState
	{
		get { return _CurrentState; }
	}
}
