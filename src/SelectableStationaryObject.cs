/*
 * Shows a sequence of localized subtitles on a fixed object each time it is selected from its
 * waypoint: first the initial key, then the secondary key, then the additional keys in order, with
 * the last one repeating. The flags seenOnce and seenTwice advance only when the next stage has
 * content, so an object with no secondary key keeps showing the initial one. Highlighting toggles
 * an in-world marker, using the same waypoint and no-selection checks.
 */
using TMPro;
using UnityEngine;

public class SelectableStationaryObject : MonoBehaviour, ISelectable
{
	[SerializeField]
	private TextMeshPro _CustomSubtitleObject;

	[SerializeField]
	private string _OnInitialInspectionSubtitle = string.Empty;

	[SerializeField]
	private string _OnSecondaryInspectionSubtitle = string.Empty;

	[SerializeField]
	private Waypoint _AssociatedWaypoint;

	[SerializeField]
	private GameObject _OnHighlightedInWorldObject;

	[SerializeField]
	private float _FadeTime = 2.5f;

	[SerializeField]
	private string[] _AdditionalInspectionSubtitles;

	private bool seenOnce;

	private bool seenTwice;

	private int additionalSubsCounter;

	/// <summary>
	/// Sets the localization tag before Start hides the subtitle object.
	/// </summary>
	private void Awake()
	{
		if (_CustomSubtitleObject != null)
		{
			_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnInitialInspectionSubtitle);
		}
	}

	public void Start()
	{
		if (_CustomSubtitleObject != null)
		{
			_CustomSubtitleObject.gameObject.SetActive(false);
		}
	}

	public void OnSelected()
	{
		if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && GameInstance.Instance.CurrentlySelectedObject == null)
		{
			if (_OnHighlightedInWorldObject != null)
			{
				_OnHighlightedInWorldObject.SetActive(false);
			}
			if (!seenOnce && _OnInitialInspectionSubtitle != string.Empty)
			{
				if (_CustomSubtitleObject != null)
				{
					_CustomSubtitleObject.gameObject.SetActive(true);
					_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnInitialInspectionSubtitle);
					_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnInitialInspectionSubtitle, _FadeTime, _CustomSubtitleObject);
				}
				// Advancing only when a secondary key exists keeps the initial subtitle repeating
				// otherwise.
				if (_OnSecondaryInspectionSubtitle != string.Empty)
				{
					seenOnce = true;
				}
			}
			else if (seenOnce && !seenTwice && _OnSecondaryInspectionSubtitle != string.Empty)
			{
				if (_CustomSubtitleObject != null)
				{
					_CustomSubtitleObject.gameObject.SetActive(true);
					_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_OnSecondaryInspectionSubtitle);
					_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_OnSecondaryInspectionSubtitle, _FadeTime, _CustomSubtitleObject);
					// seenTwice is set only when a subtitle object exists and there are additional
					// keys.
					if (_AdditionalInspectionSubtitles.Length > 0)
					{
						seenTwice = true;
					}
				}
			}
			else if (seenTwice && _AdditionalInspectionSubtitles.Length > 0 && _CustomSubtitleObject != null)
			{
				_CustomSubtitleObject.gameObject.SetActive(true);
				_CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag(_AdditionalInspectionSubtitles[additionalSubsCounter]);
				_CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject(_AdditionalInspectionSubtitles[additionalSubsCounter], _FadeTime, _CustomSubtitleObject);
				// The counter stops at the last index. For example, with three additional keys,
				// successive selections show keys 0, 1, 2, 2, 2.
				if (additionalSubsCounter + 1 < _AdditionalInspectionSubtitles.Length)
				{
					additionalSubsCounter++;
				}
			}
		}
	}

	public void WhileHighlighted()
	{
	}

	public void OnUnSelected()
	{
	}

	public void WhileSelected()
	{
	}

	public void OnHighlighted()
	{
		if (_OnHighlightedInWorldObject != null && GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint && GameInstance.Instance.CurrentlySelectedObject == null)
		{
			_OnHighlightedInWorldObject.SetActive(true);
		}
	}

	public void OnUnHighlighted()
	{
		if (_OnHighlightedInWorldObject != null)
		{
			_OnHighlightedInWorldObject.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces the secondary key. If the initial subtitle is still repeating, the next selection
	/// shows it once more and then moves on to this key.
	/// </summary>
	public void SetSubtitle(string newSubtitle)
	{
		_OnSecondaryInspectionSubtitle = newSubtitle;
	}
}
