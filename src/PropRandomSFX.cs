/*
 * Plays a random clip from _SFXArray on the attached AudioSource, then waits a new random delay
 * before playing the next one.
 */
using UnityEngine;

public class PropRandomSFX : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] _SFXArray;

    [SerializeField]
    private float _UpperRange = 30f;

    [SerializeField]
    private float _LowerRange = 120f;

    AudioSource _PropAudio;

    float timer;
    float time; 

    void Start ()
    {
        _PropAudio = GetComponent<AudioSource>();
        // The delay in seconds is drawn between the two range values, 30 to 120 by default.
        time = Random.Range(_LowerRange, _UpperRange);
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;

        if(timer > time)
        {
            timer = 0;
            time = Random.Range(_LowerRange, _UpperRange);
            // Any index from 0 to Length - 1 can be picked, so the same clip may repeat.
            _PropAudio.clip = _SFXArray[Random.Range(0, _SFXArray.Length)];
            _PropAudio.Play();
        }
	}
}
