/*
 * Runs the bathroom scare as a state machine in Update. It moves from WaitingForEntrance to
 * Entered to SeenGirl to Done as the player reaches _FirstWaypoint, then _SecondWaypoint and
 * _ShowerWaypoint. Flags run timed effects beside the states: the ghost fade-in, the awning
 * fade-out, and the shower fade-out that ends with a shower-off clip and a looping drip. The end
 * of the shower fade starts loading the InterrogationRoom scene with activation held, and SeenGirl
 * releases it once the stinger is 1.5 s old and the load has reached 0.9. The scare is recorded in
 * PersistentData, and a recorded scare disables this object in Start.
 */
using UnityEngine;
using Miririo.Steel.Utilities;
using System.Collections;
using UnityEngine.SceneManagement;

public class BathroomScare : MonoBehaviour
{
    [SerializeField]
    private float _ShowerGhostTimeDelay;

    [SerializeField]
    private Waypoint _FirstWaypoint;

    [SerializeField]
    private Waypoint _SecondWaypoint;

    [SerializeField]
    private Waypoint _ShowerWaypoint;

    [SerializeField]
    private GameObject _GhostAnimation;

    [SerializeField]
    private AudioSource _AmbienceAudio;

    [SerializeField]
    private AudioSource _DoorSlamAudio;

    [SerializeField]
    private AudioSource _ShowerAudio;

    [SerializeField]
    private ParticleSystem[] _WallParticles;

    [SerializeField]
    private SpriteRenderer _AwningParticles;

    [SerializeField]
    private ParticleSystem _SteamParticles;

    [SerializeField]
    private Animation _BathroomDoor;

    [SerializeField]
    private AudioClip _ShowerOffClip;

    [SerializeField]
    private AudioClip _DripClip;

    [SerializeField]
    private AudioSource _MoaningAudio;

    [SerializeField]
    private AudioSource _AmbienceAudio2;

    [SerializeField]
    private AudioSource _StingerAudio;

    [SerializeField]
    private string _UniqueName = string.Empty;

    [SerializeField]
    private GameObject _BathroomDoorSubtitle;
    
	[SerializeField]
	private Collider _WaypointCollider;

	[SerializeField]
	private Waypoint _NewWaypoint;

    private SpriteRenderer ghostSprite;

    private bool fadeInGhost;
    private bool fadeOutAwning;
    private bool showerFadeOut;
    private bool showerDripOn;
    /// <summary>
    /// timer and time are shared by the ghost fade-in, the look check and the awning fade-out. A fade
    /// that ends resets timer and sets time for the next one.
    /// </summary>
    private float timer;
    float time = 1.5f;
    // The shower fade-out runs alongside those, so it has its own timer.
    private float showerTimer;

    private bool _IsWaitingForLoad;
    private AsyncOperation _LevelLoadASync;

    private ScareState _State;
    private float _TimeOfGirlSeen;

    private void Start()
    {
        LinearStoryProgress storyProg = PersistentData.Instance.StoryProgress;
        if (PersistentData.Instance.GetScareSeen(_UniqueName))
        {
            // A scare already seen is never replayed; deactivating the object stops Update.
            gameObject.SetActive(false);
        }

        ghostSprite = _GhostAnimation.GetComponent<SpriteRenderer>();
        // The sprite starts fully transparent, so the ghost only appears through the fade-in in
        // Entered.
        ghostSprite.color = new Color(0f, 0f, 0f, 0f);
    }

