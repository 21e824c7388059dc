/*
 * Runs a sink puzzle that is tied to one waypoint. While the player holds the handle item, the
 * first selection spawns the handle and moves from Unstarted to Started. The next selection plays
 * the handle animation, turns the faucet on, shows a subtitle and fades in mirror fog, reaching
 * Completed. Each change is saved to PersistentData, and Start reads it back to respawn the handle
 * and, when completed, replay the visuals. Without the item, selections alternate between two
 * subtitles, and nothing reacts unless the player stands at the associated waypoint.
 */
using System.Collections;
using UnityEngine;

public class SinkPuzzle : MonoBehaviour, ISelectable, IPuzzle
{
    [SerializeField]
    private GameObject _OnHighlightGameObject;

    [SerializeField]
    private Material _IconHighlightedMaterial;

    /// <summary>
    /// Replaced in Start by the saved state; OnSelected only moves it forward, Unstarted to Started
    /// to Completed.
    /// </summary>
    private PuzzleState _CurrentState = PuzzleState.Unstarted;
    /// <summary>
    /// Null until SpawnHandle loads and instantiates the prefab; DoSinkVisuals reads its Animation
    /// component.
    /// </summary>
    private GameObject _SinkHandle;

    /// <summary>
    /// Only checked against the inventory to decide whether the handle can be inserted; the spawned
    /// model comes from the separate _SinkHandleToSpawnPrefabName resource path.
    /// </summary>
    [SerializeField]
    private string _SinkHandlePrefabName;

    [SerializeField]
    private string _SinkHandleToSpawnPrefabName;

    [SerializeField]
    private string _UniqueName = string.Empty;

    [SerializeField]
    private Transform _SinkHandlePosition;

    [SerializeField]
    private Waypoint _AssociatedWaypoint;

    [SerializeField]
    private FaucetStates _TempFaucet;

    [SerializeField]
    private Transform _CustomSubtitlePosition;

    [SerializeField]
    private Renderer _MirrorFogRenderer;

    [SerializeField]
    private AudioSource _SinkHandleAudioSource;

    [SerializeField]
    private AudioSource _WaterRunningAudioSource;

    [SerializeField]
    private AudioClip _BurkeVO;

    [SerializeField]
    private TMPro.TextMeshPro _CustomSubtitleObject;

    /// <summary>
    /// Flips on each selection made without the handle, so the subtitles alternate
    /// "SinkHandleInserted0", "SinkHandleInserted1", "SinkHandleInserted0" and so on, starting with
    /// 0.
    /// </summary>
    private bool showSecondSub;

