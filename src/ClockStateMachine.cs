/*
 * Drives the clock and its glow animators together with the clock sounds. EnableClock and
 * DisableClock switch both animators' Activate flag, and SetClockState passes a puzzle step to the
 * clock animator while playing the winding clip. While clockOn is true, Update puts the looping
 * tick-tock back on the machine source whenever it goes quiet. One-shot clips therefore play
 * through, and the ticking resumes after them.
 */
using UnityEngine;

public class ClockStateMachine : MonoBehaviour 
{
    public Animator clockAnim;
    public Animator glowClockAnim;

    public int clockState;
    public bool clockOn;

    [SerializeField]
    private AudioSource _ClockMachineAudioSource;

    [SerializeField]
    private AudioSource _ChimeAudioSource;

    [SerializeField]
    private AudioClip _TurnAroundChime;

    [SerializeField]
    private AudioClip _ClockWindingSound;

    [SerializeField]
    private AudioClip _TickTockSound;

    [SerializeField]
    private AudioClip _ShadowTransition;

    private void Start () 
	{
        //Turn off everything to start
        clockAnim.SetBool("Activate", false);
        glowClockAnim.SetBool("Activate", false);

        clockAnim.SetInteger("PuzzleStateInt", 0);
    }
	
    public void EnableClock()
    {
        clockOn = true;
        clockAnim.SetBool("Activate", true);
        glowClockAnim.SetBool("Activate", true);

        _ClockMachineAudioSource.clip = _ShadowTransition;
        _ClockMachineAudioSource.loop = false;
        _ClockMachineAudioSource.Play();

        // The chime uses its own source so it plays alongside the transition clip.
        _ChimeAudioSource.clip = _TurnAroundChime;
        _ChimeAudioSource.loop = false;
        _ChimeAudioSource.Play();
    }

    public void DisableClock()
    {
        clockOn = false;
        clockAnim.SetBool("Activate", false);
        glowClockAnim.SetBool("Activate", false);
        _ClockMachineAudioSource.Stop();
    }

    public void SetClockState(int inClockState)
    {
        clockAnim.SetInteger("PuzzleStateInt", inClockState);
        _ClockMachineAudioSource.clip = _ClockWindingSound;
        _ClockMachineAudioSource.loop = false;
        _ClockMachineAudioSource.Play();
    }

    /// <summary>
    /// Plays the chime on the machine source, cutting off the tick-tock until Update restores it.
    /// </summary>
    public void HandleLockSolved()
    {
        _ClockMachineAudioSource.clip = _TurnAroundChime;
        _ClockMachineAudioSource.loop = false;
        _ClockMachineAudioSource.Play();
    }

    private void Update()
    {
        if (clockOn)
        {
            // A looping tick-tock keeps isPlaying true, so only another clip or DisableClock
            // interrupts it.
            if(!_ClockMachineAudioSource.isPlaying)
            {
                _ClockMachineAudioSource.clip = _TickTockSound;
                _ClockMachineAudioSource.loop = true;
                _ClockMachineAudioSource.Play();
            }
        }
    }

}
