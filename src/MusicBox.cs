/*
 * Drives a music box that opens once its puzzles are solved. On the completion event it plays both
 * lock animations, then after _LidDelay seconds starts the completion tune, the ballerina and lid
 * animations and an inspection light fade-up timed to the lid clip. While the box is examined it
 * passes its ambience to the shared MusicFader. If the box is already solved, it turns to its
 * secondary rotation and fades the light in; otherwise a horizontal swipe arms a wait for a
 * controller click that hides the click hint. Leaving the examination hides both hints and the
 * light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicBox : MonoBehaviour 
{
	private bool _WaitForClick = false;

	[SerializeField]
	Animation _LidObjectAnim;
	[SerializeField]
	Animation _BallerinaAnim;
	[SerializeField]
	Animation _OpenLeftLockAnim;
	[SerializeField]
	Animation _OpenRightLockAnim;
	[SerializeField]
	AudioSource _MusicBoxSource;
	[SerializeField]
	AudioClip _MusicBoxCompletion;
	[SerializeField]
	AudioClip _MusicBoxInspection;
	[SerializeField]
	AudioClip _Ambience;
	[SerializeField]
	SelectableObject _SelectableObjectParent;
	[SerializeField]
	Light _InspectionLight;

	[SerializeField]
	GameObject _SwipeHint;
	[SerializeField]
	GameObject _ClickHint;

	float _LidDelay = 1.0f;

	private void Start()
	{
		GameInstance.Instance.HandlePuzzlesCompleted += HandlePuzzlesCompleted;
		GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
		GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;

		if (PersistentData.Instance.GetScareSeen("DollOnBedScare"))
		{
			_MusicBoxSource.Stop();
		}
	}

	private void Update()
	{
		// ClickButtonDown is true only on the frame the button goes down, so one press ends the
		// wait.
		if (_WaitForClick && GvrController.ClickButtonDown)
		{
			_WaitForClick = false;
			_ClickHint.SetActive(false);
		}
	}

	IEnumerator FadeUpInspectionLight(float inDuration)
	{
		_InspectionLight.intensity = 0.0f;
		_InspectionLight.gameObject.SetActive(true);
		
		float timeElapsed = 0.0f;
		// Intensity rises linearly toward 2.41 with elapsed time over the duration; with a 2 s
		// duration it is 1.205 after 1 s.
		while (timeElapsed < inDuration)
		{
			float t = (timeElapsed / inDuration);
			float newIntensity = Mathf.Lerp(0.0f, 2.41f, t);
			_InspectionLight.intensity = newIntensity;

			timeElapsed += Time.deltaTime;
			yield return null;
		}
	}

	void StartFadeUp()
	{
		// Using the lid clip's length makes the light finish brightening as the lid finishes
		// opening.
		StartCoroutine(FadeUpInspectionLight(_LidObjectAnim.clip.length));
	}

	void PlayLidAnim()
	{
		_MusicBoxSource.clip = _MusicBoxCompletion;
		_MusicBoxSource.loop = false;
		_MusicBoxSource.Play();
		_BallerinaAnim.Play("BallerinaSpin");
		_LidObjectAnim.Play("MusicBoxLidAnimation");
	}

	void HandlePuzzlesCompleted(string inSelectableObjectName)
	{
		if (_SelectableObjectParent.UniqueName == inSelectableObjectName)
		{
			_OpenLeftLockAnim.Play("MusicBox_LeftUnlock");
			_OpenRightLockAnim.Play("MusicBox_RightUnlock");

			// We need to play the lid anim
			// and fade light in
			Invoke("PlayLidAnim", _LidDelay);
			// Both Invokes find their method by its name string, so renaming PlayLidAnim or
			// StartFadeUp stops these calls without any compile error.
			Invoke("StartFadeUp", _LidDelay);
		}
	}

	void HandleSwipeEvent(SwipeType inSwipeType)
	{
		if (inSwipeType == SwipeType.HorizontalNegative || inSwipeType == SwipeType.HorizontalPositive)
		{
			_WaitForClick = true;
			// Unsubscribing here means only the first horizontal swipe of an examination arms the
			// click wait.
			GameInstance.Instance.ControllerSwipeEvent -= HandleSwipeEvent;
		}
	}

	void HandleObjectBeingExamined(string inSelectableObjectName)
	{
		if (_SelectableObjectParent != null && inSelectableObjectName == _SelectableObjectParent.UniqueName)
		{
			GameInstance.Instance.MusicFader.PlayMusic(_Ambience);

			if (_SelectableObjectParent.AllPuzzlesCompleted)
			{
				// start fade in..
				_SelectableObjectParent.SetInteractionRotation(_SelectableObjectParent.SecondaryObjectRotation);
				Invoke("StartFadeUp", 1.0f);
			}
			else
			{
				GameInstance.Instance.ControllerSwipeEvent += HandleSwipeEvent;
			}
		}
	}

	void HandleLeavingObjectExamined(string inSelectableObjectName)
	{
		if (_SelectableObjectParent != null && inSelectableObjectName == _SelectableObjectParent.UniqueName)
		{
			_SwipeHint.SetActive(false);
			_ClickHint.SetActive(false);
			_WaitForClick = false;
			_InspectionLight.gameObject.SetActive(false);

		}
	}
}
