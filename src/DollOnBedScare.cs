using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the doll scare in order. The jewel box puzzles are finished, the clock chimes, the player
/// looks at the door, the lamp flickers, knocks sound, the door opens and the doll is heard. The
/// doll is revealed on the bed once the player looks away.
/// </summary>
public class DollOnBedScare : MonoBehaviour 
{
	[SerializeField] private AudioSource _AudioSource;
	[SerializeField] private AudioSource _Stinger;
	[SerializeField] private AudioClip _GrandFatherChimeClip;
	[SerializeField] private AudioClip _LightbulbClip;
	[SerializeField] private AudioClip _DoorKnockClip;
	[SerializeField] private AudioClip _DoorOpenClip;
	[SerializeField] private AudioSource _DollGiggle;
	[SerializeField] private AudioClip _DollFootstepsClip;
	[SerializeField] private GameObject _SisterOnBed;
	[SerializeField] private LookCheckScare _DollLookCheck;
	[SerializeField] private SelectableStationaryObject _DoorSubtitle;
	[SerializeField] private GameObject _ArmoirePuzzlePiece;
	[SerializeField] private Flashlight _Flashlight;
	[SerializeField] private GUITexture _FadeToBlack;
	[SerializeField] private Light _LampLight;
	[SerializeField] private GameObject _LampGlowObject;
	[SerializeField] private GameObject _LampGlowMat;
	[SerializeField] private LookCheckScare _DoorLook;
	[SerializeField] private Animation _DoorOpenAnimation;
	[SerializeField] private SelectableObject _JewelBox;
	[SerializeField] private AudioSource _AmbienceMusic;
	[SerializeField] private AudioClip _BurkeVO;
	[SerializeField] private AudioClip _BurkeVO2;

	[SerializeField] private string _UniqueName = string.Empty;

	private float time = 4f;
	private bool scareTriggered;
	private bool turnFlashlightOn;
	private bool scareCompleted;
	private bool fadeOutBlack;
	private float timer;
	private bool flickerOn;
	private bool flickerQueued;

	private void Start()
	{
		if(PersistentData.Instance.GetScareSeen(_UniqueName))
		{
			_ArmoirePuzzlePiece.SetActive(true);
			_SisterOnBed.SetActive(true);
			_LampLight.enabled = false;
			_DoorSubtitle.enabled = false;
			_AudioSource.Stop();
			// On a replay, moving to the end of the clip before Play shows the door already open
			// without animating it.
			_DoorOpenAnimation["BedroomDoor"].time = _DoorOpenAnimation.clip.length;
			_DoorOpenAnimation.Play();

		}
		else
		{
			// Story progress is saved when the intro begins, so a session that ends partway
			// through the scare restarts at the intro.
			if(PersistentData.Instance.StoryProgress == LinearStoryProgress.BedScareStart)
			{
				StartCoroutine(ScareIntro());
			}
			else
			{
				GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;
				_SisterOnBed.SetActive(false);
			}
		}


	}

	private IEnumerator Scare()
	{
		_AudioSource.clip = _LightbulbClip;
		_AudioSource.Play();
		// While this is set, Update schedules one Flicker at a time, so the lamp toggles at random
		// intervals. StopFlicker's CancelInvoke clears a call still pending.
		flickerOn = true;
		_DoorSubtitle.enabled = false;
		yield return new WaitForSeconds(1.2f);

		StopFlicker();
		_FadeToBlack.color = new Color(0f,0f,0f,0.25f);
		yield return new WaitForSeconds(1.5f);
		_AudioSource.clip = _DoorKnockClip;
		_AudioSource.Play();
		// The voice line starts halfway through the knock clip.
		yield return new WaitForSeconds(_DoorKnockClip.length/2);
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().clip = _BurkeVO;
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();
		_Flashlight.flickerOn = true;
		yield return new WaitForSeconds(3f);
		_DoorOpenAnimation.Play();
		_Flashlight.StopFlicker();
		_Flashlight.On = false;
		_FadeToBlack.color = new Color(0f,0f,0f,0.7f);
		_AudioSource.clip = _DoorOpenClip;
		_AudioSource.Play();
		yield return new WaitForSeconds(2f);
		fadeOutBlack = true;
		yield return new WaitForSeconds(_DoorOpenClip.length );
		_DollGiggle.Play();
		yield return new WaitForSeconds(_DollGiggle.clip.length);
		_DollGiggle.clip = _DollFootstepsClip;
		_DollGiggle.Play();
		yield return new WaitForSeconds(_DollFootstepsClip.length);
		_Stinger.Play();
		StartCoroutine(FadeDown(_AmbienceMusic));
		turnFlashlightOn = true;
		yield return new WaitForSeconds(1f);
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().clip = _BurkeVO2;
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();
		GameInstance.Instance.CurrentPlayer.BlockRayCast = false;
		GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = false;
		PersistentData.Instance.AddScaresSeen(_UniqueName);
	}

