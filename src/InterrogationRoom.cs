/*
 * Drives the interrogation room's voice-over sequence from saved story progress, then fades to
 * black and switches to the preloaded House scene. HandleProgress picks a branch, plays clips on
 * one AudioSource and chains later steps with Invoke delays, usually the current clip's length.
 * LoadHouseAsync must start before ActivateHouseScene runs, since activation only releases the
 * held load stored in _LevelLoadASync. PersistentData carries progress, the coming-from-game flag
 * and the rotating transition clip index between visits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class InterrogationRoom : MonoBehaviour 
{
	/// <summary>
	/// Index into the first sequence; it starts at 0 and is advanced before each later clip plays.
	/// </summary>
	private int InterrogationVOIndex;

	private AsyncOperation _LevelLoadASync;

	[SerializeField]private AudioSource _AudioSource;
	[SerializeField]private AudioSource _ThemeSource;
	[SerializeField]private AudioSource _RecorderSource;

	[SerializeField]private GameObject _TutorialObject;

	[SerializeField]private List<AudioClip> _TransitionToHouseClips;
	[SerializeField]private List<AudioClip> _FirstInterrogationSequence;
	[SerializeField]private List<AudioClip> _SecondInterrogationSequence;
	[SerializeField]private List<AudioClip> _LastInterrogationSequence;
	[SerializeField]private GUITexture _FadeToBlack;
	[SerializeField]private GameObject _HandsToAnims;
	[SerializeField]private GameObject _FlashingRecorderCube;
	[SerializeField]private GameObject _Television;

	public void HandleProgress()
	{
		_Television.SetActive (false);
		LinearStoryProgress progress = PersistentData.Instance.StoryProgress;
		if(PersistentData.Instance.ComingFromGame)
		{
			// Clearing the flag makes the next call take the normal progress branches.
			PersistentData.Instance.ComingFromGame = false;
			_ThemeSource.Stop ();
			TurnOnRedCube ();
			if(progress.CompareTo(LinearStoryProgress.PostBathroomScare) == 0)
			{
				_AudioSource.clip = _SecondInterrogationSequence [0];
				_AudioSource.Play ();
				StartCoroutine( LoadHouseAsync() );
				Invoke ("ContinueSecondInterrogation", _AudioSource.clip.length);
			}
		}

		else
		{
			// Branches are tested in this order and the first match wins, so the later, broader >=
			// checks only see progress the earlier ones rejected.
			if(progress.CompareTo(LinearStoryProgress.SecondInterrogationComplete) >= 0)
			{
				PressRecord ();
				Invoke ("PlayRecord", 0.5f);
				Invoke ("GenericGoToHouse", 1.3f);
			}

			else if(progress.CompareTo(LinearStoryProgress.PostBathroomScare) == 0)
			{
				_AudioSource.clip = _SecondInterrogationSequence [0];
				_AudioSource.Play ();
				StartCoroutine( LoadHouseAsync() );
				Invoke ("ContinueSecondInterrogation", _AudioSource.clip.length);
			}

			else if(progress.CompareTo(LinearStoryProgress.IntroVOComplete) >= 0)
			{
				PressRecord ();
				Invoke ("PlayRecord", 0.5f);
				Invoke ("GenericGoToHouse", 1.3f);
			}

			else if( progress.CompareTo(LinearStoryProgress.TutorialComplete) >= 0 )
			{
				ContinueFirstInterrogation ();
				// ContinueFirstInterrogation just swapped the clip, so this waits for that new
				// clip; the record press comes at a fixed 18.8 s.
				Invoke ("StartRecording", _AudioSource.clip.length);
				Invoke ("PressRecord", 18.8f);
			}

			else
			{
				_AudioSource.clip = _FirstInterrogationSequence [InterrogationVOIndex];
				_AudioSource.Play ();

				Invoke ("ContinueFirstInterrogation", _AudioSource.clip.length);
				// Both fire when clip 0 ends: the next clip plays and the file tutorial appears.
				Invoke ("StartTutorial", _AudioSource.clip.length);
			}
		}
	}

	public void ContinueSecondInterrogation()
	{
		_AudioSource.clip = _SecondInterrogationSequence [1];
		_AudioSource.Play ();
		Invoke ("ActivateHousePostSecondInterrogation", _AudioSource.clip.length);
	}
		
	public void GenericGoToHouse()
	{
		int index 			= PersistentData.Instance.TransitionToHouseVOIndex;
		AudioClip clip 		= this._TransitionToHouseClips [index];

		_AudioSource.clip 	= clip;
		_AudioSource.Play ();

		index ++;

		// Wraps the rotation: with three clips, index 2 plays the last clip and stores 0 for the
		// next visit.
		if(index >= _TransitionToHouseClips.Count)
		{
			index = 0;
		}

		PersistentData.Instance.TransitionToHouseVOIndex = index;

		StartCoroutine( LoadHouseAsync() );
		Invoke ("FadeThenLoadHouse", _AudioSource.clip.length);
	}

	public void StartTutorial()
	{
		_TutorialObject.SetActive (true);
		// Requires an InterrogationRoom_File in the scene; its page turn sets TutorialComplete and
		// reruns HandleProgress.
		FindObjectOfType<InterrogationRoom_File> ().OnPageTurned += HandlePageTurned;
	}

	private void HandlePageTurned()
	{
		PersistentData.Instance.StoryProgress = LinearStoryProgress.TutorialComplete;
		HandleProgress ();
	}

	public void StartRecording()
	{
		ContinueFirstInterrogation ();
		Invoke ("PlayFinalFirstVO", _AudioSource.clip.length);
	}

	private void PlayFinalFirstVO()
	{
		ContinueFirstInterrogation ();
		StartCoroutine( LoadHouseAsync() );
		PersistentData.Instance.StoryProgress = LinearStoryProgress.IntroVOComplete;
		Invoke ("FadeThenLoadHouse", _AudioSource.clip.length);
	}

	private void FadeThenLoadHouse()
	{
		StartCoroutine (FadeToBlack (1.5f));
		// Matches the 1.5 s fade so the scene switches once the screen is dark.
		Invoke ("ActivateHouseScene", 1.5f);
	}

	private IEnumerator FadeToBlack (float inTimeOfFade)
	{
		float timeElapsed = 0;
		Color originalColor = _FadeToBlack.color;

		while (timeElapsed < inTimeOfFade)
		{
			// Alpha follows the elapsed fraction: with 1.5 s, 0.75 s elapsed gives alpha 0.5.
			float param 	= timeElapsed / inTimeOfFade;
			float lerpValue = Mathf.Lerp (0f, 1f, param);

			Debug.Log (lerpValue);

			_FadeToBlack.color = new Color (originalColor.r, originalColor.g, originalColor.b, lerpValue);

			timeElapsed += Time.deltaTime;
			yield return null;
		}
	}

	private void ActivateHousePostSecondInterrogation()
	{
		PersistentData.Instance.StoryProgress = LinearStoryProgress.SecondInterrogationComplete;
		FadeThenLoadHouse ();
	}

	private void ActivateHouseScene()
	{
		_LevelLoadASync.allowSceneActivation = true;
	}

	private IEnumerator LoadHouseAsync()
	{
		_LevelLoadASync = SceneManager.LoadSceneAsync ("House");
		// Loads in the background but holds activation until ActivateHouseScene sets this to true.
		_LevelLoadASync.allowSceneActivation = false;

		yield return _LevelLoadASync;
	}

	public void ContinueFirstInterrogation()
	{
		InterrogationVOIndex ++;

		_AudioSource.clip = _FirstInterrogationSequence [InterrogationVOIndex];
		_AudioSource.Play ();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.F))
		{
			StartCoroutine (FadeToBlack (1.5f));
		}
	}

	private void PressRecord()
	{
		_HandsToAnims.GetComponentInChildren<Animator> ().SetTrigger ("FlatOpen_RecorderPress");
		// Lights the recorder cube 0.62 s after the press animation is triggered.
		Invoke ("TurnOnRedCube", 0.62f);
	}

	private void TurnOnRedCube()
	{
		_FlashingRecorderCube.SetActive (true);
	}

	private void PlayRecord()
	{
		_RecorderSource.Play ();
	}
}
