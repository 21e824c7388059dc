/*
 * Controls a flashlight's light, light shaft and sound, together with a full-screen black overlay
 * whose alpha grows as the light weakens. The On setter switches all of these together.
 * StartFlicker sets a flag that Update turns into one delayed Flicker call at a time, and each
 * call toggles between full and dim light. StopFlicker and ACTUALLYON cancel pending calls and
 * restore full intensity.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {

    /// <summary>
    /// Switching off while flickering first runs StopFlicker, which zeroes the overlay. Turning off
    /// then adds 0.2 alpha and turning on removes 0.2, so 0 becomes 0.2 and then goes back to 0.
    /// </summary>
    public bool On
    {
        get
        {
            return _On;
        }
        set
        {
            _On = value;
            if (flickerOn == true && _On == false)
            {
                StopFlicker();
            }
            _Light.enabled = _On;
            _LightShaft.SetActive(_On);

            if (_On)
            {
                flashlightSFX.clip = _switchClip;
                flashlightSFX.loop = false;
                fadetoBlack.color = new Color(0, 0, 0 ,(fadetoBlack.color.a - .2f));
            }
            else
            {
                flashlightSFX.clip = _offClip;
                flashlightSFX.loop = false;
                fadetoBlack.color = new Color(0, 0, 0, (fadetoBlack.color.a + .2f));
            }          

            flashlightSFX.Play();
        }               
    }

    /// <summary>
    /// Forces the light fully on and stops flicker and sound, without changing _On or the overlay
    /// alpha.
    /// </summary>
    public void ACTUALLYON()
    {
        if (flashlightSFX.isPlaying)
        {
            flashlightSFX.Stop();
        }

        CancelInvoke();
        flickerQueued = false;
        flickerOn = false;
        _Light.enabled = true;
        _LightShaft.SetActive(true);
        _Light.intensity = maxIntensity;
    }

    [SerializeField]
    private AudioSource flashlightSFX;
    [SerializeField]
    private AudioClip _flickerClip;
    [SerializeField]
    private AudioClip _offClip;
    [SerializeField]
    private AudioClip _switchClip;
    [SerializeField]
    private Light _Light;
    [SerializeField]
    private GameObject _LightShaft;
    [SerializeField]
    private GUITexture fadetoBlack;

    public float minIntensity = .6f;
    public float maxIntensity = 1f;
    public float minFlickerSpeed = .6f;
    public float maxFlickerSpeed = 1f;
    private bool _On = true;
    public bool flickerOn;
    private bool flickerQueued;
    public float blackIncrement = .1f;
    

    // Update is called once per frame
    void Update()
    {
        if (flickerOn == true && !flickerQueued)
        {
            // One Flicker call at a time is queued while flickering, each after the last has run.
            // CancelInvoke in StopFlicker and ACTUALLYON clears it.
            flickerQueued = true;
            Invoke("Flicker", Random.Range(minFlickerSpeed, maxFlickerSpeed));
        }
    }

    /// <summary>
    /// Clears flickerQueued first so that the next Update can queue the following call. It
    /// alternates by comparing against maxIntensity: at full intensity it dims, hides the shaft and
    /// adds blackIncrement to the overlay alpha; at any other intensity it returns to full and
    /// removes it. With the default 0.1, the alpha goes 0, then 0.1, then 0.
    /// </summary>
    private void Flicker()
    {
        flickerQueued = false;
        Color thisColor = fadetoBlack.color;
        if (_Light.intensity == maxIntensity)
        {
            _Light.intensity = minIntensity;
            _LightShaft.SetActive(false);
            fadetoBlack.color = new Color(0, 0, 0, (thisColor.a + blackIncrement));

        }
        else
        {
            _Light.intensity = maxIntensity;
            _LightShaft.SetActive(true);
            fadetoBlack.color = new Color(0, 0, 0, (thisColor.a - blackIncrement));
        }
    }

    /// <summary>
    /// Only sets the flag and starts the looping flicker clip; the first Flicker runs once Update
    /// queues it, between minFlickerSpeed and maxFlickerSpeed seconds later.
    /// </summary>
    public void StartFlicker()
    {
        flashlightSFX.clip = _flickerClip;
        flashlightSFX.Play();
        flickerOn = true;
        flashlightSFX.loop = true;
    }

    /// <summary>
    /// CancelInvoke drops any queued Flicker so the light cannot dim again after the reset; the
    /// overlay is cleared to fully transparent whatever alpha had built up.
    /// </summary>
    public void StopFlicker()
    {
        CancelInvoke();
        flickerQueued = false;
        _LightShaft.SetActive(true);
        _Light.intensity = maxIntensity;
        flickerOn = false;
        fadetoBlack.color = new Color(0, 0, 0, 0);

        if (flashlightSFX.isPlaying)
        {
            flashlightSFX.Stop();
        }
    }


}
