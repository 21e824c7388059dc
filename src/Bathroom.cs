/*
 * When story progress has reached SecondInterrogationComplete or later, Start switches the
 * bathroom to its post-scare layout. It swaps the curtain objects, moves the enabled waypoint,
 * reveals the mosaic tub spawner, switches the shower audio, shows the toilet chain, plays the
 * curtain sound and destroys the scare object. Before that point the scene keeps its authored
 * layout.
 */
using UnityEngine;

public class Bathroom : MonoBehaviour
{
    [SerializeField]
    private GameObject _OpenCurtain;
    [SerializeField]
    private GameObject _FullCurtain;

    [SerializeField]
    private Waypoint _PreScareWaypoint;
    [SerializeField]
    private Waypoint _PostScareWaypoint;

    [SerializeField]
    private ObjectStatePrefabSpawner _MosaicTubPieceSpawner;


    [SerializeField]
    private AudioSource _ShowerAudio;
    [SerializeField]
    private AudioClip _PostScareBathroomAudio;

    [SerializeField]
    private GameObject _ToiletChain;
    [SerializeField]
    private AudioSource _ShowerCurtainOpenSound;




    [SerializeField]
    private GameObject _ShowerScareObject;


    void Start()
    {
        // The comparison relies on LinearStoryProgress declaration order: any later stage also
        // applies this layout.
        if (PersistentData.Instance.StoryProgress >= LinearStoryProgress.SecondInterrogationComplete)
        {
            _OpenCurtain.SetActive(true);
            _FullCurtain.SetActive(false);
            _PreScareWaypoint.IsEnabled = false;
            _PostScareWaypoint.IsEnabled = true;

            _MosaicTubPieceSpawner.gameObject.SetActive(true);
            _ShowerAudio.clip = _PostScareBathroomAudio;
            _ShowerAudio.Play();

            _ToiletChain.SetActive(true);
            _ShowerCurtainOpenSound.Play();
            // Destroying the scare object keeps it out of the scene once progress is past this
            // point.
            Destroy(_ShowerScareObject);
        }
    }

    void Update()
    {
    }
}
