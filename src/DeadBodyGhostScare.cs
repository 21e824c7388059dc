using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the armoire scare in two stages: the first when the back-door puzzle is won, the second
/// when the final key reaches the inventory. Each stage is saved under its own name, the second
/// with "2" appended.
/// </summary>
public class DeadBodyGhostScare : MonoBehaviour 
{
	[SerializeField] private string _UniqueName = string.Empty;

	[SerializeField] private Animator _GhostAnimation;
	[SerializeField] private GameObject _GhostGirlPos1;
	[SerializeField] private AudioSource _GhostCrying;
	[SerializeField] private AudioClip _GhostLaughing;
	[SerializeField] private AudioSource _MothStinger;
	[SerializeField] private GameObject _FinalDoorKey;
	[SerializeField] private Animation _OpenBackDoor;
	[SerializeField] private SelectableObject _PuzzleObject;
	[SerializeField] private ArmoireBackDoorPuzzle _DoorPuzzle;
	[SerializeField] private Flashlight _Flashlight;
	[SerializeField] private ParticleSystem[] _Particles;
	[SerializeField] private AudioSource _NailsAudio;
	[SerializeField] private AudioClip _AmbienceSecondHalf;
	[SerializeField] private GameObject _FloorScratch;
	[SerializeField] private GameObject _StandingGhost;
	[SerializeField] private Renderer _StandingGhostFadeIn;
	[SerializeField] private AudioClip _StandingGhostStinger;
	[SerializeField] private Collider _WaypointCollider;

	private float time = 2f;
	private bool scareTriggered;
	private bool ghostLookOn;
	private bool particlesOn;
	private bool ghostAnimCheck;
	private bool fadeGhost1;
	private bool fadeGhost2;
	private bool fadeGhost3;
	private string finalKeyName = "FinalKey2InventoryItem";
	private Material lookupGhostMat;
	private Material armoireGhostMat;
	private float timer;

	private void Start() 
	{
		// A replay skips the first stage. The key is shown and the puzzle is forced complete, so
		// the puzzle event is never subscribed; pickups are listened for at once, for the final key.
		if(PersistentData.Instance.GetScareSeen(_UniqueName))
		{
			_FinalDoorKey.SetActive(true);
			_DoorPuzzle.PerformCompleteActions();
			GameInstance.Instance.HandleInventoryObjectAdded += ContinueArmoireScare;
		}
		else
		{
			_DoorPuzzle.OnWinningTransitionComplete += OnWinningTransitionComplete;
		}
		if(PersistentData.Instance.GetScareSeen(_UniqueName + "2"))
		{
			_FloorScratch.SetActive(true);
		}
		// Accessing .material gives this object its own material instance, so the fades below
		// change only these ghosts.
		armoireGhostMat = _GhostGirlPos1.transform.Find("GhostGirl").GetComponent<Renderer>().material;
		lookupGhostMat = _GhostAnimation.transform.Find("GhostGirl").GetComponent<Renderer>().material;
	}

	private void StartScare()
	{
		StartCoroutine(Scare());
		_Flashlight.minFlickerSpeed = 0.6f;
		_Flashlight.maxFlickerSpeed = 1.0f;
		_Flashlight.StartFlicker();
		scareTriggered = true;
		PersistentData.Instance.AddScaresSeen(_UniqueName);
	}

	private IEnumerator Scare()
	{
		// Time is measured from when StartScare fires, which is clip length minus 2 after the
		// puzzle event. The crying therefore begins about five seconds after the door clip has
		// ended.
		yield return new WaitForSeconds(_OpenBackDoor.clip.length + 3f);
		_GhostCrying.Play();
		yield return new WaitForSeconds(2.0f);
		_GhostGirlPos1.SetActive(true);
		yield return new WaitForSeconds(3.5f);
		// Update reads fadeGhost1 with timer running from 0 to time (2 seconds). The ghost is
		// switched off once that wait ends.
		fadeGhost1 = true;
		yield return new WaitForSeconds(time);
		_GhostGirlPos1.SetActive(false);
		_Particles[0].transform.parent.gameObject.SetActive(true);
		particlesOn = true;
		_GhostCrying.Stop();
		_MothStinger.Play();

		yield return new WaitForSeconds(1f);
		_Flashlight.StopFlicker();
		_Flashlight.On = true;
		GameInstance.Instance.CurrentPlayer.BlockRayCast = false;
		GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = false;
		print( GameInstance.Instance.CurrentPlayer.BlockInventoryAccess);
		_WaypointCollider.enabled = true;

	}

	/// <summary>
	/// This unsubscribes itself so the sequence can start only once from the puzzle event. Raycasts
	/// and inventory stay blocked until the Scare coroutine releases them.
	/// </summary>
	private void OnWinningTransitionComplete()
	{
		Invoke("StartScare", _OpenBackDoor.clip.length - 2f);
		_DoorPuzzle.OnWinningTransitionComplete -= OnWinningTransitionComplete;
		_WaypointCollider.enabled = false;
		GameInstance.Instance.CurrentPlayer.BlockRayCast = true;
		GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = true;
	}

