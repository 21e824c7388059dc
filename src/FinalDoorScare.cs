using UnityEngine;

/// <summary>
/// The end scare: CueEndDoll shows the doll and plays the stinger, once; FinalStingerFinished
/// turns true when the stinger has stopped playing.
/// </summary>
public class FinalDoorScare : MonoBehaviour
{
	[SerializeField] private GameObject _EndDoll;
	[SerializeField] private AudioSource _StingerAudio;

	private bool _Cued;

	public bool FinalStingerFinished { get; private set; }

	public void CueEndDoll()
	{
		// FakeWaypoint and FoyerSequence both cue the doll, so only the first call counts.
		if (!_Cued)
		{
			_Cued = true;
			_EndDoll.SetActive(true);
			_StingerAudio.Play();
		}
	}

	private void Update()
	{
		if (_Cued && !_StingerAudio.isPlaying)
		{
			FinalStingerFinished = true;
		}
	}
}