	private IEnumerator ScareIntro()
	{
		GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = true;
		GameInstance.Instance.CurrentPlayer.BlockRayCast = true;
		_AudioSource.loop = false;
		_AudioSource.clip = _GrandFatherChimeClip;
		_AudioSource.volume = 1f;
		_AudioSource.Play();
		_AmbienceMusic.Play();
		_Flashlight.minFlickerSpeed = 0.6f;
		_Flashlight.maxFlickerSpeed = 1.0f;
		yield return new WaitForSeconds(_GrandFatherChimeClip.length - 1.0f);
		// The door look check in Update is armed only after the chime, about one second before it
		// ends.
		scareTriggered = true;

	}



	private void HandleLeavingObjectExamined( string inSelectableObjectName )
	{
		if (inSelectableObjectName == _JewelBox.UniqueName)
		{
			if(_JewelBox.AllPuzzlesCompleted)
			{
				StartCoroutine(ScareIntro());
				GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
				PersistentData.Instance.StoryProgress = LinearStoryProgress.BedScareStart;
			}
		}
	}

	private void Update()
	{

#if UNITY_EDITOR
		if(Input.GetKeyDown(KeyCode.S))
		{
			StartCoroutine(ScareIntro());
			GameInstance.Instance.HandleLeavingObjectExamined -= HandleLeavingObjectExamined;
			PersistentData.Instance.AddScaresSeen(_UniqueName);
		}
#endif
		if(!scareCompleted)
		{
			if(scareTriggered && _DoorLook.IsTargetVisible())
			{
				StartCoroutine(Scare());
				_DoorLook.GetComponent<Collider>().enabled = false;
				_DoorLook.enabled = false;
				scareTriggered = false;
			}
			// The doll is placed while it is out of view: the reveal waits until the player is no
			// longer looking at its spot.
			if(turnFlashlightOn && !_DollLookCheck.IsTargetVisible())
			{
				_SisterOnBed.SetActive(true);
				_ArmoirePuzzlePiece.SetActive(true);
				_Flashlight.On = true;
				scareCompleted = true;
				turnFlashlightOn = false;
				_FadeToBlack.color = new Color(0f,0f,0f,0f);
				// Disabling the component stops Update, which ends the flicker and look checks for good.
				enabled = false;
			}
			if(fadeOutBlack)
			{
				timer += Time.deltaTime;
				// The alpha goes from 0.7 down to 0.25 over time (4 seconds). For example, at 2
				// seconds it is 0.7 - 0.225 = 0.475.
				_FadeToBlack.color = new Color(0f,0f,0f,0.7f - ((0.45f * timer)/time));
				if(timer > time)
				{
					fadeOutBlack = false;
				}
			}
			if(flickerOn && !flickerQueued)
			{
				flickerQueued = true;
				Invoke("Flicker",UnityEngine.Random.Range(0.1f,0.7f));
			}
		}
	}

	private void Flicker()
	{
		flickerQueued = false;
		if(_LampGlowObject.activeSelf)
		{
			_LampGlowObject.SetActive(false);
			_LampGlowMat.GetComponent<Renderer>().material.SetFloat("_Illum",0.7f);
			_LampLight.intensity = 0.5f;
			_FadeToBlack.color = new Color(0f,0f,0f,0.25f);
		}
		else
		{
			_LampGlowObject.SetActive(true);
			_LampGlowMat.GetComponent<Renderer>().material.SetFloat("_Illum",7.6f);
			_LampLight.intensity = 2.11f;
			_FadeToBlack.color = new Color(0f,0f,0f,0f);
		}
	}

	public void StopFlicker()
	{
		CancelInvoke();
		flickerQueued = false;
		_LampGlowObject.SetActive(false);
		_LampGlowMat.GetComponent<Renderer>().material.SetFloat("_Illum",0.5f);
		_LampLight.enabled = false;  
		flickerOn = false;  
		
	}

	private IEnumerator FadeDown(AudioSource inAudioSource)
	{
		for(float i = 1f; i > 0f; i-= 0.05f)
		{
			inAudioSource.volume = i;
			yield return new WaitForSeconds(0.05f);
		}
		inAudioSource.Stop();
	}
}