    private void Update()
    {
        switch (_State)
        {
            case ScareState.WaitingForEntrance:
                if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _FirstWaypoint)
                {
                    // Drops each waypoint's connection at index 2. This runs once because the
                    // state leaves WaitingForEntrance in the same frame.
                    _FirstWaypoint.RemoveConnectedWaypointAt(2);
                    _SecondWaypoint.RemoveConnectedWaypointAt(2);

                    _BathroomDoor.Play("BathroomDoor_Slam");
                    _BathroomDoorSubtitle.SetActive(true);
                    _DoorSlamAudio.Play();
                    _MoaningAudio.Play();
                    fadeInGhost = true;
                    showerFadeOut = true;
                    // The ghost fade-in uses this 2 s; the shower fade-out also takes 2 s.
                    time = 2f;
                    _State = ScareState.Entered;
                }
                break;

            case ScareState.Entered:
                if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _SecondWaypoint)
                {
                    //Turn on the wall effect
                    if (!_WallParticles[0].transform.parent.gameObject.activeSelf)
                    {
                        _WallParticles[0].transform.parent.gameObject.SetActive(true);
                    }

                    // Alpha is timer / time. With time 2, after 1 s the ghost is at 0.5 and the
                    // awning at 0.36, and the awning tops out at 0.72. The fade only advances
                    // while the player stays at _SecondWaypoint.
                    if (fadeInGhost)
                    {
                        timer += Time.deltaTime;
                        ghostSprite.color = new Color(0f, 0f, 0f, timer / time);
                        _AwningParticles.color = new Color(0f, 0f, 0f, timer / time * 0.72f);

                        if (timer > time)
                        {
                            fadeInGhost = false;
                            timer = 0f;
                            // 0.7 s becomes the time the ghost must stay visible in the shower
                            // look check.
                            time = .7f;
                        }
                    }

                    
                }
                else if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _ShowerWaypoint)
                {
                    // The second ambience not yet playing marks the first frame here. The moaning
                    // is faded down to 0 over 0.5 s through FadeIn, and the second ambience is
                    // started and faded up over 1 s.
                    if (!_AmbienceAudio2.isPlaying)
                    {
                        StartCoroutine(FadeIn(0.5f, _MoaningAudio, 1f, 0f));
                        _AmbienceAudio2.Play();
                        StartCoroutine(FadeIn(1f, _AmbienceAudio2, 0f, 1f));
                    }

	                _WaypointCollider.enabled = false;

                    // Visible time adds up across looks, because timer is not reset when the ghost
                    // leaves view. If the player arrives before the ghost fade-in ended, timer
                    // still holds that fade's progress and time is still 2, so the look check
                    // finishes that count instead.
                    if (_GhostAnimation.GetComponent<LookCheckScare>().IsTargetVisible())
                    {
                        timer += Time.deltaTime;

                        if (timer > time)
                        {
                            _GhostAnimation.GetComponent<Animator>().SetInteger("StateInt", 1);

                            _TimeOfGirlSeen = Time.time;

                            _StingerAudio.Play();
                            // From here _ShowerGhostTimeDelay holds the stinger time, which
                            // SeenGirl uses for its 1.5 s wait.
                            _ShowerGhostTimeDelay = Time.time;

                            _State = ScareState.SeenGirl;
                            fadeOutAwning = true;
                            timer = 0f;
                            time = 1f;

                            for (int i = 0; i < _WallParticles.Length; i++)
                            {
                                _WallParticles[i].Stop();
                            }

                            PersistentData.Instance.AddScaresSeen(_UniqueName);
	                        // Setting PostBathroomScare is what lets BathroomRugSlide allow its
	                        // rug to move.
	                        PersistentData.Instance.StoryProgress = LinearStoryProgress.PostBathroomScare;
                        }
                    }
                }
                break;

            case ScareState.SeenGirl:
                // _LevelLoadASync stays null until the shower fade-out has finished, and a load
                // with activation held stops its progress at 0.9. This condition therefore waits
                // for the delay, the start of the load and the end of the load.
                if ((_ShowerGhostTimeDelay + 1.5f) < Time.time && _LevelLoadASync != null && _LevelLoadASync.progress >= 0.9f)
                {
                    //Scene activation needs to occur here, we need to wait until this time has elapsed before activating the new scene to avoid popin

	                PersistentData.Instance.ComingFromGame = true;
                    PersistentData.Instance.LastWaypointName = _NewWaypoint.name;

                    _State = ScareState.Done;
                    PersistentData.Instance.AddScaresSeen(_UniqueName);
                    ActivateInterrogationRoomScene();
                }

                break;

            case ScareState.Done:
                break;

            default:
                break; 
        }

        // Runs every frame whatever the state. Alpha falls from 0.72 to 0 over time, so with time
        // 1 it is 0.36 after 0.5 s.
        if(fadeOutAwning)
        {
            timer += Time.deltaTime;

            _AwningParticles.color = new Color(0f, 0f, 0f, 0.72f - timer / time * 0.72f);

            if (timer > time)
            {
                fadeOutAwning = false;
                timer = 0f;
            }

        }

        if (showerFadeOut)
        {
            showerTimer += Time.deltaTime;

            // The volume drops linearly over 2 s; it is at half after 1 s.
            _ShowerAudio.volume = 1 - showerTimer / 2f;

            if (showerTimer > 2f)
            {
                // The scene load starts here, about 2 s after the door slam set showerFadeOut, not
                // when the ghost is seen.
                StartCoroutine(LoadInterrogationRoomAsync());

                _ShowerAudio.volume = 1;
                _ShowerAudio.clip = _ShowerOffClip;
                _ShowerAudio.Play();
                _ShowerAudio.loop = false;
                // After the fade, the shower-off clip plays once at full volume and the steam
                // stops; showerDripOn then waits for that clip to end.
                _SteamParticles.Stop();
                showerDripOn = true;
                showerFadeOut = false;
                showerTimer = 0;
            }
        }

        if(showerDripOn)
        {
            // Once the shower-off clip has finished, the drip loops on the same source and the
            // first ambience starts.
            if (!_ShowerAudio.isPlaying)
            {
                showerDripOn = false;
                _ShowerAudio.clip = _DripClip;
                _AmbienceAudio.Play();
                _ShowerAudio.Play();
                _ShowerAudio.loop = true;
                _ShowerAudio.volume = 1f;
            }
        }
    }

    /// <summary>
    /// Moves the volume linearly from initialVol to newVol over fadeTime, stepping once per frame,
    /// and sets newVol exactly at the end. It also fades downward, as the moaning call does with 1
    /// to 0.
    /// </summary>
    IEnumerator FadeIn(float fadeTime, AudioSource fadeThis, float initialVol, float newVol)
    {
        float elapsedTime = 0f;

        while (elapsedTime < fadeTime)
        {
            fadeThis.volume = Mathf.Lerp(initialVol, newVol, elapsedTime / fadeTime);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = newVol;
    }

    /// <summary>
    /// Works like FadeIn but always ends at 0, after which the source is stopped.
    /// </summary>
    IEnumerator FadeOut(float fadeTime, AudioSource fadeThis, float initialVol)
    {
        float elapsedTime = 0f;

        while (elapsedTime < fadeTime)
        {

            fadeThis.volume = Mathf.Lerp(initialVol, 0f, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = 0f;
        fadeThis.Stop();
    }

	private void ActivateInterrogationRoomScene()
	{
        // Hands the held load to ScreenFadeManager.main.End; this class never sets
        // allowSceneActivation back to true itself.
        ScreenFadeManager.main.End(_LevelLoadASync);
    }

    private IEnumerator LoadInterrogationRoomAsync()
    {
        _LevelLoadASync = SceneManager.LoadSceneAsync("InterrogationRoom");
        // Activation is held back here and left to ActivateInterrogationRoomScene.
        _LevelLoadASync.allowSceneActivation = false;
        // With activation held, this yield does not finish until the scene is allowed to activate.
        yield return _LevelLoadASync;
    }

    /// <summary>
    /// The values follow the order the scare passes through, and Done takes no further action.
    /// </summary>
    public enum ScareState
    {
        WaitingForEntrance,
        Entered,
        SeenGirl,
        Done
    }
}
