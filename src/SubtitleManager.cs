using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows one localised subtitle at a time, on its own TextMeshPro or on a custom text object, and
/// fades it out after its time. A time of 0 keeps it up until StartFadeout or ImmediateFadeOut.
/// </summary>
public class SubtitleManager : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro _SubtitleText;
	[SerializeField]
	private float _FadeOutTime = 0.5f;

	private TextMeshPro _ShownText;
	// Counts every show and fade, so a wait or fade started for an older one stops on its own.
	private int _ShowCount = 0;

	private void Start()
	{
		// Hidden until shown, unless something was shown before this Start ran.
		if (_ShownText == null)
		{
			_SubtitleText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the key's text at inPosition, or at the player's inspection subtitle point when none is
	/// given. With inHideOnLeavingObject the subtitle also fades when the examined object is left.
	/// An empty key shows nothing.
	/// </summary>
	public void TryShowSubtitle(string inKey, float inTime, Transform inPosition = null, bool inHideOnLeavingObject = false)
	{
		if (string.IsNullOrEmpty(inKey))
		{
			return;
		}

		if (inPosition == null && GameInstance.Instance.CurrentPlayer != null)
		{
			inPosition = GameInstance.Instance.CurrentPlayer.InspectionSubtitleSpawnPoint;
		}
		if (inPosition != null)
		{
			_SubtitleText.transform.position = inPosition.position;
			_SubtitleText.transform.rotation = inPosition.rotation;
		}

		Show(_SubtitleText, inKey, inTime, inHideOnLeavingObject);
	}

	/// <summary>
	/// Shows the key's text on a text object placed in the scene instead of the subtitle's own.
	/// </summary>
	public void TryShowCustomSubtitleObject(string inKey, float inTime, TextMeshPro inTextObject, bool inHideOnLeavingObject)
	{
		if (string.IsNullOrEmpty(inKey) || inTextObject == null)
		{
			return;
		}

		Show(inTextObject, inKey, inTime, inHideOnLeavingObject);
	}

	public void StartFadeout()
	{
		if (_ShownText != null)
		{
			_ShowCount++;
			StartCoroutine(FadeOut(_ShowCount));
		}
	}

	public void ImmediateFadeOut()
	{
		if (_ShownText != null)
		{
			_ShowCount++;
			Hide();
		}
	}

	private void Show(TextMeshPro inText, string inKey, float inTime, bool inHideOnLeavingObject)
	{
		if (_ShownText != null && _ShownText != inText)
		{
			Hide();
		}

		_ShowCount++;
		_ShownText = inText;
		inText.SetText(LocalizationManager.Instance.Get(inKey));
		SetAlpha(1f);
		inText.gameObject.SetActive(true);

		GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
		if (inHideOnLeavingObject)
		{
			GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;
		}

		if (GameInstance.Instance.HandleSubtitleStartedShowing != null)
		{
			GameInstance.Instance.HandleSubtitleStartedShowing();
		}

		if (inTime > 0f)
		{
			StartCoroutine(FadeOutAfter(inTime, _ShowCount));
		}
	}

	private IEnumerator FadeOutAfter(float inTime, int inShowNumber)
	{
		yield return new WaitForSeconds(inTime);
		if (inShowNumber == _ShowCount)
		{
			StartFadeout();
		}
	}

	private IEnumerator FadeOut(int inShowNumber)
	{
		float startTime = Time.time;
		while (inShowNumber == _ShowCount && Time.time - startTime < _FadeOutTime)
		{
			SetAlpha(1f - (Time.time - startTime) / _FadeOutTime);
			yield return null;
		}

		if (inShowNumber == _ShowCount)
		{
			Hide();
		}
	}

	private void Hide()
	{
		GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
		if (_ShownText != null)
		{
			_ShownText.gameObject.SetActive(false);
		}
		_ShownText = null;

		if (GameInstance.Instance.HandleSubtitleFinishedShowing != null)
		{
			GameInstance.Instance.HandleSubtitleFinishedShowing();
		}
	}

	private void SetAlpha(float inAlpha)
	{
		Color textColor = _ShownText.color;
		textColor.a = inAlpha;
		_ShownText.color = textColor;
	}

	private void HandleLeavingObjectExamined(string inSelectableObjectName)
	{
		StartFadeout();
	}
}
