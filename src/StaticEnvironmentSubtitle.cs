using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Sits on a caption placed in the scene: shows a localised line on it for a time, then fades it
/// and hides it. A time of 0 leaves it shown.
/// </summary>
public class StaticEnvironmentSubtitle : MonoBehaviour
{
	[SerializeField]
	private float _FadeOutTime = 0.5f;

	public void TryShowCustomSubtitleObject(string inKey, float inTime, TextMeshPro inTextObject)
	{
		if (string.IsNullOrEmpty(inKey) || inTextObject == null)
		{
			return;
		}

		// A new line replaces the one showing, along with its timer.
		StopAllCoroutines();
		inTextObject.SetText(LocalizationManager.Instance.Get(inKey));
		SetAlpha(inTextObject, 1f);
		inTextObject.gameObject.SetActive(true);

		if (inTime > 0f)
		{
			StartCoroutine(FadeOutAfter(inTime, inTextObject));
		}
	}

	private IEnumerator FadeOutAfter(float inTime, TextMeshPro inTextObject)
	{
		yield return new WaitForSeconds(inTime);

		float startTime = Time.time;
		while (Time.time - startTime < _FadeOutTime)
		{
			SetAlpha(inTextObject, 1f - (Time.time - startTime) / _FadeOutTime);
			yield return null;
		}

		inTextObject.gameObject.SetActive(false);
	}

	private void SetAlpha(TextMeshPro inTextObject, float inAlpha)
	{
		Color textColor = inTextObject.color;
		textColor.a = inAlpha;
		inTextObject.color = textColor;
	}
}
