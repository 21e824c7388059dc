/*
 * Handles a generic interactable object. Highlighting swaps the listed renderers to
 * _SelectedMaterial and shows an optional object; unhighlighting restores _DefaultMaterial and
 * notifies GameInstance. Selecting plays the configured animations and audio and can disable a
 * collider. When a waypoint requirement is set and matched, each click steps through subtitles:
 * the initial one, then the secondary one, then the additional list. Update holds each subtitle
 * for _FadeTime seconds before the next click can advance. If a requirement is set and the player
 * stands elsewhere, every handler returns at once, and selection is also refused while
 * GameInstance holds a selected object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectableInteractor : MonoBehaviour, ISelectable
{
	[SerializeField]
	protected Material _DefaultMaterial;

	[SerializeField]
	protected Material _SelectedMaterial;
	
	
	[SerializeField]
	protected List<Renderer> _Renderers = new List<Renderer>();
	
	[SerializeField]
	protected List<Animation> _OnSelectedAnimations = new List<Animation>();

	[SerializeField]
	protected GameObject _OnHighlightGameObject;
	
	/// <summary>
	/// When true, the animations, audio and collider step in OnSelected are skipped; it becomes
	/// true after the first selection only when _OnlyTriggerOnce is set.
	/// </summary>
	[SerializeField]
	protected bool _HasPlayedAnim;

	[SerializeField]
	protected bool _OnlyTriggerOnce;

	[SerializeField]
	protected Collider _ColliderToDisableOnSelection;
	
	[SerializeField]
	protected AudioSource _OnAnimationAudioSource = null;
		
	[SerializeField]
	protected Waypoint _OptionalWaypointRequirement = null;

	[SerializeField]
	protected string _OnInitialInspectionSubtitle = string.Empty;
	
	[SerializeField]
	protected string _OnSecondaryInspectionSubtitle = string.Empty; //optional

	[SerializeField]
	protected float _FadeTime = 2.5f;
	
	[SerializeField]
	protected TMPro.TextMeshPro _CustomSubtitleObject;

	[SerializeField]
	protected string[] _AdditionalInspectionSubtitles;

	/// <summary>
	/// Subtitle progress: neither flag set means the initial stage, seenOnce means the secondary
	/// stage, and seenTwice means stepping through _AdditionalInspectionSubtitles.
	/// </summary>
	private bool seenOnce = false;
	private bool seenTwice = false;
	private int additionalSubsCounter = 0;

	/// <summary>
	/// timer counts seconds since the last subtitle click, and time holds the wait length copied
	/// from _FadeTime.
	/// </summary>
	private float timer = 0.0f;
	private float time = 0.0f;
	private bool nextClickWait = false;

	void Awake()
	{
		if (_CustomSubtitleObject != null)
		{
			// The tag is set here, and Start then hides the object until a matching click shows
			// it.
			_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnInitialInspectionSubtitle);
		}
	}

	void Start()
	{
		if (_CustomSubtitleObject != null)
		{
			_CustomSubtitleObject.gameObject.SetActive(false);
        }
	}

	public virtual void OnSelected()
	{
		if (_OptionalWaypointRequirement != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _OptionalWaypointRequirement)
			return;

        if (GameInstance.Instance.CurrentlySelectedObject != null)
            return;

		if( !_HasPlayedAnim )
		{
			foreach( Animation selectableAnimation in _OnSelectedAnimations )
			{
				selectableAnimation.Play();
			}

			if( _OnAnimationAudioSource != null )
			{
				_OnAnimationAudioSource.Play();
			}

			if( _OnlyTriggerOnce )
			{
				_HasPlayedAnim = true;
			}

			// Without _OnlyTriggerOnce this runs on every accepted selection, replaying the
			// animations and audio each time.
			if( _ColliderToDisableOnSelection != null )
			{
				_ColliderToDisableOnSelection.enabled = false;
			}

		}

		// Subtitles are handled only for interactors with a waypoint requirement the player meets,
		// and only when no wait is pending; with no requirement, no subtitle is ever shown.
		if (_OptionalWaypointRequirement != null &&
			GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _OptionalWaypointRequirement &&
			!nextClickWait)
		{
			if (!seenOnce && _OnInitialInspectionSubtitle != String.Empty)
			{
				if (_CustomSubtitleObject != null)
				{
					_CustomSubtitleObject.gameObject.SetActive(true);
					_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnInitialInspectionSubtitle);
					_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnInitialInspectionSubtitle, _FadeTime, _CustomSubtitleObject);
				}

				// Without a secondary subtitle seenOnce stays false, so the initial subtitle
				// repeats on every click.
				if (_OnSecondaryInspectionSubtitle != String.Empty)
				{
					seenOnce = true;
				}
			}
			else if (seenOnce && !seenTwice && _OnSecondaryInspectionSubtitle != String.Empty)
			{
				if (_CustomSubtitleObject != null)
				{
					_CustomSubtitleObject.gameObject.SetActive(true);
					_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnSecondaryInspectionSubtitle);
					_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnSecondaryInspectionSubtitle, _FadeTime, _CustomSubtitleObject);

					// seenTwice is set only when a custom subtitle object exists and there are
					// additional subtitles; otherwise the secondary subtitle keeps repeating.
					if (_AdditionalInspectionSubtitles.Length > 0)
						seenTwice = true;
				}
			}
			else if (seenTwice && _AdditionalInspectionSubtitles.Length > 0)
			{
				if (_CustomSubtitleObject != null)
				{
					_CustomSubtitleObject.gameObject.SetActive(true);
					_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_AdditionalInspectionSubtitles[additionalSubsCounter]);
					_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_AdditionalInspectionSubtitles[additionalSubsCounter], _FadeTime, _CustomSubtitleObject);

					// The counter stops at the last index: with three entries, clicks show entries
					// 0, 1, 2, 2, 2 and so on.
					if ((additionalSubsCounter + 1) < _AdditionalInspectionSubtitles.Length)
						additionalSubsCounter++;
				}
			}

			// The wait starts on every click that reaches this block, even one that showed no
			// subtitle.
			nextClickWait = true;
			time = _FadeTime;
		}
	}

	private void Update()
	{
		if (nextClickWait)
		{
			timer += Time.deltaTime;
			// With _FadeTime at 2.5, clicks within about 2.5 seconds of a subtitle still play the
			// animations but skip the subtitle step; after that the timer resets to zero.
			if (timer > time)
			{
				nextClickWait = false;
				timer = 0.0f;
			}
		}
	}

	public virtual void WhileSelected()
	{
	}
	
	public virtual void OnUnSelected()
	{
		if (_OptionalWaypointRequirement != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _OptionalWaypointRequirement)
			return;
	}
	
	public virtual void OnHighlighted()
	{
		if(_OptionalWaypointRequirement != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _OptionalWaypointRequirement)
			return;
		
		foreach(Renderer rendererObj in _Renderers)
		{
			rendererObj.material = _SelectedMaterial;
		}
		
		if(_OnHighlightGameObject != null)
			_OnHighlightGameObject.SetActive(true);
	}

	public virtual void WhileHighlighted()
	{
	}

	public virtual void OnUnHighlighted()
	{
		if(_OptionalWaypointRequirement != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint != _OptionalWaypointRequirement)
			return;
		
		foreach(Renderer rendererObj in _Renderers)
		{
			rendererObj.material = _DefaultMaterial;
		}
		
		// GameInstance is told about the unhighlight only after the materials are restored.
		GameInstance.Instance.HandleInteractorUnHighlighted();
		
		if(_OnHighlightGameObject != null)
			_OnHighlightGameObject.SetActive(false);
	}

	public void SetSubtitle(string newSub)
	{
		// Only the key changes: the next initial-stage click applies it, but once seenOnce is set
		// the initial stage is no longer reached.
		_OnInitialInspectionSubtitle = newSub;
	}

	public SelectableObject ParentObject
	{
		get;
		set;
	}
}