    public void OnSelected()
    {
        // Selection does nothing at all unless the player's current waypoint is this puzzle's
        // waypoint.
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            if (_CurrentState == PuzzleState.Unstarted)
            {
                if(Inventory.Instance.HasPrefab(_SinkHandlePrefabName))
                {
                    SpawnHandle();
                    _CurrentState = PuzzleState.Started;
                    // Saved right after the change, so a reload in Start respawns the handle even
                    // if the sink is never turned on.
                    PersistentData.Instance.UpdatePuzzle(this);
                    Inventory.Instance.HandleObjectUsed("SinkHandleInventoryItem", false);

                    // Replaces whatever clip the player's audio source held with the configured
                    // voice clip and plays it.
                    GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().clip = _BurkeVO;
                    GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();

                }
                else
                {
                  if(showSecondSub)
                  {
                       _CustomSubtitleObject.gameObject.SetActive(true);
                       _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag("SinkHandleInserted1");
                       _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject("SinkHandleInserted1", 2.5f, _CustomSubtitleObject);

                       showSecondSub = false;
                  }
                  else
                  {
                       _CustomSubtitleObject.gameObject.SetActive(true);
                       _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag("SinkHandleInserted0");
                       _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject("SinkHandleInserted0", 2.5f, _CustomSubtitleObject);

                       showSecondSub = true;
                  }
                  
                }

            }

           else if(_CurrentState == PuzzleState.Started)
           {
               // The visuals run over time in the coroutine, while the state is marked Completed
               // and saved immediately rather than when the visuals finish.
               StartCoroutine(DoSinkVisuals());
              _SinkHandleAudioSource.Play();
               _CurrentState = PuzzleState.Completed;
               PersistentData.Instance.UpdatePuzzle(this);
           }
        }
    }

    private IEnumerator DoSinkVisuals()
    {
        var handleAnimation = _SinkHandle.GetComponent<Animation>();
        handleAnimation.Play();

        // Turns the water on half a second before the handle animation ends; for example, a 2 s
        // clip starts the faucet at 1.5 s, and the subtitle appears at 2 s.
        yield return new WaitForSeconds(handleAnimation.clip.length - 0.5f);

        _TempFaucet.StateOfFaucet = FaucetStates.State.On;
         _WaterRunningAudioSource.Play();
        yield return new WaitForSeconds(0.5f);

        _CustomSubtitleObject.gameObject.SetActive(true);
        _CustomSubtitleObject.GetComponent<LocalizeTextMeshPro>().SetTag("SinkTurnedOn");
        _CustomSubtitleObject.GetComponent<StaticEnvironmentSubtitle>().TryShowCustomSubtitleObject("SinkTurnedOn", 2.5f, _CustomSubtitleObject);


        // Runs as a separate coroutine, so the fog has its own 2-second delay counted from the
        // subtitle.
        StartCoroutine(FadeUpFog());
    }

    private IEnumerator FadeUpFog()
    {   

        yield return new WaitForSeconds(2.0f);

        // Alpha rises in 0.02 steps, one every 0.1 s: 0, 0.02 … 0.30 is 16 steps. The fog
        // therefore reaches 0.30 about 1.6 s after the delay.
        for(float alpha = 0.0f; alpha <= 0.31f; alpha += 0.02f)
        {
        _MirrorFogRenderer.material.SetColor("_Color", new Color(1, 1, 1, alpha));
        yield return new WaitForSeconds(0.1f);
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
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            // The game is told of the highlight even after completion; only the extra highlight
            // object is withheld once the puzzle is Completed.
            GameInstance.Instance.HandleInteractorHighlighted(_IconHighlightedMaterial);

            if (_CurrentState != PuzzleState.Completed && _OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(true);
            }
        }
    }

    public void WhileHighlighted()
    {
    }

    public void OnUnHighlighted()
    {
        // Uses the same waypoint check as OnHighlighted, so the unhighlight only undoes a
        // highlight that could have happened at this waypoint.
        if (GameInstance.Instance.CurrentPlayer.CurrentWaypoint == _AssociatedWaypoint)
        {
            if (_OnHighlightGameObject != null)
            {
                _OnHighlightGameObject.SetActive(false);
            }

            GameInstance.Instance.HandleInteractorUnHighlighted();
        }
    }

    public PuzzleState GetCurrentState()
    {
        return _CurrentState;
    }

    public string GetName()
    {
        return _UniqueName;
    }

    void SpawnHandle()
    {
        var handlePrefab = Resources.Load<GameObject>(_SinkHandleToSpawnPrefabName);

        // A missing resource logs an error and leaves _SinkHandle unset.
        if(handlePrefab == null)
        {
            Debug.LogError("Prefab " + _SinkHandleToSpawnPrefabName + " is missing from resources");
            return;
        }

        _SinkHandle = Instantiate(handlePrefab);
        // Parents the handle to the anchor and zeroes its local position so it sits exactly on
        // _SinkHandlePosition; rotation and scale are not reset.
        _SinkHandle.transform.parent = _SinkHandlePosition;
        _SinkHandle.transform.localPosition = Vector3.zero;
    }

    private void Start()
    {
        // Saved progress is restored before the subtitle object is hidden.
        HandlePuzzleStateFromData(PersistentData.Instance.GetPuzzleState(this));

        if(_CustomSubtitleObject != null)
        {
            _CustomSubtitleObject.gameObject.SetActive(false);
        }
    }

    private void HandlePuzzleStateFromData(PuzzleState inPuzzleState)
    {
        _CurrentState = inPuzzleState;

        // Every saved state other than Unstarted needs the handle in place, so it is respawned for
        // Started as well as Completed.
        if (_CurrentState != PuzzleState.Unstarted)
        {
            SpawnHandle();
        }

        if(_CurrentState == PuzzleState.Completed)
        {
            // On load a completed sink replays the handle animation, faucet, subtitle and fog, and
            // also restarts the running-water audio.
            StartCoroutine(DoSinkVisuals());
            _WaterRunningAudioSource.Play();
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