	private void Update()
	{
#if UNITY_EDITOR
		if(Input.GetKeyDown(KeyCode.A))
		{
			OnWinningTransitionComplete();
		}
#endif
		// This is a chain of timed phases that share timer and time. Each phase resets timer and
		// sets the next duration: look for 0.8s, laugh for 0.4s, fade out over 0.7s, then the
		// standing ghost fades in over the same 0.7s.
		if(ghostLookOn)
		{
			if(_GhostAnimation.GetComponent<LookCheckScare>().IsTargetVisible())
			{
				timer += Time.deltaTime;
				if(timer > time)
				{
					_GhostAnimation.enabled = true;
					ghostLookOn = false;
					ghostAnimCheck = true;
					_NailsAudio.clip = _GhostLaughing;
					_NailsAudio.loop = false;
					_NailsAudio.Play();
					timer = 0f;
					time = 0.4f;
				}
			}
		}
		if(ghostAnimCheck)
		{
			timer += Time.deltaTime;
			if(timer > time)
			{
				fadeGhost2 = true;
				ghostAnimCheck = false;
				timer = 0f;
				time = 0.7f;
			}
		}
		if(fadeGhost2)
		{
			timer += Time.deltaTime;
			// Alpha goes from 1 to 0 as timer reaches time. For example, at 0.35 of 0.7 seconds
			// the alpha is 0.5.
			lookupGhostMat.SetColor("_Color", new Color(0.58f,0.58f,0.58f, 1 - (timer / time)));
			if(timer > time)
			{
				_GhostAnimation.gameObject.SetActive(false);
				_StandingGhost.SetActive(true);
				fadeGhost3 = true;
				fadeGhost2 = false;
				_MothStinger.clip = _StandingGhostStinger;
				_MothStinger.loop = false;
				_MothStinger.Play();
				timer = 0f;
			}
		}
		if(fadeGhost3)
		{
			timer += Time.deltaTime;
			_StandingGhostFadeIn.material.SetColor("_Color" , new Color(0.59f,0.59f,0.59f, (timer/time)));
			if(timer > time)
			{
				_StandingGhost.SetActive(false);
				_Flashlight.ACTUALLYON();
				fadeGhost3 = false;
				GameInstance.Instance.CurrentPlayer.BlockRayCast = false;
				GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = false;
				_WaypointCollider.enabled = true;
			}
		}
		if(scareTriggered)
		{
			// fadeGhost1 and particlesOn run in sequence on the same timer. The timer is reset to
			// 0 when the fade ends, so the particles then get their own full duration.
			if(fadeGhost1)
			{
				timer +=  Time.deltaTime;
				// _Opac goes from 200 down to 0 over the duration.
				armoireGhostMat.SetFloat("_Opac", 200 - (timer/time) * 200);
				if(timer > time)
				{
					fadeGhost1 = false;
					timer = 0;
				}
			}
			if(particlesOn)
			{
				timer += Time.deltaTime;
				if(timer > time)
				{

					_FinalDoorKey.SetActive(true);
					for(int i = 0; i < _Particles.Length;i ++)
					{
						_Particles[i].Stop();
					}
					timer = 0;
					particlesOn = false;
					scareTriggered = false;
					// Listening for pickups starts only after the key is shown, so the second
					// stage cannot begin before the key exists.
					GameInstance.Instance.HandleInventoryObjectAdded += ContinueArmoireScare;
				}

			}
		}
	}

	/// <summary>
	/// Items other than the final key are ignored, and the handler stays subscribed until that key
	/// arrives.
	/// </summary>
	public void ContinueArmoireScare(string inInventoryItemName)
	{
		if(inInventoryItemName == finalKeyName)
		{
			GameInstance.Instance.HandleInventoryObjectAdded -= ContinueArmoireScare;
			ghostLookOn = true;
			timer = 0f;
			time = 0.8f;
			_GhostAnimation.gameObject.SetActive(true);
			_FloorScratch.SetActive(true);
			_NailsAudio.Play();
			_MothStinger.clip = _AmbienceSecondHalf;
			_MothStinger.loop = true;
			_MothStinger.volume = 0.6f;
			_MothStinger.Play();
			_Flashlight.flickerOn = true;
			_WaypointCollider.enabled = false;
			PersistentData.Instance.AddScaresSeen(_UniqueName + "2");
			GameInstance.Instance.CurrentPlayer.BlockRayCast = true;
			GameInstance.Instance.CurrentPlayer.BlockInventoryAccess = true;
		}
	}

	/// <summary>
	/// This starts the second stage's look check, sound and visuals. It does not save progress,
	/// block the player or reset the timing fields.
	/// </summary>
	public void FakeScare()
	{
		_MothStinger.clip = _AmbienceSecondHalf;
		_MothStinger.loop = true;
		_MothStinger.volume = 0.6f;
		_MothStinger.Play();
		_GhostAnimation.gameObject.SetActive(true);
		_Flashlight.flickerOn = true;
		_FloorScratch.SetActive(true);
		_NailsAudio.Play();
		ghostLookOn = true;
	}


}
